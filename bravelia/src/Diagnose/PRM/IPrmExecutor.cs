using System;

namespace bravelia.Diagnose.PRM
{
    /// <summary>
    /// Names mirror the script commands in upper case so scripts map directly onto these methods.
    /// </summary>
    public interface IPrmExecutor: IDisposable
    {
        #region Common functions and properties

        /// <summary>
        /// Gets or sets the state
        /// </summary>
        ulong State { get; set; }

        #endregion // Common functions and properties

        /// <summary>
        /// Sends a CAN message with given ID and data
        /// </summary>
        /// <param name="id"></param>
        /// <param name="data"></param>
        void CAN_SEND_MESSAGE(ulong id, string data);

        /// <summary>
        /// Calls a procedure via it's label and returns the procedure's return code
        /// </summary>
        /// <param name="procedure"></param>
        /// <returns></returns>
        ulong CALL(string procedure);

        /// <summary>
        /// SET_RE_ENTRY
        /// </summary>
        /// <param name="step"></param>
        void SET_RE_ENTRY(string step);

        /// <summary>
        /// Pauses execution for n milliseconds
        /// </summary>
        /// <param name="timeInMs"></param>
        void WAIT(ulong timeInMs);

        /// <summary>
        /// Display message
        /// </summary>
        /// <param name="msg">Message</param>
        void DISPLAY_MESSAGE(string msg, ulong par);

        /// <summary>
        /// Displays the given message ID from the message database in an error pop-up window with the Next/Retry buttons
        /// </summary>
        /// <param name="par"></param>
        void DISPLAY_ERROR_MESSAGE(ulong par);

        /// <summary>
        /// Resets the standard screen layout. This value is available through the system variable #_SCRLAY_STANDARD
        /// </summary>
        /// <param name="value"></param>
        void DEFAULT_SCREEN_LAYOUT(ulong value);

        /// <summary>
        /// The meaning of par depends on the script command set.
        /// </summary>
        void EXTENDED_MESSAGE(ulong par);

        /// <summary>
        /// variable and action are numeric script codes.
        /// </summary>
        void SET_VARIABLE(ulong variable, ulong action);

        void GET_VARIABLE(ulong variable);

        /// <summary>
        /// The function can be used to call exported Dll functions.
        /// </summary>
        /// <param name="file">name of the Dll</param>
        /// <param name="args">arguments for the function</param>
        void RUN_DLL(string @file, params object[] args);

        /// <summary>
        /// Checks the measurement tool's configuration before programming starts.
        /// </summary>
        void CHECK_INCA_CONFIGURATION();

        /// <summary>
        /// ecuAddress selects the control unit; cnf is a configuration string.
        /// </summary>
        void INIT_FLASH_PROGRAMMING(ulong ecuAddress, long type, string cnf);

        #region UDSb specific

        /// <summary>
        /// Initializes the UDS communication.
        /// </summary>
        void UDSB_INIT_COMMUNICATION();

        /// <summary>
        ///  Returns an "answer template byte" from a configured XML file.
        /// </summary>
        void UDSB_MSG_RET_GET_AT(ulong idx, byte _default);
        #endregion // UDSb specific

        #region UDSx

        /// <summary>
        /// Enable/disable communication and message transmission by Test Equipment.  
        /// </summary>
        void UDS_COMMUNICATION_CONTROL(ulong CONTROL_TYPE, ulong COMMUNICATION_TYPE);

        /// <summary>
        /// Described in ISO14230-1 S7.3/ISO14229-1 S9.3
        /// </summary>
        /// <param name="sf"></param>
        void UDS_DIAGNOSTIC_SESSION_CONTROL(ulong sf);

        /// <summary>
        ///Controls DTC being stored in ECU and sets.
        /// </summary>
        /// <param name="dtcOff">Value 0x00 – *ON. Value 0x02 – *OFF</param>
        /// <param name="msg"></param>
        /// <remarks>DTC = Diagnostic Trouble Code</remarks>
        void UDS_CONTROL_DTC_SETTING(ulong dtcOff, string msg);

        /// <summary>
        /// The identifier is passed as hex text.
        /// </summary>
        void UDS_READ_DATA_BY_IDENTIFIER(string hexValue);

        /// <summary>
        /// Writes specified data for the specified data identifier.
        /// </summary>
        /// <param name="id">a numeric for identifier ID (e.g. 0x9ff1)</param>
        /// <param name="hexData">a character string containing the values in hex (e.g. “9F BA”)</param>
        void UDS_WRITE_DATA_BY_IDENTIFIER(ulong id, string hexData);

        /// <summary>
        /// sf is the sub-function and routine is the routine identifier; dataBytes is hex text.
        /// </summary>
        void UDS_ROUTINE_CONTROL(ulong sf, ulong routine, string dataBytes);

        /// <summary>
        /// Sends raw hex bytes as they are.
        /// </summary>
        void UDS_PASS_THROUGH(string hexData);

        /// <summary>
        /// type is the reset sub-function value.
        /// </summary>
        void UDS_ECU_RESET(ulong type);

        /// <summary>
        /// Returns a requested data set from a structured 	record of requested positive response.
        /// </summary>
        /// <param name="idx">Index of data set</param>
        void UDS_READ_DATA_BY_IDENTIFIER_GET_DATA_REC_AT(ulong idx);

        /// <summary>
        /// p selects which trouble codes to clear.
        /// </summary>
        void UDS_CLEAR_DTC_INFORMATION(ulong p);

        /// <summary>
        /// The segment indices select the source file segment and the target memory segment;
        /// timeoutMSec is in milliseconds.
        /// </summary>
        void UDSX_VERIFY_MEMORY(string @file, ulong srcSegIdx, ulong dstSegIdx, ulong maxBlockLen, ulong checksum, ulong timeoutMSec);

        /// <summary>
        /// skFile names the seed-and-key library used for the unlock.
        /// </summary>
        void UDSX_SECURITY_ACCESS(ulong sf, ulong variant, string skFile);

        /// <summary>
        /// Programs a file segment into a memory segment; p1 and p2 pass through to the executor.
        /// </summary>
        void UDSX_PROGRAM_MEMORY(string @file, ulong srcSegIdx, ulong dstSegIdx, ulong p1, string p2);

        void UDSX_READ_DATA_BY_IDENTIFIER_SCALING(string msg, string unknown, string hexId, string hexIdx);
        #endregion // UDSx

        #region CCPb 

        /// <summary>
        /// A nonzero permanent ends the session; zero disconnects temporarily.
        /// </summary>
        void CCP_DISCONNECT(ulong permanent);

        /// <summary>
        /// The timeout applies to the given CCP command code.
        /// </summary>
        void CCPB_STORE_CCP_CMD_TIMEOUT(ulong cmd, ulong timeout);

        /// <summary>
        /// Sets the command and response CAN IDs together with the station address.
        /// </summary>
        void CCPB_SET_CANIDS(ulong cmdId, ulong rspId, ulong stationAddr);

        #endregion // CCPb

        #region CCPx

        /// <summary>
        /// CCP Connect (DAQ Support): Starts the communication with the ECU, speed setting and further features.
        /// </summary>
        void CCPX_START_ECU_COMMUNICATION();

        /// <summary>
        /// Executes a CCP_DIAG_SERVICE.
        /// </summary>
        /// <param name="diag">Service specifier</param>
        /// <param name="p">Diagnostic information. CAUTION: Depends on specified service!</param>
        void CCPX_DIAG_SERVICE(ulong diag, params ulong[] p);

        /// <summary>
        /// Executes an CCP_ACTION_SERVICE.
        /// </summary>
        /// <param name="action">Service specifier.</param>
        /// <param name="p">Action information. CAUTION: Depends on specified service!</param>
        void CCPX_ACTION_SERVICE(ulong action, params ulong[] p);

        /// <summary>
        /// step identifies the programming stage shown for binFile.
        /// </summary>
        void SHOW_PROGRAMMING_INFO(ulong step, string binFile, ulong p2);

        /// <summary>
        /// timeout bounds how long the erase may take.
        /// </summary>
        void CCPX_ERASE_MEMORY(ulong segIdx, ulong timeout);
        /// <summary>
        /// Writes a data file segment into an ECU segment after it has been erased.
        /// </summary>
        void CCPX_PROGRAM_MEMORY(string dataFile, ulong srcSegIdx, ulong dstSegIdx, ulong ccpProgramZero, ulong timeout);
        #endregion // CCPx
    }
}
