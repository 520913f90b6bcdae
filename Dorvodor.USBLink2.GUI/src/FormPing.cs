/*
 * Pings the IP address typed by the user and lists each reply. The text must be a dotted four-part
 * address that IPAddress accepts, or a single error line is shown instead. Four echo requests are
 * sent one after another on the UI thread, each waiting up to 1000 ms. Each result is listed using
 * a resource string found by the status name, with the round-trip time added on success.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace Dorvodor.USBLink2.GUI
{
    /// <summary>
    /// Pings the IP address the user types and lists the result of each echo request
    /// </summary>
    public class FormPing : Form
    {
        #region Constants
        /// <summary>
        /// The number of echo requests sent for one click of Ping
        /// </summary>
        private const int PING_COUNT = 4;

        /// <summary>
        /// The time in milliseconds to wait for each echo reply
        /// </summary>
        private const int PING_TIMEOUT = 1000;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FormPing"/> class
        /// </summary>
        public FormPing()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets the text for an <see cref="IPStatus"/>
        /// </summary>
        /// <param name="status">The status of an echo reply</param>
        /// <returns>The Ping string named after the status, or <see cref="Strings.PingUnknown"/></returns>
        private static string GetStatusText(IPStatus status)
        {
            // DestinationProhibited and DestinationProtocolUnreachable share one value, and each
            // has its own string, so the text is looked up by the status name.
            string text = Strings.ResourceManager.GetString("Ping" + status.ToString(), Strings.Culture);

            // Falls back when no resource has that name. For example, IPStatus.TimedOut is looked
            // up as "PingTimedOut".
            return text ?? Strings.PingUnknown;
        }

        /// <summary>
        /// Pings the address in the text box and lists each result
        /// </summary>
        private void PingAddress()
        {
            IPAddress address;
            // Trimmed so surrounding spaces don't make a valid address fail to parse.
            string text = this.textBoxAddress.Text.Trim();

            // Cleared first, so a second click or the invalid-address line replaces the old
            // results.
            this.listBoxResults.Items.Clear();

            // Only a dotted address (w.x.y.z) is accepted, as the message says.
            if (text.Split('.').Length != 4 || !IPAddress.TryParse(text, out address))
            {
                this.listBoxResults.Items.Add(Strings.InvalidIPAddress);
                return;
            }

            // Send blocks the UI thread, for about 4 s when all four requests time out (4 × 1000
            // ms).
            Cursor.Current = Cursors.WaitCursor;

            using (Ping ping = new Ping())
            {
                for (int i = 0; i < FormPing.PING_COUNT; i++)
                {
                    try
                    {
                        PingReply reply = ping.Send(address, FormPing.PING_TIMEOUT);
                        string result = FormPing.GetStatusText(reply.Status);

                        if (reply.Status == IPStatus.Success)
                        {
                            // The round-trip time is shown only on success, e.g. "<success text>
                            // (12 ms)".
                            result = string.Format("{0} ({1} ms)", result, reply.RoundtripTime);
                        }

                        this.listBoxResults.Items.Add(string.Format("{0}: {1}", address, result));
                    }
                    catch (PingException ex)
                    {
                        // The inner exception, when there is one, holds the specific cause. The
                        // break lists it once instead of once per remaining request.
                        this.listBoxResults.Items.Add(string.Format("{0}: {1}", address, (ex.InnerException ?? ex).Message));
                        break;
                    }

                    // Repainted now because the loop keeps the UI thread busy, so results would
                    // otherwise appear only after all four requests.
                    this.listBoxResults.Refresh();
                }
            }

            Cursor.Current = Cursors.Default;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Ping is the AcceptButton, so pressing Enter in the address box also runs this handler.
        /// </summary>
        private void buttonPing_Click(object sender, EventArgs e)
        {
            PingAddress();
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
            this.labelAddress = new System.Windows.Forms.Label();
            this.textBoxAddress = new System.Windows.Forms.TextBox();
            this.buttonPing = new System.Windows.Forms.Button();
            this.listBoxResults = new System.Windows.Forms.ListBox();
            this.buttonClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelAddress
            // 
            this.labelAddress.AutoSize = true;
            this.labelAddress.Location = new System.Drawing.Point(12, 15);
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.Text = "IP address:";
            // 
            // textBoxAddress
            // 
            this.textBoxAddress.Location = new System.Drawing.Point(90, 12);
            this.textBoxAddress.Name = "textBoxAddress";
            this.textBoxAddress.Size = new System.Drawing.Size(180, 20);
            this.textBoxAddress.TabIndex = 0;
            // 
            // buttonPing
            // 
            this.buttonPing.Location = new System.Drawing.Point(282, 10);
            this.buttonPing.Name = "buttonPing";
            this.buttonPing.Size = new System.Drawing.Size(75, 23);
            this.buttonPing.TabIndex = 1;
            this.buttonPing.Text = "Ping";
            this.buttonPing.UseVisualStyleBackColor = true;
            this.buttonPing.Click += new System.EventHandler(this.buttonPing_Click);
            // 
            // listBoxResults
            // 
            this.listBoxResults.Location = new System.Drawing.Point(12, 42);
            this.listBoxResults.Name = "listBoxResults";
            this.listBoxResults.Size = new System.Drawing.Size(345, 95);
            this.listBoxResults.TabIndex = 2;
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(282, 146);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 3;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // FormPing
            // 
            this.AcceptButton = this.buttonPing;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(369, 181);
            this.Controls.Add(this.labelAddress);
            this.Controls.Add(this.textBoxAddress);
            this.Controls.Add(this.buttonPing);
            this.Controls.Add(this.listBoxResults);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPing";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Ping";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Fields
        /// <summary>
        /// Stays null because InitializeComponent adds nothing to it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelAddress;
        private System.Windows.Forms.TextBox textBoxAddress;
        private System.Windows.Forms.Button buttonPing;
        private System.Windows.Forms.ListBox listBoxResults;
        private System.Windows.Forms.Button buttonClose;
        #endregion
    }
}
