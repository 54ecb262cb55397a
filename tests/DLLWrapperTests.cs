using System;
using System.Runtime.InteropServices;
using bravelia.Helpers;
using Xunit;

namespace Tests
{
    public class DLLWrapperTests
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr VersionCallback();

        private sealed class ZLib : DLLWrapper
        {
            internal readonly VersionCallback Version;
            internal readonly VersionCallback Missing;

            internal ZLib(string dll) : base(dll)
            {
                Version = createDelegate<VersionCallback>("zlibVersion");
                Missing = createDelegate<VersionCallback>("noSuchExport");
            }
        }

        /// <summary>
        /// The drivers load their vendor's library through DLLWrapper: an export is bound to a
        /// delegate, a missing export gives null, a missing library an exception the caller catches.
        /// </summary>
        [Fact]
        public void NativeLibraryIsBoundThroughThePlatformLoader()
        {
            using (var zlib = new ZLib("libz.so.1"))
            {
                Assert.StartsWith("1.", Marshal.PtrToStringAnsi(zlib.Version()));
                Assert.Null(zlib.Missing);
            }
            Assert.Throws<DllNotFoundException>(() => new ZLib("noSuchDriver"));
        }
    }
}
