using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dorvodor.USBLink2.Controls;
using Dorvodor.USBLink2.GUI;
using Dorvodor.USBLink2.Hardware;
using Xunit;

namespace Dorvodor.Tests
{
	public class ExplorerConfigTests
	{
		/// <summary>Selects the adapter's node, which shows its view, and returns the view.</summary>
		private static ControlUsblink2View Select(ExplorerRun explorer, USBLink2Info info)
		{
			// Both steps run on the UI thread. The view is read from the main form's field only
			// after the node has been selected, because the selection is what shows it.
			explorer.OnUi(() => ExplorerTests.Tree(explorer).SelectedNode = ExplorerTests.Tree(explorer).GetUsblink2TreeNode(info));
			return explorer.OnUi(() => (ControlUsblink2View)ExplorerRun.Field(explorer.MainForm, "controlUsblink2View"));
		}

		/// <summary>
		/// If the name is wrong, ExplorerRun.Field gets a null FieldInfo and the GetValue call
		/// throws a NullReferenceException.
		/// </summary>
		private static T Control<T>(object owner, string name)
		{
			return (T)ExplorerRun.Field(owner, name);
		}

		/// <summary>The network stand-in's SSID, Bluetooth name and wireless mode as its configuration protocol reports them.</summary>
		private static string AdapterSettings()
		{
			using (USBLink2Client client = new USBLink2Client(new USBLink2Info("127.0.0.1", "", "", "", WvlServerMode.None)))
			{
				client.Connect();
				string ssid = null, btName = null;
				WirelessMode mode = WirelessMode.WirelessModeUnknown;
				client.GetSsid(ref ssid);
				client.GetBluetoothName(ref btName);
				client.GetWirelessMode(ref mode);
				// The three values are joined with | so a single assertion can compare them. For
				// example, Garage|BTCFG100|WirelessModeWiFi_STA is the SSID, the Bluetooth name
				// and the mode.
				return ssid + "|" + btName + "|" + mode;
			}
		}

		[Fact]
		public void WifiApplyWritesTheChangedSettingsAndTheTreeShowsThem()
		{
			using (StandIn.Network("CFG100"))
			using (ExplorerRun explorer = new ExplorerRun())
			{
				USBLink2Info info = ExplorerTests.WaitForAdapter(explorer, "CFG100");
				ControlConfigureWvl wifi = Select(explorer, info).controlConfigureUsblink2;
				explorer.OnUi(() => Control<TextBox>(wifi, "textBoxSsid").Text = "Garage");
				// A second click while the first Apply runs is not taken.
				Exception thrown = null;
				// The clicks are posted instead of run through OnUi, because Apply opens a modal
				// message box that would block OnUi. The catch keeps any exception from the two
				// clicks so the test thread can assert on it.
				explorer.Post(() => { try { wifi.buttonApply.PerformClick(); wifi.buttonApply.PerformClick(); } catch (Exception e) { thrown = e; } });
				// Pressing OK on the success box lets the posted action run to its end.
				Assert.Equal("Inline 7 was configured successfully.", explorer.CloseMessageBox(DialogResult.OK));
				Assert.Null(thrown);
				Assert.Equal("Garage|BTCFG100|WirelessModeWiFi_STA", AdapterSettings());
				// The control's record of the last apply must hold the SSID that was written.
				Assert.Equal("Garage", explorer.OnUi(() => wifi.wvlConfigLastApply.Ssid));
				// One of the adapter's detail nodes must now show the new SSID, which shows the
				// tree was refreshed.
				Assert.Contains(explorer.OnUi(() => ExplorerTests.Tree(explorer).GetUsblink2TreeNode(info).Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()), t => t.Contains("Garage"));
			}
		}

		[Fact]
		public void InvalidIPAddressIsRefusedAndNothingIsWritten()
		{
			using (StandIn.Network("CFG200"))
			using (ExplorerRun explorer = new ExplorerRun())
			{
				ControlConfigureWvl wifi = Select(explorer, ExplorerTests.WaitForAdapter(explorer, "CFG200")).controlConfigureUsblink2;
				explorer.OnUi(() =>
				{
					Control<TextBox>(wifi, "textBoxSsid").Text = "Garage";
					// DHCP is turned off so the static address is validated. 300.1.2 has only
					// three parts and an octet above 255.
					Control<CheckBox>(wifi, "checkBoxDhcp").Checked = false;
					Control<IPAddressBox>(wifi, "ipAddressBoxIP").Text = "300.1.2";
				});
				explorer.Post(() => wifi.buttonApply.PerformClick());
				Assert.Equal("The IP address must be a valid IP address (w.x.y.z).", explorer.CloseMessageBox(DialogResult.OK));
				Assert.Equal("Shop|BTCFG200|WirelessModeWiFi_STA", AdapterSettings());
			}
		}

		[Fact]
		public void BluetoothApplyWritesTheNameRefusesOneTooLongAndWifiApplySwitchesBack()
		{
			using (StandIn.Network("CFG300"))
			using (ExplorerRun explorer = new ExplorerRun())
			{
				ControlUsblink2View view = Select(explorer, ExplorerTests.WaitForAdapter(explorer, "CFG300"));
				// Choosing Bluetooth on the main form must bring the Bluetooth tab forward. The
				// next assertion checks this through the control's tab page and its tab control.
				explorer.OnUi(() => Control<RadioButton>(explorer.MainForm, "radioButtonBluetooth").Checked = true);
				ControlBTConfigureWvl bluetooth = Control<ControlBTConfigureWvl>(view, "controlBTConfigureWvl");
				Assert.True(explorer.OnUi(() => bluetooth.Parent.Parent.Visible && ((TabControl)bluetooth.Parent.Parent).SelectedTab == bluetooth.Parent));
				// 33 characters is one more than the 32 allowed, so Apply must refuse the name
				// with a message box.
				explorer.OnUi(() => Control<TextBox>(bluetooth, "textBoxName").Text = new string('B', 33));
				explorer.Post(() => bluetooth.buttonApply.PerformClick());
				Assert.Equal("The device name must be 32 characters or less.", explorer.CloseMessageBox(DialogResult.OK));
				explorer.OnUi(() => Control<TextBox>(bluetooth, "textBoxName").Text = "Truck BT");
				Exception thrown = null;
				explorer.Post(() => { try { bluetooth.buttonApply.PerformClick(); bluetooth.buttonApply.PerformClick(); } catch (Exception e) { thrown = e; } });
				Assert.Equal("Inline 7 was configured successfully.", explorer.CloseMessageBox(DialogResult.OK));
				Assert.Null(thrown);
				// The Bluetooth apply changes both the name and the mode, and leaves the SSID as
				// it was.
				Assert.Equal("Shop|Truck BT|WirelessModeBT", AdapterSettings());
				explorer.OnUi(() => Control<RadioButton>(explorer.MainForm, "radioButtonWireless").Checked = true);
				// A Wi-Fi apply with unchanged fields still switches the mode back, while the
				// Bluetooth name set earlier stays.
				explorer.Post(() => view.controlConfigureUsblink2.buttonApply.PerformClick());
				Assert.Equal("Inline 7 was configured successfully.", explorer.CloseMessageBox(DialogResult.OK));
				Assert.Equal("Shop|Truck BT|WirelessModeWiFi_STA", AdapterSettings());
			}
		}

		[Fact]
		public void FirmwareFlashReachesTheAdapterWholeAndTheWindowIsUsableAfter()
		{
			// The image is placed in an Update folder under the application's startup path. The
			// finally block removes that folder whatever the test's outcome.
			string update = Path.Combine(Application.StartupPath, "Update");
			// The image is 30000 bytes: four fixed bytes at offset 0, version text at offset 10
			// and zeros elsewhere. The same array is later compared with what the adapter
			// received.
			byte[] rpm = new byte[30000];
			new byte[] { 0xED, 0xAB, 0xEE, 0xDB }.CopyTo(rpm, 0);
			System.Text.Encoding.ASCII.GetBytes("inline7-fw-2-13").CopyTo(rpm, 10);
			Directory.CreateDirectory(update);
			File.WriteAllBytes(Path.Combine(update, "update.rpm"), rpm);
			try
			{
				using (StandIn adapter = StandIn.Network("CFG400"))
				using (ExplorerRun explorer = new ExplorerRun())
				{
					ControlUsblink2View view = Select(explorer, ExplorerTests.WaitForAdapter(explorer, "CFG400"));
					explorer.OnUi(() => view.ShowTabPage(TabPages.Firmware));
					ControlUpdateWvl firmware = Control<ControlUpdateWvl>(view, "controlUpdateWvl");
					// Before anything is flashed, the page must show 2.13, taken from the version
					// text in the image.
					Assert.Equal("2.13", explorer.OnUi(() => Control<Label>(firmware, "labelNewVersion").Text));
					Button flash = Control<Button>(firmware, "buttonFlashFirmware");
					// Both clicks happen in one posted action, so only one flash may run. The
					// first message box is answered Yes and the completion box OK.
					explorer.Post(() => { flash.PerformClick(); flash.PerformClick(); });
					explorer.CloseMessageBox(DialogResult.Yes);
					Assert.StartsWith("Update Completed Successfully.", explorer.CloseMessageBox(DialogResult.OK));
					Assert.Equal(rpm, File.ReadAllBytes(Path.Combine(adapter.Files, "update.rpm")));
					// Once the flash is over, the menu strip and the split container's first panel
					// must be enabled again.
					Assert.True(explorer.OnUi(() => Control<MenuStrip>(explorer.MainForm, "menuStrip1").Enabled && Control<SplitContainer>(explorer.MainForm, "splitContainer1").Panel1.Enabled));
				}
			}
			finally
			{
				Directory.Delete(update, true);
			}
		}

		[Fact]
		public void IPConflictIsFlaggedOnBothAdaptersAndClearsWithTheConflict()
		{
			using (StandIn.Network("CFG500"))
			using (ExplorerRun explorer = new ExplorerRun())
			{
				USBLink2Info network = ExplorerTests.WaitForAdapter(explorer, "CFG500");
				Func<USBLink2Info, Usblink2TreeNodeAlerts> alerts = i => explorer.OnUi(() => ExplorerTests.Tree(explorer).GetUsblink2TreeNode(i).Alerts);
				Assert.Equal(Usblink2TreeNodeAlerts.None, alerts(network));
				using (StandIn.Usb("CFG501"))
				{
					USBLink2Info usb = ExplorerTests.WaitForAdapter(explorer, "CFG501");
					Assert.Equal(Usblink2TreeNodeAlerts.IpConflict, alerts(network));
					Assert.Equal(Usblink2TreeNodeAlerts.IpConflict, alerts(usb));
					ControlUsblink2View view = Select(explorer, usb);
					Assert.StartsWith("Device has been assigned an IP address already in use", explorer.OnUi(() => Control<Label>(view, "labelAlert").Text));
				}
				Assert.True(StandIn.WaitFor(() => alerts(network) == Usblink2TreeNodeAlerts.None, 15));
			}
		}
	}
}
