namespace Dorvodor.USBLink2.GUI
{
    using System;

    /// <summary>
    /// Registry key access rights (the Windows REGSAM mask) for use with 'RegOpenKeyEx' and 'RegCreateKeyEx'.
    /// </summary>
    [Flags]
    public enum RegSAM
    {
        QueryValue = 0x0001,
        SetValue = 0x0002,
        CreateSubKey = 0x0004,
        EnumerateSubKeys = 0x0008,
        Notify = 0x0010,
        CreateLink = 0x0020,
        /// <summary>
        /// Opens the 64-bit view of the registry from a 32-bit process.
        /// </summary>
        WOW64_64Key = 0x0100,
        /// <summary>
        /// Opens the 32-bit view of the registry from a 64-bit process.
        /// </summary>
        WOW64_32Key = 0x0200,
        WOW64_Res = 0x0300,
        Read = 0x00020019,
        Write = 0x00020006,
        Execute = 0x00020019,
        AllAccess = 0x000F003F
    }
}
