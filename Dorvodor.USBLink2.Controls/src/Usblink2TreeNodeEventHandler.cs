namespace Dorvodor.USBLink2.Controls
{
    /// <summary>
    /// Handles the Usblink2TreeNodeSelected event of the <see cref="Usblink2TreeView"/>.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="Usblink2TreeNodeEventArgs"/> instance containing the event data.</param>
    public delegate void Usblink2TreeNodeEventHandler(object sender, Usblink2TreeNodeEventArgs e);
}
