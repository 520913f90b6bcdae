using System;
using System.Linq;
using System.Windows.Forms;
using Dorvodor.USBLink2.Controls;
using Dorvodor.USBLink2.GUI;
using Dorvodor.USBLink2.Hardware;
using Xunit;

namespace Dorvodor.Tests
{
	public class ExplorerTests
	{
		internal static Usblink2TreeView Tree(ExplorerRun explorer)
		{
			return (Usblink2TreeView)ExplorerRun.Field(explorer.MainForm, "usblink2TreeView1");
		}

		internal static USBLink2Info WaitForAdapter(ExplorerRun explorer, string serial)
		{
			USBLink2Info found = null;
			// Polls for up to 15 seconds and reads the tree's items on the UI thread each time.
			// The assignment inside the condition keeps the last match so it can be returned.
			Assert.True(StandIn.WaitFor(() => (found = explorer.OnUi(() => Tree(explorer).Usblink2InfoItems.Cast<USBLink2Info>().FirstOrDefault(i => i.SerialNumber == serial))) != null, 15));
			return found;
		}

		[Fact]
		public void StartedExplorerListsTheAdapterInItsTree()
		{
			using (StandIn.Network("EXP100"))
			using (ExplorerRun explorer = new ExplorerRun())
			{
				USBLink2Info info = WaitForAdapter(explorer, "EXP100");
				string text = explorer.OnUi(() => Tree(explorer).GetUsblink2TreeNode(info).Text);
				Assert.Contains("Net EXP100", text);
				Assert.True(explorer.OnUi(() => explorer.MainForm.Visible));
			}
		}

		[Fact]
		public void SelectButtonMakesTheAdapterSelectedInTheTrayAndKeepsIt()
		{
			// A manager built outside the explorer first stores a different adapter as selected,
			// so the checks cannot pass on a choice saved by an earlier run.
			using (USBLink2Manager manager = new USBLink2Manager(new Control()))
			{
				manager.SelectedUsblink2 = new USBLink2Info("127.0.0.9", "OTHER", "Other", "1", WvlServerMode.ConfigurationFullAccess);
			}

			using (StandIn.Network("EXP200"))
			using (ExplorerRun explorer = new ExplorerRun())
			{
				USBLink2Info info = WaitForAdapter(explorer, "EXP200");
				NotifyIcon icon = (NotifyIcon)ExplorerRun.Field(explorer.Tray, "notifyIcon1");
				// Before Select is clicked, the tray text must not name the new adapter.
				Assert.DoesNotContain("EXP200", explorer.OnUi(() => icon.Text));
				explorer.OnUi(() =>
				{
					Tree(explorer).SelectedNode = Tree(explorer).GetUsblink2TreeNode(info);
					((Button)ExplorerRun.Field(explorer.MainForm, "buttonSelect")).PerformClick();
				});
				Assert.Contains("EXP200", explorer.OnUi(() => icon.Text));
				Assert.False(explorer.OnUi(() => ((Button)ExplorerRun.Field(explorer.MainForm, "buttonSelect")).Enabled));
				Assert.Equal("Inline 7 is selected in the drop-down list below. If necessary, configure the Inline 7 below.", explorer.OnUi(() => ((Label)ExplorerRun.Field(explorer.MainForm, "labelSelect")).Text));
			}

			// A fresh manager created after the explorer has shut down must read back EXP200. This
			// shows the selection was saved, not only held in memory.
			using (USBLink2Manager manager = new USBLink2Manager(new Control()))
			{
				Assert.Equal("EXP200", manager.SelectedUsblink2.SerialNumber);
			}
		}

		[Fact]
		public void MuxAdapterIsShownWithoutTheWirelessChoice()
		{
			using (StandIn.Network("EXP300", "devicetype=5"))
			using (ExplorerRun explorer = new ExplorerRun())
			{
				USBLink2Info info = WaitForAdapter(explorer, "EXP300");
				explorer.OnUi(() => Tree(explorer).SelectedNode = Tree(explorer).GetUsblink2TreeNode(info));
				// For this device type, the wireless radio button must stay unchecked after the
				// node is selected.
				Assert.False(explorer.OnUi(() => ((RadioButton)ExplorerRun.Field(explorer.MainForm, "radioButtonWireless")).Checked));
				Assert.Equal(Usblink2DeviceType.INLINE7_AT_PCMUX, info.DeviceType);
			}
		}

		[Fact]
		public void ShowEventBringsUpTheHiddenMainWindow()
		{
			using (ExplorerRun explorer = new ExplorerRun(hidden: true))
			{
				Assert.Null(explorer.OnUi(() => explorer.MainForm));
				Assert.Equal("No Inline 7s are detected.", explorer.OnUi(() => ((NotifyIcon)ExplorerRun.Field(explorer.Tray, "notifyIcon1")).Text));
				// Calls the static SetShowEvent on the internal ApplicationEvents type by
				// reflection. The main form must then exist and be visible within five seconds.
				ExplorerRun.Call(typeof(TrayService).Assembly.GetType("Dorvodor.USBLink2.GUI.ApplicationEvents"), "SetShowEvent");
				Assert.True(StandIn.WaitFor(() => explorer.OnUi(() => explorer.MainForm != null && explorer.MainForm.Visible), 5));
				explorer.OnUi(() => explorer.MainForm.Close());
				Assert.False(explorer.OnUi(() => explorer.MainForm.Visible));
			}
		}
	}
}
