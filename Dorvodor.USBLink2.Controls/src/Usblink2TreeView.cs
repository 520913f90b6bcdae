using Dorvodor.USBLink2.Hardware;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dorvodor.USBLink2.Controls
{
    /// <summary>
    /// The tree of the detected adapters, each a <see cref="Usblink2TreeNode"/>, and of this
    /// computer's network adapters, each a <see cref="NetworkAdapterTreeNode"/>, under two root nodes.
    /// </summary>
    public partial class Usblink2TreeView : TreeView
    {
        #region Constants
        /// <summary>
        /// The image of the adapters' root node.
        /// </summary>
        private const int USBLINK2_ROOT_IMAGE = 0;

        /// <summary>
        /// The image of the network adapters' root node.
        /// </summary>
        private const int NETWORK_ADAPTER_ROOT_IMAGE = 1;

        /// <summary>
        /// The image of a network adapter node.
        /// </summary>
        private const int NETWORK_ADAPTER_IMAGE = 3;
        #endregion

        #region Variables
        /// <summary>
        /// The root node of the adapters.
        /// </summary>
        private TreeNode usblink2InfoNode;

        /// <summary>
        /// The root node of the network adapters.
        /// </summary>
        private TreeNode networkAdapterNode;

        /// <summary>
        /// The adapters shown.
        /// </summary>
        private TreeNodeItemCollection<USBLink2Info> usblink2InfoItems;

        /// <summary>
        /// The network adapters shown.
        /// </summary>
        private TreeNodeItemCollection<NetworkAdapter> networkAdapterItems;

        /// <summary>
        /// <c>true</c> when adapter nodes get the Select / Configure context menu.
        /// </summary>
        private bool associateUsblink2ContextMenu;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Usblink2TreeView"/> class.
        /// </summary>
        public Usblink2TreeView()
        {
            InitializeComponent();

            usblink2InfoNode = Nodes.Add(Strings.Inline7Root, Strings.Inline7Root, USBLINK2_ROOT_IMAGE, USBLINK2_ROOT_IMAGE);
            networkAdapterNode = Nodes.Add(Strings.NetworkAdapterRoot, Strings.NetworkAdapterRoot, NETWORK_ADAPTER_ROOT_IMAGE, NETWORK_ADAPTER_ROOT_IMAGE);
            usblink2InfoItems = new TreeNodeItemCollection<USBLink2Info>(usblink2InfoNode, CreateUsblink2Node, SameUsblink2);
            networkAdapterItems = new TreeNodeItemCollection<NetworkAdapter>(networkAdapterNode, CreateNetworkAdapterNode, SameNetworkAdapter);
        }
        #endregion

        #region Events
        /// <summary>
        /// Occurs when an adapter node, or one of its detail nodes, is selected.
        /// </summary>
        public event Usblink2TreeNodeEventHandler Usblink2TreeNodeSelected;

        /// <summary>
        /// Occurs when the adapters' root node is selected.
        /// </summary>
        public event TreeViewEventHandler Usblink2RootSelected;

        /// <summary>
        /// Occurs when a network adapter node is selected.
        /// </summary>
        public event NetworkAdapterTreeNodeEventHandler NetworkAdapterTreeNodeSelected;

        /// <summary>
        /// Occurs when the network adapters' root node is selected.
        /// </summary>
        public event TreeViewEventHandler NetworkAdapterRootSelected;

        /// <summary>
        /// Occurs when a network adapter node is double-clicked to view its configuration.
        /// </summary>
        public event NetworkAdapterEventHandler NetworkAdapterViewConfig;

        /// <summary>
        /// Occurs when Select is chosen in an adapter node's context menu.
        /// </summary>
        public event Usblink2EventHandler Usblink2Select;

        /// <summary>
        /// Occurs when Configure is chosen in an adapter node's context menu.
        /// </summary>
        public event Usblink2EventHandler Usblink2Configure;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether adapter nodes get the Select / Configure context menu.
        /// </summary>
        [Category("Behavior"),
        Description("Indicates whether adapter nodes get the Select / Configure context menu."),
        DefaultValue(false)]
        public bool AssociateUsblink2ContextMenu
        {
            get
            {
                return associateUsblink2ContextMenu;
            }
            set
            {
                associateUsblink2ContextMenu = value;
            }
        }

        /// <summary>
        /// Gets the adapters shown under <see cref="Usblink2InfoNode"/>.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeNodeItemCollection<USBLink2Info> Usblink2InfoItems
        {
            get
            {
                return usblink2InfoItems;
            }
        }

        /// <summary>
        /// Gets the network adapters shown under <see cref="NetworkAdapterNode"/>.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeNodeItemCollection<NetworkAdapter> NetworkAdapterItems
        {
            get
            {
                return networkAdapterItems;
            }
        }

        /// <summary>
        /// Gets the root node of the adapters.
        /// </summary>
        [Browsable(false)]
        public TreeNode Usblink2InfoNode
        {
            get
            {
                return usblink2InfoNode;
            }
        }

        /// <summary>
        /// Gets the root node of the network adapters.
        /// </summary>
        [Browsable(false)]
        public TreeNode NetworkAdapterNode
        {
            get
            {
                return networkAdapterNode;
            }
        }

        /// <summary>
        /// Gets the adapter node that is selected, or whose detail node is selected; <c>null</c> if none.
        /// </summary>
        [Browsable(false)]
        public Usblink2TreeNode SelectedUsblink2Node
        {
            get
            {
                if (SelectedNode == null)
                {
                    return null;
                }

                return (SelectedNode as Usblink2TreeNode) ?? (SelectedNode.Parent as Usblink2TreeNode);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets the node of an adapter.
        /// </summary>
        /// <param name="usblink2Info">The adapter.</param>
        /// <returns>The node, or <c>null</c> if the adapter is not shown.</returns>
        public Usblink2TreeNode GetUsblink2TreeNode(USBLink2Info usblink2Info)
        {
            foreach (TreeNode node in usblink2InfoNode.Nodes)
            {
                Usblink2TreeNode usblink2Node = node as Usblink2TreeNode;
                if ((usblink2Node != null) && SameUsblink2(usblink2Node.UsbLink2Info, usblink2Info))
                {
                    return usblink2Node;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the node of a network adapter.
        /// </summary>
        /// <param name="networkAdapter">The network adapter.</param>
        /// <returns>The node, or <c>null</c> if the network adapter is not shown.</returns>
        public NetworkAdapterTreeNode GetNetworkAdapterTreeNode(NetworkAdapter networkAdapter)
        {
            foreach (TreeNode node in networkAdapterNode.Nodes)
            {
                NetworkAdapterTreeNode networkAdapterTreeNode = node as NetworkAdapterTreeNode;
                if ((networkAdapterTreeNode != null) && SameNetworkAdapter(networkAdapterTreeNode.NetworkAdapter, networkAdapter))
                {
                    return networkAdapterTreeNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Makes the node of an adapter.
        /// </summary>
        private TreeNode CreateUsblink2Node(USBLink2Info usblink2Info)
        {
            Usblink2TreeNode node = new Usblink2TreeNode(usblink2Info);
            if (associateUsblink2ContextMenu)
            {
                node.ContextMenuStrip = contextMenuStripUsblink2;
            }

            return node;
        }

        /// <summary>
        /// Makes the node of a network adapter.
        /// </summary>
        private TreeNode CreateNetworkAdapterNode(NetworkAdapter networkAdapter)
        {
            NetworkAdapterTreeNode node = new NetworkAdapterTreeNode(networkAdapter);
            node.Text = networkAdapter.Description;
            node.ImageIndex = NETWORK_ADAPTER_IMAGE;
            node.SelectedImageIndex = NETWORK_ADAPTER_IMAGE;
            return node;
        }

        /// <summary>
        /// Tells whether two infos are the same adapter: the same object, or the same serial
        /// number. The manager reports an adapter through more than one info object. Unconfigured
        /// adapters have no serial number and match only themselves.
        /// </summary>
        private static bool SameUsblink2(USBLink2Info a, USBLink2Info b)
        {
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }

            if ((a == null) || (b == null) || string.IsNullOrEmpty(a.SerialNumber) || string.IsNullOrEmpty(b.SerialNumber))
            {
                return false;
            }

            string serialNumber = a.SerialNumber.Trim();
            return (serialNumber.Length > 0) && (serialNumber == b.SerialNumber.Trim());
        }

        /// <summary>
        /// Tells whether two network adapters are the same: the same object or the same description.
        /// </summary>
        private static bool SameNetworkAdapter(NetworkAdapter a, NetworkAdapter b)
        {
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }

            return (a != null) && (b != null) && (a.Description == b.Description);
        }
        #endregion

        #region Event Processing
        /// <summary>
        /// Raises the AfterSelect event, then the event of the kind of node selected.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);

            if (e.Node == null)
            {
                return;
            }

            if (e.Node == usblink2InfoNode)
            {
                if (Usblink2RootSelected != null)
                {
                    Usblink2RootSelected(this, e);
                }
            }
            else if (e.Node == networkAdapterNode)
            {
                if (NetworkAdapterRootSelected != null)
                {
                    NetworkAdapterRootSelected(this, e);
                }
            }
            else if (e.Node is NetworkAdapterTreeNode)
            {
                if (NetworkAdapterTreeNodeSelected != null)
                {
                    NetworkAdapterTreeNodeSelected(this, new NetworkAdapterTreeNodeEventArgs((NetworkAdapterTreeNode)e.Node));
                }
            }
            else if (SelectedUsblink2Node != null)
            {
                if (Usblink2TreeNodeSelected != null)
                {
                    Usblink2TreeNodeSelected(this, new Usblink2TreeNodeEventArgs(SelectedUsblink2Node));
                }
            }
        }

        /// <summary>
        /// A right click selects the node first, so its context menu acts on that node.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                SelectedNode = e.Node;
            }

            base.OnNodeMouseClick(e);
        }

        /// <summary>
        /// A double click on a network adapter node asks to view its configuration.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            NetworkAdapterTreeNode node = e.Node as NetworkAdapterTreeNode;
            if ((node != null) && (NetworkAdapterViewConfig != null))
            {
                NetworkAdapterViewConfig(this, new NetworkAdapterEventArgs(node.NetworkAdapter, NetworkAdapterStatus.Changed));
            }

            base.OnNodeMouseDoubleClick(e);
        }

        private void toolStripMenuItemSelect_Click(object sender, EventArgs e)
        {
            Usblink2TreeNode node = SelectedUsblink2Node;
            if ((node != null) && (Usblink2Select != null))
            {
                Usblink2Select(this, new Usblink2EventArgs(node.UsbLink2Info));
            }
        }

        private void toolStripMenuItemConfigure_Click(object sender, EventArgs e)
        {
            Usblink2TreeNode node = SelectedUsblink2Node;
            if ((node != null) && (Usblink2Configure != null))
            {
                Usblink2Configure(this, new Usblink2EventArgs(node.UsbLink2Info));
            }
        }
        #endregion
    }
}
