using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dorvodor.USBLink2.Controls;
using Dorvodor.USBLink2.Hardware;
using Xunit;

namespace Dorvodor.Tests
{
	public class ControlsTests
	{
		[Fact]
		public void AdapterInTheTreeShowsItsDetailsAndSelectInItsMenuRaisesUsblink2Select()
		{
			using (StandIn.Network("TREE600"))
			using (Form form = new Form())
			{
				USBLink2Info info = new USBLink2Info("127.0.0.1", "TREE600", "", "", WvlServerMode.None);
				Assert.True(USBLink2Manager.GetWvlConfiguration(info));
				Usblink2TreeView tree = new Usblink2TreeView { AssociateUsblink2ContextMenu = true, Dock = DockStyle.Fill };
				List<USBLink2Info> selected = new List<USBLink2Info>();
				tree.Usblink2Select += (s, e) => selected.Add(e.USBLink2Info);
				form.Controls.Add(tree);
				form.Show();

				tree.Usblink2InfoItems.Add(info);
				Usblink2TreeNode node = tree.GetUsblink2TreeNode(info);
				Assert.Same(tree.Usblink2InfoNode, node.Parent);
				Assert.Equal("Net TREE600", node.Text);
				string[] details = node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
				Assert.Contains("Serial number: TREE600", details);
				Assert.Contains("IP address: 127.0.0.1", details);
				Assert.Contains("SSID: Shop", details);
				Assert.Contains("Authentication type: WPA Pre-Shared Key", details);

				tree.SelectedNode = node;
				// Select is found by its text and clicked while the node is selected. The event
				// must then report this very info object, exactly once.
				node.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Select").PerformClick();
				Assert.Same(info, Assert.Single(selected));
			}
		}

		[Fact]
		public void FadingFormWithoutFadeInClosesItself()
		{
			using (FadingForm form = new FadingForm { AutoClose = true, AutoCloseDuration = 200 })
			{
				form.Show();
				// With AutoCloseDuration at 200, the form must stop being visible within the
				// two-second wait.
				Assert.True(ValToolTests.Pump(() => !form.Visible, 2));
			}
		}

		[Fact]
		public void AdapterReportedThroughAnotherInfoIsFoundAndRemovedBySerialNumber()
		{
			using (Usblink2TreeView tree = new Usblink2TreeView())
			{
				USBLink2Info listed = new USBLink2Info("127.0.0.1", "SN700", "Shop", "", WvlServerMode.None);
				tree.Usblink2InfoItems.Add(listed);
				// Unconfigured adapters have no serial number: each is its own.
				tree.Usblink2InfoItems.Add(new USBLink2Info("127.0.0.2", "", "", "", WvlServerMode.None));
				tree.Usblink2InfoItems.Add(new USBLink2Info("127.0.0.3", "", "", "", WvlServerMode.None));
				Assert.Equal(3, tree.Usblink2InfoNode.Nodes.Count);

				USBLink2Info timedOut = new USBLink2Info("127.0.0.1", "SN700", "Shop", "", WvlServerMode.None);
				// A separate info object with the same serial number finds the listed node, so the
				// match does not depend on object identity.
				Assert.Same(listed, tree.GetUsblink2TreeNode(timedOut).UsbLink2Info);
				Assert.True(tree.Usblink2InfoItems.Remove(timedOut));
				Assert.Equal(2, tree.Usblink2InfoNode.Nodes.Count);
				// After removal the original object has no node, while the two entries without a
				// serial number remain.
				Assert.Null(tree.GetUsblink2TreeNode(listed));
			}
		}
	}
}
