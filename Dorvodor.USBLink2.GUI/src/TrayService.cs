namespace Dorvodor.USBLink2.GUI
{
    using System;
    using System.Reflection;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Dorvodor.USBLink2.Hardware;
    using Dorvodor.USBLink2.GUI.Properties;

    /// <summary>
    /// Tray Service
    /// </summary>
    public class TrayService : IDisposable
    {
        /// <summary>
        /// The notification duration in milliseconds
        /// </summary>
        private const int NOTIFICATION_DURATION = 3000;

        /// <summary>
        /// <c>true</c> for hiding the <see cref="FormMain"/> on startup, <c>false</c> otherwise
        /// </summary>
        private bool hideMainFormOnStartup;

        /// <summary>
        /// The <see cref="ToolStripMenuItem"/> used for exiting the <see cref="TrayService" />
        /// </summary>
        private ToolStripMenuItem exitToolStripMenuItem;

        /// <summary>
        /// The <see cref="ContextMenuStrip"/> for displaying above the <see cref="TrayService"/>
        /// </summary>
        private ContextMenuStrip contextMenuStrip1;

        /// <summary>
        /// The <see cref="NotifyIcon"/> for the <see cref="TrayService"/>
        /// </summary>
        private NotifyIcon notifyIcon1;

        /// <summary>
        /// The <see cref="System.Windows.Forms.Form"/> instance for the <see cref="TrayService"/>
        /// </summary>
        private Form mainForm;

        /// <summary>
        /// The <see cref="FormNotification"/> instance for the <see cref="TrayService" />
        /// </summary>
        private FormNotification notificationForm;

        /// <summary>
        /// The <see cref="FormConnectionMgr"/> instance for the <see cref="TrayService" />
        /// </summary>
        private FormConnectionMgr connectionMgrForm;

        /// <summary>
        /// The <see cref="USBLink2Manager" /> instance for the <see cref="Explorer" />
        /// </summary>
        private USBLink2Manager wvlManager;

        /// <summary>
        /// The <see cref="Control" /> for synchronization
        /// </summary>
        private Control invoker;

        /// <summary>
        /// The variable used to prevent multiple user double-clicks
        /// </summary>
        private int doubleClicking = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrayService" /> class
        /// </summary>
        public TrayService()
        {
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.exitToolStripMenuItem.Text = string.Format(Strings.ExitApplication, Application.ProductName + " " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);

            this.contextMenuStrip1 = new ContextMenuStrip();
            this.contextMenuStrip1.ShowImageMargin = false;
            this.contextMenuStrip1.Items.Add(this.exitToolStripMenuItem);
            // The tray tooltip sends the user to the connection manager: the tray menu opens it.
            this.contextMenuStrip1.Items.Insert(0, new ToolStripMenuItem("Connection Manager...", null, new EventHandler(this.rp1210_SelectWvl)));

            this.notifyIcon1 = new NotifyIcon();
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.DoubleClick += new EventHandler(this.notifyIcon_DoubleClick);

            // A plain Control gives the manager and the ApplicationEvents handlers a thread to
            // marshal onto. CreateControl forces the handle to exist now, on the constructing
            // thread, so Invoke works before any form is shown.
            this.invoker = new Control();
            this.invoker.CreateControl();

            // Setup the Inline 7 manager
            this.wvlManager = new USBLink2Manager(this.invoker);
            this.wvlManager.USBLink2Added += new Usblink2EventHandler(this.wvlManager_WvlAdded);
            this.wvlManager.USBLink2Changed += new Usblink2EventHandler(this.wvlManager_WvlChanged);
            this.wvlManager.USBLink2Removed += new Usblink2EventHandler(this.wvlManager_WvlRemoved);
            this.wvlManager.SelectedUSBLink2Changed += new SelectedWvlChangedEventHandler(this.wvlManager_SelectedWvlChanged);

            ApplicationEvents.Close += new ApplicationEventHandler(this.ApplicationEvents_Close);
            ApplicationEvents.Show += new ApplicationEventHandler(this.ApplicationEvents_Show);
            SystemEvents.SessionEnded += new SessionEndedEventHandler(this.SystemEvents_SessionEnded);
            
            // This sets the first icon and tooltip before any manager event arrives. A NotifyIcon
            // with no Icon is not shown in the tray.
            this.UpdateNotifyIcon();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="TrayService" /> class
        /// </summary>
        ~TrayService()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to hide the <see cref="FormMain"/> on startup
        /// </summary>
        public bool HideMainFormOnStartup
        {
            get
            {
                return this.hideMainFormOnStartup;
            }

            set
            {
                this.hideMainFormOnStartup = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="USBLink2Manager" /> instance for the <see cref="Explorer" />
        /// </summary>
        public USBLink2Manager WvlManager
        {
            get
            {
                return this.wvlManager;
            }
        }

        /// <summary>
        /// Releases all resources used by this <see cref="TrayService"/>
        /// </summary>
        public void Dispose()
        {
            // The finalizer path only calls Dispose(false), which releases nothing here, so
            // suppressing finalization loses no cleanup.
            GC.SuppressFinalize(this);
            this.Dispose(true);
        }

        /// <summary>
        /// Releases all resources used by this <see cref="TrayService"/>
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources, otherwise <c>false</c> to release only unmanaged resources</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.mainForm != null)
                {
                    this.mainForm.Dispose();
                    this.mainForm = null;
                }

                this.wvlManager.Dispose();
                this.notifyIcon1.Dispose();

                // ApplicationEvents and SystemEvents are static. If these handlers stay attached,
                // those events keep this instance reachable and can still call into it after
                // disposal.
                ApplicationEvents.Close -= this.ApplicationEvents_Close;
                ApplicationEvents.Show -= this.ApplicationEvents_Show;
                SystemEvents.SessionEnded -= this.SystemEvents_SessionEnded;
            }
        }

        /// <summary>
        /// Exit the <see cref="Explorer" />
        /// </summary>
        private void ExitApplication()
        {
            if (this.mainForm != null)
            {
                // Unhooking first stops Close from raising mainForm_FormClosed, which would call
                // ExitApplication again from inside itself.
                this.mainForm.FormClosed -= this.mainForm_FormClosed;
                this.mainForm.Close();
            }

            // Application.Run was started without a form, so closing the main form does not end
            // the message loop. Only this call does.
            Application.Exit();
        }

        /// <summary>
        /// Gets a limited string where the string will be truncated
        /// to the maximum length and followed by an elipsis.
        /// </summary>
        /// <param name="text">The text</param>
        /// <param name="maxLength">The maximum length</param>
        /// <returns>The shortened string</returns>
        private string GetLimitedString(string text, int maxLength)
        {
            // With a three-character ellipsis and maxLength 63, shortenedMax is 60. A 70-character
            // text becomes its first 60 characters plus the ellipsis, 63 in total. Text no longer
            // than 60 characters, or null or empty, is returned unchanged.
            int shortenedMax = maxLength - Strings.Ellipsis.Length;

            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            else if (text.Length <= shortenedMax)
            {
                return text;
            }

            return text.Substring(0, shortenedMax) + Strings.Ellipsis;
        }

        /// <summary>
        /// Show new Inline 7 notification form
        /// </summary>
        /// <param name="wvlInfo">The Inline 7 info</param>
        private void ShowNewWvlNotification(USBLink2Info wvlInfo)
        {
            // Only one toast notification should appear at a time
            if (this.notificationForm == null)
            {
                // While a toast exists, later additions are ignored rather than queued. The field
                // is cleared only in notificationForm_FormClosed.
                this.notificationForm = new FormNotification(TrayService.NOTIFICATION_DURATION);
                this.notificationForm.FormClosed += new FormClosedEventHandler(this.notificationForm_FormClosed);
                this.notificationForm.MessageClicked += new EventHandler(this.notificationForm_MessageClicked);

                // Display device IP address or hardware address
                if (wvlInfo.DeviceType == Usblink2DeviceType.USBLINK2)
                {
                    // USBLINK2 devices show the hardware address instead of an IP address. All
                    // other device types show an IP address.
                    this.notificationForm.DeviceIPAddress = string.Format(Strings.ToastHWAddr, wvlInfo.MacAddress);
                }
                else
                {
                    string ipAddress = string.Empty;
                    // In MicroAP mode the device is reached at IPAddressMicroAP. Otherwise it is
                    // reached at IPAddress, the same choice the tooltip makes.
                    if (wvlInfo.OperatingMode == OperatingMode.MicroAP)
                    {
                        ipAddress = wvlInfo.IPAddressMicroAP;
                    }
                    else
                    {
                        ipAddress = wvlInfo.IPAddress;
                    }
                    this.notificationForm.DeviceIPAddress = string.Format(Strings.ToastIPAddress, ipAddress);
                }

                this.notificationForm.DeviceName = string.Format(Strings.ToastName, wvlInfo.Name);
                this.notificationForm.DeviceSerialNumber = string.Format(Strings.ToastSerialNumber, wvlInfo.SerialNumber);
                this.notificationForm.ShowNotification();
            }
        }

        /// <summary>
        /// Run the <see cref="TrayService" />
        /// </summary>
        public void RunApplication()
        {
            if (!this.hideMainFormOnStartup)
            {
                // The main form is shown before the manager starts. wvlManager_WvlAdded therefore
                // sees it as visible and does not raise a toast for adapters found at startup.
                this.ShowMainForm();
            }

            this.wvlManager.Start();
            // This blocks on the message loop until Application.Exit is called.
            Application.Run();
        }

        /// <summary>
        /// Show the <see cref="FormMain"/> instance
        /// </summary>
        private void ShowMainForm()
        {
            // Lazy instantiation of the Main Form
            if (this.mainForm == null)
            {
                // The form is created once and reused. Hiding it keeps the instance, and only
                // Dispose releases it.
                this.mainForm = new FormMain(this.wvlManager);
                this.mainForm.FormClosed += new FormClosedEventHandler(this.mainForm_FormClosed);
            }
            
            // Show Main Form
            if (this.mainForm.Visible == true)
            {
                this.mainForm.Activate();
            }
            else
            {
                this.mainForm.Show();
            }

            // Currenly a Bug where if you have a form in the foreground and
            // you call show on another form and activate this form. The form 
            // will show then the OS sets the foreground window back to the
            // active form
            if (Form.ActiveForm != this.mainForm)
            {
                // This second Activate brings the form forward when the OS has handed focus back
                // to another window after Show.
                this.mainForm.Activate();
            }
        }

        /// <summary>
        /// Update the <see cref="NotifyIcon"/>
        /// </summary>
        private void UpdateNotifyIcon()
        {
            bool isDetected = false;
            bool isSelected = false;
            string tooltipWvls = string.Empty;
            string tooltipNoWvls = string.Empty;
            
            // Get the Inline 7 info object properties
            USBLink2Info[] allWvls = this.wvlManager.GetDetectedUsblink2s();
            USBLink2Info selectedWvl = this.wvlManager.SelectedUsblink2;

            // Check to see if there is at least one wireless inline adapter
            if (allWvls.Length > 0)
            {
                isDetected = true;
            }

            // Check to see if a detected inline adapter if the selected one
            foreach (USBLink2Info wvl in allWvls)
            {
                // Serials are compared after trimming, so surrounding whitespace does not stop a
                // match.
                if (wvl.SerialNumber.Trim() == selectedWvl.SerialNumber.Trim())
                {
                    isSelected = true;
                    break;
                }
            }

            // Get tooltip string
            tooltipWvls = string.Format(Strings.NotifyIconWvlsDetected, Strings.Inline7);
            tooltipNoWvls = string.Format(Strings.NotifyIconNoWvlsDetected, Strings.Inline7);

            // Set the notify icon based on the detected adapters
            if (isSelected)
            {
                this.notifyIcon1.Icon = Resources.INLINE7_Selected;
                // The name is cut to 32 characters first, so the serial number and address still
                // have room. The whole tooltip is then cut to 63, the most NotifyIcon.Text
                // accepts.
                string shortenedName = this.GetLimitedString(selectedWvl.Name, 32);
                string tooltip = string.Format(Strings.NotifyIconSelectedWvlDetected, shortenedName, selectedWvl.SerialNumber, selectedWvl.OperatingMode == OperatingMode.MicroAP ? selectedWvl.IPAddressMicroAP : selectedWvl.IPAddress);
                this.notifyIcon1.Text = this.GetLimitedString(tooltip, 63);
            }
            else if (isDetected)
            {
                this.notifyIcon1.Icon = Resources.INLINE7_Default;
                this.notifyIcon1.Text = this.GetLimitedString(tooltipWvls, 63);
            }
            else
            {
                this.notifyIcon1.Icon = Resources.INLINE7_Dimmed;
                this.notifyIcon1.Text = this.GetLimitedString(tooltipNoWvls, 63);
            }
        }

        /// <summary>
        /// Close event for the <see cref="ApplicationEvents"/> class
        /// </summary>
        private void ApplicationEvents_Close()
        {
            // Invoke runs the exit on the invoker's thread, whichever thread raised the event, and
            // blocks the caller until it completes.
            this.invoker.Invoke(new MethodInvoker(delegate
            {
                this.ExitApplication();
            }));
        }

        /// <summary>
        /// Show event for the <see cref="ApplicationEvents"/> class
        /// </summary>
        private void ApplicationEvents_Show()
        {
            this.invoker.Invoke(new MethodInvoker(delegate
            {
                this.ShowMainForm();
            }));
        }

        /// <summary>
        /// Click event for the 
        /// <see cref="ToolStripMenuItem"/> displayed in the <see cref="ContextMenuStrip"/>
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ExitApplication();
        }

        /// <summary>
        /// Form Closed event for the <see cref="System.Windows.Forms.Form"/> instance
        /// </summary>
        private void mainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.ExitApplication();
        }

        /// <summary>
        /// Form Closed event for the <see cref="FormNotification"/> instance of the <see cref="TrayService"/>
        /// </summary>
        private void notificationForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clearing the field lets the next added adapter raise a new toast.
            this.notificationForm = null;
        }

        /// <summary>
        /// Click event for the <see cref="FormNotification"/> instance of the <see cref="TrayService"/>
        /// </summary>
        private void notificationForm_MessageClicked(object sender, EventArgs e)
        {
            // Instead of allowing the message box to fade out, do instantly
            if (this.notificationForm != null)
            {
                // Turning off FadeOut makes Close remove the toast at once. Its FormClosed handler
                // then clears the field.
                this.notificationForm.FadeOut = false;
                this.notificationForm.Close();
            }

            this.ShowMainForm();
        }

        /// <summary>
        /// Double Click event for the <see cref="NotifyIcon"/> instance displayed above the <see cref="TrayService"/>
        /// </summary>
        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            // Check to see if the double-click event can continue
            System.Threading.Interlocked.Increment(ref this.doubleClicking);
            // Only a handler that finds the counter at exactly 1 proceeds. The main form is also
            // not opened while the connection manager dialog is up, which is marked by
            // connectionMgrForm being non-null.
            if ((this.doubleClicking == 1) && this.connectionMgrForm == null)
            {
                this.ShowMainForm();
            }
            
            // The counter is always decremented, so it returns to zero whether or not the form was
            // shown.
            System.Threading.Interlocked.Decrement(ref this.doubleClicking);
        }

        /// <summary>
        /// Selected event handler for the <see cref="TrayService"/>
        /// </summary>
        private void rp1210_SelectWvl(object sender, EventArgs e)
        {
            // The field stays set for the life of the modal dialog. notifyIcon_DoubleClick relies
            // on this to stay inactive meanwhile.
            this.connectionMgrForm = new FormConnectionMgr(this.wvlManager);
            if (this.connectionMgrForm.ShowDialog() == DialogResult.OK)
            {
                // Set the selected Inline 7
                this.wvlManager.SelectedUsblink2 = this.connectionMgrForm.SelectedWvl;
            }

            // A form shown with ShowDialog is not disposed when it closes, so it is released here.
            // The field is then cleared so double-clicks work again.
            this.connectionMgrForm.Dispose();
            this.connectionMgrForm = null;
        }

        /// <summary>
        /// The <see cref="SystemEvents.SessionEnded"/> event handler for shutdown
        /// </summary>
        private void SystemEvents_SessionEnded(object sender, SessionEndedEventArgs e)
        {
            this.ExitApplication();
        }

        /// <summary>
        /// Selected Inline 7 Changed event handler for the <see cref="USBLink2Manager" />
        /// </summary>
        private void wvlManager_SelectedWvlChanged(object sender, SelectedWvlChangedEventArgs e)
        {
            this.UpdateNotifyIcon();
        }

        /// <summary>
        /// Inline 7 Added event handler for the <see cref="USBLink2Manager" />
        /// </summary>
        private void wvlManager_WvlAdded(object sender, Usblink2EventArgs e)
        {
            // The tray icon is refreshed on every addition. The toast appears only if the setting
            // is on, the main form is absent or hidden, and the serial number is not empty.
            if (Settings.Default.ShowWVLNotification)
            {
                // Only show the toast notification when the main form is not visible
                // ... and the inline-link serial number is valid
                if (this.mainForm == null || !this.mainForm.Visible)
                {
                    if (!string.IsNullOrEmpty(e.USBLink2Info.SerialNumber))
                    {
                        this.ShowNewWvlNotification(e.USBLink2Info);
                    }
                }
            }

            this.UpdateNotifyIcon();
        }

        /// <summary>
        /// Inline 7 Changed event handler for the <see cref="USBLink2Manager" />
        /// </summary>
        private void wvlManager_WvlChanged(object sender, Usblink2EventArgs e)
        {
            this.UpdateNotifyIcon();
        }

        /// <summary>
        /// Inline 7 Removed event handler for the <see cref="USBLink2Manager" />
        /// </summary>
        private void wvlManager_WvlRemoved(object sender, Usblink2EventArgs e)
        {
            this.UpdateNotifyIcon();
        }
    }
}
