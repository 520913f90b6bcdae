using System.Windows.Forms;
using Dorvodor.USBLink2.Controls;

namespace Dorvodor.USBLink2.GUI
{
    /// <summary>
    /// The right pane's view for a message in place of an adapter's settings.
    /// </summary>
    public class ControlMessageView : Usblink2ControlBase
    {
        #region Constructors

        public ControlMessageView()
        {
            this.labelMessage = new Label();
            this.labelMessage.Dock = DockStyle.Fill;
            this.labelMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.Controls.Add(this.labelMessage);
        }

        #endregion

        #region Fields
        private Label labelMessage;
        #endregion
    }
}
