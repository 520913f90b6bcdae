using System;
using System.IO;
using System.Net;
using System.Text;

namespace Dorvodor.USBLink2.Hardware
{
    public class USBLink2Client : IDisposable
    {
        // Packet Header-related constants
        private const byte Header1 = 0x03;
        private const byte Header2 = 0x03;
        // Used to populate the 4-byte Client Identifier field.
        private const int ClientId = 128;
        // Minimum length of a received packet in bytes.
        private const int MinRxPacketLength = 11;
        // Minimum transmit packet length, in bytes, where the minimum length includes the command code and no data
        // bytes.
        private const int MinTxPacketLength = 9;
        // Receive buffer size (max USBLink 2 corrected packet size).
        private const int MaxRxBufferSize = 256;

        // Number of bytes into the packet where we find the Header
        private const int MessageHeaderOffset = 0;
        // Number of bytes into the packet where we find the Length
        private const int MessageLengthOffset = 2;
        // Number of bytes into the packet where we find the Command
        private const int MessageCommandOffset = 4;
        // Number of bytes into the packet where we find the ClientId
        private const int MessageClientIdOffset = 5;
        // Number of bytes into the packet where we find the TxData
        private const int MessageTxDataOffset = 9;
        // Number of bytes into the packet where we find the RxData
        private const int MessageRxDataOffset = 11;
        // Number of bytes into the packet where we find the Status (Rx only)
        private const int MessageStatusOffset = 9;

        // Amendment to file download timeout
        private const double FileTransferTimeoutBuffer = 0.3;

        // Length, in bytes, of the non-data bytes counted by the Length field of a Rx packet: Command (1 byte) +
        // Client Identifier (4 bytes) + Status (2 bytes) = 7 bytes.
        private const int RxNonDataSize = 7;
        #region Private Members
        private USBLink2Info usblink2Info;
        private IWvlComm usblink2Comm;
        private byte[] rxBuffer;
        #endregion

        public bool wirelessModeChanged = false;

        public event FileTransferredEventHandler FileTransferred;
        #region Public Constructors

        /// <summary>
        /// USBLink2Client Constructor
        /// </summary>
        /// <param name="usblink2Info">
        /// A USBLink2Info containing the configuration parameters for the physical USB Link2 interface
        /// (i.e. Wireless the IP Address and TCP port or USB and the USB device)
        /// </param>
        public USBLink2Client(USBLink2Info usblink2Info)
        {
            if (usblink2Info == null)
            {
                throw new ArgumentNullException("usblink2Info");
            }

            this.usblink2Info = usblink2Info;

            // In MicroAP mode the TCP connection uses the MicroAP address instead of the normal IP
            // address.
            string ipAddress = this.usblink2Info.IPAddress;
            if (usblink2Info.OperatingMode == OperatingMode.MicroAP)
            {
                ipAddress = usblink2Info.IPAddressMicroAP;
            }

            switch (this.usblink2Info.ConnectionType)
            {
                case Usblink2ConnectionType.Wireless:
                    usblink2Comm = new WvlCommTcp(ipAddress);
                    break;

                case Usblink2ConnectionType.Usb:
                    usblink2Comm = new WvlCommUsb(this.usblink2Info.UsbDevice);
                    break;

                // An unrecognised connection type leaves usblink2Comm null. Every member that uses
                // it will then throw.
                default:
                    break;
            }

            // One receive buffer is reused for all replies, so this client must not be used for
            // two exchanges at the same time.
            rxBuffer = new byte[MaxRxBufferSize];
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Connection Status
        /// </summary>
        public bool Connected
        {
            get
            {
                return usblink2Comm.Connected;
            }
        }

        #endregion

        #region Public Methods
        public USBLink2Info WvlInfo
        {
            get
            {
                return usblink2Info;
            }
        }
        /// <summary>
        /// Open a connection to a USB-Link 2 device.
        /// </summary>
        public void Connect()
        {
            usblink2Comm.Connect();
        }

        /// <summary>
        /// Close the connection to a USB-Link 2 device.
        /// </summary>
        public void Disconnect()
        {
            // Close the connection
            usblink2Comm.Disconnect(!wirelessModeChanged);
        }

        /// <summary>
        /// Build Tx messsage according to the network protocol.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="data"></param>
        /// <param name="dataLength"></param>
        /// <returns>A Tx message</returns>
        private static byte[] BuildCommandMessage(WvlConfigCommand command, byte[] data, short dataLength)
        {
            // Command codes must be members of WvlConfigCommand, because the cast to byte below
            // would silently truncate anything else.
            if (!Enum.IsDefined(typeof(WvlConfigCommand), command))
            {
                throw new ArgumentException("command");
            }

            if (dataLength > 0)
            {
                if (data == null)
                {
                    throw new ArgumentNullException("data");
                }

                if (dataLength > data.Length)
                {
                    throw new ArgumentException("dataLength");
                }
            }

            // Size is header + data length
            const short txNonDataSize = 9;
            // The 9 non-data bytes are 2 header, 2 length, 1 command and 4 client id, which
            // matches MinTxPacketLength. The sum is cast to short, so dataLength must stay small
            // enough that it does not wrap.
            short txPacketSize = (short)(txNonDataSize + dataLength);
            byte[] txBuffer = new byte[txPacketSize];

            // Insert header
            txBuffer[0] = Header1;
            txBuffer[1] = Header2;

            // Insert length
            // Size not including length field
            const short lengthFieldSize = 4;
            // The Length field excludes the 2 header bytes and the 2 length bytes themselves.
            // Example: a command with 3 data bytes gives a 12-byte packet and a Length of 8, sent
            // big-endian.
            byte[] length = BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)(txPacketSize - lengthFieldSize)));
            txBuffer[MessageLengthOffset] = length[0];
            txBuffer[MessageLengthOffset + 1] = length[1];

            // Insert command code
            txBuffer[MessageCommandOffset] = (byte)command;

            // Insert the client id
            byte[] clientId = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(ClientId));
            txBuffer[MessageClientIdOffset] = clientId[0];
            txBuffer[MessageClientIdOffset + 1] = clientId[1];
            txBuffer[MessageClientIdOffset + 2] = clientId[2];
            txBuffer[MessageClientIdOffset + 3] = clientId[3];

            // Now copy in the data.
            if (dataLength > 0)
            {
                Array.Copy(data, 0, txBuffer, MessageTxDataOffset, dataLength);
            }
            return txBuffer;
        }

        /// <summary>
        /// Receive message
        /// </summary>
        /// <param name="expectedCommand">command that is expected to be returned.</param>
        /// <returns>true if successful, otherwise false.</returns>
        private bool ReadCommand(WvlConfigCommand expectedCommand)
        {
            int dataBytesRead;
            return ReadCommand(expectedCommand, null, out dataBytesRead);
        }

        /// <summary>
        /// Receive message, with data.
        /// </summary>
        /// <param name="expectedCommand">the command that is expected to be returned</param>
        /// <param name="data">a user data buffer that will contain any received data.</param>
        /// <param name="dataBytesRead">the amount of data actually received (in bytes)</param>
        /// <returns>true if successful, otherwise false.</returns>
        private bool ReadCommand(WvlConfigCommand expectedCommand, byte[] data, out int dataBytesRead)
        {
            int bytesRead = 0;
            int ctr = 0;
            dataBytesRead = 0;

            // At most two receives are tried, because the pre-increment makes the loop run for ctr
            // = 1 and 2. Packets with the wrong header, command or client id, or shorter than
            // MinRxPacketLength, are skipped without error.
            while (++ctr < 3)
            {
                bytesRead = usblink2Comm.Receive(rxBuffer, 0, rxBuffer.Length);
                if (bytesRead < 0)
                {
                    return false;
                }
                else
                {
                    // Header is in bytes 0 and 1
                    if ((rxBuffer[0] == Header1) && (rxBuffer[1] == Header2))
                    {
                        // The Length field counts everything after the 4-byte header-plus-length
                        // prefix, so for a reply it is 7 non-data bytes plus the data bytes.
                        // Example: a reply carrying 2 data bytes has Length 9.
                        int rxPacketLength = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(rxBuffer, MessageLengthOffset));

                        // Check the command [Byte #4] and client id [Bytes #5, 6, 7, 8]
                        if (
                            (rxBuffer[MessageCommandOffset] == (byte)expectedCommand) &&
                            (IPAddress.NetworkToHostOrder(BitConverter.ToInt32(rxBuffer, MessageClientIdOffset)) == ClientId))
                        {
                            // check the packet length
                            if (bytesRead >= MinRxPacketLength)
                            {
                                short status = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(rxBuffer, MessageStatusOffset));
                                // A nonzero status from the device fails the call at once, without
                                // trying the second receive.
                                if (status != 0)
                                {
                                    return false;
                                }

                                // The data length comes from the packet's Length field, not from
                                // bytesRead. The two checks below keep the copy inside rxBuffer
                                // and inside the caller's buffer.
                                dataBytesRead = rxPacketLength - RxNonDataSize;

                                if (dataBytesRead > 0 && data != null)
                                {
                                    // With a 256-byte rxBuffer and data starting at offset 11, at
                                    // most 245 data bytes fit. That is why callers size their
                                    // buffers as 0xF5 (245).
                                    if (dataBytesRead > rxBuffer.Length - MessageRxDataOffset)
                                    {
                                        return false;
                                    }

                                    if (dataBytesRead > data.Length)
                                    {
                                        return false;
                                    }

                                    Array.Copy(rxBuffer, MessageRxDataOffset, data, 0, dataBytesRead);
                                }
                                break;
                            }
                        }
                    }
                }
            }
            // Only a matching packet leaves the loop before both receives are used; two packets
            // that did not match fail the call.
            return ctr < 3;
        }

        /// <summary>
        /// Send a Tx message without any data.
        /// </summary>
        /// <param name="command">Message command code</param>
        /// <returns>true if successful, otherwise false.</returns>
        private bool SendCommand(WvlConfigCommand command)
        {
            return this.SendCommand(command, null, 0);
        }

        /// <summary>
        /// Send a Tx message.
        /// </summary>
        /// <param name="command">Message command code</param>
        /// <param name="data">Message data to send</param>
        /// <param name="dataLength">Length of data</param>
        /// <returns>true if successful, otherwise false.</returns>
        private bool SendCommand(WvlConfigCommand command, byte[] data, short dataLength)
        {
            byte[] txBuffer = USBLink2Client.BuildCommandMessage(command, data, dataLength);

            return usblink2Comm.Send(txBuffer, 0, txBuffer.Length) == txBuffer.Length;
        }

        /// <summary>
        /// Exit the Configuration Mode
        /// </summary>
        /// <returns>true if successful, otherwise false.</returns>
        public bool ApplySettings()
        {
            if (SendCommand(WvlConfigCommand.ClientConfigApplySettings) && ReadCommand(WvlConfigCommand.ClientConfigApplySettings))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Exit configuration session
        /// </summary>
        /// <returns>true if successful, otherwise false.</returns>
        public bool EndConfigSession()
        {
            if (SendCommand(WvlConfigCommand.ClientConfigEnd) && ReadCommand(WvlConfigCommand.ClientConfigEnd))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get Application Version
        /// </summary>
        /// <param name="applicationVersion">application version</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetApplicationVersion(ref Version applicationVersion)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetApplicationVersion) && ReadCommand(WvlConfigCommand.GetApplicationVersion, data, out dataBytesRead))
            {
                string appVersionString = Encoding.Default.GetString(data, 0, dataBytesRead).Trim('\0');

                // A version string that Version cannot parse makes the method return false and
                // leaves applicationVersion unchanged.
                try
                {
                    applicationVersion = new Version(appVersionString);
                    return true;
                }
                catch (Exception)
                {
                    // No need to throw any exceptions here, just return False.
                }
            }
            return false;
        }

        /// <summary>
        /// Get Default Gateway
        /// </summary>
        /// <param name="defaultGateway">default gateway</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetDefaultGateway(ref string defaultGateway)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetDefaultGateway) && ReadCommand(WvlConfigCommand.GetDefaultGateway, data, out dataBytesRead))
            {
                defaultGateway = Encoding.Default.GetString(data, 0, dataBytesRead).Trim('\0');
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get DHCP Mode
        /// </summary>
        /// <returns>true if DHCP Mode is enabled, otherwise false.</returns>
        public bool GetDhcpMode(ref bool enabled)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetDhcpMode) && ReadCommand(WvlConfigCommand.GetDhcpMode, data, out dataBytesRead))
            {
                if (dataBytesRead >= 2)
                {
                    enabled = Convert.ToBoolean(IPAddress.NetworkToHostOrder(BitConverter.ToInt16(data, 0)));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get Firmware version
        /// </summary>
        /// <param name="firmwareVersion">firmware version</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetFirmwareVersion(ref string firmwareVersion)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetFirmwareVersion) && ReadCommand(WvlConfigCommand.GetFirmwareVersion, data, out dataBytesRead))
            {
                firmwareVersion = Encoding.Default.GetString(data, 0, dataBytesRead).Trim('\0');
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get IP address
        /// </summary>
        /// <param name="address">IP address</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetIPAddress(ref string address)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetIPAddress) && ReadCommand(WvlConfigCommand.GetIPAddress, data, out dataBytesRead))
            {
                address = Encoding.Default.GetString(data, 0, dataBytesRead).Trim('\0');
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get MAC address
        /// </summary>
        /// <param name="address">MAC address</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetMacAddress(ref string address)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            WvlConfigCommand cmd = WvlConfigCommand.GetMacAddress;
            // The BID Wi-Fi MAC command is what is actually sent; the first assignment is
            // overwritten.
            cmd = WvlConfigCommand.GetBIDWiFiMacAddress;

            if (SendCommand(cmd) && ReadCommand(cmd, data, out dataBytesRead))
            {
                StringBuilder sb = new StringBuilder();

                // Each reply byte becomes two uppercase hex digits, joined by colons. Example:
                // bytes 0x00 0x1A 0x2B give "00:1A:2B". An empty reply gives an empty string.
                for (int i = 0; i < dataBytesRead; i++)
                {
                    sb.Append(data[i].ToString("X2"));
                    if (i < dataBytesRead - 1)
                    {
                        sb.Append(":");
                    }
                }
                address = sb.ToString();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get BlueTooth MAC address
        /// </summary>
        /// <param name="address">Bluetooth MAC address</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetBTMacAddress(ref string address)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];
            WvlConfigCommand cmd = WvlConfigCommand.GetBIDBluetoothMacAddress;

            if (SendCommand(cmd) && ReadCommand(cmd, data, out dataBytesRead))
            {
                StringBuilder sb = new StringBuilder();

                for (int i = 0; i < dataBytesRead; i++)
                {
                    sb.Append(data[i].ToString("X2"));
                    if (i < dataBytesRead - 1)
                    {
                        sb.Append(":");
                    }
                }
                address = sb.ToString();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get Network Authentication
        /// </summary>
        /// <param name="networkAuthentication">value for network authentication</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetNetworkAuthentication(ref Security networkAuthentication)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetNetworkAuthentication) && ReadCommand(WvlConfigCommand.GetNetworkAuthentication, data, out dataBytesRead))
            {
                if (dataBytesRead >= 2)
                {
                    short securityValue = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(data, 0));
                    // Undefined values are rejected so that the output parameter is only ever set
                    // to a named Security member.
                    if (Enum.IsDefined(typeof(Security), (int)securityValue))
                    {
                        networkAuthentication = (Security)securityValue;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Get Network Key
        /// </summary>
        /// <param name="networkKey">Network key value</param>
        /// <param name="networkKeyIndex">Network key - represents the "active" key index</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetNetworkKey(ref string networkKey, ref short networkKeyIndex)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetNetworkKey) && ReadCommand(WvlConfigCommand.GetNetworkKey, data, out dataBytesRead))
            {
                if (dataBytesRead >= 3)
                {
                    // The reply is a 2-byte big-endian active key index followed by the key text.
                    // At least 3 bytes are required, so the key has at least one byte.
                    networkKeyIndex = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(data, 0));
                    networkKey = Encoding.Default.GetString(data, 2, dataBytesRead - 2).Trim('\0');
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get Operating Mode (access point or infrastructure)
        /// </summary>
        /// <param name="operatingMode">Operating Mode</param>
        /// <param name="frequency">Frequency</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetOperatingModeAndFrequency(ref OperatingMode operatingMode, ref Frequency frequency)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetOperatingMode) && ReadCommand(WvlConfigCommand.GetOperatingMode, data, out dataBytesRead))
            {
                if (dataBytesRead >= 2)
                {
                    short rxOperatingModeValue = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(data, 0));
                    // Undefined mode or frequency values leave the caller's value unchanged, but
                    // the call still succeeds. The frequency is optional in the reply and is only
                    // read when 4 bytes arrive.
                    if (Enum.IsDefined(typeof(OperatingMode), (int)rxOperatingModeValue))
                    {
                        operatingMode = (OperatingMode)rxOperatingModeValue;
                    }

                    if (dataBytesRead >= 4)
                    {
                        short rxFrequencyValue = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(data, 2));
                        if (Enum.IsDefined(typeof(Frequency), (int)rxFrequencyValue))
                        {
                            frequency = (Frequency)rxFrequencyValue;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get WarrantyDate
        /// </summary>
        /// <param name="warrantyDate">The warranty date</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetWarrantyDate(ref string warrantyDate)
        {
            int dataBytesRead = 0;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetWarrantyDate) && ReadCommand(WvlConfigCommand.GetWarrantyDate, data, out dataBytesRead))
            {
                // The date is formatted as byte0/byte1/year, where the year is a little-endian
                // 16-bit value in bytes 2–3. Example: 05 0C E8 07 gives "5/12/2024".
                warrantyDate = data[0].ToString() + "/" + data[1].ToString() + "/" + ((data[3] << 8) | data[2]).ToString();
                // A zero-length reply falls through, so the output becomes Strings.NA and the
                // method returns false.
                if (dataBytesRead > 0)
                {
                    return true;
                }
            }
            warrantyDate = Strings.NA;
            return false;
        }

        /// <summary>
        /// Get Serial Number
        /// </summary>
        /// <param name="serialNumber">Device serial number</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetSerialNumber(ref string serialNumber)
        {
            int dataBytesRead = 0;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetSerialNumber) && ReadCommand(WvlConfigCommand.GetSerialNumber, data, out dataBytesRead))
            {
                serialNumber = Encoding.Default.GetString(data, 0, dataBytesRead).Trim('\0');
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get SSID
        /// </summary>
        /// <param name="ssid">device ssid</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetSsid(ref string ssid)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetSsid) && ReadCommand(WvlConfigCommand.GetSsid, data, out dataBytesRead))
            {
                ssid = Encoding.Default.GetString(data, 0, dataBytesRead).Trim('\0');
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get Station Name
        /// </summary>
        /// <param name="name">station name</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetStationName(ref string name)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetStationName) && ReadCommand(WvlConfigCommand.GetStationName, data, out dataBytesRead))
            {
                name = Encoding.Default.GetString(data, 0, dataBytesRead).Trim('\0');
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get subnet mask
        /// </summary>
        /// <param name="subnetMask">subnet mask</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetSubnetMask(ref string subnetMask)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetSubnetMask) && ReadCommand(WvlConfigCommand.GetSubnetMask, data, out dataBytesRead))
            {
                subnetMask = Encoding.Default.GetString(data, 0, dataBytesRead).Trim('\0');
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set Default Gateway
        /// </summary>
        /// <param name="defaultGateway">a valid IP address as a string, or null to use the existing device IP address.</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool SetDefaultGateway(String defaultGateway)
        {
            // A null gateway makes Encoding.ASCII.GetBytes throw before anything is sent.
            byte[] data = Encoding.ASCII.GetBytes(defaultGateway);
            if (SendCommand(WvlConfigCommand.SetDefaultGateway, data, (short)data.Length) && ReadCommand(WvlConfigCommand.SetDefaultGateway))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set DHCP Mode
        /// </summary>
        /// <param name="enabled">true to enable DHCP Mode, otherwise false.</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool SetDhcpMode(Boolean enabled)
        {
            byte[] data = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(Convert.ToInt16(enabled)));
            if (SendCommand(WvlConfigCommand.SetDhcpMode, data, (short)data.Length) && ReadCommand(WvlConfigCommand.SetDhcpMode))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set IP Address
        /// </summary>
        /// <param name="address">a valid IP address as a string</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool SetIPAddress(string address)
        {
            byte[] data = Encoding.ASCII.GetBytes(address);
            if (SendCommand(WvlConfigCommand.SetIPAddress, data, (short)data.Length) && ReadCommand(WvlConfigCommand.SetIPAddress))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set Network Authentication Mode
        /// </summary>
        /// <param name="networkAuthentication">Network Authentication mode</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool SetNetworkAuthentication(Security networkAuthentication)
        {
            byte[] data = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(Convert.ToInt16(networkAuthentication)));

            if (SendCommand(WvlConfigCommand.SetNetworkAuthentication, data, (short)data.Length) && ReadCommand(WvlConfigCommand.SetNetworkAuthentication))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set Network Key
        /// </summary>
        /// <param name="networkKey">Network key</param>
        /// <param name="networkKeyIndex">Network key index - represents the "active" key index</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool SetNetworkKey(string networkKey, Int16 networkKeyIndex)
        {
            // The key is sent as a 2-byte big-endian index followed by the ASCII key bytes. The
            // buffer is sized from the ASCII byte count, which for ASCII equals the string length.
            byte[] data = new byte[Encoding.ASCII.GetByteCount(networkKey) + 2];
            byte[] tmp = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(networkKeyIndex));
            data[0] = tmp[0];
            data[1] = tmp[1];
            Encoding.ASCII.GetBytes(networkKey, 0, networkKey.Length, data, 2);

            if (SendCommand(WvlConfigCommand.SetNetworkKey, data, (short)data.Length) && ReadCommand(WvlConfigCommand.SetNetworkKey))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set Encrypted Network Key
        /// </summary>
        /// <param name="networkEncryptedKey">Encrypted Network key</param>
        /// <param name="networkKeyIndex">Network key index - represents the "active" key index</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool SetEncryptedNetworkKey(string networkEncryptedKey, Int16 networkKeyIndex)
        {
            byte[] data = new byte[Encoding.ASCII.GetByteCount(networkEncryptedKey) + 2];
            byte[] tmp = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(networkKeyIndex));
            data[0] = tmp[0];
            data[1] = tmp[1];
            Encoding.ASCII.GetBytes(networkEncryptedKey, 0, networkEncryptedKey.Length, data, 2);

            if (SendCommand(WvlConfigCommand.SetEncryptedNetworkKey, data, (short)data.Length) && ReadCommand(WvlConfigCommand.SetEncryptedNetworkKey))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set Operating Mode (access point or infrastructure)
        /// </summary>
        /// <param name="operatingMode"></param>
        /// <param name="frequency">Frequency</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool SetOperatingModeAndFrequency(OperatingMode operatingMode, Frequency frequency)
        {
            short operatingModeValue = Convert.ToInt16(operatingMode);
            short frequencyValue = Convert.ToInt16(frequency);
            // NetworkToHostOrder swaps the bytes just as HostToNetworkOrder does, so both values
            // are sent big-endian.
            byte[] tmpOperatingMode = BitConverter.GetBytes(IPAddress.NetworkToHostOrder(operatingModeValue));
            byte[] tmpFrequency = BitConverter.GetBytes(IPAddress.NetworkToHostOrder(frequencyValue));
            byte[] tmp = new byte[tmpOperatingMode.Length + tmpFrequency.Length];
            Buffer.BlockCopy(tmpOperatingMode, 0, tmp, 0, tmpOperatingMode.Length);
            Buffer.BlockCopy(tmpFrequency, 0, tmp, tmpOperatingMode.Length, tmpFrequency.Length);
            if (SendCommand(WvlConfigCommand.SetOperatingMode, tmp, (short)tmp.Length) && ReadCommand(WvlConfigCommand.SetOperatingMode))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set SSID which is the network name. Maximum length is 32.
        /// </summary>
        /// <param name="ssid"></param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool SetSsid(string ssid)
        {
            byte[] data = Encoding.ASCII.GetBytes(ssid);
            if (SendCommand(WvlConfigCommand.SetSsid, data, (short)data.Length) && ReadCommand(WvlConfigCommand.SetSsid))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set Station Name
        /// </summary>
        /// <param name="name"></param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool SetStationName(string name)
        {
            byte[] data = Encoding.ASCII.GetBytes(name);
            if (SendCommand(WvlConfigCommand.SetStationName, data, (short)data.Length) && ReadCommand(WvlConfigCommand.SetStationName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set Bluetooth Name
        /// </summary>
        /// <param name="name"></param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool SetBluetoothName(string name)
        {
            byte[] data = Encoding.ASCII.GetBytes(name);
            if (SendCommand(WvlConfigCommand.SetBluetoothName, data, (short)data.Length) && ReadCommand(WvlConfigCommand.SetBluetoothName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set Subnet Mask
        /// </summary>
        /// <param name="subnetMask">a valid subnet mask as a string</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool SetSubnetMask(string subnetMask)
        {
            byte[] data = Encoding.ASCII.GetBytes(subnetMask);
            if (SendCommand(WvlConfigCommand.SetSubnetMask, data, (short)data.Length) && ReadCommand(WvlConfigCommand.SetSubnetMask))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get DefaultName
        /// </summary>
        /// <param name="name"></param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetDefaultName(ref string name)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetDefaultName) && ReadCommand(WvlConfigCommand.GetDefaultName, data, out dataBytesRead))
            {
                name = Encoding.Default.GetString(data, 0, dataBytesRead).Trim('\0');
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get MiniIPAddress
        /// </summary>
        /// <param name="address"></param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetMiniIPAddress(ref string address)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetMiniIPAddress) && ReadCommand(WvlConfigCommand.GetMiniIPAddress, data, out dataBytesRead))
            {
                address = Encoding.Default.GetString(data, 0, dataBytesRead).Trim('\0');
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets cable ID
        /// </summary>
        /// <param name="cableID"></param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetCableID(ref CableIDInfo cableID)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetCableID) && ReadCommand(WvlConfigCommand.GetCableID, data, out dataBytesRead))
            {
                if (dataBytesRead >= 4)
                {
                    Int32 cableIDnum = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 0));

                    try
                    {
                        // Only defined CableIDInfo values are accepted. Model_Invalid is written
                        // only if the Enum.IsDefined check throws.
                        if (Enum.IsDefined(typeof(CableIDInfo), cableIDnum))
                        {
                            cableID = (CableIDInfo)cableIDnum;
                            return true;
                        }
                    }
                    catch (ArgumentException)
                    {
                        // failed to correctly convert integer to enum
                        cableID = CableIDInfo.Model_Invalid;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Get BluetoothName
        /// </summary>
        /// <param name="name"></param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetBluetoothName(ref string name)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetBluetoothName) && ReadCommand(WvlConfigCommand.GetBluetoothName, data, out dataBytesRead))
            {
                name = Encoding.Default.GetString(data, 0, dataBytesRead).Trim('\0');
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get MAC address for bluetooth
        /// </summary>
        /// <param name="address"></param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetBluetoothMacAddress(ref string address)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            WvlConfigCommand cmd = WvlConfigCommand.GetBluetoothMacAddress;
            // The BID Bluetooth MAC command is what is actually sent, the same command
            // GetBTMacAddress uses.
            cmd = WvlConfigCommand.GetBIDBluetoothMacAddress;

            if (SendCommand(cmd) && ReadCommand(cmd, data, out dataBytesRead))
            {
                StringBuilder sb = new StringBuilder();

                for (int i = 0; i < dataBytesRead; i++)
                {
                    sb.Append(data[i].ToString("X2"));
                    if (i < dataBytesRead - 1)
                    {
                        sb.Append(":");
                    }
                }
                address = sb.ToString();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get Bluetooth discovery mode
        /// </summary>
        /// <param name="enabled"></param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetBluetoothDiscoveryMode(ref bool enabled)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetBluetoothDiscoveryMode) && ReadCommand(WvlConfigCommand.GetBluetoothDiscoveryMode, data, out dataBytesRead))
            {
                if (dataBytesRead >= 2)
                {
                    enabled = Convert.ToBoolean(IPAddress.NetworkToHostOrder(BitConverter.ToInt16(data, 0)));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get USBLink2 device type
        /// </summary>
        /// <param name="type"></param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetUsblink2DeviceType(ref Usblink2DeviceType type)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetUsblink2DeviceType) && ReadCommand(WvlConfigCommand.GetUsblink2DeviceType, data, out dataBytesRead))
            {
                if (dataBytesRead >= 2)
                {
                    short deviceTypeValue = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(data, 0));

                    if (Enum.IsDefined(typeof(Usblink2DeviceType), (int)deviceTypeValue))
                    {
                        type = (Usblink2DeviceType)deviceTypeValue;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Set USBLink2 device type
        /// </summary>
        /// <param name="type"></param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool SetUsblink2DeviceType(Usblink2DeviceType type)
        {
            short deviceTypeValue = Convert.ToInt16(type);
            byte[] data = BitConverter.GetBytes(IPAddress.NetworkToHostOrder(deviceTypeValue));
            if (SendCommand(WvlConfigCommand.SetUSBLink2DeviceType, data, (short)data.Length) && ReadCommand(WvlConfigCommand.SetUSBLink2DeviceType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get Wireless Mode
        /// </summary>
        /// <param name="mode"></param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool GetWirelessMode(ref WirelessMode mode)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            if (SendCommand(WvlConfigCommand.GetWirelessMode) && ReadCommand(WvlConfigCommand.GetWirelessMode, data, out dataBytesRead))
            {
                // The mode is a two-byte big-endian value.
                if (dataBytesRead >= 2)
                {
                    short modeValue = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(data, 0));
                    if (Enum.IsDefined(typeof(WirelessMode), (int)modeValue))
                    {
                        mode = (WirelessMode)modeValue;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Set Wireless Mode
        /// </summary>
        /// <param name="mode"></param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool SetWirelessMode(WirelessMode mode)
        {
            byte[] data = BitConverter.GetBytes(IPAddress.NetworkToHostOrder(Convert.ToInt16(mode)));
            // The length is fixed at 2 because BitConverter on a short always yields 2 bytes.
            if (SendCommand(WvlConfigCommand.SetWirelessMode, data, 2) && ReadCommand(WvlConfigCommand.SetWirelessMode))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enter Configuration Mode
        /// </summary>
        /// <param name="usblink2ServerMode"></param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool StartConfigSession(ref WvlServerMode usblink2ServerMode)
        {
            int dataBytesRead;
            byte[] data = new byte[0xF5];

            // The reply's first 2 bytes are the big-endian server mode, and it must be a defined
            // WvlServerMode value.
            if (SendCommand(WvlConfigCommand.ClientConfigStart, null, 0) && ReadCommand(WvlConfigCommand.ClientConfigStart, data, out dataBytesRead))
            {
                if (dataBytesRead >= 2)
                {
                    short serverModeValue = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(data, 0));

                    if (Enum.IsDefined(typeof(WvlServerMode), (int)serverModeValue))
                    {
                        usblink2ServerMode = (WvlServerMode)serverModeValue;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Transfer file
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="fileType"></param>
        /// <param name="fileName"></param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool TransferFile(Stream stream, WvlTransferFileType fileType, string fileName)
        {
            int bytesToSend = 0;
            int dataBytesRead;
            int bytesSent = 0;
            bool isSuccessful = true;
            bool retVal = false;
            // Each chunk is sized so that the chunk plus the 9-byte frame overhead equals the
            // transport's optimum packet length.
            byte[] tempBuffer = new byte[usblink2Comm.OptimumPacketLength - MinTxPacketLength];
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            // The length is truncated to int, so streams of 2 GB or more are outside the supported
            // range.
            int fileSize = (int)stream.Length;
            byte[] fileLength = BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)stream.Length));
            byte[] type = BitConverter.GetBytes(IPAddress.HostToNetworkOrder((Int16)fileType));
            byte[] name = Encoding.ASCII.GetBytes(fileName);
            byte[] data = new byte[fileLength.Length + type.Length + name.Length];
            int i = 0;
            Array.Copy(fileLength, 0, data, i, fileLength.Length);
            i += fileLength.Length;
            Array.Copy(type, 0, data, i, type.Length);
            i += type.Length;
            Array.Copy(name, 0, data, i, name.Length);
            // The first TransferFile packet is the announcement: a 4-byte big-endian file length,
            // a 2-byte big-endian file type, then the ASCII name. Later TransferFile packets carry
            // only raw file bytes.
            if (SendCommand(WvlConfigCommand.TransferFile, data, (short)data.Length) && ReadCommand(WvlConfigCommand.TransferFile, null, out dataBytesRead))
            {
                // A failed send or acknowledgement clears isSuccessful and stops the loop.
                // bytesSent then stays short of fileSize, and the method returns false without the
                // final read.
                while ((bytesSent < stream.Length) && isSuccessful)
                {
                    isSuccessful = false;
                    // A read returning 0 before stream.Length is reached (a stream not at its
                    // start) stops the loop short of the length, and the transfer fails.
                    bytesToSend = stream.Read(tempBuffer, 0, tempBuffer.Length);
                    if (bytesToSend > 0 && SendCommand(WvlConfigCommand.TransferFile, tempBuffer, (short)bytesToSend) && ReadCommand(WvlConfigCommand.TransferFile, null, out dataBytesRead))
                    {
                        bytesSent += bytesToSend;
                        isSuccessful = true;

                        FileTransferredEventArgs eventArgs = new FileTransferredEventArgs(stream.Length, bytesSent);
                        OnFileTransferred(eventArgs);
                    }
                }
            }
            // After the last chunk the device sends one more TransferFile reply. This condition is
            // also true for an empty file, where no chunks are sent.
            if (bytesSent == fileSize)
            {
                // Increment the read timeout and read again, this handles when the device is move slow to receive each part of a large
                // file and needs the timeout amended to suit.

                int originalTimeout = usblink2Comm.ReceiveTimeout;
                // The extra timeout is the file size / 50, plus 30%. Example: a 100,000-byte file
                // gives 2000 + 600 = 2600 added to the timeout in the transport's units.
                int timeoutIncrement = fileSize / 50;
                timeoutIncrement += (int)(timeoutIncrement * FileTransferTimeoutBuffer);

                usblink2Comm.ReceiveTimeout = originalTimeout + timeoutIncrement;

                if (ReadCommand(WvlConfigCommand.TransferFile, null, out dataBytesRead))
                {
                    retVal = true;
                }

                // The original timeout is restored so that later commands use the normal timeout.
                // It is skipped if the read throws.
                usblink2Comm.ReceiveTimeout = originalTimeout;
            }
            return retVal;
        }

        protected virtual void OnFileTransferred(FileTransferredEventArgs e)
        {
            // The handler is raised on the thread calling TransferFile, once after every
            // acknowledged chunk.
            if (FileTransferred != null)
            {
                FileTransferred(this, e); // this is the publisher, e holds the event data.
            }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Free other state (managed objects).
            if (disposing)
            {
                if (usblink2Comm != null)
                {
                    usblink2Comm.Dispose();
                    usblink2Comm = null;
                }
            }
        }

        /// <summary>
        /// The finaliser passes false, so the transport is disposed only through an explicit
        /// Dispose call.
        /// </summary>
        ~USBLink2Client()
        {
            Dispose(false);
        }
        #endregion
    }
}
