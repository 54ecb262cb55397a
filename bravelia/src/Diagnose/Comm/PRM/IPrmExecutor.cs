/*
 * Declares what an executor offers: calls, re-entry steps, waits, messages, variables, UDS
 * diagnostic services, flash programming and raw CAN sends. Nearly every operation returns void,
 * so State and the value CALL returns are the only results this interface itself exposes.
 */
using System;

namespace bravelia.Diagnose.Comm.PRM {
    /// <summary>
    /// Extends IDisposable, so each executor instance needs disposing after use.
    /// </summary>
    public interface IPrmExecutor : IDisposable {
        ulong State { get; }
        ulong CALL(string procedure);
        void SET_RE_ENTRY(string step);
        /// <summary>
        /// The delay is given in milliseconds as an unsigned value.
        /// </summary>
        void WAIT(ulong timeInMs);
        void DISPLAY_MESSAGE(string msg, ulong par);
        void DISPLAY_ERROR_MESSAGE(ulong par);
        void DEFAULT_SCREEN_LAYOUT(ulong value);
        void EXTENDED_MESSAGE(ulong par);
        void SET_VARIABLE(ulong variable, string action);
        void GET_VARIABLE(ulong variable);
        void RUN_DLL(string file, object o, string parameter);
        /// <summary>
        /// The type is the only signed integer parameter in this interface.
        /// </summary>
        void INIT_FLASH_PROGRAMMING(ulong ecuAddress, long type, string cnf);

        void UDSB_INIT_COMMUNICATION();

        void UDSB_MSG_RET_GET_AT(ulong idx, byte _default);

        // UDS SVC 28
        void UDS_COMMUNICATION_CONTROL(ulong CONTROL_TYPE, ulong COMMUNICATION_TYPE);

        // UDS SVC 10
        void UDS_DIAGNOSTIC_SESSION_CONTROL(ulong sf);

        // UDS SVC 85
        void UDS_CONTROL_DTC_SETTING(ulong dtcOff, string msg);

        // UDS SVC 22
        void UDS_READ_DATA_BY_IDENTIFIER(string hexValue);

        // UDS SVC 2E
        void UDS_WRITE_DATA_BY_IDENTIFIER(ulong id, string hexData);

        // UDS SVC 31
        void UDS_ROUTINE_CONTROL(ulong sf, ulong routine, string dataBytes);

        /// <summary>
        /// Takes only a hex string, with no service identifier parameter, unlike the
        /// service-specific methods around it.
        /// </summary>
        void UDS_PASS_THROUGH(string hexData);

        // UDS SVC 11
        void UDS_ECU_RESET(ulong type);

        // UDS SVC 22
        void UDS_READ_DATA_BY_IDENTIFIER_GET_DATA_REC_AT(ulong idx);

        // UDS SVC 14
        void UDS_CLEAR_DTC_INFORMATION(ulong p);

        /// <summary>
        /// Takes source and destination segment indexes, a maximum block length, a checksum and a
        /// timeout in milliseconds.
        /// </summary>
        void UDSX_VERIFY_MEMORY(string file, ulong srcSegIdx, ulong dstSegIdx, ulong maxBlockLen, ulong checksum, ulong timeoutMSec);

        // UDS SVC 27
        void UDSX_SECURITY_ACCESS(ulong sf, ulong variant, string skFile);

        // UDS SVC 34
        void UDSX_PROGRAM_MEMORY(string file, ulong srcSegIdx, ulong dstSegIdx, ulong p1, string p2);

        // UDS SVC 24
        void UDSX_READ_DATA_BY_IDENTIFIER_SCALING(string msg, string unknown, string hexId, string hexIdx);

        /// <summary>
        /// Sends a frame by numeric identifier, with its data given as a string.
        /// </summary>
        void CAN_SEND_MESSAGE(ulong id, string data);
    }
}
