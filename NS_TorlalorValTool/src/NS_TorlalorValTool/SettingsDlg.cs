/*
 * Edits a vendor's debug logging settings and its J1939 inter-packet delay. The constructor lays
 * out captioned rows, fills each control from the VendorAPI properties, and disables the controls
 * the vendor does not support. btnSave_Click writes all five controls back to the same properties
 * and closes with OK. A DebugLevel of -1 disables the four logging controls, and a delay of -1
 * disables the delay box. Cancel closes without writing anything, so the vendor keeps its values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NS_RP1210API;
using NS_TorlalorValTool.Resources;

namespace NS_TorlalorValTool
{
   /// <summary>
   /// Shows the vendor's debug settings (DebugLevel, DebugFile, DebugMode, DebugRxFilter,
   /// RTSCTSInterPacketDelay) and saves them through VendorAPI, which writes them to its INI.
   /// A vendor without DebugLevel supports none of them; one without RTSCTSInterPacketDelay
   /// has no inter-packet delay.
   /// </summary>
   public class SettingsDlg : Form
   {
      private VendorAPI m_vendor;
      private NumericUpDown nudDebugLevel;
      private TextBox txtDebugFile;
      private ComboBox cbDebugMode;
      private CheckBox chkLogZeroByteMessages;
      private NumericUpDown nudInterpacketDelay;
      private Label lblSupport;
      private Button btnSave;
      private Button btnCancel;

      public SettingsDlg(VendorAPI vendor, MainForm mainForm)
      {
         m_vendor = vendor;
         // -1 marks no debug support. This one flag sets the enabled state of four controls and
         // picks the support label's text.
         bool debugSupported = vendor.DebugLevel != -1;

         this.nudDebugLevel = new NumericUpDown();
         this.txtDebugFile = new TextBox();
         this.cbDebugMode = new ComboBox();
         this.chkLogZeroByteMessages = new CheckBox();
         this.nudInterpacketDelay = new NumericUpDown();
         this.lblSupport = new Label();
         this.btnSave = new Button();
         this.btnCancel = new Button();

         // Rows are 28 pixels apart. Row 3 holds the zero-byte checkbox, which has no caption
         // label, and row 5 holds the support label.
         AddRow(Strings.APP_LOGGING, this.nudDebugLevel, 0);
         AddRow("Debug File:", this.txtDebugFile, 1);
         AddRow("Debug Mode:", this.cbDebugMode, 2);
         AddRow(Strings.APP_J1939_INTER_MSG_DELAY + ":", this.nudInterpacketDelay, 4);

         this.nudDebugLevel.Name = "nudDebugLevel";
         this.nudDebugLevel.Maximum = 255;
         // The up-down range is 0 to 255, and NumericUpDown throws on a value outside its range.
         // So an unsupported vendor shows 0 here instead of -1.
         this.nudDebugLevel.Value = debugSupported ? vendor.DebugLevel : 0;
         this.txtDebugFile.Name = "txtDebugFile";
         this.txtDebugFile.Width = 260;
         this.txtDebugFile.Text = vendor.DebugFile;
         this.cbDebugMode.Name = "cbDebugMode";
         this.cbDebugMode.DropDownStyle = ComboBoxStyle.DropDownList;
         this.cbDebugMode.Items.AddRange(new object[] { "0 - Binary", "1 - Text" });
         // Any mode other than 1 shows as binary, so an unknown mode is written back as 0 on Save.
         this.cbDebugMode.SelectedIndex = (vendor.DebugMode == 1) ? 1 : 0;
         this.chkLogZeroByteMessages.Name = "chkLogZeroByteMessages";
         this.chkLogZeroByteMessages.Text = "Log zero-byte messages";
         this.chkLogZeroByteMessages.AutoSize = true;
         this.chkLogZeroByteMessages.Location = new Point(185, 12 + 3 * 28);
         this.chkLogZeroByteMessages.Checked = vendor.LogZeroByteMessages;
         this.nudInterpacketDelay.Name = "nudInterpacketDelay";
         this.nudInterpacketDelay.Maximum = 10000;
         // Math.Max maps the -1 "not supported" marker to 0, so the value fits the 0 to 10000
         // range.
         this.nudInterpacketDelay.Value = Math.Max(0, vendor.J1939InterpacketDelay);
         this.nudInterpacketDelay.Enabled = vendor.J1939InterpacketDelay != -1;

         this.nudDebugLevel.Enabled = debugSupported;
         this.txtDebugFile.Enabled = debugSupported;
         this.cbDebugMode.Enabled = debugSupported;
         this.chkLogZeroByteMessages.Enabled = debugSupported;

         this.lblSupport.AutoSize = true;
         this.lblSupport.Location = new Point(12, 12 + 5 * 28);
         this.lblSupport.Text = debugSupported ? Strings.APP_LOG_SUPPORTED : Strings.APP_LOG_NOT_SUPPORTED;

         this.btnSave.Name = "btnSave";
         this.btnSave.Text = Strings.APP_SAVE;
         this.btnSave.Location = new Point(288, 12 + 6 * 28);
         this.btnSave.Click += new EventHandler(this.btnSave_Click);
         this.btnCancel.Text = Strings.APP_CANCEL;
         this.btnCancel.Location = new Point(369, 12 + 6 * 28);
         this.btnCancel.DialogResult = DialogResult.Cancel;

         this.Text = Strings.APP_SETTINGS + " - " + vendor.ToString() + " - " + mainForm.TitleText;
         this.ClientSize = new Size(456, 24 + 7 * 28);
         this.FormBorderStyle = FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.StartPosition = FormStartPosition.CenterParent;
         this.AcceptButton = this.btnSave;
         this.CancelButton = this.btnCancel;
         // AddRow has already added the row controls and their labels, so only the controls
         // outside those rows are added here.
         this.Controls.Add(this.chkLogZeroByteMessages);
         this.Controls.Add(this.lblSupport);
         this.Controls.Add(this.btnSave);
         this.Controls.Add(this.btnCancel);
      }

      private void AddRow(string caption, Control control, int row)
      {
         Label label = new Label();
         label.AutoSize = true;
         label.Text = caption;
         label.Location = new Point(12, 15 + row * 28);
         // Each label sits 3 pixels lower than its control so the texts line up. For example, row
         // 2 puts the label at y=71 and the combo box at y=68.
         control.Location = new Point(185, 12 + row * 28);
         this.Controls.Add(label);
         this.Controls.Add(control);
      }

      private void btnSave_Click(object sender, EventArgs e)
      {
         // All five values are written even when their controls are disabled. An unsupported
         // vendor therefore receives the values shown, such as DebugLevel 0 and delay 0, not -1.
         m_vendor.DebugLevel = (int)this.nudDebugLevel.Value;
         m_vendor.DebugFile = this.txtDebugFile.Text;
         // The combo item's index is the mode number: 0 is binary and 1 is text.
         m_vendor.DebugMode = this.cbDebugMode.SelectedIndex;
         m_vendor.LogZeroByteMessages = this.chkLogZeroByteMessages.Checked;
         m_vendor.J1939InterpacketDelay = (int)this.nudInterpacketDelay.Value;
         this.DialogResult = DialogResult.OK;
      }
   }
}
