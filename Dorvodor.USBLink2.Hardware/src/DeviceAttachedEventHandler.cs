/*
 * Handler signature the USB listener uses for its attach, detach and settings-broadcast events.
 */
namespace Dorvodor.USBLink2.Hardware
{
	public delegate void DeviceAttachedEventHandler(object sender, DeviceAttachedEventArgs e);
}
