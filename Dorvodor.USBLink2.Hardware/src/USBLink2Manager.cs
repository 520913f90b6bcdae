/*
 * Keeps a live list of adapters, keyed by serial number, that are found by UDP beacon or USB
 * attachment, and tells the UI about additions, removals and changes. The beacon and USB handlers
 * look entries up under a lock on the shared dictionary. They read each adapter's settings through
 * GetWvlConfiguration, which a static lock serializes, and then add, update or remove the entry.
 * Events are raised through the owner control's Invoke, outside the lock. The selected adapter is
 * saved to an INI file under local application data and reloaded at construction. Call Start to
 * begin listening, Stop to halt and Dispose to release both listeners.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Dorvodor.USBLink2.Hardware
{
	public class USBLink2Manager : IDisposable
	{
		#region Fields

		/// <summary>
		/// Buffer size for INI reads; GetPrivateProfileString truncates longer values to fit.
		/// </summary>
		private const int maxIniValueLength = 255;
		/// <summary>
		/// Entry for the one USB-attached adapter, or null; only the USB handlers set or clear it,
		/// and a second attached device is ignored while it is set.
		/// </summary>
		private USBLink2Info usbWvl;			// "some day" we may have more than one USB WVL connected "at the same time"
		/// <summary>
		/// The selected adapter; it starts as the record read from the INI file, whose serial is
		/// empty when none was saved.
		/// </summary>
		private USBLink2Info selectedWvl;
		/// <summary>
		/// Listed adapters keyed by serial number; listener threads and the owner thread both use
		/// it, so every access locks on the dictionary itself.
		/// </summary>
		private Dictionary<string, USBLink2Info> usblink2s;
		private WvlListenerUdp wvlListenerUdp;
		private WvlListenerUsb wvlListenerUsb;
		/// <summary>
		/// Control whose Invoke moves event raising onto its own thread.
		/// </summary>
		private Control owner;
		/// <summary>
		/// Static lock shared by all instances, so only one configuration session talks to any
		/// adapter at a time.
		/// </summary>
		private static object syncObj;
		/// <summary>
		/// Full path of the INI file holding the selected adapter and display settings; the static
		/// constructor sets it.
		/// </summary>
		public static string Wvl2ExplorerIni;
        /// <summary>
        /// Path of the XML infrastructure profile beside the executable;
        /// GetInfrastructureConfigurationFromXML reads it.
        /// </summary>
        public static string InfrastructureConfigFile;

		#endregion

		#region Events

		public event Usblink2EventHandler USBLink2Added;
		public event Usblink2EventHandler USBLink2Removed;
		public event Usblink2EventHandler USBLink2Changed;
		public event SelectedWvlChangedEventHandler SelectedUSBLink2Changed;

		#endregion

		#region Constructors

		/// <summary>
		/// Loads the saved selection, then wires both listeners to this instance's handlers;
		/// nothing is heard until Start is called. A null owner is rejected because every list
		/// event is raised through it.
		/// </summary>
		public USBLink2Manager(Control owner)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}

			// List of DetectedWvl objects, keyed by serial number
			this.owner = owner;
			// The INI file is read before any adapter is listed, so AddUSBLink2 can match
			// newcomers against the saved serial.
			selectedWvl = USBLink2Manager.ReadSelectedUSBLink2();
			usblink2s = new Dictionary<string, USBLink2Info>();

			wvlListenerUdp = new WvlListenerUdp();
			wvlListenerUdp.WvlBeaconReceived += new WvlBeaconReceivedEventHandler(wvlListenerUdp_WvlBeaconReceived);
			wvlListenerUdp.WvlTimedOut += new Usblink2EventHandler(wvlListenerUdp_WvlTimedOut);

			wvlListenerUsb = new WvlListenerUsb();
			wvlListenerUsb.DeviceAttached += new DeviceAttachedEventHandler(wvlListenerUsb_DeviceAttached);
			wvlListenerUsb.DeviceDetached += new DeviceAttachedEventHandler(wvlListenerUsb_DeviceDetached);
			wvlListenerUsb.SettingsChangeBroadcastReceived += new DeviceAttachedEventHandler(wvlListenerUsb_SettingsChanged);
		}

		#endregion

		#region Static Constructor

		/// <summary>
		/// Runs before first use of the class, so both paths are set before the instance
		/// constructor reads the INI file.
		/// </summary>
		static USBLink2Manager()
		{
			USBLink2Manager.InfrastructureConfigFile = Path.GetDirectoryName(Application.ExecutablePath) + @"\InfrastructureConfig.xml";
			syncObj = new object();

			string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Torlalor\INLINE7";
			// Creates the fixed subfolder under local application data when it is missing, so the
			// INI file has a folder to be written in.
			if (!Directory.Exists(folderPath))
			{
				Directory.CreateDirectory(folderPath);
			}
			USBLink2Manager.Wvl2ExplorerIni = Path.Combine(folderPath, "ConnectUtility.ini");
		}

		#endregion

		#region Properties

		public USBLink2Info SelectedUsblink2 
		{
			get { return selectedWvl; }
			set
			{
				// A change clears IsDefault on the old entry, saves the new IP and serial to the
				// INI file, marks the new entry, then raises SelectedUSBLink2Changed on the
				// setter's thread. The value must not be null, and assigning the current selection
				// does nothing.
				if (selectedWvl != value)
				{
					USBLink2Info previousWvl = selectedWvl;
					previousWvl.IsDefault = false;
					USBLink2Manager.WriteSelectedUSBLink2(value);
					selectedWvl = value;
					selectedWvl.IsDefault = true;

					OnSelectedUsblink2Changed(new SelectedWvlChangedEventArgs(previousWvl, selectedWvl));
				}
			}
		}
		
		#endregion

		#region Public Methods

		/// <summary>
		/// Returns an array copied under the lock, so callers can iterate it while listener threads
		/// change the dictionary.
		/// </summary>
		public USBLink2Info[] GetDetectedUsblink2s()
		{
			List<USBLink2Info> wvls = new List<USBLink2Info>();

			lock (usblink2s)
			{
				foreach (KeyValuePair<string, USBLink2Info> kvp in usblink2s)
				{
					wvls.Add(kvp.Value);
				}
			}

			return wvls.ToArray();
		}

		/// <summary>
		/// Starts the UDP listener, then the USB listener; from then on, handlers below can run on
		/// listener threads.
		/// </summary>
		public void Start()
		{
			wvlListenerUdp.Start();
			this.wvlListenerUsb.Start();
		}

		public void Stop()
		{
			wvlListenerUdp.Stop();
			wvlListenerUsb.Stop(false);
		}

		/// <summary>
		/// Treats the adapter as if its beacon had timed out, so it is removed only while its
		/// listed entry is still Wireless; a null argument is rejected.
		/// </summary>
		public void ForceWirelessWvlTimeout(USBLink2Info usblink2Info)
		{
			if (usblink2Info == null)
			{
				throw new ArgumentNullException("usblink2Info");
			}

			this.wvlListenerUdp_WvlTimedOut(this, new Usblink2EventArgs(usblink2Info));
		}

        /// <summary>
        /// Fills the passed entry from the XML profile. Defaults are set first (Infrastructure,
        /// automatic band, DHCP on, no security), then each direct child of the root element
        /// overrides its field by element name, and unknown elements are ignored. Load errors and a
        /// non-numeric or out-of-range KeyIndex throw; otherwise the result is always true.
        /// </summary>
        public static bool GetInfrastructureConfigurationFromXML(ref USBLink2Info usblink2Info)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(USBLink2Manager.InfrastructureConfigFile);

            usblink2Info.OperatingMode = OperatingMode.Infrastructure;
            usblink2Info.Frequency = Frequency.Automatic;
            usblink2Info.DhcpEnabled = true;
            usblink2Info.NetworkAuthentication = Security.Disabled;
            // Static addressing is collected during the loop and applied afterwards, so element
            // order does not matter; e.g. IPAddress placed before a DHCP of false still takes
            // effect.
            string ipAddress = "";
            string subnetMask = "";
            string defaultGateway = "";

            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                string key = node.Name;
                string val = node.InnerText;

                if (key == "NetworkName")
                {
                    usblink2Info.Ssid = val;
                }
                else if (key == "IPAddress")
                {
                    ipAddress = val;
                }
                else if (key == "SubnetMask")
                {
                    subnetMask = val;
                }
                else if (key == "DefaultGateway")
                {
                    defaultGateway = val;
                }
                else if (key == "DHCP")
                {
                    // Only a case-insensitive "false" turns DHCP off; an empty or any other value
                    // leaves it on.
                    if (string.Compare("false", val, true) == 0)
                    {
                        usblink2Info.DhcpEnabled = false;
                    }
                    else
                    {
                        usblink2Info.DhcpEnabled = true;
                    }
                }
                else if (key == "Security")
                {
                    // Security and Frequency names match case-insensitively; an unrecognized value
                    // falls back to Disabled or Automatic.
                    if (string.Compare("Wep", val, true) == 0)
                    {
                        usblink2Info.NetworkAuthentication = Security.Wep;
                    }
                    else if (string.Compare("Wpa", val, true) == 0)
                    {
                        usblink2Info.NetworkAuthentication = Security.Wpa;
                    }
                    else
                    {
                        usblink2Info.NetworkAuthentication = Security.Disabled;
                    }
                }
                else if (key == "KeyIndex")
                {
                    usblink2Info.NetworkKeyIndex = Convert.ToInt16(val);
                }
                else if (key == "Key")
                {
                    usblink2Info.NetworkKey = val;
                }
                else if (key == "Frequency")
                {
                    if (string.Compare("GHz2_4", val, true) == 0)
                    {
                        usblink2Info.Frequency = Frequency.GHz2_4;
                    }
                    else if (string.Compare("GHz5_0", val, true) == 0)
                    {
                        usblink2Info.Frequency = Frequency.GHz5_0;
                    }
                    else
                    {
                        usblink2Info.Frequency = Frequency.Automatic;
                    }
                }
            }

            // With DHCP on, any static values from the file are discarded and the three fields are
            // cleared.
            if (usblink2Info.DhcpEnabled == false)
            {
                usblink2Info.IPAddress = ipAddress;
                usblink2Info.SubnetMask = subnetMask;
                usblink2Info.DefaultGateway = defaultGateway;
            }
            else
            {
                usblink2Info.IPAddress = "";
                usblink2Info.SubnetMask = "";
                usblink2Info.DefaultGateway = "";
            }

            return true;
        }

		/// <summary>
		/// Opens a configuration session with the adapter and copies its settings into the passed
		/// entry one step at a time. The result is EndConfigSession's, so it does not show how many
		/// steps ran; fields from steps not reached keep their earlier values.
		/// </summary>
		public static bool GetWvlConfiguration(USBLink2Info usblink2Info)
		{
			int readState = 0;
			const int END_READ_STATE = 99;
			bool valueRead = false;
			bool readSuccessful = false;
			OperatingMode operatingMode = OperatingMode.None;

			// The static lock serializes sessions from every listener thread and instance, so a
			// beacon-driven read and a USB-driven read never overlap.
			lock (USBLink2Manager.syncObj)
			{
				USBLink2Client wvlClient = new USBLink2Client(usblink2Info);
				wvlClient.Connect();

				if (wvlClient.Connected)
				{
					WvlServerMode existingServerMode = WvlServerMode.None;
					if (wvlClient.StartConfigSession(ref existingServerMode))
					{
						Usblink2DeviceType deviceType = Usblink2DeviceType.USB_None;
						// The device type is read before the steps. If it or StartConfigSession
						// fails, no field is read, but the session is still ended.
						if (wvlClient.GetUsblink2DeviceType(ref deviceType))
						{
							// Wired Only WVLs do not have an IP address in the Config or a name
							usblink2Info.DeviceType = deviceType;
							usblink2Info.IPAddress = string.Empty;
							usblink2Info.Name = string.Empty;

							readState = 0;

							// Each case reads one group and sets valueRead on success, and a
							// failed step jumps to END_READ_STATE so later steps are skipped.
							// After step 16 succeeds, readState becomes 17, which matches no case,
							// so valueRead stays false and the loop ends.
							while (readState < END_READ_STATE)
							{
								switch (readState)
								{
									case 0:
										string serialNumber = null;
										if (wvlClient.GetSerialNumber(ref serialNumber))
										{
											// Trimmed here because the serial becomes the
											// dictionary key.
											usblink2Info.SerialNumber = serialNumber.Trim();
											valueRead = true;
										}
										break;

									case 1:
										string firmwareVersion = null;
										if (wvlClient.GetFirmwareVersion(ref firmwareVersion))
										{
											usblink2Info.FirmwareVersion = firmwareVersion;
											valueRead = true;
										}

										string warrantyDate = null;
										double firmwareVersionDbl = 0;
										// AllowDecimalPoint permits no sign, spaces or grouping,
										// and a failed parse leaves firmwareVersionDbl at 0, which
										// gives NA; e.g. "0.02" reads the warranty date and "0.01"
										// does not.
										if (valueRead == true)
										{
											//We need to use a specific NumberFormatInfo that uses a decimal point (.) 
											//as a number decimal separator.
											NumberFormatInfo numberFormatInfo = new NumberFormatInfo();
											numberFormatInfo.NumberDecimalSeparator = ".";

											//double.TryParse based on selected format
											double.TryParse(firmwareVersion, NumberStyles.AllowDecimalPoint, numberFormatInfo, out firmwareVersionDbl);

											// read warranty date if firmware datestamp equal to or greater MM091218
											if (firmwareVersionDbl >= 0.016037)
											{
												// The return value is ignored; if the read fails,
												// warrantyDate stays null and is stored that way.
												wvlClient.GetWarrantyDate(ref warrantyDate);
											}
											//Firmware versions prior to MM091218 are not readable from NodeWarranty block
											else
											{
												warrantyDate = Strings.NA;
											}
											usblink2Info.NodeWarrantyStart = warrantyDate;
										}

										// Read Wvl Nickname if wired only
										if (usblink2Info.DeviceType == Usblink2DeviceType.EDL3_USB_Only)
										{
											string name = null;
											if (wvlClient.GetStationName(ref name))
											{
												usblink2Info.Name = name;
											}
											// Clearing valueRead ends the loop after this step, so
											// wired-only adapters read only serial, firmware,
											// warranty date and name.
											valueRead = false;
										}
										break;

									// Cases 2 to 5 set valueRead whatever their reads return, so a
									// failed read there never stops the chain; the cable ID falls
									// back to Model_Invalid.
									case 2:
										CableIDInfo cableId = CableIDInfo.Model_Invalid;
										wvlClient.GetCableID(ref cableId);
										// Enum hex formatting pads to eight digits, and the s
										// format is ignored for a string; e.g. Model_J1962 gives
										// "00493013 [Model_J1962]" and Model_Invalid gives
										// "FFFFFFFF [Model_Invalid]".
										usblink2Info.CableID = string.Format("{0:X} [{1:s}]", cableId, cableId.ToString());
										valueRead = true;
										break;

									case 3:
										WirelessMode mode = WirelessMode.WirelessModeUnknown;
										if (wvlClient.GetWirelessMode(ref mode))
										{
											usblink2Info.WirelessMode = mode;
										}
										valueRead = true;
										break;

									case 4:
										string macAddress = null;
										string btMacAddress = null;
										wvlClient.GetBTMacAddress(ref btMacAddress);
										usblink2Info.BTMacAddress = btMacAddress;
										wvlClient.GetMacAddress(ref macAddress);
										usblink2Info.MacAddress = macAddress;
										valueRead = true;
										break;

									case 5:
										string bluetoothName = null;
										// The Bluetooth name replaces the name, and step 7
										// overwrites it again if the station name can be read;
										// discovery stays enabled when only the mode read fails.
										if (wvlClient.GetBluetoothName(ref bluetoothName))
										{
											usblink2Info.Name = bluetoothName; 
											bool discoveryMode = true;
											usblink2Info.DiscoveryEnabled = true;
											if (wvlClient.GetBluetoothDiscoveryMode(ref discoveryMode))
											{
												usblink2Info.DiscoveryEnabled = discoveryMode;
											}
										}
										valueRead = true;
										break;

									case 6:
										operatingMode = OperatingMode.AdHoc;
										Frequency freq = Frequency.Automatic;

										if (wvlClient.GetOperatingModeAndFrequency(ref operatingMode, ref freq))
										{
											usblink2Info.OperatingMode = operatingMode;
											// MicroAP always records GHz2_4, whatever band the
											// adapter reported.
											if (usblink2Info.OperatingMode == OperatingMode.MicroAP)
											{
												usblink2Info.Frequency = Frequency.GHz2_4;
											}
											else
											{
												usblink2Info.Frequency = freq;
											}
											valueRead = true;
										}
										break;

									case 7:
										string stationName = null;
										if (wvlClient.GetStationName(ref stationName))
										{
											usblink2Info.Name = stationName;
											valueRead = true;
										}
										break;

									case 8:
										string ipAddress = null;
										if (wvlClient.GetIPAddress(ref ipAddress))
										{
											usblink2Info.IPAddress = ipAddress;
											valueRead = true;
										}
										break;

									case 9:
										string subnetMask = null;
										if (wvlClient.GetSubnetMask(ref subnetMask))
										{
											usblink2Info.SubnetMask = subnetMask;
											valueRead = true;
										}
										break;

									case 10:
										string defaultGateway = null;
										if (wvlClient.GetDefaultGateway(ref defaultGateway))
										{
											usblink2Info.DefaultGateway = defaultGateway;
											valueRead = true;
										}
										break;

									case 11:
										bool dhcpMode = false;
										if (wvlClient.GetDhcpMode(ref dhcpMode))
										{
											usblink2Info.DhcpEnabled = dhcpMode;
											valueRead = true;
										}
										break;

									case 12:
										string ssid = null;
										if (wvlClient.GetSsid(ref ssid))
										{
											usblink2Info.Ssid = ssid;
											valueRead = true;
										}
										break;

									case 13:
										Security authType = Security.Disabled;
										if (wvlClient.GetNetworkAuthentication(ref authType))
										{
											usblink2Info.NetworkAuthentication = authType;
											valueRead = true;
										}
										break;

									case 14:
										string networkKey = null;
										short keyIndex = 0;
										if (wvlClient.GetNetworkKey(ref networkKey, ref keyIndex))
										{
											usblink2Info.NetworkKey = networkKey;
											usblink2Info.NetworkKeyIndex = keyIndex;
											valueRead = true;
										}
										break;

									case 15:
										string microAPIpAddress = null;
										if (wvlClient.GetMiniIPAddress(ref microAPIpAddress))
										{
											usblink2Info.IPAddressMicroAP = microAPIpAddress;
											valueRead = true;
										}
										break;

									case 16:
										string microAPName = null;
										if (wvlClient.GetDefaultName(ref microAPName))
										{
											usblink2Info.NameMicroAP = microAPName;
											valueRead = true;
										}
										break;
								}

								if (valueRead)
								{
									readState++;
									valueRead = false;
								}
								else
								{
									readState = END_READ_STATE;
								}
							}
						}
					}

					// The session is ended whenever the connection succeeded, even if it failed to
					// start or the steps stopped early.
					if (wvlClient.EndConfigSession())
					{
						readSuccessful = true;
					}
				}

				// Disconnect and Dispose run whether or not the connection succeeded.
				wvlClient.Disconnect();
				wvlClient.Dispose();
			}

			return readSuccessful;
		}

		#endregion

		#region Internal INI File Helper Methods

		/// <summary>
		/// Builds an entry from the SELECTED section. A null default makes missing keys read as
		/// empty, so an absent file gives an empty IP and serial.
		/// </summary>
		private static USBLink2Info ReadSelectedUSBLink2()
		{
			USBLink2Info value = new USBLink2Info();

			// One buffer is reused for all three reads, and each call overwrites its contents.
			StringBuilder sb = new StringBuilder(USBLink2Manager.maxIniValueLength);
			NativeMethods.GetPrivateProfileString("SELECTED", "IP", null, sb, (uint)sb.Capacity, USBLink2Manager.Wvl2ExplorerIni);
			value.IPAddress = sb.ToString();

			NativeMethods.GetPrivateProfileString("SELECTED", "CONNECTION", null, sb, (uint)sb.Capacity, USBLink2Manager.Wvl2ExplorerIni);
			// CONNECTION matches case-insensitively; any other value leaves ConnectionType at the
			// entry's default.
			switch (sb.ToString().ToUpper(CultureInfo.InvariantCulture))
			{
				case "WIRELESS":
					value.ConnectionType = Usblink2ConnectionType.Wireless;
					break;

				case "USB":
					value.ConnectionType = Usblink2ConnectionType.Usb;
					break;
			}

			NativeMethods.GetPrivateProfileString("SELECTED", "SN", null, sb, (uint)sb.Capacity, USBLink2Manager.Wvl2ExplorerIni);
			value.SerialNumber = sb.ToString().Trim();

			return value;
		}

		/// <summary>
		/// Saves only IP and serial, storing the MicroAP address as IP in MicroAP mode; the return
		/// values of both writes are ignored.
		/// </summary>
		private static void WriteSelectedUSBLink2(USBLink2Info value)
		{
			string ip = value.IPAddress;
			if (value.OperatingMode == OperatingMode.MicroAP)
			{
				ip = value.IPAddressMicroAP;
			}
			NativeMethods.WritePrivateProfileString("SELECTED", "IP", ip, USBLink2Manager.Wvl2ExplorerIni);
			NativeMethods.WritePrivateProfileString("SELECTED", "SN", value.SerialNumber, USBLink2Manager.Wvl2ExplorerIni);
		}

		/// <summary>
		/// True only for a case-insensitive YES; a missing key or file reads as empty and gives
		/// false.
		/// </summary>
		public static bool ReadLoadLibrary()
		{
			StringBuilder sb = new StringBuilder(USBLink2Manager.maxIniValueLength);
			NativeMethods.GetPrivateProfileString("DISPLAY", "LOADLIBRARY", null, sb, (uint)sb.Capacity, USBLink2Manager.Wvl2ExplorerIni);

			return string.Compare(sb.ToString(), "YES", true, CultureInfo.InvariantCulture) == 0;

		}

		public static void WriteLoadLibrary(bool enabled)
		{
			string setting = enabled == true ? "YES" : "NO";
			NativeMethods.WritePrivateProfileString("DISPLAY", "LOADLIBRARY", setting, USBLink2Manager.Wvl2ExplorerIni);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Adds the entry under its trimmed serial unless that serial is already listed, in which
		/// case nothing changes and no event is raised.
		/// </summary>
		private void AddUSBLink2(USBLink2Info usblink2Info)
		{
			bool usblink2Added = false;
			
			// Need synchronization here as the usblink2s dictionary also accessed in the background receive thread
			lock (usblink2s)
			{
				if (!usblink2s.ContainsKey(usblink2Info.SerialNumber.Trim()))
				{
					usblink2s.Add(usblink2Info.SerialNumber.Trim(), usblink2Info);
					usblink2Added = true;
				}
			}

			if (usblink2Added == true)
			{
				// if no default WVL has been selected, select the first one discovered as
				// the default setting.
				if ((usblink2Info.SerialNumber.Trim() == selectedWvl.SerialNumber.Trim()) ||
				     selectedWvl.SerialNumber.Trim() == string.Empty)
				{
					// The newcomer becomes the selection when it matches the saved serial or none
					// was saved; e.g. an empty INI file makes the first adapter found the default.
					// The selection is set directly here, so SelectedUSBLink2Changed is not raised
					// and the old entry's IsDefault is left as it was.
					usblink2Info.IsDefault = true;
					USBLink2Manager.WriteSelectedUSBLink2(usblink2Info);
					selectedWvl = usblink2Info;
				}
				// Invoke is synchronous, so the listener thread waits until the owner's thread has
				// run the Added handlers.
				if (owner.InvokeRequired)
				{
					owner.Invoke(new MethodInvoker(delegate { OnUsblink2Added(new Usblink2EventArgs(usblink2Info)); }));
				}
				else
				{
					OnUsblink2Added(new Usblink2EventArgs(usblink2Info));
				}
			}
		}

		/// <summary>
		/// Removes by the untrimmed serial and raises Removed only when an entry was actually
		/// removed; the selection is left unchanged.
		/// </summary>
		private void RemoveWvl(USBLink2Info usblink2Info)
		{
			bool usblink2Removed = false;

			// Need synchronization here as the _Usblink2s dictionary also accessed in the background receive thread
			lock (usblink2s)
			{
				if (usblink2s.ContainsKey(usblink2Info.SerialNumber))
				{
					usblink2Removed = usblink2s.Remove(usblink2Info.SerialNumber);
				}
			}


			if (usblink2Removed == true)
			{
				if (owner.InvokeRequired)
				{
					owner.Invoke(new MethodInvoker(delegate { OnWvlRemoved(new Usblink2EventArgs(usblink2Info)); }));
				}
				else
				{
					OnWvlRemoved(new Usblink2EventArgs(usblink2Info));
				}
			}

		}

		/// <summary>
		/// Copies only connection type, USB device and operating mode into the listed entry, so
		/// other fields of the argument stay out of it. Changed carries the argument itself and is
		/// raised even when the serial is not listed, so the callers here check or take the entry
		/// from the dictionary first.
		/// </summary>
		private void UpdateWvl(USBLink2Info usblink2Info)
		{
			// Need synchronization here as the _Usblink2s dictionary also accessed in the background receive thread
			lock (usblink2s)
			{
				if (usblink2s.ContainsKey(usblink2Info.SerialNumber))
				{
					USBLink2Info updateWvl = usblink2s[usblink2Info.SerialNumber];

					// if this is the default WVL and the connection type has changed, the change
					// needs to be reflected in the registry
					if ((usblink2Info.SerialNumber.Trim() == selectedWvl.SerialNumber.Trim()) 
						&& (usblink2Info.ConnectionType != selectedWvl.ConnectionType))
					{
						// E.g. a selected wireless adapter that is now plugged in by USB has its
						// IP and serial rewritten to the INI file.
						USBLink2Manager.WriteSelectedUSBLink2(usblink2Info);
					}

					updateWvl.ConnectionType = usblink2Info.ConnectionType;
					updateWvl.UsbDevice = usblink2Info.UsbDevice;
					updateWvl.OperatingMode = usblink2Info.OperatingMode;
				}
			}

			// This Invoke is outside the lock, and callers call this without holding it, as the
			// owner thread may be waiting on that lock.
			if (owner.InvokeRequired)
			{
				owner.Invoke(new MethodInvoker(delegate { OnUsblink2Changed(new Usblink2EventArgs(usblink2Info)); }));
			}
			else
			{
				OnUsblink2Changed(new Usblink2EventArgs(usblink2Info));
			}
		}

		/// <summary>
		/// These raisers call subscribers synchronously on the calling thread; the list methods
		/// move to the owner's thread first.
		/// </summary>
		protected virtual void OnUsblink2Added(Usblink2EventArgs e)
		{
			if (USBLink2Added != null)
			{
				USBLink2Added(this, e);
			}
		}

		protected virtual void OnWvlRemoved(Usblink2EventArgs e)
		{
			if (USBLink2Removed != null)
			{
				USBLink2Removed(this, e);
			}
		}

		protected virtual void OnUsblink2Changed(Usblink2EventArgs e)
		{
			if (USBLink2Changed != null)
			{
				USBLink2Changed(this, e);
			}
		}

		protected virtual void OnSelectedUsblink2Changed(SelectedWvlChangedEventArgs e)
		{
			if (SelectedUSBLink2Changed != null)
			{
				SelectedUSBLink2Changed(this, e);
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Runs for each beacon from the UDP listener. A listed adapter has LastSeen refreshed and
		/// is re-read or updated. An unlisted one is configured first and added only if that read
		/// succeeds, so a failed read is tried again on its next beacon.
		/// </summary>
		private void wvlListenerUdp_WvlBeaconReceived(object sender, WvlBeaconReceivedEventArgs e)
		{
			USBLink2Info hitWvl;
			bool known;

			// Need synchronization here as the Usblink2s dictionary also accessed in the main thread
			// Only the look-up holds the lock: the reads and events below wait on the main thread,
			// which may be waiting for this lock.
			lock (usblink2s)
			{
				known = usblink2s.TryGetValue(e.SerialNumber, out hitWvl);
			}

			if (known)
			{
				hitWvl.LastSeen = DateTime.Now;
					
				// A changed TattleTale triggers a full re-read at the beaconed IP; the read writes
				// straight into the listed object, and UpdateWvl then raises Changed.
				if (hitWvl.TattleTale != e.TattleTale)
				{
					// If the "TattleTale" has changed, the "Wvl" likely is now on a different AdHoc
					// network. The "real" info needs to be re-read. (The WVL's Bluetooth name might have
					// changed also.)
					hitWvl.TattleTale = e.TattleTale;
					hitWvl.IPAddress = e.IPAddress; // Need to update the IP address for subsequent "GetWvlConfiguration"
					if (USBLink2Manager.GetWvlConfiguration(hitWvl) == true)
					{
						UpdateWvl(hitWvl);
					}
				}
				else
				{
					// An adapter also plugged in by USB stays listed as a USB adapter.
					if (hitWvl.ConnectionType != Usblink2ConnectionType.Usb && (hitWvl.ConnectionType != Usblink2ConnectionType.Wireless || hitWvl.ServerMode != e.ServerMode))
					{
						// Trace: an Undefined entry becomes Wireless, and a Wireless entry with a
						// new ServerMode is updated; a Wireless entry with the same mode, or any
						// Usb entry, is left alone.
						hitWvl.ConnectionType = Usblink2ConnectionType.Wireless;
						hitWvl.ServerMode = e.ServerMode;
						UpdateWvl(hitWvl);
					}
				}
			}
			else
			{
				USBLink2Info newWvl = new USBLink2Info();
				newWvl.ConnectionType = Usblink2ConnectionType.Wireless;
				newWvl.IPAddress = e.IPAddress;
				newWvl.LastSeen = DateTime.Now;
				newWvl.Name = e.Name;
				newWvl.SerialNumber = e.SerialNumber;
				newWvl.ServerMode = e.ServerMode;
				newWvl.TattleTale = e.TattleTale;
				if (USBLink2Manager.GetWvlConfiguration(newWvl) == true)
				{
					AddUSBLink2(newWvl);
				}
			}
		}

		/// <summary>
		/// Removes the adapter only if its listed entry is Wireless; Usb and Undefined entries
		/// survive a beacon timeout.
		/// </summary>
		private void wvlListenerUdp_WvlTimedOut(object sender, Usblink2EventArgs e)
		{
			bool remove = false;

			// Need synchronization here as the _Usblink2s dictionary also accessed in the main thread
			lock (usblink2s)
			{
				if (usblink2s.ContainsKey(e.USBLink2Info.SerialNumber))
				{
					// "UDP" WVL timed out. Remove from list unless it's also plugged in via USB
					if (usblink2s[e.USBLink2Info.SerialNumber].ConnectionType == Usblink2ConnectionType.Wireless)
					{
						remove = true;
					}
				}
			}

			// Outside the lock, as RemoveWvl waits on the main thread.
			if (remove == true)
			{
				RemoveWvl(e.USBLink2Info);
			}
		}

		/// <summary>
		/// Acts only when exactly one USB adapter is present and none is tracked yet, so repeat
		/// notices and a second device are ignored. A successful read updates or adds the entry; a
		/// failed read clears usbWvl, so the next attach tries again.
		/// </summary>
		private void wvlListenerUsb_DeviceAttached(object sender, DeviceAttachedEventArgs e)
		{
			UsbDevice[] usblink2Devices = this.wvlListenerUsb.GetDetectedUsblink2s();

			if (usblink2Devices != null)
			{
				if (usblink2Devices.Length == 1)
				{
					if (this.usbWvl == null)
					{
						this.usbWvl = new USBLink2Info();
						this.usbWvl.ConnectionType = Usblink2ConnectionType.Usb;
						this.usbWvl.UsbDevice = usblink2Devices[0];
						this.wvlListenerUsb.StartBroadcastListener = true;

						if (USBLink2Manager.GetWvlConfiguration(this.usbWvl) == true)
						{
							// Need synchronization here as the Wvls dictionary also accessed in the main thread;
							// the events are raised outside the lock, as they wait on the main thread.
							bool known;
							lock (usblink2s)
							{
								known = usblink2s.ContainsKey(this.usbWvl.SerialNumber);
							}
							if (known)
							{
								// UpdateWvl copies the Usb connection type, device and mode onto
								// the listed wireless entry, so later beacon timeouts no longer
								// remove it.
								UpdateWvl(this.usbWvl);
							}
							else
							{
								AddUSBLink2(this.usbWvl);
							}
						}
						else
						{
							RemoveWvl(this.usbWvl);
							this.usbWvl = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Acts only once no USB adapter remains; the tracked entry is removed outright even if the
		/// adapter is also seen wirelessly, and a later beacon adds it again as a new entry.
		/// </summary>
		private void wvlListenerUsb_DeviceDetached(object sender, DeviceAttachedEventArgs e)
		{
			UsbDevice[] usblink2Devices = this.wvlListenerUsb.GetDetectedUsblink2s();
			if (usblink2Devices != null)
			{
				if (usblink2Devices.Length == 0)
				{
					if (this.usbWvl != null)
					{
						RemoveWvl(this.usbWvl);
						this.usbWvl = null;
					}
				}
			}
		}

		/// <summary>
		/// Re-reads the tracked USB adapter after a settings broadcast, with broadcasts paused
		/// during the read and resumed afterwards whatever the outcome. Only an entry that is
		/// already listed is updated; a failed read drops it and clears usbWvl.
		/// </summary>
		private void wvlListenerUsb_SettingsChanged(object sender, DeviceAttachedEventArgs e)
		{
			UsbDevice[] usblink2Devices = this.wvlListenerUsb.GetDetectedUsblink2s();
			if (usblink2Devices != null)
			{
				if (usblink2Devices.Length == 1)
				{
					if (this.usbWvl != null)
					{
						wvlListenerUsb.StartBroadcastListener = false;

						if (USBLink2Manager.GetWvlConfiguration(this.usbWvl) == true)
						{
							// usbWvl is checked again after the read, as the detach handler clears
							// it.
							if (this.usbWvl != null)
							{
								bool known;
								lock(usblink2s)
								{
									// Uses the trimmed serial, matching the key AddUSBLink2
									// stores.
									known = usblink2s.ContainsKey(this.usbWvl.SerialNumber.Trim());
								}
								if (known)
								{
									UpdateWvl(this.usbWvl);
								}
							}
						}
						else
						{
							RemoveWvl(this.usbWvl);
							this.usbWvl = null;
						}
						wvlListenerUsb.StartBroadcastListener = true;
					}
				}
			}
		}

		#endregion

		#region IDisposable Implementation

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the disposing path releases the two listeners; the finalizer's call with false does
		/// nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing == true)
			{
				// Dispose of managed objects here
				this.wvlListenerUdp.Dispose();
				this.wvlListenerUsb.Dispose();
			}
		}

		~USBLink2Manager()
		{
			this.Dispose(false);
		}
		#endregion
	}
}
