namespace NS_TorlalorValTool {
    /// <summary>
    /// Per-adapter record; protocol and deviceNumber are parallel arrays, so index i of one pairs
    /// with index i of the other.
    /// </summary>
    public struct DeviceValues {
        public string deviceName;
        public string driverFile;
        public uint vendorNumber;
        public string[] protocol;   // same ordering as deviceNumber
        public uint[] deviceNumber;     // same ordering as protocol
        public bool valid;          // valid deviceNumber and protocol combination
        public string registryInstallLocation;  // where was this found
    }
}
