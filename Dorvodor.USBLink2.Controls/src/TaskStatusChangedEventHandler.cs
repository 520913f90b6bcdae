namespace Dorvodor.USBLink2.Controls {
  /// <summary>
  /// Handles the TaskStatusChanged event.
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  public delegate void TaskStatusChangedEventHandler(object sender, TaskStatusChangedEventArgs e);
}
