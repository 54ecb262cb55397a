using System.Collections.Generic;
using bravelia.ASAP2;
using bravelia.ASAP2.XCP;

namespace bravelia.Comm.XCP
{
    /// <summary>
    /// The DAQ lists a slave holds, in the order they were created.
    /// </summary>
    public class DAQDictXCP : List<DAQListXCP>
    {
        /// <summary>
        /// First absolute PID of list: its FIRST_PID when set, else the number of ODTs of the lists
        /// before it.
        /// </summary>
        public byte getFirstPID(DAQListXCP list)
        {
            if (list.FirstPID != 0)
                return list.FirstPID;
            int pid = 0;
            foreach (var l in this)
            {
                if (l == list)
                    break;
                pid += l.ODTDict.Count;
            }
            return (byte)pid;
        }
    }

    /// <summary>
    /// A DAQ list on the slave side: its event, mode (SET_DAQ_LIST_MODE), state
    /// (START_STOP_DAQ_LIST) and ODTs.
    /// </summary>
    public class DAQListXCP
    {
        public readonly ushort DAQNo;
        public readonly A2LXCP_EVENT Evt;
        public readonly byte FirstPID;
        public byte Mode;
        public StartStopMode State = StartStopMode.STOP;
        /// <summary>
        /// CAN ID the list's DTOs are sent on.
        /// </summary>
        public uint CANId;
        public readonly Dictionary<byte, ODT> ODTDict = new Dictionary<byte, ODT>();

        public DAQListXCP(ushort daqNo, A2LXCP_EVENT evt, byte firstPID)
        {
            DAQNo = daqNo;
            Evt = evt;
            FirstPID = firstPID;
        }
    }

    /// <summary>
    /// One ODT entry on the slave side: Size bytes of Measurement, Offset bytes from its address
    /// plus ByteOffset into the element.
    /// </summary>
    public sealed class ODTElement
    {
        public A2LMEASUREMENT Measurement;
        public int Offset;
        public byte Size;
        public int ByteOffset;
    }

    /// <summary>
    /// An ODT on the slave side: its (relative) number and the entries WRITE_DAQ added.
    /// </summary>
    public class ODT
    {
        public readonly DAQListXCP DAQList;
        public readonly byte PID;
        /// <summary>
        /// True for ODT 0, which carries the timestamp.
        /// </summary>
        public readonly bool IsFirstPID;
        public readonly List<ODTElement> Elements = new List<ODTElement>();

        public ODT(DAQListXCP daqList, byte pid, bool isFirstPID)
        {
            DAQList = daqList;
            PID = pid;
            IsFirstPID = isFirstPID;
        }

        public void addMeasurement(A2LMEASUREMENT measurement, int offset, byte size, int byteOffset)
        {
            Elements.Add(new ODTElement { Measurement = measurement, Offset = offset, Size = size, ByteOffset = byteOffset });
        }
    }
}
