using System;
using System.Runtime.InteropServices;

namespace Dorvodor.USBLink2.Controls {
  /// <summary>
  /// The user32 and comctl32 functions, messages and structures that IPAddressBox and FadingForm use.
  /// </summary>
  internal static class NativeMethods {
    #region Constants
    internal const int WM_GETDLGCODE = 0x0087;
    internal const int WM_COMMAND = 0x0111;
    internal const int WM_USER = 0x0400;

    // Edit control notification codes, carried in the high word of WM_COMMAND's WParam.
    internal const short EN_SETFOCUS = 0x0100;
    internal const short EN_KILLFOCUS = 0x0200;

    // IP address control messages.
    internal const int IPM_CLEARADDRESS = WM_USER + 100;
    internal const int IPM_SETRANGE = WM_USER + 103;
    internal const int IPM_ISBLANK = WM_USER + 105;

    /// <summary>
    /// IPN_FIELDCHANGED: sent in WM_NOTIFY when the user changes a field or moves to another one.
    /// </summary>
    internal const int NmIpAddressFieldChanged = -860;
    #endregion

    #region Types
    /// <summary>
    /// Values returned for WM_GETDLGCODE.
    /// </summary>
    internal static class DialogCodes {
      internal const int DLGC_WANTARROWS = 0x0001;
      internal const int DLGC_WANTCHARS = 0x0080;
    }

    /// <summary>
    /// The control classes that InitCommonControlsEx registers.
    /// </summary>
    [Flags]
    internal enum IccClasses : int {
      ICC_INTERNET_CLASSES = 0x0800
    }

    /// <summary>
    /// Flags of SetWindowPos.
    /// </summary>
    [Flags]
    internal enum SetWindowPosFlags : uint {
      SWP_NOACTIVATE = 0x0010
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct InitCommonControlsEX {
      public int Size;
      public IccClasses Icc;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NmHdr {
      public IntPtr HwndFrom;
      public IntPtr IdFrom;
      public int Code;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NmIPAddress {
      public NmHdr Hdr;
      public int Field;
      public int Value;
    }
    #endregion

    #region Functions
    [DllImport("comctl32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    internal static extern bool InitCommonControlsEx(ref InitCommonControlsEX init);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    internal static extern bool IsWindowEnabled(IntPtr hWnd);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    internal static extern bool EnableWindow(IntPtr hWnd, [MarshalAs(UnmanagedType.Bool)] bool enable);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    internal static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    internal static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, SetWindowPosFlags uFlags);
    #endregion
  }
}
