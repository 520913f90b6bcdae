namespace Dorvodor.USBLink2.Update
{
    partial class ProjectInstaller
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.USBLink2DrvUpdServiceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.USBLink2DrvUpdSvcInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // USBLink2DrvUpdServiceProcessInstaller
            // 
            this.USBLink2DrvUpdServiceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.USBLink2DrvUpdServiceProcessInstaller.Password = null;
            this.USBLink2DrvUpdServiceProcessInstaller.Username = null;
            // 
            // USBLink2DrvUpdSvcInstaller
            // 
            this.USBLink2DrvUpdSvcInstaller.Description = "USB-Link 2 Driver Automatic Update Service";
            this.USBLink2DrvUpdSvcInstaller.DisplayName = "USB-Link 2 Driver Automatic Update Service";
            this.USBLink2DrvUpdSvcInstaller.ServiceName = "USBLink2DrvUpdSvc";
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.USBLink2DrvUpdServiceProcessInstaller,
            this.USBLink2DrvUpdSvcInstaller});

        }

        #endregion

        private System.ServiceProcess.ServiceProcessInstaller USBLink2DrvUpdServiceProcessInstaller;
        private System.ServiceProcess.ServiceInstaller USBLink2DrvUpdSvcInstaller;
    }
}
