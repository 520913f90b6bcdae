using System;

namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// Event data reporting the status of a network adapter.
	/// </summary>
	public class NetworkAdapterEventArgs : EventArgs
	{
		private NetworkAdapterStatus networkAdapterStatus;

		public NetworkAdapterStatus NetworkAdapterStatus
		{
			get { return networkAdapterStatus; }
			set { networkAdapterStatus = value; }
		}
	}
}
