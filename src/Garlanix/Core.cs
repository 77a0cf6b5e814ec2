using System;
using System.Runtime.InteropServices;

namespace Garlanix
{
    public static class Core
    {
        // "kernel32" rather than "kernel32.dll": Windows adds the extension, and elsewhere the
        // name then reaches a stand-in (see README).
        [DllImport("kernel32", SetLastError = true)]
        private static extern IntPtr LoadLibrary(string fileName);

        [DllImport("kernel32", SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr module, string procName);

        /// <summary>
        /// Loads the library, finds the export and returns it as a delegate of type T. Throws,
        /// naming the library or the export, when either is not found.
        /// </summary>
        public static T GetDLLFunction<T>(string dll, string function)
        {
            IntPtr module = LoadLibrary(dll);
            if (module == IntPtr.Zero)
            {
                throw new DllNotFoundException("Could not load " + dll);
            }
            IntPtr address = GetProcAddress(module, function);
            if (address == IntPtr.Zero)
            {
                throw new EntryPointNotFoundException("Could not find " + function + " in " + dll);
            }
            return Marshal.GetDelegateForFunctionPointer<T>(address);
        }
    }
}
