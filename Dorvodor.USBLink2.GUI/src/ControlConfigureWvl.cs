/*
 * Shows an adapter's Wi-Fi settings and writes the edited ones back to it. Setting Usblink2Info
 * fills the fields. Any edit runs setting_Changed, which enables Apply. Apply builds a config from
 * the fields, validates it and keeps it in configApplying. It then hands the config to the
 * BackgroundWorker, whose SetWvlConfiguration writes only the values that differ from
 * usblink2Info. When the work completes, a successful run copies configApplying into usblink2Info
 * and raises the configuration-changed and Idle events; a failed run reports Failed and re-enables
 * Apply.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Dorvodor.USBLink2.Controls;
using Dorvodor.USBLink2.Hardware;

namespace Dorvodor.USBLink2.GUI
{
    /// <summary>
    /// The Wi-Fi configuration of an adapter: name, SSID, operating mode and frequency, security and
    /// key, DHCP, IP address, subnet mask and gateway. Apply checks the input, then writes the
    /// changed settings in one configuration session on a BackgroundWorker.
    /// </summary>
    public class ControlConfigureWvl : Usblink2ControlBase
    {
        /// <summary>
        /// Upper bound for the device name in Validate, also passed into its error message.
        /// </summary>
        private const int DeviceNameLengthMax = 256;

        #region Constructors

        public ControlConfigureWvl()
        {
            InitializeComponent();

            this.wvlConfigLastApply = new USBLink2Info();
            // The worker is created and wired once here, so every Apply reuses the same two
            // handlers.
            this.worker = new BackgroundWorker();
            this.worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            this.worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
        }

        #endregion

        #region Properties

        public override USBLink2Info Usblink2Info
        {
            get
            {
                return base.Usblink2Info;
            }
            set
            {
                base.Usblink2Info = value;

                // A null value leaves the fields showing the previous adapter.
                if (value != null)
                {
                    UpdateDisplay();
                }
            }
        }

        #endregion

        #region Methods

        private void UpdateDisplay()
        {
            this.textBoxName.Text = usblink2Info.Name;
            this.textBoxSsid.Text = usblink2Info.Ssid;
            // Array.IndexOf gives -1 for a value missing from the table, and Math.Max turns that
            // into the first entry; an unknown frequency, for example, shows as Automatic.
            this.comboBoxOperatingMode.SelectedIndex = Math.Max(0, Array.IndexOf(OperatingModes, usblink2Info.OperatingMode));
            this.comboBoxFrequency.SelectedIndex = Math.Max(0, Array.IndexOf(Frequencies, usblink2Info.Frequency));
            this.comboBoxSecurity.SelectedIndex = Math.Max(0, Array.IndexOf(SecurityModes, usblink2Info.NetworkAuthentication));
            this.textBoxKey.Text = usblink2Info.NetworkKey;
            this.checkBoxDhcp.Checked = usblink2Info.DhcpEnabled;
            this.ipAddressBoxIP.Text = usblink2Info.IPAddress;
            this.ipAddressBoxMask.Text = usblink2Info.SubnetMask;
            this.ipAddressBoxGateway.Text = usblink2Info.DefaultGateway;
            // This comes last because the assignments above can fire TextChanged or
            // CheckedChanged, whose handler setting_Changed enables Apply; this line sets its
            // final state.
            this.buttonApply.Enabled = usblink2Info.ConnectionTypeChanged;
        }

        /// <summary>
        /// The settings as the user entered them.
        /// </summary>
        private USBLink2Info GetDisplayedConfiguration()
        {
            USBLink2Info config = new USBLink2Info();
            config.Name = this.textBoxName.Text;
            config.Ssid = this.textBoxSsid.Text;
            // The combo index is used directly as an index into the parallel tables in Fields, so
            // the item order in InitializeComponent must match those tables.
            config.OperatingMode = OperatingModes[this.comboBoxOperatingMode.SelectedIndex];
            config.Frequency = Frequencies[this.comboBoxFrequency.SelectedIndex];
            config.NetworkAuthentication = SecurityModes[this.comboBoxSecurity.SelectedIndex];
            config.NetworkKey = this.textBoxKey.Text;
            // The key index and connection type have no field on this control, so they are carried
            // over from the current adapter.
            config.NetworkKeyIndex = usblink2Info.NetworkKeyIndex;
            config.DhcpEnabled = this.checkBoxDhcp.Checked;
            config.IPAddress = this.ipAddressBoxIP.Text;
            config.SubnetMask = this.ipAddressBoxMask.Text;
            config.DefaultGateway = this.ipAddressBoxGateway.Text;
            config.ConnectionType = usblink2Info.ConnectionType;
            return config;
        }

        private static bool IsIPAddress(string text)
        {
            IPAddress address;
            // IPAddress.TryParse also accepts short forms such as "10.1", so the four-part check
            // is needed: "10.1" parses but splits into 2 parts and is rejected.
            return text.Split('.').Length == 4 && IPAddress.TryParse(text, out address);
        }

        private static bool IsSubnetMask(string text)
        {
            if (!IsIPAddress(text))
            {
                return false;
            }

            // A mask is a run of one bits followed by zero bits only.
            byte[] bytes = IPAddress.Parse(text).GetAddressBytes();
            uint mask = (uint)((bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3]);
            return mask != 0 && ((~mask + 1) & ~mask) == 0;
        }

        /// <summary>
        /// The message for the first invalid setting, or null when all are valid.
        /// </summary>
        private static string Validate(USBLink2Info config)
        {
            if (string.IsNullOrEmpty(config.Name) || config.Name.Length > DeviceNameLengthMax)
            {
                return string.Format(Strings.InvalidDeviceName, DeviceNameLengthMax);
            }

            // A WEP key must be all hex and exactly 10 or 26 digits long.
            if (config.NetworkAuthentication == Security.Wep &&
                !(Regex.IsMatch(config.NetworkKey, "^[0-9A-Fa-f]+$") && (config.NetworkKey.Length == 10 || config.NetworkKey.Length == 26)))
            {
                return Strings.InvalidNetworkKey64or128bit;
            }

            // Any other enabled mode accepts 8 to 63 characters of any kind, or exactly 64 hex
            // digits. The && binds tighter than ||, so a 64-character key of non-hex text fails.
            if (config.NetworkAuthentication != Security.Disabled && config.NetworkAuthentication != Security.Wep &&
                !(config.NetworkKey.Length >= 8 && config.NetworkKey.Length <= 63 || Regex.IsMatch(config.NetworkKey, "^[0-9A-Fa-f]{64}$")))
            {
                return Strings.InvalidNetworkKey128or256bit;
            }

            // With DHCP on, the address fields are not checked at all. The gateway may be left
            // empty, but a non-empty invalid gateway gets the IP address message.
            if (!config.DhcpEnabled)
            {
                if (!IsIPAddress(config.IPAddress))
                {
                    return Strings.InvalidIPAddress;
                }

                if (!IsSubnetMask(config.SubnetMask))
                {
                    return Strings.InvalidSubnetMask;
                }

                if (config.DefaultGateway.Length > 0 && !IsIPAddress(config.DefaultGateway))
                {
                    return Strings.InvalidIPAddress;
                }
            }

            return null;
        }

        /// <summary>
        /// Runs on the worker thread: writes the settings that differ from the adapter's in one
        /// configuration session. True when the session was applied and ended.
        /// </summary>
        private bool SetWvlConfiguration(USBLink2Info config)
        {
            // Each setting in the config is compared with this snapshot, and only differences are
            // written.
            USBLink2Info current = usblink2Info;
            bool success = false;
            USBLink2Client client = new USBLink2Client(current);
            client.Connect();

            // If the connection fails, success stays false and no session is attempted.
            if (client.Connected)
            {
                WvlServerMode serverMode = WvlServerMode.None;
                // An adapter out of Wi-Fi (after a Bluetooth apply) goes back to the Wi-Fi mode of
                // its operating mode, through None as the Bluetooth control switches it.
                client.wirelessModeChanged = current.WirelessMode != WirelessMode.WirelessModeWiFi_STA && current.WirelessMode != WirelessMode.WirelessModeWiFi_UAP;
                // The && chain stops at the first failing step. Each "unchanged || Set…" term
                // skips the write when the value is the same. The session must grant full access.
                // The key is written only when security is enabled, and the static addresses only
                // when DHCP is off. ApplySettings runs only if every earlier step succeeded.
                success = client.StartConfigSession(ref serverMode) && serverMode == WvlServerMode.ConfigurationFullAccess
                    && (!client.wirelessModeChanged || (client.SetWirelessMode(WirelessMode.None)
                        && client.SetWirelessMode(config.OperatingMode == OperatingMode.MicroAP ? WirelessMode.WirelessModeWiFi_UAP : WirelessMode.WirelessModeWiFi_STA)))
                    && (config.Name == current.Name || client.SetStationName(config.Name))
                    && (config.Ssid == current.Ssid || client.SetSsid(config.Ssid))
                    && ((config.OperatingMode == current.OperatingMode && config.Frequency == current.Frequency) || client.SetOperatingModeAndFrequency(config.OperatingMode, config.Frequency))
                    && (config.NetworkAuthentication == current.NetworkAuthentication || client.SetNetworkAuthentication(config.NetworkAuthentication))
                    && (config.NetworkAuthentication == Security.Disabled || config.NetworkKey == current.NetworkKey || client.SetNetworkKey(config.NetworkKey, config.NetworkKeyIndex))
                    && (config.DhcpEnabled == current.DhcpEnabled || client.SetDhcpMode(config.DhcpEnabled))
                    && (config.DhcpEnabled || config.IPAddress == current.IPAddress || client.SetIPAddress(config.IPAddress))
                    && (config.DhcpEnabled || config.SubnetMask == current.SubnetMask || client.SetSubnetMask(config.SubnetMask))
                    && (config.DhcpEnabled || config.DefaultGateway == current.DefaultGateway || client.SetDefaultGateway(config.DefaultGateway))
                    && client.ApplySettings();
                // EndConfigSession is evaluated first, so the session is ended even when the chain
                // above failed; with the operands swapped it would be skipped.
                success = client.EndConfigSession() && success;
                client.Disconnect();
            }

            // Dispose runs whether or not the connection was made.
            client.Dispose();
            return success;
        }

        #endregion

        #region Event Handlers

        private void buttonApply_Click(object sender, EventArgs e)
        {
            USBLink2Info config = GetDisplayedConfiguration();
            // Validation runs on the UI thread before anything is sent, so invalid input never
            // reaches the adapter.
            string message = Validate(config);
            if (message != null)
            {
                MessageBox.Show(message, Strings.ConfigureDeviceCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The progress value -1 is passed together with the Running status.
            OnTaskStatusChanged(new TaskStatusChangedEventArgs(string.Format(Strings.ConfiguringDevice, Strings.Inline7), -1, TaskStatus.Running));
            // The completion handler reads the values back from this field; the worker gets the
            // same object as its argument.
            this.configApplying = config;
            this.buttonApply.Enabled = false;
            this.worker.RunWorkerAsync(config);
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs off the UI thread; an exception thrown here reaches the completion handler as
            // e.Error.
            e.Result = SetWvlConfiguration((USBLink2Info)e.Argument);
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Result is read only when Error is null, since BackgroundWorker throws on reading
            // Result after a failed run.
            if (e.Error == null && (bool)e.Result)
            {
                USBLink2Info config = this.configApplying;
                usblink2Info.Name = config.Name;
                usblink2Info.Ssid = config.Ssid;
                usblink2Info.OperatingMode = config.OperatingMode;
                usblink2Info.Frequency = config.Frequency;
                usblink2Info.NetworkAuthentication = config.NetworkAuthentication;
                usblink2Info.NetworkKey = config.NetworkKey;
                usblink2Info.DhcpEnabled = config.DhcpEnabled;
                // The static addresses were written only with DHCP off, so only then do they
                // replace the cached ones.
                if (!config.DhcpEnabled)
                {
                    usblink2Info.IPAddress = config.IPAddress;
                    usblink2Info.SubnetMask = config.SubnetMask;
                    usblink2Info.DefaultGateway = config.DefaultGateway;
                }

                this.wvlConfigLastApply = config;
                OnUsblink2ConfigurationChanged(new Usblink2EventArgs(usblink2Info));
                OnTaskStatusChanged(new TaskStatusChangedEventArgs(string.Empty, -1, TaskStatus.Idle));
                MessageBox.Show(string.Format(Strings.WvlConfigSuccessMessage, Strings.Inline7), Strings.WvlConfigSuccessCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // After success, Apply stays off until the next edit; the failure branch
                // re-enables it so the user can retry.
                this.buttonApply.Enabled = false;
            }
            else
            {
                OnTaskStatusChanged(new TaskStatusChangedEventArgs(string.Empty, -1, TaskStatus.Failed));
                MessageBox.Show(string.Format(Strings.WvlConfigFailMessage, Strings.Inline7), Strings.WvlConfigFailCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.buttonApply.Enabled = true;
            }
        }

        private void setting_Changed(object sender, EventArgs e)
        {
            this.buttonApply.Enabled = true;
            // The three address boxes are usable only while DHCP is unchecked.
            this.ipAddressBoxIP.Enabled = this.ipAddressBoxMask.Enabled = this.ipAddressBoxGateway.Enabled = !this.checkBoxDhcp.Checked;
        }

        #endregion

        #region Fields
        /// <summary>
        /// Order matches the combo items, and the combo index is the shared key between them.
        /// </summary>
        private static readonly OperatingMode[] OperatingModes = { OperatingMode.AdHoc, OperatingMode.Infrastructure, OperatingMode.MicroAP };
        private static readonly Frequency[] Frequencies = { Frequency.Automatic, Frequency.GHz2_4, Frequency.GHz5_0 };
        private static readonly Security[] SecurityModes = { Security.Disabled, Security.Wep, Security.Wpa };

        /// <summary>
        /// The settings as last applied to the adapter.
        /// </summary>
        public USBLink2Info wvlConfigLastApply;
        public Button buttonApply;
        private USBLink2Info configApplying;
        private BackgroundWorker worker;
        private TextBox textBoxName;
        private TextBox textBoxSsid;
        private ComboBox comboBoxOperatingMode;
        private ComboBox comboBoxFrequency;
        private ComboBox comboBoxSecurity;
        private TextBox textBoxKey;
        private CheckBox checkBoxDhcp;
        private IPAddressBox ipAddressBoxIP;
        private IPAddressBox ipAddressBoxMask;
        private IPAddressBox ipAddressBoxGateway;
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds one row per setting. Row i puts its field at y = 12 + i × 28 and its label 3
        /// pixels lower, so the IP address row (i = 7) sits at y 208 and Apply at 292. Combo boxes
        /// are drop-down lists that report SelectedIndexChanged; the other fields report
        /// TextChanged, and the DHCP box also reports CheckedChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxName = new TextBox();
            this.textBoxSsid = new TextBox();
            this.comboBoxOperatingMode = new ComboBox();
            this.comboBoxFrequency = new ComboBox();
            this.comboBoxSecurity = new ComboBox();
            this.textBoxKey = new TextBox();
            this.checkBoxDhcp = new CheckBox();
            this.ipAddressBoxIP = new IPAddressBox();
            this.ipAddressBoxMask = new IPAddressBox();
            this.ipAddressBoxGateway = new IPAddressBox();
            this.buttonApply = new Button();

            this.comboBoxOperatingMode.Items.AddRange(new object[] { Strings.OperatingModeAdHoc, Strings.OperatingModeInfrastructure, Strings.OperatingModeMicroAP });
            this.comboBoxFrequency.Items.AddRange(new object[] { Strings.FrequencyAutomatic, Strings.Frequency2_4, Strings.Frequency5_0 });
            this.comboBoxSecurity.Items.AddRange(new object[] { Strings.NetworkAuthenticationDisabled, Strings.NetworkAuthenticationShared, Strings.NetworkAuthenticationWPAPSK });
            this.checkBoxDhcp.Text = "DHCP";

            // Each setting is a row: its label, then its field.
            string[] labels = { "Name:", "SSID:", "Operating mode:", Strings.Frequency, "Security:", "Network key:", "", "IP address:", "Subnet mask:", "Default gateway:" };
            Control[] fields = { this.textBoxName, this.textBoxSsid, this.comboBoxOperatingMode, this.comboBoxFrequency, this.comboBoxSecurity, this.textBoxKey, this.checkBoxDhcp, this.ipAddressBoxIP, this.ipAddressBoxMask, this.ipAddressBoxGateway };
            string[] names = { "textBoxName", "textBoxSsid", "comboBoxOperatingMode", "comboBoxFrequency", "comboBoxSecurity", "textBoxKey", "checkBoxDhcp", "ipAddressBoxIP", "ipAddressBoxMask", "ipAddressBoxGateway" };
            for (int i = 0; i < fields.Length; i++)
            {
                Label label = new Label();
                label.Text = labels[i];
                label.Location = new Point(12, 15 + i * 28);
                label.AutoSize = true;
                fields[i].Name = names[i];
                fields[i].Location = new Point(150, 12 + i * 28);
                fields[i].Size = new Size(220, 20);
                fields[i].TabIndex = i;
                if (fields[i] is ComboBox)
                {
                    ((ComboBox)fields[i]).DropDownStyle = ComboBoxStyle.DropDownList;
                    ((ComboBox)fields[i]).SelectedIndexChanged += new EventHandler(setting_Changed);
                }
                else
                {
                    fields[i].TextChanged += new EventHandler(setting_Changed);
                }

                this.Controls.Add(label);
                this.Controls.Add(fields[i]);
            }

            this.checkBoxDhcp.CheckedChanged += new EventHandler(setting_Changed);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Text = "Apply";
            this.buttonApply.Location = new Point(150, 12 + fields.Length * 28);
            this.buttonApply.Size = new Size(90, 26);
            this.buttonApply.TabIndex = fields.Length;
            this.buttonApply.Click += new EventHandler(buttonApply_Click);
            this.Controls.Add(this.buttonApply);
            this.Name = "ControlConfigureWvl";
            this.Size = new Size(460, 330);
        }

        #endregion
    }
}
