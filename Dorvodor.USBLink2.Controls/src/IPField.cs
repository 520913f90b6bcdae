namespace Dorvodor.USBLink2.Controls {
  /// <summary>
  /// Specifies one of the four fields of an IPAddressBox, by its zero-based index.
  /// </summary>
  public enum IPField {
    First = 0,
    Second = 1,
    Third = 2,
    Fourth = 3
  }
}
