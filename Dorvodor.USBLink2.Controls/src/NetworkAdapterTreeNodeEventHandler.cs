namespace Dorvodor.USBLink2.Controls {
  /// <summary>
  /// Handles the NodeItemSelectionChanged event.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  public delegate void NetworkAdapterTreeNodeEventHandler(object sender, NetworkAdapterTreeNodeEventArgs e);
}
