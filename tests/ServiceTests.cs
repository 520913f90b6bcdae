using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Dorvodor.Tests
{
	public class ServiceTests
	{
		[Fact]
		public void ServiceStartedByMonoServiceLaunchesTheUserAgentAndStops()
		{
			// The service and the Windows API stand-in in a folder of their own, with a harmless user
			// agent in the Explorer's place beside it: a script that writes its process id and waits.
			string dir = Path.Combine(Path.GetTempPath(), "usblink2-service-" + Process.GetCurrentProcess().Id);
			Directory.CreateDirectory(dir);
			foreach (string file in new[] { "Dorvodor.USBLink2.exe", "Dorvodor.USBLink2.exe.config", "libwinapi.so" })
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(dir, file), true);
			string agent = Path.Combine(dir, "Dorvodor.USBLink2.GUI.exe"), lockFile = Path.Combine(dir, "service.lock");
			File.WriteAllText(agent, "#!/bin/sh\necho $$ > \"$0.pid\"\nexec sleep 60\n");
			Process.Start("chmod", "+x " + agent).WaitForExit();

			Process.Start(new ProcessStartInfo("mono-service", "-l:" + lockFile + " -d:" + dir + " Dorvodor.USBLink2.exe") { UseShellExecute = false }).WaitForExit();
			Assert.True(StandIn.WaitFor(() => File.Exists(agent + ".pid") && File.ReadAllText(agent + ".pid").EndsWith("\n"), 30));
			int pid = int.Parse(File.ReadAllText(agent + ".pid"));
			Assert.Contains("sleep", File.ReadAllText("/proc/" + pid + "/cmdline"));

			// mono-service takes SIGTERM (stop) once OnStart has returned: its handler is then set.
			string service = File.ReadAllText(lockFile).Trim();
			Assert.True(StandIn.WaitFor(() => File.ReadAllLines("/proc/" + service + "/status").Any(l => l.StartsWith("SigCgt:") && (Convert.ToUInt64(l.Substring(7).Trim(), 16) & 0x4000) != 0), 10));
			Process.Start("kill", "-TERM " + service).WaitForExit();
			Assert.True(StandIn.WaitFor(() => !File.Exists(lockFile), 20));
			Process.GetProcessById(pid).Kill();
			Directory.Delete(dir, true);
		}
	}
}
