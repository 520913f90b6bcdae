using Dorvodor.USBLink2.Hardware;
using System;
using System.Windows.Forms;

namespace Dorvodor.USBLink2.Controls {
  /// <summary>
  /// Represents a node in a NetworkAdapterTreeView object.
  /// </summary>
  public class NetworkAdapterTreeNode : TreeNode {
    #region Fields
    private NetworkAdapter networkAdapter;
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes an new instance of the NetworkAdapterTreeNode object.
    /// </summary>
    public NetworkAdapterTreeNode(NetworkAdapter networkAdapter) {
      // Only the constructor rejects null. The setter below accepts it, so readers of
      // NetworkAdapter must not assume a value.
      if (networkAdapter == null) throw new ArgumentNullException("networkAdapter");
      this.networkAdapter = networkAdapter;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the value of the NetworkAdapter contained in the NetworkAdapterTreeNode.
    /// </summary>
    public NetworkAdapter NetworkAdapter {
      get { return this.networkAdapter; }
      // Replacing the adapter does not change the node's Text.
      set { this.networkAdapter = value; }
    }
    #endregion
  }
}
