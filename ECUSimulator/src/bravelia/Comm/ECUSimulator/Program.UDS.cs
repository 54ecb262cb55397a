/*
 * Simulates a UDS server on CAN. HandleFrame reassembles ISO-TP single, first and consecutive
 * frames into responseBuffer, sends flow control, and passes each complete request to the handler
 * registered for its service ID. Handlers send their own replies and return a code, and any code
 * other than 0 becomes a negative response. A transfer opened by RequestDownload or RequestUpload
 * is tracked in activeSession; while it is open, only TransferData and RequestTransferExit are
 * accepted. ConfigureIsoTp must run first; when an ODX file is loaded, it supplies the DTCs and
 * identifier services several handlers answer from, otherwise they send generic replies.
 */
using System;
using System.Collections.Generic;
using bravelia.Comm;
using bravelia.Diagnose.Comm;
using bravelia.Diagnose.Comm.UDS;
using bravelia.Diagnose.ODX;
using bravelia.Logging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using ECUSimulator.Properties;
using bravelia.Comm.CAN;
using bravelia.Comm.XCP;
using bravelia.Diagnose.ODX.Session;
using bravelia.Helpers;
using FrameType = bravelia.Diagnose.Comm.FrameType;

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
            /// dtcs holds every DTC from the ODX file and answers reportSupportedDTC; activeDtcs
            /// starts as a copy, loses entries through ClearDiagnosticInformation, and answers
            /// reportDTCByStatusMask.
            /// </summary>
            private static IDictionary<int, bravelia.Diagnose.ODX.Dtc> dtcs;
            private static IDictionary<int, bravelia.Diagnose.ODX.Dtc> activeDtcs;

            #region Privates

            /// <summary>
            /// Total request length announced by the last first frame.
            /// </summary>
            private static int expectedLength;
            /// <summary>
            /// Consecutive frames received since the last flow-control frame; compared against the
            /// configured block size.
            /// </summary>
            private static int blockCounter;
            /// <summary>
            /// Open transfer between RequestDownload or RequestUpload and RequestTransferExit; null
            /// when none is open.
            /// </summary>
            private static TransferState activeSession;

            private static readonly ILog log = LogManager.GetLogger(typeof(UDSSim));

            /// <summary>
            /// Maps each identifier of a ReadDataByIdent service to that service; both
            /// ReadDataByIdentifier and HandleIdentifierEcho look identifiers up here.
            /// </summary>
            private static readonly IDictionary<UInt16, bravelia.Diagnose.ODX.DiagService> servicesById = new Dictionary<UInt16, bravelia.Diagnose.ODX.DiagService>();
            /// <summary>
            /// Incoming request payload being reassembled from ISO-TP frames; handlers receive it
            /// directly, with the service ID at index 0.
            /// </summary>
            private static readonly List<byte> responseBuffer = new List<byte>();

            /// <summary>
            /// Service table for HandleFrame; service IDs missing here get ServiceNotSupported, and
            /// RequestDownload and RequestUpload share StartTransfer.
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
            /// Flow-control frame sent after a first frame and after each full block: 0x30 is the
            /// ISO-TP continue-to-send code, followed by the configured block size and minimum
            /// separation time.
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
                // CAN FD is used whenever a CAN FD baud rate above 0 is configured; timing and
                // filler handling come from the ODX protocol.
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
                    // activeDtcs is a separate dictionary, so clearing DTCs never shrinks dtcs.
                    activeDtcs = new Dictionary<int, bravelia.Diagnose.ODX.Dtc>(dtcs);

                    // Only ReadDataByIdent services are indexed; when two services list the same
                    // identifier, the later one wins.
                    foreach (var svc in odxFile?.ODX.getServices((byte)SID.ReadDataByIdent, null, true))
                    {
                        if (svc.Identifiers?.Count > 0)
                        {
                            foreach (IdentifierRecord idRec in svc.Identifiers)
                            {
                                servicesById[idRec.Identifier] = svc;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Progress of one open transfer; TransferData counts bytes and block numbers against
            /// it.
            /// </summary>
            internal sealed class TransferState
            {
                public readonly SID Service;

                public readonly byte SizeLength;

                public readonly byte AddressLength;

                public readonly long MemoryAddress;

                public readonly long TotalSize;

                public long BytesTransferred;

                public byte BlockSequence;

                /// <summary>
                /// Parses a transfer request. Byte 1 gives SizeLength in its high nibble and
                /// AddressLength in its low nibble. Byte 2 gives the byte counts for reading the
                /// address and the size that follow, e.g. 0x44 reads a 4-byte address, then a
                /// 4-byte size. Indexing past the end of a short request throws, and StartTransfer
                /// turns that into a negative response.
                /// </summary>
                public TransferState(List<byte> list)
                {
                    int offset = 0;
                    Service = (SID)list[offset++];
                    SizeLength = (byte)(list[offset] >> 4);
                    AddressLength = (byte)(list[offset++] & 0xF);
                    byte sizeLen = (byte)(list[offset] >> 4);
                    byte addressLen = (byte)(list[offset++] & 0xF);
                    MemoryAddress = list.arrayToNum(ref offset, addressLen);
                    TotalSize = list.arrayToNum(ref offset, sizeLen);
                    // Block numbering starts at 1, so the first TransferData must carry sequence
                    // 1.
                    BlockSequence = 1;
                }
            }

            /// <summary>
            /// Parsed memory request: one format byte whose low nibble sizes the address and high
            /// nibble the size, then the address, the size and any remaining data bytes.
            /// </summary>
            internal struct TransferRequest
            {
                public readonly SID Service;

                public readonly long Address;

                public readonly long Size;

                public readonly byte[] Data;

                /// <summary>
                /// offset returns the index of the first data byte, which TransferDataUpload uses
                /// to cut the data off its reply.
                /// </summary>
                public TransferRequest(List<byte> list, out int offset)
                {
                    Data = null;
                    offset = 0;
                    Service = (SID)list[offset++];
                    byte sizeLen = (byte)(list[offset] >> 4);
                    byte addressLen = (byte)(list[offset++] & 0xF);
                    Address = list.arrayToNum(ref offset, addressLen);
                    Size = list.arrayToNum(ref offset, sizeLen);
                    // Data stays null when the request ends right after the size field.
                    int remaining = list.Count - offset;
                    if (remaining > 0)
                    {
                        Data = new byte[remaining];
                        Data = list.Skip(offset).Take(remaining).ToArray();
                    }
                }
            }

            /// <summary>
            /// Handlers send their own positive reply and return 0; HandleFrame sends any other
            /// returned code as a negative response.
            /// </summary>
            internal delegate NegRespCode ServiceHandler(SID service, List<byte> request);

            internal static void HandleFrame(CANEventArgs e)
            {
                CANFrame frame = e.Frame;
                // Only frames on isoTp.RspId are treated as requests; all other IDs are ignored.
                if (frame.ID != isoTp.RspId)
                {
                    return;
                }

                int offset = 0;
                // The high nibble of the first byte selects the ISO-TP frame type.
                FrameType frameType = (FrameType)(frame.Data[offset] & 0xF0);
                switch (frameType)
                {
                    case FrameType.SingleFrame:
                        {
                            responseBuffer.Clear();
                            // Single frame: the low nibble is the payload length, and 0 means the
                            // length is in the next byte. Example: first byte 0x03 takes the next
                            // three bytes.
                            int length = frame.Data[offset++] & 0xF;
                            if (length == 0)
                            {
                                length = frame.Data[offset++];
                            }
                            responseBuffer.AddRange(frame.Data.Skip(offset).Take(length));
                            break;
                        }
                    case FrameType.FirstFrame:
                        responseBuffer.Clear();
                        // First frame: a 12-bit length from the low nibble and the next byte, e.g.
                        // 0x10 0x14 gives 20; 0 means a 4-byte length follows.
                        expectedLength = ((frame.Data[offset++] & 0xF) << 8) + frame.Data[offset++];
                        if (expectedLength == 0)
                        {
                            expectedLength = (int)frame.Data.arrayToNum(ref offset, 4);
                        }
                        // The rest of the first frame is buffered and flow control sent; nothing
                        // is dispatched until consecutive frames complete the message.
                        responseBuffer.AddRange(frame.Data.Skip(offset).Take(frame.Data.Length - offset));
                        SendFlowControl(frameType);
                        return;
                    case FrameType.ConsecutiveFrame:
                        _ = frame.Data[offset++];
                        // The sequence byte is skipped unchecked, and at most the missing bytes
                        // are taken. Example: 20 expected, 6 buffered, an 8-byte frame: min(14, 7)
                        // takes 7, giving 13 with no dispatch yet.
                        int count = Math.Min(expectedLength - responseBuffer.Count, frame.Data.Length - 1);
                        responseBuffer.AddRange(frame.Data.Skip(1).Take(count));
                        // While bytes are still missing, SendFlowControl decides whether this
                        // frame ends a block.
                        if (expectedLength > responseBuffer.Count)
                        {
                            SendFlowControl(frameType);
                            return;
                        }

                        break;
                    case FrameType.FlowControl:
                        // Flow control from the tester belongs to a multi-frame reply being sent,
                        // so it goes to isoTp and never reaches the handlers.
                        isoTp.onReceived(frame);
                        return;
                }
                // A complete request ends the block count from its reassembly.
                blockCounter = 0;
                SID sid = (SID)responseBuffer[0];
                if (handlers.TryGetValue(sid, out var handler))
                {
                    // With a transfer open, only TransferData and RequestTransferExit are in
                    // sequence; without one, those two are out of sequence. Both cases answer
                    // ConditionsNotCorrect without calling the handler.
                    bool outOfSequence = (activeSession != null && sid != SID.TransferData && sid != SID.RequestTransferExit) || (activeSession == null && (sid == SID.TransferData || sid == SID.RequestTransferExit));
                    if (outOfSequence)
                    {
                        SendNegativeResponse(sid, NegRespCode.ConditionsNotCorrect);
                    }
                    else
                    {
                        NegRespCode negRespCode = handler(sid, responseBuffer);
                        if (negRespCode != 0)
                        {
                            if (log.IsErrorEnabled)
                            {
                                log.Error(string.Format("Service {0} not processed", sid));
                            }
                            SendNegativeResponse(sid, negRespCode);
                        }
                    }
                }
                else
                {
                    SendNegativeResponse(sid, NegRespCode.ServiceNotSupported);
                }
            }

            private static NegRespCode SendEchoResponse(SID service, List<byte> request)
            {
                // TesterPresent is answered by echoing the sub-function byte.
                SendResponseFrame(service, request[1], null);
                return NegRespCode.PositiveResponse;
            }

            private static NegRespCode HandleDiagnosticSession(SID service, List<byte> request)
            {
                ODXFile odx = Program.odxFile;
                if (odx != null)
                {
                    // With ODX, the session must exist as a service with this ID and sub-function;
                    // the positive reply then carries four fixed bytes.
                    if (odx.ODX.getService(request[0], null, request[1], 65535, true) != null)
                    {
                        SendResponseFrame(service, request[1], new byte[4] { 19, 136, 19, 137 });
                    }
                    else
                    {
                        return NegRespCode.SubFunctionNotSupported;
                    }
                }
                else
                {
                    // Without ODX, every session sub-function is accepted with a bare echo.
                    SendResponseFrame(service, request[1], null);
                }

                return NegRespCode.PositiveResponse;
            }

            private static NegRespCode HandleServiceCheck(SID service, List<byte> request)
            {
                ODXFile odx = Program.odxFile;
                if (odx != null)
                {
                    // Same ODX check as HandleDiagnosticSession, but the positive reply has no
                    // payload.
                    if (odx.ODX.getService(request[0], null, request[1], 65535, true) != null)
                    {
                        SendResponseFrame(service, request[1], null);
                    }
                    else
                    {
                        return NegRespCode.SubFunctionNotSupported;
                    }
                }
                else
                {
                    SendResponseFrame(service, request[1], null);
                }

                return NegRespCode.PositiveResponse;
            }

            private static NegRespCode HandleSecurityAccess(SID service, List<byte> request)
            {
                byte subFunction = request[1];
                // Odd sub-functions are seed requests and get a fixed four-byte seed.
                if (subFunction % 2 > 0)
                {
                    SendResponseFrame(service, subFunction, new byte[4] { 1, 2, 3, 4 });
                }
                else if (request.Count > 2)
                {
                    // An even sub-function with at least one further byte gets a positive reply
                    // with the same four bytes; with no further byte it is a length error.
                    SendResponseFrame(service, subFunction, new byte[4] { 1, 2, 3, 4 });
                }
                else
                {
                    return NegRespCode.IncorrectMessageLengthOrInvalidFormat;
                }

                return NegRespCode.PositiveResponse;
            }

            private static NegRespCode ReadDataByIdentifier(SID service, List<byte> request)
            {
                int offset = 1;
                // The identifier is read from bytes 1 and 2 of the request.
                ushort identifier = (ushort)request.arrayToNum(ref offset, 2);
                if (Program.odxFile != null)
                {
                    IdentifierRecord record = null;
                    // With ODX, the identifier must belong to an indexed service and appear in
                    // that service's identifier list; otherwise the reply is GeneralReject.
                    if (servicesById.TryGetValue(identifier, out var diagService))
                    {
                        record = diagService.Identifiers?.FirstOrDefault(x => x.Identifier == identifier);
                    }
                    if (record == null)
                    {
                        return NegRespCode.GeneralReject;
                    }
                    List<byte> list = new List<byte> { request[1], request[2] };
                    // The reply length is the byte length of the summed bit lengths of the
                    // record's response parameters.
                    long length = record.ResponseParamInfo.Sum((ParamDataInfo info) => info.BitLength).getByteLenFromBitLen();
                    for (int i = 0; i < length; i++)
                    {
                        // Filler bytes count up from 65 after the echoed identifier, e.g. a length
                        // of 3 gives 65, 66, 67.
                        list.Add((byte)(i + 65));
                    }
                    sendPosResponse(service, list.ToArray());
                    return NegRespCode.PositiveResponse;
                }
                // Without ODX, every identifier is answered with the identifier and eight zero
                // bytes.
                List<byte> response = new List<byte>(((long)identifier).numToArray(2));
                response.AddRange(new byte[8]);
                sendPosResponse(service, response.ToArray());
                return NegRespCode.PositiveResponse;
            }

            private static NegRespCode HandleIdentifierEcho(SID service, List<byte> request)
            {
                int offset = 1;
                ushort identifier = (ushort)request.arrayToNum(ref offset, 2);
                if (Program.odxFile != null)
                {
                    // Same lookup as ReadDataByIdentifier; the reply for a known identifier is
                    // only the echoed identifier.
                    if (!servicesById.TryGetValue(identifier, out var diagService) || diagService.Identifiers?.FirstOrDefault(x => x.Identifier == identifier) == null)
                    {
                        return NegRespCode.GeneralReject;
                    }
                    List<byte> list = new List<byte>(((long)identifier).numToArray(2));
                    sendPosResponse(service, list.ToArray());
                    return NegRespCode.PositiveResponse;
                }
                List<byte> response = new List<byte>(((long)identifier).numToArray(2));
                sendPosResponse(service, response.ToArray());
                return NegRespCode.PositiveResponse;
            }

            private static NegRespCode ClearDiagnosticInformation(SID service, List<byte> request)
            {
                // A request needs the service ID plus three group bytes.
                if (request.Count < 4)
                {
                    return NegRespCode.SubFunctionNotSupported;
                }
                if (Program.odxFile != null)
                {
                    int offset = 1;
                    // Bytes 1 to 3 form the group mask.
                    int groupMask = (int)request.arrayToNum(ref offset, 3);
                    // Iterating over a copy of the keys lets entries be removed from activeDtcs
                    // inside the loop.
                    using (List<int>.Enumerator enumerator = new List<int>(activeDtcs.Keys).GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            int key = enumerator.Current;
                            // A DTC is cleared when all its bits lie inside the mask: mask
                            // 0xFFFFFF clears every 24-bit code, while mask 0 clears only code 0.
                            if ((key & groupMask) == key)
                            {
                                activeDtcs.Remove(key);
                            }
                        }
                    }
                }
                // The first group byte is echoed in the sub-function position; without ODX nothing
                // is cleared, but the reply is the same.
                SendResponseFrame(service, request[1], null);
                return NegRespCode.PositiveResponse;
            }

            private static NegRespCode ControlDtcSetting(SID service, List<byte> request)
            {
                DTCSettingType settingType = (DTCSettingType)request[1];
                // The unsigned subtraction accepts only the values 1 and 2: 0 wraps to a large
                // number and is refused, like any value above 2.
                if ((uint)(settingType - 1) <= 1u)
                {
                    SendResponseFrame(service, request[1], null);
                    return NegRespCode.PositiveResponse;
                }

                return NegRespCode.SubFunctionNotSupported;
            }

            private static NegRespCode CommunicationControl(SID service, List<byte> request)
            {
                CommunicationControlType communicationControlType = (CommunicationControlType)request[1];
                // Control types 0 to 3 are accepted and echoed; higher ones get
                // SubFunctionNotSupported.
                if ((uint)communicationControlType <= 3u)
                {
                    SendResponseFrame(service, request[1], null);
                    return NegRespCode.PositiveResponse;
                }

                return NegRespCode.SubFunctionNotSupported;
            }

            private static NegRespCode ReadDtcInformation(SID service, List<byte> request)
            {
                byte reportType = request[1];
                List<byte> list = new List<byte>();
                switch ((ReportDTCType)reportType)
                {
                    default:
                        // Unlisted report types are answered with ServiceNotSupported rather than
                        // a sub-function error.
                        return NegRespCode.ServiceNotSupported;
                    case ReportDTCType.reportNumberOfDTCByStatusMask:
                        // The count report is answered with the report type and no payload.
                        SendResponseFrame(service, reportType, new byte[0]);
                        break;
                    case ReportDTCType.reportSupportedDTC:
                        {
                            // The supported list starts with 0xFF, then each DTC from dtcs as
                            // three bytes followed by the byte 8.
                            list.Add(byte.MaxValue);
                            foreach (KeyValuePair<int, Dtc> dtc in dtcs)
                            {
                                list.AddRange(((long)dtc.Key).numToArray(3));
                                list.Add(8);
                            }
                            SendResponseFrame(service, reportType, list.ToArray());
                            break;
                        }
                    case ReportDTCType.reportDTCByStatusMask:
                        {
                            // The request's status mask byte is echoed, then each entry of
                            // activeDtcs in the same three-bytes-plus-8 form.
                            list.Add(request[2]);
                            foreach (KeyValuePair<int, Dtc> dtc in activeDtcs)
                            {
                                list.AddRange(((long)dtc.Key).numToArray(3));
                                list.Add(8);
                            }
                            SendResponseFrame(service, reportType, list.ToArray());
                            break;
                        }
                }
                return NegRespCode.PositiveResponse;
            }

            private static NegRespCode RoutineControl(SID service, List<byte> request)
            {
                try
                {
                    int offset = 1;
                    RoutineControlType ct = (RoutineControlType)request[offset++];
                    long routineId = request.arrayToNum(ref offset, 2);
                    List<byte> list = new List<byte>();
                    // The reply starts with the two-byte routine identifier.
                    list.AddRange(((long)(ushort)routineId).numToArray(2));
                    // Only a Start of routine 65280 is delayed. Two 4-byte values are read past
                    // first, which throws on a short request, and then the configured number of
                    // RequestCorrectlyReceived replies is sent.
                    if (ct == RoutineControlType.Start && (ushort)routineId == 65280)
                    {
                        request.arrayToNum(ref offset, 4);
                        request.arrayToNum(ref offset, 4);
                        if (global::ECUSimulator.Properties.Settings.Default.UDSRoutinControlPendingCount > 0)
                        {
                            for (int i = 0; i < global::ECUSimulator.Properties.Settings.Default.UDSRoutinControlPendingCount; i++)
                            {
                                // Each pending reply waits UDSRoutineControlRspTime times 1000
                                // microseconds on the calling thread, e.g. a setting of 50 waits
                                // 50 ms.
                                TimeBase.BlockForMicroSecs(global::ECUSimulator.Properties.Settings.Default.UDSRoutineControlRspTime * 1000, null);
                                SendNegativeResponse(service, NegRespCode.RequestCorrectlyReceived);
                            }
                        }
                    }
                    SendResponseFrame(service, (byte)ct, list.ToArray());
                }
                catch
                {
                    // Any exception, such as reading past the end of the request, becomes a length
                    // or format error.
                    return NegRespCode.IncorrectMessageLengthOrInvalidFormat;
                }
                return NegRespCode.PositiveResponse;
            }

            private static NegRespCode StartTransfer(SID service, List<byte> request)
            {
                try
                {
                    // activeSession is set before the reply, so the next request is checked
                    // against the open transfer.
                    activeSession = new TransferState(request);
                    List<byte> list = new List<byte>();
                    // The length field size is the marshalled size of the configured maximum block
                    // length, e.g. 2 bytes gives format byte 0x20 followed by the value in two
                    // bytes.
                    byte lengthSize = (byte)Marshal.SizeOf(global::ECUSimulator.Properties.Settings.Default.UDSMaxBlockLen);
                    list.Add((byte)(lengthSize << 4));
                    list.AddRange(((long)global::ECUSimulator.Properties.Settings.Default.UDSMaxBlockLen).numToArray(lengthSize));
                    sendPosResponse(service, list.ToArray());
                }
                catch
                {
                    return NegRespCode.IncorrectMessageLengthOrInvalidFormat;
                }
                return NegRespCode.PositiveResponse;
            }

            private static NegRespCode TransferData(SID service, List<byte> request)
            {
                // Once TotalSize bytes have been counted, further blocks get RequestSequenceError.
                if (activeSession.TotalSize <= activeSession.BytesTransferred)
                {
                    return NegRespCode.RequestSequenceError;
                }
                // The block number must match the expected one exactly.
                if (request[1] != activeSession.BlockSequence)
                {
                    return NegRespCode.ConditionsNotCorrect;
                }
                // BlockSequence is a byte, so after 255 the next expected block is 0.
                activeSession.BlockSequence++;
                if (activeSession.Service == SID.RequestUpload)
                {
                    // Uploads send at most 4093 zero bytes per block, so with the SID and block
                    // number the message is 4095 bytes, the limit in SendResponseFrame. Example:
                    // TotalSize 10000 gives blocks of 4093, 4093 and 1814.
                    long chunk = Math.Min(4093L, activeSession.TotalSize - activeSession.BytesTransferred);
                    byte[] response = new byte[chunk + 1];
                    response[0] = request[1];
                    activeSession.BytesTransferred += chunk;
                    SendResponseFrame(service, byte.MaxValue, response);
                }
                else if (activeSession.Service == SID.RequestDownload)
                {
                    // Downloads count every byte after the SID and block number, and confirm with
                    // the block number alone.
                    long received = request.Count - 2;
                    activeSession.BytesTransferred += received;
                    SendResponseFrame(service, byte.MaxValue, new byte[1] { request[1] });
                }

                return NegRespCode.PositiveResponse;
            }

            private static NegRespCode RequestTransferExit(SID service, List<byte> request)
            {
                if (activeSession == null)
                {
                    return NegRespCode.ConditionsNotCorrect;
                }
                // Closing the transfer lets all other services through again.
                activeSession = null;
                // The reply echoes the request bytes after the service ID.
                List<byte> list = new List<byte>(request);
                list.RemoveAt(0);
                sendPosResponse(service, list.ToArray());
                return NegRespCode.PositiveResponse;
            }

            private static NegRespCode RequestUpload(SID service, List<byte> request)
            {
                NegRespCode result = NegRespCode.PositiveResponse;
                try
                {
                    TransferRequest transferRequest = new TransferRequest(request, out _);
                    // Sizes 0 to 4094 are accepted, so the reply plus its SID byte stays within
                    // 4095 bytes.
                    if (transferRequest.Size < 0 || transferRequest.Size > 4095 - 1)
                    {
                        return NegRespCode.IncorrectMessageLengthOrInvalidFormat;
                    }
                    // The reply carries Size zero bytes.
                    sendPosResponse(service, new byte[transferRequest.Size]);
                }
                catch
                {
                    result = NegRespCode.IncorrectMessageLengthOrInvalidFormat;
                }

                return result;
            }

            private static NegRespCode TransferDataUpload(SID service, List<byte> request)
            {
                NegRespCode result = NegRespCode.PositiveResponse;
                try
                {
                    TransferRequest transferRequest = new TransferRequest(request, out int offset);
                    List<byte> list = new List<byte>(request);
                    // Data bytes and the service ID are dropped, so the reply echoes the format
                    // byte, the address and the size.
                    list.RemoveRange(offset, request.Count - offset);
                    list.RemoveAt(0);
                    sendPosResponse(transferRequest.Service, list.ToArray());
                }
                catch
                {
                    result = NegRespCode.IncorrectMessageLengthOrInvalidFormat;
                }

                return result;
            }

            public static bool sendPosResponse(SID service, byte[] data = null)
            {
                // byte.MaxValue means no sub-function byte, so a real sub-function 0xFF cannot be
                // echoed through SendResponseFrame.
                return SendResponseFrame(service, byte.MaxValue, data);
            }

            private static bool SendResponseFrame(SID service, byte subFunction, byte[] data)
            {
                List<byte> message = new List<byte>();
                // Setting bit 0x40 turns the service ID into its positive response ID.
                message.Add((byte)(service | (SID)64));
                if (subFunction != byte.MaxValue)
                {
                    message.Add(subFunction);
                }

                if (data != null)
                {
                    message.AddRange(data);
                }

                // 4095 bytes is the largest message handled here; anything longer throws.
                if (message.Count > 4095)
                {
                    throw new InvalidOperationException(global::Strings.ct(249447201));
                }

                // Messages longer than one frame (62 bytes on CAN FD, 7 on classic CAN) are sent
                // on a task. HandleFrame can then return and pass the tester's flow-control frames
                // to isoTp while the frames go out.
                if (message.Count > (global::ECUSimulator.Properties.Settings.Default.UDSCANFDBaudrate > 0 ? 62 : 7))
                {
                    Task.Factory.StartNew(() =>
                    {
                        isoTp.sendRequest(canProvider, message, null, true);
                    });
                }
                else
                {
                    isoTp.sendRequest(canProvider, message, null, true);
                }

                return true;
            }

            private static bool SendNegativeResponse(SID service, NegRespCode code)
            {
                if (log.IsDebugEnabled)
                {
                    log.Warn($"Send negative response: {code} for service {service}");
                }

                // Negative replies are the three bytes 0x7F, service ID and code.
                return isoTp.sendRequest(canProvider, new List<byte> { 127, (byte)service, (byte)code }, null, true) == MsgState.Success;
            }

            private static void SendFlowControl(FrameType frameType)
            {
                // After a first frame, flow control is always sent and the block count restarts.
                switch (frameType)
                {
                    case FrameType.FirstFrame:
                        blockCounter = 0;
                        break;
                    case FrameType.ConsecutiveFrame:
                        blockCounter++;
                        // With block size 0, no flow control follows the first one; otherwise it
                        // is sent after every full block, e.g. with block size 8 after the 8th,
                        // 16th and so on consecutive frame.
                        if (global::ECUSimulator.Properties.Settings.Default.UDSRspBlocksize == 0 || blockCounter < global::ECUSimulator.Properties.Settings.Default.UDSRspBlocksize)
                        {
                            return;
                        }

                        blockCounter = 0;
                        break;
                    default:
                        // Other frame types never request flow control.
                        throw new ArgumentException(global::Strings.ct(249447247), frameType.ToString());
                }
                // The frame goes out on isoTp.CmdId, padded to 8 bytes when the ODX protocol
                // enables filler handling and unpadded otherwise.
                canProvider.sendMsg(isoTp.CmdId, flowControlFrame, (global::ECUSimulator.Properties.Settings.Default.UDSCANFDBaudrate > 0), (Program.odxFile?.ODX.PhysicalProtocol.CANFillerByteHandling ?? false) ? 8 : 0, Program.odxFile?.ODX.PhysicalProtocol.CANFillerByte ?? 0);
            }
        }
    }
}
