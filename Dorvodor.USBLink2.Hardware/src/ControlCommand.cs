namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// RP1210_SendCommand numbers the USB listener sends to the adapter driver.
	/// </summary>
	public enum ControlCommand : short
	{
		CMD_CLEAR_ALL = 17,
		CMD_SCAN_ENABLE = 256
	}
}
