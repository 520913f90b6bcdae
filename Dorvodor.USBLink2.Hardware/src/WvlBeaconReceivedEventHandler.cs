/*
 * Handler signature for events raised when a Wvl beacon arrives.
 */
namespace Dorvodor.USBLink2.Hardware
{
	public delegate void WvlBeaconReceivedEventHandler(object sender, WvlBeaconReceivedEventArgs e);
}
