using System;

namespace Dorvodor.USBLink2.Controls {
  /// <summary>
  /// Provides arguments for the NodeItemSelectionChanged event.
  /// </summary>
  public class NetworkAdapterTreeNodeEventArgs : EventArgs {
    private NetworkAdapterTreeNode node;

    /// <summary>
    /// Initializes a new instance of the NetworkAdapterTreeNodeEventArgs object.
    /// </summary>
    /// <param name="node">The NetworkAdapterTreeNode that was selected.</param>
    public NetworkAdapterTreeNodeEventArgs(NetworkAdapterTreeNode node) {
      // Stored as given with no null check, so a null node is accepted and means nothing is
      // selected.
      this.node = node;
    }

    /// <summary>
    /// Gets the NetworkAdapterTreeNode that was selected.  May return null if no node is selected.
    /// </summary>
    public NetworkAdapterTreeNode Node {
      get { return node; }
    }
  }
}
