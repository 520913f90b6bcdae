namespace Dorvodor.USBLink2.Controls {
  /// <summary>
  /// Handles the FieldChanged event.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  public delegate void FieldChangedEventHandler(object sender, FieldChangedEventArgs e);
}
