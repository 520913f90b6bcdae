/*
 * Starts the program named by USBLink2DrvUpdSvc.UserAgentApp, with
 * USBLink2DrvUpdSvc.UserAgentArgs, inside the session of the user at the physical console, using
 * Win32 calls declared here. LaunchUserAgentApp finds the active console session, gets that
 * session's user token, creates the process under the token on the interactive desktop, waits
 * briefly for it to settle and then closes the token. It returns the outcome as a bool and writes
 * a failed session lookup or a failed process creation to the supplied event log.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Dorvodor.USBLink2.Update
{
    public static class Native
    {
        /// <summary>
        /// Reports a service's state to the service control manager; with SetLastError the Win32
        /// error code can be read after a false return.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "SetServiceStatus", SetLastError = true)]
        public static extern bool SetServiceStatus(IntPtr handle, ref ServiceStatus serviceStatus);

        [DllImport("advapi32", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool CreateProcessWithTokenW(
            IntPtr hToken,
            LogonFlags dwLogonFlags,
            string lpApplicationName,
            string lpCommandLine,
            CreationFlags dwCreationFlags,
            IntPtr lpEnvironment,
            string lpCurrentDirectory,
            [In] ref STARTUPINFO lpStartupInfo,
            out PROCESS_INFORMATION lpProcessInformation);

        /// <summary>
        /// Creates a process that runs as the user behind hToken; LaunchUserAgentApp passes the
        /// console user's token, so the program runs as that user and not as the service account.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool CreateProcessAsUser(IntPtr hToken, string lpApplicationName, string lpCommandLine,
            ref SECURITY_ATTRIBUTES lpProcessAttributes,
            ref SECURITY_ATTRIBUTES lpThreadAttributes,
            bool bInheritHandles, uint dwCreationFlags,
            IntPtr lpEnvironment, string lpCurrentDirectory,
            ref STARTUPINFO lpStartupInfo,
            out PROCESS_INFORMATION lpProcessInformation);

        /// <summary>
        /// Returns the session attached to the physical console, or 0xFFFFFFFF when no session is
        /// attached.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern int WTSGetActiveConsoleSessionId();

        /// <summary>
        /// Returns the primary token of the user logged on to sessionId; the caller must run as
        /// LocalSystem, which the installer's account setting provides, and must close the token
        /// with CloseHandle.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true)]
        private static extern bool WTSQueryUserToken(UInt32 sessionId, out IntPtr Token);

        [DllImport("user32.dll")]
        private static extern UInt32 WaitForInputIdle(IntPtr hProcess, UInt32 dwMilliseconds);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hObject);

        #region Structs and Enums
        /// <summary>
        /// Sequential layout with Unicode strings, so the fields marshal in the order and width of
        /// the native STARTUPINFOW structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct STARTUPINFO
        {
            public int cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public int dwX;
            public int dwY;
            public int dwXSize;
            public int dwYSize;
            public int dwXCountChars;
            public int dwYCountChars;
            public int dwFillAttribute;
            public int dwFlags;
            public Int16 wShowWindow;
            public Int16 cbReserved2;
            public IntPtr lpReserved2;
            public IntPtr hStdInput;
            public IntPtr hStdOutput;
            public IntPtr hStdError;
        }

        internal enum LogonFlags
        {
            LOGON_WITH_PROFILE = 0x00000001,
            LOGON_NETCREDENTIALS_ONLY = 0x00000002
        }

        /// <summary>
        /// Bit values for the creation flags that can be combined with |; LaunchUserAgentApp passes
        /// CREATE_UNICODE_ENVIRONMENT | CREATE_NEW_CONSOLE, which is 0x400 | 0x10 = 0x410.
        /// </summary>
        internal enum CreationFlags
        {
            CREATE_DEFAULT_ERROR_MODE = 0x04000000,
            CREATE_NEW_CONSOLE = 0x00000010,
            CREATE_NEW_PROCESS_GROUP = 0x00000200,
            CREATE_SEPARATE_WOW_VDM = 0x00000800,
            CREATE_SUSPENDED = 0x00000004,
            CREATE_UNICODE_ENVIRONMENT = 0x00000400,
            EXTENDED_STARTUPINFO_PRESENT = 0x00080000
        }
        #endregion

        /// <summary>
        /// On success processInfo holds the new process's handles and IDs; this method does not
        /// close them, so the caller must.
        /// </summary>
        public static bool LaunchUserAgentApp(EventLog myEventLog, ref PROCESS_INFORMATION processInfo)
        {
            uint dwSessionId = (uint)WTSGetActiveConsoleSessionId();
            if (dwSessionId == 0xFFFFFFFF)
            {
                myEventLog.WriteEntry("Dorvodor USB-Link 2 update service : Failed to get the session id", EventLogEntryType.Error);
                return false;
            }

            IntPtr hUserToken;
            bool bResult = false;
            //this token must be the one for the current logged-in user otherwise this will fail
            if (WTSQueryUserToken(dwSessionId, out hUserToken) == true)
            {
                STARTUPINFO startInfo = new STARTUPINFO();
                // Names the interactive window station and its default desktop, so the new window
                // appears on the logged-on user's screen.
                startInfo.lpDesktop = "winsta0\\default";
                SECURITY_ATTRIBUTES processAttributes = new SECURITY_ATTRIBUTES();
                SECURITY_ATTRIBUTES threadAttributes = new SECURITY_ATTRIBUTES();

                processAttributes.bInheritHandle = 0;
                threadAttributes.bInheritHandle = 0;
                processAttributes.lpSecurityDescriptor = IntPtr.Zero;
                threadAttributes.lpSecurityDescriptor = IntPtr.Zero;
                processAttributes.nLength = 0;
                threadAttributes.nLength = 0;

                // Flags that control the priority and creation of the process.

                Debug.WriteLine("Parameters to Create Process", "ProcessPart");
                Debug.WriteLine("UserToken - " + hUserToken.ToString(),
                    "ProcessPart");
                Debug.WriteLine("ProcessPath - " + USBLink2DrvUpdSvc.UserAgentApp,
                    "ProcessPart");
                Debug.WriteLine("Arguments - " + USBLink2DrvUpdSvc.UserAgentArgs,
                    "ProcessPart");


                // A Unicode environment block and a new console. No handles are inherited.
                bResult = CreateProcessAsUser(
                    hUserToken, //account must have local login to the system etc.
                    USBLink2DrvUpdSvc.UserAgentApp, //path to process, could be null
                    USBLink2DrvUpdSvc.UserAgentArgs, //arguments
                    ref processAttributes,
                    ref threadAttributes,
                    false,
                    (uint)(CreationFlags.CREATE_UNICODE_ENVIRONMENT | CreationFlags.CREATE_NEW_CONSOLE),
                    IntPtr.Zero, //pointer to the environment block - null indicates we will use service process one.
                    null,    // Current Working Directory  
                    ref startInfo,
                    out processInfo);
                if (bResult)
                {
                    // Gives the new process up to 2000 ms to finish starting; the wait result is
                    // not checked, so a slow start still returns true.
                    WaitForInputIdle(processInfo.hProcess, 2000);
                }
                else
                {
                    myEventLog.WriteEntry("Dorvodor USB-Link 2 update service : Creating Process failed for Application " + USBLink2DrvUpdSvc.UserAgentApp, EventLogEntryType.Error);
                }
                // Only the user token is closed here, and it is closed whether or not the process
                // was created.
                CloseHandle(hUserToken);
            }
            // Also false when WTSQueryUserToken fails, and in that case nothing is written to the
            // event log.
            return bResult;
        }
    }
}
