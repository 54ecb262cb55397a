using System;
using System.Collections.Generic;

namespace bravelia.Comm
{
    /// <summary>
    /// One sample: X is the time in seconds, Y the value.
    /// </summary>
    public struct DataPoint
    {
        public double X;
        public double Y;

        public DataPoint(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// The DAQ lists of a master.
    /// </summary>
    public partial class DAQDict : List<DAQList>
    {
        /// <summary>
        /// The list that sends DAQ list number daqNo, or null.
        /// </summary>
        public DAQList find(ushort daqNo)
        {
            return Find(l => l.DAQNo == daqNo);
        }
    }

    /// <summary>
    /// One DAQ list: its ODTs (by relative ODT number), the event channel that triggers it and the
    /// first PID (absolute identification) the ECU gave it.
    /// </summary>
    public partial class DAQList
    {
        public ushort DAQNo;
        public ushort EventChannel;
        public byte FirstPID;
        public byte Prescaler = 1;
        public byte Priority;
        /// <summary>
        /// True when the ECU sends a timestamp with the first ODT.
        /// </summary>
        public bool Timestamp;
        /// <summary>
        /// Cycle of the event channel as text, shown with the values.
        /// </summary>
        public string TimeCycle;
        public readonly Dictionary<byte, ODTList> ODTs = new Dictionary<byte, ODTList>();
        /// <summary>
        /// Time and data of the cycle being received.
        /// </summary>
        public double CycleTime;
        public byte[] CycleData;

        public DAQList(ushort daqNo, ushort eventChannel)
        {
            DAQNo = daqNo;
            EventChannel = eventChannel;
        }

        /// <summary>
        /// Bytes of the data all ODTs of the list carry.
        /// </summary>
        public int DataSize
        {
            get
            {
                int size = 0;
                foreach (var odt in ODTs.Values)
                    foreach (var entry in odt)
                        size += entry.Size;
                return size;
            }
        }
    }

    /// <summary>
    /// The entries of one ODT in the order their data follows in the DTO.
    /// </summary>
    public class ODTList : List<ODTEntry>
    {
    }

    /// <summary>
    /// One ODT entry: Size bytes at Address, holding the part of a measurement value that starts
    /// DataOffset bytes into it (measurements larger than an entry are split over several). The
    /// entry with DataOffset 0 collects the samples of the whole value.
    /// </summary>
    public partial class ODTEntry
    {
        /// <summary>
        /// Samples kept per measurement; the oldest tenth is dropped beyond this.
        /// </summary>
        public const int MaxSamples = 100000;

        public readonly DAQList DAQList;
        public readonly int DataOffset;
        public readonly int Size;
        /// <summary>
        /// Array index of the measurement element this entry carries.
        /// </summary>
        public readonly int Index;
        public readonly uint Address;
        public readonly byte AddressExtension;
        /// <summary>
        /// The entry holding DataOffset 0 of the same value (this one for unsplit values).
        /// </summary>
        public ODTEntry First;
        /// <summary>
        /// Byte size of the whole value.
        /// </summary>
        public int ValueSize;

        byte[] mValue;
        readonly List<double> mTimes = new List<double>();
        readonly List<byte[]> mSamples = new List<byte[]>();

        public ODTEntry(DAQList daqList, int dataOffset, int size, int index, uint address, byte addressExtension)
        {
            DAQList = daqList;
            DataOffset = dataOffset;
            Size = size;
            Index = index;
            Address = address;
            AddressExtension = addressExtension;
            First = this;
            ValueSize = size;
        }

        /// <summary>
        /// Number of samples held.
        /// </summary>
        public int Count
        {
            get { lock (First.mSamples) return First.mSamples.Count; }
        }

        /// <summary>
        /// Takes this entry's bytes from a DTO; when they complete the value, stores a sample at
        /// time seconds.
        /// </summary>
        public void putData(byte[] dto, int offset, double seconds)
        {
            var first = First;
            lock (first.mSamples)
            {
                if (first.mValue == null)
                    first.mValue = new byte[ValueSize];
                Buffer.BlockCopy(dto, offset, first.mValue, DataOffset, Math.Min(Size, dto.Length - offset));
                if (DataOffset + Size < ValueSize)
                    return;
                first.mTimes.Add(seconds);
                first.mSamples.Add(first.mValue);
                first.mValue = null;
                if (first.mSamples.Count > MaxSamples)
                {
                    first.mTimes.RemoveRange(0, MaxSamples / 10);
                    first.mSamples.RemoveRange(0, MaxSamples / 10);
                }
            }
        }

        /// <summary>
        /// The raw bytes and time of sample index (0 is the oldest, negative counts from the
        /// newest: -1 is the last).
        /// </summary>
        public bool getRawSample(int index, out double seconds, out byte[] data)
        {
            var first = First;
            lock (first.mSamples)
            {
                if (index < 0)
                    index += first.mSamples.Count;
                if (index < 0 || index >= first.mSamples.Count)
                {
                    seconds = double.NaN;
                    data = null;
                    return false;
                }
                seconds = first.mTimes[index];
                data = first.mSamples[index];
                return true;
            }
        }

        /// <summary>
        /// Samples with min &lt;= time &lt;= max, as (time, bytes) pairs.
        /// </summary>
        protected List<KeyValuePair<double, byte[]>> getRawSamples(double min, double max)
        {
            var first = First;
            var res = new List<KeyValuePair<double, byte[]>>();
            lock (first.mSamples)
            {
                for (int i = 0; i < first.mSamples.Count; i++)
                {
                    if (first.mTimes[i] >= min && first.mTimes[i] <= max)
                        res.Add(new KeyValuePair<double, byte[]>(first.mTimes[i], first.mSamples[i]));
                }
            }
            return res;
        }

        public void clear()
        {
            lock (First.mSamples)
            {
                First.mTimes.Clear();
                First.mSamples.Clear();
                First.mValue = null;
            }
        }
    }
}
