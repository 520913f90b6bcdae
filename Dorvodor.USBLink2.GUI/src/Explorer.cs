namespace Dorvodor.USBLink2.GUI
{
    using System;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// The Explorer: the tray program and its main window
    /// </summary>
    public static class Explorer
    {
        /// <summary>
        /// Runs the <see cref="TrayService" />, or shows the main window of the Explorer already running
        /// </summary>
        [STAThread]
        public static void Main()
        {
            bool createdNew;
            using (Mutex instance = new Mutex(true, "INLINE7 EXPLORER", out createdNew))
            {
                if (!createdNew)
                {
                    ApplicationEvents.SetShowEvent();
                    return;
                }

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                using (TrayService trayService = new TrayService())
                {
                    trayService.RunApplication();
                }
            }
        }
    }
}
