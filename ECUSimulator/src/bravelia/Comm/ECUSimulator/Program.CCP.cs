/*
 * Simulates the slave side of a CCP session. DispatchCommand takes each incoming frame and looks
 * its command code up in CommandHandlers. It checks the optional-command list, the enabled
 * resources and the busy resources, and only then calls the matching resp* handler. Handlers parse
 * the frame with CCPFrame.convertToReference, swap byte order when swapEndianness is set, and
 * answer through the sendResponse overloads, which all end in SendResponse. Memory commands share
 * the two MTA pointers in MemoryPointers and the ActiveCalPage chosen at CONNECT or
 * SELECT_CAL_PAGE. DAQ commands share daqLists, qpBlobs and currentOdt, so SET_DAQ_PTR must
 * precede WRITE_DAQ, and Initialize must run before any command.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using bravelia.ASAP2;
using bravelia.ASAP2.CCP;
using bravelia.ASAP2.Helpers;
using bravelia.Comm.CCP;
using DAQListXCP = bravelia.Comm.XCP.DAQListXCP;
using ODT = bravelia.Comm.XCP.ODT;
using StartStopMode = bravelia.Comm.XCP.StartStopMode;
using bravelia.Logging;
using bravelia.Comm.CAN;

namespace bravelia.Comm.ECUSimulator
{
    public partial class Program
    {
        /// <summary>
        /// CCP Simulator
        /// </summary>
        public static partial class CCPSim
        {
            /// <summary>
            /// The handler
            /// </summary>
            internal delegate bool CommandCallback(byte[] cmdData);
            
            #region Internals

            #region Class CommandEntry

            /// <summary>
            /// Binds one CCP command code to its handler, plus the gating data DispatchCommand
            /// checks before calling it: the resource that must be enabled and not busy, and
            /// whether the code must appear in the A2L optional-command list.
            /// </summary>
            internal sealed class CommandEntry
            {
                internal CommandCallback Handler;
                internal ResourceType RequiredResource;
                internal bool IsOptional;

                /// <summary>
                /// isOptional defaults to true, so an entry built without it is only served when
                /// its code is listed in ccpTpBlob.OptionalCmds.
                /// </summary>
                internal CommandEntry(CommandCallback aHandler, ResourceType resource, bool isOptional = true)
                {
                    Handler = aHandler;
                    RequiredResource = resource;
                    IsOptional = isOptional;
                }
            }
            #endregion //CommandEntry

            #region Class DaqSizeContext
            /// <summary>
            /// Holds the parsed GET_DAQ_SIZE request in a field, so convertToReference can fill it
            /// through out while the FirstOrDefault lambda in respGetDAQSize reads it through the
            /// captured instance.
            /// </summary>
            internal sealed class DaqSizeContext
            {
                public CmdGetDAQSize Request;
            }

            #endregion //DaqSizeContext

            #region Class StartStopContext
            /// <summary>
            /// Same role as DaqSizeContext for START_STOP: the request field is filled by
            /// convertToReference and read inside the daqLists lookup lambda.
            /// </summary>
            internal sealed class StartStopContext
            {
                public CmdStartStop Request;
            } 
            #endregion //StartStopContext

            #region Class SetDaqPtrContext
            /// <summary>
            /// Same role for SET_DAQ_PTR; respSetDAQPtr reads DAQListNumber and ODTNo from this
            /// field.
            /// </summary>
            internal sealed class SetDaqPtrContext
            {
                public CmdSetDAQPtr Request;
            }
            #endregion //SetDaqPtrContext
            #endregion //Internals            

            #region Handler
            /// <summary>
            /// Responds the get active calpage.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns>true|false</returns>
            public static bool respGetActiveCALPage(byte[] cmdData)
            {
                // Without a calibration page (none found at CONNECT, or a failed SELECT_CAL_PAGE)
                // there is nothing to report, so the master gets OutOfRange with its own counter
                // byte.
                if (ActiveCalPage == null)
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }

                // The reply carries the active page's address extension and address; byte order is
                // swapped only when the A2L byte order differs from the host's.
                RespGetActiveCALPage getActiveCALPageResp = new RespGetActiveCALPage(cmdData[1], ActiveCalPage.AddressExt, ActiveCalPage.Address);
                if (swapEndianness)
                {
                    getActiveCALPageResp.changeEndianness();
                }

                return SendResponse(CCPFrame.toByteArray(getActiveCALPageResp));
            }

            /// <summary>
            /// Responds the set MTA.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns></returns>
            public static bool respSetMTA(byte[] cmdData)
            {
                // A frame that cannot be mapped onto CmdSetMTA is answered with CmdSyntax;
                // cmdData[1] is the command counter that every reply echoes.
                if (!CCPFrame.convertToReference(cmdData, out CmdSetMTA cmd))
                {
                    return sendResponse(CmdResult.CmdSyntax, cmdData[1]);
                }

                if (swapEndianness)
                {
                    cmd.changeEndianness();
                }

                #region optimize

                // Only MTA0 and MTA1 exist, so only Number 0 or 1 is accepted; this check also
                // keeps the MemoryPointers index below in bounds.
                if (cmd.Number > 1)
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }

                #endregion

                // The address is passed through MapAddress before it is stored, so later UPLOAD,
                // DNLOAD, MOVE and BUILD_CHKSUM work on the mapped value rather than the raw one
                // from the frame.
                uint addr = MapAddress(cmd.Address, false);
                MemoryPointers[(int)cmd.Number] = addr;

                if (Logger.IsDebugEnabled)
                    Logger.Debug(string.Format("SetMTA({0}) with Address: {1} for {2}", cmd.Number, addr, ActiveCalPage));

                return sendResponse(CmdResult.Acknowledge, cmdData[1]);
            }

            // returns memory segment and full qualified address of the given MTA
            //
            private static bool TryGetSegment(int number, byte ctr, out uint mta0addr, out MemorySegment ms)
            {
                ms = null; // ms is null if returned false
                mta0addr = uint.MaxValue;

                // On each failure path the error reply is sent and its send result returned with
                // ms left null, so callers test ms too and pass that result straight back; true
                // with a segment means the caller must still send its own reply.
                if (ActiveCalPage == null)
                {
                    return sendResponse(CmdResult.OutOfRange, ctr);
                }

                // The full address is computed by ccpTpBlob.computeAddress from the active page's
                // address extension and the stored MTA value; the segment lookup and the later
                // byte offsets both use it.
                mta0addr = ccpTpBlob.computeAddress(ActiveCalPage.AddressExt, MemoryPointers[number], ECUPage.NotSet); // muss vor findMemSeg aufgerufen werden

                // Masking PageType with 6 keeps two bits: a page type with either bit set, e.g. 4,
                // uses dataFile, while one with neither, e.g. 1, uses clonedDataFile.
                int calpage = (int)ActiveCalPage.PageType & (4 | 2);
                IDataFile df = (calpage > 0) ? dataFile : clonedDataFile;

                // With no data file loaded for the chosen side there is no memory to serve, so the
                // request fails with OutOfRange.
                if (df == null)
                {
                    return sendResponse(CmdResult.OutOfRange, ctr);
                }

                // findMemSeg picks the segment that contains the address; an address outside every
                // segment is OutOfRange.
                ms = df.findMemSeg(mta0addr);
                if (ms == null)
                {
                    return sendResponse(CmdResult.OutOfRange, ctr);
                }

                return true;
            }

            /// <summary>
            /// Works like TryGetSegment but takes the address directly instead of reading
            /// MemoryPointers, so SHORT_UP can read memory without moving MTA0.
            /// </summary>
            private static bool TryGetSegmentAt(uint addr, int number, byte ctr, out uint mta0addr, out MemorySegment ms)
            {
                ms = null; // ms is null if returned false
                mta0addr = uint.MaxValue;

                if (ActiveCalPage == null)
                {
                    return sendResponse(CmdResult.OutOfRange, ctr);
                }

                mta0addr = ccpTpBlob.computeAddress(ActiveCalPage.AddressExt, addr, ECUPage.NotSet);

                // Same page-type mask as in TryGetSegment (4 | 2 written as 6), choosing dataFile
                // or clonedDataFile the same way.
                int resourcePage = (int)ActiveCalPage.PageType & 6;

                IDataFile df = (resourcePage > 0) ? dataFile : clonedDataFile;

                if (df == null)
                {
                    return sendResponse(CmdResult.OutOfRange, ctr);
                }

                ms = df.findMemSeg(mta0addr);
                if (ms == null) return sendResponse(CmdResult.OutOfRange, ctr);

                return true;
            }

            // checks that the range [addr, addr + size) lies within the data of the segment
            private static bool FitsInSegment(MemorySegment ms, uint addr, uint size)
            {
                // A missing segment or data buffer, or an address below the segment start, fails
                // at once, so the subtraction below cannot wrap.
                if (ms == null || ms.Data == null || addr < ms.Address)
                {
                    return false;
                }

                // The end offset is summed in 64 bits so a large size cannot overflow. Example: a
                // segment at 0x1000 with 16 data bytes and addr 0x100C; size 4 gives end 16 and
                // fits, size 5 gives 17 and is rejected.
                ulong end = (ulong)(addr - ms.Address) + size;
                return end <= (ulong)ms.Data.Length;
            }

            /// <summary>
            /// Responds the upload.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns></returns>
            public static bool respUpload(byte[] cmdData)
            {
                // UPLOAD reads Size bytes starting at MTA0 and returns them in the
                // acknowledgement.
                if (!CCPFrame.convertToReference(cmdData, out CmdUpload cmd))
                {
                    return sendResponse(CmdResult.CmdSyntax, cmdData[1]);
                }

                #region optimize

                // At most five data bytes are returned per reply, so larger sizes are refused
                // before any memory lookup.
                if (cmd.Size > 5)
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }

                #endregion

                uint mta0addr;
                MemorySegment ms;

                bool done = TryGetSegment(0, cmdData[1], out mta0addr, out ms);
                // When ms is null, TryGetSegment has already replied, so its send result is
                // returned unchanged.
                if (!done || ms == null) return done;

                if (!FitsInSegment(ms, mta0addr, cmd.Size))
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }

                byte[] data = new byte[cmd.Size];
                if (Logger.IsDebugEnabled)
                    Logger.Debug(string.Format("Uploading 0x{0:X} Bytes from Address {1:X}", cmd.Size, mta0addr));

                // The copy offset is the distance from the segment start; FitsInSegment above
                // guarantees the whole range lies in ms.Data.
                Buffer.BlockCopy(ms.Data, (int)(mta0addr - ms.Address), data, 0, data.Length);

                // add size to mta0 automatically
                MemoryPointers[0] += cmd.Size;              

                // MTA0 was advanced just above, so a following UPLOAD continues where this one
                // ended, e.g. MTA0 0x2000 with size 4 moves on to 0x2004.
                return sendResponse(CmdResult.Acknowledge, data, cmdData[1]);
            }

            /// <summary>
            /// Responds the short upload.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns></returns>
            public static bool respShortUp(byte[] cmdData)
            {
                // SHORT_UP carries its own address and reads up to five bytes without changing
                // either MTA.
                if (!CCPFrame.convertToReference(cmdData, out CmdShortUp cmdShortUp))
                {
                    return sendResponse(CmdResult.CmdSyntax, cmdData[1]);
                }

                if (swapEndianness)
                {
                    cmdShortUp.changeEndianness();
                }

                #region optimize

                if (cmdShortUp.Size > 5)
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }
                #endregion

                // The address from the frame is mapped the same way SET_MTA maps it, then used as
                // the lookup address.
                uint addr = MapAddress(cmdShortUp.Address, false);
                uint mta0addr;
                MemorySegment ms;

                bool done = TryGetSegmentAt(addr, 0, cmdData[1], out mta0addr, out ms);
                if (!done || ms == null) return done;

                if (!FitsInSegment(ms, mta0addr, cmdShortUp.Size))
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }

                byte[] data = new byte[cmdShortUp.Size];
                if (Logger.IsDebugEnabled)
                    Logger.Debug(string.Format("Uploading 0x{0:X} Bytes from Address {1:X}", cmdShortUp.Size, addr));

                Buffer.BlockCopy(ms.Data, (int)(mta0addr - ms.Address), data, 0, data.Length);                

                return sendResponse(CmdResult.Acknowledge, data, cmdData[1]);
            }

            /// <summary>
            /// Responds the download.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns></returns>
            public static bool respDownload(byte[] cmdData)
            {
                // DNLOAD writes the data bytes that follow the CmdDownload header into memory at
                // MTA0, then advances MTA0.
                if (!CCPFrame.convertToReference(cmdData, out CmdDownload cmdDownload))
                {
                    return sendResponse(CmdResult.CmdSyntax, cmdData[1]);
                }

                #region optimize

                // At most five data bytes follow the header in one frame; larger sizes get
                // OutOfRange.
                if (cmdDownload.Size > 5)
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }

                #endregion

                uint mta0addr;
                MemorySegment ms;

                bool done = TryGetSegment(0, cmdData[1], out mta0addr, out ms);
                if (!done || ms == null) return done;

                if (!FitsInSegment(ms, mta0addr, cmdDownload.Size))
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }

                byte[] data = new byte[cmdDownload.Size];
                // The payload starts right after the marshalled size of CmdDownload in the raw
                // frame.
                Buffer.BlockCopy(cmdData, Marshal.SizeOf(typeof(CmdDownload)), data, 0, (int)cmdDownload.Size);

                // setDataBytes writes into the segment found for MTA0, after FitsInSegment has
                // checked the range against that segment.
                ms.setDataBytes(data, mta0addr);

                if (Logger.IsDebugEnabled)
                    Logger.Debug(string.Format("Downloading 0x{0:X} Bytes to MTA0 {1:X}", cmdDownload.Size, MemoryPointers[0]));

                MemoryPointers[0] += cmdDownload.Size;  // auto increment

                // The reply is built after the increment, so it reports the next MTA0, e.g. 0x2000
                // plus 3 bytes gives 0x2003.
                return SendDownloadResponse(cmdData[1]);
            }

            /// <summary>
            /// Responds the download6.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns></returns>
            public static bool respDownload6(byte[] cmdData)
            {
                // DNLOAD6 has no size field: six data bytes always follow the CmdBase header.
                if (!CCPFrame.convertToReference(cmdData, out CmdBase cmdDownload6))
                {
                    return sendResponse(CmdResult.CmdSyntax, cmdData[1]);
                }

                #region optimize

                // The frame must be exactly 8 bytes long, header plus six data bytes; any other
                // length gets LengthExceeded.
                if (cmdData.Length != 8)
                {
                    return sendResponse(CmdResult.LengthExceeded, cmdData[1]);
                }

                #endregion

                uint mta0addr;
                MemorySegment ms;

                bool done = TryGetSegment(0, cmdData[1], out mta0addr, out ms);
                if (!done || ms == null) return done;

                byte[] data = new byte[6];
                // The six bytes are copied out first, so their fixed length can be checked against
                // the segment before writing.
                Buffer.BlockCopy(cmdData, Marshal.SizeOf(typeof(CmdBase)), data, 0, data.Length);

                if (!FitsInSegment(ms, mta0addr, (uint)data.Length))
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }

                ms.setDataBytes(data, mta0addr);
                if (Logger.IsDebugEnabled)
                    Logger.Debug(string.Format("Downloading 0x{0:X} Bytes to MTA0 {1:X}", data.Length, MemoryPointers[0]));

                MemoryPointers[0] += (uint)data.Length;	 // auto increment

                return SendDownloadResponse(cmdData[1]);
            }

            /// <summary>
            /// Responds the move.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns></returns>
            public static bool respMove(byte[] cmdData)
            {
                // MOVE copies Size bytes from MTA0 to MTA1; both pointers must lie in a segment of
                // the active page's data file.
                if (!CCPFrame.convertToReference(cmdData, out CmdMoveClearBC cmd))
                {
                    return sendResponse(CmdResult.CmdSyntax, cmdData[1]);
                }

                if (swapEndianness)
                {
                    cmd.changeEndianness();
                }

                uint mta0addr;
                MemorySegment ms0;

                bool done = TryGetSegment(0, cmdData[1], out mta0addr, out ms0);
                if (!done || ms0 == null) return done;

                uint mta1addr;
                MemorySegment ms1;
                // MTA1 is resolved with the same active page and data file as MTA0, so source and
                // target may be different segments of one file.
                done = TryGetSegment(1, cmdData[1], out mta1addr, out ms1);
                if (!done || ms1 == null) return done;

                if (Logger.IsDebugEnabled)
                    Logger.Debug(string.Format("Moving 0x{2:X} Bytes from MTA0 {0:x} to MTA1 {1:x}", MemoryPointers[0], MemoryPointers[1], cmd.Size));

                // Both ranges are checked before anything is read, so an out-of-range target
                // leaves memory unchanged.
                if (!FitsInSegment(ms0, mta0addr, cmd.Size) || !FitsInSegment(ms1, mta1addr, cmd.Size))
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }

                // Neither MTA is advanced by MOVE.
                byte[] data = ms0.getDataBytes(mta0addr, cmd.Size);
                ms1.setDataBytes(data, mta1addr);

                return sendResponse(CmdResult.Acknowledge, cmdData[1]);
            }

            /// <summary>
            /// Responds the clear memory.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns></returns>
            public static bool respClearMemory(byte[] cmdData)
            {
                // Only the frame's shape is checked here; a frame that converts to CmdMoveClearBC
                // is acknowledged.
                if (!CCPFrame.convertToReference(cmdData, out CmdMoveClearBC cmd))
                {
                    return sendResponse(CmdResult.CmdSyntax, cmdData[1]);
                }

                if (swapEndianness)
                {
                    cmd.changeEndianness();
                }

                return sendResponse(CmdResult.Acknowledge, cmdData[1]);
            }

            /// <summary>
            /// Responds the program.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns></returns>
            public static bool respProgram(byte[] cmdData)
            {
                if (!CCPFrame.convertToReference(cmdData, out CmdDownload cmd))
                {
                    return sendResponse(CmdResult.CmdSyntax, cmdData[1]);
                }

                #region optimize

                // Same five-byte limit per frame as DNLOAD.
                if (cmd.Size > 5)
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }

                #endregion

                byte[] data = new byte[cmd.Size];
                Buffer.BlockCopy(cmdData, Marshal.SizeOf(typeof(CmdDownload)), data, 0, (int)cmd.Size);

                // MTA0 advances by the payload size as in DNLOAD, and the reply reports the new
                // value.
                MemoryPointers[0] += cmd.Size;  // auto increment

                return SendDownloadResponse(cmdData[1]);
            }

            /// <summary>
            /// Responds the program6.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns></returns>
            public static bool respProgram6(byte[] cmdData)
            {
                if (!CCPFrame.convertToReference(cmdData, out CmdBase cmd))
                {
                    return sendResponse(CmdResult.CmdSyntax, cmdData[1]);
                }

                #region optimize

                // As with DNLOAD6, the frame must be exactly 8 bytes.
                if (cmdData.Length != 8)
                {
                    return sendResponse(CmdResult.LengthExceeded, cmdData[1]);
                }

                #endregion

                byte[] data = new byte[6];
                Buffer.BlockCopy(cmdData, Marshal.SizeOf(typeof(CmdBase)), data, 0, data.Length);

                MemoryPointers[0] += (uint)data.Length;	 // auto increment

                return SendDownloadResponse(cmdData[1]);
            }

            /// <summary>
            /// Responds the diag service.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns></returns>
            public static bool respDiagService(byte[] cmdData)
            {
                // The trailing parameter bytes are discarded; only a valid header is needed for
                // the acknowledgement.
                if (!CCPFrame.convertToReference(cmdData, out CmdActionDiagService cmdBase, out var _))
                {
                    return sendResponse(CmdResult.CmdSyntax, cmdData[1]);
                }

                if (swapEndianness)
                {
                    cmdBase.changeEndianness();
                }

                return sendResponse(CmdResult.Acknowledge, cmdData[1]);
            }

            /// <summary>
            /// Responds the action service.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns></returns>
            public static bool respActionService(byte[] cmdData)
            {
                if (!CCPFrame.convertToReference(cmdData, out CmdActionDiagService cmdBase, out var _))
                {
                    return sendResponse(CmdResult.CmdSyntax, cmdData[1]);
                }

                if (swapEndianness)
                {
                    cmdBase.changeEndianness();
                }

                return sendResponse(CmdResult.Acknowledge, cmdData[1]);
            }

            /// <summary>
            /// Responds the get daq size.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns></returns>
            public static bool respGetDAQSize(byte[] cmdData)
            {
                #region Conversion & Check

                DaqSizeContext anonymousType = new DaqSizeContext();
                if (!CCPFrame.convertToReference(cmdData, out anonymousType.Request))
                {
                    return sendResponse(CmdResult.CmdSyntax, cmdData[1]);
                }

                if (swapEndianness)
                {
                    anonymousType.Request.changeEndianness();
                }

                // The request names a CAN identifier; only identifiers registered from A2L QP_BLOB
                // nodes in Initialize are valid.
                if (!qpBlobs.TryGetValue(anonymousType.Request.CANId, out A2LCCP_QP_BLOB blob))
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }

                // The DAQ list must be one that Initialize built from SourceAndRasterMap; the as
                // cast yields null for any other list type, which also gets OutOfRange.
                DAQListXCP daqList = daqLists.FirstOrDefault(d => d.DAQNo == anonymousType.Request.DAQListNumber) as DAQListXCP;
                if (daqList == null)
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }
                #endregion

                // Requesting the size empties the list's ODTs, so a SET_DAQ_PTR afterwards creates
                // fresh ODT objects.
                daqList.ODTDict.Clear();

                // The blob's Length, cast to one byte, is reported as the size together with its
                // first PID; SET_DAQ_PTR uses the same Length as the upper bound for ODT numbers.
                RespGetDAQSize getDaqRes = new RespGetDAQSize(cmdData[1], (byte)blob.Length, blob.FirstPID);
                return SendResponse(CCPFrame.toByteArray(getDaqRes));
            }

            /// <summary>
            /// Responds the build chksum.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns></returns>
            public static bool respBuildChksum(byte[] cmdData)
            {
                if (!CCPFrame.convertToReference(cmdData, out CmdMoveClearBC cmdBuildChksum))
                {
                    return sendResponse(CmdResult.CmdSyntax, cmdData[1]);
                }

                if (swapEndianness)
                {
                    cmdBuildChksum.changeEndianness();
                }

                // Without a checksum parameter node under the CCP interface the checksum type is
                // unknown, so the command gets FunctionNotAvailable.
                A2LCCP_CHECKSUM_PARAM checksumParam = ((A2LNODE)ccpTpBlob).getNode<A2LCCP_CHECKSUM_PARAM>(false);
                if (checksumParam == null)
                {
                    return sendResponse(CmdResult.FunctionNotAvailable, cmdData[1]);
                }

                uint addr;
                MemorySegment ms;

                // The block starts at MTA0; its segment and the full range [MTA0, MTA0 + Size)
                // must be valid before computing.
                bool done = TryGetSegment(0, cmdData[1], out addr, out ms);
                if (!done || ms == null)
                {
                    return done;
                }

                if (!FitsInSegment(ms, addr, cmdBuildChksum.Size))
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }

                uint chksum;
                byte chksumSize = 0;
                // The checksum runs over Size bytes starting at MTA0's offset in the segment;
                // buildChecksum also returns the checksum width through chksumSize, which goes
                // into the reply.
                chksum = Checksum.buildChecksum(checksumParam.ChecksumType, ms.Data, (int)(addr - ms.Address),
                    (int)cmdBuildChksum.Size, ref chksumSize);

                RespBuildChecksum resp = new RespBuildChecksum(cmdData[1], chksumSize, chksum);
                if (swapEndianness)
                {
                    resp.changeEndianness();
                }

                // MTA0 moves past the checked block, ending at the first byte after the range.
                MemoryPointers[0] += cmdBuildChksum.Size;

                return SendResponse(CCPFrame.toByteArray(resp));
            }

            /// <summary>
            /// Responds the set daq ptr.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns></returns>
            public static bool respSetDAQPtr(byte[] cmdData)
            {
                #region Conversion & check

                SetDaqPtrContext anonymousType = new SetDaqPtrContext();
                if (!CCPFrame.convertToReference(cmdData, out anonymousType.Request))
                {
                    return sendResponse(CmdResult.CmdSyntax, cmdData[1]);
                }

                // SET_DAQ_PTR selects the ODT that the following WRITE_DAQ commands fill, kept in
                // the shared currentOdt.
                DAQListXCP daqList = daqLists.FirstOrDefault(d => d.DAQNo == anonymousType.Request.DAQListNumber) as DAQListXCP;
                if (daqList == null)
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }

                // If the ODT already exists it becomes currentOdt. On a miss TryGetValue sets
                // currentOdt to null, so after a rejected pointer WRITE_DAQ answers OutOfRange
                // until a valid SET_DAQ_PTR arrives.
                if (!daqList.ODTDict.TryGetValue(anonymousType.Request.ODTNo, out currentOdt))
                {
                    SourceAndRaster sr;
                    // if DAQ idx is out of range or ODT count exceeds the count from A2L
                    if (!ccpTpBlob.SourceAndRasterMap.TryGetValue(daqList.DAQNo, out sr) ||
                        sr.Source.getNode<A2LCCP_QP_BLOB>(false).Length <= anonymousType.Request.ODTNo)
                    {
                        // The ODT number must be below the QP_BLOB Length of the list's source;
                        // e.g. with Length 3, ODT 0 to 2 are accepted and 3 is refused.
                        return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                    }

                    // A new ODT is created once per number and stored in both ODTDict and
                    // currentOdt; only ODT 0 is built with the third argument true.
                    currentOdt = daqList.ODTDict[anonymousType.Request.ODTNo] = 
                        new ODT(daqList, anonymousType.Request.ODTNo, anonymousType.Request.ODTNo == 0);
                }
                #endregion
                return sendResponse(CmdResult.Acknowledge, cmdData[1]);
            }

            /// <summary>
            /// Responds the write daq.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns></returns>
            public static bool respWriteDAQ(byte[] cmdData)
            {
                if (!CCPFrame.convertToReference(cmdData, out CmdWriteDAQ cmd))
                {
                    return sendResponse(CmdResult.CmdSyntax, cmdData[1]);
                }

                if (swapEndianness)
                {
                    cmd.changeEndianness();
                }

                // WRITE_DAQ needs a prior successful SET_DAQ_PTR; without one there is no ODT to
                // add to.
                if (currentOdt == null)
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }

                int offset;
                // The address must fall inside a known measurement; FindMeasurement also returns
                // offset, which is passed on to addMeasurement.
                A2LMEASUREMENT mVar = FindMeasurement(cmd.Address, out offset);
                if (mVar == null)
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }

                if (Logger.IsInfoEnabled)
                    Logger.Info(string.Format("WRITE_DAQ Address {0:X} points to Measurement {1}", cmd.Address, mVar.Name));

                // elemOffset is the byte distance from the measurement's start after removing
                // offset, e.g. address 0x2006, measurement at 0x2000 and offset 2 give 4.
                int elemOffset = (int)(cmd.Address - (uint)offset - mVar.Address);

                // Each WRITE_DAQ adds one entry of Size bytes to the current ODT.
                currentOdt.addMeasurement(mVar, elemOffset, cmd.Size, offset);
                return sendResponse(CmdResult.Acknowledge, cmdData[1]);
            }

            /// <summary>
            /// Responds the start stop.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns></returns>
            public static bool respStartStop(byte[] cmdData)
            {
                #region Conversion & check
                StartStopContext anonymousType = new StartStopContext();
                if (!CCPFrame.convertToReference(cmdData, out anonymousType.Request))
                {
                    return sendResponse(CmdResult.CmdSyntax, cmdData[1]);
                }

                if (swapEndianness)
                {
                    anonymousType.Request.changeEndianness();
                }

                // START_STOP acts on one list, and Mode is stored directly as that list's State.
                DAQListXCP daqList = daqLists.FirstOrDefault(d => d.DAQNo == anonymousType.Request.DAQListNumber) as DAQListXCP;
                if (daqList == null)
                {
                    return sendResponse(CmdResult.OutOfRange, cmdData[1]);
                }

                daqList.State = anonymousType.Request.Mode;
                #endregion

                // The acknowledgement is sent before UpdateDaqActiveState runs, so the master's
                // reply goes out before the DAQ state is recalculated.
                bool done = sendResponse(CmdResult.Acknowledge, cmdData[1]);
                UpdateDaqActiveState();
                return done;
            }

            /// <summary>
            /// Responds the start stop all.
            /// </summary>
            /// <param name="cmdData">The command data.</param>
            /// <returns></returns>
            public static bool respStartStopAll(byte[] cmdData)
            {
                if (!CCPFrame.convertToReference(cmdData, out CmdStartStopAll cmd))
                {
                    return sendResponse(CmdResult.CmdSyntax, cmdData[1]);
                }

                // Every DAQ list gets the same state; any Mode other than START stops the list.
                foreach (DAQListXCP daqList in daqLists)
                {
                    daqList.State = cmd.Mode == StartStopMode.START ? // started
                                        StartStopMode.START : StartStopMode.STOP; // stopped
                }

                bool done = sendResponse(CmdResult.Acknowledge, cmdData[1]);
                UpdateDaqActiveState();
                return done;
            }

            /// <summary>
            /// Sends the event.
            /// </summary>
            /// <param name="result">The result.</param>
            /// <returns>true|false</returns>
            public static bool sendEvent(CmdResult result)
            {
                // Events use the event packet ID, counter 0 and no data.
                return sendResponse(PIDSlaveMaster.EventPacket, result, 0, null);
            }

            /// <summary>
            /// Sends the response. Overloaded.
            /// </summary>
            /// <param name="result">The result.</param>
            /// <param name="ctr">The CTR.</param>
            /// <returns></returns>
            public static bool sendResponse(CmdResult result, byte ctr)
            {
                // Standard reply with the response packet ID and no additional data.
                return sendResponse(PIDSlaveMaster.ResponsePacket, result, ctr, null);
            }

            public static bool sendResponse(CmdResult result, byte[] additionalData, byte ctr)
            {
                return sendResponse(PIDSlaveMaster.ResponsePacket, result, ctr, additionalData);
            }

            /// <summary>
            /// Responds the download.
            /// Sends DTO
            /// </summary>
            /// <param name="ctr">The CTR.</param>
            /// <returns>true|false</returns>
            private static bool SendDownloadResponse(byte ctr)
            {
                // The reply carries MTA0 as it stands after the handler's increment, i.e. the next
                // address to be written.
                RespDownload downloadRespBase = new RespDownload(ctr, 0, MemoryPointers[0]);
                if (swapEndianness)
                    downloadRespBase.changeEndianness();

                return SendResponse(CCPFrame.toByteArray(downloadRespBase));
            }

            /// <summary>
            /// Sends the response. Overloaded.
            /// </summary>
            /// <param name="resp">The packet.</param>
            /// <param name="result">The result.</param>
            /// <param name="ctr">The CTR.</param>
            /// <param name="additionalData">The additional data.</param>
            /// <returns></returns>
            public static bool sendResponse(PIDSlaveMaster resp, CmdResult result, byte ctr, byte[] additionalData)
            {
                // Every reply ends here: the packet ID, result code and counter form the RespBase
                // header, followed by any additional data.
                return SendResponse(CCPFrame.toByteArray(new RespBase(resp, result, ctr), additionalData));
            }
            #endregion

            #region Resource Protection
            /// <summary>
            /// Enabled means every bit of the resource is present in EnabledResources.
            /// </summary>
            private static bool IsResourceEnabled(ResourceType resource)
            {
                return ((EnabledResources & resource) == resource);
            }

            /// <summary>
            /// Busy means any bit of the resource is present in BusyResources.
            /// </summary>
            private static bool IsResourceBusy(ResourceType resource)
            {
                return (BusyResources & resource) > 0;
            }

            /// <summary>
            /// Invokes the specified frame.
            /// </summary>
            /// <param name="frame"></param>
            /// <returns></returns>
            internal static bool DispatchCommand(CCPFrame frame)
            {
                try
                {
                    // The first byte of every command frame is the command code; the second is the
                    // counter echoed in replies.
                    var cmdCode = (CommandCode)(frame.Data[0]);

                    // Before a successful CONNECT, everything except CONNECT and TEST is dropped
                    // without a reply and reported as handled.
                    if (!connected && cmdCode != CommandCode.CONNECT && cmdCode != CommandCode.TEST)
                    {
                        return true;
                    }

                    bool done = false;
                    CommandEntry command;
                    if (CommandHandlers.TryGetValue(cmdCode, out command))
                    {
                        // Gating order: an optional command missing from the A2L list gets
                        // FunctionNotAvailable. Next, a resource that is not enabled gets
                        // AccessLocked, then a busy resource gets ResourceTemporaryNotAvailble.
                        // Only after these does the handler run.
                        if (command.IsOptional && !ccpTpBlob.OptionalCmds.Contains((byte)cmdCode))
                        {
                            done = sendResponse(CmdResult.FunctionNotAvailable, frame.Data[1]);
                        }
                        else if (!IsResourceEnabled(command.RequiredResource))
                        {
                            done = sendResponse(CmdResult.AccessLocked, frame.Data[1]);
                        }
                        else if (IsResourceBusy(command.RequiredResource))
                        {
                            done = sendResponse(CmdResult.ResourceTemporaryNotAvailble, frame.Data[1]);
                        }
                        else
                        {
                            done = command.Handler(frame.Data);
                        }
                    }
                    else
                    {
                        // Codes without an entry in CommandHandlers get CmdUnknown.
                        done = sendResponse(CmdResult.CmdUnknown, frame.Data[1]);
                    }

                    return done;
                }
                catch (FormatException exc)
                {
                    // Only FormatException is caught here; the frame's code is logged and false
                    // returned.
                    if (Logger.IsErrorEnabled)
                        Logger.Error(string.Format("Command Code {0:X} is not supported.", frame.Data[0]), exc);

                    return false;
                }
            }
            #endregion

            #region Fields

            /// <summary>
            /// Set by SET_S_STATUS and returned unchanged by GET_S_STATUS.
            /// </summary>
            internal static CCP.SessionState sessionState;
            private static readonly bravelia.Logging.ILog Logger = bravelia.Logging.LogManager.GetLogger(typeof(CCPSim));

            /// <summary>
            /// Built by Initialize from the A2L contents and reported to the master by EXCHANGE_ID;
            /// commands whose resource is not fully enabled get AccessLocked.
            /// </summary>
            internal static CCP.ResourceType EnabledResources;

            /// <summary>
            /// Resources locked in LockedMode; UNLOCK clears the resource named in the last
            /// GET_SEED, and DispatchCommand refuses commands whose resource is busy.
            /// </summary>
            internal static CCP.ResourceType BusyResources;

            /// <summary>
            /// Resource named in the last GET_SEED; UNLOCK answers AccessDenied while it is NONE.
            /// </summary>
            private static CCP.ResourceType seedResource;

            /// <summary>
            /// MTA0 at index 0 and MTA1 at index 1. CONNECT sets both to the same start address and
            /// SET_MTA changes one of them. UPLOAD, DNLOAD, DNLOAD6, PROGRAM, PROGRAM6 and
            /// BUILD_CHKSUM advance MTA0.
            /// </summary>
            private static readonly uint[] MemoryPointers = new uint[2];

            /// <summary>
            /// Page that supplies the address extension and selects the data file for memory
            /// access; set by CONNECT and SELECT_CAL_PAGE. While it is null, UPLOAD, SHORT_UP,
            /// DNLOAD, DNLOAD6, MOVE, BUILD_CHKSUM and GET_ACTIVE_CAL_PAGE answer OutOfRange.
            /// </summary>
            private static bravelia.ASAP2.CCP.A2LCCP_DEFINED_PAGES ActiveCalPage;

            /// <summary>
            /// Dispatch table for DispatchCommand: each command code maps to its handler, the
            /// resource it needs, and whether it must be listed as optional in the A2L; codes
            /// missing here get CmdUnknown.
            /// </summary>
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
                // Without a CCP interface in the module nothing is configured: the endianness
                // flag, the resources and the DAQ lists stay as they were.
                ccpTpBlob = module.getCCPInterface();
                if (ccpTpBlob == null)
                {
                    return;
                }
                // swapEndianness is true when the A2L byte order differs from the host's: MSB_LAST
                // on a big-endian host, or MSB_FIRST on a little-endian host.
                swapEndianness = !System.BitConverter.IsLittleEndian && ccpTpBlob.ByteOrder == bravelia.Helpers.BYTEORDER_TYPE.MSB_LAST || System.BitConverter.IsLittleEndian && ccpTpBlob.ByteOrder == bravelia.Helpers.BYTEORDER_TYPE.MSB_FIRST;

                // Calibration access needs a calibration file path plus at least one
                // RAM_INIT_BY_TOOL page and one RAM page in the A2L.
                if (!string.IsNullOrEmpty(calibrationFilePath) && ccpTpBlob.getPages(bravelia.ASAP2.CCP.CCP_MEMORY_PAGE_TYPE.RAM_INIT_BY_TOOL).Count > 0 && ccpTpBlob.getPages(bravelia.ASAP2.CCP.CCP_MEMORY_PAGE_TYPE.RAM).Count > 0)
                {
                    EnabledResources |= CCP.ResourceType.CAL_PAG;
                }

                // PGM is enabled only when command code 16 is in the A2L optional-command list.
                if (ccpTpBlob.OptionalCmds.Contains(16))
                {
                    EnabledResources |= CCP.ResourceType.PGM;
                }
                // Each CCP source with a QP_BLOB enables DAQ and registers the blob under its CAN
                // identifier for GET_DAQ_SIZE; when an identifier repeats, the last blob is kept.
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
                // LockedMode marks PGM busy, so CLEAR_MEMORY, PROGRAM and PROGRAM6 are refused as
                // busy until GET_SEED and UNLOCK clear it.
                if (global::ECUSimulator.Properties.Settings.Default.LockedMode)
                {
                    BusyResources |= CCP.ResourceType.PGM;
                }
                // For a CCP simulation with DAQ sources, the XCP resource masks also get DAQ, and
                // in LockedMode DAQ is locked in the XCP mask and busy in the CCP one.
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
                        // A missing blob and a FirstPID of byte.MaxValue both become PID 0.
                        byte firstPID = (a2lccp_QP_BLOB != null ? a2lccp_QP_BLOB.FirstPID : byte.MaxValue);
                        if (firstPID == byte.MaxValue)
                        {
                            firstPID = 0;
                        }
                        // One DAQ list is built per SourceAndRasterMap key. It uses the blob's CAN
                        // identifier, or the interface's response identifier when there is no
                        // blob.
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

                // The station address is read as little-endian, swapped only on a big-endian host,
                // independent of swapEndianness.
                ushort stationAddress = System.BitConverter.IsLittleEndian ? cmdTest.StationAddress : bravelia.Helpers.Extensions.changeEndianess(cmdTest.StationAddress);
                if (stationAddress != ccpTpBlob.StationAddress)
                {
                    // A TEST for another station is ignored without a reply and still counts as
                    // handled.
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
                // As in TEST, the station address is read as little-endian, and a CONNECT for
                // another station gets no reply.
                ushort stationAddress = System.BitConverter.IsLittleEndian ? cmdConnect.StationAddress : bravelia.Helpers.Extensions.changeEndianess(cmdConnect.StationAddress);
                if (stationAddress != ccpTpBlob.StationAddress)
                {
                    return true;
                }
                // Each CONNECT resets the DAQ lists before setting up memory access.
                ResetDaqLists(false, false);
                System.Collections.Generic.List<bravelia.ASAP2.CCP.A2LCCP_DEFINED_PAGES> pages = ccpTpBlob.getPages(bravelia.ASAP2.CCP.CCP_MEMORY_PAGE_TYPE.RAM_INIT_BY_TOOL);
                // Both MTAs start at the first RAM_INIT_BY_TOOL page, or failing that at the first
                // segment of dataFile; if neither exists they keep their previous values.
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
                uint offset;
                // The calibration page containing MTA0 becomes active; when none matches,
                // ActiveCalPage is null and the memory commands that need it answer OutOfRange.
                CCPSim.ActiveCalPage = ccpTpBlob.findCALPage(0, CCPSim.MemoryPointers[0], 0, out offset);
                if (Logger.IsInfoEnabled)
                {
                    Logger.Info("Master connected " + (ActiveCalPage == null ? "(no calpage segments found)" : ActiveCalPage.ToString()));
                }
                // connected takes the value sendResponse returns, so DispatchCommand serves other
                // commands only after this returned true.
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
                // DISCONNECT resets the DAQ lists and acknowledges, then returns false whatever
                // the send result was.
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
                // The version reply uses fixed values and ignores the rest of the frame.
                return SendResponse(CCP.CCPFrame.toByteArray<CCP.RespGetCCPVersion>(new CCP.RespGetCCPVersion(cmdData[1], 2, 1)));
            }

            public static bool respExchangeID(byte[] cmdData)
            {
                CCP.CmdBase cmdBase;
                if (!CCP.CCPFrame.convertToReference(cmdData, out cmdBase))
                {
                    return sendResponse(CCP.CmdResult.CmdSyntax, cmdData[1]);
                }
                // The reply reports EnabledResources and BusyResources, so the master sees both
                // what is available and what is locked.
                return SendResponse(CCP.CCPFrame.toByteArray<CCP.RespExchangeID>(new CCP.RespExchangeID(cmdData[1], 0, 0, EnabledResources, BusyResources)));
            }

            public static bool respGetStatus(byte[] cmdData)
            {
                // Returns the session state last set by SET_S_STATUS.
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
                // UNLOCK needs a prior GET_SEED; until one names a resource, it answers
                // AccessDenied.
                if (CCPSim.seedResource == CCP.ResourceType.NONE)
                {
                    return sendResponse(CCP.CmdResult.AccessDenied, cmdData[1]);
                }
                // Only the resource from the last GET_SEED is removed from BusyResources, and the
                // remaining busy mask is returned.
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
                // The requested resource is remembered for UNLOCK; the seed is a fixed four bytes.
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
                // Stored as received; no state transition is checked.
                sessionState = cmdSetSStatus.SessionState;
                return sendResponse(CCP.CmdResult.Acknowledge, cmdData[1]);
            }

            public static bool respSelectCALPage(byte[] cmdData)
            {
                // The page is chosen by MTA0, so SET_MTA must point into the wanted page first; a
                // miss sets ActiveCalPage to null, which also blocks later memory commands.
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
    }
}
