using System;
using System.Runtime.InteropServices;

namespace bravelia.Helpers
{
    /// <summary>
    /// Loads a native library by name and binds its exports to delegates. On Windows this goes
    /// through LoadLibrary/GetProcAddress, elsewhere through the platform's dlopen/dlsym, where a
    /// name without a path or extension is also tried as lib&lt;name&gt;.so.
    /// </summary>
    public abstract class DLLWrapper : IDisposable
    {
        private static readonly bool isWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// Handle of the loaded library; zero after Dispose.
        /// </summary>
        protected IntPtr mHandle;

        /// <summary>
        /// Throws a DllNotFoundException when the library cannot be loaded.
        /// </summary>
        protected DLLWrapper(string dll)
        {
            mHandle = isWindows ? LoadLibrary(dll) : dlopen(dll, RTLD_NOW);
            if (mHandle == IntPtr.Zero && !isWindows && dll.IndexOfAny(new[] { '/', '.' }) < 0)
                mHandle = dlopen("lib" + dll + ".so", RTLD_NOW);
            if (mHandle == IntPtr.Zero)
                throw new DllNotFoundException(dll);
        }

        /// <summary>
        /// Returns null when the library does not export the given name.
        /// </summary>
        protected T createDelegate<T>(string name) where T : class
        {
            if (mHandle == IntPtr.Zero)
                return null;
            IntPtr address = isWindows ? GetProcAddress(mHandle, name) : dlsym(mHandle, name);
            return address == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer(address, typeof(T)) as T;
        }

        public virtual void Dispose()
        {
            if (mHandle == IntPtr.Zero)
                return;
            if (isWindows)
                FreeLibrary(mHandle);
            else
                dlclose(mHandle);
            mHandle = IntPtr.Zero;
        }

        private const int RTLD_NOW = 2;

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string fileName);

        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr module, string name);

        [DllImport("kernel32")]
        private static extern bool FreeLibrary(IntPtr module);

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string fileName, int flags);

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlsym(IntPtr handle, string name);

        [DllImport("libdl.so.2")]
        private static extern int dlclose(IntPtr handle);
    }
}
