namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// What a network adapter event reports about the adapter.
	/// </summary>
	public enum NetworkAdapterStatus
	{
		Added,
		Changed,
		Removed
	}
}
