using System;
using System.Diagnostics;
using System.Threading;

namespace bravelia.Helpers
{
    /// <summary>
    /// Provides methods to handle timing 
    /// </summary>
    public static class TimeBase
    {
        /// <summary>
        /// Started in the static constructor and never stopped, so it measures time since this
        /// class first loaded.
        /// </summary>
        private static Stopwatch elapsedTimer;

        // DAQ timestamp of last data slave data relative to the DAQ master
        // in seconds
        private static double daqLastTimestamp;

        // DAQ timestamp of the start of the measurement data block
        // in seconds
        private static double daqStartTime;

        // Current sdaq timestamp
        // in seconds
        private static double currentSdaqTime;

        // the timestamp is reset to 0 at the start of a measurment. However if we are simply connecting to
        // existing data, this value will be 0
        private static long elapsedZeroTicks;

        static TimeBase()
        {
            elapsedTimer = new Stopwatch();

            // NaN means "not set"; the methods below test for it with IsNaN rather than comparing
            // values.
            daqStartTime = double.NaN;
            currentSdaqTime = double.NaN;

            elapsedTimer.Start();
        }

        public static TimeSpan Elapsed
        {
            get { return elapsedTimer.Elapsed; }
        }

        public static long ElapsedTicks
        {
            get { return elapsedTimer.ElapsedTicks; }
        }

        /// <summary>
        /// Get or set the timestamp of the last received sample. This value is used as fallback in case
        /// the DAQ clock cannot be read. The values may not be rolled back in time.
        /// </summary>
        public static double DAQLastTimestamp
        {
            get
            {
                return daqLastTimestamp;
            }

            set
            {
                // Monotonic: an older timestamp is ignored, e.g. 5.0 followed by 3.0 leaves 5.0.
                daqLastTimestamp = Math.Max(value, daqLastTimestamp);
            }
        }

        /// <summary>
        /// Get the elapsed time in seconds since the first Interaction (usually measurement start).
        /// </summary>
        public static double ElapsedDAQSeconds
        {
            // The larger of the local time since the last reset and the last DAQ timestamp, so it
            // never trails the DAQ clock.
            get { return Math.Max(((double)(elapsedTimer.ElapsedTicks - elapsedZeroTicks)) / Stopwatch.Frequency, daqLastTimestamp); }
        }

        /// <summary>
        /// Resets SDAQ time to DAQ Zero
        /// </summary>
        public static void resetDAQTime()
        {
            // A reset happens only after stopDAQTime has set a start time; otherwise it does
            // nothing.
            if (double.IsNaN(daqStartTime))
                return;

            // Zeroing daqLastTimestamp directly bypasses the monotonic setter.
            currentSdaqTime = daqStartTime = double.NaN;
            elapsedZeroTicks = elapsedTimer.ElapsedTicks;
            daqLastTimestamp = 0;
        }

        /// <summary>
        /// Stops SDAQ time which is currently running at the current DAQ info
        /// </summary>
        public static void stopDAQTime()
        {
            // Freezes the start time at the last DAQ timestamp, but only once until the next
            // reset.
            if (double.IsNaN(daqStartTime))
                currentSdaqTime = daqStartTime = daqLastTimestamp;
        }

        /// <summary>
        /// Gets the timestamp for the GDAQ block
        /// </summary>
        /// <returns></returns>
        public static double getDAQTime()
        {
            // Priority: current SDAQ time, then the frozen start time, then the last DAQ
            // timestamp.
            if (double.IsNaN(currentSdaqTime))
            {
                if (double.IsNaN(daqStartTime))
                    return daqLastTimestamp;
                return daqStartTime;
            }
            return currentSdaqTime;
        }

        /// <summary>
        /// Sets internal daq data timestamp in seconds
        /// </summary>
        /// <param name="time"></param>
        public static void setCurrentDAQTimeFromSeconds(double time)
        {
            currentSdaqTime = time;
        }

        /// <summary>
        /// Blocks execution for a specified amount of microseconds (while incrementing loop counter)
        /// </summary>
        /// <param name="microSecs">uS</param>
        /// <param name="waithandle">WaitHandle whose State will also be checked inside blocking loop</param>
        public static void BlockForMicroSecs(long microSecs, EventWaitHandle waithandle = null)
        {
            // Converts microseconds to stopwatch ticks; e.g. a 10 MHz frequency and 50 µs gives
            // 500 ticks. Multiplying before dividing keeps sub-tick precision.
            long uSdstTicks = elapsedTimer.ElapsedTicks + (Stopwatch.Frequency * microSecs) / 1000000;

            // Busy-waits on the CPU; a signalled wait handle ends the wait early.
            SpinWait.SpinUntil(() => elapsedTimer.ElapsedTicks >= uSdstTicks || (waithandle != null && waithandle.WaitOne(0)));
        }
    }
}
