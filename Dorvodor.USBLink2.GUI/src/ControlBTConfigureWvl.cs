/*
 * Shows a device's Bluetooth name and MAC address and writes a new name to the device on a
 * background worker. Setting Usblink2Info refreshes the fields. Clicking Apply checks the name,
 * raises a running status, disables the button and starts the worker with a new info object that
 * carries the typed name. The worker runs a numbered sequence of client calls. The completion
 * handler runs back on the UI thread and reports success or failure through status events and a
 * message box.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Dorvodor.USBLink2.Controls;
using Dorvodor.USBLink2.Hardware;

namespace Dorvodor.USBLink2.GUI {
	public class ControlBTConfigureWvl : Usblink2ControlBase {
		private const int DeviceNameLengthMax = 256;
		/// <summary>
		/// Checked by ValidateBluetoothName and inserted into its error text, so a 33-character
		/// name is rejected before any device traffic.
		/// </summary>
		private const int BluetoothNameLengthMax = 32;

		private BackgroundWorker worker;

		private IContainer components;
		public Button buttonApply;
		private GroupBox groupBoxDevice;
		private TextBox textBoxName;
		private Label labelName;
		private Label labelBTMacAddressName;
		private Label labelBTMacAddressValue;
		private Label labelNameMacAddress;
		private Label labelMacAddress;

		public ControlBTConfigureWvl() {
			InitializeComponent();

			worker = new BackgroundWorker();
			worker.DoWork += new DoWorkEventHandler(worker_DoWork);
			worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
		}

		public override USBLink2Info Usblink2Info {
			get {
				return base.Usblink2Info;
			}
			set {
				base.Usblink2Info = value;

				if (value != null) {
					UpdateDisplay();
				}
			}
		}

		private void BeginConfigureWvl() {
			USBLink2Info wvlInfo;

			OnTaskStatusChanged(new TaskStatusChangedEventArgs(string.Format(Strings.ConfiguringDevice, Strings.Inline7), -1, TaskStatus.Running));

			wvlInfo = new USBLink2Info();
			wvlInfo.Name = textBoxName.Text;

			buttonApply.Enabled = false;
			// RunWorkerAsync throws if the worker is still busy; disabling Apply first keeps a
			// second click from reaching it.
			worker.RunWorkerAsync(wvlInfo);
		}

		private static bool IsAsciiString(string text) {
			return System.Text.RegularExpressions.Regex.IsMatch(text, "^[\\x00-\\xFF]+$");
		}

		private static bool IsHexString(string text) {
			return System.Text.RegularExpressions.Regex.IsMatch(text, "^[0-9A-Fa-f]+$");
		}

		/// <summary>
		/// Steps 0 to 4 start the session, set the wireless mode, set the name, apply and end. A
		/// success moves to the next step, and a failure sets index to 5, which ends the loop. The
		/// result is true once ApplySettings succeeds, even if ending the session fails afterwards.
		/// </summary>
		private bool SetWvlBTConfiguration(USBLink2Info wvlInfoConfig) {
			int index;
			bool success;
			bool botUpdated;
			WvlServerMode serverMode;
			USBLink2Client client;

			index = 0;
			botUpdated = false;

			client = new USBLink2Client(usblink2Info);
			client.Connect();

			if (client.Connected) {
				while (index <= 4) {
					success = false;

					switch (index) {
						case 0:
							// Start the configuration
							serverMode = WvlServerMode.None;

							// If the session opens without full access, index becomes 4 and
							// continue skips the increment, so the loop goes straight to ending
							// the session, changes nothing and leaves botUpdated false.
							if ((success = client.StartConfigSession(ref serverMode)) && serverMode != WvlServerMode.ConfigurationFullAccess) {
								index = 4;
								continue;
							}
						break;

						case 1:
							// Set the wireless mode
							if (wvlInfoConfig.WirelessMode != WirelessMode.None) {
								// The mode is reset to None before Bluetooth is set; if the reset
								// fails the second call is skipped. wirelessModeChanged is set
								// either way.
								if ((success = client.SetWirelessMode(WirelessMode.None))) {
									success = client.SetWirelessMode(WirelessMode.WirelessModeBT);
								}

								client.wirelessModeChanged = true;
							}
						break;

						case 2:
							// Set the device name
							if ((success = client.SetBluetoothName(wvlInfoConfig.Name))) {
								// The shared usblink2Info changes on the worker thread as soon as
								// the device accepts the name, before apply; completion passes
								// that same object to the configuration-changed event.
								usblink2Info.Name = wvlInfoConfig.Name;
							}
						break;

						case 3:
							// Apply the settings
							if ((success = client.ApplySettings())) {
								botUpdated = true;
							}
						break;

						case 4:
							// End the configuration
							if ((success = client.EndConfigSession())) {
								// Setting 5 followed by the common increment gives 6, which ends
								// the while (index <= 4) loop.
								index = 5;
							}
						break;
					}

					if (success) {
						index++;
					} else {
						index = 5;
					}
				}

				client.Disconnect();
			}

			return botUpdated;
		}

		private void UpdateDisplay() {
			textBoxName.Text = usblink2Info.Name;
			labelBTMacAddressValue.Text = usblink2Info.BTMacAddress;

			// This test comes after the text is assigned because that assignment raises
			// TextChanged, which enables Apply; the test decides the final state.
			if (usblink2Info.ConnectionTypeChanged) {
				buttonApply.Enabled = true;
			} else {
				buttonApply.Enabled = false;
			}
		}

		private static bool ValidateDeviceName(string name) {
			if (string.IsNullOrEmpty(name)) {
				return false;
			}

			if (name.Length > DeviceNameLengthMax) {
				return false;
			}

			return true;
		}

		private static bool ValidateBluetoothName(string name) {
			if (string.IsNullOrEmpty(name)) {
				return false;
			}

			if (name.Length > BluetoothNameLengthMax) {
				return false;
			}

			return true;
		}

		private void worker_DoWork(object sender, DoWorkEventArgs e) {
			USBLink2Info wvlInfoConfig;

			wvlInfoConfig = (USBLink2Info)e.Argument;
			e.Result = SetWvlBTConfiguration(wvlInfoConfig);
		}

		private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			// Result is read only when Error is null, because reading it after an exception
			// rethrows that exception; the cast relies on DoWork storing a bool.
			if (e.Error == null && (bool)e.Result) {
				OnUsblink2ConfigurationChanged(new Usblink2EventArgs(usblink2Info));
				OnTaskStatusChanged(new TaskStatusChangedEventArgs(string.Empty, -1, TaskStatus.Idle));

				MessageBox.Show(string.Format(Strings.WvlConfigSuccessMessage, Strings.Inline7), Strings.WvlConfigSuccessCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

				buttonApply.Enabled = false;
			} else {
				OnTaskStatusChanged(new TaskStatusChangedEventArgs(string.Empty, -1, TaskStatus.Failed));

				MessageBox.Show(string.Format(Strings.WvlConfigFailMessage, Strings.Inline7), Strings.WvlConfigFailCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				buttonApply.Enabled = true;
			}
		}

		private void textBox_TextChanged(object sender, EventArgs e) {
			buttonApply.Enabled = true;
		}

		private void textBoxName_KeyPress(object sender, KeyPressEventArgs e) {
			// Control characters pass so that Backspace and similar editing keys still work;
			// characters outside every listed category are dropped.
			if (!char.IsLetterOrDigit(e.KeyChar) && !char.IsPunctuation(e.KeyChar) && !char.IsWhiteSpace(e.KeyChar) && !char.IsSymbol(e.KeyChar) && !char.IsControl(e.KeyChar)) {
				e.Handled = true;
			}
		}

		private void numericUpDownKeyIndex_ValueChanged(object sender, EventArgs e) {
			buttonApply.Enabled = true;
		}

		private void buttonApply_Click(object sender, EventArgs e) {
			// An empty name or one over 32 characters stops here, and nothing is sent to the
			// device.
			if (!ValidateBluetoothName(textBoxName.Text)) {
				MessageBox.Show(string.Format(Strings.InvalidBluetoothName, BluetoothNameLengthMax), Strings.ConfigureDeviceCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			BeginConfigureWvl();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			ComponentResourceManager resources;

			resources = new ComponentResourceManager(typeof(ControlBTConfigureWvl));
			groupBoxDevice = new GroupBox();
			labelBTMacAddressValue = new Label();
			labelBTMacAddressName = new Label();
			textBoxName = new TextBox();
			labelName = new Label();
			labelNameMacAddress = new Label();
			buttonApply = new Button();
			labelMacAddress = new Label();
			groupBoxDevice.SuspendLayout();
			SuspendLayout();

			// groupBoxDevice
			resources.ApplyResources(groupBoxDevice, "groupBoxDevice");
			groupBoxDevice.Controls.Add(labelMacAddress);
			groupBoxDevice.Controls.Add(labelBTMacAddressValue);
			groupBoxDevice.Controls.Add(labelBTMacAddressName);
			groupBoxDevice.Controls.Add(textBoxName);
			groupBoxDevice.Controls.Add(labelName);
			groupBoxDevice.Name = "groupBoxDevice";
			groupBoxDevice.TabStop = false;

			// labelBTMacAddressValue
			resources.ApplyResources(labelBTMacAddressValue, "labelBTMacAddressValue");
			labelBTMacAddressValue.Name = "labelBTMacAddressValue";

			// labelBTMacAddressName
			resources.ApplyResources(labelBTMacAddressName, "labelBTMacAddressName");
			labelBTMacAddressName.Name = "labelBTMacAddressName";

			// textBoxName
			resources.ApplyResources(textBoxName, "textBoxName");
			textBoxName.Name = "textBoxName";
			textBoxName.TextChanged += new EventHandler(textBox_TextChanged);
			textBoxName.KeyPress += new KeyPressEventHandler(textBoxName_KeyPress);

			// labelName
			resources.ApplyResources(labelName, "labelName");
			labelName.Name = "labelName";

			// labelNameMacAddress
			resources.ApplyResources(labelNameMacAddress, "labelNameMacAddress");
			labelNameMacAddress.Name = "labelNameMacAddress";

			// buttonApply
			resources.ApplyResources(buttonApply, "buttonApply");
			buttonApply.Name = "buttonApply";
			buttonApply.UseVisualStyleBackColor = true;
			buttonApply.Click += new EventHandler(buttonApply_Click);

			// labelMacAddress
			resources.ApplyResources(labelMacAddress, "labelMacAddress");
			labelMacAddress.Name = "labelMacAddress";

			// ControlBTConfigureWvl
			AutoScaleMode = AutoScaleMode.Inherit;
			Controls.Add(buttonApply);
			Controls.Add(groupBoxDevice);
			Name = "ControlBTConfigureWvl";
			resources.ApplyResources(this, "$this");
			groupBoxDevice.ResumeLayout(false);
			groupBoxDevice.PerformLayout();
			ResumeLayout(false);
		}
	}
}
