/*
 * Simulates the slave side of XCP for a test ECU: each resp handler takes one raw command frame,
 * maps it onto a command struct, swaps byte order when swapEndianness is set, checks it against
 * the active data file's memory segments or the DAQ setup, and answers through sendResponse,
 * sendError or SendResponse with a frame built from headerLength and frameCounter. Handlers share
 * static state, so the order of commands matters. SET_MTA fills mta[0], which Upload, Download,
 * BuildChecksum and ModifyBits read and most of them advance. DOWNLOAD and DOWNLOAD_NEXT are
 * linked through pendingBytes. ALLOC_ODT_ENTRY or SET_DAQ_PTR must pick currentOdt before
 * WRITE_DAQ, and PROGRAM_START sets the isConnected flag that the later programming commands
 * check.
 */
using System;

using bravelia.ASAP2;
using bravelia.ASAP2.Helpers;
using bravelia.ASAP2.XCP;
using bravelia.Comm;
using bravelia.Comm.XCP;
using bravelia.Helpers;
using bravelia.Logging;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using ECUSimulator.Properties;
using bravelia.Comm.CAN;
using Extensions = global::bravelia.Helpers.Extensions;



namespace bravelia.Comm.ECUSimulator
{
	public partial class Program
	{


		#region XCP

		#region Stati

		public static partial class XCPSim
		{
            private static readonly ILog log = LogManager.GetLogger(typeof(XCPSim));

            /// <summary>
            /// Marshalled struct sizes used as payload offsets: the data bytes of a frame start
            /// after the matching header plus any padding.
            /// </summary>
            private static readonly int shortDownloadHeaderLength = Marshal.SizeOf(typeof(CmdShortDownload));

            private static readonly int downloadHeaderLength = Marshal.SizeOf(typeof(CmdDownload));

            private static readonly int commandBaseSize = Marshal.SizeOf(typeof(CmdBase));

            private static readonly int getIdOverhead = Marshal.SizeOf(typeof(RespGetID));

            /// <summary>
            /// ASCII bytes of a resource string; GET_SLAVE_ID compares its first three bytes with
            /// the request and sends the whole array back, either as is or bit-inverted.
            /// </summary>
            private static readonly byte[] idBytes = Encoding.ASCII.GetBytes(global::Strings.ct(249447741));

            private static ResourceType resourceType;

            /// <summary>
            /// Maps each command code to the handler that serves it and the resource type it
            /// belongs to.
            /// </summary>
            private static IDictionary<CommandCode, CommandEntry> commandTable;

            /// <summary>
            /// Elements still expected in the current DOWNLOAD or PROGRAM sequence; a DOWNLOAD_NEXT
            /// or PROGRAM_NEXT frame must announce exactly this count.
            /// </summary>
            private static int pendingBytes;

            /// <summary>
            /// Set by respProgramStart and cleared by respProgramReset; PROGRAM_PREPARE,
            /// PROGRAM_VERIFY and PROGRAM_RESET answer ERR_SEQUENCE while it is false.
            /// </summary>
            private static bool isConnected;

            private static bool calPageReadAllowed;

            /// <summary>
            /// Checked by respCopyCALPage before it copies into the CAL_PAGE.
            /// </summary>
            private static bool calPageWriteAllowed;

            /// <summary>
            /// Checked by respCopyCALPage before it copies into the REFERENCE_PAGE.
            /// </summary>
            private static bool calPageCopyAllowed;

            /// <summary>
            /// Only element 0 is used by these handlers.
            /// </summary>
            private static uint[] mta = new uint[2];

            /// <summary>
            /// Event channels keyed by channel number, read by GET_DAQ_EVENT_INFO and checked by
            /// SET_DAQ_LIST_MODE.
            /// </summary>
            internal static Dictionary<ushort, bravelia.ASAP2.XCP.A2LXCP_EVENT> Events = new Dictionary<ushort, bravelia.ASAP2.XCP.A2LXCP_EVENT>();

			#region Response handler ring-buffer

			#region Standard handlers (SOV_STD)

			#endregion
			#region Standard handlers (XMSG)

			/// <summary>
			/// Stores the address in mta[0], the MTA that Upload, Download,
			/// DownloadMax, BuildChecksum and ModifyBits read and advance.
			/// </summary>
			public static bool respSetMTA(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference(out CmdSetMTA cmd);

				if ( swapEndianness ) { cmd.changeEndianness(); }
				var addr = (UInt32)MapAddress(cmd.Address, true);

				// With zero elements TryGetData only checks that the address exists, so an unknown
				// address is rejected before mta[0] changes.
				if ( !TryGetData(addr, 0, out var data) )
				{
					if ( log.IsErrorEnabled ) log.Error(string.Format(Strings.ct(249447601), addr));
					return sendError(CmdResult.ERR_SEGMENT_NOT_VALID);
				}

				mta[0] = addr;
				if ( log.IsDebugEnabled ) log.Debug(string.Format(Strings.ct(249447661), mta[0]));

				return sendResponse();
			}

			/// <summary>
			/// Computes a checksum of the xcpChecksum type over BlockSize bytes, starting at mta[0]
			/// inside the segment that holds it, then advances mta[0] past the block. TryGetData
			/// also accepts measurement memory, but findMemSeg then needs a calibration segment, so
			/// only segment data can be checksummed.
			/// </summary>
			public static bool respBuildChecksum(byte[] cmdData, ushort ctr)
			{
				if ( xcpChecksum == null )
					return sendError(CmdResult.ERR_GENERIC);

				cmdData.convertToReference(out CmdBuildChecksum cmd);
				if ( swapEndianness ) { cmd.changeEndianness(); }

				if ( !TryGetData(mta[0], 0, out var data) )
					return sendError(CmdResult.ERR_SEGMENT_NOT_VALID);

				var ms = GetActiveDataFile()?.findMemSeg(mta[0]);
				if ( ms == null )
					return sendError(CmdResult.ERR_SEGMENT_NOT_VALID);

				// Example: a segment at 0x1000 with 0x100 bytes, mta[0] 0x10F0 and BlockSize 0x20
				// give 0xF0 + 0x20 = 0x110 > 0x100, so the answer is ERR_OUT_OF_RANGE.
				if ( !IsInSegment(ms.Data, (long)mta[0] - (long)ms.Address, (long)cmd.BlockSize) )
					return sendError(CmdResult.ERR_OUT_OF_RANGE);

				// Starts at zero for every command, so each checksum is computed from scratch and
				// not continued from an earlier block.
				byte checksumState = 0;
				var checksum = Checksum.buildChecksum(xcpChecksum.CheckSum, ms.Data, (Int32)(mta[0] - ms.Address), (Int32)cmd.BlockSize, ref checksumState);

				var respData = new RespBuildChecksum(xcpChecksum.CheckSum, checksum);
				if ( swapEndianness ) { respData.changeEndianness(); }

				mta[0] += cmd.BlockSize;

				return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, respData));
			}

			/// <summary>
			/// Serves DOWNLOAD and DOWNLOAD_NEXT, and PROGRAM and PROGRAM_NEXT through respProgram.
			/// It writes the payload at mta[0] into the calibration segment that holds it and
			/// advances mta[0]. Only the frame that completes the announced count gets a response.
			/// </summary>
			public static bool respDownload(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference(out CmdDownload download);

				var ms = GetActiveDataFile()?.findMemSeg(mta[0]);
				if ( ms == null )
				{
					return sendError(CmdResult.ERR_SEGMENT_NOT_VALID);
				}

				// Elements per sequence are capped at one frame's payload, (MaxCTO - 2) /
				// addressGranularity. In master block mode the cap is multiplied by MaxBS, clamped
				// to 1..255. Example: MaxCTO 8 and granularity 1 give 6, and a MaxBS of 4 raises
				// it to 24.
				var typeSize = download.NumberOfElements / addressGranularity;

				var maxData = (protocolLayer.MaxCTO - 2) / addressGranularity;
				if ( ((int)protocolLayer.CommModesSupported.CommMode & (int)XCP.CommMode.Master_Block_Mode) > 0 )
					maxData *= Math.Min(255, Math.Max(1, (int)protocolLayer.CommModesSupported.MaxBS));

				if ( typeSize > maxData )
				{
					log.Warn(string.Format(Strings.ct(249447667), typeSize, maxData));
					return sendError(CmdResult.ERR_MEMORY_OVERFLOW);
				}


				int padCnt = XCPMasterBase.getPaddingSize(addressGranularity);
				// Any padding size above 1 is read as exactly two bytes between header and data;
				// otherwise no padding is skipped.
				padCnt = padCnt > 1 ? 2 : 0;

				// Only what this frame carries is written. Example with addressGranularity 1,
				// NumberOfElements 10, an 8-byte frame, a 2-byte header and no padding: 6 bytes
				// are written and pendingBytes becomes 4.
				int numOfBytes = Math.Min(download.NumberOfElements * addressGranularity, cmdData.Length - downloadHeaderLength) - padCnt;
				// Negative when the frame is shorter than header plus padding.
				if ( numOfBytes < 0 )
				{
					return sendError(CmdResult.ERR_OUT_OF_RANGE);
				}
				if ( !IsInSegment(ms.Data, (long)mta[0] - (long)ms.Address, numOfBytes) )
				{
					return sendError(CmdResult.ERR_MEMORY_OVERFLOW);
				}
				var data = new byte[numOfBytes];
				Buffer.BlockCopy(cmdData, downloadHeaderLength + padCnt, data, 0, numOfBytes);

				ms.setDataBytes(data, mta[0]);
				if ( log.IsDebugEnabled ) log.Debug(string.Format(Strings.ct(249447639), numOfBytes, mta[0]));

				mta[0] += (uint)numOfBytes;

				// The first frame records how many elements remain after it. A follow-up frame
				// must repeat that remaining count, or it gets ERR_SEQUENCE with the expected
				// count in one byte. The follow-up's bytes are written before this check runs.
				switch ( download.CmdCode )
				{
					case CommandCode.DOWNLOAD:
					case CommandCode.PROGRAM:
						pendingBytes = (download.NumberOfElements - numOfBytes);
						break;
					case CommandCode.DOWNLOAD_NEXT:
					case CommandCode.PROGRAM_NEXT:
						if ( download.NumberOfElements != pendingBytes )
						{
							return sendError(CmdResult.ERR_SEQUENCE, new byte[] { (byte)pendingBytes });
						}
						pendingBytes = (download.NumberOfElements - numOfBytes);
						break;
				}


				// In block mode the master sends the remaining frames without waiting, so no
				// response goes out until pendingBytes reaches zero.
				if ( pendingBytes > 0 )
				{
					ctr++;
					return true;
				}

				return sendResponse();
			}

			/// <summary>
			/// Writes every byte after the CmdBase header and the padding at mta[0] and advances
			/// mta[0] by that count. The frame length alone decides how much is written, because
			/// this command has no element count.
			/// </summary>
			public static bool respDownloadMax(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference(out CmdBase downloadMax);

				var ms = GetActiveDataFile()?.findMemSeg(mta[0]);
				if ( ms == null )
				{
					return sendError(CmdResult.ERR_SEGMENT_NOT_VALID);
				}

				int padCnt = XCPMasterBase.getPaddingSize(addressGranularity);
				padCnt = padCnt > 1 ? 2 : 0;

				int numOfBytes = cmdData.Length - commandBaseSize - padCnt;
				if ( numOfBytes < 0 )
				{
					return sendError(CmdResult.ERR_OUT_OF_RANGE);
				}
				if ( !IsInSegment(ms.Data, (long)mta[0] - (long)ms.Address, numOfBytes) )
				{
					return sendError(CmdResult.ERR_MEMORY_OVERFLOW);
				}
				var data = new byte[numOfBytes];
				Buffer.BlockCopy(cmdData, commandBaseSize + padCnt, data, 0, numOfBytes);

				ms.setDataBytes(data, mta[0]);
				if ( log.IsDebugEnabled ) log.Debug(string.Format(Strings.ct(249447433), numOfBytes, mta[0]));

				mta[0] += (uint)numOfBytes;

				return sendResponse();
			}

			/// <summary>
			/// Writes NumberOfElements bytes at the address in the command itself, mapped through
			/// MapAddress. mta[0] is neither read nor changed.
			/// </summary>
			public static bool respShortDownload(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference(out CmdShortDownload shortDownload);
				if ( swapEndianness ) { shortDownload.changeEndianness(); }

				var addr = (uint)MapAddress(shortDownload.Address, true);

				var ms = GetActiveDataFile()?.findMemSeg(addr);
				if ( ms == null )
				{
					return sendError(CmdResult.ERR_SEGMENT_NOT_VALID);
				}

				var data = new byte[shortDownload.NumberOfElements];

				int padCnt = XCPMasterBase.getPaddingSize(addressGranularity);
				padCnt = padCnt > 1 ? 2 : 0;

				// The frame must really hold header, padding and all announced bytes, or the copy
				// below would read past its end.
				if ( cmdData.Length < shortDownloadHeaderLength + padCnt + shortDownload.NumberOfElements )
				{
					return sendError(CmdResult.ERR_OUT_OF_RANGE);
				}
				if ( !IsInSegment(ms.Data, (long)addr - (long)ms.Address, shortDownload.NumberOfElements) )
				{
					return sendError(CmdResult.ERR_MEMORY_OVERFLOW);
				}

				Buffer.BlockCopy(cmdData, shortDownloadHeaderLength + padCnt, data, 0, shortDownload.NumberOfElements);

				ms.setDataBytes(data, addr);
				if ( log.IsDebugEnabled ) log.Debug(string.Format(Strings.ct(249447013), shortDownload.NumberOfElements, shortDownload.Address));

				return sendResponse();
			}

			/// <summary>
			/// Rewrites the 32-bit word at mta[0] without advancing it. The word is read and
			/// written with BitConverter in host byte order. The 16-bit masks are shifted by
			/// ShiftValue, so only bits in that window can change.
			/// </summary>
			public static bool respModifyBits(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference(out CmdModifyBits modBits);
				if ( swapEndianness ) { modBits.changeEndianness(); }

				var addr = mta[0];

				var ms = GetActiveDataFile()?.findMemSeg(addr);
				if ( ms == null )
				{
					return sendError(CmdResult.ERR_SEGMENT_NOT_VALID);
				}

				if ( !IsInSegment(ms.Data, (long)addr - (long)ms.Address, 4) )
				{
					return sendError(CmdResult.ERR_MEMORY_OVERFLOW);
				}

				UInt32 value = BitConverter.ToUInt32(ms.getDataBytes(addr, 4), 0);
				// Bits whose AND mask bit is 0 are cleared, then XOR bits are toggled. Example:
				// value 0xFF, shift 4, ANDMask 0xFFF0, XORMask 0x0001: (ushort)~0xFFF0 = 0x000F,
				// shifted to 0xF0, so 0xFF & ~0xF0 = 0x0F, and 0x0F ^ 0x10 = 0x1F.
				value = (value & ~((UInt32)(UInt16)~modBits.ANDMask << modBits.ShiftValue))
						 ^ ((UInt32)modBits.XORMask << modBits.ShiftValue);

				ms.setDataBytes(BitConverter.GetBytes(value), addr);
       
				return sendResponse();
			}

			/// <summary>
			/// Range test on a segment's bytes. Using long keeps negative offsets from uint address
			/// differences visible. Example: 10 bytes at offset 250 in a 256-byte segment fail,
			/// because 260 &gt; 256.
			/// </summary>
			private static bool IsInSegment(byte[] segData, long offset, long length)
			{
				return segData != null && offset >= 0 && length >= 0 && offset + length <= segData.Length;
			}

			/// <summary>
			/// Returns true with data left null when numOfElements is 0, so callers can use it just
			/// to test that an address exists. Otherwise data is the padding-size prefix, left
			/// zero, followed by numOfElements * addressGranularity bytes. Calibration segments are
			/// searched first, then measurement memory.
			/// </summary>
			internal static bool TryGetData(UInt32 addr, int numOfElements, out byte[] data)
			{
				data = null;

				bool found = false;
				// Copied bytes start after this many padding bytes, so the buffer can be sent as a
				// response as is.
				int offset = XCPMasterBase.getPaddingSize(addressGranularity);
				int specLen = numOfElements * addressGranularity;

				var seg = GetActiveDataFile()?.findMemSeg(addr);
				if ( seg != null )
				{
					found = true;
					if ( numOfElements > 0 )
					{
						// The address is in a segment, but the requested range runs past its end.
						if ( !IsInSegment(seg.Data, (long)addr - (long)seg.Address, specLen) )
							return false;
						data = new byte[offset + specLen];
						System.Buffer.BlockCopy(seg.Data, (int)(addr - seg.Address), data, offset, specLen);
					}
				}
				else
				{
					var memory = measurementAccess.getData(addr, numOfElements);
					if ( memory != null )
					{
						found = true;
						if ( numOfElements > 0 )
						{
							data = new byte[offset + specLen];
							// Measurement memory may return fewer bytes than requested; the rest
							// of the buffer stays zero.
							System.Buffer.BlockCopy(memory, 0, data, offset, Math.Min(specLen, memory.Length));
						}
					}
				}

				if ( log.IsDebugEnabled && data != null ) log.Debug(string.Format(Strings.ct(249446918), numOfElements, addr));
				return found;
			}

			/// <summary>
			/// Reads NumberOfElements from mta[0], searching calibration segments first and then
			/// measurement memory. Without slave block mode the request must fit one frame of
			/// (MaxCTO - 1) / addressGranularity. Otherwise the padded buffer is sent in chunks of
			/// that size. Example with no padding prefix, MaxCTO 8, granularity 1 and 20 elements:
			/// 7, 7 and 6 bytes in three responses.
			/// </summary>
			public static bool respUpload(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference(out CmdUpload upload);
				var maxData = (protocolLayer.MaxCTO - 1) / addressGranularity;

				if ( ((int)protocolLayer.CommModesSupported.CommMode & (int)XCP.CommMode.Slave_Block_Mode) == 0 && (upload.NumberOfElements > maxData) )
				{
					return sendError(CmdResult.ERR_MEMORY_OVERFLOW);
				}

				if ( !TryGetData(mta[0], upload.NumberOfElements, out var data) )
				{
					return sendError(CmdResult.ERR_SEGMENT_NOT_VALID);
				}

				int index = 0;
				while ( index < data.Length )
				{
					var size = (((data.Length - index) > maxData) ? maxData : (data.Length - index));
					var buffer = new byte[size];
					Buffer.BlockCopy(data, index, buffer, 0, size);
					// Stops at the first failed send; mta[0] is left unchanged in that case.
					if ( !sendResponse(buffer) )
						return false;

					index += size;
				}

				// Advances by the data bytes only, which is NumberOfElements * addressGranularity,
				// leaving out the padding prefix.
				mta[0] += (uint)(data.Length - XCPMasterBase.getPaddingSize(addressGranularity));

				return true;
			}

			/// <summary>
			/// Reads from the address in the command and sends the padded buffer in one response;
			/// mta[0] stays unchanged.
			/// </summary>
			public static bool respShortUpload(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference(out CmdShortUpload upload);
				if ( swapEndianness ) { upload.changeEndianness(); }

				var addr = (uint)MapAddress(upload.Address, true);

				if ( !TryGetData(addr, upload.NumberOfElements, out var data) )
				{
					return sendError(CmdResult.ERR_SEGMENT_NOT_VALID);
				}

				return sendResponse(data);
			}

			/// <summary>
			/// Acknowledged without changing any state.
			/// </summary>
			public static bool respSetSegmentMode(byte[] cmdData, ushort ctr)
			{
				return sendResponse();
			}
			#endregion
			#region Paging handlers (SOV_PAG)

			/// <summary>
			/// When STORE_CAL_REQ is set, copies every DATA segment from clonedDataFile into the
			/// segment at the same index in dataFile, so both segment lists must line up index by
			/// index.
			/// </summary>
			public static bool respSetRequest(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference(out CmdSetRequest cmd);
				if ( swapEndianness ) { cmd.changeEndianness(); }

				if ( ((byte)cmd.Mode & (int)SETREQUEST.ModeType.STORE_CAL_REQ) > 0 )
				{
					var refPage = clonedDataFile.SegmentList;
					var workPage = dataFile.SegmentList;
					for (int i = 0; i < refPage.Count; i++)
					{
						var refSeg = refPage[i];
						if ( refSeg.PrgType==MEMORYPRG_TYPE.DATA )
						{
							workPage[i].setDataBytes(refSeg.Data, refSeg.Size);
						}
					}
				}

				// The session id is kept in sessionConfigurationId whatever the mode bits are.
				sessionConfigurationId = cmd.SessionId;

				return sendResponse();
			}

			/// <summary>
			/// Copies all DATA segments between the two pages, pairing segments by index. CAL_PAGE
			/// maps to clonedDataFile and the reference page to dataFile. Only page numbers 0 and 1
			/// are accepted, and each target page needs its own permission flag.
			/// </summary>
			public static bool respCopyCALPage(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference(out CmdCopyCalPage cmd);
				// Rejected when either file has an empty segment list.
				if ( (clonedDataFile?.SegmentList.Count == 0) || (dataFile?.SegmentList.Count == 0) )
				{
					return sendError(CmdResult.ERR_SEGMENT_NOT_VALID);
				}

				if ( (cmd.SrcPageNo > 1) || (cmd.DstPageNo > 1) )
				{
					return sendError(CmdResult.ERR_PAGE_NOT_VALID);
				}

				var srcPage = (ECUPage)cmd.SrcPageNo;
				var dstPage = (ECUPage)cmd.DstPageNo;


				// check if destination write is valid: see also a2l-entry:READ_ONLY in CHARACTERISTIC
				if ( dstPage == ECUPage.CAL_PAGE && !calPageWriteAllowed )
				{
					return sendError(CmdResult.ERR_MODE_NOT_VALID);
				}
				if ( dstPage == ECUPage.REFERENCE_PAGE && !calPageCopyAllowed )
				{
					return sendError(CmdResult.ERR_MODE_NOT_VALID);
				}

				var srcSegments = (srcPage == ECUPage.CAL_PAGE) ? clonedDataFile.SegmentList : dataFile.SegmentList;
				var dstSegments = (dstPage == ECUPage.CAL_PAGE) ? clonedDataFile.SegmentList : dataFile.SegmentList;

				// copy all DATA sections src to dest
				for (int i = 0; i < srcSegments.Count; i++)
				{
					var srcSeg = srcSegments[i];
					if ( srcSeg.PrgType == MEMORYPRG_TYPE.DATA )
					{
						dstSegments[i].setDataBytes(srcSeg.Data, srcSeg.Size);
					}
				}

				return sendResponse();
			}

			public static bool respGetPAGProcessorInfo(byte[] cmdData, ushort ctr)
			{
				// Fixed answer: one segment, with calibration pages frozen.
				var respGetPAGProcessor = new RespGetPAGProcessorInfo(1, PAGProperties.CAL_PAGEs_FROZEN);
				return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, respGetPAGProcessor));
			}
			
			public static bool respGetCalPage(byte[] cmdData, ushort ctr)
			{
				// Reports the page chosen by the last SET_CAL_PAGE.
				var resp = new RespGetCALPage((byte)activePage);
				return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, resp));
			}

			public static bool respSetCalPage(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference(out CmdSetCALPage cmd);
				// Page 0 selects the reference page; any other number selects the calibration
				// page.
				activePage = (cmd.PageNo == 0) ? ECUPage.REFERENCE_PAGE : ECUPage.CAL_PAGE;
				if ( log.IsDebugEnabled ) log.Debug(string.Format(Strings.ct(249447542), activePage));
				return sendResponse();
			}

			/// <summary>
			/// Describes page 0 or 1 of segment 0 only. The reference page is reported readable,
			/// the calibration page readable and writable, both accessed by coordination.
			/// </summary>
			public static bool respGetPageInfo(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference(out CmdGetPageInfo cmd);

                if (cmd.SegmentNo > 0 || cmd.PageNo > 1)
                {
                    return sendError(CmdResult.ERR_OUT_OF_RANGE);
				}

                //  response
                PageProperties pageProperties;
				switch ((ECUPage)cmd.PageNo)
				{
					case ECUPage.REFERENCE_PAGE:
						pageProperties = PageProperties.READ_ACCESS_CALPAGE | PageProperties.ACCESS_BY_COORDINATION;
						break;
					case ECUPage.CAL_PAGE:                        
						pageProperties = PageProperties.WRITE_ACCESS_CALPAGE | PageProperties.READ_ACCESS_CALPAGE |
							PageProperties.ACCESS_BY_COORDINATION;
						break;
					default:
						return sendError(CmdResult.ERR_OUT_OF_RANGE);
				}

				return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, new RespGetPageInfo(pageProperties, 0)));
			}

			/// <summary>
			/// Answers from dataFile's segment list for SegmentNo. Basic mode gets a fixed reply.
			/// Standard mode gives the segment's address for info 0 and its size for info 1.
			/// Mapping mode answers 0 for info 0 to 2. Any other mode or info value is an error.
			/// </summary>
			public static bool respGetSegmentInfo(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference(out CmdGetSegmentInfo cmd);

				if ( (dataFile == null) || (cmd.SegmentNo >= dataFile.SegmentList.Count) )
				{
					return sendError(CmdResult.ERR_SEGMENT_NOT_VALID);
				}

				RespGetSegmentInfo resp = null;

				switch ( cmd.Mode )
				{
					case GetSegmentModeType.SEGMENT_HAS_BASIC_ADDRESS_INFO:
						resp = new RespGetSegmentInfo(2, 0, 0, 0, 0);
						return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, resp));

					case GetSegmentModeType.SEGMENT_VALID_NOT_BASIC:
						UInt32 info = 0;
						switch ( cmd.SegmentInfo )
						{
							case 0x00: info = (UInt32)(dataFile.SegmentList[cmd.SegmentNo].Address); break;
							case 0x01: info = (UInt32)(dataFile.SegmentList[cmd.SegmentNo].Size); break;
							default: return sendError(CmdResult.ERR_OUT_OF_RANGE);
						}
						var respSegInfo = new RespGetSegmentInfoAddress(info);
						if ( swapEndianness ) { respSegInfo.changeEndianness(); }
						return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, respSegInfo));

					case GetSegmentModeType.SEGMENT_ADAPTER_MAPPING_NOT_VALID:
						// = line ~1024 in "XCP_Protocol_and_Foundation_Layer_Specification R16_http://www.asam.net,
						//                  XCP 1.2 - Part 2.pdf
						info = 0;
						switch ( cmd.SegmentInfo )
						{
							case 0x00:
							case 0x01:
							case 0x02:
								var respSegInfoAdr = new RespGetSegmentInfoAddress(info);
								if ( swapEndianness ) { respSegInfoAdr.changeEndianness(); }
								return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, respSegInfoAdr));
							default:
								return sendError(CmdResult.ERR_OUT_OF_RANGE);
						}

					default:
						return sendError(CmdResult.ERR_SEGMENT_NOT_VALID);
				}
			}
			#endregion
			#region DAQ handlers

			public static bool respGetDAQProcessorInfo(byte[] cmdData, ushort ctr)
			{
				// Flags are built up from the A2L DAQ setup: a timestamp flag when timestamps are
				// configured, the configuration-type flag for dynamic DAQ, and an ID field key
				// that stays zero for ABSOLUTE.
				DAQProperties daqProperties = 0x00;
				if ( timestampSupported != null )
				{
					daqProperties |= DAQProperties.DAQ_EVENT_LIST_TIMESTAMP_SUPPORTED;
				}
				if ( xcpDaq.Mode == XCP_DAQ_MODE.DYNAMIC )
				{
					daqProperties |= DAQProperties.DAQ_CONFIG_TYPE;
				}
				DAQKeyByte daqKeyByte = 0x00;
				switch ( xcpDaq.IDField )
				{
					case XCP_ID_FIELD_TYPE.RELATIVE_BYTE:
						daqKeyByte |= DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_BYTE;
						break;
					case XCP_ID_FIELD_TYPE.RELATIVE_WORD:
						daqKeyByte |= DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_WORD;
						break;
					case XCP_ID_FIELD_TYPE.RELATIVE_WORD_ALIGNED:
						daqKeyByte |= DAQKeyByte.IDENTIFICATION_FIELD_TYPE_RELATIVE_WORD_ALIGNED;
						break;
					case XCP_ID_FIELD_TYPE.ABSOLUTE:
						// no type
						break;
				}

				var respGetDAQProcessorInfo = new RespGetDAQProcessorInfo(daqProperties, xcpDaq.MaxDAQ,
					xcpDaq.MaxEvtChn, xcpDaq.MinDAQ, daqKeyByte);

				if ( swapEndianness ) { respGetDAQProcessorInfo.changeEndianness(); }
				return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, respGetDAQProcessorInfo));
			}

			public static bool respGetDAQResolutionInfo(byte[] cmdData, ushort ctr)
			{
				DAQTimestampMode daqTimestampMode = 0x00;
				if ( timestampSupported != null )
				{
					if ( timestampSupported.IsFixed ) daqTimestampMode |= DAQTimestampMode.TIMESTAMP_FIXED;
					switch ( timestampSupported.Size )
					{
						case XCP_TIMESTAMP_SIZE.SIZE_BYTE: daqTimestampMode |= DAQTimestampMode.TIMESTAMP_SIZE_BYTE; break;
						case XCP_TIMESTAMP_SIZE.SIZE_WORD: daqTimestampMode |= DAQTimestampMode.TIMESTAMP_SIZE_WORD; break;
						case XCP_TIMESTAMP_SIZE.SIZE_DWORD: daqTimestampMode |= DAQTimestampMode.TIMESTAMP_SIZE_DWORD; break;
					}
					// The timestamp resolution goes into the upper nibble; a resolution of 3, for
					// example, adds 0x30 next to the fixed and size bits.
					daqTimestampMode |= (DAQTimestampMode)((byte)timestampSupported.Resolution << 4);

				}

				// The same ODT entry size and maximum are reported for DAQ and STIM; the tick
				// count is 0 when timestamps are not configured.
				var respGetDAQResolutionInfo = new RespGetDAQResolutionInfo(xcpDaq.ODTEntrySize,
					xcpDaq.MaxODTEntrySize, xcpDaq.ODTEntrySize, xcpDaq.MaxODTEntrySize, daqTimestampMode, timestampSupported?.Ticks ?? 0);

				if ( swapEndianness ) { respGetDAQResolutionInfo.changeEndianness(); }
				return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, respGetDAQResolutionInfo));
			}

			public static bool respGetDAQListInfo(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference(out CmdList cmdResDaqListInfo);
				if ( swapEndianness ) { cmdResDaqListInfo.changeEndianness(); }

				if ( !xcpDaq.DAQAndEvtMap.TryGetValue(cmdResDaqListInfo.ListNo, out var daqAndEvt) )
				{
					return sendError(CmdResult.ERR_OUT_OF_RANGE);
				}

				var a2lProps = daqAndEvt.DAQList;

				DAQListProperties properties = 0x00;
				// List numbers below MinDAQ are reported as predefined lists.
				if ( cmdResDaqListInfo.ListNo < xcpDaq.MinDAQ )
				{
					properties |= DAQListProperties.PREDEFINED;
				}

				switch ( a2lProps.DAQListType )
				{
					case XCP_DAQ_LIST_TYPE.DAQ_STIM:
						properties |= DAQListProperties.SUPPORTED_DIRECTION_STIM | DAQListProperties.SUPPORTED_DIRECTION_DAQ;
						break;
					case XCP_DAQ_LIST_TYPE.DAQ:
						properties |= DAQListProperties.SUPPORTED_DIRECTION_DAQ;
						break;
					case XCP_DAQ_LIST_TYPE.STIM:
						properties |= DAQListProperties.SUPPORTED_DIRECTION_STIM;
						break;
				}

				if ( a2lProps.EventFixed != 0xffff ) // = NO_EVENT_CHANNEL = max
				{
					properties |= DAQListProperties.EVENT_FIXED;
				}

				// A list without a fixed event channel reports channel 0 here, and the EVENT_FIXED
				// flag stays unset.
				var respGetDAQListInfo = new RespGetDAQListInfo(properties, a2lProps.MaxODT, a2lProps.MaxODTEntries, (a2lProps.EventFixed == 0xffff) ? (ushort)0 : a2lProps.EventFixed);
				if ( swapEndianness ) { respGetDAQListInfo.changeEndianness(); }
				return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, respGetDAQListInfo));
			}

			public static bool respGetDAQEventInfo(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference(out CmdList daqEventInfo);
				if ( swapEndianness ) { daqEventInfo.changeEndianness(); }

				// The ListNo field of the reused CmdList struct carries the event channel number.
				if ( !Events.TryGetValue(daqEventInfo.ListNo, out var evt) )
				{
					return sendError(CmdResult.ERR_OUT_OF_RANGE);
				}
				
				DAQEventProperties eventProperties = 0x00;
				switch ( evt.DAQListType )
				{
					case XCP_DAQ_LIST_TYPE.DAQ_STIM:
						eventProperties |= DAQEventProperties.SUPPORTED_DIRECTION_STIM | DAQEventProperties.SUPPORTED_DIRECTION_DAQ;
						break;
					case XCP_DAQ_LIST_TYPE.DAQ:
						eventProperties |= DAQEventProperties.SUPPORTED_DIRECTION_DAQ;
						break;
					case XCP_DAQ_LIST_TYPE.STIM:
						eventProperties |= DAQEventProperties.SUPPORTED_DIRECTION_STIM;
						break;
				}

				var respDaqEventInfo = new RespGetDAQEventInfo(eventProperties, evt.MaxDAQList, 0x00, evt.TimeCycle, evt.TimeUnit, evt.Priority);
				return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, respDaqEventInfo));
			}

			#endregion
			#region DAQ dispatcher

			public static bool respFreeDAQ(byte[] cmdData, ushort ctr)
			{
				// The response is sent before the lists are reset, so the reset does not affect
				// the reply.
				var result = sendResponse();

                // de-configure
                ResetDaqLists(true, true);
				return result;
			}
			#endregion
			#endregion

			#region Response Methods
			public static bool respClearDAQList(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference<CmdList>(out var cmd);
				if (swapEndianness)
					cmd.changeEndianness();

				// In a dynamic configuration only predefined lists, those below MinDAQ, may be
				// cleared.
				if (xcpDaq.isDAQDynamic())
				{
					if (cmd.ListNo >= xcpDaq.MinDAQ)
						return sendError(CmdResult.ERR_DAQ_CONFIG);
				}

				if (!(daqLists.FirstOrDefault(l => l.DAQNo == cmd.ListNo) is DAQListXCP))
					return sendError(CmdResult.ERR_OUT_OF_RANGE);

				// The list must exist in daqLists; the response goes out before ResetDaqLists
				// runs.
				bool ret = sendResponse();

				ResetDaqLists(true, false);

				return ret;
			}

			/// <summary>
			/// Dynamic DAQ only; nothing is allocated here, because respAllocODT creates each list
			/// object when it first sees the list.
			/// </summary>
			public static bool respAllocDAQ(byte[] cmdData, ushort ctr)
			{
				if (!xcpDaq.isDAQDynamic())
					return sendError(CmdResult.ERR_DAQ_CONFIG);

				cmdData.convertToReference<CmdAllocateDAQ>(out var cmd);
				if (swapEndianness)
					cmd.changeEndianness();

				return sendResponse();
			}

			public static bool respAllocODT(byte[] cmdData, ushort ctr)
			{
				if (!xcpDaq.isDAQDynamic())
					return sendError(CmdResult.ERR_DAQ_CONFIG);

				cmdData.convertToReference<CmdAllocateODT>(out var cmd);
				if (swapEndianness)
					cmd.changeEndianness();

				if (!xcpDaq.DAQAndEvtMap.TryGetValue(cmd.DAQListNo, out var lst))
					return sendError(CmdResult.ERR_OUT_OF_RANGE);

				// The requested ODT count may not exceed the list's MaxODT from the A2L
				// description.
				if (lst.DAQList.MaxODT < cmd.ODTCount)
					return sendError(CmdResult.ERR_OUT_OF_RANGE);

				var curDAQL = daqLists.FirstOrDefault(l => l.DAQNo == cmd.DAQListNo) as DAQListXCP;

				if (curDAQL is null)
				{
					var evt_no = lst.DAQList.DAQNo;
					var evt = lst.Evt;
					// A FirstPID of 0xFF in the A2L data is taken as no PID and becomes 0.
					var first_pid = (byte)(lst.DAQList.FirstPID != 0xFF ? lst.DAQList.FirstPID : 0);
					curDAQL = new DAQListXCP(evt_no, evt, first_pid);
					// A CAN id already assigned to this list number wins; otherwise the list uses
					// the XCP-on-CAN response id.
					if (daqListsByCanId.ContainsKey(curDAQL.DAQNo))
						curDAQL.CANId = daqListsByCanId[curDAQL.DAQNo].CANId;
					else if (xcpOnCan is not null)
						curDAQL.CANId = xcpOnCan.CANIDResp;

					daqLists.Add(curDAQL);
				}
				else
				{
					// A list that already exists loses all its ODTs, so repeating ALLOC_ODT starts
					// it over.
					curDAQL.ODTDict.Clear();
				}

				// Example: ODTCount 3 creates ODTs 0, 1 and 2, and only ODT 0 gets the first-ODT
				// flag.
				for (byte j = 0; j < cmd.ODTCount; j++)
					curDAQL.ODTDict[j] = new ODT(curDAQL, j, j == 0);

				return sendResponse();
			}

			/// <summary>
			/// No entries are allocated; the call only selects the ODT that later WRITE_DAQ
			/// commands append to. The list and ODT must exist from ALLOC_ODT.
			/// </summary>
			public static bool respAllocODTEntry(byte[] cmdData, ushort ctr)
			{
				if (!xcpDaq.isDAQDynamic())
					return sendError(CmdResult.ERR_DAQ_CONFIG);

				cmdData.convertToReference<CmdAllocateODTEntry>(out var cmd);
				if (swapEndianness)
					cmd.changeEndianness();

				var curDAQL = daqLists.FirstOrDefault(l => l.DAQNo == cmd.DAQListNo) as DAQListXCP;

				if (curDAQL is null)
					return sendError(CmdResult.ERR_OUT_OF_RANGE);

				if (!curDAQL.ODTDict.TryGetValue(cmd.ODTNo, out var lodt))
					return sendError(CmdResult.ERR_OUT_OF_RANGE);

				currentOdt = lodt;

				return sendResponse();
			}

			public static bool respSetDAQPtr(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference<CmdSetDAQPtr>(out var cmd);
				if (swapEndianness)
					cmd.changeEndianness();

				var curDAQL = daqLists.FirstOrDefault(l => l.DAQNo == cmd.DAQListNo) as DAQListXCP;

				if (curDAQL is null)
					return sendError(CmdResult.ERR_OUT_OF_RANGE);

				// An ODT that does not exist yet is created, so a predefined list can be filled
				// without ALLOC_ODT. The DAQ list itself must already be in daqLists.
				if (!curDAQL.ODTDict.TryGetValue(cmd.ODTNo, out currentOdt))
					currentOdt =
					curDAQL.ODTDict[cmd.ODTNo] = new ODT(curDAQL, cmd.ODTNo, cmd.ODTNo == 0);

				return sendResponse();
			}
			/// <summary>
			/// Appends one measurement to currentOdt. FindMeasurement resolves the address to a
			/// measurement plus an offset. Example with an offset of 0: address 0x2004 in a
			/// measurement at 0x2000 gives an entry offset of 4.
			/// </summary>
			public static bool respWriteDAQ(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference<CmdWriteDAQ>(out var cmd);
				if (swapEndianness)
					cmd.changeEndianness();

				if (currentOdt is null)
					return sendError(CmdResult.ERR_DAQ_CONFIG);

				A2LMEASUREMENT measurement = FindMeasurement(cmd.Address, out int offset);
				if (measurement is null)
					return sendError(CmdResult.ERR_OUT_OF_RANGE);

				if (log.IsInfoEnabled)
					log.InfoFormat(global::ECUSimulator.Properties.Resources.I2015, cmd.Address, measurement.Name);

				int off = (int)(cmd.Address - offset - measurement.Address);
				currentOdt.addMeasurement(measurement, off, cmd.ElementSize, offset);

				return sendResponse();
			}

			/// <summary>
			/// Each record takes 8 bytes starting at byte 2: bit offset, element size, 4-byte
			/// address, address extension and one unused byte. Example: 3 records need at least 26
			/// bytes. At an unknown address the loop stops with an error, and the records before it
			/// stay in the ODT.
			/// </summary>
			public static bool respWriteDAQMultiple(byte[] cmdData, ushort ctr)
			{
				if (currentOdt is null)
					return sendError(CmdResult.ERR_DAQ_CONFIG);

				cmdData.convertToReference<CmdWriteDAQMultiple>(out var cmd);
				if (cmd.RecordCount * 8 + 2 > cmdData.Length)
					return sendError(CmdResult.ERR_OUT_OF_RANGE);

				int i = 2;
				int ii = 0;
				while (ii++ < cmd.RecordCount)
				{
					var bitOffset = (sbyte)cmdData[i++];
					var elementSize = cmdData[i++];
					// Read in host byte order and swapped when the master uses the other order.
					uint address = BitConverter.ToUInt32(cmdData, i);
					if (swapEndianness)
						address = address.changeEndianess();
					i += 4;
					var ext = (sbyte)cmdData[i++];     // address extension
					i++;        // not used

					A2LMEASUREMENT measurement = FindMeasurement(address, out int offset);

					if (measurement is null)
						return sendError(CmdResult.ERR_OUT_OF_RANGE);

					// Here the entry offset is the plain distance from the measurement's start
					// address.
					int off = (int)(address - measurement.Address);
					currentOdt.addMeasurement(measurement, off, elementSize, offset);

					if (log.IsInfoEnabled)
						log.InfoFormat(global::ECUSimulator.Properties.Resources.I2042, address, measurement.Name);
				}

				return sendResponse();
			}

			public static bool respGetDAQListMode(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference<CmdList>(out var cmd);
				if (swapEndianness)
					cmd.changeEndianness();

				var lst = daqLists.FirstOrDefault(l => l.DAQNo == cmd.ListNo) as DAQListXCP;
				if (lst is null)
					return sendError(CmdResult.ERR_OUT_OF_RANGE);

				// The mode comes from the list; the event channel and priority come from the event
				// the list was created with.
				var resp = new RespGetDAQListMode
				{
					Mode = lst.Mode,
					EventChannelNo = lst.Evt.Id,
					Priority = lst.Evt.Priority
				};

				if (swapEndianness)
					resp.changeEndianness();

				return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, resp));
			}

			public static bool respSetDAQListMode(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference<CmdSetDAQListMode>(out var cmd);
				if (swapEndianness)
					cmd.changeEndianness();

				// Checks the list against the A2L map and the event channel against Events. Only
				// Mode is stored, and only when the list already exists in daqLists.
				if (!xcpDaq.DAQAndEvtMap.TryGetValue(cmd.DAQListNo, out var lst))
					return sendError(CmdResult.ERR_OUT_OF_RANGE);

				DAQListProperties prop = (DAQListProperties)lst.DAQList.DAQListType;
				if ((prop | DAQListProperties.SUPPORTED_DIRECTION_DAQ) == 0 && (prop | DAQListProperties.SUPPORTED_DIRECTION_STIM) == 0)
					return sendError(CmdResult.ERR_DAQ_CONFIG);

				if (!Events.TryGetValue(cmd.EventChannelNo, out var evt))
					return sendError(CmdResult.ERR_OUT_OF_RANGE);

				if (daqLists.FirstOrDefault(l => l.DAQNo == cmd.DAQListNo) is DAQListXCP daql)
				{
					daql.Mode = cmd.Mode;
				}
				return sendResponse();
			}

			public static bool respStartStopDAQList(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference<CmdStartStopDAQList>(out var cmd);
				if (swapEndianness)
					cmd.changeEndianness();

				var lst = daqLists.FirstOrDefault(l => l.DAQNo == cmd.DAQListNo) as DAQListXCP;
				if (lst is null)
					return sendError(CmdResult.ERR_OUT_OF_RANGE);

				// Stores START, STOP or SELECT as the list state. SELECT only marks the list for a
				// later START_STOP_SYNCH.
				lst.State = cmd.Mode;

				byte pid = 0;
				// Only an ABSOLUTE ID field reports the list's first PID; relative ID fields
				// answer 0.
				if (xcpDaq.IDField == XCP_ID_FIELD_TYPE.ABSOLUTE)
					pid = daqLists.getFirstPID(lst);

				var ret = SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, new RespStartStopDAQList(pid)));

				// Selecting a list does not change what is being sent, so only START and STOP
				// update the active DAQ state.
				if (cmd.Mode != StartStopMode.SELECT)
					UpdateDaqActiveState();

				return ret;
			}

			public static bool respGetDAQClock(byte[] cmdData, ushort ctr)
			{
				var resp = new RespGetDAQClock(timestamp);

				if (swapEndianness)
					resp.changeEndianness();

				return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, resp));
			}

			public static bool respStartStopSynch(byte[] cmdData, ushort ctr)
			{
				cmdData.convertToReference<CmdStartStopSynch>(out var cmd);

				// STOP halts every list. Otherwise only lists in SELECT state change: they start
				// when the mode is START and stop for any other mode.
				foreach (DAQListXCP _l in daqLists)
				{
					if (cmd.Mode == StartStopMode.STOP)
						_l.State = StartStopMode.STOP;
					else if (_l.State == StartStopMode.SELECT)
						_l.State = cmd.Mode == StartStopMode.START ? StartStopMode.START : StartStopMode.STOP;
				}

				bool ret = sendResponse();
				UpdateDaqActiveState();
				return ret;
			}

			public static bool respPGMProcessorInfo(byte[] cmdData, ushort ctr)
			{
				// Available only when the A2L data holds a programming section; without it the
				// command is reported unknown.
				if (xcpPgm is not null)
				{
					ProgramProperties prop = 0;
					switch (xcpPgm.Mode)
					{
						case XCP_PGM_MODE.ABSOLUTE:
							prop |= ProgramProperties.ABSOLUTE; break;
						case XCP_PGM_MODE.FUNCTIONAL:
							prop |= ProgramProperties.FUNCTIONAL; break;
					}

					return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, new RespGetPGMProcessorInfo(prop, xcpPgm.MaxSectors)));
				}
				else
				{
					return sendError(CmdResult.ERR_CMD_UNKNOWN);
				}
			}

			public static bool respSectorInfo(byte[] cmdData, ushort ctr)
			{
				return sendError(CmdResult.ERR_CMD_UNKNOWN);
			}

			public static bool respProgram(byte[] cmdData, ushort ctr)
			{
				if (xcpPgm is not null)
				{
					// PROGRAM shares the download path, including mta[0] and the pendingBytes
					// sequence check.
					return respDownload(cmdData, ctr);
				}
				return sendError(CmdResult.ERR_CMD_UNKNOWN);
			}

			public static bool respProgramMax(byte[] cmdData, ushort ctr)
			{
				if (xcpPgm is not null)
				{
					cmdData.convertToReference<CmdBase>(out var cmd);
					int padding = XCPMasterBase.getPaddingSize(addressGranularity);   // same as in master!
					padding = padding > 1 ? 2 : 0;
					// The payload size is only logged and added to mta[0]; no bytes are stored in
					// a segment.
					int size = cmdData.Length - commandBaseSize - padding;
					if (log.IsDebugEnabled)
						log.DebugFormat(global::ECUSimulator.Properties.Resources.I2129, size, mta[0]);
					mta[0] += (uint)size;
					return sendResponse();
				}
				return sendError(CmdResult.ERR_CMD_UNKNOWN);
			}

			public static bool respProgramClear(byte[] cmdData, ushort ctr)
			{
				if (xcpPgm is not null)
				{
					return sendResponse();
				}
				return sendError(CmdResult.ERR_CMD_UNKNOWN);
			}

			public static bool respProgramFormat(byte[] cmdData, ushort ctr)
			{
				if (xcpPgm is not null)
				{
					return sendResponse();
				}
				return sendError(CmdResult.ERR_CMD_UNKNOWN);
			}

			public static bool respProgramPrepare(byte[] cmdData, ushort ctr)
			{
				if (xcpPgm is not null)
				{
					// Requires an earlier PROGRAM_START.
					if (!isConnected)
						return sendError(CmdResult.ERR_SEQUENCE);

					return sendResponse();
				}
				return sendError(CmdResult.ERR_CMD_UNKNOWN);
			}

			public static bool respProgramReset(byte[] cmdData, ushort ctr)
			{
				var error = CmdResult.ERR_CMD_UNKNOWN;
				if (xcpPgm is not null)
				{
					if (!isConnected)
						error = CmdResult.ERR_SEQUENCE;

					// The session is closed whether or not it was open; a reset without
					// PROGRAM_START still gets ERR_SEQUENCE.
					isConnected = false;
					if (error == CmdResult.ERR_CMD_UNKNOWN)
						return sendResponse();
				}
				return sendError(error);
			}

			public static bool respProgramStart(byte[] cmdData, ushort ctr)
			{
				if (xcpPgm is not null)
				{
					// Interleaved, master block and slave block support are copied from the A2L
					// programming section into the reply flags.
					CommModeProgram prog = 0;
					if ((xcpPgm.CommModesSupported.CommMode & XCP.CommMode.Slave_Interleaved_Mode) > 0)
						prog |= CommModeProgram.Interlaved;
					if ((xcpPgm.CommModesSupported.CommMode & XCP.CommMode.Master_Block_Mode) > 0)
						prog |= CommModeProgram.Master;
					if ((xcpPgm.CommModesSupported.CommMode & XCP.CommMode.Slave_Block_Mode) > 0)
						prog |= CommModeProgram.Slave;
					isConnected = true;
					return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, new RespProgramStart(prog, xcpPgm.MaxCTO, xcpPgm.CommModesSupported.MaxBS, xcpPgm.CommModesSupported.MinST, xcpPgm.CommModesSupported.QueueSize)));
				}
				return sendError(CmdResult.ERR_CMD_UNKNOWN);
			}

			public static bool respProgramVerify(byte[] cmdData, ushort ctr)
			{
				if (xcpPgm is not null)
				{
					if (!isConnected)
						return sendError(CmdResult.ERR_SEQUENCE);

					return sendResponse();
				}
				return sendError(CmdResult.ERR_CMD_UNKNOWN);
			}

			public static bool respUserCmd(byte[] cmdData, ushort ctr)
			{
				// Byte 1 is the user subcommand; the bytes after it are only counted in the log.
				if (cmdData.Length < 2)
					return sendError(CmdResult.ERR_OUT_OF_RANGE);

				if (log.IsDebugEnabled)
					log.InfoFormat(global::ECUSimulator.Properties.Resources.I2014, cmdData[1], cmdData.Length - 2);
				return sendResponse();
			}

			/// <summary>
			/// Always returns true, and frames it does not recognise get no reply at all.
			/// GET_SLAVE_ID is answered only when bytes 2 to 4 match the first three id bytes and
			/// byte 5 is a known mode.
			/// </summary>
			public static bool respTransportLayerCmd(byte[] cmdData, ushort ctr)
			{
				if (cmdData.Length < 2)
					return true;

				cmdData.convertToReference<CmdUserTransCmd>(out var cmd);
				switch ((XCPonCAN)cmd.SubCommand)
				{
					case XCPonCAN.GET_SLAVE_ID:
						if (cmdData.Length < 6 || cmdData[2] != idBytes[0] || cmdData[3] != idBytes[1] || cmdData[4] != idBytes[2])
							return true;
						var getSlaveIDMode = (GetSlaveIDMode)cmdData[5];
						System.Collections.Generic.List<byte> tmp;
						switch (getSlaveIDMode)
						{
							case GetSlaveIDMode.UPPER:
								tmp = new System.Collections.Generic.List<byte>(idBytes);
								break;
							case GetSlaveIDMode.LOWER:
								// LOWER mode sends each id byte bit-inverted.
								var lower = idBytes.ToArray();
								for (int i = 0; i < lower.Length; i++)
									lower[i] = (byte)~lower[i];
								tmp = new System.Collections.Generic.List<byte>(lower);
								break;
							default:
								return true;
						}
						// The command CAN id is appended in little-endian order on either host: a
						// big-endian host swaps it before GetBytes.
						var bytes = BitConverter.GetBytes(BitConverter.IsLittleEndian ? xcpOnCan.CANIDCmd : xcpOnCan.CANIDCmd.changeEndianess());
						tmp.AddRange(bytes);

						sendResponse(tmp.ToArray());
						break;
				}
				return true;
			}
			#endregion

			#region Service Methods

			/// <summary>
			/// Builds a service request frame. Only DISPLAY_TEXT_REQUEST carries text, as ASCII cut
			/// to MaxDTO - 2 bytes; with MaxDTO 8, for example, at most 6 characters are sent.
			/// </summary>
			static bool SendService(ServiceRequestCode src, string text)
			{
				var resp = new RespService(src);
				byte[] txt = null;
				if (src == ServiceRequestCode.DISPLAY_TEXT_REQUEST)
				{
					if (!string.IsNullOrEmpty(text))
					{
						var lst = new List<byte>(Encoding.ASCII.GetBytes(text));
						int max = protocolLayer.MaxDTO - 2;
						if (lst.Count > max)
							lst.RemoveRange(max, lst.Count - max);
						txt = lst.ToArray();
					}
				}
				return SendResponse(XCPFrame.toByteArray(headerLength, frameCounter++, resp, txt));
			}
			#endregion

			#region Types

			/// <summary>
			/// Shared signature of every resp handler: the raw command frame in, and the result of
			/// sending the reply out.
			/// </summary>
			internal delegate bool CommandHandler(byte[] cmdData, ushort ctr);

			/// <summary>
			/// Table entry pairing a handler with the resource type it belongs to; NONE when no
			/// type is given.
			/// </summary>
			internal sealed class CommandEntry
			{
				internal CommandHandler Handler;
				internal ResourceType ResourceType;

				internal CommandEntry(CommandHandler handler, ResourceType resourceType = ResourceType.NONE)
				{
					Handler = handler;
					ResourceType = resourceType;
				}
			}
			#endregion
		}

		#endregion
		#endregion
	}
}
