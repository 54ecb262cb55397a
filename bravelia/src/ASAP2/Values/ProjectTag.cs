using System;
using System.Collections.Generic;
using bravelia.ASAP2.CCP;
using bravelia.ASAP2.XCP;
using bravelia.Comm;
using bravelia.Comm.CAN;
using bravelia.Comm.CCP;
using bravelia.Comm.XCP;
using bravelia.Comm.XCP.SxI;

namespace bravelia.ASAP2
{
    /// <summary>
    /// What the program keeps with a loaded A2L project (A2LPROJECT.Tag): its data files and the
    /// connection to the ECU.
    /// </summary>
    public class ProjectTag
    {
        /// <summary>The data files loaded for the project, in the order of their tabs.</summary>
        public readonly List<IDataFile> DataFiles = new List<IDataFile>();

        /// <summary>The master connected to the ECU (null before createXCPMaster).</summary>
        public CommMaster Master { get; private set; }

        /// <summary>
        /// Creates the XCP master over Ethernet (TCP or UDP) as Master, replacing (and disposing)
        /// the one before; it connects at once and again after a loss (the online panel's pause stops it).
        /// </summary>
        public void createXCPMaster(A2LXCP_ON_ETHERNET ethernet, A2LXCP_PROTOCOL_LAYER protocolLayer, A2LXCP_DAQ daq, EventHandler stateChanged,
            EventHandler<XCPEventArgs> onEvent, EventHandler<XCPServiceRequestArgs> onServiceRequest, EventHandler<XCPErrorArgs> onError)
        {
            setMaster(new XCPMaster(ConnectBehaviourType.AUTOCONNECT_DISCONNECT, ethernet, protocolLayer, daq, stateChanged, onEvent, onServiceRequest, onError));
        }

        /// <summary>The XCP master over CAN through canProvider.</summary>
        public void createXCPMaster(A2LXCP_ON_CAN xcpOnCan, A2LXCP_PROTOCOL_LAYER protocolLayer, A2LXCP_DAQ daq, ICANProvider canProvider, EventHandler stateChanged,
            EventHandler<XCPEventArgs> onEvent, EventHandler<XCPServiceRequestArgs> onServiceRequest, EventHandler<XCPErrorArgs> onError)
        {
            setMaster(new XCPMaster(ConnectBehaviourType.AUTOCONNECT_DISCONNECT, canProvider, xcpOnCan, protocolLayer, daq, stateChanged, onEvent, onServiceRequest, onError));
        }

        /// <summary>The XCP master over a serial interface through sxiProvider.</summary>
        public void createXCPMaster(A2LXCP_ON_SxI sxi, A2LXCP_PROTOCOL_LAYER protocolLayer, A2LXCP_DAQ daq, ISxIProvider sxiProvider, EventHandler stateChanged,
            EventHandler<XCPEventArgs> onEvent, EventHandler<XCPServiceRequestArgs> onServiceRequest, EventHandler<XCPErrorArgs> onError)
        {
            setMaster(new XCPMaster(ConnectBehaviourType.AUTOCONNECT_DISCONNECT, sxi, protocolLayer, daq, sxiProvider, stateChanged, onEvent, onServiceRequest, onError));
        }

        /// <summary>The CCP master over CAN through canProvider.</summary>
        public void createCCPMaster(A2LCCP_TP_BLOB tpBlob, ICANProvider canProvider, EventHandler stateChanged)
        {
            setMaster(new CCPMaster(canProvider, tpBlob, stateChanged));
        }

        void setMaster(CommMaster master)
        {
            Master?.Dispose();
            Master = master;
        }
    }
}
