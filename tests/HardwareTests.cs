using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Dorvodor.USBLink2.Hardware;
using Xunit;

namespace Dorvodor.Tests
{
	public class HardwareTests
	{
		[Fact]
		public void BeaconOnLoopbackIsReportedWithSerialAndAddress()
		{
			using (WvlListenerUdp listener = new WvlListenerUdp())
			using (ManualResetEvent received = new ManualResetEvent(false))
			using (UdpClient sender = new UdpClient())
			{
				WvlBeaconReceivedEventArgs beacon = null;
				listener.WvlBeaconReceived += (s, e) => { beacon = e; received.Set(); };
				listener.Start();
				byte[] datagram = Encoding.ASCII.GetBytes("127.0.0.1\u0001SN1234\u0001Truck\u00017\u00011");
				for (int i = 0; i < 20 && !received.WaitOne(250); i++)
				{
					sender.Send(datagram, datagram.Length, new IPEndPoint(IPAddress.Loopback, 9297));
				}
				Assert.NotNull(beacon);
				Assert.Equal("SN1234", beacon.SerialNumber);
				Assert.Equal("127.0.0.1", beacon.IPAddress);
				Assert.Equal(WvlServerMode.ConfigurationFullAccess, beacon.ServerMode);
				Assert.Single(listener.GetDetectedWvls());
			}
		}
	}
}
