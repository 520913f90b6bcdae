namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// Values run 0 to 5 in order; 255 marks a mode the adapter did not report.
	/// </summary>
	public enum WirelessMode : int
	{
		WirelessModeBT = 0,
		WirelessModeWiFi_STA,
		WirelessModeWiFi_UAP,
		WirelessModeBTDiscoverable,
        WirelessModeBTNotDiscoverable,
		None,
		WirelessModeUnknown = 255,
	}
}
