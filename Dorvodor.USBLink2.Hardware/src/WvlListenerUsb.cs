using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// Watches one RP1210 client for a USB-Link 2 being plugged in or removed, and raises attached,
	/// detached and settings-change events. Start must run before StartBroadcastListener is set,
	/// because Start creates the wait handle.
	/// </summary>
	public class WvlListenerUsb : IDisposable
	{
		#region Private Fields

		private const short DeviceID = 11;
		private const string Protocol = "USBWIFISETTINGS";

		private bool m_bStop = true;
		private short clientID;
		private Thread hardwareStatusThread;
		private Thread settingsChangeBroadcastListenerThread;

		internal List<UsbDevice> deviceList;
		private EventWaitHandle evListentoWiFiSettingsChangeBroadcast;

		#endregion Private Fields

		#region Public Constructors

		public WvlListenerUsb()
		{
			deviceList = new List<UsbDevice>();

			if (IntPtr.Size != 8)
			{
				// IntPtr.Size tells a 32-bit process from a 64-bit one, so the matching RP1210
				// binding is called. Every RP1210 call in this file makes the same choice.
				clientID = Rp1210Api.RP1210_ClientConnect(0, DeviceID, Protocol, 12000, 12000, 0);
			}
			else
			{
				clientID = Rp1210Api64Bit.RP1210_ClientConnect(0, DeviceID, Protocol, 12000, 12000, 0);
			}
		}

		#endregion Public Constructors

		#region Public Events

		/// <summary>
		/// Occurs when device is attached.
		/// </summary>
		public event DeviceAttachedEventHandler DeviceAttached;

		/// <summary>
		/// Occurs when device is detached.
		/// </summary>
		public event DeviceAttachedEventHandler DeviceDetached;

		/// <summary>
		/// Settings changed broadcast message received
		/// </summary>
		public event DeviceAttachedEventHandler SettingsChangeBroadcastReceived;

		#endregion Public Events

		#region Public Properties

		/// <summary>
		/// Start or Stop broadcast of received settings change notifications from the J1939 bus.
		/// </summary>
		public bool StartBroadcastListener
		{
			set
			{
				if(value)
					evListentoWiFiSettingsChangeBroadcast.Set();
				else
					evListentoWiFiSettingsChangeBroadcast.Reset();
			}
		}

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Gets the detected wvls.
		/// </summary>
		/// <returns></returns>
		public UsbDevice[] GetDetectedUsblink2s()
		{
			return deviceList.ToArray();
		}

		/// <summary>
		/// Notifies attached listeners that a device has been attached.
		/// </summary>
		/// <param name="e">DeviceAttachedEventArgs</param>
		protected virtual void OnDeviceAttached(DeviceAttachedEventArgs e)
		{
			if(DeviceAttached != null)
				DeviceAttached(this, e);
		}


		/// <summary>
		/// Notifies attached listeners that a device has been detached.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnDeviceDetached(DeviceAttachedEventArgs e)
		{
			if(DeviceDetached != null)
				DeviceDetached(this, e);
		}

		private bool DeviceAttach()
		{
			// The wait handle is passed by ref, so it must already exist, which means Start has
			// run.
			UsbDevice device = new UsbDevice(clientID, true, ref evListentoWiFiSettingsChangeBroadcast);

			lock(deviceList)
			{
				deviceList.Add(device);
			}

			OnDeviceAttached(new DeviceAttachedEventArgs(device));

			return true;
		}

		private void CloseUSBLink2IfNotInitialized(short clientID)
		{
			// A client ID of 128 comes back when the adapter is already in use. Only then is a
			// process of that name looked up, and only the first match is touched.
			if(clientID == (short)RP1210_ERROR_CODES.ERR_DLL_NOT_INITIALIZED)
			{
				Process[] proc = Process.GetProcessesByName("CIL7R32");
				if(proc.Length > 0)
				{
					proc[0].Close();
				}
			}
		}

		private void DeviceDetach()
		{
			lock(deviceList)
			{
				// Only a list holding exactly one device is detached. With zero or several entries
				// nothing is removed and no event is raised.
				if(deviceList.Count == 1)
				{
					UsbDevice device = deviceList[0];
					if(device != null)
					{
						deviceList.Remove(device);
						OnDeviceDetached(new DeviceAttachedEventArgs(device));
					}
				}
			}
		}

		public void Start()
		{
			// Start is idempotent for each thread. A second call leaves a running thread alone.
			if(hardwareStatusThread == null)
			{
				// m_bStop is cleared before either thread starts, because both loops exit as soon
				// as they see it set.
				m_bStop = false;
				hardwareStatusThread = new Thread(new ThreadStart(HardwareStatus));
				hardwareStatusThread.IsBackground = true;
				hardwareStatusThread.Name = "USB-Link2 Hardware Status Thread";
				hardwareStatusThread.Start();
			}

			if(settingsChangeBroadcastListenerThread == null)
			{
				// The handle starts unsignalled with manual reset, so the listener stays idle
				// until StartBroadcastListener is set to true.
				evListentoWiFiSettingsChangeBroadcast = new EventWaitHandle(false, EventResetMode.ManualReset);
				settingsChangeBroadcastListenerThread = new Thread(new ThreadStart(SettingsChangeBroadcastMsgListener));
				settingsChangeBroadcastListenerThread.Name = "USB-Link2 Settings Changed Broadcast Listener Thread";
				settingsChangeBroadcastListenerThread.IsBackground = true;
				settingsChangeBroadcastListenerThread.Start();
			}
		}

		public void Stop(bool simulateDetach)
		{
			// The flag is raised before the disconnect, so the status loop exits on its next check
			// instead of reconnecting, and the broadcast listener ends too, also when the status
			// loop has already ended on its own.
			m_bStop = true;
			if((hardwareStatusThread != null) && (hardwareStatusThread.IsAlive))
			{
				if(IntPtr.Size != 8)
				{
					Rp1210Api.RP1210_ClientDisconnect(clientID);
				}
				else
				{
					Rp1210Api64Bit.RP1210_ClientDisconnect(clientID);
				}
				// The next Start connects a new client.
				clientID = (short)RP1210_ERROR_CODES.ERR_DLL_NOT_INITIALIZED;

				hardwareStatusThread.Join();
			}
			hardwareStatusThread = null;
			if(settingsChangeBroadcastListenerThread != null)
			{
				settingsChangeBroadcastListenerThread.Join();
				settingsChangeBroadcastListenerThread = null;
			}

			//If sensitivity switch is turned off after attached device, need to manually detach the device.
			if(simulateDetach)
			{
				// DeviceDetach is called once per device in a snapshot. It only acts when exactly
				// one device is listed, so at most one detach event fires.
				foreach(UsbDevice usbDevice in this.GetDetectedUsblink2s())
				{
					DeviceDetach();
				}
			}

			// The list is cleared even without simulateDetach, so no stale device survives a
			// restart.
			deviceList.Clear();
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
				this.Stop(false);
				if(evListentoWiFiSettingsChangeBroadcast != null)
				{
					evListentoWiFiSettingsChangeBroadcast.Close();
				}
			}
		}

		#endregion Public Methods

		#region Protected Methods

		~WvlListenerUsb()
		{
			// In the finalizer, only IDs below 128 are disconnected, because 128 and above are
			// connect error codes rather than live clients.
			if(clientID < 128)
			{
				if(IntPtr.Size != 8)
				{ Rp1210Api.RP1210_ClientDisconnect(clientID); }
				else
				{ Rp1210Api64Bit.RP1210_ClientDisconnect(clientID); }
			}
			Dispose(false);
		}

		/// <summary>
		/// Notifies attached listeners of settings changed broadcast message received
		/// </summary>
		protected virtual void OnSettingsChangedBroadcastMsgReceived()
		{
			// This mirrors DeviceDetach: the event fires only while exactly one device is known.
			lock(deviceList)
			{
				if(this.deviceList.Count == 1)
				{
					UsbDevice device = this.deviceList[0];
					if(device != null && this.SettingsChangeBroadcastReceived != null)
						this.SettingsChangeBroadcastReceived(this, new DeviceAttachedEventArgs(device));
				}
			}
		}

		#endregion Protected Methods

		#region Private Methods

		private void HardwareStatus()
		{
			short status = 0;
			byte[] returnVal = new byte[16];
			byte[] data = new byte[1] { 0x01 };

			while(!m_bStop)
			{
				// IDs above 127 are connect failures. The loop waits 500 ms, retries the connect,
				// and skips polling until a valid ID comes back.
				if(clientID > 127)
				{
					Thread.Sleep(500);

					//Retry for client connection
					if(IntPtr.Size != 8)
					{
						clientID = Rp1210Api.RP1210_ClientConnect(0, DeviceID, Protocol, 12000, 12000, 0);
					}
					else
					{
						clientID = Rp1210Api64Bit.RP1210_ClientConnect(0, DeviceID, Protocol, 12000, 12000, 0);
					}

					if(clientID > 127)
					{
						//Special case - Need to close USB-Link2 from its application thread running in background.
						//If USB-Link2 is already connected and in use, client connection call return error code 128.
						CloseUSBLink2IfNotInitialized(clientID);
					}
					continue;
				}

				try
				{
					if(IntPtr.Size != 8)
					{
						status = Rp1210Api.RP1210_GetHardwareStatus(clientID, returnVal, (short)returnVal.Length, 0);
					}
					else
					{
						status = Rp1210Api64Bit.RP1210_GetHardwareStatus(clientID, returnVal, (short)returnVal.Length, 0);
					}

					// ERR_CLIENT_DISCONNECTED ends the loop entirely; Stop still ends the broadcast listener
					// and lets Start begin polling again.
					if(status == (short)RP1210_ERROR_CODES.ERR_CLIENT_DISCONNECTED)
					{
						//The other client is connected and active.
						break;
					}
					else if(status == (short)RP1210_ERROR_CODES.ERR_HARDWARE_NOT_RESPONDING)
					{
						//There is no physical device plugged in - i.e. disconnect case.
						DeviceDetach();

						//Stop Scanning
						data[0] = 0;

						if(IntPtr.Size != 8)
						{
							Rp1210Api.RP1210_SendCommand((short)ControlCommand.CMD_SCAN_ENABLE, clientID, data, (short)data.Length);
						}
						else
						{
							Rp1210Api64Bit.RP1210_SendCommand((short)ControlCommand.CMD_SCAN_ENABLE, clientID, data, (short)data.Length);
						}
					}
					else if(status == 0 && (returnVal[0] & 0x01) == 0x01)
					{
						//Device plugged in - i.e. device connect case.
						data[0] = 1;

						if(IntPtr.Size != 8)
						{
							Rp1210Api.RP1210_SendCommand((short)ControlCommand.CMD_CLEAR_ALL, clientID, null, 0);
							Rp1210Api.RP1210_SendCommand((short)ControlCommand.CMD_SCAN_ENABLE, clientID, data, (short)data.Length);
						}
						else
						{
							Rp1210Api64Bit.RP1210_SendCommand((short)ControlCommand.CMD_CLEAR_ALL, clientID, null, 0);
							Rp1210Api64Bit.RP1210_SendCommand((short)ControlCommand.CMD_SCAN_ENABLE, clientID, data, (short)data.Length);
						}

						// This pause lets the adapter settle before the device is added and
						// announced.
						Thread.Sleep(150);

						DeviceAttach();
					}

					//Connection status must be checked after 150ms. If not, Rp1210Api.RP1210_GetHardwareStatus returns error
					//128. This is the exact as CIL7 App because of timeout of 150ms.
					if(IntPtr.Size != 8)
					{
						status = Rp1210Api.RP1210_GetHardwareStatus(clientID, returnVal, (short)returnVal.Length, 1);
					}
					else
					{
						status = Rp1210Api64Bit.RP1210_GetHardwareStatus(clientID, returnVal, (short)returnVal.Length, 1);
					}

					// Setting the ID to ERR_DLL_NOT_INITIALIZED sends the next loop pass into the reconnect branch
					// above.
					if(status == (short)RP1210_ERROR_CODES.ERR_DLL_NOT_INITIALIZED)
					{
						clientID = (short)RP1210_ERROR_CODES.ERR_DLL_NOT_INITIALIZED;
						DeviceDetach();
					}
				}
				catch(ThreadAbortException)
				{
					Thread.Sleep(1000);
				}
			}
		}

		/// <summary>
		/// Listen to wifi settings changed broadcast notification.
		/// </summary>
		private void SettingsChangeBroadcastMsgListener()
		{
			short status = -1;
			byte[] msg = null;
			while(!m_bStop)
			{
				// The one-second wait lets the loop notice m_bStop while listening is switched
				// off.
				if(evListentoWiFiSettingsChangeBroadcast.WaitOne(1000))
				{
					// A fresh 256-byte buffer for each read keeps bytes from an earlier message
					// out of the match test.
					msg = new byte[256];
					status = -1;
					if(IntPtr.Size != 8)
					{
						status = Rp1210Api.RP1210_ReadMessage(this.clientID, msg, (short)msg.Length, 0);
					}
					else
					{
						status = Rp1210Api64Bit.RP1210_ReadMessage(this.clientID, msg, (short)msg.Length, 0);
					}
					//The Wi-Fi Settings Changed broadcast message is 9 bytes long.
					//message[4] = 0x3 and message[5] = 0x3 and message[8] = 0xff is used to 
					//identify the Wi-Fi Settings Changed broadcast message.
					if(status == 9 && msg[4] == 0x3 && msg[5] == 0x3 && msg[8] == 0xff)
					{
						OnSettingsChangedBroadcastMsgReceived();
					}
					Thread.Sleep(1000);//1sec wait so that the loop doesn't spin too tightly while we are connected.
				}
			}
		}
		#endregion Private Methods
	}
}
