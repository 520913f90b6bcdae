using System;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// Implements interface IWvlComm for USB-Link 2
	/// </summary>
	public class WvlCommUsb : IWvlComm, IDisposable
	{
		#region Private Fields

		private UsbDevice usbDevice;
		/// <summary>
		/// Timeouts are in milliseconds and only limit Receive's polling loop. Send ignores sendTimeout.
		/// </summary>
		private int receiveTimeout = 2000;
		private int sendTimeout = 2000;

		#endregion Private Fields

		#region Public Constructors

		public WvlCommUsb(UsbDevice usbDevice)
		{
			if(usbDevice == null)
				throw new ArgumentNullException("usbDevice");

			this.usbDevice = usbDevice;
		}

		#endregion Public Constructors

		#region Private Properties

		/// <summary>
		/// Gets the USB-Link 2's RP1210 ID.
		/// </summary>
		private short ClientId
		{
			get { return this.usbDevice.RP1210ID; }
		}

		#endregion Private Properties

		#region Public Methods

		/// <summary>
		/// For logging purpose
		/// </summary>
		/// <param name="buffer"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		public static string GetHexBufferString(byte[] buffer, uint length)
		{
			StringBuilder sb = new StringBuilder();
			if(buffer != null)
			{
				for(int i = 0; i < length; i++)
				{
					sb.Append("0x" + buffer[i].ToString("X2") + " ");
				}
			}

			return sb.ToString().Trim();
		}

		#endregion Public Methods

		#region IWvlComm Members

		/// <summary>
		/// Returns connected status.
		/// </summary>
		public bool Connected
		{
			get { return this.usbDevice.ConnectedStatus; }
		}

		public int ReceiveTimeout
		{
			get { return this.receiveTimeout; }
			set { receiveTimeout = value; }
		}

		public int SendTimeout
		{
			get { return this.sendTimeout; }
			set { sendTimeout = value; }
		}

		public int OptimumPacketLength
		{
			get { return 1024; }
		}

		public void Connect()
		{
			// The listener is turned off while this channel is open, so it does not take data
			// meant for Receive.
			this.usbDevice.SetSettingsBroadcastListener = false;
		}

		public void Disconnect()
		{
			this.usbDevice.SetSettingsBroadcastListener = true;
		}

		public void Disconnect(bool reuseSocket)
		{
			this.usbDevice.SetSettingsBroadcastListener = true;
		}

		public int Send(byte[] buffer, int offset, int length)
		{
			//// The returned bytesSent indicates the total number of bytes sent.
			uint bytesSent = 0;

			short status = 0;
			if(offset != 0)
			{
				byte[] message = new byte[length];
				Array.Copy(buffer, offset, message, 0, length);
				buffer = message;
			}
			if(IntPtr.Size != 8)
			{
				status = Rp1210Api.RP1210_SendMessage(this.ClientId, buffer, (short)length, 0, 0);
			}
			else
			{
				status = Rp1210Api64Bit.RP1210_SendMessage(ClientId, buffer, (short)length, 0, 0);
			}
			// A failed send reports no bytes sent.
			if(status == 0) bytesSent = (uint)length;
			Debug.WriteLine(string.Format("WvlCommUsb.Send: ClientID={0}, Length={1}, Hex: {2}", this.ClientId, length, GetHexBufferString(buffer, bytesSent)));

			return (int)bytesSent;
		}

		public int Receive(byte[] buffer, int offset, int length)
		{
			short status = 0;
			int loopTimeWaited = 0; //ms

			byte[] tempBuffer = new byte[length];

			do
			{
				if(IntPtr.Size != 8)
				{
					status = Rp1210Api.RP1210_ReadMessage(this.ClientId, tempBuffer, (short)length, 0);
				}
				else
				{
					status = Rp1210Api64Bit.RP1210_ReadMessage(this.ClientId, tempBuffer, (short)length, 0);
				}

				// Each reply starts with 4 bytes that are dropped, and the rest is copied to
				// buffer[0], ignoring offset. For example, status 20 copies 16 bytes and returns
				// 16.
				if(status > 4)
				{
					//because in Custom we use offset=0...
					Array.Copy(tempBuffer, 4, buffer, 0, status - 4);
					status -= 4;
					break;
				}
				else if(status < 0)
				{
					break;
				}
				else
				{
					// Empty reads of up to 4 bytes are retried every 50 ms. With a 2000 ms timeout
					// that is about 41 tries, and then 0 is returned, as nothing was copied.
					status = 0;
					Thread.Sleep(50);
					loopTimeWaited += 50;
				}
			} while(loopTimeWaited <= this.ReceiveTimeout);

			return status;
		}

		#endregion IWvlComm Members

		#region IDisposable Members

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

		~WvlCommUsb()
		{
			Dispose(false);
		}

		#endregion IDisposable Members
	}
}
