/*
 * Installs, removes, starts and stops one instance of the update Windows service, whose name is a
 * base service name with an instance ID appended. Install and Uninstall give the ServiceInstaller
 * from InitializeComponent an /assemblypath pointing at the running executable, and they attach it
 * to the LocalSystem ServiceProcessInstaller before calling it. Install first stops and uninstalls
 * any existing instance of that name, then installs it and writes the registry ImagePath value
 * back. Most steps report progress and caught exceptions to myEventLog instead of throwing. The
 * start and stop paths poll the service status in a loop until it reaches the state they wait for.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using System.ServiceProcess;

namespace Dorvodor.USBLink2.Update
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Every entry written below is prefixed with this log's Source, which the constructor
        /// sets.
        /// </summary>
        public EventLog myEventLog;

        /// <summary>
        /// Runs the designer setup first and then overwrites the description, display name and
        /// service name it assigned, so new instances carry the values set here.
        /// </summary>
        public ProjectInstaller()
        {
            InitializeComponent();
            myEventLog = new EventLog();
            myEventLog.Source = "Torlalor.Inline7.UpdateService";
            USBLink2DrvUpdSvcInstaller.Description = "Inline 7 Driver Automatic Update Service";
            USBLink2DrvUpdSvcInstaller.DisplayName = "Inline 7 Driver Automatic Update Service";
            USBLink2DrvUpdSvcInstaller.ServiceName = "Inline7DrvUpdSvc";
        }

        /// <summary>
        /// The service name is ServiceName followed directly by InstanceID; for example, "UpdSvc"
        /// and "1" give "UpdSvc1", which is also the registry key opened after installing.
        /// </summary>
        public void Install(string ServiceName, string DisplayName, string Description, string InstanceID)
        {
            // Attach the commandline parameters as a string gathered from args to the Context
            InstallContext ctx = new InstallContext();
            // The running executable's path becomes the /assemblypath parameter, which
            // ServiceInstaller reads from its Context to build the service's command line; if the
            // path is empty, ctx stays a context with no parameters.
            String path = Process.GetCurrentProcess().MainModule.FileName;
            if (null != path && path.Length > 0)
            {
                FileInfo fi = new FileInfo(path);
                string parameter = string.Format("/assemblypath={0}", fi.FullName);
                string[] cmdline = { parameter };
                ctx = new InstallContext("", cmdline);
            }

            ListDictionary state = new ListDictionary();
            // InstanceID is appended with no separator here as well, so each instance gets its own
            // description and display name.
            USBLink2DrvUpdSvcInstaller.Description = string.Format("{0}{1}", Description, InstanceID);
            USBLink2DrvUpdSvcInstaller.DisplayName = string.Format("{0}{1}", DisplayName, InstanceID);
            USBLink2DrvUpdSvcInstaller.ServiceName = String.Format("{0}{1}", ServiceName, InstanceID);
            USBLink2DrvUpdSvcInstaller.Context = ctx;
            USBLink2DrvUpdSvcInstaller.StartType = ServiceStartMode.Automatic;
            // Links the service installer to the ServiceProcessInstaller whose Account is
            // LocalSystem, which is where the install takes the account it runs under.
            USBLink2DrvUpdSvcInstaller.Parent = this.USBLink2DrvUpdServiceProcessInstaller;

            // stop the service instance
            StopUpdateSvc(ServiceName, InstanceID);

            // The log entry is written before Uninstall runs, whether or not an instance exists;
            // when none exists, Uninstall throws and the catch logs it without stopping the
            // install that follows.
            try
            {
                myEventLog.WriteEntry((myEventLog.Source + " => " + "Service " + ServiceName + " is already installed. Uninstalling service."));
                // un-install the service
                USBLink2DrvUpdSvcInstaller.Uninstall(null);
            }
            catch (Exception ex)
            {
                myEventLog.WriteEntry((myEventLog.Source + " => " + "Exception while uninstalling service. Exception msg " + ex.Message));
            }
            try
            {
                myEventLog.WriteEntry((myEventLog.Source + " => " + "Installing Service " + ServiceName));
                // install the service
                USBLink2DrvUpdSvcInstaller.Install(state);
                myEventLog.WriteEntry((myEventLog.Source + " => " + "Service " + ServiceName + " installed successfully"));
                // Opens the new service's key writable, e.g.
                // SYSTEM\CurrentControlSet\Services\UpdSvc1 for the names above; if the key is
                // absent, sysKey is null, GetValue throws and the outer catch logs it.
                RegistryKey sysKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + String.Format("{0}{1}", ServiceName, InstanceID), true);
                try
                {
                    // GetValue without options returns an expandable string already expanded, and
                    // that returned value is what SetValue stores.
                    object objValue = sysKey.GetValue("ImagePath");
                    sysKey.SetValue("ImagePath", objValue);
                }
                finally
                {
                    if (sysKey != null)
                        sysKey.Dispose();
                }
            }
            catch (Exception ex)
            {
                myEventLog.WriteEntry((myEventLog.Source + " => " + "Exception while installing service. Exception msg " + ex.Message));
            }
        }

        /// <summary>
        /// Uses the same context setup as Install but sets only the service name; a Running
        /// instance is stopped and awaited before it is removed.
        /// </summary>
        public void Uninstall(string ServiceName, string InstanceID)
        {
            // Attach the commandline parameters as a string gathered from args to the Context
            InstallContext ctx = new InstallContext();
            String path = Process.GetCurrentProcess().MainModule.FileName;
            if (null != path && path.Length > 0)
            {
                FileInfo fi = new FileInfo(path);
                string parameter = string.Format("/assemblypath={0}", fi.FullName);
                string[] cmdline = { parameter };
                ctx = new InstallContext("", cmdline);
            }

            // Set the properties for the service installer
            USBLink2DrvUpdSvcInstaller.ServiceName = String.Format("{0}{1}", ServiceName, InstanceID);
            USBLink2DrvUpdSvcInstaller.Context = ctx;
            USBLink2DrvUpdSvcInstaller.StartType = ServiceStartMode.Automatic;
            USBLink2DrvUpdSvcInstaller.Parent = this.USBLink2DrvUpdServiceProcessInstaller;

            ListDictionary state = new ListDictionary();

            ServiceController service = new ServiceController(String.Format("{0}{1}", ServiceName, InstanceID));

            if (service != null)
            {
                try
                {
                    string status = service.Status.ToString();

                    if (service.Status == ServiceControllerStatus.Running)
                    {
                        myEventLog.WriteEntry((myEventLog.Source + " => " + "is in Running State. Attempting to stop"));
                        service.Stop();

                        // Polls with Refresh and no pause until the status reads Stopped;
                        // instances in any state other than Running skip this and go straight to
                        // Uninstall.
                        while (status != "Stopped")
                        {
                            service.Refresh();
                            status = service.Status.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // For a service that is not installed, reading Status throws; the error is
                    // logged here, and Uninstall below still runs and logs its own failure.
                    myEventLog.WriteEntry((myEventLog.Source + " => " + "Stopping service in uninstall threw exception " + ex.Message));
                }
                service.Close();
            }
            try
            {
                myEventLog.WriteEntry((myEventLog.Source + " => " + "Uninstalling service " + ServiceName));
                USBLink2DrvUpdSvcInstaller.Uninstall(null);

            }
            catch (Exception ex)
            {
                myEventLog.WriteEntry((myEventLog.Source + " => " + "Uninstalling service threw exception " + ex.Message));
            }
        }

        /// <summary>
        /// Chooses by current status: a Running service is stopped and started again, a Stopped one
        /// is started and watched, and any other state is only stopped. Only args[0] appears in the
        /// log message, and the log names ServiceName without InstanceID.
        /// </summary>
        public void StartUpdateSvc(string ServiceName, string InstanceID, string[] args)
        {
            try
            {
                string mesg = " with no args";
                if (args != null && args.Length > 0)
                {
                    mesg = " with arg " + args[0];
                }
                myEventLog.WriteEntry((myEventLog.Source + " => " + "Starting service " + ServiceName + mesg));

                ServiceController service = new ServiceController(ServiceName + InstanceID);

                if (service != null)
                {
                    string status = service.Status.ToString();
                    if (service.Status == ServiceControllerStatus.Running)
                    {
                        myEventLog.WriteEntry((myEventLog.Source + " => " + "is in Running State. Attempting to stop"));
                        service.Stop();

                        while (status != "Stopped")
                        {
                            service.Refresh();
                            status = service.Status.ToString();
                        }
                        myEventLog.WriteEntry((myEventLog.Source + " => " + "Service stopped. Re-starting service now .."));
                        // The restart is not awaited, so the method returns while the service may
                        // still be starting.
                        service.Start(args);
                    }
                    else if (status == "Stopped")
                    {
                        myEventLog.WriteEntry((myEventLog.Source + " =>" + service.ServiceName + " is in a " + status + "State"));
                        myEventLog.WriteEntry((myEventLog.Source + " =>" + "Attempting to Start!"));

                        service.Start(args);

                        String prevStatus = "";
                        // Logs a status only when it differs from the previous poll, not on every
                        // pass. A service that fails while starting is back at Stopped, which ends
                        // the wait.
                        while (status != "Running")
                        {
                            if (status != prevStatus)
                            {
                                myEventLog.WriteEntry((myEventLog.Source + " =>" + "Status: " + status));
                            }
                            prevStatus = status;
                            service.Refresh();
                            status = service.Status.ToString();
                            if (status == "Stopped")
                            {
                                break;
                            }
                        }
                        // Trace: the first pass logs "Stopped", the status read before Start;
                        // later polls log "StartPending" once, and then "Running" ends the loop
                        // with "Service Started!!".
                        myEventLog.WriteEntry((myEventLog.Source + " =>" + (status == "Running" ? "Service Started!!" : "Status: " + status)));
                    }
                    else
                    {
                        // Pending or paused services end up stopped here and are not started, even
                        // though a start was requested.
                        service.Stop();
                        myEventLog.WriteEntry((myEventLog.Source + " =>" + "Status: " + status));
                        while (status != "Stopped")
                        {
                            service.Refresh();
                            status = service.Status.ToString();
                        }
                        myEventLog.WriteEntry((myEventLog.Source + " => " + "Service Stopped!!"));
                    }
                    service.Close();
                }
            }
            catch (Exception ex)
            {
                myEventLog.WriteEntry((myEventLog.Source + " => " + "Exception while starting service : " + ex.Message));
            }
        }

        /// <summary>
        /// Install calls this before uninstalling; every exception, such as reading Status on a
        /// service that does not exist, is caught and logged, so the caller carries on.
        /// </summary>
        public void StopUpdateSvc(string ServiceName, string InstanceID)
        {
            try
            {
                ServiceController service = new ServiceController(ServiceName + InstanceID);

                if (service != null)
                {
                    string status = service.Status.ToString();
                    if (service.Status == ServiceControllerStatus.Running)
                    {
                        myEventLog.WriteEntry((myEventLog.Source + " => " + "is in Running State. Attempting to stop"));
                        service.Stop();

                        while (status != "Stopped")
                        {
                            service.Refresh();
                            status = service.Status.ToString();
                        }
                        myEventLog.WriteEntry((myEventLog.Source + " => " + "Service stopped."));
                    }
                    else if (status == "Stopped")
                    {
                        // A stopped service is left as it is, and only its state is logged.
                        myEventLog.WriteEntry((myEventLog.Source + " =>" + service.ServiceName + " is in a " + status + "State"));
                    }
                    else
                    {
                        // For pending or paused states, Stop is issued and the loop waits without
                        // pause until the status reads Stopped.
                        service.Stop();
                        myEventLog.WriteEntry((myEventLog.Source + " =>" + "Status: " + status));
                        while (status != "Stopped")
                        {
                            service.Refresh();
                            status = service.Status.ToString();
                        }
                        myEventLog.WriteEntry((myEventLog.Source + " => " + "Service Stopped!!"));
                    }
                    service.Close();
                }
            }
            catch (Exception ex)
            {
                myEventLog.WriteEntry((myEventLog.Source + " => " + "Exception while stopping service : " + ex.Message));
            }
        }
    }
}
