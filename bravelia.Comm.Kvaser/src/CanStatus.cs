using System.Runtime.InteropServices;

/// <summary>
/// Status codes from the CAN library. 0 is success and every error is negative. The number in each
/// comment is the absolute value of the code.
/// </summary>
enum CanStatus
{
    OK = 0,                            /* 0   Status OK  */
    ERR_PARAM = -1,                            /* 1   Error in parameter  */
    ERR_NOMSG = -2,                            /* 2   No messages available  */
    ERR_NOTFOUND = -3,                            /* 3   Specified device not found  */
    ERR_NOMEM = -4,                            /* 4   Out of memory  */
    ERR_NOCHANNELS = -5,                            /* 5   No channels avaiable  */
    ERR_RESERVED_3 = -6,                            /* 6 */
    ERR_TIMEOUT = -7,                            /* 7   Timeout occurred  */
    ERR_NOTINITIALIZED = -8,                            /* 8   Library not initialized. */
    ERR_NOHANDLES = -9,                            /* 9   Can't get handle */
    ERR_INVHANDLE = -10,                           /* 10  Handle is invalid */
    ERR_INIFILE = -11,                           /* 11  Error in the ini-file (16-bit only) */
    ERR_DRIVER = -12,                           /* 12  CAN driver type not supported */
    ERR_TXBUFOFL = -13,                           /* 13  Transmit buffer overflow */
    ERR_RESERVED_1 = -14,                           /* 14  */
    ERR_HARDWARE = -15,                           /* 15  Hardware error */
    ERR_DYNALOAD = -16,                           /* 16  Can't find requested DLL */
    ERR_DYNALIB = -17,                           /* 17  DLL seems to be wrong version */
    ERR_DYNAINIT = -18,                           /* 18  Error initializing DLL */
    ERR_NOT_SUPPORTED = -19,                           /* 19  Operation not supported by HW or SW */
    ERR_RESERVED_5 = -20,                           /* 20  Deprecated */
    ERR_RESERVED_6 = -21,                           /* 21  Deprecated */
    ERR_RESERVED_2 = -22,                           /* 22  Deprecated */
    ERR_DRIVERLOAD = -23,                           /* 23  Can't find/load driver */
    ERR_DRIVERFAILED = -24,                           /* 24  DeviceIOControl failed; use Win32 GetLastError to find  out  */
    ERR_NOCONFIGMGR = -25,                           /* 25  Can't find req'd config s/w (e.g. CS/SS) */
    ERR_NOCARD = -26,                           /* 26  Card not found  */
    ERR_RESERVED_7 = -27,                           /* 27  */
    ERR_REGISTRY = -28,                           /* 28  Error in the registry */
    ERR_LICENSE = -29,                           /* 29  The license is not valid. */
    ERR_INTERNAL = -30,                           /* 30  Internal error in the driver. */
    ERR_NO_ACCESS = -31,                           /* 31  Access denied */
    ERR_NOT_IMPLEMENTED = -32,                           /* 32  Requested function is not implemented. */
    ERR_DEVICE_FILE = -33,                           /* 33  The device is unavailable or missing */
    ERR_HOST_FILE = -34,                           /* 34  Can't find a file on the host/PC */
    ERR_DISK = -35,                           /* 35  A disk error occurred on the host/PC  */
    ERR_CRC = -36,                           /* 36  A CRC error has been detected when receiving data */
    ERR_CONFIG = -37,                           /* 37  A configuration error was detected */
    ERR_MEMO_FAIL = -38,                           /* 38  A MEMO operation failed */
    ERR_SCRIPT_FAIL = -39,                           /* 39  A Lua script operation failed */
    ERR_SCRIPT_WRONG_VERSION = -40,                           /* 40  The script version does not support this operation */
    canERR_SCRIPT_TXE_CONTAINER_VERSION = -41,                           /* 41  The container ver unsupported */
    canERR_SCRIPT_TXE_CONTAINER_FORMAT = -42,                           /* 42  Unsupported container format */
    canERR_BUFFER_TOO_SMALL = -43,                           /* 43 */
    canERR_IO_WRONG_PIN_TYPE = -44,                           /* 44 */
    canERR_IO_NOT_CONFIRMED = -45,                           /* 45 */
    canERR_IO_CONFIG_CHANGED = -46,                           /* 46 */
    canERR_IO_PENDING = -47,                           /* 47 */
    canERR_IO_NO_VALID_CONFIG = -48,                           /* 48 */
};
