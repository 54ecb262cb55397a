using System;
using System.Collections.Generic;
using System.Threading;
using bravelia.ASAP2;
using bravelia.Helpers;

namespace bravelia.Comm
{
    /// <summary>
    /// Result of comparing the EPK in the ECU with the one of the description file.
    /// </summary>
    public enum EPKCheckResult
    {
        Equal,
        Differ,
        NotAvailable,
        Error,
    }

    /// <summary>
    /// Protocol whose event channels (XCP) or rasters (CCP) a DAQ measurement is assigned to.
    /// </summary>
    public enum DAQEventType
    {
        XCP,
        CCP,
    }

    /// <summary>
    /// Raised once per DAQ list cycle: the list number, the sample time in seconds and the data of
    /// all its ODT entries in list order.
    /// </summary>
    public sealed class ValuesReceivedEventArgs : EventArgs
    {
        public readonly int DAQListNo;
        public readonly double Seconds;
        public readonly byte[] Data;

        public ValuesReceivedEventArgs(int daqListNo, double seconds, byte[] data)
        {
            DAQListNo = daqListNo;
            Seconds = seconds;
            Data = data;
        }
    }

    /// <summary>
    /// Base of the XCP and CCP masters: connection state, calibration page, memory access and
    /// the DAQ lists the ECU sends.
    /// </summary>
    public abstract partial class CommMaster : IDisposable
    {
        /// <summary>
        /// Characters trimmed from identification strings read from the ECU.
        /// </summary>
        public static readonly char[] mStrTrimmer = { '\0', ' ', '\t', '\r', '\n', '\xFF' };

        /// <summary>
        /// The DAQ lists as configured in the ECU. Lock it while reading the entries.
        /// </summary>
        public DAQDict DAQs { get; } = new DAQDict();

        public object Tag { get; set; }

        /// <summary>
        /// The calibration page the ECU works on, NotSet before it was read.
        /// </summary>
        public ECUPage ActivePage { get; protected set; } = ECUPage.NotSet;

        public abstract bool Connected { get; }

        /// <summary>
        /// True while values may be written directly into the ECU's working page.
        /// </summary>
        public virtual bool CanWrite => Connected && ActivePage == ECUPage.RAM;

        public event EventHandler<ValuesReceivedEventArgs> OnValuesReceived;

        long mBytesTransferred;
        long mRateTicks = TimeBase.ElapsedTicks;
        long mRateBytes;

        public abstract bool setPage(ECUPage page);

        /// <summary>
        /// Lets the ECU build the checksum over size bytes at address.
        /// </summary>
        public abstract bool getChecksum(byte addressExtension, uint address, uint size, ref uint checksum);

        /// <summary>
        /// Reads size bytes at address.
        /// </summary>
        public abstract bool upload(byte addressExtension, uint address, int size, out byte[] data);

        /// <summary>
        /// Writes data at address.
        /// </summary>
        public abstract bool download(byte addressExtension, uint address, byte[] data);

        /// <summary>
        /// Starts the configured DAQ lists, synchronously (all at once) or one after another.
        /// </summary>
        public abstract bool startMeasurements(bool synchronous);

        public abstract bool stopMeasurements(bool synchronous);

        public abstract void resetLastError();

        /// <summary>
        /// Programs a data file into the ECU's flash.
        /// </summary>
        public abstract void PrgData(XCP.XCPPrgParams prgParams);

        /// <summary>
        /// Counts bytes sent and received for getTransmissionRate.
        /// </summary>
        protected void countBytes(int count)
        {
            Interlocked.Add(ref mBytesTransferred, count);
        }

        /// <summary>
        /// Bytes per second sent and received since the previous call.
        /// </summary>
        public void getTransmissionRate(out double bytesPerSec)
        {
            long ticks = TimeBase.ElapsedTicks;
            long bytes = Interlocked.Read(ref mBytesTransferred);
            double secs = (ticks - mRateTicks) / (double)System.Diagnostics.Stopwatch.Frequency;
            bytesPerSec = secs > 0 ? (bytes - mRateBytes) / secs : 0;
            mRateTicks = ticks;
            mRateBytes = bytes;
        }

        /// <summary>
        /// Hands one complete DAQ list sample to the OnValuesReceived subscribers.
        /// </summary>
        protected void raiseValuesReceived(int daqListNo, double seconds, byte[] data)
        {
            OnValuesReceived?.Invoke(this, new ValuesReceivedEventArgs(daqListNo, seconds, data));
        }

        public virtual void Dispose()
        {
        }
    }
}
