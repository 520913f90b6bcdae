/*
 * Runs the main window: a tree of USBLink2 adapters and this computer's network adapters on the
 * left, a right pane that shows either the adapter view or the message view, a Wi-Fi/Bluetooth
 * selection area under the tree, and a status strip. The USBLink2Manager's add, change, remove and
 * selection events lead to AddUsblink2Node, UpdateWvlNode and RemoveUsblink2Node, and each of
 * these recalculates IP-conflict alerts for every detected adapter. Tree events pick the
 * ActiveView, whose setter hides the other view and refreshes the selection area. A
 * NetworkAdapterManager created in OnLoad fills the network adapter branch, starting with a
 * temporary "detecting" node. Handlers are attached to the manager in the constructor and detached
 * in Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Dorvodor.USBLink2.Controls;
using Dorvodor.USBLink2.Hardware;

namespace Dorvodor.USBLink2.GUI
{
    public class FormMain : Form
    {
        #region Constructors
        public FormMain(USBLink2Manager usblink2Manager)
        {
            InitializeComponent();
            // The icon and the collapsed right pane are set up before the argument check, so the
            // controls already exist if the constructor throws.
            this.Icon = Properties.Resources.INLINE7_Default;
            
            // Hide the right pane as default and to show View Modules button
            splitContainer2.Panel2Collapsed = true;

            if (usblink2Manager == null)
            {
                // A null manager is rejected because every handler and OnLoad call into it without
                // checking.
                throw new ArgumentNullException("usblink2Manager");
            }

            // The window title is the product name and version joined by one space.
            this.Text = Application.ProductName + " " + Application.ProductVersion;

            // The same reference is used in Dispose to detach the four handlers attached just
            // below.
            this.usblink2Manager = usblink2Manager;

            // Register for USBLink2 events.
            usblink2Manager.USBLink2Added += new Usblink2EventHandler(Usblink2Manager_Usblink2Added);
            usblink2Manager.USBLink2Changed += new Usblink2EventHandler(Usblink2Manager_Usblink2Changed);
            usblink2Manager.USBLink2Removed += new Usblink2EventHandler(Usblink2Manager_Usblink2Removed);
            usblink2Manager.SelectedUSBLink2Changed += new SelectedWvlChangedEventHandler(Usblink2Manager_SelectedUsblink2Changed);

            // Update task status.
            this.toolStripStatusLabel1.Text = Strings.TaskReady;

            // Hide the "grip" on the right side of the adapter view pane.
            this.tableLayoutPanel1.RowStyles[0].Height = 0.0f; // Top radio button gets 0% of TableLayoutPanel height.
            this.tableLayoutPanel1.RowStyles[1].Height = 0.0f; // "Select this wvl" label gets 0% of TableLayoutPanel height.
            this.tableLayoutPanel1.RowStyles[2].Height = 0.0f; // Select Wvl button gets 0% of TableLayoutPanel height.

            // Create programming sub-control.  Not selected by default as the Tree View defaults to nothing selected.
            this.controlUsblink2View = new ControlUsblink2View();
            this.controlUsblink2View.Dock = DockStyle.Fill;
            this.controlUsblink2View.Visible = false;
            // Only the adapter view reports task status and configuration changes; the message
            // view created below gets no handlers here.
            this.controlUsblink2View.TaskStatusChanged += new TaskStatusChangedEventHandler(controlUsblink2View_TaskStatusChanged);
            this.controlUsblink2View.Usblink2ConfigurationChanged += new Usblink2EventHandler(controlUsblink2View_Usblink2ConfigurationChanged);
            // Both views fill splitContainer1.Panel2 together, and the ActiveView setter keeps at
            // most one of them visible.
            this.splitContainer1.Panel2.Controls.Add(this.controlUsblink2View);

            // Create message sub-control.  Not selected by default as the Tree View defaults to nothing selected.
            this.controlMessageView = new ControlMessageView();
            this.controlMessageView.Dock = DockStyle.Fill;
            this.controlMessageView.Visible = false;
            this.splitContainer1.Panel2.Controls.Add(this.controlMessageView);
        }
        #endregion

        #region Properties
        //
        // Updates the GUI when a sub-control is selected on the right pane.
        //
        // 'value' is the Wvl Control that is on the right pane.
        //
        private Usblink2ControlBase ActiveView
        {
            get
            {
                return this.activeView;
            }

            // Each view that is not the new value is hidden first; null hides both and leaves the
            // right pane empty, which is what the root-node handlers rely on.
            set
            {
                // Hide component view if it is not the newly activated view.

                if (value != this.controlUsblink2View)
                {
                    this.controlUsblink2View.Visible = false;
                }

                if (value != this.controlMessageView)
                {
                    this.controlMessageView.Visible = false;
                }

                this.activeView = value;

                if (this.activeView != null)
                {
                    // Show is called only for a non-null view, so assigning null never shows
                    // anything.
                    this.activeView.Show();
                }

                // The selection area is refreshed on every view change; when the value is not the
                // adapter view, the refresh collapses the selection pane.
                UpdateUsblink2SelectionArea();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds the adapter to the tree's item list at most once, clears child nodes for adapters
        /// with no serial number, recalculates alerts and expands the root for the first adapter.
        /// </summary>
        private void AddUsblink2Node(USBLink2Info usblink2Info)
        {
            // Add the Wvl information to the tree.
            lock (this.usblink2TreeView1.Usblink2InfoItems)
            {
                // The Contains check makes a repeated add event for the same adapter harmless.
                if (!this.usblink2TreeView1.Usblink2InfoItems.Contains(usblink2Info))
                {
                    this.usblink2TreeView1.Usblink2InfoItems.Add(usblink2Info);
                }
            }

            // If there is no serial number, the adapter is unconfigured and its child nodes are removed.

            if (string.IsNullOrEmpty(usblink2Info.SerialNumber.Trim()))
            {
                // The node is looked up after the item was added above. A serial number made only
                // of spaces counts as empty because of the Trim.
                Usblink2TreeNode usblink2Node = this.usblink2TreeView1.GetUsblink2TreeNode(usblink2Info);
                usblink2Node.Nodes.Clear();
            }
            
            // Update the alerts in the Tree View.
            UpdateAllAlerts();

            // If this is the first Wvl, expand the Wvl tree.

            if (this.usblink2TreeView1.Usblink2InfoItems.Count == 1)
            {
                // The count is read after insertion, so 1 means this is the first adapter; later
                // adds leave the root's expanded state alone.
                this.usblink2TreeView1.Usblink2InfoNode.Expand();
            }
        }

        /// <summary>
        /// Moves the tree selection off the adapter being removed, then drops it from the list and
        /// recalculates alerts for the adapters left.
        /// </summary>
        private void RemoveUsblink2Node(USBLink2Info usblink2)
        {
            // See if the Wvl to remove is currently selected in the tree, and if so, deselect it.

            if (this.usblink2TreeView1.SelectedNode != null)
            {
                Usblink2TreeNode usblink2Node = this.usblink2TreeView1.SelectedNode as Usblink2TreeNode;

                if (usblink2Node == null)
                {
                    // If a child row of an adapter is selected, its direct parent is taken as the
                    // adapter node; only one level is walked.
                    usblink2Node = this.usblink2TreeView1.SelectedNode.Parent as Usblink2TreeNode;
                }

                // Adapters are matched by trimmed serial number, not by reference, so "AB12 "
                // matches "AB12"; a selected node with an empty serial number is never deselected
                // here.
                if ((usblink2Node != null) &&
                    (string.IsNullOrEmpty(usblink2Node.UsbLink2Info.SerialNumber) == false) &&
                    (usblink2.SerialNumber.Trim() == usblink2Node.UsbLink2Info.SerialNumber.Trim()))
                {
                    // Selection moves to the adapter root node before the item is removed.
                    this.usblink2TreeView1.SelectedNode = this.usblink2TreeView1.Usblink2InfoNode;
                }
            }

            // Remove the Wvl from the tree.
            this.usblink2TreeView1.Usblink2InfoItems.Remove(usblink2);
            // Removing one of two adapters that share an IP address and SSID clears the IpConflict
            // flag on the other once the alerts are recalculated.
            UpdateAllAlerts();
        }

        /// <summary>
        /// Refreshes the adapter's node text, recalculates alerts, and pushes the new info into the
        /// active view when it shows the same adapter.
        /// </summary>
        private void UpdateWvlNode(USBLink2Info usblink2)
        {
            // Update the Wvl information in the tree and update the alert.
            Usblink2TreeNode usblink2Node = this.usblink2TreeView1.GetUsblink2TreeNode(usblink2);
            // There is no node when the adapter is not in the tree, and then only the alerts and
            // the view are updated.
            if (usblink2Node != null)
            {
                // Update node text.
                usblink2Node.Update();
            }

            // Update the alerts in the Tree View.
            UpdateAllAlerts();

            // If the Wvl is selected, show the new configuration.
            if ((ActiveView != null) &&
                (ActiveView.Usblink2Info.SerialNumber.Trim() == usblink2.SerialNumber.Trim()))
            {
                // Set the currently selected Wvl to trigger UI updates.
                ActiveView.Usblink2Info = usblink2;
            }

        }

        /// <summary>
        /// The placeholder is an ordinary NetworkAdapter with only Description set;
        /// RemoveDetectingNetworkAdaptersNode finds it again by that text.
        /// </summary>
        private void AddDetectingNetworkAdaptersNode()
        {
            // Add a temporary network adapter, detecting network adapters, to the tree to let the user know network
            // adapters are being detected.
            NetworkAdapter tempNetworkAdapter = new NetworkAdapter();
            // This description is the only thing that tells the placeholder apart from a real
            // adapter.
            tempNetworkAdapter.Description = Strings.DetectingNetworkAdapters;

            lock (this.usblink2TreeView1.NetworkAdapterItems)
            {
                this.usblink2TreeView1.NetworkAdapterItems.Add(tempNetworkAdapter);
                this.usblink2TreeView1.NetworkAdapterNode.Expand();
            }
        }

        /// <summary>
        /// Finds the placeholder by its description and removes it if present; calling this when it
        /// is already gone does nothing.
        /// </summary>
        private void RemoveDetectingNetworkAdaptersNode()
        {
            NetworkAdapter tempNetworkAdapter = null;

            lock (this.usblink2TreeView1.NetworkAdapterItems)
            {
                // See if the "detecting network adapters" node has been added.

                foreach (NetworkAdapter networkAdapter in this.usblink2TreeView1.NetworkAdapterItems)
                {
                    // string.Compare with two arguments is case-sensitive and culture-sensitive,
                    // and 0 means equal. If several items matched, the last one would be kept.
                    if (string.Compare(networkAdapter.Description, Strings.DetectingNetworkAdapters) == 0)
                    {
                        tempNetworkAdapter = networkAdapter;
                    }
                }

                if (tempNetworkAdapter != null)
                {
                    // Removal happens after the foreach ends, because changing the collection
                    // while enumerating it would throw.
                    this.usblink2TreeView1.NetworkAdapterItems.Remove(tempNetworkAdapter);
                }
            }
        }

        /// <summary>
        /// Turns "1.2.3" into Version(1,2,3) and "1.2" into Version(1,2). Null, a single number
        /// such as "7", or a non-numeric part such as "1.x.3" all give the empty Version 0.0.
        /// </summary>
        private Version GetFirmwareVersion(string version)
        {
            // Convert the firmware version string to a .NET version for simple comparisons.
            // Note that a .NET version has major, minor, revision, and build numbers but the Wvl only contains major
            // minor, and revision.

            if (version == null)
            {
                return new Version();
            }

            try
            {
                string[] components = version.Split('.');
                if (components.Length > 2)
                {
                    int majorComponent = int.Parse(components[0]);
                    int minorComponent = int.Parse(components[1]);
                    int revisionComponent = int.Parse(components[2]);
                    // The Version constructor takes its third argument as Build, so the third
                    // firmware number ends up in Version.Build.
                    return new Version(majorComponent, minorComponent, revisionComponent);
                }

                if (components.Length > 1)
                {
                    int majorComponent = int.Parse(components[0]);
                    int minorComponent = int.Parse(components[1]);
                    return new Version(majorComponent, minorComponent);
                }
            }
            catch (Exception)
            {
            }

            // Both a parse failure caught above and a string with fewer than two parts end up
            // here.
            return new Version();
        }


        // An IP conflict involves two adapters, so every listed adapter's alerts are recalculated.
        private void UpdateAllAlerts()
        {
            // Each adapter's check loops over all detected adapters again, so n adapters cost n
            // times n comparisons.
            foreach (USBLink2Info detectedUsblink2 in this.usblink2Manager.GetDetectedUsblink2s())
            {
                UpdateAlerts(detectedUsblink2);
            }
        }

        /// <summary>
        /// Rebuilds one adapter's alert flags from None, so a conflict that has gone away is
        /// cleared and not left behind.
        /// </summary>
        private void UpdateAlerts(USBLink2Info wvlInfo)
        {
            Usblink2TreeNode usblink2Node = this.usblink2TreeView1.GetUsblink2TreeNode(wvlInfo);
            // Adapters without a tree node are skipped.
            if (usblink2Node != null)
            {
                // Calculate the current alerts and set them.

                Usblink2TreeNodeAlerts alert = Usblink2TreeNodeAlerts.None;

                foreach (USBLink2Info detectedUsblink2 in this.usblink2Manager.GetDetectedUsblink2s())
                {
                    // A conflict needs a different serial number with the same IPAddress and the
                    // same Ssid. The adapter never conflicts with itself because its own serial
                    // matches. Serials here are compared exactly, without Trim.
                    if ((wvlInfo.SerialNumber != detectedUsblink2.SerialNumber) &&
                        (wvlInfo.IPAddress == detectedUsblink2.IPAddress) &&
                        (wvlInfo.Ssid == detectedUsblink2.Ssid))
                    {
                        alert |= Usblink2TreeNodeAlerts.IpConflict;
                        // One match is enough, since the flag can only be set once.
                        break;
                    }
                } // end foreach (Usblink2Info usblink2Info in usblink2Manager.GetDetectedUsblink2s())

                // The node's alerts are always replaced, even when the result is None.
                usblink2Node.Alerts = alert;
            }
        }
        #endregion

        #region Methods
        //
        // Enable or disable the selection area.
        //
        private void UpdateUsblink2SelectionArea()
        {
            // If the current port or selected wvl are not the active view, hide the selection area.

            if (this.activeView == this.controlUsblink2View &&
                this.controlUsblink2View.Usblink2Info.DeviceType != Usblink2DeviceType.PcMux &&
                this.controlUsblink2View.Usblink2Info.DeviceType != Usblink2DeviceType.DiagBooster &&
                this.controlUsblink2View.Usblink2Info.DeviceType != Usblink2DeviceType.INLINE7_AT_PCMUX)
            {
                // A Bluetooth device checks the Bluetooth radio and any other selectable type
                // checks Wireless. Changing Checked raises the CheckedChanged handlers, and those
                // switch tabs and write DeviceType, so this refresh can change the device info.
                if (this.controlUsblink2View.Usblink2Info.DeviceType == Usblink2DeviceType.USB_Bluetooth)
                {
                    this.radioButtonWireless.Checked = false;
                    this.radioButtonBluetooth.Checked = true;
                }
                else
                {
                    this.radioButtonWireless.Checked = true;
                    this.radioButtonBluetooth.Checked = false;
                }
            }
            else
            {
                // PcMux, DiagBooster and INLINE7_AT_PCMUX devices, or any active view other than
                // the adapter view, hide the selection pane. In this file it is shown again only
                // by the tree-node selection handler.
                this.tableLayoutPanel1.Hide();
                this.splitContainer2.Panel2Collapsed = true;
            }
            
            // The not-selectable message is built from its format string with the Inline7 name
            // inserted.
            string msgNotSelectable = string.Format(Strings.Instructions_WvlNotSelectable, Strings.Inline7);

            if (this.controlUsblink2View.Usblink2Info != null)
            {
                // A Bluetooth device can never be selected, and an IsDefault device is shown as
                // already selected; in both cases the button is disabled.
                if (this.controlUsblink2View.Usblink2Info.IsDefault || this.controlUsblink2View.Usblink2Info.DeviceType == Usblink2DeviceType.USB_Bluetooth)
                {
                    this.buttonSelect.Enabled = false;
                    if (this.controlUsblink2View.Usblink2Info.DeviceType == Usblink2DeviceType.USB_Bluetooth)
                    {
                        this.labelSelect.Text = msgNotSelectable;
                    }
                    else
                    {
                        this.labelSelect.Text = string.Format(Strings.Instructions_WvlSelected, Strings.Inline7);
                    }
                }
                else
                {
                    // Any other device can be selected with the button.
                    this.buttonSelect.Enabled = true;
                    this.labelSelect.Text = string.Format(Strings.Instructions_WvlNotSelected, Strings.Inline7);
                }
            } // end if (this.controlWvlView.UsblinkInfo != null)
            else
            {
                // With no adapter info loaded yet, the button is enabled and the not-selected text
                // is shown.
                this.buttonSelect.Enabled = true;
                this.labelSelect.Text = string.Format(Strings.Instructions_WvlNotSelected, Strings.Inline7);
            } // end if..else (this.controlWvlView.UsblinkInfo != null)
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Adds the adapters already detected before network scanning starts, so the tree shows
        /// them on first display.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            foreach (USBLink2Info usblink2Info in this.usblink2Manager.GetDetectedUsblink2s())
            {
                AddUsblink2Node(usblink2Info);
            }

            // This computer's network adapters are listed under the network adapters root; the
            // manager stops when the form's handle is destroyed.
            NetworkAdapterManager adapterManager = new NetworkAdapterManager(this);
            adapterManager.InitialScanComplete += new EventHandler(adapterManager_InitialScanComplete);
            adapterManager.NetworkAdapterAdded += new NetworkAdapterEventHandler(adapterManager_NetworkAdapterAdded);
            adapterManager.NetworkAdapterChanged += new NetworkAdapterEventHandler(adapterManager_NetworkAdapterChanged);
            adapterManager.NetworkAdapterRemoved += new NetworkAdapterEventHandler(adapterManager_NetworkAdapterRemoved);
            // The placeholder is added before Start, so both the first added adapter and the end
            // of the initial scan find it and remove it.
            AddDetectingNetworkAdaptersNode();
            adapterManager.Start();

            // base.OnLoad raises the Load event after the tree has been filled.
            base.OnLoad(e);
        }

        /// <summary>
        /// Only a user close is turned into a hide. Application.Exit and system shutdown use other
        /// close reasons and close the form normally.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Don't allow the user to close this form by hiding it instead.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }

            // The base call still runs, so FormClosing subscribers see Cancel set to true.
            base.OnFormClosing(e);
        }
        #endregion

        #region Event Handlers
        private void adapterManager_InitialScanComplete(object sender, EventArgs e)
        {
            // A scan that finds no adapters still removes the placeholder here.
            RemoveDetectingNetworkAdaptersNode();
        }

        private void adapterManager_NetworkAdapterAdded(object sender, NetworkAdapterEventArgs e)
        {
            // The placeholder goes first, so a real adapter never appears next to it.
            RemoveDetectingNetworkAdaptersNode();

            lock (this.usblink2TreeView1.NetworkAdapterItems)
            {
                // Contains keeps a repeated add event from listing the same adapter twice; the
                // branch is expanded for each new one.
                if (!this.usblink2TreeView1.NetworkAdapterItems.Contains(e.NetworkAdapter))
                {
                    this.usblink2TreeView1.NetworkAdapterItems.Add(e.NetworkAdapter);
                    this.usblink2TreeView1.NetworkAdapterNode.Expand();
                }
            }
        }

        private void adapterManager_NetworkAdapterChanged(object sender, NetworkAdapterEventArgs e)
        {
            NetworkAdapterTreeNode networkAdapterNode = this.usblink2TreeView1.GetNetworkAdapterTreeNode(e.NetworkAdapter);
            // A change for an adapter that has no node, for example one arriving before its add
            // event, is ignored.
            if (networkAdapterNode != null)
            {
                // Update the node and information.
                networkAdapterNode.NetworkAdapter = e.NetworkAdapter;
            }
        }

        private void adapterManager_NetworkAdapterRemoved(object sender, NetworkAdapterEventArgs e)
        {
            lock (this.usblink2TreeView1.NetworkAdapterItems)
            {
                // The Contains guard makes removing an unknown adapter do nothing.
                if (this.usblink2TreeView1.NetworkAdapterItems.Contains(e.NetworkAdapter))
                {
                    this.usblink2TreeView1.NetworkAdapterItems.Remove(e.NetworkAdapter);
                }
            }
        }

        private void buttonSelect_Click(object sender, System.EventArgs e)
        {
            // Select the Wvl in the tree.
            Usblink2TreeNode selectedNode = this.usblink2TreeView1.SelectedUsblink2Node;
            // With no adapter node selected, the click does nothing.
            if (selectedNode != null)
            {
                // The selection goes through the manager rather than the tree.
                this.usblink2Manager.SelectedUsblink2 = selectedNode.UsbLink2Info;
            }
        }

        //
        // Exits the application when the user clicks Exit.
        //
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Application.Exit closes forms with the ApplicationExitCall reason, so OnFormClosing
            // does not cancel it into a hide.
            Application.Exit();
        }

        /// <summary>
        /// A change to a USB connection moves the tree selection to the adapter root and asks the
        /// manager to time out the adapter's wireless entry; any other change refreshes the
        /// adapter's node.
        /// </summary>
        private void controlUsblink2View_Usblink2ConfigurationChanged(object sender, Usblink2EventArgs e)
        {
            // If the Wvl connection icon has changed, then change the adapter selection, tell the Wvl to timeout and note
            // the connection change.

            if (e.USBLink2Info.ConnectionType == Usblink2ConnectionType.Usb)
            {
                // Selecting the root moves the tree off the adapter node before the manager call
                // below.
                this.usblink2TreeView1.SelectedNode = this.usblink2TreeView1.Usblink2InfoNode;
                this.usblink2Manager.ForceWirelessWvlTimeout(e.USBLink2Info);
            }
            else
            {
                // Update the Wvl tree node.
                UpdateWvlNode(e.USBLink2Info);
            }
        }

        private void controlUsblink2View_TaskStatusChanged(object sender, TaskStatusChangedEventArgs e)
        {
            // Running locks the menu and splitContainer1.Panel1, which holds the tree and the
            // selection area, so the selection cannot change during a task. Any status not listed
            // leaves the UI as it is.
            switch (e.Status)
            {
                case TaskStatus.Running:
                    this.UseWaitCursor = true;
                    this.menuStrip1.Enabled = false;
                    this.splitContainer1.Panel1.Enabled = false;
                    this.toolStripStatusLabel1.Text = e.Description;

                    // A negative PercentComplete, such as -1, hides the bar. Otherwise the value
                    // must lie within the bar's Minimum and Maximum (0 to 100 by default), or
                    // setting Value throws ArgumentOutOfRangeException.
                    if (e.PercentComplete >= 0)
                    {
                        this.toolStripProgressBar1.Value = e.PercentComplete;
                        this.toolStripProgressBar1.Visible = true;
                    }
                    else
                    {
                        this.toolStripProgressBar1.Visible = false;
                    }
                    break;

                case TaskStatus.Idle:
                    this.UseWaitCursor = false;
                    this.menuStrip1.Enabled = true;
                    this.splitContainer1.Panel1.Enabled = true;
                    // Idle resets the status text to the ready message.
                    this.toolStripStatusLabel1.Text = Strings.TaskReady;
                    this.toolStripProgressBar1.Visible = false;
                    break;

                case TaskStatus.Failed:
                    this.UseWaitCursor = false;
                    this.menuStrip1.Enabled = true;
                    this.splitContainer1.Panel1.Enabled = true;
                    // Failed unlocks the UI like Idle but keeps the failure description in the
                    // status bar.
                    this.toolStripStatusLabel1.Text = e.Description;
                    this.toolStripProgressBar1.Visible = false;
                    break;
            }
        }
        
        private void pingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A form shown with ShowDialog is not disposed when it closes, so each dialog here is
            // disposed after it returns.
            FormPing formPing = new FormPing();
            formPing.ShowDialog();
            formPing.Dispose();
        }
        
        //
        // Shows Options dialog.
        //
        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Modal; a new instance is made on each click and disposed after ShowDialog returns.
            FormOptions form = new FormOptions();
            form.ShowDialog();
            form.Dispose();
        }

        //
        // Shows About dialog.
        //
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same pattern as the Options dialog: created, shown modally, then disposed.
            FormAbout form = new FormAbout();
            form.ShowDialog();
            form.Dispose();
        }

        /// <summary>
        /// The three manager handlers below only forward the event's adapter to the matching tree
        /// method.
        /// </summary>
        private void Usblink2Manager_Usblink2Added(object sender, Usblink2EventArgs e)
        {
            AddUsblink2Node(e.USBLink2Info);
        }

        private void Usblink2Manager_Usblink2Changed(object sender, Usblink2EventArgs e)
        {
            UpdateWvlNode(e.USBLink2Info);
        }

        private void Usblink2Manager_Usblink2Removed(object sender, Usblink2EventArgs e)
        {
            RemoveUsblink2Node(e.USBLink2Info);
        }

        private void Usblink2Manager_SelectedUsblink2Changed(object sender, SelectedWvlChangedEventArgs e)
        {
            // If previously deselected, remove the Select Wvl icon.
            if (e.PreviousWvl != null)
            {
                // The node of the previously selected adapter is only redrawn; the tree selection
                // does not change.
                Usblink2TreeNode usblink2Node = this.usblink2TreeView1.GetUsblink2TreeNode(e.PreviousWvl);
                if (usblink2Node != null)
                {
                    // Update the node text but don't select it
                    usblink2Node.Update();
                }
            }

            // If newly selected, add the Select Wvl icon.
            if (e.NewWvl != null)
            {
                Usblink2TreeNode usblink2Node = this.usblink2TreeView1.GetUsblink2TreeNode(e.NewWvl);
                if (usblink2Node != null)
                {
                    // Update the node with the newly selected Wvl.
                    usblink2Node.UsbLink2Info = e.NewWvl;
                }
            }

            // Update the "Select this wvl" label and button.
            UpdateUsblink2SelectionArea();
        }

        /// <summary>
        /// Selecting a network adapter node leaves the right pane and the selection area as they
        /// are.
        /// </summary>
        private void usblink2TreeView1_NetworkAdapterTreeNodeSelected(object sender, NetworkAdapterTreeNodeEventArgs e)
        {
        }
        
        //
        // Updates GUI when wireless adapter TreeNode is selected
        //
        private void usblink2TreeView1_Usblink2TreeNodeSelected(object sender, Usblink2TreeNodeEventArgs e)
        {
            // Show programming view.
            if (e.Node.UsbLink2Info.DeviceType == Usblink2DeviceType.USB_WiFi)
            {
                // The tab depends on device type: USB_WiFi shows Configuration, USB_Bluetooth
                // shows BTConfiguration, and the three multiplexer-like types show None; any other
                // type keeps the current tab.
                this.controlUsblink2View.ShowTabPage(TabPages.Configuration);
            }
            else if (e.Node.UsbLink2Info.DeviceType == Usblink2DeviceType.USB_Bluetooth)
            {
                this.controlUsblink2View.ShowTabPage(TabPages.BTConfiguration);
            }
            else if (e.Node.UsbLink2Info.DeviceType == Usblink2DeviceType.PcMux || 
                e.Node.UsbLink2Info.DeviceType == Usblink2DeviceType.DiagBooster ||
                e.Node.UsbLink2Info.DeviceType == Usblink2DeviceType.INLINE7_AT_PCMUX)
            {
                this.controlUsblink2View.ShowTabPage(TabPages.None);
            }
            // The info is set before ActiveView so that the setter's selection-area refresh reads
            // the new device type.
            this.controlUsblink2View.Usblink2Info = e.Node.UsbLink2Info;
            // The node's alerts, as last set by UpdateAlerts, are passed to the view.
            this.controlUsblink2View.UpdateAlerts(e.Node.Alerts);
            // The setter may collapse the selection pane; the branch below then decides whether to
            // show it again.
            ActiveView = this.controlUsblink2View;

            if (e.Node.UsbLink2Info.DeviceType == Usblink2DeviceType.PcMux ||
                e.Node.UsbLink2Info.DeviceType == Usblink2DeviceType.DiagBooster ||
                e.Node.UsbLink2Info.DeviceType == Usblink2DeviceType.INLINE7_AT_PCMUX)
            {
                // These device types get no Wi-Fi/Bluetooth choice or Select button.
                this.splitContainer2.Panel2Collapsed = true;
                this.tableLayoutPanel1.Hide();
            }
            else
            {
                // This is the only place in this file that expands the pane and shows the
                // selection panel.
                this.splitContainer2.Panel2Collapsed = false;
                this.tableLayoutPanel1.Show();
            }
        }

        /// <summary>
        /// Selecting a network adapter's configuration leaves the right pane as it is.
        /// </summary>
        private void usblink2TreeView1_NetworkAdapterViewConfig(object sender, NetworkAdapterEventArgs e)
        {
        }

        //
        // Defer select requests to the selection manager
        //
        private void usblink2TreeView1_Usblink2Select(object sender, Usblink2EventArgs e)
        {
            // Select the wvl and update the "Select wvl" area.
            this.usblink2Manager.SelectedUsblink2 = e.USBLink2Info;
        }

        //
        // Show wvl configuration requests
        //
        private void usblink2TreeView1_Usblink2Configure(object sender, Usblink2EventArgs e)
        {
            // Set the Wvl programming component's selected device.
            this.controlUsblink2View.Usblink2Info = e.USBLink2Info;

            // Default to configuration tab.
            this.controlUsblink2View.ShowTabPage(TabPages.Configuration);

            // Show the proper component.
            ActiveView = this.controlUsblink2View;
        }

        //
        // Updates GUI when wireless adapter header is selected
        //
        private void usblink2TreeView1_NetworkAdapterRootSelected(object sender, TreeViewEventArgs e)
        {
            // Null hides both views and collapses the selection pane through the setter.
            ActiveView = null;
        }

        //
        // Updates GUI when the Wvl header is selected.
        //
        private void usblink2TreeView1_Usblink2RootSelected(object sender, TreeViewEventArgs e)
        {
            // Same as the network root: the right pane is cleared.
            ActiveView = null;
        }
        //
        // Updates GUI when the Wireless wvl radio button is changed, and changes the tree icon.
        //
        private void radioButtonWireless_CheckedChanged(object sender, EventArgs e)
        {
            // This runs both when the radio is checked and when it is unchecked. Both radios share
            // groupBox2, so switching between them raises this handler and the Bluetooth one.
            if (radioButtonWireless.Checked)
            {
                this.radioButtonWireless.Image = Properties.Resources.Wi_Fi_enabled;
                // The tab switch and any ConnectionTypeChanged flag come before DeviceType is
                // written, as the note on this line requires.
                this.controlUsblink2View.ShowTabPage(TabPages.Configuration); // NOTE: These two lines need to be before changing the DeviceType
                this.controlUsblink2View.Usblink2Info.DeviceType = Usblink2DeviceType.USB_WiFi;
            }
            else
            {
                // When Wireless is unchecked, this handler is the one that moves the device to
                // USB_Bluetooth; the Bluetooth handler changes only tabs and icons.
                this.radioButtonWireless.Image = Properties.Resources.Wi_Fi_disabled;
                // The tab switch and the ConnectionTypeChanged flag come before DeviceType becomes
                // USB_Bluetooth, so both are in place while the DeviceType change takes effect.
                this.controlUsblink2View.ShowTabPage(TabPages.BTConfiguration); // NOTE: These two lines need to be before changing the DeviceType
                this.controlUsblink2View.Usblink2Info.ConnectionTypeChanged = true;
                this.controlUsblink2View.Usblink2Info.DeviceType = Usblink2DeviceType.USB_Bluetooth;
            }

            // Show this Wvl as selected in the tree view.
            USBLink2Manager.GetWvlConfiguration(this.controlUsblink2View.Usblink2Info); // read serial number back from wvl

            // The node is refreshed with the configuration just read back, and then the tree
            // selection moves to that adapter's node and expands it.
            UpdateWvlNode(this.controlUsblink2View.Usblink2Info);
            this.usblink2TreeView1.SelectedNode = this.usblink2TreeView1.GetUsblink2TreeNode(this.controlUsblink2View.Usblink2Info);
            this.usblink2TreeView1.SelectedNode.Expand();

            // if we have applied once, and then changed connection types, we need to
            // set the controlUsblink2View.Usblink2Info.ConnectionTypeChanged = true on the next apply
            if (this.controlUsblink2View.controlConfigureUsblink2.wvlConfigLastApply.ConnectionType == Usblink2ConnectionType.Wireless)
            {
                this.controlUsblink2View.controlConfigureUsblink2.Usblink2Info.ConnectionTypeChanged = true;
                // Enabling Apply lets the user send the changed connection type even if nothing
                // else was edited.
                this.controlUsblink2View.controlConfigureUsblink2.buttonApply.Enabled = true;
            }
        }

        /// <summary>
        /// Changes only the icon and the tab; DeviceType is written by the Wireless handler, which
        /// runs on the same switch.
        /// </summary>
        private void radioButtonBluetooth_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonBluetooth.Checked)
            {
                this.radioButtonBluetooth.Image = Properties.Resources.Bluetooth_enabled;
                this.controlUsblink2View.ShowTabPage(TabPages.BTConfiguration);
            }
            else
            {
                this.radioButtonBluetooth.Image = Properties.Resources.Bluetooth_disabled;
                this.controlUsblink2View.ShowTabPage(TabPages.Configuration);
            }

            // if we have applied once, and then changed connection types, we need to
            // set the controlUsblink2View.Usblink2Info.ConnectionTypeChanged = true on the next apply
            if (this.controlUsblink2View.controlConfigureUsblink2.wvlConfigLastApply.ConnectionType == Usblink2ConnectionType.Usb)
            {
                // Mirrors the Wireless handler: here a last apply made over USB marks the
                // connection type as changed.
                this.controlUsblink2View.controlConfigureUsblink2.Usblink2Info.ConnectionTypeChanged = true;
                this.controlUsblink2View.controlConfigureUsblink2.buttonApply.Enabled = true;
            }
        }
        #endregion

        #region IDisposable Implementations
        /// <summary>
        /// Detaching the handlers stops the manager from holding this form alive and calling into
        /// it after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unregister for USBLink2 events
                usblink2Manager.USBLink2Added -= new Usblink2EventHandler(Usblink2Manager_Usblink2Added);
                // Removing with a new delegate instance works because delegates compare equal by
                // target and method.
                usblink2Manager.USBLink2Changed -= new Usblink2EventHandler(Usblink2Manager_Usblink2Changed);
                usblink2Manager.USBLink2Removed -= new Usblink2EventHandler(Usblink2Manager_Usblink2Removed);
                usblink2Manager.SelectedUSBLink2Changed -= new SelectedWvlChangedEventHandler(Usblink2Manager_SelectedUsblink2Changed);
            }

            if (disposing && (components != null))
            {
                // components is disposed only on the disposing path and only when it is not null.
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Designer Generated Code
        /// <summary>
        /// Builds the controls and wires their events. Sizes, text and positions come from the
        /// form's resources through ApplyResources, keyed by control name, so renaming a control
        /// also needs the matching resource key. SuspendLayout and ResumeLayout batch the layout
        /// work.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormMain));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.radioButtonBluetooth = new System.Windows.Forms.RadioButton();
            this.radioButtonWireless = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.pingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.usblink2TreeView1 = new Dorvodor.USBLink2.Controls.Usblink2TreeView();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonSelect = new System.Windows.Forms.Button();
            this.labelSelect = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.groupBox2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radioButtonBluetooth);
            this.groupBox2.Controls.Add(this.radioButtonWireless);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // radioButtonBluetooth
            // 
            resources.ApplyResources(this.radioButtonBluetooth, "radioButtonBluetooth");
            this.radioButtonBluetooth.Image = global::Dorvodor.USBLink2.GUI.Properties.Resources.Bluetooth_disabled;
            this.radioButtonBluetooth.Name = "radioButtonBluetooth";
            this.radioButtonBluetooth.TabStop = true;
            this.radioButtonBluetooth.UseVisualStyleBackColor = true;
            this.radioButtonBluetooth.CheckedChanged += new System.EventHandler(this.radioButtonBluetooth_CheckedChanged);
            // 
            // radioButtonWireless
            // 
            resources.ApplyResources(this.radioButtonWireless, "radioButtonWireless");
            this.radioButtonWireless.Image = global::Dorvodor.USBLink2.GUI.Properties.Resources.Wi_Fi_disabled;
            this.radioButtonWireless.Name = "radioButtonWireless";
            this.radioButtonWireless.TabStop = true;
            this.radioButtonWireless.UseVisualStyleBackColor = true;
            this.radioButtonWireless.CheckedChanged += new System.EventHandler(this.radioButtonWireless_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolStripMenuItem1,
            this.helpToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pingToolStripMenuItem,
            this.toolStripSeparator1,
            this.optionsToolStripMenuItem});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // pingToolStripMenuItem
            // 
            this.pingToolStripMenuItem.Name = "pingToolStripMenuItem";
            resources.ApplyResources(this.pingToolStripMenuItem, "pingToolStripMenuItem");
            this.pingToolStripMenuItem.Click += new System.EventHandler(this.pingToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            resources.ApplyResources(this.optionsToolStripMenuItem, "optionsToolStripMenuItem");
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer2
            // 
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.usblink2TreeView1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.tableLayoutPanel1);
            // 
            // usblink2TreeView1
            // 
            this.usblink2TreeView1.AssociateUsblink2ContextMenu = true;
            resources.ApplyResources(this.usblink2TreeView1, "usblink2TreeView1");
            this.usblink2TreeView1.FullRowSelect = true;
            this.usblink2TreeView1.HideSelection = false;
            this.usblink2TreeView1.Name = "usblink2TreeView1";
            this.usblink2TreeView1.ShowLines = false;
            this.usblink2TreeView1.NetworkAdapterTreeNodeSelected += new Dorvodor.USBLink2.Controls.NetworkAdapterTreeNodeEventHandler(this.usblink2TreeView1_NetworkAdapterTreeNodeSelected);
            this.usblink2TreeView1.NetworkAdapterViewConfig += new Dorvodor.USBLink2.Hardware.NetworkAdapterEventHandler(this.usblink2TreeView1_NetworkAdapterViewConfig);
            this.usblink2TreeView1.Usblink2TreeNodeSelected += new Dorvodor.USBLink2.Controls.Usblink2TreeNodeEventHandler(this.usblink2TreeView1_Usblink2TreeNodeSelected);
            this.usblink2TreeView1.Usblink2Select += new Dorvodor.USBLink2.Hardware.Usblink2EventHandler(this.usblink2TreeView1_Usblink2Select);
            this.usblink2TreeView1.Usblink2Configure += new Dorvodor.USBLink2.Hardware.Usblink2EventHandler(this.usblink2TreeView1_Usblink2Configure);
            this.usblink2TreeView1.NetworkAdapterRootSelected += new System.Windows.Forms.TreeViewEventHandler(this.usblink2TreeView1_NetworkAdapterRootSelected);
            this.usblink2TreeView1.Usblink2RootSelected += new System.Windows.Forms.TreeViewEventHandler(this.usblink2TreeView1_Usblink2RootSelected);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.buttonSelect, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelSelect, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupBox2, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // buttonSelect
            // 
            resources.ApplyResources(this.buttonSelect, "buttonSelect");
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.UseVisualStyleBackColor = true;
            this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
            // 
            // labelSelect
            // 
            resources.ApplyResources(this.labelSelect, "labelSelect");
            this.labelSelect.Name = "labelSelect";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripProgressBar1});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            resources.ApplyResources(this.toolStripProgressBar1, "toolStripProgressBar1");
            // 
            // FormMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.statusStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "FormMain";
            this.groupBox2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Fields
        /// <summary>
        /// Both views are created in the constructor, not in InitializeComponent, and share the
        /// right pane.
        /// </summary>
        private ControlUsblink2View controlUsblink2View;
        private ControlMessageView controlMessageView;
        /// <summary>
        /// Backing field for ActiveView; it is null while a root node is selected.
        /// </summary>
        private Usblink2ControlBase activeView;
        /// <summary>
        /// Set once in the constructor and never null after it returns.
        /// </summary>
        private USBLink2Manager usblink2Manager;
        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private IContainer components;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private SplitContainer splitContainer1;
        private StatusStrip statusStrip1;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripProgressBar toolStripProgressBar1;
        private ToolStripMenuItem pingToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private Panel panel1;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private RadioButton radioButtonBluetooth;
        private Button buttonSelect;
        private Label labelSelect;
        /// <summary>
        /// Rows 0 to 2 hold the radio group, the label and the Select button; the constructor sets
        /// each row's height to 0.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel1;
        private RadioButton radioButtonWireless;
        /// <summary>
        /// Holds both the adapter and the network adapter branches, and raises the selection events
        /// handled above.
        /// </summary>
        private Usblink2TreeView usblink2TreeView1;
        /// <summary>
        /// Panel2 holds the selection area and is collapsed whenever no selectable adapter is
        /// shown.
        /// </summary>
        private SplitContainer splitContainer2;
        #endregion
    }
}
