/*
 * Declares a parameterless event delegate, Unicode P/Invoke bindings for reading and writing
 * INI-style profile entries through kernel32, and enums for registry options, registry results,
 * tab pages and target platforms.
 */
namespace Dorvodor.USBLink2.GUI
{
    using System;
    using System.Configuration.Install;
    using System.Runtime.InteropServices;
    using System.Text;

    internal delegate void ApplicationEventHandler();

    internal static class NativeMethods
    {
        /// <summary>
        /// The return value is the number of characters copied into the builder, so nSize should
        /// match the builder's capacity or the value is cut short.
        /// </summary>
        [DllImport("kernel32.dll", CharSet=CharSet.Unicode)]
        internal static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);
        /// <summary>
        /// Only this binding sets SetLastError, so after a zero return Marshal.GetLastWin32Error
        /// gives the cause.
        /// </summary>
        [DllImport("kernel32.dll", CharSet=CharSet.Unicode, SetLastError=true)]
        internal static extern uint WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);
    }

    /// <summary>
    /// Options for use with 'RegOpenKeyEx' method.
    /// </summary>
    [Flags]
    public enum RegOption
    {
        /// <summary>
        /// Being zero, NonVolatile cannot be tested with HasFlag, since HasFlag(0) is always true.
        /// </summary>
        NonVolatile = 0,
        Volatile = 1,
        CreateLink = 2,
        BackupRestore = 4,
        OpenLink = 8
    }

    /// <summary>
    /// Operation Result when accessing registry
    /// </summary>
    public enum RegResult
    {
        CreatedNewKey = 1,
        OpenedExistingKey = 2
    }

    /// <summary>
    /// USBLink2 tab pages
    /// </summary>
    public enum TabPages
    {
        Configuration,
        Firmware,
        Alerts,
        BTConfiguration,
        None
    }

		public enum TargetPlatform
		{
			x86 = 0,
			/// <summary>
			/// Takes the value 1 implicitly.
			/// </summary>
			x64
		}
}
