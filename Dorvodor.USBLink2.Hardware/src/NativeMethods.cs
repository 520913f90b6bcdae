/*
 * Unicode P/Invoke declarations for the Windows INI-file read and write functions. The manager
 * stores the selected adapter and display settings through them, and write failures leave a
 * retrievable last-error code.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Dorvodor.USBLink2.Hardware
{
	internal static class NativeMethods
	{
		[DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Unicode)]
		internal static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);

		[DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileString", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern uint WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);
	}
}
