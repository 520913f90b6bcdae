using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dorvodor.USBLink2.Controls
{
    public partial class Usblink2TreeView
    {
        private IContainer components;
        private ImageList imageList1;
        private ContextMenuStrip contextMenuStripUsblink2;
        private ToolStripMenuItem toolStripMenuItemSelect;
        private ToolStripMenuItem toolStripMenuItemConfigure;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Usblink2TreeView));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStripUsblink2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemSelect = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemConfigure = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripUsblink2.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.Images.AddStrip((Image)resources.GetObject("imageList1.ImageStrip"));
            // 
            // contextMenuStripUsblink2
            // 
            this.contextMenuStripUsblink2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemSelect,
            this.toolStripMenuItemConfigure});
            this.contextMenuStripUsblink2.Name = "contextMenuStripUsblink2";
            // 
            // toolStripMenuItemSelect
            // 
            this.toolStripMenuItemSelect.Name = "toolStripMenuItemSelect";
            resources.ApplyResources(this.toolStripMenuItemSelect, "toolStripMenuItemSelect");
            this.toolStripMenuItemSelect.Click += new System.EventHandler(this.toolStripMenuItemSelect_Click);
            // 
            // toolStripMenuItemConfigure
            // 
            this.toolStripMenuItemConfigure.Name = "toolStripMenuItemConfigure";
            resources.ApplyResources(this.toolStripMenuItemConfigure, "toolStripMenuItemConfigure");
            this.toolStripMenuItemConfigure.Click += new System.EventHandler(this.toolStripMenuItemConfigure_Click);
            // 
            // Usblink2TreeView
            // 
            this.ImageList = this.imageList1;
            this.contextMenuStripUsblink2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
