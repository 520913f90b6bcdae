using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Dorvodor.USBLink2.Controls;

namespace Dorvodor.USBLink2.GUI
{
    /// <summary>
    /// The toast shown above the tray when a new adapter is detected. It fades in, closes with a
    /// fade after its duration, and a click on it raises <see cref="MessageClicked"/>.
    /// </summary>
    public class FormNotification : FadingForm
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FormNotification"/> class
        /// </summary>
        /// <param name="duration">The number of milliseconds the toast is shown before it fades out</param>
        public FormNotification(int duration)
        {
            InitializeComponent();

            this.labelTitle.Text = string.Format(Strings.WvlDetectedNotification2, Strings.Inline7);
            this.labelClick.Text = Strings.WvlDetectedNotification;

            this.FadeIn = true;
            this.FadeOut = true;
            this.AutoClose = true;
            this.AutoCloseDuration = duration;

            // The toast stands in the lower right corner of the working area, above the tray.
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            this.Location = new Point(workingArea.Right - this.Width - 8, workingArea.Bottom - this.Height - 8);
        }
        #endregion

        #region Events
        /// <summary>
        /// Occurs when the user clicks the toast
        /// </summary>
        public event EventHandler MessageClicked;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the device name line
        /// </summary>
        public string DeviceName
        {
            get
            {
                return this.labelName.Text;
            }

            set
            {
                this.labelName.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the device serial number line
        /// </summary>
        public string DeviceSerialNumber
        {
            get
            {
                return this.labelSerialNumber.Text;
            }

            set
            {
                this.labelSerialNumber.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the device IP address (or hardware address) line
        /// </summary>
        public string DeviceIPAddress
        {
            get
            {
                return this.labelIPAddress.Text;
            }

            set
            {
                this.labelIPAddress.Text = value;
            }
        }

        /// <summary>
        /// Gets a value indicating that the toast is shown without taking the focus
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Raises the <see cref="MessageClicked"/> event
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data</param>
        protected virtual void OnMessageClicked(EventArgs e)
        {
            EventHandler handler = this.MessageClicked;

            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region Event Handlers
        private void Message_Click(object sender, EventArgs e)
        {
            OnMessageClicked(e);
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
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.labelSerialNumber = new System.Windows.Forms.Label();
            this.labelIPAddress = new System.Windows.Forms.Label();
            this.labelClick = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DialogFont, System.Drawing.FontStyle.Bold);
            this.labelTitle.Location = new System.Drawing.Point(10, 8);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(300, 18);
            this.labelTitle.Click += new System.EventHandler(this.Message_Click);
            // 
            // labelName
            // 
            this.labelName.Location = new System.Drawing.Point(10, 30);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(300, 18);
            this.labelName.UseMnemonic = false;
            this.labelName.Click += new System.EventHandler(this.Message_Click);
            // 
            // labelSerialNumber
            // 
            this.labelSerialNumber.Location = new System.Drawing.Point(10, 50);
            this.labelSerialNumber.Name = "labelSerialNumber";
            this.labelSerialNumber.Size = new System.Drawing.Size(300, 18);
            this.labelSerialNumber.UseMnemonic = false;
            this.labelSerialNumber.Click += new System.EventHandler(this.Message_Click);
            // 
            // labelIPAddress
            // 
            this.labelIPAddress.Location = new System.Drawing.Point(10, 70);
            this.labelIPAddress.Name = "labelIPAddress";
            this.labelIPAddress.Size = new System.Drawing.Size(300, 18);
            this.labelIPAddress.UseMnemonic = false;
            this.labelIPAddress.Click += new System.EventHandler(this.Message_Click);
            // 
            // labelClick
            // 
            this.labelClick.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.labelClick.Location = new System.Drawing.Point(10, 94);
            this.labelClick.Name = "labelClick";
            this.labelClick.Size = new System.Drawing.Size(300, 18);
            this.labelClick.Click += new System.EventHandler(this.Message_Click);
            // 
            // FormNotification
            // 
            this.BackColor = System.Drawing.SystemColors.Info;
            this.ClientSize = new System.Drawing.Size(320, 120);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelSerialNumber);
            this.Controls.Add(this.labelIPAddress);
            this.Controls.Add(this.labelClick);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormNotification";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.Click += new System.EventHandler(this.Message_Click);
            this.ResumeLayout(false);
        }
        #endregion

        #region Fields
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelSerialNumber;
        private System.Windows.Forms.Label labelIPAddress;
        private System.Windows.Forms.Label labelClick;
        #endregion
    }
}
