/*
 * Handler signature for events that carry a Usblink2EventArgs payload.
 */
namespace Dorvodor.USBLink2.Hardware
{
	public delegate void Usblink2EventHandler(object sender, Usblink2EventArgs e);
}
