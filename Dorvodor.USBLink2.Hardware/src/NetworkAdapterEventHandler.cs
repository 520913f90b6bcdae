/*
 * Handler signature for events that deliver NetworkAdapterEventArgs to subscribers.
 */
namespace Dorvodor.USBLink2.Hardware
{
	public delegate void NetworkAdapterEventHandler(object sender, NetworkAdapterEventArgs e);
}
