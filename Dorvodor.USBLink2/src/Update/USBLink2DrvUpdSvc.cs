/*
 * Runs as a Windows service that, on start, reports start-pending to the service manager, calls
 * Native.LaunchUserAgentApp with its event log and the processInfo field by reference, then
 * reports running. The enum and sequential structs mirror Win32 layouts so they can be passed to
 * native calls.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Runtime.InteropServices;

namespace Dorvodor.USBLink2.Update
{
    #region Declarations

    /// <summary>
    /// Values equal the Win32 service state codes, so they go unchanged into
    /// ServiceStatus.dwCurrentState.
    /// </summary>
    public enum ServiceState
    {
        SERVICE_STOPPED = 0x00000001,
        SERVICE_START_PENDING = 0x00000002,
        SERVICE_STOP_PENDING = 0x00000003,
        SERVICE_RUNNING = 0x00000004,
        SERVICE_CONTINUE_PENDING = 0x00000005,
        SERVICE_PAUSE_PENDING = 0x00000006,
        SERVICE_PAUSED = 0x00000007,
    }

    /// <summary>
    /// Sequential layout keeps field order matching the Win32 SERVICE_STATUS structure; reordering
    /// fields would send a garbled status.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ServiceStatus
    {
        public int dwServiceType;
        public ServiceState dwCurrentState;
        public int dwControlsAccepted;
        public int dwWin32ExitCode;
        public int dwServiceSpecificExitCode;
        public int dwCheckPoint;
        public int dwWaitHint;
    };

    [StructLayout(LayoutKind.Sequential)]
    public struct SECURITY_ATTRIBUTES
    {
        public int nLength;
        public IntPtr lpSecurityDescriptor;
        public int bInheritHandle;
    } //SECURITY_ATTRIBUTES

    [StructLayout(LayoutKind.Sequential)]
    public struct PROCESS_INFORMATION
    {
        public IntPtr hProcess;
        public IntPtr hThread;
        public int dwProcessId;
        public int dwThreadId;
    } //PROCESS_INFORMATION

    #endregion

    /// <summary>
    /// The update service. On start it launches the user agent, the Explorer beside the service,
    /// on the console session's desktop.
    /// </summary>
    public class USBLink2DrvUpdSvc : ServiceBase
    {
        /// <summary>
        /// Resolved once, when the type loads, from the service's base directory, so the GUI
        /// executable must sit beside the service binary.
        /// </summary>
        public static string UserAgentApp = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dorvodor.USBLink2.GUI.exe");
        public static string UserAgentArgs = null;
        private EventLog myEventLog;
        /// <summary>
        /// Kept as a field so the launched process's handles and ids outlive OnStart.
        /// </summary>
        private PROCESS_INFORMATION processInfo;

        public USBLink2DrvUpdSvc()
        {
            ServiceName = "Inline7DrvUpdSvc";
            myEventLog = new EventLog();
            myEventLog.Source = "Torlalor.Inline7.UpdateService";
        }

        static void Main()
        {
            ServiceBase.Run(new ServiceBase[] { new USBLink2DrvUpdSvc() });
        }

        protected override void OnStart(string[] args)
        {
            ServiceStatus serviceStatus = new ServiceStatus();
            // Only the state is set; every other field stays zero.
            serviceStatus.dwCurrentState = ServiceState.SERVICE_START_PENDING;
            Native.SetServiceStatus(this.ServiceHandle, ref serviceStatus);

            Native.LaunchUserAgentApp(myEventLog, ref processInfo);

            // Running is reported only after the launch call returns.
            serviceStatus.dwCurrentState = ServiceState.SERVICE_RUNNING;
            Native.SetServiceStatus(this.ServiceHandle, ref serviceStatus);
        }
    }
}
