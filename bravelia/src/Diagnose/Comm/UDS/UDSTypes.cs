using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace bravelia.Diagnose.Comm.UDS
{
    /// <summary>
    /// UDS service identifiers (ISO 14229-1); a positive response carries SID | 0x40.
    /// </summary>
    public enum SID : byte
    {
        DiagnosticSessionControl = 0x10,
        ECUReset = 0x11,
        ClearDiagnosticsInfo = 0x14,
        ReadDTCInfo = 0x19,
        ReadDataByIdent = 0x22,
        ReadMemoryByAddress = 0x23,
        SecurityAccess = 0x27,
        CommControl = 0x28,
        WriteDataByIdent = 0x2E,
        RoutineCtrl = 0x31,
        RequestDownload = 0x34,
        RequestUpload = 0x35,
        TransferData = 0x36,
        RequestTransferExit = 0x37,
        WriteMemoryByAddress = 0x3D,
        TesterPresent = 0x3E,
        NegativeResponse = 0x7F,
        ControlDTCSetting = 0x85,
    }

    /// <summary>
    /// Sub-function of ECUReset (0x11).
    /// </summary>
    public enum ResetType : byte
    {
        [Description("Hard reset")]
        HardReset = 1,
        [Description("Key off/on reset")]
        KeyOffOnReset = 2,
        [Description("Soft reset")]
        SoftReset = 3,
        [Description("Enable rapid power shutdown")]
        EnableRapidPowerShutDown = 4,
        [Description("Disable rapid power shutdown")]
        DisableRapidPowerShutDown = 5,
    }

    /// <summary>
    /// Sub-function of DiagnosticSessionControl (0x10).
    /// </summary>
    public enum DiagnosticSessionType : byte
    {
        DiagnosticDefaultSession = 1,
        ProgrammingSession = 2,
        ExtendedDiagnosticSession = 3,
        SafetySystemDiagnosticSession = 4,
    }

    /// <summary>
    /// Sub-function (report type) of ReadDTCInformation (0x19).
    /// </summary>
    public enum ReportDTCType : byte
    {
        reportNumberOfDTCByStatusMask = 0x01,
        reportDTCByStatusMask = 0x02,
        reportSupportedDTC = 0x0A,
    }

    /// <summary>
    /// The DTC status bits; all asks for every status.
    /// </summary>
    [Flags]
    public enum DTCStatusMaskType : byte
    {
        /// <summary>
        /// No mask: the report type (reportSupportedDTC) takes none.
        /// </summary>
        supportedStatusBits = 0x00,
        testFailed = 0x01,
        testFailedThisOperationCycle = 0x02,
        pendingDTC = 0x04,
        confirmedDTC = 0x08,
        testNotCompletedSinceLastClear = 0x10,
        testFailedSinceLastClear = 0x20,
        testNotCompletedThisOperationCycle = 0x40,
        warningIndicatorRequested = 0x80,
        all = 0xFF,
    }

    /// <summary>
    /// Sub-function of ControlDTCSetting (0x85).
    /// </summary>
    public enum DTCSettingType : byte
    {
        On = 1,
        Off = 2,
    }

    /// <summary>
    /// Sub-function of CommunicationControl (0x28).
    /// </summary>
    public enum CommunicationControlType : byte
    {
        EnableRxAndTx = 0,
        EnableRxAndDisableTx = 1,
        DisableRxAndEnableTx = 2,
        DisableRxAndTx = 3,
    }

    /// <summary>
    /// Sub-function of RoutineControl (0x31).
    /// </summary>
    public enum RoutineControlType : byte
    {
        Start = 1,
        Stop = 2,
        RequestResults = 3,
    }

    /// <summary>
    /// Negative response codes (ISO 14229-1 annex A); PositiveResponse (0) is no negative response.
    /// </summary>
    public enum NegRespCode : byte
    {
        PositiveResponse = 0x00,
        GeneralReject = 0x10,
        ServiceNotSupported = 0x11,
        SubFunctionNotSupported = 0x12,
        IncorrectMessageLengthOrInvalidFormat = 0x13,
        ResponseTooLong = 0x14,
        BusyRepeatRequest = 0x21,
        ConditionsNotCorrect = 0x22,
        RequestSequenceError = 0x24,
        NoResponseFromSubnetComponent = 0x25,
        FailurePreventsExecutionOfRequestedAction = 0x26,
        RequestOutOfRange = 0x31,
        SecurityAccessDenied = 0x33,
        InvalidKey = 0x35,
        ExceededNumberOfAttempts = 0x36,
        RequiredTimeDelayNotExpired = 0x37,
        UploadDownloadNotAccepted = 0x70,
        TransferDataSuspended = 0x71,
        GeneralProgrammingFailure = 0x72,
        WrongBlockSequenceCounter = 0x73,
        /// <summary>
        /// Response pending: the final answer follows within P2*.
        /// </summary>
        RequestCorrectlyReceived = 0x78,
        SubFunctionNotSupportedInActiveSession = 0x7E,
        ServiceNotSupportedInActiveSession = 0x7F,
    }

    /// <summary>
    /// A response; ErrorCode is the negative response code, 0 for a positive one.
    /// </summary>
    public class RespBase
    {
        public SID Service;
        public byte ErrorCode;
        /// <summary>
        /// The positive response's bytes after the SID.
        /// </summary>
        public byte[] Data = new byte[0];
    }

    /// <summary>
    /// A response to a service with a sub-function.
    /// </summary>
    public class RespSFBase : RespBase
    {
        public byte SubFunction;
    }

    public sealed class RespSession : RespSFBase
    {
        /// <summary>
        /// The server's P2 (ms) and P2* (ms) from the session parameter record.
        /// </summary>
        public uint P2Server, P2StarServer;
    }

    public sealed class RespReset : RespSFBase
    {
        public byte PowerDownTime;
    }

    public sealed class RespSecurityAccess : RespSFBase
    {
        public byte[] SecuritySeed = new byte[0];
    }

    public sealed class DTCAndStatusRecord
    {
        /// <summary>
        /// The three DTC bytes, high byte first.
        /// </summary>
        public uint DTC;
        public DTCStatusMaskType StatusOfDTC;
    }

    public sealed class RespDTCRecords : RespSFBase
    {
        public DTCStatusMaskType DTCStatusAvailabilityMask;
        /// <summary>
        /// The count of reportNumberOfDTCByStatusMask.
        /// </summary>
        public int DTCCount;
        public List<DTCAndStatusRecord> DTCs = new List<DTCAndStatusRecord>();
    }
}
