using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace NS_RP1210API
{
    /// <summary>
    /// A vendor DLL loaded by name through kernel32; the handle is freed when disposed.
    /// </summary>
    public class ExplicitlyLoadedDLL : SafeHandleZeroOrMinusOneIsInvalid
    {
        [DllImport("kernel32", CharSet = CharSet.Ansi, SetLastError = true)]
        static extern IntPtr LoadLibrary(string strDLLName);

        [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = true)]
        static extern IntPtr GetProcAddress(IntPtr hModule, string strProcName);

        [DllImport("kernel32")]
        static extern bool FreeLibrary(IntPtr hModule);

        public ExplicitlyLoadedDLL(string strDLLName) : base(true)
        {
            SetHandle(LoadLibrary(strDLLName));
        }

        /// <summary>
        /// The address of an exported function, IntPtr.Zero when the DLL lacks it.
        /// </summary>
        public IntPtr GetProcAddress(string strFunction)
        {
            if (IsInvalid || IsClosed)
            {
                return IntPtr.Zero;
            }
            return GetProcAddress(handle, strFunction);
        }

        protected override bool ReleaseHandle()
        {
            return FreeLibrary(handle);
        }
    }

    public static class IntPtrExtensions
    {
        /// <summary>
        /// The address iBytes past this one.
        /// </summary>
        public static IntPtr Increment(this IntPtr ptr, int iBytes)
        {
            return new IntPtr(ptr.ToInt64() + iBytes);
        }
    }
}
