using System;

namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// Wireless Vehicle Link communication class.
	/// </summary>
	public class USBLink2Info
	{
		#region Private Fields

		private string name;
		private string serialNumber;
		private string firmwareVersion;
		private string ipAddress;
		private string ipAddressMicroAP;
		private string macAddress;
		private string btMacAddress;
		private string ssid;
		private string nameMicroAP;
		private string networkKey;
		private short networkKeyIndex;
		private string subnetMask;
		private string defaultGateway;
		private string cableID;
		private string tattleTale;
		private string nodeWarrantyStart;
		private bool dhcpEnabled;
		private bool discoveryEnabled;
		private bool isDefault;
		private Usblink2DeviceType deviceType;
		private Usblink2ConnectionType connectionType;
		private WvlServerMode serverMode;
		private OperatingMode operatingMode;
		private Security networkAuthentication;
		private DateTime lastSeen;
		private UsbDevice usbDevice;
		/// <summary>
		/// The field and its property only store this flag; nothing in this class sets it on its
		/// own.
		/// </summary>
		private bool connectionTypeChanged; // Is set to true if the connection type has been changed.
		private WirelessMode wirelessMode;
		private Frequency frequency;

		#endregion Private Fields

		#region Public Constructors

		/// <summary>
		/// Text fields start empty rather than null, except cableID, subnetMask and defaultGateway,
		/// which stay null.
		/// </summary>
		public USBLink2Info()
		{
			name = String.Empty;
			serialNumber = String.Empty;
			ipAddress = String.Empty;
			tattleTale = String.Empty;
			serverMode = WvlServerMode.None;
			firmwareVersion = String.Empty;
			deviceType = Usblink2DeviceType.USB_None;
			connectionType = Usblink2ConnectionType.Wireless;
			// LastSeen starts at creation time, so a new entry has the full timeout window before
			// the monitor drops it.
			lastSeen = DateTime.Now;
			macAddress = String.Empty;
			btMacAddress = String.Empty;
			connectionTypeChanged = false;
			nodeWarrantyStart = String.Empty;

			ssid = String.Empty;
			operatingMode = OperatingMode.Infrastructure;
			networkAuthentication = Security.Disabled;
			networkKey = String.Empty;
			nameMicroAP = String.Empty;
			ipAddressMicroAP = String.Empty;
			wirelessMode = WirelessMode.WirelessModeUnknown;
			frequency = Frequency.Automatic;
			subnetMask = String.Empty;
			defaultGateway = String.Empty;
			// Discovery defaults to on, while DHCP and IsDefault default to false.
			discoveryEnabled = true;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="ipAddress"></param>
		/// <param name="serialNumber"></param>
		/// <param name="name"></param>
		/// <param name="tattleTale"></param>
		public USBLink2Info(string ipAddress, string serialNumber, string name, string tattleTale, WvlServerMode serverMode)
			: this()
		{
			this.ipAddress = ipAddress;
			this.serialNumber = serialNumber;
			this.name = name;
			this.tattleTale = tattleTale;
			this.serverMode = serverMode;
		}

		#endregion Public Constructors

		#region Public Properties

		/// <summary>
		/// Gets the WVL's firmware version which follows this format Major.Minor.Build.Revision
		/// </summary>
		public string FirmwareVersion
		{
			get { return firmwareVersion; }
			set { firmwareVersion = value; }
		}

		/// <summary>
		/// Gets the type of the WVL device (WVL WiFi or WVL Data Recorder)
		/// </summary>
		public Usblink2DeviceType DeviceType
		{
			get { return deviceType; }
			set { deviceType = value; }
		}

		/// <summary>
		/// Gets the connection type of the WVL (USB or Wireless)
		/// </summary>
		/// <value></value>
		public Usblink2ConnectionType ConnectionType
		{
			get { return connectionType; }
			set { connectionType = value; }
		}

		/// <summary>
		/// Gets if wireless connection has changed or not
		/// </summary>
		/// <value></value>
		public bool ConnectionTypeChanged
		{
			get { return connectionTypeChanged; }
			set { connectionTypeChanged = value; }
		}

		/// <summary>
		/// Gets IEEE 802.11 mode.
		/// </summary>
		/// <value></value>
		public WirelessMode WirelessMode
		{
			get { return wirelessMode; }
			set { wirelessMode = value; }
		}

		/// <summary>
		/// Gets the WVL's server mode which determines if the WVL is in upload,
		/// diagnostic, or data logging mode.
		/// </summary>
		public WvlServerMode ServerMode
		{
			get { return serverMode; }
			set { serverMode = value; }
		}

		/// <summary>
		/// Gets the name that identifies the WVL
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Gets an indicator that identifies the WVL as the default
		/// </summary>
		public bool IsDefault
		{
			get { return isDefault; }
			set { isDefault = value; }
		}

		/// <summary>
		/// Gets the serial number that uniquely identifies the WVL.
		/// This number is used as the radio's SSID in WiFi mode.
		/// </summary>
		public string SerialNumber
		{
			get { return serialNumber; }
			set { serialNumber = value; }
		}

		/// <summary>
		/// Gets the date-time that reflects when the WVL was last found by
		/// a call to <see cref="WvlListenerUdp.GetDetectedWvls"/>
		/// </summary>
		public DateTime LastSeen
		{
			get { return lastSeen; }
			set { lastSeen = value; }
		}

		/// <summary>
		/// Gets the SSID of the WVL in WiFi mode
		/// </summary>
		public string Ssid
		{
			get { return ssid; }
			set { ssid = value; }
		}

		/// <summary>
		/// Gets when the node warranty began.
		/// </summary>
		public string NodeWarrantyStart
		{
			get
			{
				return
					nodeWarrantyStart;
			}
			set { nodeWarrantyStart = value; }
		}

		/// <summary>
		/// Gets the unique AP name of the WVL in micro AP mode
		/// </summary>
		public string NameMicroAP
		{
			get { return nameMicroAP; }
			set { nameMicroAP = value; }
		}

		/// <summary>
		/// Gets the WLAN mode the WVL will assume
		/// </summary>
		public OperatingMode OperatingMode
		{
			get { return operatingMode; }
			set { operatingMode = value; }
		}

		/// <summary>
		/// Gets the WiFi frequency setting of the WVL
		/// </summary>
		public Frequency Frequency
		{
			get { return frequency; }
			set { frequency = value; }
		}

		/// <summary>
		/// Gets the network security/authentication method of the WVL in WiFi mode
		/// </summary>
		public Security NetworkAuthentication
		{
			get { return networkAuthentication; }
			set { networkAuthentication = value; }
		}

		/// <summary>
		/// Gets the network key of the pass phrase used when the WVL is in WiFi mode
		/// </summary>
		public string NetworkKey
		{
			get { return this.networkKey; }
			set { this.networkKey = value; }
		}

		/// <summary>
		/// Gets the network key index in the range of 1-4 of the WVL when in WiFi mode
		/// </summary>
		public short NetworkKeyIndex
		{
			get { return networkKeyIndex; }
			set { networkKeyIndex = value; }
		}

		/// <summary>
		/// Gets the ip address of the WVL
		/// </summary>
		public string IPAddress
		{
			get { return ipAddress; }
			set { ipAddress = value; }
		}

		/// <summary>
		/// Gets the ip address of the WVL when in micro AP mode
		/// </summary>
		public string IPAddressMicroAP
		{
			get { return ipAddressMicroAP; }
			set { ipAddressMicroAP = value; }
		}

		/// <summary>
		/// Gets the MAC address of the WVL
		/// </summary>
		/// <remarks>
		/// Mac address format is xx:xx:xx:xx:xx:xx where xx is a hexidecimal digit
		/// </remarks>
		public string MacAddress
		{
			get { return macAddress; }
			set { macAddress = value; }
		}

		/// <summary>
		/// Gets the Bluetooth MAC address of the WVL
		/// </summary>
		/// <remarks>
		/// Mac address format is xx:xx:xx:xx:xx:xx where xx is a hexidecimal digit
		/// </remarks>
		public string BTMacAddress
		{
			get { return btMacAddress; }
			set { btMacAddress = value; }
		}

		/// <summary>
		/// Gets the subnet mask of the WVL
		/// </summary>
		public string SubnetMask
		{
			get { return subnetMask; }
			set { subnetMask = value; }
		}

		/// <summary>
		/// Gets the default gateway of the WVL
		/// </summary>
		public string DefaultGateway
		{
			get { return defaultGateway; }
			set { defaultGateway = value; }
		}

		/// <summary>
		/// Gets whether DHCP is enabled on the WVL
		/// </summary>
		public bool DhcpEnabled
		{
			get { return dhcpEnabled; }
			set { dhcpEnabled = value; }
		}

		/// <summary>
		/// Gets whether discovery is enabled on the WVL
		/// </summary>
		public bool DiscoveryEnabled
		{
			get { return discoveryEnabled; }
			set { discoveryEnabled = value; }
		}

		/// <summary>
		/// Gets the Cable ID (VID or PCMID)
		/// </summary>
		public string CableID
		{
			get { return cableID; }
			set { cableID = value; }
		}

		/// <summary>
		/// Gets the node's TattleTale
		/// </summary>
		public string TattleTale
		{
			get { return tattleTale; }
			set { tattleTale = value; }
		}

		/// <summary>
		/// Gets the USB device.
		/// </summary>
		public UsbDevice UsbDevice
		{
			get { return usbDevice; }
			set { usbDevice = value; }
		}

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>String</returns>
		public override string ToString()
		{
			return "USBLink2Info: {ConnectionType: " + this.connectionType.ToString() + ", SerialNumber: " + this.serialNumber + ", Name: " + this.name + "}";
		}

		#endregion Public Methods
	}
}
