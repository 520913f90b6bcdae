using Dorvodor.USBLink2.Hardware;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dorvodor.USBLink2.Controls {
  /// <summary>
  /// Provides a base class for a USB-Link 2 control.
  /// </summary>
  public partial class Usblink2ControlBase : UserControl {
    #region Events
    /// <summary>
    /// Occurs when the status of a task changes.
    /// </summary>
    public event TaskStatusChangedEventHandler TaskStatusChanged;

    /// <summary>
    /// Occurs when the USB-Link 2 configuration changes.
    /// </summary>
    public event Usblink2EventHandler Usblink2ConfigurationChanged;
    #endregion

    #region Fields
    /// <summary>
    /// USB-Link 2 control, sensor, and update information.
    /// </summary>
    protected USBLink2Info usblink2Info;
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the Usblink2ControlBase class.
    /// </summary>
    protected Usblink2ControlBase() {
      InitializeComponent();
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets USB-Link 2 control, sensor, and update information.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual USBLink2Info Usblink2Info {
      // The setter raises no event and accepts null. Derived controls can override this property
      // to react to a new value.
      get { return this.usblink2Info; }
      set { this.usblink2Info = value; }
    }
    #endregion

    #region Methods - Overridable
    /// <summary>
    /// Raises the TaskStatusChanged event.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnTaskStatusChanged(TaskStatusChangedEventArgs e) {
      // Handlers run synchronously on the calling thread. With no subscribers, nothing happens.
      if (this.TaskStatusChanged != null) {
        this.TaskStatusChanged(this, e);
      }
    }

    /// <summary>
    /// Raises the Usblink2ConfigurationChanged event.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void OnUsblink2ConfigurationChanged(Usblink2EventArgs e) {
      // Protected, so only this control or a derived one can raise the event.
      if (this.Usblink2ConfigurationChanged != null) {
        this.Usblink2ConfigurationChanged(this, e);
      }
    }
    #endregion
  }
}
