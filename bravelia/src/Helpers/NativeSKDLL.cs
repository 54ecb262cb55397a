/*
 * Loads a native seed-and-key DLL and exposes its key computations for XCP, UDS and CCP. The
 * constructor looks up each known export once and keeps a delegate for every export it finds. It
 * records in Type which protocol families are usable. GetAvailablePrivileges and the
 * ComputeKeyFromSeed overloads then call only those delegates, turning missing exports or native
 * exceptions into error results. When the DLL has no UDS export, the UDS overload falls back to
 * the CCP path.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace bravelia.Helpers
{
    /// <summary>
    /// Bit flags, so one DLL can report several families; for example XCP and UDS together give 6.
    /// </summary>
    [Flags]
    public enum SKType
    {
        Unknown = 0,
        CCP = 1,
        XCP = 2,
        UDS = 4,
    }

    /// <summary>
    /// Native wrapper to Seed and Key library
    /// </summary>
    public sealed class NativeSKDLL : DLLWrapper
    {
        #region Declare Delegate Functions

        /// <summary>
        /// Declared Cdecl, so the native export must use that calling convention.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate ResultSk DelGetAvailablePrivileges(ref byte privileges);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate ResultSk DelComputeKeyFromSeedEx(byte privilege, byte seedLength, byte[] seed, ref byte keyLength, IntPtr key);

        #endregion // Declare sDelegate Functions

        #region Enumerations

        /// <summary>
        /// ComputeKeyFromSeed return values
        /// </summary>
        public enum ResultSk
        {
            /// <summary>
            /// Values run 0 to 4 in order; only FncAck leads to a key being copied out.
            /// </summary>
            FncAck = 0, // Returned key is vaild.
            ErrPrivilegeNotAvailable, // The privilege in question can not be unlocked in the actual system state.
            ErrInvalidSeedLength, // The seed has an unexpected length.
            ErrUnsufficientKeyLength, // The size of the given key buffer is to small.
            ErrGlobal, // Global error.
        };

        /// <summary>
        /// Codes returned by the UDS export; only Ok leads to a key being copied out.
        /// </summary>
        public enum VKeyGenResultEx
        {
            Ok = 0,
            BufferToSmall = 1,
            SecurityLevelInvalid = 2,
            VariantInvalid = 3,
            UnspecifiedError = 4
        } 

        #endregion // Enumerations

        #region Private Members

        /// <summary>
        /// Alternative export names for the string-based CCP call, tried in this order; the first
        /// that resolves is kept.
        /// </summary>
        private static readonly string[] ccpEntryPoints = { "?ccpComputeKeyFromSeed@@YAIPAI@Z", "ccpComputeKeyFromSeed", "_ccpComputeKeyFromSeed@4" };
        /// <summary>
        /// Each delegate stays null when its export is not found, and every method tests for null
        /// before calling it.
        /// </summary>
        private DelGetAvailablePrivileges getAvailablePrivileges;
        private DelComputeKeyFromSeedEx computeKeyFromSeedEx;
        private DelCcpComputeKeyFromSeed ccpComputeKeyFromSeed;
        private DelCcpComputeKeyFromSeedString ccpComputeKeyFromSeedString;
        private DelComputeKeyFromSeedExVector computeKeyFromSeedExVector;

        #endregion

        #region Public Members

        /// <summary>
        /// Assigned only in the constructor; stays Unknown when the DLL failed to load or exports
        /// none of the known functions.
        /// </summary>
        public readonly SKType Type;

        #endregion

        #region Constructor & Init

        /// <summary>
        /// Runs once, before the type is first used.
        /// </summary>
        static NativeSKDLL()
        {
            Extensions._(typeof(NativeSKDLL));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NativeSKDLL"/> class.
        /// </summary>
        /// <param name="pathToDLL">Filename to DLL including path</param>
        public NativeSKDLL(string pathToDLL) : base(pathToDLL)
        {
            // Check if the DLL was loaded
            if (mHandle == IntPtr.Zero)
                return;

            // XCP needs both exports; with only one of them Type gets no XCP bit.
            getAvailablePrivileges = this.createDelegate<DelGetAvailablePrivileges>("ccpGetAvailablePrivileges");
            computeKeyFromSeedEx = this.createDelegate<DelComputeKeyFromSeedEx>("ccpComputeKeyFromSeedEx");
            if (getAvailablePrivileges != null && computeKeyFromSeedEx != null)
                Type |= SKType.XCP;

            // CCP byte-array variant, looked up under one fixed export name.
            ccpComputeKeyFromSeed = this.createDelegate<DelCcpComputeKeyFromSeed>("?ccpComputeKeyFromSeed@@YAEPAEGPAEGPAG@Z");

            foreach (string entryPoint in ccpEntryPoints)
            {
                ccpComputeKeyFromSeedString = this.createDelegate<DelCcpComputeKeyFromSeedString>(entryPoint);

                if (ccpComputeKeyFromSeedString != null)
                    break;
            }

            // Either CCP variant is enough for the CCP bit.
            if (ccpComputeKeyFromSeed != null || ccpComputeKeyFromSeedString != null)
                Type |= SKType.CCP;

            // The UDS bit depends on this single export.
            computeKeyFromSeedExVector = this.createDelegate<DelComputeKeyFromSeedExVector>("ComputeKeyFromSeedExVector");
            if (computeKeyFromSeedExVector != null)
                Type |= SKType.UDS;
        }
        #endregion

        #region XCP methods

        /// <summary>
        /// Returns ErrGlobal when the export is missing or the native call throws; otherwise
        /// returns the DLL's own result, with privileges written through the ref.
        /// </summary>
        public ResultSk GetAvailablePrivileges(ref byte privileges)
        {
            if (getAvailablePrivileges == null)
                return ResultSk.ErrGlobal;

            try
            {
                return getAvailablePrivileges(ref privileges);
            }
            catch
            {
                return ResultSk.ErrGlobal;
            }
        }

        /// <summary>
        /// XCP overload. The seed length goes to native code as a byte, so null seeds and seeds
        /// over 255 bytes are rejected with ErrGlobal before any call.
        /// </summary>
        public ResultSk ComputeKeyFromSeed(byte privilege, byte[] seed, out byte[] resultingKey)
        {
            resultingKey = null;
            if (computeKeyFromSeedEx == null)
                return ResultSk.ErrGlobal;

            // Check seed length - it needs to fit between 0 and 255 bytes
            if (seed == null || seed.Length > 255)
                return ResultSk.ErrGlobal;

            IntPtr keyBuffer = IntPtr.Zero;

            try
            {
                // keyLength goes in as the buffer capacity and comes back as the length the DLL
                // wrote; a 4-byte key leaves keyLength at 4 and resultingKey 4 bytes long.
                byte keyLength = 255;
                keyBuffer = Marshal.AllocHGlobal(keyLength);

                ResultSk result = computeKeyFromSeedEx(privilege, (byte)seed.Length, seed, ref keyLength, keyBuffer);
                // On any other result resultingKey stays null.
                if (result == ResultSk.FncAck)
                {
                    resultingKey = new byte[keyLength];
                    Marshal.Copy(keyBuffer, resultingKey, 0, keyLength);
                }

                return result;
            }
            catch
            {
                return ResultSk.ErrGlobal;
            }
            finally
            {
                // The unmanaged buffer is freed on every exit path, including exceptions.
                if (keyBuffer != IntPtr.Zero)
                    Marshal.FreeHGlobal(keyBuffer);
            }
        }

        #endregion // XCP methods

        #region UDS methods

        /// <summary>
        /// UDS overload. With the UDS bit set it calls the vector export with a 255-byte key
        /// buffer. Without that bit it delegates to the CCP overload, mapping true to Ok and false
        /// to UnspecifiedError, so a DLL that failed to load ends with UnspecifiedError.
        /// </summary>
        public VKeyGenResultEx ComputeKeyFromSeed(uint securityLevel, byte[] variant, byte[] seed, out byte[] resultingKey)
        {
            resultingKey = null;

            if ((Type & SKType.UDS) > 0)
            {
                uint keySize = 255;
                byte[] key = new byte[keySize];

                uint actualKeySize;
                VKeyGenResultEx returnCode = computeKeyFromSeedExVector(seed, (uint)seed.Length, securityLevel, variant, key, keySize, out actualKeySize);

                // The key is copied only for Ok with a reported size from 1 to 255; otherwise
                // returnCode is still returned and resultingKey stays null.
                if (returnCode == VKeyGenResultEx.Ok && actualKeySize > 0 && actualKeySize <= keySize)
                {
                    resultingKey = new byte[actualKeySize];
                    Buffer.BlockCopy(key, 0, resultingKey, 0, (int)actualKeySize);
                }

                return returnCode;
            }
            else
            {
                //wrapper for CANape's CCP version
                if (ComputeKeyFromSeed(seed, out resultingKey))
                    return VKeyGenResultEx.Ok;
            }
            return VKeyGenResultEx.UnspecifiedError;
        }
        #endregion // UDS methods

        #region CCP methods

        /// <summary>
        /// Declared Cdecl like the XCP delegates, so the native functions must use that convention.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool DelCcpComputeKeyFromSeed(byte[] seed, ushort seedLength, byte[] key, ushort keyBufferLength, ref ushort keyLength);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate VKeyGenResultEx DelComputeKeyFromSeedExVector(byte[] seed, uint seedLength, uint securityLevel, byte[] variant, byte[] key, uint keyBufferSize, out uint keySize);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate uint DelCcpComputeKeyFromSeedString(string seedText, ref uint key);

        /// <summary>
        /// CCP overload. It returns false when the CCP bit is missing, and it prefers the
        /// string-based export when both CCP variants exist.
        /// </summary>
        public bool ComputeKeyFromSeed(byte[] seed, out byte[] resultingKey)
        {
            resultingKey = null;

            if ((Type & SKType.CCP) == 0)
                return false;

            if (ccpComputeKeyFromSeedString != null)
            {
                // Build the string for the function call trick.
                var functionCallString = new StringBuilder("1111 ");
                // Each seed byte is appended in decimal followed by a space; the seed {0x12, 0xAB}
                // yields "1111 18 171" once the trailing space is removed.
                foreach (var value in seed)
                    functionCallString.Append(string.Format("{0} ", value));
                // Drops the last character of the string, the trailing space; with an empty seed
                // this removes the space after the prefix.
                functionCallString.Remove(functionCallString.Length - 1, 1);

                // Make the unsigned int to host the key...
                uint resultingKey32 = 0;

                // Call the DLL...
                this.ccpComputeKeyFromSeedString(functionCallString.ToString(), ref resultingKey32);

                // Copy to output byte array.
                resultingKey = BitConverter.GetBytes(resultingKey32);

                // Success is reported once the call returns. The key is the four bytes of
                // resultingKey32 in the machine's byte order, least significant first on
                // little-endian hosts.
                return true;
            }
            else if (ccpComputeKeyFromSeed != null)
            {
                // The key buffer is sized to the seed, so no key longer than the seed can come
                // back; a 4-byte seed allows at most 4 key bytes.
                ushort len = 0;
                byte[] buf = new byte[seed.Length];
                bool result = ccpComputeKeyFromSeed(seed, (ushort)seed.Length, buf, (ushort)buf.Length, ref len);
                if (result && len > 0 && len <= buf.Length)
                {
                    resultingKey = new byte[len];
                    Buffer.BlockCopy(buf, 0, resultingKey, 0, len);
                }
                // The native result is returned as is, even when len was 0 or too large and
                // nothing was copied.
                return result;
            }

            // Not reached when Type has the CCP bit, since that bit is set only when one of the
            // two CCP delegates exists.
            return false;
        }
        #endregion
    }
}
