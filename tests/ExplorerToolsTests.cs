/*
 * Tests the explorer's tool windows and tray paths: the pop-up notification for a new adapter
 * while the explorer is hidden, the Ping tool, the saved setting in the Options dialog, the
 * Connection Manager opened from the tray menu, and the tree's network adapter branch. Menu items
 * open modal dialogs, so Open posts the click and then polls Application.OpenForms for the form.
 * Find locates the controls inside by name and requires exactly one match.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using Dorvodor.USBLink2.Controls;
using Dorvodor.USBLink2.GUI;
using Dorvodor.USBLink2.Hardware;
using Xunit;

namespace Dorvodor.Tests
{
	public class ExplorerToolsTests
	{
		private static T Find<T>(Control parent, string name) where T : Control
		{
			// Searches all nested controls. Single throws if the name is missing or used more than
			// once, which fails the test at once.
			return (T)parent.Controls.Find(name, true).Single();
		}

		/// <summary>Starts a menu item's click (a modal dialog) and waits for the dialog.</summary>
		private static T Open<T>(ExplorerRun explorer, Func<ToolStripItem> item) where T : Form
		{
			explorer.Post(() => item().PerformClick());
			T form = null;
			// Polls for up to 10 seconds for the first open form of type T, reading OpenForms on
			// the UI thread.
			Assert.True(StandIn.WaitFor(() => (form = explorer.OnUi(() => Application.OpenForms.OfType<T>().FirstOrDefault())) != null, 10));
			return form;
		}

		private static ToolStripItem MenuItem(ExplorerRun explorer, string name)
		{
			return (ToolStripItem)ExplorerRun.Field(explorer.MainForm, name);
		}

		[Fact]
		public void ToastOpensForANewAdapterWhileHiddenAndItsClickShowsTheWindow()
		{
			using (ExplorerRun explorer = new ExplorerRun(hidden: true))
			using (StandIn.Network("TOAST1"))
			{
				FormNotification toast = null;
				Assert.True(StandIn.WaitFor(() => (toast = explorer.OnUi(() => (FormNotification)ExplorerRun.Field(explorer.Tray, "notificationForm"))) != null, 15));
				Assert.Contains("Net TOAST1", explorer.OnUi(() => toast.DeviceName));
				Assert.Contains("127.0.0.1", explorer.OnUi(() => toast.DeviceIPAddress));
				// Opacity is rounded to three places, so the fade-in counts as done once it
				// reaches 1.0 within that rounding.
				Assert.True(StandIn.WaitFor(() => explorer.OnUi(() => Math.Round(toast.Opacity, 3)) == 1.0, 5));

				// OnClick is protected, so it is invoked by reflection to act as a click on the
				// name label. The main window must then be visible and the notification disposed.
				explorer.OnUi(() => ExplorerRun.Call(Find<Label>(toast, "labelName"), "OnClick", EventArgs.Empty));
				Assert.True(explorer.OnUi(() => explorer.MainForm != null && explorer.MainForm.Visible && toast.IsDisposed));
			}
		}

		[Fact]
		public void PingReportsEachReplyOfLoopbackAndAMalformedAddress()
		{
			using (ExplorerRun explorer = new ExplorerRun())
			{
				FormPing ping = Open<FormPing>(explorer, () => MenuItem(explorer, "pingToolStripMenuItem"));
				Func<string, string[]> send = address => explorer.OnUi(() =>
				{
					Find<TextBox>(ping, "textBoxAddress").Text = address;
					Find<Button>(ping, "buttonPing").PerformClick();
					return Find<ListBox>(ping, "listBoxResults").Items.Cast<string>().ToArray();
				});

				string[] replies = send("127.0.0.1");
				// Loopback must give exactly four results, all of them successes. The second call
				// returns only the validation message, so the list is cleared before each ping.
				Assert.Equal(4, replies.Length);
				Assert.All(replies, r => Assert.StartsWith("127.0.0.1: Success", r));
				Assert.Equal(new[] { "The IP address must be a valid IP address (w.x.y.z)." }, send("127.0.1"));
				explorer.OnUi(() => ping.Close());
			}
		}

		[Fact]
		public void OptionsSavesTheNotificationSetting()
		{
			// Settings.Default is internal to the GUI assembly and is reached by reflection. The
			// old value is kept so the finally block can restore it and save it again.
			ApplicationSettingsBase settings = (ApplicationSettingsBase)typeof(TrayService).Assembly
				.GetType("Dorvodor.USBLink2.GUI.Properties.Settings").GetProperty("Default").GetValue(null);
			bool before = (bool)settings["ShowWVLNotification"];
			try
			{
				using (ExplorerRun explorer = new ExplorerRun())
				{
					FormOptions options = Open<FormOptions>(explorer, () => MenuItem(explorer, "optionsToolStripMenuItem"));
					explorer.OnUi(() =>
					{
						Find<CheckBox>(options, "checkBoxShowNotification").Checked = !before;
						Find<Button>(options, "buttonOK").PerformClick();
					});
					// OK must close and dispose the dialog within five seconds.
					Assert.True(StandIn.WaitFor(() => explorer.OnUi(() => options.IsDisposed), 5));
				}
				// Reload reads the stored settings again after the explorer has exited, so the
				// assertion sees the saved value, not one held in memory.
				settings.Reload();
				Assert.Equal(!before, (bool)settings["ShowWVLNotification"]);
			}
			finally
			{
				settings["ShowWVLNotification"] = before;
				settings.Save();
			}
		}

		[Fact]
		public void ConnectionManagerFromTheTrayMenuSelectsTheChosenAdapter()
		{
			// A different adapter is stored as selected first, so only the dialog's choice can
			// make CMGR1 the selection.
			using (USBLink2Manager manager = new USBLink2Manager(new Control()))
			{
				manager.SelectedUsblink2 = new USBLink2Info("127.0.0.9", "OTHER", "Other", "1", WvlServerMode.ConfigurationFullAccess);
			}

			using (StandIn.Network("CMGR1"))
			using (ExplorerRun explorer = new ExplorerRun(hidden: true))
			{
				// Waits on the manager's list of detected adapters instead of the tree, because a
				// hidden explorer has no main form.
				Assert.True(StandIn.WaitFor(() => explorer.OnUi(() => explorer.Tray.WvlManager.GetDetectedUsblink2s().Any(i => i.SerialNumber == "CMGR1")), 15));
				ContextMenuStrip trayMenu = (ContextMenuStrip)ExplorerRun.Field(explorer.Tray, "contextMenuStrip1");
				// The tray menu's first item opens the connection manager dialog.
				FormConnectionMgr dialog = Open<FormConnectionMgr>(explorer, () => trayMenu.Items[0]);
				explorer.OnUi(() =>
				{
					ListBox list = Find<ListBox>(dialog, "listBoxWvls");
					// Each list entry ends with an adapter's serial number. The entry ending in
					// CMGR1 is selected by its index before OK is clicked.
					list.SelectedIndex = list.Items.Cast<string>().ToList().FindIndex(s => s.EndsWith("CMGR1"));
					Find<Button>(dialog, "buttonOK").PerformClick();
				});
				Assert.True(StandIn.WaitFor(() => explorer.OnUi(() => explorer.Tray.WvlManager.SelectedUsblink2.SerialNumber) == "CMGR1", 5));
			}
		}

		[Fact]
		public void NetworkAdaptersBranchListsThisComputersAdapters()
		{
			NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
			// First throws if the computer has no loopback interface. That interface's description
			// is the text one tree node must show.
			string loopback = interfaces.First(i => i.NetworkInterfaceType == NetworkInterfaceType.Loopback).Description;

			using (ExplorerRun explorer = new ExplorerRun())
			{
				Usblink2TreeView tree = explorer.OnUi(() => ExplorerTests.Tree(explorer));
				// The "detecting" placeholder is gone once the scan is complete: one node per adapter.
				Assert.True(StandIn.WaitFor(() => explorer.OnUi(() => tree.NetworkAdapterItems.Count == interfaces.Length
					&& tree.NetworkAdapterNode.Nodes.Cast<TreeNode>().Any(n => n.Text == loopback)), 10));
			}
		}
	}
}
