using System;
using System.Collections.Generic;
using bravelia.Comm;
using bravelia.Diagnose.Comm;
using bravelia.Diagnose.Comm.UDS;
using bravelia.Diagnose.ODX;
using bravelia.Logging;

namespace bravelia.Comm.ECUSimulator
{
    public partial class Program
    {
        /// <summary>
        /// UDS Simulator
        /// </summary>
        public static partial class UDSSim
        {
            /// <summary>
            /// Simulated protocol
            /// </summary>
            private static bravelia.Diagnose.Comm.IsoTp isoTp;

            /// <summary>
            /// The full set of fault codes from the diagnostic description, keyed by code.
            /// </summary>
            private static IDictionary<int, bravelia.Diagnose.ODX.Dtc> dtcs;
            /// <summary>
            /// A separate copy, so clearing active codes leaves dtcs untouched.
            /// </summary>
            private static IDictionary<int, bravelia.Diagnose.ODX.Dtc> activeDtcs;

            #region Privates

            private static int expectedLength;
            private static int blockCounter;
            private static TransferState activeSession;

            private static readonly ILog log = LogManager.GetLogger(typeof(UDSSim));

            private static readonly IDictionary<UInt16, bravelia.Diagnose.ODX.DiagService> servicesById = new Dictionary<UInt16, bravelia.Diagnose.ODX.DiagService>();
            private static readonly List<byte> responseBuffer = new List<byte>();

            /// <summary>
            /// RequestDownload and RequestUpload share one handler.
            /// </summary>
            private static readonly IDictionary<SID, ServiceHandler> handlers =
                new Dictionary<SID, ServiceHandler>
                {
                    { SID.TesterPresent,                 SendEchoResponse },
                    { SID.DiagnosticSessionControl,      HandleDiagnosticSession },
                    { SID.ECUReset,                      HandleServiceCheck },
                    { SID.SecurityAccess,                HandleSecurityAccess },
                    { SID.ReadDataByIdent,               ReadDataByIdentifier },
                    { SID.WriteDataByIdent,              HandleIdentifierEcho },
                    { SID.ClearDiagnosticsInfo,          ClearDiagnosticInformation },
                    { SID.ControlDTCSetting,             ControlDtcSetting },
                    { SID.CommControl,                   CommunicationControl },
                    { SID.ReadDTCInfo,                   ReadDtcInformation },
                    { SID.RoutineCtrl,                   RoutineControl },
                    { SID.ReadMemoryByAddress,           RequestUpload },
                    { SID.WriteMemoryByAddress,          TransferDataUpload },
                    { SID.RequestDownload,               StartTransfer },
                    { SID.RequestUpload,                 StartTransfer },
                    { SID.TransferData,                  TransferData },
                    { SID.RequestTransferExit,           RequestTransferExit }
                };

            /// <summary>
            /// ISO-TP flow control frame: 0x30 means continue to send, followed by block size and
            /// minimum separation time from the settings.
            /// </summary>
            private static readonly byte[] flowControlFrame =
            {
                0x30,
                global::ECUSimulator.Properties.Settings.Default.UDSRspBlocksize,
                global::ECUSimulator.Properties.Settings.Default.UDSRspSTMin
            };
            #endregion Privates

            /// <summary>
            /// Initializes the transport layer, the DTCs and the services accessible by identifier
            /// </summary>
            /// <param name="protocol"></param>
            internal static void ConfigureIsoTp(bravelia.Diagnose.ODX.Protocol protocol)
            {
                isoTp = new bravelia.Diagnose.Comm.IsoTp(
                    protocol.PhysRespCANId,
                    protocol.PhysReqCANId,
                    (int)global::ECUSimulator.Properties.Settings.Default.UDSCANFDBaudrate > 0,
                    protocol.P2Client,
                    protocol.P3Client,
                    protocol.CANFillerByteHandling,
                    protocol.CANFillerByte
                );
                if (odxFile != null)
                {
                    dtcs = odxFile?.ODX.getDTCs(null);
                    // The copy constructor copies the entries, so at start every known code is
                    // active.
                    activeDtcs = new Dictionary<int, bravelia.Diagnose.ODX.Dtc>(dtcs);

                    foreach (var svc in odxFile?.ODX.getServices((byte)SID.ReadDataByIdent, null, true))
                    {
                        // A service without identifiers is skipped. A null list also fails this
                        // test.
                        if (svc.Identifiers?.Count > 0)
                        {
                            foreach (IdentifierRecord idRec in svc.Identifiers)
                            {
                                // If two services share an identifier, the one enumerated last
                                // replaces the earlier one.
                                servicesById[idRec.Identifier] = svc;
                            }
                        }
                    }
                }
            }
        }
    }
}
