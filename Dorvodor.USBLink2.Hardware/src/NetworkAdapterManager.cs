using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// Lists the network adapters of this computer, each by its description. Start scans them
	/// (a quick read of the system's list); when the computer's network addresses change they are
	/// scanned again and the adapters added, changed (other addresses) or removed are reported.
	/// Events are raised on the owner control's thread; the manager stops when the owner's handle
	/// is destroyed.
	/// </summary>
	public class NetworkAdapterManager : IDisposable
	{
		#region Fields

		private Control owner;
		private bool disposed;
		// The listed adapters and their addresses, keyed by description (the tree's key too)
		private Dictionary<string, NetworkAdapter> networkAdapters = new Dictionary<string, NetworkAdapter>();
		private Dictionary<string, string> addresses = new Dictionary<string, string>();

		#endregion

		#region Events

		public event EventHandler InitialScanComplete;
		public event NetworkAdapterEventHandler NetworkAdapterAdded;
		public event NetworkAdapterEventHandler NetworkAdapterChanged;
		public event NetworkAdapterEventHandler NetworkAdapterRemoved;

		#endregion

		#region Constructors

		public NetworkAdapterManager(Control owner)
		{
			this.owner = owner;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Scans the adapters on the owner's thread, whose handle must exist, and then watches them.
		/// </summary>
		public void Start()
		{
			owner.HandleDestroyed += new EventHandler(owner_HandleDestroyed);
			NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(NetworkChange_NetworkAddressChanged);
			Update(Scan(), true);
		}

		public void Dispose()
		{
			lock (this)
			{
				disposed = true;
			}

			NetworkChange.NetworkAddressChanged -= new NetworkAddressChangedEventHandler(NetworkChange_NetworkAddressChanged);
			owner.HandleDestroyed -= new EventHandler(owner_HandleDestroyed);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Reads the adapters: the addresses of each, keyed by its description.
		/// </summary>
		private static Dictionary<string, string> Scan()
		{
			Dictionary<string, string> found = new Dictionary<string, string>();

			foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
			{
				List<string> unicastAddresses = new List<string>();
				foreach (UnicastIPAddressInformation address in networkInterface.GetIPProperties().UnicastAddresses)
				{
					unicastAddresses.Add(address.Address.ToString());
				}
				found[networkInterface.Description] = string.Join(" ", unicastAddresses.ToArray());
			}

			return found;
		}

		/// <summary>
		/// Compares the adapters found with the listed ones and raises the events.
		/// </summary>
		private void Update(Dictionary<string, string> found, bool initialScan)
		{
			if (disposed)
			{
				return;
			}

			foreach (string description in new List<string>(networkAdapters.Keys))
			{
				if (!found.ContainsKey(description))
				{
					NetworkAdapter networkAdapter = networkAdapters[description];
					networkAdapters.Remove(description);
					addresses.Remove(description);
					OnNetworkAdapterRemoved(new NetworkAdapterEventArgs(networkAdapter, NetworkAdapterStatus.Removed));
				}
			}

			foreach (KeyValuePair<string, string> kvp in found)
			{
				if (!networkAdapters.ContainsKey(kvp.Key))
				{
					NetworkAdapter networkAdapter = new NetworkAdapter();
					networkAdapter.Description = kvp.Key;
					networkAdapters.Add(kvp.Key, networkAdapter);
					addresses.Add(kvp.Key, kvp.Value);
					OnNetworkAdapterAdded(new NetworkAdapterEventArgs(networkAdapter, NetworkAdapterStatus.Added));
				}
				else if (addresses[kvp.Key] != kvp.Value)
				{
					addresses[kvp.Key] = kvp.Value;
					OnNetworkAdapterChanged(new NetworkAdapterEventArgs(networkAdapters[kvp.Key], NetworkAdapterStatus.Changed));
				}
			}

			if (initialScan && (InitialScanComplete != null))
			{
				InitialScanComplete(this, EventArgs.Empty);
			}
		}

		private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
		{
			Dictionary<string, string> found = Scan();

			// Checked under the lock that Dispose takes, so the owner's handle still exists here.
			lock (this)
			{
				if (!disposed)
				{
					owner.BeginInvoke(new MethodInvoker(delegate { Update(found, false); }));
				}
			}
		}

		private void owner_HandleDestroyed(object sender, EventArgs e)
		{
			Dispose();
		}

		protected virtual void OnNetworkAdapterAdded(NetworkAdapterEventArgs e)
		{
			if (NetworkAdapterAdded != null)
			{
				NetworkAdapterAdded(this, e);
			}
		}

		protected virtual void OnNetworkAdapterChanged(NetworkAdapterEventArgs e)
		{
			if (NetworkAdapterChanged != null)
			{
				NetworkAdapterChanged(this, e);
			}
		}

		protected virtual void OnNetworkAdapterRemoved(NetworkAdapterEventArgs e)
		{
			if (NetworkAdapterRemoved != null)
			{
				NetworkAdapterRemoved(this, e);
			}
		}

		#endregion
	}
}
