namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// State of an asynchronous transfer reported through FileTransferredEventArgs.
	/// </summary>
	public enum AsyncState
	{
		None
	}
}
