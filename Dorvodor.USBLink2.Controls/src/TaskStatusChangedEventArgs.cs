using System;

namespace Dorvodor.USBLink2.Controls {
  /// <summary>
  /// Provides data for the TaskStatusChanged event.
  /// </summary>
  public class TaskStatusChangedEventArgs : EventArgs {
    private string description;
    private int percentComplete;
    private TaskStatus taskStatus;
    
    /// <summary>
    /// Initializes a new instance of the TaskStatusChangedEventArgs class.
    /// </summary>
    public TaskStatusChangedEventArgs(string taskDescription, int percentComplete, TaskStatus taskStatus) {
      // Stored as given with no checks. Description may be null, and PercentComplete is not
      // limited to 0 through 100.
      this.description = taskDescription;
      this.taskStatus = taskStatus;
      this.percentComplete = percentComplete;
    }

    /// <summary>
    /// Gets the task description.
    /// </summary>
    public string Description {
      get { return this.description; }
    }

    /// <summary>
    /// Gets the task progress percent.
    /// </summary>
    public int PercentComplete {
      get { return this.percentComplete; }
    }

    /// <summary>
    /// Gets the TaskStatus value of the task.
    /// </summary>
    public TaskStatus Status {
      get { return this.taskStatus; }
    }
  }
}
