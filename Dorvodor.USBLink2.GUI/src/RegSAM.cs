namespace Dorvodor.USBLink2.GUI
{
    using System;

    /// <summary>
    /// Registry key access rights (the Windows REGSAM mask) for use with 'RegOpenKeyEx' and 'RegCreateKeyEx'.
    /// </summary>
    [Flags]
    public enum RegSAM
    {
    }
}
