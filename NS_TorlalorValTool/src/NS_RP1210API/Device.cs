namespace NS_RP1210API
{
    /// <summary>
    /// One [DeviceInformation] entry of a vendor INI: its ID, description and the protocols it
    /// carries.
    /// </summary>
    public class Device
    {
        ushort m_usDeviceID;
        string m_strDescription;
        VendorAPI m_Vendor;
        Protocol[] m_ProtocolList;

        public Device(ushort usDeviceID, string strDescription, VendorAPI vendor, Protocol[] protocols)
        {
            m_usDeviceID = usDeviceID;
            m_strDescription = strDescription;
            m_Vendor = vendor;
            m_ProtocolList = protocols;
        }

        public ushort DeviceID
        {
            get { return m_usDeviceID; }
        }

        public string Description
        {
            get { return m_strDescription; }
        }

        public Protocol[] ProtocolList
        {
            get { return m_ProtocolList; }
            set { m_ProtocolList = value; }
        }

        /// <summary>
        /// Shown in the device list: "1 - Inline 7 USB".
        /// </summary>
        public override string ToString()
        {
            return m_usDeviceID.ToString() + " - " + m_strDescription;
        }
    }

    /// <summary>
    /// One [ProtocolInformation] entry of a vendor INI and the devices that carry it.
    /// </summary>
    public class Protocol
    {
        ushort m_usProtocolID;
        string m_strProtocolString;
        string m_strDescription;
        Device[] m_DeviceList;

        public Protocol(ushort usProtocolID, string strProtocolString, string strDescription, Device[] devices)
        {
            m_usProtocolID = usProtocolID;
            m_strProtocolString = strProtocolString;
            m_strDescription = strDescription;
            m_DeviceList = devices;
        }

        public Device[] DeviceList
        {
            get { return m_DeviceList; }
        }

        public override string ToString()
        {
            return m_strProtocolString;
        }
    }
}
