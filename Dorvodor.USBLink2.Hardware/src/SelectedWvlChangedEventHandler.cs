/*
 * Handler signature for events raised when the selected Wvl changes.
 */
namespace Dorvodor.USBLink2.Hardware
{
	public delegate void SelectedWvlChangedEventHandler(object sender, SelectedWvlChangedEventArgs e);
}
