/*
 * Lets the user pick an adapter. The constructor takes one snapshot of the detected adapters,
 * lists each as its name and serial number, and preselects the manager's current adapter. List
 * rows and the snapshot array share indexes, which SelectedWvl uses to map the chosen row back to
 * its adapter. Select is enabled only while a row is chosen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Dorvodor.USBLink2.Hardware;

namespace Dorvodor.USBLink2.GUI
{
    /// <summary>
    /// Lists the detected adapters and lets the user choose the one to select
    /// </summary>
    public class FormConnectionMgr : Form
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FormConnectionMgr"/> class
        /// </summary>
        /// <param name="usblink2Manager">The manager of the detected adapters</param>
        public FormConnectionMgr(USBLink2Manager usblink2Manager)
        {
            InitializeComponent();

            // The list is a snapshot taken when the dialog opens.
            this.usblink2s = usblink2Manager.GetDetectedUsblink2s();
            USBLink2Info selectedWvl = usblink2Manager.SelectedUsblink2;

            foreach (USBLink2Info wvl in this.usblink2s)
            {
                int index = this.listBoxWvls.Items.Add(string.Format("{0}   {1}", wvl.Name, wvl.SerialNumber));

                // Serial numbers are matched after trimming, so "AB12 " matches "AB12". If several
                // rows match, the last one stays selected. With no current adapter, nothing is
                // preselected.
                if (selectedWvl != null && wvl.SerialNumber.Trim() == selectedWvl.SerialNumber.Trim())
                {
                    this.listBoxWvls.SelectedIndex = index;
                }
            }

            // Setting SelectedIndex above also runs the SelectedIndexChanged handler, but this
            // line covers the case where nothing matched and the handler never ran.
            this.buttonOK.Enabled = this.listBoxWvls.SelectedIndex >= 0;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the adapter chosen in the list, or <c>null</c> if none is chosen
        /// </summary>
        public USBLink2Info SelectedWvl
        {
            get
            {
                int index = this.listBoxWvls.SelectedIndex;
                // An index of -1 means no row is chosen and gives null.
                return (index >= 0) ? this.usblink2s[index] : null;
            }
        }
        #endregion

        #region Event Handlers
        private void listBoxWvls_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.buttonOK.Enabled = this.listBoxWvls.SelectedIndex >= 0;
        }

        private void listBoxWvls_DoubleClick(object sender, EventArgs e)
        {
            // Without a chosen row the double-click is ignored. With one, setting DialogResult
            // closes the dialog as if Select had been pressed.
            if (this.listBoxWvls.SelectedIndex >= 0)
            {
                this.DialogResult = DialogResult.OK;
            }
        }
        #endregion

        #region IDisposable Implementations
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Designer Generated Code
        private void InitializeComponent()
        {
            this.listBoxWvls = new System.Windows.Forms.ListBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listBoxWvls
            // 
            this.listBoxWvls.Location = new System.Drawing.Point(12, 12);
            this.listBoxWvls.Name = "listBoxWvls";
            this.listBoxWvls.Size = new System.Drawing.Size(360, 121);
            this.listBoxWvls.TabIndex = 0;
            this.listBoxWvls.SelectedIndexChanged += new System.EventHandler(this.listBoxWvls_SelectedIndexChanged);
            this.listBoxWvls.DoubleClick += new System.EventHandler(this.listBoxWvls_DoubleClick);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(216, 142);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "Select";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(297, 142);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // FormConnectionMgr
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(384, 177);
            this.Controls.Add(this.listBoxWvls);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormConnectionMgr";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Connection Manager";
            this.ResumeLayout(false);
        }
        #endregion

        #region Fields
        private USBLink2Info[] usblink2s;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListBox listBoxWvls;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        #endregion
    }
}
