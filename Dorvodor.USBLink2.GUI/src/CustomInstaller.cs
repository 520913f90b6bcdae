/*
 * Installer class that installer tooling finds through RunInstaller(true); its Install and
 * Uninstall overrides only call the base class. Its private helpers signal the shared close event
 * when processes with a given name are running, pick the lowest free numbered registry subkey
 * name, give the built-in Users group full control of the common application-data folder, and
 * write event-log entries with the product name as source.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using System.Configuration.Install;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Dorvodor.USBLink2.GUI {
	[RunInstaller(true)]
	public class CustomInstaller : Installer {
		private const string VendorName = @"DORVODOR Technologies, Inc.";
		private const string ProductName = @"USB-Link 2 Drivers";

		public CustomInstaller() {
		}

		/// <summary>
		/// Ends no process itself: when at least one process with that name is found, it sets the
		/// named close event, and instances subscribed to ApplicationEvents.Close react on their
		/// own.
		/// </summary>
		private void KillProcess() {
			if (Process.GetProcessesByName("WVL2 Explorer").Length != 0) {
				ApplicationEvents.SetCloseEvent();
			}
		}

		/// <summary>
		/// Calls to this method are removed from builds compiled without the DEBUG symbol.
		/// </summary>
		[Conditional("DEBUG")]
		private void LaunchDebugger() {
			Debugger.Launch();
		}

		public override void Install(System.Collections.IDictionary stateSaver) {
			base.Install(stateSaver);
		}

		public override void Uninstall(System.Collections.IDictionary savedState) {
			base.Uninstall(savedState);
		}

		private void AddPassThruSupport0404Key(TargetPlatform targetPlatform) {
		}

		private void AddPassThruSupportKey(TargetPlatform targetPlatform) {
		}

		private UIntPtr FindDeviceKey(UIntPtr key, TargetPlatform targetPlatform) {
			return UIntPtr.Zero;
		}

		private string FindDeviceKeyName(UIntPtr key, TargetPlatform targetPlatform) {
			return null;
		}

		private UIntPtr FindVendorKey(UIntPtr key, TargetPlatform targetPlatform) {
			return UIntPtr.Zero;
		}

        /// <summary>
        /// Returns startText followed by the lowest positive number that no matching subkey uses.
        /// </summary>
        private string GetNextKeyName(string startText, UIntPtr key)
        {
            int number;
            int index;
            List<int> numbers;

            number = 1;
            numbers = new List<int>();

            // The prefix match ignores case, and only names whose remaining suffix parses as an
            // int are counted.
            foreach (string subKey in RegistryWOW6432.GetSubKeyNames(key))
            {
                if (subKey.StartsWith(startText, StringComparison.OrdinalIgnoreCase))
                {
                    if (int.TryParse(subKey.Substring(startText.Length, subKey.Length - startText.Length), out index))
                    {
                        numbers.Add(index);
                    }
                }
            }

            numbers.Sort();

            foreach (int subKeyNumber in numbers)
            {
                // Example: suffixes 4, 1, 2 sort to 1, 2, 4; number matches 1 and 2, then 3
                // differs from 4, so the result is startText plus 3. With no matches the result
                // ends in 1.
                if (number != subKeyNumber) // key number is missing
                {
                    break;
                }

                number++;
            }
            return startText + number.ToString();
        }

		private void ModifyCommonDataFolderPermissions() {
			string commonFolder;
			DirectoryInfo directory;

			commonFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			commonFolder = Path.Combine(commonFolder, @"Dorvodor\USB-Link2");

			// A missing folder is left missing and no permissions are touched.
			if (!Directory.Exists(commonFolder)) {
				return;
			}

			DirectorySecurity dirSec;
			SecurityIdentifier usersIdentity;
			FileSystemAccessRule accessRuleDeny;
			FileSystemAccessRule accessRuleAllow;
			FileSystemAccessRule accessRuleAllowInherit;
			
			dirSec = Directory.GetAccessControl(commonFolder, AccessControlSections.Access);
			usersIdentity = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
			accessRuleDeny = new FileSystemAccessRule(usersIdentity, FileSystemRights.FullControl, AccessControlType.Deny);


			// Removes a matching Deny entry for Users if one exists, because an explicit deny
			// would take precedence over the allow added next.
			dirSec.RemoveAccessRule(accessRuleDeny);


			accessRuleAllow = new FileSystemAccessRule(usersIdentity, FileSystemRights.FullControl, AccessControlType.Allow);
			dirSec.AddAccessRule(accessRuleAllow);

			// InheritOnly with both inheritance flags makes this rule apply only to subfolders and
			// files under the folder; the previous rule covers the folder itself.
			accessRuleAllowInherit = new FileSystemAccessRule(usersIdentity, FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly, AccessControlType.Allow);
			dirSec.AddAccessRule(accessRuleAllowInherit);

			// The changes above exist only on the in-memory security object until this call writes
			// them.
			Directory.SetAccessControl(commonFolder, dirSec);
		}

		private void RemovePassThruSupport0404Key(TargetPlatform targetPlatform) {
		}

		private void RemovePassThruSupportKey(TargetPlatform targetPlatform) {
		}

		private void WriteInstallPath(string path, TargetPlatform targetPlatform) {
		}

		private void WriteToEventLog(string message, EventLogEntryType type) {
			EventLog log = null;

			try {
				log = new EventLog();
				log.Source = ProductName;
				log.WriteEntry(message, type);
			} catch (Exception) {
				// The bare throw rethrows with the original stack trace, and the finally block
				// still disposes the log.
				throw;
			} finally {
				if (log != null) {
					log.Dispose();
				}
			}
		}
	}
}
