/*
 * Handler signature for events that deliver FileTransferredEventArgs progress values.
 */
namespace Dorvodor.USBLink2.Hardware
{
	public delegate void FileTransferredEventHandler(object sender, FileTransferredEventArgs e);
}
