namespace Dorvodor.USBLink2.Controls {
  /// <summary>
  /// Specifies the state of a task that a control reports through the TaskStatusChanged event.
  /// </summary>
  public enum TaskStatus {
    /// <summary>
    /// No task is running; the window is ready for the next one.
    /// </summary>
    Idle,
    /// <summary>
    /// The task is running.
    /// </summary>
    Running,
    /// <summary>
    /// The task ended with an error.
    /// </summary>
    Failed
  }
}
