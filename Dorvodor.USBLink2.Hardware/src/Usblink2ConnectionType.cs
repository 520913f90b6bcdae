/*
 * Transport a listed adapter is reached by; beacon timeouts remove only Wireless entries.
 */
namespace Dorvodor.USBLink2.Hardware
{
	public enum Usblink2ConnectionType
	{
		Undefined = -1,
		Wireless = 0,
		Usb = 1
	};
}
