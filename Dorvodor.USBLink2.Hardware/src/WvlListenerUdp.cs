using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// Listens on UDP for adapter beacons, keeps a dictionary keyed by serial number, and raises a
	/// timeout once an adapter has gone 10 s without a beacon.
	/// </summary>
	public class WvlListenerUdp : IDisposable
	{
		#region Private Constants

		/// <summary>
		/// Longer datagrams are cut to this size by ReceiveFrom, or make it throw.
		/// </summary>
		private const int MaxBeaconSize = 282;
		private const int MonitorInterval = 1 * 1000;
		private const int MonitorTimeout = 10 * 1000;
		#endregion Private Constants

		#region Private Fields

		private Dictionary<string, USBLink2Info> wvls;
		private Thread listenThread;
		private Thread monitorThread;
		private Socket socket;
		private bool running;
		private const int Port = 9297;

		#endregion Private Fields

		#region Public Constructors

		public WvlListenerUdp()
		{
			wvls = new Dictionary<string, USBLink2Info>();
		}

		#endregion Public Constructors

		#region Public Events

		/// <summary>
		/// Event that occurs when a beacon is received from a WVL.
		/// </summary>
		public event WvlBeaconReceivedEventHandler WvlBeaconReceived;

		/// <summary>
		/// Event that occurs when a WVL times out. When a WVL times out it stops sending beacon packets.
		/// </summary>
		public event Usblink2EventHandler WvlTimedOut;

		#endregion Public Events

		#region Public Methods

		/// <summary>
		/// Gets the detected wvls.
		/// </summary>
		/// <returns></returns>
		public USBLink2Info[] GetDetectedWvls()
		{
			// The copy is taken under the lock, so callers and Monitor can walk it while Listen
			// keeps changing the dictionary.
			List<USBLink2Info> toReturn = new List<USBLink2Info>();

			lock(wvls)
			{
				foreach(KeyValuePair<string, USBLink2Info> info in wvls)
				{
					toReturn.Add(info.Value);
				}
			}

			return toReturn.ToArray();
		}

		public void Start()
		{
			// running is set before the threads start, so that Listen, after an interrupted
			// receive, restarts rather than exits.
			running = true;
			if(listenThread == null)
			{
				listenThread = new Thread(new ThreadStart(Listen));
				listenThread.IsBackground = true;
				listenThread.Name = "Wireless WVL2 Listening Thread";
				listenThread.Start();
			}
			if(monitorThread == null)
			{
				monitorThread = new Thread(new ThreadStart(Monitor));
				monitorThread.IsBackground = true;
				monitorThread.Name = "Wireless WVL2 Monitoring Thread";
				monitorThread.Start();
			}
		}

		public void Stop()
		{
			// Clearing running and then closing the socket makes the blocked ReceiveFrom fail and
			// leave the loop.
			running = false;
			if(socket != null)
			{
				socket.Close();
				socket = null;
			}
			if(listenThread != null && listenThread.IsAlive)
			{
				listenThread.Abort();
				listenThread.Join();
			}
			listenThread = null;
			if(monitorThread != null && monitorThread.IsAlive)
			{
				monitorThread.Abort();
				monitorThread.Join();
			}
			monitorThread = null;
			lock(wvls)
			{
				wvls.Clear();
			}
		}

		/// <summary>
		/// Notifies attached listeners that a beacon has been received.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnWvlBeaconReceived(WvlBeaconReceivedEventArgs e)
		{
			if(WvlBeaconReceived != null)
				WvlBeaconReceived(this, e);
		}

		/// <summary>
		/// Notifies attached listeners that a WVL has timed out.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnWvlTimedOut(Usblink2EventArgs e)
		{
			if(WvlTimedOut != null)
				WvlTimedOut(this, e);
		}

		/// <summary>
		/// Implements the Dispose pattern.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
				Stop();
			}
		}

		#endregion Public Methods

		#region Protected Methods

		~WvlListenerUdp()
		{
			Dispose(false);
		}

		#endregion Protected Methods

		#region Private Methods

		private void Listen()
		{
			int bytesReceived;
			string beacon;

			byte[] buffer = new byte[WvlListenerUdp.MaxBeaconSize];
			bool keepListening = true;
			while(keepListening)
			{
				try
				{
					EndPoint localEp = new IPEndPoint(IPAddress.Any, WvlListenerUdp.Port);
					EndPoint remoteEp = new IPEndPoint(IPAddress.Any, 0);
					socket = new Socket(((IPEndPoint)localEp).Address.AddressFamily,
						SocketType.Dgram, ProtocolType.Udp);
					// ReuseAddress lets other programs on this machine bind the same beacon port.
					socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
					socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
					socket.Bind(localEp);

					while(keepListening && socket != null)
					{
						bytesReceived = socket.ReceiveFrom(buffer, SocketFlags.None, ref remoteEp);

						beacon = Encoding.ASCII.GetString(buffer, 0, bytesReceived).TrimEnd(new char[] { '\0' });
						ParseBeacon(beacon);
					}
				}
				catch(SocketException se)
				{
					keepListening = false;
					// Stop's close fails the receive with Interrupted on Windows and TimedOut under
					// Mono: with running cleared, either leaves quietly. A datagram too long for a
					// beacon is dropped and listening goes on.
					if(se.SocketErrorCode == SocketError.Interrupted || se.SocketErrorCode == SocketError.MessageSize || !running)
					{
						// After an interrupt or a long datagram, the loop rebinds only while the
						// listener is still running.
						keepListening = running;
					}
					else
					{
						// Any other socket error shows a message box from this background thread
						// and ends listening.
						MessageBox.Show(se.ErrorCode.ToString("x8") + " : " + se.Message);
					}
				}
				catch(ThreadAbortException)
				{
					keepListening = false;
				}
				finally
				{
					if(socket != null)
					{
						socket.Close();
						socket = null;
					}
				}
			}
		}

		private void Monitor()
		{
			// The empty abort handler swallows the abort, and the runtime then re-raises it, so
			// the thread still ends.
			while(true)
			{
				try
				{
					// For example, a beacon last seen at 12:00:00 is dropped on the first pass
					// after 12:00:10, and the check runs about once a second.
					foreach(USBLink2Info info in GetDetectedWvls())
					{
						if(info.LastSeen.AddMilliseconds(WvlListenerUdp.MonitorTimeout) < DateTime.Now)
						{
							lock(wvls)
							{
								wvls.Remove(info.SerialNumber);
							}
							OnWvlTimedOut(new Usblink2EventArgs(info));
						}
					}
					Thread.Sleep(WvlListenerUdp.MonitorInterval);
				}
				catch(ThreadAbortException)
				{
				}
			}
		}

		private void ParseBeacon(string beacon)
		{
			// A beacon is five fields split by character 1: IP, serial, name, tattle tale and
			// server mode. Beacons with another count, a bad IP, an empty serial or an unknown
			// mode are dropped silently.
			char cDelimiter = (char)1;
			if(String.IsNullOrEmpty(beacon))
				return;
			string[] values = beacon.Split(cDelimiter);
			if(values == null || values.Length != 5)
				return;

			IPAddress ip = null;
			if(!IPAddress.TryParse(values[0], out ip))
				return;
			if(String.IsNullOrEmpty(values[1]))
				return;

			WvlServerMode serverMode = WvlServerMode.None;
			try
			{
				serverMode = (WvlServerMode)Enum.Parse(typeof(WvlServerMode), values[4]);
			}
			catch(Exception)
			{
				return;
			}

			USBLink2Info usblink2Info = new USBLink2Info(values[0], values[1].Trim(), values[2].Trim(),
					values[3], serverMode);
			lock(wvls)
			{
				// A known serial is replaced by the new beacon's values, seen now.
				if(wvls.ContainsKey(usblink2Info.SerialNumber))
					wvls[usblink2Info.SerialNumber] = usblink2Info;
				else
					wvls.Add(usblink2Info.SerialNumber, usblink2Info);
			}

			OnWvlBeaconReceived(new WvlBeaconReceivedEventArgs(values[0], values[1].Trim(),
				values[2].Trim(), values[3], serverMode));
		}

		#endregion Private Methods
	}

	/// <summary>
	/// Event that detects when a WVL has been seen on the network.
	/// </summary>
	public class WvlBeaconReceivedEventArgs : EventArgs
	{
		#region Private Fields

		private string ipAddress;
		private string serialNumber;
		private string name;
		private string tattleTale;
		private WvlServerMode serverMode;

		#endregion Private Fields

		#region Public Constructors

		public WvlBeaconReceivedEventArgs(string ipAddress, string serialNumber, string name,
			string tattleTale, WvlServerMode serverMode)
		{
			this.ipAddress = ipAddress;
			this.serialNumber = serialNumber;
			this.name = name;
			this.tattleTale = tattleTale;
			this.serverMode = serverMode;
		}

		#endregion Public Constructors

		#region Public Properties

		public string IPAddress
		{
			get { return this.ipAddress; }
		}

		public string SerialNumber
		{
			get { return this.serialNumber; }
		}

		public string Name
		{
			get { return this.name; }
		}

		public string TattleTale
		{
			get { return this.tattleTale; }
		}

		/// <summary>
		/// For server mode
		/// </summary>
		public WvlServerMode ServerMode
		{
			get { return serverMode; }
		}

		#endregion Public Properties
	}
}
