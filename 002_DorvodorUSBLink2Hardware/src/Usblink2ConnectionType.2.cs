namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// Wireless is 0 and Usb is 1 by declaration order.
	/// </summary>
	public enum Usblink2ConnectionType : int
	{
		Wireless,
		Usb,
	}
}
