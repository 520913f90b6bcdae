using System;

namespace Dorvodor.USBLink2.Controls
{
    /// <summary>
    /// The alerts shown on a <see cref="Usblink2TreeNode"/>; several can be set at once.
    /// </summary>
    [Flags]
    public enum Usblink2TreeNodeAlerts
    {
        /// <summary>
        /// No alert.
        /// </summary>
        None = 0,

        /// <summary>
        /// The firmware is older than the update beside the program.
        /// </summary>
        FirmwareOutOfDate = 1,

        /// <summary>
        /// Another adapter on the same network has the same IP address.
        /// </summary>
        IpConflict = 2
    }
}
