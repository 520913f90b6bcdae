using Dorvodor.USBLink2.Controls;

namespace Dorvodor.USBLink2.GUI
{
    /// <summary>
    /// The right pane's view for a message in place of an adapter's settings.
    /// </summary>
    public class ControlMessageView : Usblink2ControlBase
    {
    }
}
