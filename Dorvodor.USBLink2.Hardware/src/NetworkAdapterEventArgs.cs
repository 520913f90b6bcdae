/*
 * Pairs a network adapter, fixed once constructed, with a status that stays writable afterwards.
 */
using System;

namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// Event data reporting the status of a network adapter.
	/// </summary>
	public class NetworkAdapterEventArgs : EventArgs
	{
		private NetworkAdapterStatus networkAdapterStatus;
		private NetworkAdapter networkAdapter;

		/// <summary>
		/// Stores both values as given; a null adapter is accepted and returned unchanged by the
		/// getter.
		/// </summary>
		public NetworkAdapterEventArgs(NetworkAdapter networkAdapter, NetworkAdapterStatus networkAdapterStatus)
		{
			this.networkAdapter = networkAdapter;
			this.networkAdapterStatus = networkAdapterStatus;
		}

		public NetworkAdapter NetworkAdapter
		{
			get { return networkAdapter; }
		}

		public NetworkAdapterStatus NetworkAdapterStatus
		{
			get { return networkAdapterStatus; }
			set { networkAdapterStatus = value; }
		}
	}
}
