using System.ComponentModel;

namespace Dorvodor.USBLink2.Controls {
  public partial class IPAddressBox {
    private IContainer components;

    protected override void Dispose(bool disposing) {
      if (disposing && (this.components != null)) {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.components = new Container();
    }
  }
}
