/*
 * Shows one adapter in a tab control whose set of pages changes. The view starts with the
 * Configuration, Firmware and Alerts pages, and ShowTabPage swaps the Bluetooth page in for
 * Configuration or back again. Setting Usblink2Info passes the adapter to the three settings
 * controls. The view re-raises those controls' task-status and configuration events as its own, so
 * a listener only has to subscribe to the view. UpdateAlerts fills the Alerts page, and its action
 * link leads back to Configuration.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dorvodor.USBLink2.Controls;
using Dorvodor.USBLink2.Hardware;

namespace Dorvodor.USBLink2.GUI
{
    /// <summary>
    /// The right pane's view of an adapter: the tab pages Configuration (Wi-Fi), Firmware, Alerts
    /// and BTConfiguration. It hands its adapter to the tab controls and passes on their task and
    /// configuration events.
    /// </summary>
    public class ControlUsblink2View : Usblink2ControlBase
    {
        #region Constructors

        public ControlUsblink2View()
        {
            InitializeComponent();

            // Subscribing has to come after InitializeComponent, which creates these controls. The
            // Alerts page holds no control of this kind, so only these three are wired.
            foreach (Usblink2ControlBase control in new Usblink2ControlBase[] { this.controlConfigureUsblink2, this.controlUpdateWvl, this.controlBTConfigureWvl })
            {
                control.TaskStatusChanged += new TaskStatusChangedEventHandler(tabControl_TaskStatusChanged);
                control.Usblink2ConfigurationChanged += new Usblink2EventHandler(tabControl_Usblink2ConfigurationChanged);
            }
        }

        #endregion

        #region Properties

        public override USBLink2Info Usblink2Info
        {
            get
            {
                return base.Usblink2Info;
            }
            set
            {
                // The same adapter goes to every tab control, so each page works on the one shown.
                // A page that ShowTabPage adds later already holds it.
                base.Usblink2Info = value;
                this.controlConfigureUsblink2.Usblink2Info = value;
                this.controlUpdateWvl.Usblink2Info = value;
                this.controlBTConfigureWvl.Usblink2Info = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows the tab page; Configuration and BTConfiguration take each other's place, and None
        /// hides the pages.
        /// </summary>
        public void ShowTabPage(TabPages tabPage)
        {
            this.tabControl1.Visible = (tabPage != TabPages.None);
            if (tabPage == TabPages.None)
            {
                return;
            }

            TabPage page = this.tabPages[(int)tabPage];
            // Firmware and Alerts are in both page sets, so showing them only selects them. For
            // example, ShowTabPage(BTConfiguration) while Configuration is shown rebuilds the set
            // as Bluetooth, Firmware, Alerts.
            if ((tabPage == TabPages.Configuration || tabPage == TabPages.BTConfiguration) && !this.tabControl1.TabPages.Contains(page))
            {
                this.tabControl1.TabPages.Clear();
                this.tabControl1.TabPages.AddRange(new TabPage[] { page, this.tabPages[(int)TabPages.Firmware], this.tabPages[(int)TabPages.Alerts] });
            }

            this.tabControl1.SelectedTab = page;
        }

        /// <summary>
        /// Shows the adapter's alerts, each with its action, on the Alerts page.
        /// </summary>
        public void UpdateAlerts(Usblink2TreeNodeAlerts alerts)
        {
            // The masked value is compared with the flag, so the alert shows even when other flags
            // are set too. Any set without IpConflict clears both texts.
            bool ipConflict = (alerts & Usblink2TreeNodeAlerts.IpConflict) == Usblink2TreeNodeAlerts.IpConflict;
            this.labelAlert.Text = ipConflict ? Strings.AlertDuplicateIPAddress : string.Empty;
            this.linkLabelAlertAction.Text = ipConflict ? Strings.AlertDuplicateIPAddressAction : string.Empty;
        }

        #endregion

        #region Event Handlers

        private void tabControl_TaskStatusChanged(object sender, TaskStatusChangedEventArgs e)
        {
            OnTaskStatusChanged(e);
        }

        private void tabControl_Usblink2ConfigurationChanged(object sender, Usblink2EventArgs e)
        {
            OnUsblink2ConfigurationChanged(e);
        }

        private void linkLabelAlertAction_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The action of the IP-conflict alert is to change the address on the Configuration page.
            ShowTabPage(TabPages.Configuration);
        }

        #endregion

        #region Fields
        public ControlConfigureWvl controlConfigureUsblink2;
        private ControlUpdateWvl controlUpdateWvl;
        private ControlBTConfigureWvl controlBTConfigureWvl;
        private TabControl tabControl1;
        /// <summary>
        /// Holds all four pages, including the one taken out of tabControl1, so a swapped-out page
        /// and its control stay alive and can be added back as they were.
        /// </summary>
        private TabPage[] tabPages;
        private Label labelAlert;
        private LinkLabel linkLabelAlertAction;
        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.tabControl1 = new TabControl();
            this.controlConfigureUsblink2 = new ControlConfigureWvl();
            this.controlUpdateWvl = new ControlUpdateWvl();
            this.controlBTConfigureWvl = new ControlBTConfigureWvl();
            this.labelAlert = new Label();
            this.linkLabelAlertAction = new LinkLabel();

            // The pages in the order of TabPages
            this.tabPages = new TabPage[] { new TabPage("Configuration"), new TabPage("Firmware"), new TabPage("Alerts"), new TabPage("Bluetooth") };
            this.tabPages[(int)TabPages.Configuration].Controls.Add(this.controlConfigureUsblink2);
            this.tabPages[(int)TabPages.Firmware].Controls.Add(this.controlUpdateWvl);
            this.tabPages[(int)TabPages.BTConfiguration].Controls.Add(this.controlBTConfigureWvl);
            this.tabPages[(int)TabPages.Alerts].Controls.Add(this.linkLabelAlertAction);
            this.tabPages[(int)TabPages.Alerts].Controls.Add(this.labelAlert);
            this.controlConfigureUsblink2.Dock = DockStyle.Fill;
            this.controlUpdateWvl.Dock = DockStyle.Fill;
            this.controlBTConfigureWvl.Dock = DockStyle.Fill;
            this.labelAlert.Location = new Point(12, 12);
            this.labelAlert.Size = new Size(420, 48);
            this.labelAlert.Name = "labelAlert";
            this.linkLabelAlertAction.Location = new Point(12, 64);
            this.linkLabelAlertAction.Size = new Size(420, 24);
            this.linkLabelAlertAction.Name = "linkLabelAlertAction";
            this.linkLabelAlertAction.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabelAlertAction_LinkClicked);

            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.TabPages.AddRange(new TabPage[] { this.tabPages[0], this.tabPages[1], this.tabPages[2] });

            this.Controls.Add(this.tabControl1);
            this.Name = "ControlUsblink2View";
        }

        #endregion
    }
}
