namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// What a USB listener event reports about the device.
	/// </summary>
	public enum DeviceAttachedStatus
	{
	}
}
