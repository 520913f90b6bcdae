/*
 * Checks device discovery and client commands against adapter processes and the USB settings file
 * that StandIn sets up. Manager tests attach USBLink2Added and USBLink2Removed handlers before
 * Start, then poll the collected lists with StandIn.WaitFor, because the events arrive on their
 * own schedule. Client tests connect, open a config session, send set, get or transfer calls and
 * then end the session. Every call returns a bool for success. Disposing a StandIn stops the
 * beacons or unplugs the USB adapter, and that is how removal is triggered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dorvodor.USBLink2.Hardware;
using Xunit;

namespace Dorvodor.Tests
{
	public class HardwareTests
	{
		[Fact]
		public void NetworkAdapterIsFoundReadAndDroppedWhenItStopsBeaconing()
		{
			// The event handlers fill these lists, and the test reads them only after WaitFor has
			// seen a nonzero count.
			List<USBLink2Info> added = new List<USBLink2Info>(), removed = new List<USBLink2Info>();
			// The extra "firmware=" line is appended after StandIn.Settings' defaults and later
			// comes back as FirmwareVersion.
			using (StandIn adapter = StandIn.Network("NET100", "firmware=0.016050"))
			using (USBLink2Manager manager = new USBLink2Manager(new Control()))
			{
				manager.USBLink2Added += (s, e) => added.Add(e.USBLink2Info);
				manager.USBLink2Removed += (s, e) => removed.Add(e.USBLink2Info);
				// The handlers are attached first so that the first detection cannot fire before
				// anyone is listening.
				manager.Start();
				Assert.True(StandIn.WaitFor(() => added.Count > 0, 10));
				USBLink2Info info = added[0];
				Assert.Equal("NET100", info.SerialNumber);
				// The name comes from the "Net " + serial that StandIn.Network writes.
				Assert.Equal("Net NET100", info.Name);
				Assert.Equal("0.016050", info.FirmwareVersion);
				Assert.Equal("127.0.0.1", info.IPAddress);
				Assert.Equal("Shop", info.Ssid);
				Assert.Equal("00:1A:2B:3C:4D:5E", info.MacAddress);
				Assert.Equal("5/12/2024", info.NodeWarrantyStart);
				// The settings file holds security=2, and this asserts that it is read as
				// Security.Wpa.
				Assert.Equal(Security.Wpa, info.NetworkAuthentication);
				// This early Dispose kills the process and sets it to null, so the using block's
				// second Dispose only deletes the already-missing settings file again.
				adapter.Dispose();
				// Removal gets 15 seconds, more than the 10 allowed for detection.
				Assert.True(StandIn.WaitFor(() => removed.Count > 0, 15));
				Assert.Equal("NET100", removed[0].SerialNumber);
			}
		}

		[Fact]
		public void UsbAdapterIsAttachedReadAndDetached()
		{
			List<USBLink2Info> added = new List<USBLink2Info>(), removed = new List<USBLink2Info>();
			using (USBLink2Manager manager = new USBLink2Manager(new Control()))
			{
				manager.USBLink2Added += (s, e) => added.Add(e.USBLink2Info);
				manager.USBLink2Removed += (s, e) => removed.Add(e.USBLink2Info);
				manager.Start();
				// Writing the USB settings file is the plug-in, and deleting it when the block
				// ends is the unplug.
				using (StandIn.Usb("USB200"))
				{
					Assert.True(StandIn.WaitFor(() => added.Count > 0, 10));
					Assert.Equal("USB200", added[0].SerialNumber);
					Assert.Equal(Usblink2ConnectionType.Usb, added[0].ConnectionType);
					Assert.Equal("Usb USB200", added[0].Name);
					// Beacons of the same adapter over Wi-Fi leave it listed as a USB adapter.
					using (StandIn.Network("USB200"))
					{
						// The fixed sleep lets network beacons for the same serial arrive.
						// Assert.Single also checks that the adapter is not listed twice.
						System.Threading.Thread.Sleep(3000);
						Assert.Equal(Usblink2ConnectionType.Usb, Assert.Single(manager.GetDetectedUsblink2s()).ConnectionType);
					}
				}
				Assert.True(StandIn.WaitFor(() => removed.Count > 0, 10));
				Assert.Equal("USB200", removed[0].SerialNumber);
			}
		}

		[Fact]
		public void SetCommandsChangeTheAdapterSettings()
		{
			using (StandIn.Network("NET400"))
			using (USBLink2Client client = new USBLink2Client(new USBLink2Info("127.0.0.1", "NET400", "", "", WvlServerMode.None)))
			{
				client.Connect();
				WvlServerMode mode = WvlServerMode.None;
				// A config session has to be open before the set commands are sent. The mode is
				// passed by ref.
				Assert.True(client.StartConfigSession(ref mode));
				Assert.True(client.SetSsid("Garage"));
				Assert.True(client.SetOperatingModeAndFrequency(OperatingMode.AdHoc, Frequency.GHz5_0));
				Assert.True(client.SetNetworkKey("newkey12", 2));
				// Settings are applied before the reads, so the get calls see the new values.
				Assert.True(client.ApplySettings());
				string ssid = null, key = null;
				short index = 0;
				// The starting values differ from the expected ones, so the asserts below prove
				// that each get wrote its ref argument.
				OperatingMode operatingMode = OperatingMode.None;
				Frequency frequency = Frequency.Automatic;
				Assert.True(client.GetSsid(ref ssid));
				Assert.True(client.GetOperatingModeAndFrequency(ref operatingMode, ref frequency));
				Assert.True(client.GetNetworkKey(ref key, ref index));
				Assert.True(client.EndConfigSession());
				Assert.Equal("Garage", ssid);
				Assert.Equal(OperatingMode.AdHoc, operatingMode);
				Assert.Equal(Frequency.GHz5_0, frequency);
				Assert.Equal("newkey12", key);
				Assert.Equal(2, index);
			}
		}

		[Fact]
		public void FileTransferReportsProgressToCompletion()
		{
			// Each byte is i*7 truncated to a byte. For example, i=40 gives 280, which wraps to
			// 24.
			byte[] file = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();
			List<FileTransferredEventArgs> progress = new List<FileTransferredEventArgs>();
			using (StandIn adapter = StandIn.Network("NET500"))
			using (USBLink2Client client = new USBLink2Client(new USBLink2Info("127.0.0.1", "NET500", "", "", WvlServerMode.None)))
			{
				client.FileTransferred += (s, e) => progress.Add(e);
				client.Connect();
				WvlServerMode mode = WvlServerMode.None;
				Assert.True(client.StartConfigSession(ref mode));
				Assert.True(client.TransferFile(new MemoryStream(file), WvlTransferFileType.Firmware, "update.rpm"));
				// More than one report means the file went over in several chunks.
				Assert.True(progress.Count > 1);
				Assert.True(progress.Last().TransferComplete);
				// The adapter saves received files in its Files folder under the name it was sent.
				Assert.Equal(file, File.ReadAllBytes(Path.Combine(adapter.Files, "update.rpm")));
				// A stream not at its start runs out before its length: the transfer fails.
				bool partial = true;
				// Position 1000 leaves 4000 of the 5000 bytes to read. The transfer runs on a
				// background thread so that a hang fails the Join instead of blocking the test.
				System.Threading.Thread transfer = new System.Threading.Thread(() => partial = client.TransferFile(new MemoryStream(file) { Position = 1000 }, WvlTransferFileType.Firmware, "part.rpm")) { IsBackground = true };
				transfer.Start();
				Assert.True(transfer.Join(20000));
				Assert.False(partial);
				client.EndConfigSession();
			}
		}
	}
}
