/*
 * Numbers the configuration commands, server access modes and file transfer kinds used with a Wvl
 * device. Command codes run unbroken from 100 to 153, with getters and setters interleaved. Server
 * modes use power-of-two values apart from None and Error. The transfer type tells an update file
 * from a firmware file.
 */
namespace Dorvodor.USBLink2.Hardware
{
    public enum WvlConfigCommand : int
    {
        ClientConfigStart = 100,
        ClientConfigCancel = 101,
        ClientConfigEnd = 102,
        ClientConfigApplySettings = 103,
        GetStationName = 104,
        GetSerialNumber = 105,
        GetApplicationVersion = 106,
        GetFirmwareVersion = 107,
        GetIPAddress = 108,
        GetSubnetMask = 109,
        GetDefaultGateway = 110,
        GetDhcpMode = 111,
        GetSsid = 112,
        GetOperatingMode = 113,
        GetNetworkAuthentication = 114,
        GetNetworkKey = 115,
        GetDataEncryption = 116,
        SetStationName = 117,
        SetIPAddress = 118,
        SetSubnetMask = 119,
        SetDefaultGateway = 120,
        SetDhcpMode = 121,
        SetSsid = 122,
        SetOperatingMode = 123,
        SetNetworkAuthentication = 124,
        SetNetworkKey = 125,
        SetDataEncryption = 126,
        SetPowerManagement = 127,
        SetBeaconMode = 128,
        GetBeaconFrequency = 129,
        SetBeaconFrequency = 130,
        GetBeaconData = 131,
        TransferFile = 132,
        TransferFileData = 133,
        CancelFileTransfer = 134,
        InstallUpdate = 135,
        SetDefaultParameters = 136,
        GetMacAddress = 137,
        GetDefaultName = 138,
        GetMiniIPAddress = 139,
        GetCableID = 140,
        GetBluetoothName = 141,
        GetBluetoothMacAddress = 142,
        GetUsblink2DeviceType = 143,
        SetBluetoothName = 144,
        GetBluetoothDiscoveryMode = 145,
        SetUSBLink2DeviceType = 146,
        GetWirelessMode = 147,
        SetWirelessMode = 148,
        GetBIDBluetoothMacAddress = 149,
        GetBIDWiFiMacAddress = 150,
        SetReset = 151,
        SetEncryptedNetworkKey = 152,
        GetWarrantyDate = 153,
    }

    /// <summary>
    /// Modes 1, 2 and 4 are distinct bits that can be tested with a mask. Error is -1, so every bit
    /// is set and a test such as mode &amp; Diagnostic would also match. Check for Error before any
    /// mask test.
    /// </summary>
    public enum WvlServerMode : int
    {
        None = 0,
        ConfigurationFullAccess = 1,
        ConfigurationReadOnly = 2,
        Diagnostic = 4,
        /// <summary>
        /// No mode was granted; it is no flag of the others.
        /// </summary>
        Error = -1,
    }

    /// <summary>
    /// Update is 0, so a zeroed or default value means an update file.
    /// </summary>
    public enum WvlTransferFileType : int
    {
        Update = 0,
        Firmware = 1,
    }
}
