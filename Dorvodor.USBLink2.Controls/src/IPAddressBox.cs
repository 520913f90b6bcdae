using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace Dorvodor.USBLink2.Controls {
  /// <summary>
  /// Represents a Windows TCP/IP control on a form.
  /// </summary>
  public partial class IPAddressBox : TextBox {
    #region Fields
    private bool initialized;
    /// <summary>
    /// Holds the last known value of each of the four fields, indexed 0 to 3. FieldChanged fires
    /// only when a notification differs from this.
    /// </summary>
    private int[] fields = new int[4];
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="IPAddressBox"/> class.
    /// </summary>
    public IPAddressBox() {
      InitializeComponent();
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets the required creation parameters when the control handle is created.
    /// </summary>
    protected override CreateParams CreateParams {
      [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
      get {
        // If initialization fails, the flag stays false and the call is retried next time. Until
        // it succeeds, the box behaves as a plain TextBox.
        if (!this.initialized) {
          NativeMethods.InitCommonControlsEX init = new NativeMethods.InitCommonControlsEX();
          init.Icc = NativeMethods.IccClasses.ICC_INTERNET_CLASSES;
          init.Size = Marshal.SizeOf(typeof(NativeMethods.InitCommonControlsEX));
          this.initialized = NativeMethods.InitCommonControlsEx(ref init);
        }

        if (this.initialized) {
          CreateParams p = base.CreateParams;
          // This replaces the edit class with the native address control. Every IPM_ message below
          // depends on that.
          p.ClassName = "SysIPAddress32";
          p.Height = 0x17;
          p.ClassStyle = 0x400b;
          p.Style = 0x50010080;
          p.ExStyle = 0x204;
          if ((this.RightToLeft == RightToLeft.No) || ((this.RightToLeft == RightToLeft.Inherit) && (this.Parent.RightToLeft == RightToLeft.No))) {
            p.ExStyle |= 0;
          }
          else {
            p.ExStyle |= 0x7000;
          }
          return p;
        }

        return base.CreateParams;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the control can respond to user interaction.
    /// </summary>
    public new bool Enabled {
      // Declared new, so calls made through a Control or TextBox reference reach base.Enabled and
      // skip the native call.
      get { return NativeMethods.IsWindowEnabled(this.Handle); }
      set {
        NativeMethods.EnableWindow(this.Handle, value);
        base.Enabled = value;
      }
    }

    /// <summary>
    /// Gets the IP address for the IPAddress control on a form.
    /// </summary>
    public IPAddress IPAddress {
      // Parse throws FormatException when Text is not a valid address.
      get { return this.initialized ? IPAddress.Parse(base.Text) : IPAddress.None; }
    }

    /// <summary>
    /// Indicates whether any of the fields in the control have been modified.
    /// </summary>
    public bool IsBlank {
      [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
      get {
        if (this.initialized) {
          Message m = Message.Create(this.Handle, NativeMethods.IPM_ISBLANK, IntPtr.Zero, IntPtr.Zero);
          // Sent straight to the base procedure, bypassing this class's WndProc. A positive result
          // counts as blank. Without the native control the box is always blank.
          base.WndProc(ref m);
          return m.Result.ToInt32() > 0;
        }

        return true;
      }
    }
    #endregion

    #region Events
    /// <summary>
    /// Occurs when the value of a field has changed.
    /// </summary>
    public event FieldChangedEventHandler FieldChanged;
    #endregion

    #region Methods - Public Instance
    /// <summary>
    /// Clears the address in the IPAddress control.
    /// </summary>
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    public void ClearIPAddress() {
      if (this.initialized) {
        Message m = Message.Create(this.Handle, NativeMethods.IPM_CLEARADDRESS, IntPtr.Zero, IntPtr.Zero);
        base.WndProc(ref m);
      }
    }

    /// <summary>
    /// Sets the valid range for an IPAddress control field.
    /// </summary>
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    public bool SetIPRange(IPField field, byte lowValue, byte highValue) {
      if (this.initialized) {
        IntPtr range = MakeRange(lowValue, highValue);
        Message m = Message.Create(this.Handle, NativeMethods.IPM_SETRANGE, (IntPtr)(int)field, range);
        base.WndProc(ref m);
        return m.Result.ToInt32() > 0;
      }

      return false;
    }
    #endregion

    #region Methods - Private Static
    private static IntPtr MakeRange(byte low, byte high) {
      // The high value goes in bits 8 to 15 and the low value in bits 0 to 7. For low 1 and high
      // 254, the result is 254 × 256 + 1 = 65025.
      return (IntPtr)((high << 8) + low);
    }
    #endregion

    #region Methods - Event Processing
    private void WmGetDlgCode(ref Message m) {
      // Lets arrow keys and typed characters reach the control instead of being used for dialog
      // navigation.
      m.Result = (IntPtr)(NativeMethods.DialogCodes.DLGC_WANTARROWS | NativeMethods.DialogCodes.DLGC_WANTCHARS);
    }

    private void WmNotify(ref Message m) {
      NativeMethods.NmIPAddress nmIPAddress = (NativeMethods.NmIPAddress)Marshal.PtrToStructure(m.LParam, typeof(NativeMethods.NmIPAddress));
      if (nmIPAddress.Hdr.Code == NativeMethods.NmIpAddressFieldChanged) {
        // Field indexes the four-element cache, so it must be between 0 and 3.
        if (this.fields[nmIPAddress.Field] != nmIPAddress.Value) {
          this.fields[nmIPAddress.Field] = nmIPAddress.Value;
          OnFieldChanged(new FieldChangedEventArgs(nmIPAddress.Field, nmIPAddress.Value));
        }
      }
    }

    private void WmKillFocus(ref Message m) {
      base.DefWndProc(ref m);
    }

    private void WmSetFocus(ref Message m) {
      // Keeps the container's ActiveControl in step with native focus. If the container refuses
      // activation, the message goes no further.
      IContainerControl icc = this.GetContainerControl();
      if (icc != null) {
        bool success;
        ContainerControl cc = icc as ContainerControl;
        if (cc != null) {
          cc.ActiveControl = this;
          success = true;
        }
        else {
          success = icc.ActivateControl(this);
        }

        if (!success) {
          return;
        }
      }
      base.DefWndProc(ref m);
    }
    #endregion

    #region Methods - Protected Instance
    /// <summary>
    /// Processes Windows messages.
    /// </summary>
    /// <param name="m"></param>
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    protected override void WndProc(ref Message m) {
      switch (m.Msg) {
        case NativeMethods.WM_COMMAND:
          // The high word of WParam carries the notification code.
          switch ((short)(m.WParam.ToInt32() >> 0x10)) {
            case NativeMethods.EN_SETFOCUS:
              this.WmSetFocus(ref m);
              return;

            case NativeMethods.EN_KILLFOCUS:
              this.WmKillFocus(ref m);
              return;
          }
          break;

        case NativeMethods.WM_GETDLGCODE:
          this.WmGetDlgCode(ref m);
          return;

        case 0x204E: // WM_NOTIFY reflected from the parent
          this.WmNotify(ref m);
          return;
      }

      base.WndProc(ref m);
    }

    /// <summary>
    /// Raises the <see cref="FieldChanged"/> event.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnFieldChanged(FieldChangedEventArgs e) {
      if (FieldChanged != null) {
        FieldChanged(this, e);
      }
    }
    #endregion
  }
}
