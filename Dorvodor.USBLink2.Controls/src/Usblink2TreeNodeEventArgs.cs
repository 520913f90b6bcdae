using System;

namespace Dorvodor.USBLink2.Controls
{
    /// <summary>
    /// Event arguements for the <see cref="Usblink2TreeNode"/> class
    /// </summary>
    public class Usblink2TreeNodeEventArgs : EventArgs
    {
        #region Variables
        /// <summary>
        /// The node
        /// </summary>
        private Usblink2TreeNode node;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Usblink2TreeNodeEventArgs" /> class.
        /// </summary>
        /// <param name="node">The node.</param>
        public Usblink2TreeNodeEventArgs(Usblink2TreeNode node)
        {
            // Stored as given; null is not rejected.
            this.node = node;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the <see cref="node"/>.
        /// </summary>
        /// <value>
        /// The node.
        /// </value>
        public Usblink2TreeNode Node
        {
            // Read-only, so handlers cannot swap the node being reported.
            get
            {
                return node;
            }
        }
        #endregion
    }
}
