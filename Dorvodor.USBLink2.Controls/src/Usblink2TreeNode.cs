/*
 * Shows one USBLink2Info device as a TreeView node: the node's text, icon and font reflect the
 * device's name, connection type, alert flags and default status, and its child nodes list the
 * device's details as "label value" lines. The constructor builds the child nodes once, picking a
 * Bluetooth or a network set by device type, and keeps them in fields. Update, run by the Alerts
 * and UsbLink2Info setters, rewrites this node and those children in place from the current info
 * and alerts. The refresh writes to the stored child fields, so it depends on which set the
 * constructor created.
 */
using Dorvodor.USBLink2.Hardware;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dorvodor.USBLink2.Controls
{
    /// <summary>
    /// The tree node for displaying <see cref="USBLink2Info"/> details in a <see cref="TreeView"/>.
    /// </summary>
    public class Usblink2TreeNode : TreeNode
    {
        #region Variables
        /// <summary>
        /// The info.
        /// </summary>
        private USBLink2Info usblink2Info;

        /// <summary>
        /// The serial number node.
        /// </summary>
        private TreeNode nodeSerialNumber;

        /// <summary>
        /// The firmware version node.
        /// </summary>
        private TreeNode nodeFirmwareVersion;

        /// <summary>
        /// The connection type node.
        /// </summary>
        private TreeNode nodeConnectionType;

        /// <summary>
        /// The mac address node.
        /// </summary>
        private TreeNode nodeMacAddress;

        /// <summary>
        /// The ip address node.
        /// </summary>
        private TreeNode nodeIpAddress;

        /// <summary>
        /// The subnet mask node.
        /// </summary>
        private TreeNode nodeSubnetMask;

        /// <summary>
        /// The default gateway node.
        /// </summary>
        private TreeNode nodeDefaultGateway;

        /// <summary>
        /// The SSID node.
        /// </summary>
        private TreeNode nodeSSID;

        /// <summary>
        /// The operating mode node.
        /// </summary>
        private TreeNode nodeOperatingMode;

        /// <summary>
        /// The frequency node.
        /// </summary>
        private TreeNode nodeFrequency;

        /// <summary>
        /// The network authentication node.
        /// </summary>
        private TreeNode nodeNetworkAuthentication;

        /// <summary>
        /// The discovery node.
        /// </summary>
        private TreeNode nodeDiscovery;

        /// <summary>
        /// The alerts.
        /// </summary>
        private Usblink2TreeNodeAlerts alerts;

        /// <summary>
        /// The cable ID node
        /// </summary>
        private TreeNode nodeCableID;

        /// <summary>
        /// The warranty start node
        /// </summary>
        private TreeNode nodeWarrantyStart;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Usblink2TreeNode"/> class.
        /// </summary>
        public Usblink2TreeNode(USBLink2Info usblink2Info)
        {
            // Null is rejected here because UpdateNode and the child setup below read the info's
            // members at once.
            if (usblink2Info == null)
            {
                throw new ArgumentNullException("usblink2Info");
            }
           
            this.usblink2Info = usblink2Info;

            // Runs before any child exists; UpdateNode touches only this node, and alerts still
            // holds its default of no flags.
            UpdateNode();

            // Index into the TreeView's ImageList; each detail child uses it as both normal and
            // selected image.
            var icon = 6;
            // The label string doubles as the child's key in Nodes, and the serial number is
            // trimmed the same way the refresh trims it.
            nodeSerialNumber = Nodes.Add(Strings.SerialNumber, Strings.SerialNumber + " " + usblink2Info.SerialNumber.Trim(), icon, icon);
            nodeFirmwareVersion = Nodes.Add(Strings.FirmwareVersion, Strings.FirmwareVersion + " " + usblink2Info.FirmwareVersion, icon, icon);            
            // Bluetooth devices get only a Bluetooth MAC and a discovery line. Every other device
            // type gets the network set, whose connection type, operating mode and frequency show
            // raw values until Update replaces them.
            if (usblink2Info.DeviceType == Usblink2DeviceType.USB_Bluetooth)
            {
                var discoveryText = usblink2Info.DiscoveryEnabled ? Strings.DiscoveryEnabled : Strings.DiscoveryDisabled;
                nodeMacAddress = Nodes.Add(Strings.MacAddress, Strings.MacAddress + " " + usblink2Info.BTMacAddress, icon, icon);
                nodeDiscovery = Nodes.Add(Strings.Discovery, Strings.Discovery + " " + discoveryText, icon, icon);
            }
            else
            {
                nodeConnectionType = Nodes.Add(Strings.ConnectionType, Strings.ConnectionType + " " + usblink2Info.ConnectionType, icon, icon);
                nodeMacAddress = Nodes.Add(Strings.MacAddress, Strings.MacAddress + " " + usblink2Info.MacAddress, icon, icon);

                // In MicroAP mode the IP, SSID and authentication lines show the device's own
                // access-point values instead of its client network settings.
                if (usblink2Info.OperatingMode == OperatingMode.MicroAP)
                {
                    nodeIpAddress = Nodes.Add(Strings.IPAddress, Strings.IPAddress + " " + usblink2Info.IPAddressMicroAP, icon, icon);
                }
                else
                {
                    nodeIpAddress = Nodes.Add(Strings.IPAddress, Strings.IPAddress + " " + usblink2Info.IPAddress, icon, icon);
                }
                nodeSubnetMask = Nodes.Add(Strings.SubnetMask, Strings.SubnetMask + " " + usblink2Info.SubnetMask, icon, icon);
                
                if (usblink2Info.OperatingMode == OperatingMode.MicroAP)
                {
                    nodeDefaultGateway = Nodes.Add(Strings.DefaultGateway, Strings.DefaultGateway + " 0.0.0.0", icon, icon);
                }
                else
                {
                    nodeDefaultGateway = Nodes.Add(Strings.DefaultGateway, Strings.DefaultGateway + " " + usblink2Info.DefaultGateway, icon, icon);
                }

                if (usblink2Info.OperatingMode == OperatingMode.MicroAP)
                {
                    nodeSSID = Nodes.Add(Strings.SSID, Strings.SSID + " " + usblink2Info.NameMicroAP, icon, icon);
                }
                else
                {
                    nodeSSID = Nodes.Add(Strings.SSID, Strings.SSID + " " + usblink2Info.Ssid, icon, icon);
                }
                nodeOperatingMode = Nodes.Add(Strings.OperatingMode, Strings.OperatingMode + " " + usblink2Info.OperatingMode, icon, icon);
                nodeFrequency = Nodes.Add(Strings.Frequency, Strings.Frequency + " " + usblink2Info.Frequency, icon, icon);
                if (usblink2Info.OperatingMode == OperatingMode.MicroAP)
                {
                    nodeNetworkAuthentication = Nodes.Add(Strings.NetworkAuthentication, Strings.NetworkAuthentication + " " + Security.Wpa, icon, icon);
                }
                else
                {
                    nodeNetworkAuthentication = Nodes.Add(Strings.NetworkAuthentication, Strings.NetworkAuthentication + " " + usblink2Info.NetworkAuthentication, icon, icon);
                }                
            }
            // Cable ID and warranty start are added last for every device type, so they sit at the
            // bottom of the child list.
            nodeCableID = Nodes.Add(Strings.CableID, Strings.CableID + " " + usblink2Info.CableID, icon, icon);
            nodeWarrantyStart = Nodes.Add(Strings.WarrantyStart, Strings.WarrantyStart + " " + usblink2Info.NodeWarrantyStart, icon, icon);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the alerts.
        /// </summary>
        /// <value>
        /// The alerts.
        /// </value>
        public Usblink2TreeNodeAlerts Alerts
        {
            get
            {
                return alerts;
            }
            set
            {
                // The node is redrawn only when the flag set actually changes, so assigning the
                // same alerts twice costs nothing.
                if (alerts != value)
                {
                    alerts = value;
                    Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the USBLink 2 info.
        /// </summary>
        /// <value>
        /// The USBLink 2 info.
        /// </value>
        public USBLink2Info UsbLink2Info
        {
            get
            {
                return usblink2Info;
            }
            set
            {
                // Unlike Alerts, this always refreshes, so reassigning the same object redraws the
                // node after its fields have changed.
                usblink2Info = value;
                Update();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Updates this instance.
        /// </summary>
        public void Update()
        {
            // This node's text, icon and font are refreshed first, then the child nodes created by
            // the constructor.
            UpdateNode();
            UpdateChildNodes();
        }

        /// <summary>
        /// Updates the child nodes.
        /// </summary>
        private void UpdateChildNodes()
        {
            // These defaults are the MicroAP values. The security string survives only in MicroAP
            // mode, where the switch below is skipped, and ssid and ipAddress are swapped for the
            // MicroAP fields further down.
            var security = Strings.NetworkAuthenticationWPA2PSK;
            var ssid = usblink2Info.Ssid;
            var ipAddress = usblink2Info.IPAddress;            

            var icon = 6;
            // Image index shown on a child whose value has an alert flag set.
            var alertIcon = 7;

            nodeSerialNumber.Text = Strings.SerialNumber + " " + usblink2Info.SerialNumber.Trim();
            nodeSerialNumber.ImageIndex = icon;
            nodeSerialNumber.SelectedImageIndex = icon;

            nodeFirmwareVersion.Text = Strings.FirmwareVersion + " " + usblink2Info.FirmwareVersion;
            // Alerts is tested bit by bit, so an out-of-date firmware flag marks this line even
            // when other flags are also set.
            if ((alerts & Usblink2TreeNodeAlerts.FirmwareOutOfDate) == Usblink2TreeNodeAlerts.FirmwareOutOfDate)
            {
                nodeFirmwareVersion.ImageIndex = alertIcon;
                nodeFirmwareVersion.SelectedImageIndex = alertIcon;
            }
            else
            {
                nodeFirmwareVersion.ImageIndex = icon;
                nodeFirmwareVersion.SelectedImageIndex = icon;
            }

            // Only USB_WiFi refreshes the network lines, and it writes to children that the
            // constructor creates only for a non-Bluetooth device. Other non-Bluetooth types keep
            // their network lines as first built.
            if (usblink2Info.DeviceType == Usblink2DeviceType.USB_WiFi)
            {
                var connectionType = string.Empty;
                // A connection type other than Wireless or Usb leaves the value empty, so the line
                // ends in the label and a space.
                switch (usblink2Info.ConnectionType)
                {
                    case Usblink2ConnectionType.Wireless:
                        connectionType = Strings.ConnectionTypeWireless;
                        break;
                    case Usblink2ConnectionType.Usb:
                        connectionType = Strings.ConnectionTypeUSB;
                        break;
                }
                nodeConnectionType.Text = Strings.ConnectionType + " " + connectionType;
                nodeConnectionType.ImageIndex = icon;
                nodeConnectionType.SelectedImageIndex = icon;

                // Only the text is rewritten; the MAC line keeps the icon it got when created.
                nodeMacAddress.Text = Strings.MacAddress + " " + usblink2Info.MacAddress;

                // An IP conflict marks the IP line with the alert icon; its text is set further
                // down once the MicroAP choice is made.
                if ((alerts & Usblink2TreeNodeAlerts.IpConflict) == Usblink2TreeNodeAlerts.IpConflict)
                {
                    nodeIpAddress.ImageIndex = alertIcon;
                    nodeIpAddress.SelectedImageIndex = alertIcon;
                }
                else
                {
                    nodeIpAddress.ImageIndex = icon;
                    nodeIpAddress.SelectedImageIndex = icon;
                }

                nodeSubnetMask.Text = Strings.SubnetMask + " " + usblink2Info.SubnetMask;
                nodeSubnetMask.ImageIndex = icon;
                nodeSubnetMask.SelectedImageIndex = icon;

                // This always reads the stored gateway, including in MicroAP mode.
                nodeDefaultGateway.Text = Strings.DefaultGateway + " " + usblink2Info.DefaultGateway;
                nodeDefaultGateway.ImageIndex = icon;
                nodeDefaultGateway.SelectedImageIndex = icon;

                if (usblink2Info.OperatingMode == OperatingMode.MicroAP)
                {
                    ipAddress = usblink2Info.IPAddressMicroAP;
                    ssid = usblink2Info.NameMicroAP;                    
                }
                nodeIpAddress.Text = Strings.IPAddress + " " + ipAddress;
                nodeSSID.Text = Strings.SSID + " " + ssid;
                nodeSSID.ImageIndex = icon;
                nodeSSID.SelectedImageIndex = icon;

                // Set for every mode first; the MicroAP case below overwrites it with a fixed
                // frequency string.
                nodeFrequency.Text = Strings.Frequency + " " + usblink2Info.Frequency;                               

                switch (usblink2Info.OperatingMode)
                {
                    case OperatingMode.AdHoc:
                        nodeOperatingMode.Text = Strings.OperatingMode + " " + Strings.OperatingModeAdHoc;
                        break;
                    case OperatingMode.Infrastructure:
                        nodeOperatingMode.Text = Strings.OperatingMode + " " + Strings.OperatingModeInfrastructure;
                        break;
                    case OperatingMode.MicroAP:
                        nodeOperatingMode.Text = Strings.OperatingMode + " " + Strings.OperatingModeMicroAP;
                        nodeFrequency.Text = Strings.Frequency + " " + Strings.Frequency2_4;
                        break;
                    case OperatingMode.WiFiDirect:
                        nodeOperatingMode.Text = Strings.OperatingMode + " " + Strings.OperatingModeWiFiDirect;
                        break;
                    // An unrecognised mode leaves just the label and a trailing space.
                    default:
                        nodeOperatingMode.Text = Strings.OperatingMode + " ";
                        break;
                }
                nodeOperatingMode.ImageIndex = icon;
                nodeOperatingMode.SelectedImageIndex = icon;

                // Example: in Infrastructure mode with Wep the line reads the WEP string. In
                // MicroAP mode the WPA2-PSK default from the top is kept, whatever
                // NetworkAuthentication holds. A value outside the three cases gives an empty
                // value.
                if (usblink2Info.OperatingMode != OperatingMode.MicroAP)
                {
                    switch (usblink2Info.NetworkAuthentication)
                    {
                        case Security.Disabled:
                            security = Strings.DataEncryptionDisabled;
                            break;
                        case Security.Wep:
                            security = Strings.DataEncryptionWEP;
                            break;
                        case Security.Wpa:
                            security = Strings.NetworkAuthenticationWPAPSK;
                            break;
                        default:
                            security = string.Empty;
                            break;
                    }
                }
                nodeNetworkAuthentication.Text = Strings.NetworkAuthentication + " " + security;
                nodeNetworkAuthentication.ImageIndex = icon;
                nodeNetworkAuthentication.SelectedImageIndex = icon;
            }
            else if (usblink2Info.DeviceType == Usblink2DeviceType.USB_Bluetooth)
            {
                var discoveryText = usblink2Info.DiscoveryEnabled ? Strings.DiscoveryEnabled : Strings.DiscoveryDisabled;

                // The discovery node exists only if the constructor saw a Bluetooth device. If the
                // info has since been swapped for one, the node is created here and appended after
                // the warranty line.
                if (nodeDiscovery == null)
                {
                    nodeDiscovery = Nodes.Add(Strings.Discovery, Strings.Discovery + " " + discoveryText, icon, icon);
                }

                nodeMacAddress.Text = Strings.MacAddress + " " + usblink2Info.BTMacAddress;

                nodeDiscovery.Text = Strings.Discovery + " " + discoveryText;
                nodeDiscovery.ImageIndex = icon;
                nodeDiscovery.SelectedImageIndex = icon;
            }

            // Cable ID and warranty start are refreshed for every device type, after the
            // type-specific lines.
            nodeCableID.Text = Strings.CableID + " " + usblink2Info.CableID;
            nodeCableID.ImageIndex = icon;
            nodeCableID.SelectedImageIndex = icon;

            nodeWarrantyStart.Text = Strings.WarrantyStart + " " + usblink2Info.NodeWarrantyStart;
            nodeWarrantyStart.ImageIndex = icon;
            nodeWarrantyStart.SelectedImageIndex = icon;
        }

        /// <summary>
        /// Updates the node.
        /// </summary>
        private void UpdateNode()
        {
            // The parent node's text is the device name alone, with no label.
            this.Text = usblink2Info.Name;

            // For wireless devices any alert flag takes precedence over default status. Example: a
            // default device with an IP conflict shows image 11, not 12. Usb shows image 2, and
            // any other connection type leaves the icon unchanged.
            switch (usblink2Info.ConnectionType)
            {
                case Usblink2ConnectionType.Wireless:
                    if (alerts != 0)
                    {
                        ImageIndex = 11;
                        SelectedImageIndex = 11;
                    }
                    else if (usblink2Info.IsDefault == true)
                    {
                        ImageIndex = 12;
                        SelectedImageIndex = 12;
                    }
                    else
                    {
                        ImageIndex = 10;
                        SelectedImageIndex = 10;
                    }
                    break;
                case Usblink2ConnectionType.Usb:
                    ImageIndex = 2;
                    SelectedImageIndex = 2;
                    break;
            }

            // A default device is drawn bold and any other in regular style, and anything other
            // than true takes the regular branch.
            if (usblink2Info.IsDefault == true)
            {
                // The new Font is based on the node's own font if it has one, otherwise on the
                // TreeView's font. A node with neither, such as one not yet added to a tree, keeps
                // its font unchanged.
                if (NodeFont != null)
                {
                    NodeFont = new Font(this.NodeFont, FontStyle.Bold);
                }
                else if (TreeView != null)
                {
                    NodeFont = new Font(TreeView.Font, FontStyle.Bold);
                }
            }
            else
            {
                if (NodeFont != null)
                {
                    NodeFont = new Font(this.NodeFont, FontStyle.Regular);
                }
                else if (TreeView != null)
                {
                    NodeFont = new Font(TreeView.Font, FontStyle.Regular);
                }
            }
        }
        #endregion
    }
}
