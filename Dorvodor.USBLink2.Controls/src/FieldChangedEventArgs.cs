using System;

namespace Dorvodor.USBLink2.Controls {
  /// <summary>
  /// Provides data for the FieldChanged event.
  /// </summary>
  public class FieldChangedEventArgs : EventArgs {
    #region Fields
    private int field;
    private int value;
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="FieldChangedEventArgs"/> class.
    /// </summary>
    public FieldChangedEventArgs(int field, int value) {
      // field is the zero-based index, 0 to 3, that IPAddressBox uses for its four-element cache.
      this.field = field;
      this.value = value;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets the field identifier.
    /// </summary>
    public int Field {
      get { return this.field; }
    }

    /// <summary>
    /// Gets the field value.
    /// </summary>
    public int Value {
      get { return this.value; }
    }
    #endregion
  }
}
