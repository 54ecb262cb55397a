using System.Collections.Generic;
using bravelia.ASAP2;
using bravelia.Helpers;

namespace bravelia.Comm
{
    /// <summary>
    /// A measurement (one element of it for arrays) to be sent by a DAQ list.
    /// </summary>
    public class DAQMeasurement
    {
        public readonly A2LMEASUREMENT Measurement;
        /// <summary>
        /// Array element index (0 for a single value).
        /// </summary>
        public readonly int Index;

        public DAQMeasurement(A2LMEASUREMENT measurement, int index)
        {
            Measurement = measurement;
            Index = index;
        }

        public int Size => Measurement.DataType.getSizeInByte();

        public uint Address => Measurement.Address + (uint)(Index * Size);
    }

}

namespace bravelia.ASAP2
{
    using bravelia.Comm;

    public partial class A2LMEASUREMENT
    {
        /// <summary>
        /// One DAQ measurement for each element of each measurement, in order; the event
        /// channels (XCP) or rasters (CCP) are the master's to assign.
        /// </summary>
        public static IList<DAQMeasurement> buildDAQMeasurements(IList<A2LMEASUREMENT> measurements, DAQEventType eventType)
        {
            var result = new List<DAQMeasurement>();
            foreach (A2LMEASUREMENT m in measurements)
                for (int i = 0; i < m.getArraySize(); i++)
                    result.Add(new DAQMeasurement(m, i));
            return result;
        }
    }
}

namespace bravelia.Comm
{
    public partial class DAQDict
    {
        /// <summary>
        /// The entry holding the samples of measurement (of its element arrayIndex), or null when
        /// no DAQ list sends it.
        /// </summary>
        public ODTEntry getODTEntry(A2LMEASUREMENT measurement, int arrayIndex = 0)
        {
            foreach (var list in this)
                foreach (var odt in list.ODTs.Values)
                    foreach (var entry in odt)
                        if (entry.Measurement == measurement && entry.Index == arrayIndex && entry.DataOffset == 0)
                            return entry;
            return null;
        }
    }

    public partial class DAQList
    {
        /// <summary>
        /// Byte order of the values the ECU sends.
        /// </summary>
        public BYTEORDER_TYPE ByteOrder = BYTEORDER_TYPE.MSB_LAST;
    }

    public partial class ODTEntry
    {
        public A2LMEASUREMENT Measurement;

        double toValue(byte[] data, ValueObjectFormat format)
        {
            double raw = Extensions.getSingleRawValue(data, 0, Measurement.DataType, DAQList.ByteOrder);
            if (format != ValueObjectFormat.Physical || Measurement.RefCompuMethod == null)
                return raw;
            return Measurement.RefCompuMethod.toPhysical(raw);
        }

        /// <summary>
        /// Sample index (0 the oldest, -1 the newest) as time and value.
        /// </summary>
        public bool getValue(int index, ValueObjectFormat format, ref DataPoint point)
        {
            if (!getRawSample(index, out double seconds, out byte[] data))
                return false;
            point = new DataPoint(seconds, toValue(data, format));
            return true;
        }

        /// <summary>
        /// Fills x (time) and y (value) with the samples between min and max seconds; with append
        /// only the samples newer than the last x are added.
        /// </summary>
        public void getData(ValueObjectFormat format, List<double> x, List<double> y, double min, double max, bool append)
        {
            if (!append)
            {
                x.Clear();
                y.Clear();
            }
            double last = append && x.Count > 0 ? x[x.Count - 1] : double.NegativeInfinity;
            foreach (var sample in getRawSamples(min, max))
            {
                if (sample.Key <= last)
                    continue;
                x.Add(sample.Key);
                y.Add(toValue(sample.Value, format));
            }
        }
    }
}
