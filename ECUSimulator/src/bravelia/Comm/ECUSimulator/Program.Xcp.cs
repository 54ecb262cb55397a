/*
 * Configures the XCP side of the simulator from an A2L module and answers XCP commands from a
 * master. ConfigureFromModule picks the interface block that matches xcpType, reads protocol,
 * checksum, PAG, DAQ and PGM settings into shared static fields, decides on byte swapping, marks
 * PGM and DAQ as supported (and locked in locked mode), builds static DAQ lists, and then fills
 * the command table through RegisterCommands. DispatchCommand looks up each received frame's first
 * byte in that table, refuses the command when its resource is unsupported or locked, and
 * otherwise calls its handler. Handlers build a response, swap its byte order when needed, and
 * send it with the next frame counter value; a false return tells the caller to stop serving, as
 * DISCONNECT does.
 */
using bravelia.ASAP2;
using bravelia.ASAP2.XCP;
using bravelia.Comm.CAN;
using bravelia.Comm.XCP;
using bravelia.Helpers;
using bravelia.Logging;
using ECUSimulator.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace bravelia.Comm.ECUSimulator
{
    public partial class Program
    {
        public static partial class XCPSim
        {
            #region Methods

            /// <summary>
            /// Must run before DispatchCommand, because it sets the shared fields that handlers
            /// read and builds commandTable; if no interface of the selected transport is found, it
            /// returns early and none of this is set.
            /// </summary>
            internal static void ConfigureFromModule(A2LMODULE module)
            {
                var ifs = module.getXCPInterfaces();
                A2LXCP_MEDIA media = null;

                switch (xcpType)
                {
                    case XCPType.CAN:

                        // The matching CAN block is kept in the xcpOnCan field, so later steps and
                        // the per-DAQ CAN ID lookup can tell that the transport is CAN.
                        if ((xcpOnCan = ifs.FirstOrDefault(i => i is A2LXCP_ON_CAN) as A2LXCP_ON_CAN) == null) return;

                        // The A2L baud rate values are cast straight to the enums, so their
                        // numeric values must match the enum members.
                        canConfiguration.Baudrate = (CANBaudrate)xcpOnCan.Baudrate;
                        xcpCanFd = xcpOnCan.getNode<A2LXCP_CAN_FD>(false);
                        if (xcpCanFd != null) canConfiguration.BaudrateFD = (CANFDBaudrate)xcpCanFd.DataTransferBaudrate;

                        // Entries are keyed by DAQ number, so a later entry with the same number
                        // replaces an earlier one.
                        foreach (A2LXCP_DAQ_LIST_CAN_ID daqCAN in xcpOnCan.enumChildNodes<A2LXCP_DAQ_LIST_CAN_ID>())
                        {
                            daqListsByCanId[daqCAN.DAQNo] = daqCAN;
                        }

                        media = xcpOnCan; // CAN interface found
                        break;

                    case XCPType.TCP:

                        // Only the interface block is needed for TCP, UDP and SxI; their settings
                        // come from the shared getSettings call below.
                        if ((media = ifs.FirstOrDefault(i => i is A2LXCP_ON_TCP_IP)) == null) return;

                        break;

                    case XCPType.UDP:

                        if ((media = ifs.FirstOrDefault(i => i is A2LXCP_ON_UDP_IP)) == null) return;

                        break;

                    case XCPType.SXI:

                        if ((media = ifs.FirstOrDefault(i => i is A2LXCP_ON_SxI)) == null) return;

                        xcpOnSxi = media as A2LXCP_ON_SxI;
                        // Header length from the SxI block is later passed to every
                        // XCPFrame.toByteArray call, so framing follows it.
                        headerLength = xcpOnSxi.HeaderLen;

                        break;
                }

                // All five out values come from the selected interface block; xcpPag, xcpDaq and
                // xcpPgm may come back null, and the code below checks each of them before use.
                media.getSettings(out protocolLayer,
                                  out xcpChecksum,
                                  out xcpPag,
                                  out xcpDaq,
                                  out xcpPgm
                );

                // On CAN the frame size limits both packet sizes: a classic CAN setup gives 8
                // bytes, and a CAN FD block gives its MaxDLC, so a MaxDLC of 64 sets both MaxCTO
                // and MaxDTO to 64.
                if (xcpOnCan != null)
                {
                    // Max_DLC and Max_CTO in XCP_on_CAN block must be the same, as they used to check the ECU,
                    // we will use it to set the values of both
                    protocolLayer.MaxDTO = protocolLayer.MaxCTO = (byte)(xcpCanFd == null ? 8 : xcpCanFd.MaxDLC);
                }

                // Swapping is needed only when the host byte order differs from the A2L byte
                // order; for example, a little-endian host with MSB_FIRST gives true, and a
                // little-endian host with MSB_LAST gives false.
                swapEndianness = (!BitConverter.IsLittleEndian && protocolLayer.ByteOrder == BYTEORDER_TYPE.MSB_LAST) ||
                                        BitConverter.IsLittleEndian && protocolLayer.ByteOrder == BYTEORDER_TYPE.MSB_FIRST;
                if (xcpPgm != null)
                {
                    // PGM becomes a supported resource only when the interface declares a PGM
                    // block, so PGM-tagged commands otherwise fail IsSupported with
                    // ERR_CMD_UNKNOWN.
                    resources |= XCP.ResourceType.PGM;

                    if (Settings.Default.LockedMode) lockedResources |= XCP.ResourceType.PGM;

                    // A PGM MaxCTO of 255 with a protocol MaxCTO of 8 is reduced to 8, while a
                    // smaller PGM value is kept.
                    xcpPgm.MaxCTO = Math.Min(xcpPgm.MaxCTO, protocolLayer.MaxCTO); // Max Cto must be smaller than general max Cto
                }
                // DAQ is advertised only when a DAQ block exists and at least one measurement is
                // indexed by address.
                if (xcpDaq != null && measurementsByAddress.Count > 0)
                {
                    resources |= XCP.ResourceType.DAQ;

                    if (Settings.Default.LockedMode)
                    {
                        lockedResources |= XCP.ResourceType.DAQ;
                        // DAQ (but not STIM) is enough to start transmitting DAQ lists
                        CCPSim.BusyResources |= CCP.ResourceType.DAQ;
                    }

                    foreach (A2LXCP_EVENT evt in xcpDaq.getNodeList<A2LXCP_EVENT>(false))
                    {
                        // Events are keyed by their id, so a duplicate id keeps the last one read.
                        Events[evt.Id] = evt;
                    }
                    // Stays null when the DAQ block declares no timestamp support.
                    timestampSupported = xcpDaq.getNode<A2LXCP_TIMESTAMP_SUPPORTED>(false);

                    // With a static DAQ configuration, one DAQListXCP is built here for each
                    // DAQ/event pair in the map; the dynamic case adds no lists at this point.
                    if (!xcpDaq.isDAQDynamic())
                    {//static
                        foreach (DAQAndEvt evtList in xcpDaq.DAQAndEvtMap.Values)
                        {
                            // A FirstPID of 0xFF is passed on as 0, and any other value is kept as
                            // it is.
                            var daq = new DAQListXCP(evtList.DAQList.DAQNo, evtList.Evt,
                                                     (byte)(evtList.DAQList.FirstPID == 0xFF ? 0 : evtList.DAQList.FirstPID));

                            // A per-DAQ CAN ID from the CAN block takes priority over the general
                            // CAN response ID; the mask clears bits 29 and 30 of either value, and
                            // on non-CAN transports with no entry the CANId is left unchanged.
                            if (daqListsByCanId.ContainsKey(daq.DAQNo))
                            {
                                daq.CANId = daqListsByCanId[daq.DAQNo].CANId & 0x9FFFFFFF;
                            }
                            else if (xcpOnCan != null) daq.CANId = xcpOnCan.CANIDResp & 0x9FFFFFFF;

                            daqLists.Add(daq);
                        }
                    }
                }

                // TRANSPORT_LAYER_CMD is registered only for the CAN transport.
                RegisterCommands(xcpType == XCPType.CAN);
                // The page read, write and copy flags are filled by reference from the protocol
                // layer after the table is built.
                protocolLayer.getCALPageProperties(ref calPageReadAllowed, ref calPageWriteAllowed, ref calPageCopyAllowed);
            }

            /// <summary>
            /// Rebuilds commandTable on every call, replacing any earlier table. The resource type
            /// given to an entry decides the support and lock checks that DispatchCommand applies.
            /// NONE passes both checks, because it has no bits set.
            /// </summary>
            private static void RegisterCommands(bool defineTransportCmd)
            {
                // DOWNLOAD and DOWNLOAD_NEXT share one handler, as do PROGRAM and PROGRAM_NEXT, so
                // those handlers must tell the two codes apart from the command data.
                commandTable = new Dictionary<CommandCode, CommandEntry>
                {
                    { CommandCode.CONNECT, new CommandEntry(respConnect, XCP.ResourceType.NONE) },
                    { CommandCode.GET_COMM_MODE_INFO, new CommandEntry(respGetCommModeInfo, XCP.ResourceType.NONE) },
                    { CommandCode.SYNCH, new CommandEntry(respSynch) },
                    { CommandCode.DISCONNECT, new CommandEntry(respDisconnect) },
                    { CommandCode.GET_STATUS, new CommandEntry(respGetStatus) },
                    { CommandCode.GET_SEED, new CommandEntry(respGetSeed) },
                    { CommandCode.UNLOCK, new CommandEntry(respUnlock) },
                    { CommandCode.GET_ID, new CommandEntry(respGetId) },
                    { CommandCode.SET_MTA, new CommandEntry(respSetMTA) },
                    { CommandCode.BUILD_CHECKSUM, new CommandEntry(respBuildChecksum) },
                    { CommandCode.DOWNLOAD, new CommandEntry(respDownload, XCP.ResourceType.CAL_PAG) },
                    { CommandCode.DOWNLOAD_NEXT, new CommandEntry(respDownload, XCP.ResourceType.CAL_PAG) },
                    { CommandCode.DOWNLOAD_MAX, new CommandEntry(respDownloadMax, XCP.ResourceType.CAL_PAG) },
                    { CommandCode.SHORT_DOWNLOAD, new CommandEntry(respShortDownload, XCP.ResourceType.CAL_PAG) },
                    { CommandCode.MODIFY_BITS, new CommandEntry(respModifyBits, XCP.ResourceType.CAL_PAG) },
                    { CommandCode.UPLOAD, new CommandEntry(respUpload, XCP.ResourceType.CAL_PAG) },
                    { CommandCode.SHORT_UPLOAD, new CommandEntry(respShortUpload, XCP.ResourceType.CAL_PAG) },

                    { CommandCode.SET_SEGMENT_MODE, new CommandEntry(respSetSegmentMode) },
                    { CommandCode.SET_REQUEST, new CommandEntry(respSetRequest) },

                    { CommandCode.COPY_CAL_PAGE, new CommandEntry(respCopyCALPage) },
                    { CommandCode.GET_PAG_PROCESSOR_INFO, new CommandEntry(respGetPAGProcessorInfo) },
                    { CommandCode.GET_CAL_PAGE, new CommandEntry(respGetCalPage) },
                    { CommandCode.SET_CAL_PAGE, new CommandEntry(respSetCalPage) },
                    { CommandCode.GET_PAGE_INFO, new CommandEntry(respGetPageInfo) },
                    { CommandCode.GET_SEGMENT_INFO, new CommandEntry(respGetSegmentInfo) },

                    { CommandCode.GET_DAQ_PROCESSOR_INFO, new CommandEntry(respGetDAQProcessorInfo) }, // Data Acquisition
                    { CommandCode.GET_DAQ_RESOLUTION_INFO, new CommandEntry(respGetDAQResolutionInfo) },
                    { CommandCode.GET_DAQ_LIST_INFO, new CommandEntry(respGetDAQListInfo) },
                    { CommandCode.GET_DAQ_EVENT_INFO, new CommandEntry(respGetDAQEventInfo) },
                    { CommandCode.FREE_DAQ, new CommandEntry(respFreeDAQ) },
                    { CommandCode.CLEAR_DAQ_LIST, new CommandEntry(respClearDAQList) },
                    { CommandCode.ALLOC_DAQ, new CommandEntry(respAllocDAQ) },
                    { CommandCode.ALLOC_ODT, new CommandEntry(respAllocODT) },
                    { CommandCode.ALLOC_ODT_ENTRY, new CommandEntry(respAllocODTEntry) },
                    { CommandCode.SET_DAQ_PTR, new CommandEntry(respSetDAQPtr) },
                    { CommandCode.WRITE_DAQ, new CommandEntry(respWriteDAQ, XCP.ResourceType.DAQ) },
                    { CommandCode.WRITE_DAQ_MULTIPLE, new CommandEntry(respWriteDAQMultiple, XCP.ResourceType.DAQ) },
                    { CommandCode.GET_DAQ_LIST_MODE, new CommandEntry(respGetDAQListMode) },
                    { CommandCode.SET_DAQ_LIST_MODE, new CommandEntry(respSetDAQListMode) },
                    { CommandCode.START_STOP_DAQ_LIST, new CommandEntry(respStartStopDAQList) },
                    { CommandCode.GET_DAQ_CLOCK, new CommandEntry(respGetDAQClock) },
                    { CommandCode.START_STOP_SYNCH, new CommandEntry(respStartStopSynch) },

                    { CommandCode.GET_PGM_PROCESSOR_INFO, new CommandEntry(respPGMProcessorInfo) }, // Flash Programming
                    { CommandCode.GET_SECTOR_INFO, new CommandEntry(respSectorInfo) },
                    { CommandCode.PROGRAM_CLEAR, new CommandEntry(respProgramClear, XCP.ResourceType.PGM) },
                    { CommandCode.PROGRAM_FORMAT, new CommandEntry(respProgramFormat, XCP.ResourceType.PGM) },
                    { CommandCode.PROGRAM, new CommandEntry(respProgram, XCP.ResourceType.PGM)},
                    { CommandCode.PROGRAM_NEXT,new CommandEntry(respProgram, XCP.ResourceType.PGM)},
                    { CommandCode.PROGRAM_MAX,new CommandEntry(respProgramMax, XCP.ResourceType.PGM)},
                    { CommandCode.PROGRAM_PREPARE,new CommandEntry(respProgramPrepare, XCP.ResourceType.PGM)},
                    { CommandCode.PROGRAM_RESET,new CommandEntry(respProgramReset, XCP.ResourceType.PGM)},
                    { CommandCode.PROGRAM_START,new CommandEntry(respProgramStart, XCP.ResourceType.PGM)},
                    { CommandCode.PROGRAM_VERIFY,new CommandEntry(respProgramVerify, XCP.ResourceType.PGM)},
                    { CommandCode.USER_CMD,new CommandEntry(respUserCmd, XCP.ResourceType.NONE)}
                };

                // Added after the initializer, so only the CAN transport answers transport-layer
                // commands; on other transports the lookup misses and the master gets
                // ERR_CMD_UNKNOWN.
                if (defineTransportCmd)
                    commandTable[CommandCode.TRANSPORT_LAYER_CMD] = new CommandEntry(respTransportLayerCmd);
            }

            /// <summary>
            /// Resets DAQ lists first, so a CONNECT that arrives while already connected starts
            /// again from stopped lists, in the same way as DISCONNECT.
            /// </summary>
            public static bool respConnect(byte[] cmdData, ushort ctr)
            {
                ResetDaqLists(false, xcpDaq != null && xcpDaq.isDAQDynamic()); // Disconnect - if not done yet
                
                CommModeBasic resource = 0;
                // Supported communication modes from the A2L are turned into bits added to the
                // basic comm mode byte: master block mode sets SlavePGM, and either interleaved
                // mode sets SlaveInterleaved.
                if ((protocolLayer.CommModesSupported.CommMode & XCP.CommMode.Master_Block_Mode) > 0)
                    resource |= CommModeBasic.SlavePGM;
                if ((protocolLayer.CommModesSupported.CommMode & XCP.CommMode.Slave_Interleaved_Mode) > 0 ||
                    (protocolLayer.CommModesSupported.CommMode & XCP.CommMode.Master_Block_Mode_Interleaved_Mode) > 0)
                    resource |= CommModeBasic.SlaveInterleaved;

                var respMsg = new RespConnect(resources,
                                                    protocolLayer.CommModeBasic | resource,
                                                    protocolLayer.MaxCTO,
                                                    protocolLayer.MaxDTO,
                                                    1, // ProtVers must be same as xcp version in IF_DATA and A2L_INFO, otherwise INCA will produce ASAM 85 hangup issues
                                                    1  // TransVers must be 1
                );

                // Multi-byte fields are swapped before serializing whenever the A2L byte order
                // differs from the host's.
                if (swapEndianness) respMsg.changeEndianness();

                // The granularity is 4 when the BlockSize bit is set in the basic comm mode, 2
                // when AddressGranularity1 is set, and 1 otherwise; later address handling reads
                // this value.
                addressGranularity = (protocolLayer.CommModeBasic & CommModeBasic.BlockSize) > 0 ?
                                4 : (protocolLayer.CommModeBasic & CommModeBasic.AddressGranularity1) > 0 ?
                                    2 :
                                    1;
                // frameCounter is post-incremented, so each sent frame gets the current value and
                // the next frame gets one more; every response helper in this class follows the
                // same pattern.
                var ret = SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, respMsg));

                // Connection state changes only if the response was sent, and the internal connect
                // event is raised only on the change from disconnected to connected, not on a
                // repeated CONNECT.
                if (ret)
                {
                    if (!connected)
                        SendEvent(new EventBase(EventCodes.INTERNAL_CONNECT));

                    connected = true;
                    // Each successful connect switches the active calibration page back to the
                    // working page.
                    activePage = ECUPage.Working;
                }
                return ret;
            }
            public static bool respGetCommModeInfo(byte[] cmdData, ushort ctr)
            {
                // Only the two interleaved modes are reported as optional modes; block size,
                // separation time and queue size come straight from the A2L comm mode settings.
                CommModeOptional resource = 0;
                if ((protocolLayer.CommModesSupported.CommMode & XCP.CommMode.Slave_Interleaved_Mode) > 0) resource |= CommModeOptional.InterleavedMode;
                if ((protocolLayer.CommModesSupported.CommMode & XCP.CommMode.Master_Block_Mode_Interleaved_Mode) > 0) resource |= CommModeOptional.MasterBlockModeInterleaved;

                return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++,
                    new RespGetCommModeInfo(resource,
                                            protocolLayer.CommModesSupported.MaxBS,
                                            protocolLayer.CommModesSupported.MinST,
                                            protocolLayer.CommModesSupported.QueueSize,
                                            0x10)));
            }
            /// <summary>
            /// Always answers with the ERR_CMD_SYNCH error packet, which is how SYNCH is
            /// acknowledged.
            /// </summary>
            public static bool respSynch(byte[] cmdData, ushort ctr)
            {
                return sendError(CmdResult.ERR_CMD_SYNCH);
            }
            /// <summary>
            /// Stops DAQ lists, sends a positive response, and then raises the internal disconnect
            /// event. It returns false whether or not the response was sent.
            /// </summary>
            public static bool respDisconnect(byte[] cmdData, ushort ctr)
            {
                ResetDaqLists(false, xcpDaq != null && xcpDaq.isDAQDynamic()); // Reset DAQ state to stopped

                sendResponse();

                SendEvent(new EventBase(EventCodes.INTERNAL_DISCONNECT)); // Internal Disconnect

                if (log.IsInfoEnabled) log.InfoFormat(@"Disconnected by master");

                // DispatchCommand passes this false on to its caller as the signal to end the
                // command loop.
                return false; // Stop thread
            }

            public static bool respGetStatus(byte[] cmdData, ushort ctr)
            {
                // The session state is Connected only while DAQ is active, and Nothing otherwise;
                // the lock byte reports the resources that are still locked.
                var respMsg = new RespGetStatus(DaqActive ? SessionState.Connected : SessionState.Nothing,
                                                      lockedResources,
                                                      sessionConfigurationId);

                if (swapEndianness) respMsg.changeEndianness();

                return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, respMsg));
            }
            /// <summary>
            /// For a resource that is already unlocked, a first-mode request gets a zero-length
            /// seed, which tells the master that no UNLOCK is needed; any other mode for it is out
            /// of range.
            /// </summary>
            public static bool respGetSeed(byte[] cmdData, ushort ctr)
            {
                CmdGetSeed cmdGetSeed;
                cmdData.convertToReference(out cmdGetSeed);

                if (!IsProtected(cmdGetSeed.Resource))
                {//request of an already unlocked resource

                    if (cmdGetSeed.Mode == SeedModeType.First)
                    {
                        return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, new RespGetSeed(0)));
                    }
                    else
                        return sendError(CmdResult.ERR_OUT_OF_RANGE);
                }

                switch (cmdGetSeed.Mode)
                {
                    case SeedModeType.First:
                        // Remembers which resource is being unlocked, so the next UNLOCK knows
                        // which lock bits to clear.
                        resourceType = cmdGetSeed.Resource;
                        // The response has a seed length of 4 followed by four seed bytes.
                        return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, new RespGetSeed(4), new byte[] { 0, 0, 0, 0 }));
                    // Multi-part seed transfer is not supported, so a remainder request fails with
                    // a generic error.
                    case SeedModeType.Remainder:
                        return sendError(CmdResult.ERR_GENERIC);
                    default:
                        return sendError(CmdResult.ERR_OUT_OF_RANGE);
                }
            }
            /// <summary>
            /// Without a preceding GET_SEED for a locked resource, resourceType is NONE and UNLOCK
            /// is rejected as a sequence error. Otherwise the saved resource bits are cleared from
            /// lockedResources, and the remaining lock mask is returned.
            /// </summary>
            public static bool respUnlock(byte[] cmdData, ushort ctr)
            {
                if (resourceType == XCP.ResourceType.NONE) return sendError(CmdResult.ERR_SEQUENCE);

                lockedResources &= ~resourceType;
                return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, new RespUnlock(lockedResources)));
            }
            public static bool respGetId(byte[] cmdData, ushort ctr)
            {
                CmdGetID cmdGetID;
                cmdData.convertToReference(out cmdGetID);

                String respData;

                // The EPK and its address come from the MOD_PAR referenced by the module; without
                // one, the EPK is empty and the address is 0.
                A2LMOD_PAR modPar = project.getNode<A2LMODULE>(false).RefModPar;
                switch (cmdGetID.IDType)
                {
                    case GetIDType.ASCII:
                        respData = modPar?.EPK ?? String.Empty;
                        break;
                    case GetIDType.USER_DEFINED:
                        respData = a2lFilePath;
                        break;
                    case GetIDType.ASAM_COMPLETE_A2L:
                        respData = Path.GetFileName(a2lFilePath);
                        break;
                    case GetIDType.WITHOUT_EXT_A2L:
                        respData = Path.GetFileNameWithoutExtension(a2lFilePath);
                        break;
                    case GetIDType.SERIAL_NUMBER:
                        // A fixed string is returned as the serial number.
                        respData = "4711";
                        break;
                    default:
                        // Any other identification type throws, and the exception is not caught by
                        // DispatchCommand's FormatException handler.
                        throw new NotSupportedException(cmdGetID.IDType.ToString());
                }

                var data = Encoding.Default.GetBytes(respData);
                RespGetID respMsg;
                // If the identification does not fit in one packet after the response overhead,
                // only its length is sent, and mta[0] is set to the EPK address, or 0, so the
                // master can read the bytes with UPLOAD. Otherwise the bytes follow the response
                // directly.
                if (protocolLayer.MaxDTO - getIdOverhead < respData.Length)
                {// will not fit
                    respMsg = new RespGetID(GetIDRespType.ID_TRANSFER_MODE, (uint)data.Length);
                    mta[0] = modPar?.EPKAddress ?? 0;
                    data = null;
                }
                else
                    respMsg = new RespGetID(GetIDRespType.ID_TRANSFER_MODE_UPLOAD, (uint)data.Length);

                if (swapEndianness) respMsg.changeEndianness();

                return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, respMsg, data));
            }
            #endregion

            #region Commands

            /// <summary>
            /// Returns true to keep serving and false to stop. Commands that arrive before CONNECT
            /// are dropped silently with true, unless the caller reports a session-protection
            /// state, in which case they are dispatched as usual.
            /// </summary>
            internal static bool DispatchCommand(XCPFrame frame, bool isSessionProtState)
            {
                ushort ctr = frame.Ctr;
                try
                {
                    var cmd = (CommandCode)frame.Data[0]; // CMD-Code

                    if (!connected && cmd != CommandCode.CONNECT && !isSessionProtState)
                        return true; // Unknown - discard command

                    bool ret = false;
                    CommandEntry command;
                    if (commandTable.TryGetValue(cmd, out command))
                    {
                        // A command whose resource is not fully supported gets ERR_CMD_UNKNOWN;
                        // one whose resource overlaps the locked set gets ERR_ACCESS_LOCKED, and
                        // its handler is not called.
                        if (!IsSupported(command.ResourceType))
                            ret = sendError(CmdResult.ERR_CMD_UNKNOWN);
                        else if (IsProtected(command.ResourceType))
                            ret = sendError(CmdResult.ERR_ACCESS_LOCKED); //resource protected
                        else
                        {
                            // When the setting is positive, that many PENDING events are sent
                            // before every response except the CONNECT response. The ret value
                            // from these sends is then overwritten by the handler's result.
                            if (Settings.Default.XcpPendingEventTest > 0 && cmd != CommandCode.CONNECT)
                            {  // Interleaved test sending pending events before each request's response
                                int cnt = Settings.Default.XcpPendingEventTest;
                                // 80% for avoiding timeout error in osek
                                int timeoutMicro = (protocolLayer.Timings[0] - (int)(protocolLayer.Timings[0] * 0.2)) * 1000;
                                while (--cnt >= 0)
                                {
                                    ret = SendEvent(new EventBase(EventCodes.PENDING));
                                    TimeBase.BlockForMicroSecs(timeoutMicro);
                                }
                            }
                            ret = command.Handler(frame.Data, ctr);
                        }
                    }
                    else
                    {
                        // Codes that have no table entry, such as TRANSPORT_LAYER_CMD on non-CAN
                        // transports, are answered with ERR_CMD_UNKNOWN.
                        ret = sendError(CmdResult.ERR_CMD_UNKNOWN);
                    }
                    return ret;
                }
                catch (FormatException e)
                {
                    if (log.IsErrorEnabled)
                        log.Error(string.Format("Invalid command data received for cmd code 0x{0:X2}", frame.Data[0]), e);
                    return false;
                }
            }

            /// <summary>
            /// Sends a plain positive response packet, followed by any extra bytes given, for
            /// handlers that have no dedicated response type.
            /// </summary>
            public static bool sendResponse(byte[] additionalData = null)
            {
                return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, new RespBase(PIDSlaveMaster.RES), additionalData));
            }

            public static bool sendServiceRequest(ServiceRequestCode srvCode)
            {
                return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, new RespService(srvCode)));
            }

            /// <summary>
            /// Error packets use the same frame counter as normal responses, so the counter
            /// advances for errors too.
            /// </summary>
            public static bool sendError(CmdResult errCode, byte[] additionalData = null)
            {
                return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, new RespError(errCode), additionalData));
            }

            /// <summary>
            /// Every bit of the requested resource must be supported; NONE has no bits set, so it
            /// always passes.
            /// </summary>
            private static bool IsSupported(XCP.ResourceType resource)
            {
                return (resources & resource) == resource;
            }

            /// <summary>
            /// A resource counts as protected if any of its bits is still locked; NONE never is, so
            /// CONNECT, GET_COMM_MODE_INFO and USER_CMD are never refused as locked.
            /// </summary>
            private static bool IsProtected(XCP.ResourceType resource)
            {
                return (lockedResources & resource) > 0;
            }

            #endregion
        }
    }
}
