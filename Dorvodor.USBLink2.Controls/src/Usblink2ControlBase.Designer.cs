using System.ComponentModel;
using System.Windows.Forms;

namespace Dorvodor.USBLink2.Controls {
  public partial class Usblink2ControlBase {
    private IContainer components;

    protected override void Dispose(bool disposing) {
      if (disposing && (this.components != null)) {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.components = new Container();
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    }
  }
}
