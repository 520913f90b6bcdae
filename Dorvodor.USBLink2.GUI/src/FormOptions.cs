/*
 * Lets the user turn the new-adapter notification and launch at start-up on or off. The
 * constructor fills both check boxes: the notification from the user settings, the start-up option
 * from a value in the current user's Run key named after the assembly's product name. Clicking OK
 * saves the notification setting first, then writes the Run key only when that check box differs
 * from what the key now holds. Cancel leaves both untouched.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

using Dorvodor.USBLink2.GUI.Properties;

namespace Dorvodor.USBLink2.GUI
{
    /// <summary>
    /// Shows and saves the options of the Explorer: the notification for a new adapter and the
    /// launch at start-up
    /// </summary>
    public class FormOptions : Form
    {
        #region Constants
        /// <summary>
        /// The current user's key of programs started when the user logs on
        /// </summary>
        private const string RUN_KEY = @"Software\Microsoft\Windows\CurrentVersion\Run";
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FormOptions"/> class
        /// </summary>
        public FormOptions()
        {
            InitializeComponent();

            // Format puts the Strings.Inline7 text into the placeholder of the option message.
            this.checkBoxShowNotification.Text = string.Format(Strings.WvlShowNewNotificationOptionMsg, Strings.Inline7);
            this.checkBoxLaunchAtStartup.Text = Strings.WvlLaunchAtStartupOptionMsg;

            // A user who has never saved this setting gets True, the default set on the Settings
            // property.
            this.checkBoxShowNotification.Checked = Settings.Default.ShowWVLNotification;
            // Read from the registry on every open, so the box matches the Run key as it is now,
            // not as this form last wrote it.
            this.checkBoxLaunchAtStartup.Checked = FormOptions.ReadLaunchAtStartup();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the name of the Explorer's value in the Run key: the product name of this assembly
        /// </summary>
        private static string RunValueName
        {
            get
            {
                // Read on every access, so ReadLaunchAtStartup and WriteLaunchAtStartup always use
                // the same value name.
                AssemblyProductAttribute product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(typeof(FormOptions).Assembly, typeof(AssemblyProductAttribute));
                return product.Product;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads whether the Explorer is in the current user's Run key
        /// </summary>
        /// <returns><c>true</c> if the Explorer is launched at start-up, otherwise <c>false</c></returns>
        private static bool ReadLaunchAtStartup()
        {
            // OpenSubKey opens the key read-only and gives null when it is missing, hence the null
            // check below.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(FormOptions.RUN_KEY))
            {
                // Only the value's presence counts. The path stored in it is not compared, so a
                // value pointing at another executable still reads as enabled.
                return key != null && key.GetValue(FormOptions.RunValueName) != null;
            }
        }

        /// <summary>
        /// Adds the Explorer to, or removes it from, the current user's Run key
        /// </summary>
        /// <param name="launch"><c>true</c> to launch the Explorer at start-up, otherwise <c>false</c></param>
        private static void WriteLaunchAtStartup(bool launch)
        {
            // CreateSubKey opens the key for writing and creates it if it is missing, so key is
            // not null here.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(FormOptions.RUN_KEY))
            {
                if (launch)
                {
                    // The path is quoted so a path with spaces runs as one command.
                    key.SetValue(FormOptions.RunValueName, "\"" + Application.ExecutablePath + "\"");
                }
                else
                {
                    // Passing false means no exception is thrown when the value is already absent.
                    key.DeleteValue(FormOptions.RunValueName, false);
                }
            }
        }
        #endregion

        #region Event Handlers
        private void buttonOK_Click(object sender, EventArgs e)
        {
            Settings.Default.ShowWVLNotification = this.checkBoxShowNotification.Checked;
            // Saved before the Run key is touched, so this choice is kept even when the registry
            // write fails.
            Settings.Default.Save();

            try
            {
                // The Run key is written only when the option changed.
                if (this.checkBoxLaunchAtStartup.Checked != FormOptions.ReadLaunchAtStartup())
                {
                    FormOptions.WriteLaunchAtStartup(this.checkBoxLaunchAtStartup.Checked);
                }
            }
            catch (Exception)
            {
                // Reached when reading or writing the key throws. The notification setting above
                // has already been saved.
                MessageBox.Show(this, string.Format(Strings.WriteAutoStartErrorMessage, Strings.WvlLaunchAtStartupOptionMsg), Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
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
        /// <summary>
        /// AcceptButton and CancelButton map Enter to OK and Esc to Cancel. Cancel has no Click
        /// handler, so it closes the dialog without saving.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBoxShowNotification = new System.Windows.Forms.CheckBox();
            this.checkBoxLaunchAtStartup = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkBoxShowNotification
            // 
            this.checkBoxShowNotification.AutoSize = true;
            this.checkBoxShowNotification.Location = new System.Drawing.Point(12, 12);
            this.checkBoxShowNotification.Name = "checkBoxShowNotification";
            this.checkBoxShowNotification.TabIndex = 0;
            this.checkBoxShowNotification.UseVisualStyleBackColor = true;
            // 
            // checkBoxLaunchAtStartup
            // 
            this.checkBoxLaunchAtStartup.AutoSize = true;
            this.checkBoxLaunchAtStartup.Location = new System.Drawing.Point(12, 38);
            this.checkBoxLaunchAtStartup.Name = "checkBoxLaunchAtStartup";
            this.checkBoxLaunchAtStartup.TabIndex = 1;
            this.checkBoxLaunchAtStartup.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(196, 74);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(277, 74);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // FormOptions
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(364, 109);
            this.Controls.Add(this.checkBoxShowNotification);
            this.Controls.Add(this.checkBoxLaunchAtStartup);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormOptions";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Fields
        /// <summary>
        /// Stays null because InitializeComponent adds nothing to it, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox checkBoxShowNotification;
        private System.Windows.Forms.CheckBox checkBoxLaunchAtStartup;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        #endregion
    }
}
