/*
 * Carries byte traffic to one device over TCP port 1717 at a stored IPv4 address. Connect builds
 * the socket on first use with 1000 ms send and receive timeouts, then waits at most 100 ms for
 * the connection; on a timeout it discards the socket so the next Connect starts over. Send and
 * Receive log and swallow exceptions, returning 0. Disconnect and Dispose close and null the
 * socket.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// Summary description for WvlCommTcp.
	/// </summary>
	public class WvlCommTcp : IWvlComm, IDisposable
	{
		#region Private Constants

		private const int PORT = 1717;
		private const int RX_TIMEOUT = 1000;
		private const int TX_TIMEOUT = 1000;
		private const int CONNECT_TIMEOUT = 100;

		#endregion Private Constants

		#region Private Fields

		private string ipAddress;

		private Socket socket;

		#endregion Private Fields

		#region Public Constructors

		public WvlCommTcp(string ipAddress)
		{
			this.ipAddress = ipAddress;
		}

		#endregion Public Constructors

		#region Public Properties

		public bool Connected
		{
			get
			{
				// False before the first Connect, after Disconnect, and after a timed-out connect.
				if(socket == null)
					return false;
				return socket.Connected;
			}
		}

		/// <summary>
		/// Both timeout properties read the socket directly, so they need a prior Connect that left
		/// the socket in place.
		/// </summary>
		public int ReceiveTimeout
		{
			get { return socket.ReceiveTimeout; }
			set { socket.ReceiveTimeout = value; }
		}

		public int SendTimeout
		{
			get { return socket.SendTimeout; }
			set { socket.SendTimeout = value; }
		}

		public int OptimumPacketLength
		{
			get { return 1408; }
		}

		#endregion Public Properties

		#region Public Methods

		public void Connect()
		{
			try
			{
				if(socket == null)
				{
					socket = new Socket(AddressFamily.InterNetwork,
						SocketType.Stream, ProtocolType.Tcp);

					socket.ReceiveTimeout = WvlCommTcp.RX_TIMEOUT;
					socket.SendTimeout = WvlCommTcp.TX_TIMEOUT;
				}

				// An already connected socket is kept as it is, so repeated Connect calls are
				// harmless.
				if(!socket.Connected)
				{
					IPAddress ip = IPAddress.None;
					// An address that does not parse leaves the socket created but unconnected,
					// with no error raised.
					if(IPAddress.TryParse(ipAddress, out ip))
					{
						EndPoint ep = new IPEndPoint(ip,
							WvlCommTcp.PORT);
						IAsyncResult result = socket.BeginConnect(ep, null, null);
						// A refused connect throws from EndConnect into the catch blocks below,
						// leaving an unconnected socket that the next Connect retries.
						if(result.AsyncWaitHandle.WaitOne(WvlCommTcp.CONNECT_TIMEOUT, false))
						{
							socket.EndConnect(result);
						}
						else
						{
							socket.Close();
							socket = null;
						}
					}
				}
			}
			catch(SocketException ex)
			{
				Debug.WriteLine(ex.Message);
			}
			catch(Exception ex)
			{
				Debug.WriteLine(ex.Message);
			}
		}

		public void Disconnect()
		{
			Disconnect(true);
		}

		/// <summary>
		/// The socket is closed and nulled even when reuseSocket is true.
		/// </summary>
		public void Disconnect(bool reuseSocket)
		{
			if(socket != null)
			{
				if(socket.Connected)
				{
					socket.Shutdown(SocketShutdown.Both);
					socket.Disconnect(reuseSocket);
				}
				socket.Close();
				socket = null;
			}
		}

		public int Send(byte[] buffer, int offset, int length)
		{
			int bytesSent = 0;

			try
			{
				// Any exception, including one from a null socket, makes this return 0.
				bytesSent = socket.Send(buffer, offset, length, SocketFlags.None);
				Debug.WriteLine("WvlCommTcp.Send: socket=" + socket.GetHashCode().ToString("x8") + ", offset=" + offset + ", length=" + length);
			}
			catch(Exception ex)
			{
				Debug.WriteLine(ex.Message);
			}

			return bytesSent;
		}

		public int Receive(byte[] buffer, int offset, int length)
		{
			int bytesReceived = 0;

			try
			{
				// Returns 0 when the 1000 ms timeout expires, on any exception, and also when the
				// peer closes.
				bytesReceived = socket.Receive(buffer, offset, length, SocketFlags.None);
			}
			catch(Exception ex)
			{
				Debug.WriteLine(ex.Message);
			}

			return bytesReceived;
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
				this.Disconnect();
			}
		}

		#endregion Public Methods

		#region Protected Methods

		~WvlCommTcp()
		{
			Dispose(false);
		}

		#endregion Protected Methods

		#region Private Methods

		/// <summary>
		/// For logging purpose
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		private static string GetHexBufferString(byte[] buffer, int length)
		{
			StringBuilder sb = new StringBuilder();
			if(buffer != null)
			{
				for(int i = 0; i < length; i++)
				{
					// For example, bytes 0x0A and 0xFF with length 2 give "0x0A 0xFF".
					sb.Append("0x" + buffer[i].ToString("X2") + " ");
				}
			}
			return sb.ToString().Trim();
		}

		#endregion Private Methods
	}
}
