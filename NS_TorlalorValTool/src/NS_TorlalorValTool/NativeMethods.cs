/*
 * Declares three ANSI kernel32 profile-file functions through P/Invoke: one reads a single value,
 * one writes a single value, and one lists section names into an unmanaged buffer the caller
 * provides.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace NS_TorlalorValTool
{
   /// <summary>
   /// The kernel32 profile (INI file) functions MainForm calls, ANSI.
   /// </summary>
   internal static class NativeMethods
   {
      [DllImport("kernel32", CharSet = CharSet.Ansi)]
      [return: MarshalAs(UnmanagedType.Bool)]
      internal static extern bool GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault,
         StringBuilder lpReturnedString, int nSize, string lpFileName);

      [DllImport("kernel32", CharSet = CharSet.Ansi, SetLastError = true)]
      [return: MarshalAs(UnmanagedType.Bool)]
      internal static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

      /// <summary>
      /// The A entry point is named explicitly. The return value is the number of characters copied
      /// into the raw buffer, which the caller allocates and then parses.
      /// </summary>
      [DllImport("kernel32", CharSet = CharSet.Ansi, EntryPoint = "GetPrivateProfileSectionNamesA")]
      internal static extern uint GetPrivateProfileSectionNames(IntPtr lpszReturnBuffer, uint nSize, string lpFileName);
   }
}
