using System;
using bravelia.Comm.CAN;
using bravelia.Comm.XCP;

namespace bravelia.Comm.ECUSimulator
{
    public partial class Program
    {
        #region Fields

        [System.Runtime.InteropServices.DllImport("Kernel32")]
        private static extern bool SetConsoleCtrlHandler(ConsoleCtrlHandler handler, bool add);

        #endregion Fields

        #region Methods

        private static void ReceiveCallback(System.IAsyncResult ar)
        {
            System.Net.Sockets.Socket socket = (System.Net.Sockets.Socket)ar.AsyncState;
            try
            {
                int n = socket.EndReceive(ar);
                if (n > 0)
                {
                    byte[] data = new byte[n];
                    System.Buffer.BlockCopy(receiveBuffer, 0, data, 0, data.Length);
                    XCPFrame q;
                    while (xcpReceiveBuffer.getFrameFromData(XCPType.TCP, null, data, out q))
                    {
                        data = null;
                        // call XCP server command processor;
                        if (!XCPSim.DispatchCommand(q, false))
                        {
                            throw new System.IO.IOException();
                        }
                    }
                }
            }
            catch (System.ObjectDisposedException) { return; }
            catch { RestartTcpListener(); }
            // give back control
            try
            {
                socket.BeginReceive(receiveBuffer, 0, receiveBuffer.Length, 0, ReceiveCallback, socket);
            }
            catch
            {
                RestartTcpListener();
            }
        }

        private static void OnCanFrame(object sender, CANEventArgs e)
        {
            switch (simType)
            {
                case SimType.XCP:
                    if (xcpOnCan == null)
                    {
                        return;
                    }

                    XCPFrame xf = new XCPFrame(XCPType.CAN, string.Empty, e.Frame.Data, false, headerLength);
                    bool flag = e.Frame.ID == (xcpOnCan.CANIDBroadcast & 0x9FFFFFFF);
                    if (((e.Frame.ID == (xcpOnCan.CANIDCmd & 0x9FFFFFFF)) || flag) && (!XCPSim.DispatchCommand(xf, flag)))
                    {
                        ResetDaqLists(false, false);
                        connected = false;
                    }
                    break;
                case SimType.CCP:
                    if (e.Frame.ID != ccpTpBlob.CANIDCmd)
                    {
                        return;
                    }

                    CCP.CCPFrame ccp = new CCP.CCPFrame(ref e.Frame.BusID, ccpTpBlob.CANIDCmd, e.Frame.Data, false);
                    if (!CCPSim.DispatchCommand(ccp))
                    {
                        ResetDaqLists(false, false);
                        connected = false;
                    }
                    break;
                case SimType.UDS:
                    UDSSim.HandleFrame(e);
                    break;
            }
        }

        private static void OnSxIFrame(object sender, XCP.SxI.SxIEventArgs e)
        {
            XCPFrame f;
            if (sxiProvider.getFrameFromData(XCPType.SXI, ((XCP.SxI.ISxIProvider)sender).Port, e.Data, out f))
            {
                if (!XCPSim.DispatchCommand(f, false))
                {
                    sxiProvider.reset();
                }
            }
        }

        private static uint MapAddress(uint address, bool reverse)
        {
            uint num = address;
            bravelia.ASAP2.A2LMODULE a2lmodule = asap2Parser.Project.getNode<bravelia.ASAP2.A2LMODULE>(false);
            bravelia.ASAP2.A2LMOD_PAR a2lmod_PAR = a2lmodule != null ? a2lmodule.RefModPar : null;
            if (a2lmod_PAR != null)
            {
                address = a2lmod_PAR.mapAddress(address, reverse, true);
            }
            if (num != address && log.IsDebugEnabled)
            {
                log.Debug(string.Format(global::ECUSimulator.Properties.Resources.addrMapping, num, address));
            }
            return address;
        }

        private static bool SendEvent<T>(T evt) where T : bravelia.Comm.XCP.EventBase
        {
            if (xcpType == XCPType.NONE || !global::ECUSimulator.Properties.Settings.Default.SendStatusEvents && evt.EventCode != EventCodes.STATUS_UPD)
            {
                return true;
            }
            bravelia.ASAP2.XCP.XCP_HEADER_LEN header = headerLength;
            ushort counter = frameCounter;
            frameCounter = (ushort)(counter + 1);
            return SendResponse(XCPFrame.toByteArray<T>(header, counter, evt));
        }

        private static bool CreateCanProvider(string name)
        {
            switch (name.ToLower())
            {
                case "kvaser":
                    canProvider = new Comm.CAN.Kvaser.KvaserCAN();
                    break;
                case "vector":
                    canProvider = new Comm.CAN.Vector.VectorCAN();
                    break;
                case "ni":
                    canProvider = new Comm.CAN.NI.NICAN();
                    break;
                case "nixnet":
                    canProvider = new Comm.CAN.NIXNET.NIXNET();
                    break;
                case "esd":
                    canProvider = new Comm.CAN.ESD.ESDCAN();
                    break;
                case "ixxat":
                    canProvider = new Comm.CAN.IXXAT.IXXATCAN();
                    break;
                case "lawicel":
                    canProvider = new Comm.CAN.Lawicel.LawicelCAN();
                    break;
                case "softing":
                    canProvider = new Comm.CAN.Softing.SoftingCAN();
                    break;
                case "ebel":
                    canProvider = new Comm.CAN.EbEl.EbElCAN();
                    break;
                case "advantech":
                    canProvider = new Comm.CAN.Advantech.AdvantechCAN();
                    break;
                case "peak":
                    canProvider = new Comm.CAN.Peak.PeakCAN();
                    break;
                case "8devices":
                    canProvider = new Comm.CAN._8Devices._8DevicesCAN();
                    break;
                case "mhs":
                    canProvider = new Comm.CAN.MHS.MHSCAN();
                    break;
                case "intrepid":
                    canProvider = new Comm.CAN.Intrepid.IntrepidCAN();
                    break;
                case "etas":
                    canProvider = new Comm.CAN.ETAS.ETASCAN();
                    break;
                case "imeactia":
                    canProvider = new Comm.CAN.IMEActia.IMEActiaCAN();
                    break;
                case "simulator":
                    canProvider = new Stubs.Bus.SimulatorCAN();
                    break;
                default:
                    return false;
            }
            return true;
        }
        private static void Shutdown()
        {
            try
            {
                ResetDaqLists(false, false);
                if (canProvider != null)
                {
                    canProvider.unregisterClient(OnCanFrame);
                    canProvider.Dispose();
                }
                if (tcpClient?.Connected ?? false)
                {
                    try { tcpClient?.Client.Shutdown(System.Net.Sockets.SocketShutdown.Both); } catch {}
                    try { tcpClient?.Client.Disconnect(false); } catch { }
                }
                tcpClient?.Close();
                udpClient?.Close();
                if (log.IsInfoEnabled)
                {
                    log.Info(global::ECUSimulator.Properties.Resources.shutdown);
                }
                System.Diagnostics.Process current = System.Diagnostics.Process.GetCurrentProcess();
                if (log.IsInfoEnabled)
                {
                    log.InfoFormat(global::ECUSimulator.Properties.Resources.statisticShut,
                        bravelia.Helpers.Extensions.AppName,
                        bravelia.Helpers.Extensions.AppVersion,
                        System.DateTime.Now.Subtract(current.StartTime).TotalHours,
                        current.TotalProcessorTime.TotalHours,
                        System.TimeSpan.FromMilliseconds(System.Environment.TickCount).TotalHours);
                }
                return;
            }
            catch (System.Exception ex)
            {
                log.Warn(global::ECUSimulator.Properties.Resources.errorOnShutdownSim, ex);
                return;
            }
            finally
            {
                if (asap2Parser != null)
                {
                    asap2Parser.Dispose();
                    asap2Parser = null;
                }
            }
        }

        private static int ParseArguments(string[] args)
        {
            if (args.Length < 1)
            {
                return -1;
            }
            int b = 0;
            if (args[0].Equals("-log", System.StringComparison.OrdinalIgnoreCase))
            {
                ConfigureLogging();
                ++b;
            }
            if (args.Length - b < 1)
            {
                return -1;
            }
            string[] array = args[b].ToUpper().Split(new char[]
            {
                ':'
            });
            try
            {
                Enum.TryParse<XCPType>(array[0], true, out xcpType);
                switch (xcpType)
                {
                    case XCPType.CAN:
                        canConfiguration = new Comm.CAN.CANConfiguration();
                        if (array.Length > 2)
                        {
                            canConfiguration.Channel = int.Parse(array[2]);
                        }
                        simType = SimType.XCP;
                        if (array.Length < 2)
                        {
                            return -1;
                        }
                        connectionTarget = array[1];
                        break;
                    case XCPType.UDP:
                    case XCPType.TCP:
                        simType = SimType.XCP;
                        headerLength = ASAP2.XCP.XCP_HEADER_LEN.HEADER_LEN_CTR_WORD;
                        if (array.Length < 2)
                        {
                            return -1;
                        }
                        connectionTarget = array[1];
                        break;
                    case XCPType.SXI:
                        simType = SimType.XCP;
                        connectionTarget = array[1];
                        if (array.Length > 2)
                        {
                            Enum.TryParse<System.IO.Ports.Handshake>(array[2], out handshake);
                        }
                        if (array.Length > 3)
                        {
                            handshakeDelay = int.Parse(array[3]);
                        }
                        break;
                    case XCPType.NONE:
                        if (array.Length < 2)
                        {
                            return -1;
                        }
                        switch (array[0])
                        {
                            case "CCP":
                                connectionTarget = array[1];
                                simType = SimType.CCP;
                                canConfiguration = new Comm.CAN.CANConfiguration();
                                canConfiguration.Channel = ((array.Length > 2) ? int.Parse(array[2]) : 0);
                                break;
                            case "UDS":
                                if (args[b].ToLower().Contains("doip"))
                                {
                                    string[] targets = args[b].Split(new char[]{',', ' '});
                                    simType = SimType.UDS_DOIP;
                                    ipAddress = System.Net.IPAddress.Parse(targets[1]);
                                }
                                else
                                {
                                    connectionTarget = array[1];
                                    simType = SimType.UDS;
                                    canConfiguration = new Comm.CAN.CANConfiguration();
                                    canConfiguration.Channel = ((array.Length > 2) ? int.Parse(array[2]) : 0);
                                    physReqCanId = (array.Length > 3) ? uint.Parse(array[3], System.Globalization.NumberStyles.HexNumber) : 0u;
                                    physRespCanId = (array.Length > 4) ? uint.Parse(array[4], System.Globalization.NumberStyles.HexNumber) : 0u;
                                }
                                break;
                            default:
                                return -1;
                        }
                        break;
                }
            }
            catch
            {
                return -1;
            }
            if (args.Length - b > 1)
            {
                a2lFilePath = args[1 + b];
            }
            if (args.Length - b > 2)
            {
                calibrationFilePath = args[2 + b];
            }
            return b;
        }

        private static void ConfigureLogging()
        {
            string directoryName = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            string repository = System.IO.Path.Combine(directoryName, "log4net.config");
            string appPath = System.IO.Path.Combine(System.Windows.Forms.Application.CommonAppDataPath, $"{bravelia.Helpers.Extensions.AppName}.log");
            bravelia.Logging.LogManager.configureLogOutput(repository, appPath);
            bravelia.Logging.LogManager.addColoredConsoleAppender();
        }

        private static bool OnStopSignal(CtrlSignal signal)
        {
            SetConsoleCtrlHandler(consoleCtrlHandler, false);
            exitEvent.Set();
            return true;
        }

        private sealed partial class Randomizer
        {
            private static double[] Samples;

            private uint Counter;

            private bool Enabled;

            internal Randomizer(bool enabled)
            {
                Enabled = enabled;
                Initialize();
            }

            private static readonly System.Random Rng = new System.Random(System.Environment.TickCount);
        }

        public static partial class CCPSim
        {
            #region Fields

            internal static CCP.SessionState sessionState;
            private static readonly bravelia.Logging.ILog Logger = bravelia.Logging.LogManager.GetLogger(typeof(CCPSim));

            internal static CCP.ResourceType EnabledResources;

            internal static CCP.ResourceType BusyResources;

            private static CCP.ResourceType seedResource;

            private static readonly uint[] MemoryPointers = new uint[2];

            private static bravelia.ASAP2.CCP.A2LCCP_DEFINED_PAGES ActiveCalPage;

            private static readonly System.Collections.Generic.Dictionary<CCP.CommandCode, CommandEntry> CommandHandlers = new System.Collections.Generic.Dictionary<CCP.CommandCode, CommandEntry>
            {
                {
                    CCP.CommandCode.CONNECT,
                    new CommandEntry(respConnect, CCP.ResourceType.NONE, false)
                },
                {
                    CCP.CommandCode.DISCONNECT,
                    new CommandEntry(respDisconnect, CCP.ResourceType.NONE, false)
                },
                {
                    CCP.CommandCode.EXCHANGE_ID,
                    new CommandEntry(respExchangeID, CCP.ResourceType.NONE, false)
                },
                {
                    CCP.CommandCode.GET_CCP_VERSION,
                    new CommandEntry(respGetCCPVersion, CCP.ResourceType.NONE, false)
                },
                {
                    CCP.CommandCode.GET_DAQ_SIZE,
                    new CommandEntry(respGetDAQSize, CCP.ResourceType.NONE, false)
                },
                {
                    CCP.CommandCode.GET_SEED,
                    new CommandEntry(respGetSeed, CCP.ResourceType.NONE, true)
                },
                {
                    CCP.CommandCode.SET_S_STATUS,
                    new CommandEntry(respSetSStatus, CCP.ResourceType.NONE, true)
                },
                {
                    CCP.CommandCode.GET_S_STATUS,
                    new CommandEntry(respGetStatus, CCP.ResourceType.NONE, true)
                },
                {
                    CCP.CommandCode.UNLOCK,
                    new CommandEntry(respUnlock, CCP.ResourceType.NONE, true)
                },
                {
                    CCP.CommandCode.TEST,
                    new CommandEntry(respTest, CCP.ResourceType.NONE, true)
                },
                {
                    CCP.CommandCode.SELECT_CAL_PAGE,
                    new CommandEntry(respSelectCALPage, CCP.ResourceType.NONE, true)
                },
                {
                    CCP.CommandCode.GET_ACTIVE_CAL_PAGE,
                    new CommandEntry(respGetActiveCALPage, CCP.ResourceType.NONE, true)
                },
                {
                    CCP.CommandCode.SET_MTA,
                    new CommandEntry(respSetMTA, CCP.ResourceType.NONE, false)
                },
                {
                    CCP.CommandCode.DNLOAD,
                    new CommandEntry(respDownload, CCP.ResourceType.CAL_PAG, false)
                },
                {
                    CCP.CommandCode.DNLOAD6,
                    new CommandEntry(respDownload6, CCP.ResourceType.CAL_PAG, true)
                },
                {
                    CCP.CommandCode.UPLOAD,
                    new CommandEntry(respUpload, CCP.ResourceType.CAL_PAG, false)
                },
                {
                    CCP.CommandCode.SHORT_UPLOAD,
                    new CommandEntry(respShortUp, CCP.ResourceType.CAL_PAG, true)
                },
                {
                    CCP.CommandCode.MOVE,
                    new CommandEntry(respMove, CCP.ResourceType.NONE, true)
                },
                {
                    CCP.CommandCode.CLEAR_MEMORY,
                    new CommandEntry(respClearMemory, CCP.ResourceType.PGM, true)
                },
                {
                    CCP.CommandCode.PROGRAM,
                    new CommandEntry(respProgram, CCP.ResourceType.PGM, true)
                },
                {
                    CCP.CommandCode.PROGRAM6,
                    new CommandEntry(respProgram6, CCP.ResourceType.PGM, true)
                },
                {
                    CCP.CommandCode.DIAG_SERVICE,
                    new CommandEntry(respDiagService, CCP.ResourceType.NONE, true)
                },
                {
                    CCP.CommandCode.ACTION_SERVICE,
                    new CommandEntry(respActionService, CCP.ResourceType.NONE, true)
                },
                {
                    CCP.CommandCode.BUILD_CHKSUM,
                    new CommandEntry(respBuildChksum, CCP.ResourceType.NONE, true)
                },
                {
                    CCP.CommandCode.SET_DAQ_PTR,
                    new CommandEntry(respSetDAQPtr, CCP.ResourceType.DAQ, false)
                },
                {
                    CCP.CommandCode.WRITE_DAQ,
                    new CommandEntry(respWriteDAQ, CCP.ResourceType.DAQ, false)
                },
                {
                    CCP.CommandCode.START_STOP,
                    new CommandEntry(respStartStop, CCP.ResourceType.DAQ, false)
                },
                {
                    CCP.CommandCode.START_STOP_ALL,
                    new CommandEntry(respStartStopAll, CCP.ResourceType.DAQ, true)
                }
            };

            #endregion Fields

            #region Methods

            internal static void Initialize(bravelia.ASAP2.A2LMODULE module)
            {
                ccpTpBlob = module.getCCPInterface();
                if (ccpTpBlob == null)
                {
                    return;
                }
                swapEndianness = !System.BitConverter.IsLittleEndian && ccpTpBlob.ByteOrder == bravelia.Helpers.BYTEORDER_TYPE.MSB_LAST || System.BitConverter.IsLittleEndian && ccpTpBlob.ByteOrder == bravelia.Helpers.BYTEORDER_TYPE.MSB_FIRST;

                if (!string.IsNullOrEmpty(calibrationFilePath) && ccpTpBlob.getPages(bravelia.ASAP2.CCP.CCP_MEMORY_PAGE_TYPE.RAM_INIT_BY_TOOL).Count > 0 && ccpTpBlob.getPages(bravelia.ASAP2.CCP.CCP_MEMORY_PAGE_TYPE.RAM).Count > 0)
                {
                    EnabledResources |= CCP.ResourceType.CAL_PAG;
                }

                if (ccpTpBlob.OptionalCmds.Contains(16))
                {
                    EnabledResources |= CCP.ResourceType.PGM;
                }
                var nodeListener = ccpTpBlob.Parent.enumChildNodes<bravelia.ASAP2.CCP.A2LCCP_SOURCE>();
                foreach (bravelia.ASAP2.CCP.A2LCCP_SOURCE source in nodeListener)
                {
                    bravelia.ASAP2.CCP.A2LCCP_QP_BLOB a2lccp_QP_BLOB = source.getNode<bravelia.ASAP2.CCP.A2LCCP_QP_BLOB>(false);
                    if (a2lccp_QP_BLOB != null)
                    {
                        EnabledResources |= CCP.ResourceType.DAQ;
                        qpBlobs[a2lccp_QP_BLOB.CANId] = a2lccp_QP_BLOB;
                    }
                }
                if (global::ECUSimulator.Properties.Settings.Default.LockedMode)
                {
                    BusyResources |= CCP.ResourceType.PGM;
                }
                if (simType == SimType.CCP && ccpTpBlob != null && ccpTpBlob.SourceAndRasterMap.Count > 0)
                {
                    resources |= XCP.ResourceType.DAQ;
                    if (global::ECUSimulator.Properties.Settings.Default.LockedMode)
                    {
                        lockedResources |= XCP.ResourceType.DAQ;
                        BusyResources |= CCP.ResourceType.DAQ;
                    }
                    foreach (System.Collections.Generic.KeyValuePair<ushort, bravelia.ASAP2.CCP.SourceAndRaster> keyValuePair in ccpTpBlob.SourceAndRasterMap)
                    {
                        bravelia.ASAP2.CCP.A2LCCP_QP_BLOB a2lccp_QP_BLOB = ((bravelia.ASAP2.A2LNODE)keyValuePair.Value.Source).getNode<bravelia.ASAP2.CCP.A2LCCP_QP_BLOB>(false);
                        byte firstPID = (a2lccp_QP_BLOB != null ? a2lccp_QP_BLOB.FirstPID : byte.MaxValue);
                        if (firstPID == byte.MaxValue)
                        {
                            firstPID = 0;
                        }
                        DAQListXCP daqlistXCP = new DAQListXCP(keyValuePair.Key, null, firstPID)
                        {
                            CANId = (a2lccp_QP_BLOB != null ? a2lccp_QP_BLOB.CANId : ccpTpBlob.CANIDResp)
                        };
                        daqLists.Add(daqlistXCP);
                    }
                }
            }

            public static bool respTest(byte[] cmdData)
            {
                CCP.CmdTest cmdTest;
                if (!CCP.CCPFrame.convertToReference(cmdData, out cmdTest))
                {
                    return sendResponse(CCP.CmdResult.CmdSyntax, cmdData[1]);
                }

                ushort num = System.BitConverter.IsLittleEndian ? cmdTest.StationAddress : bravelia.Helpers.Extensions.changeEndianess(cmdTest.StationAddress);
                if ((int)num != (int)ccpTpBlob.StationAddress)
                {
                    return true;
                }
                return sendResponse(CCP.CmdResult.Acknowledge, cmdData[1]);
            }

            public static bool respConnect(byte[] cmdData)
            {
                CCP.CmdConnect cmdConnect;
                if (!CCP.CCPFrame.convertToReference(cmdData, out cmdConnect))
                {
                    return sendResponse(CCP.CmdResult.CmdSyntax, cmdData[1]);
                }
                ushort num = System.BitConverter.IsLittleEndian ? cmdConnect.StationAddress : bravelia.Helpers.Extensions.changeEndianess(cmdConnect.StationAddress);
                if ((int)num != (int)ccpTpBlob.StationAddress)
                {
                    return true;
                }
                ResetDaqLists(false, false);
                System.Collections.Generic.List<bravelia.ASAP2.CCP.A2LCCP_DEFINED_PAGES> pages = ccpTpBlob.getPages(bravelia.ASAP2.CCP.CCP_MEMORY_PAGE_TYPE.RAM_INIT_BY_TOOL);
                if (pages.Count > 0)
                {
                    CCPSim.MemoryPointers[0] = (CCPSim.MemoryPointers[1] = pages[0].Address);
                }
                else
                {
                    if (dataFile != null && dataFile.SegmentList.Count > 0)
                    {
                        CCPSim.MemoryPointers[0] = (CCPSim.MemoryPointers[1] = (uint)dataFile.SegmentList[0].Address);
                    }
                }
                uint num2;
                CCPSim.ActiveCalPage = ccpTpBlob.findCALPage(0, CCPSim.MemoryPointers[0], 0, out num2);
                if (Logger.IsInfoEnabled)
                {
                    Logger.Info("Master connected " + (ActiveCalPage == null ? "(no calpage segments found)" : ActiveCalPage.ToString()));
                }
                connected = sendResponse(CCP.CmdResult.Acknowledge, cmdData[1]);
                return connected;
            }

            public static bool respDisconnect(byte[] cmdData)
            {
                CCP.CmdDisconnect cmdDisconnect;
                if (!CCP.CCPFrame.convertToReference(cmdData, out cmdDisconnect))
                {
                    return sendResponse(CCP.CmdResult.CmdSyntax, cmdData[1]);
                }
                ResetDaqLists(false, false);
                sendResponse(CCP.CmdResult.Acknowledge, cmdData[1]);
                if (Logger.IsInfoEnabled)
                {
                    Logger.Info("the connection has been closed by the master");
                }
                return false;
            }

            public static bool respGetCCPVersion(byte[] cmdData)
            {
                return SendResponse(CCP.CCPFrame.toByteArray<CCP.RespGetCCPVersion>(new CCP.RespGetCCPVersion(cmdData[1], 2, 1)));
            }

            public static bool respExchangeID(byte[] cmdData)
            {
                CCP.CmdBase cmdBase;
                if (!CCP.CCPFrame.convertToReference(cmdData, out cmdBase))
                {
                    return sendResponse(CCP.CmdResult.CmdSyntax, cmdData[1]);
                }
                return SendResponse(CCP.CCPFrame.toByteArray<CCP.RespExchangeID>(new CCP.RespExchangeID(cmdData[1], 0, 0, EnabledResources, BusyResources)));
            }

            public static bool respGetStatus(byte[] cmdData)
            {
                return SendResponse(CCP.CCPFrame.toByteArray<CCP.RespGetSStatus>(new CCP.RespGetSStatus(cmdData[1], sessionState)));
            }

            public static bool respUnlock(byte[] cmdData)
            {
                CCP.CmdBase cmdBase;
                byte[] data;
                if (!CCP.CCPFrame.convertToReference(cmdData, out cmdBase, out data))
                {
                    return sendResponse(CCP.CmdResult.CmdSyntax, cmdData[1]);
                }
                if (CCPSim.seedResource == CCP.ResourceType.NONE)
                {
                    return sendResponse(CCP.CmdResult.AccessDenied, cmdData[1]);
                }
                BusyResources &= ~CCPSim.seedResource;
                return SendResponse(CCP.CCPFrame.toByteArray<CCP.RespUnlock>(new CCP.RespUnlock(cmdData[1], BusyResources)));
            }

            public static bool respGetSeed(byte[] cmdData)
            {
                CCP.CmdGetSeed cmdGetSeed;
                if (!CCP.CCPFrame.convertToReference(cmdData, out cmdGetSeed))
                {
                    return sendResponse(CCP.CmdResult.CmdSyntax, cmdData[1]);
                }
                CCPSim.seedResource = cmdGetSeed.Resource;
                return SendResponse(CCP.CCPFrame.toByteArray<CCP.RespGetSeed>(new CCP.RespGetSeed(cmdData[1], 1), new byte[]
                {
                    1,
                    2,
                    3,
                    4
                }));
            }

            public static bool respSetSStatus(byte[] cmdData)
            {
                CCP.CmdSetSStatus cmdSetSStatus;
                if (!CCP.CCPFrame.convertToReference(cmdData, out cmdSetSStatus))
                {
                    return sendResponse(CCP.CmdResult.CmdSyntax, cmdData[1]);
                }
                sessionState = cmdSetSStatus.SessionState;
                return sendResponse(CCP.CmdResult.Acknowledge, cmdData[1]);
            }

            public static bool respSelectCALPage(byte[] cmdData)
            {
                CCPSim.ActiveCalPage = ccpTpBlob.findPage(0, CCPSim.MemoryPointers[0]);
                if (ActiveCalPage == null)
                {
                    return sendResponse(CCP.CmdResult.OutOfRange, cmdData[1]);
                }
                if (Logger.IsInfoEnabled)
                {
                    Logger.Info("Master connected " + (ActiveCalPage == null ? "(no calpage segments found)" : CCPSim.ActiveCalPage.ToString()));
                }
                return sendResponse(CCP.CmdResult.Acknowledge, cmdData[1]);
            }

            #endregion Methods
        }
        #endregion Methods
    }
}
