using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

namespace Dorvodor.USBLink2.Controls {
  public partial class FadingForm {
    private IContainer components;
    private Timer timerFade;
    private Timer timerAutoClose;

    protected override void Dispose(bool disposing) {
      if (disposing && (this.components != null)) {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.components = new Container();
      ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FadingForm));
      this.timerFade = new System.Windows.Forms.Timer(this.components);
      this.timerAutoClose = new System.Windows.Forms.Timer(this.components);
      this.SuspendLayout();
      // 
      // timerFade
      // 
      this.timerFade.Tick += new System.EventHandler(this.timerFade_Tick);
      // 
      // timerAutoClose
      // 
      this.timerAutoClose.Interval = 3000;
      this.timerAutoClose.Tick += new System.EventHandler(this.timerAutoClose_Tick);
      // 
      // FadingForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "FadingForm";
      this.ResumeLayout(false);
    }
  }
}
