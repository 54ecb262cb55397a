/*
 * Implements the XCP commands the master issues, on top of the base class's build, request, send
 * and receive: session setup, seed and key unlocking, calibration pages, memory access through the
 * MTA, and flash programming. Connect records the slave's limits and modes (MAX_CTO, MAX_DTO, byte
 * order, address granularity, block modes), and later transfers size their packets by them, so
 * Connect, and readCommModeInfo for master block mode, must run before uploads and downloads.
 * Memory commands first set the MTA with SET_MTA, then move data in chunks. Failures come back as
 * CmdResult or false, except in PrgData, which throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using bravelia.ASAP2;
using bravelia.Helpers;

namespace bravelia.Comm.XCP
{
    public abstract partial class XCPMasterBase
    {
        #region Session

        /// <summary>
        /// CONNECT; on success takes MAX_CTO, MAX_DTO, byte order, address granularity and block
        /// mode from the response.
        /// </summary>
        public CmdResult Connect(ConnectMode mode, out RespConnect response)
        {
            response = null;
            // UserDefined mode waits with timeout index 5, the other modes with index 0.
            var res = request(build(new CmdConnect(mode)), out byte[] data, mode == ConnectMode.UserDefined ? 5 : 0);
            if (res != CmdResult.OK)
                return res;
            // The byte order bit is read before any swapping, all other fields after.
            bool motorola = data.Length > 2 && (data[2] & (byte)CommModeBasic.BYTE_ORDER) != 0;
            // Swapping is needed when the slave's byte order differs from the host's; e.g. a
            // Motorola slave on a little-endian host is swapped, an Intel slave is not.
            mSwap = motorola == BitConverter.IsLittleEndian;
            response = read<RespConnect>(data);
            mMaxCTO = response.MaxCTO;
            mMaxDTO = response.MaxDTO;
            // Address granularity in bytes per element: 4 when the BlockSize bit is set, otherwise
            // 2 when AddressGranularity1 is set, else 1.
            mAG = (response.CommModeBasic & CommModeBasic.BlockSize) != 0 ? 4 : (response.CommModeBasic & CommModeBasic.AddressGranularity1) != 0 ? 2 : 1;
            mSlaveBlockMode = (response.CommModeBasic & CommModeBasic.SLAVE_BLOCK_MODE) != 0;
            // Master block mode stays off until GET_COMM_MODE_INFO offers it.
            mMasterBlockMode = false;
            ConnectResponse = response;
            // Called last, so listeners already see the new limits and ConnectResponse.
            setConnected(true);
            return res;
        }

        /// <summary>
        /// DISCONNECT. timeout is the wait for the response in ms: negative waits T1, 0 sends
        /// without waiting.
        /// </summary>
        public void Disconnect(int timeout)
        {
            // No DISCONNECT is sent while not connected.
            if (!Connected)
                return;
            if (timeout == 0)
                send(build(new CmdBase(CommandCode.DISCONNECT)));
            else
                request(build(new CmdBase(CommandCode.DISCONNECT)), out _);
            // The local state drops whatever the slave answers.
            setConnected(false);
        }

        /// <summary>
        /// GET_STATUS into StatusResponse.
        /// </summary>
        public CmdResult readStatus()
        {
            var res = request(build(new CmdBase(CommandCode.GET_STATUS)), out byte[] data);
            if (res == CmdResult.OK)
                StatusResponse = read<RespGetStatus>(data);
            return res;
        }

        /// <summary>
        /// GET_COMM_MODE_INFO into CommModeInfoResponse; turns master block mode on when offered.
        /// </summary>
        public CmdResult readCommModeInfo()
        {
            var res = request(build(new CmdBase(CommandCode.GET_COMM_MODE_INFO)), out byte[] data);
            if (res == CmdResult.OK)
            {
                var info = CommModeInfoResponse = read<RespGetCommModeInfo>(data);
                // Master block mode needs both the interleaved flag and MAX_BS above 1; e.g.
                // MAX_BS 8 lets downloadToMTA send 8 frames per acknowledged block.
                mMasterBlockMode = (info.CommModeOptional & CommModeOptional.MasterBlockModeInterleaved) != 0 && info.MaxBS > 1;
                // A MAX_BS of 0 is treated as 1.
                mMaxBS = Math.Max((byte)1, info.MaxBS);
                mMinST = info.MinST;
            }
            return res;
        }

        /// <summary>
        /// Unlocks resource with GET_SEED and UNLOCK, the key computed by SeedAndKeyDLL.
        /// </summary>
        public CmdResult unlock(ResourceType resource)
        {
            var res = request(build(new CmdGetSeed(SeedModeType.First, resource)), out byte[] data);
            // A response shorter than 2 bytes returns the result as is; a seed length of 0 means
            // the resource is not protected.
            if (res != CmdResult.OK || data.Length < 2)
                return res;
            int length = data[1];
            if (length == 0)
                return CmdResult.OK;
            var seed = new List<byte>(data.Skip(2).Take(length));
            // Seeds longer than one response are fetched in remainder mode; e.g. a 20-byte seed
            // with MAX_CTO 8 arrives as 6 + 6 + 6 + 2 bytes.
            while (seed.Count < length)
            {
                res = request(build(new CmdGetSeed(SeedModeType.Remainder, resource)), out data);
                if (res != CmdResult.OK)
                    return res;
                seed.AddRange(data.Skip(2).Take(data[1]));
            }
            if (SeedAndKeyDLL == null || SeedAndKeyDLL.ComputeKeyFromSeed((byte)resource, seed.ToArray(), out byte[] key) != NativeSKDLL.ResultSk.FncAck)
                return setError(CmdResult.ERR_ACCESS_LOCKED);
            int left = key.Length;
            while (left > 0)
            {
                // Each UNLOCK carries the remaining key length and up to MAX_CTO - 2 key bytes;
                // e.g. a 10-byte key with MAX_CTO 8 goes as 6 bytes (length 10), then 4 bytes
                // (length 4).
                int n = Math.Min(left, mMaxCTO - 2);
                res = request(build(new CmdUnlock((byte)left), key.Skip(key.Length - left).Take(n).ToArray()), out data);
                if (res != CmdResult.OK)
                    return res;
                left -= n;
            }
            // The last UNLOCK response holds the new protection mask, copied into StatusResponse.
            if (StatusResponse != null && data.Length > 1)
                StatusResponse.ResourceProtectionState = (ResourceType)data[1];
            return res;
        }

        protected CmdResult setError(CmdResult res)
        {
            LastErrorEnum = res;
            return res;
        }

        /// <summary>
        /// GET_ID: the identification follows in the response or is uploaded from the MTA the
        /// slave set.
        /// </summary>
        public bool getID(GetIDType type, out byte[] id)
        {
            id = null;
            if (request(build(new CmdGetID(type)), out byte[] data) != CmdResult.OK)
                return false;
            var resp = read<RespGetID>(data);
            // Length 0 means no identification: the call succeeds with id null.
            if (resp.Length == 0)
                return true;
            // In ID_TRANSFER_MODE_UPLOAD the ID is taken from the response from byte 8 on; in any
            // other mode it is uploaded from the MTA.
            if (resp.Mode == GetIDRespType.ID_TRANSFER_MODE_UPLOAD)
            {
                id = data.Skip(8).Take((int)resp.Length).ToArray();
                return true;
            }
            return uploadFromMTA((int)resp.Length, out id);
        }

        #endregion

        #region Pages

        /// <summary>
        /// GET_CAL_PAGE (ECU access, segment 0) into ActivePage.
        /// </summary>
        public CmdResult readPage()
        {
            var res = request(build(new CmdGetCALPage(0x01, 0)), out byte[] data);
            if (res == CmdResult.OK)
                ActivePage = (ECUPage)read<RespGetCALPage>(data).PageNo;
            return res;
        }

        /// <summary>
        /// SET_CAL_PAGE for ECU and XCP access on all segments.
        /// </summary>
        public override bool setPage(ECUPage page)
        {
            // No command is sent when the page is already active; ActivePage changes only after
            // the slave accepts.
            if (page == ActivePage)
                return true;
            if (request(build(new CmdSetCALPage(0x83, 0, (byte)page)), out _) != CmdResult.OK)
                return false;
            ActivePage = page;
            return true;
        }

        /// <summary>
        /// COPY_CAL_PAGE of segment 0 from page src to page dst.
        /// </summary>
        public bool copyPage2Page(ECUPage src, ECUPage dst)
        {
            return request(build(new CmdCopyCalPage(0, (byte)src, 0, (byte)dst)), out _) == CmdResult.OK;
        }

        #endregion

        #region Memory

        public override bool getChecksum(byte addressExtension, uint address, uint size, ref uint checksum)
        {
            if (!setMTA(addressExtension, address))
                return false;
            // The size is converted to elements, truncating; e.g. 101 bytes with granularity 2
            // give 50.
            if (request(build(new CmdBuildChecksum(size / (uint)mAG)), out byte[] data) != CmdResult.OK)
                return false;
            checksum = read<RespBuildChecksum>(data).Checksum;
            return true;
        }

        protected bool setMTA(byte addressExtension, uint address)
        {
            return request(build(new CmdSetMTA(addressExtension, address)), out _) == CmdResult.OK;
        }

        public override bool upload(byte addressExtension, uint address, int size, out byte[] data)
        {
            data = null;
            return setMTA(addressExtension, address) && uploadFromMTA(size, out data);
        }

        /// <summary>
        /// UPLOADs size bytes from the MTA; in slave block mode one UPLOAD brings up to 255
        /// elements in several responses.
        /// </summary>
        protected bool uploadFromMTA(int size, out byte[] data)
        {
            data = null;
            var res = new List<byte>(size);
            int pad = getPaddingSize(mAG);
            // Each response holds the PID and alignment padding before the data, rounded down to
            // whole elements; e.g. MAX_CTO 8, granularity 1 and no padding give 7 bytes per
            // UPLOAD.
            int perResponse = (mMaxCTO - 1 - pad) / mAG * mAG;
            // In slave block mode one UPLOAD may ask for 255 elements, which arrive over several
            // responses.
            int max = mSlaveBlockMode ? 255 * mAG : perResponse;
            while (res.Count < size)
            {
                int n = Math.Min(size - res.Count, max);
                // Rounded up to whole elements; e.g. 5 bytes at granularity 4 ask for 2 elements
                // (8 bytes), and the extra bytes are dropped below.
                int elements = (n + mAG - 1) / mAG;
                if (request(build(new CmdUpload(CommandCode.UPLOAD, (byte)elements)), out byte[] resp) != CmdResult.OK)
                    return false;
                int expected = elements * mAG;
                var got = new List<byte>(resp.Skip(1 + pad));
                // Further block mode responses arrive without new commands, each waited for with
                // mTimings[0].
                while (got.Count < expected)
                {
                    if (receive(out resp, mTimings[0]) != CmdResult.OK)
                        return false;
                    got.AddRange(resp.Skip(1 + pad));
                }
                res.AddRange(got.Take(Math.Min(n, size - res.Count)));
            }
            data = res.ToArray();
            return true;
        }

        public override bool download(byte addressExtension, uint address, byte[] data)
        {
            return setMTA(addressExtension, address) && downloadToMTA(data, CommandCode.DOWNLOAD, CommandCode.DOWNLOAD_NEXT, 0, mMaxCTO);
        }

        /// <summary>
        /// DOWNLOADs (or PROGRAMs) data at the MTA. In master block mode one command announces
        /// up to MAX_BS frames and the NEXT frames follow without responses.
        /// </summary>
        protected bool downloadToMTA(byte[] data, CommandCode first, CommandCode next, int timeoutIndex, int maxCTO)
        {
            // Two alignment bytes go before the data when getPaddingSize asks for more than one.
            int pad = getPaddingSize(mAG) > 1 ? 2 : 0;
            // Data bytes per frame in whole elements; e.g. MAX_CTO 8, granularity 1 and no padding
            // give 6.
            int perFrame = (maxCTO - 2 - pad) / mAG * mAG;
            int offset = 0;
            while (offset < data.Length)
            {
                int blockFrames = mMasterBlockMode ? mMaxBS : 1;
                // A block is one acknowledged exchange: one frame without master block mode,
                // otherwise up to MAX_BS frames, and at most 255 elements because the count field
                // is one byte.
                int block = Math.Min(data.Length - offset, Math.Min(perFrame * blockFrames, 255 * mAG));
                int left = block;
                var code = first;
                while (true)
                {
                    int n = Math.Min(left, perFrame);
                    var packet = new byte[n + pad];
                    Buffer.BlockCopy(data, offset, packet, pad, n);
                    // Each frame carries the elements still left in the block; e.g. 14 bytes at
                    // granularity 1 and 6 bytes per frame give counts 14, 8 and 2.
                    var cmd = build(new CmdDownload(code, (byte)((left + mAG - 1) / mAG)), packet);
                    offset += n;
                    left -= n;
                    // Only the last frame of a block waits for a response, using timeoutIndex; the
                    // earlier frames are only sent.
                    if (left == 0)
                    {
                        if (request(cmd, out _, timeoutIndex) != CmdResult.OK)
                            return false;
                        break;
                    }
                    if (!send(cmd))
                        return false;
                    if (mMinST > 0)
                        TimeBase.BlockForMicroSecs(mMinST * 100);
                    code = next;
                }
            }
            return true;
        }

        #endregion

        #region Programming

        /// <summary>
        /// Programs the CODE and DATA segments of the data file: PROGRAM_START, per segment
        /// PROGRAM_CLEAR and PROGRAM, then PROGRAM_VERIFY (with a verification value) and
        /// PROGRAM_RESET. Throws when a step fails.
        /// </summary>
        public override void PrgData(XCPPrgParams prgParams)
        {
            // PROGRAM_START waits with timeout index 2; a nonzero MAX_CTO from its response
            // replaces mMaxCTO for the PROGRAM frames.
            if (request(build(new CmdBase(CommandCode.PROGRAM_START)), out byte[] data, 2) != CmdResult.OK)
                throw new InvalidOperationException(LastErrorEnum.ToString());
            var start = read<RespProgramStart>(data);
            int maxCTO = start.MaxCTO > 0 ? start.MaxCTO : mMaxCTO;
            // Only non-empty CODE and DATA segments are programmed, in list order.
            foreach (var segment in prgParams.DataFile.SegmentList.Where(s => s.Size > 0 && (s.PrgType == MEMORYPRG_TYPE.CODE || s.PrgType == MEMORYPRG_TYPE.DATA)))
            {
                // Absolute clear mode passes the segment size as the range; any other mode passes
                // 0.
                uint range = prgParams.ClearMode == ProgramClearMode.Absolute ? (uint)segment.Size : 0;
                // SET_MTA is sent again after PROGRAM_CLEAR, before the data is programmed.
                if (!setMTA(0, segment.Address)
                    || request(build(new CmdProgramClear(prgParams.ClearMode, range)), out _, 3) != CmdResult.OK
                    || !setMTA(0, segment.Address)
                    || !downloadToMTA(segment.Data, CommandCode.PROGRAM, CommandCode.PROGRAM_NEXT, 4, maxCTO))
                    throw new InvalidOperationException(LastErrorEnum.ToString());
            }
            // An empty PROGRAM ends the sequence.
            request(build(new CmdDownload(CommandCode.PROGRAM, 0)), out _, 4);
            // PROGRAM_VERIFY is sent only in CRC verify mode.
            if (prgParams.VerifyMode == ProgramVerifyMode.ProgramVerifyCRC
                && request(build(new CmdProgramVerify(prgParams.VerifyMode, prgParams.VerificationType, prgParams.VerificationValue)), out _) != CmdResult.OK)
                throw new InvalidOperationException(LastErrorEnum.ToString());
            request(build(new CmdBase(CommandCode.PROGRAM_RESET)), out _);
            // The response to PROGRAM_RESET is not checked; the master marks itself disconnected
            // either way.
            setConnected(false);
        }

        #endregion
    }
}
