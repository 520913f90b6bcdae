/*
 * Starts the adapter processes and the USB adapter settings file used by the hardware and
 * validation-tool tests. Test parallelization is turned off for the assembly because every test in
 * the process shares one USB settings path and the process environment. Network writes a temp
 * settings file and launches the adapter executable on it. Usb only writes the shared file named
 * by USBLINK2_USB_ADAPTER. Dispose kills any process and deletes the settings file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dorvodor.Tests
{
	/// <summary>
	/// Starts the adapter stand-ins of stubs/: a network adapter process, or the USB adapter of the
	/// RP1210 driver stand-in (plugged in while its settings file exists).
	/// </summary>
	public sealed class StandIn : IDisposable
	{
		/// <summary>
		/// FindRoot walks up from the test binaries to the first folder that contains stubs.
		/// </summary>
		public static readonly string Root = FindRoot();
		/// <summary>
		/// Including the process id gives each test run its own USB settings file.
		/// </summary>
		public static readonly string UsbSettings = Path.Combine(Path.GetTempPath(), "usblink2-usb-" + Process.GetCurrentProcess().Id + ".ini");
		private Process process;
		private readonly string settings;

		static StandIn()
		{
			// The static constructor runs before any member of StandIn is first used, so the
			// variable is set before any Usb call.
			Environment.SetEnvironmentVariable("USBLINK2_USB_ADAPTER", UsbSettings);
		}

		private StandIn(string settings)
		{
			this.settings = settings;
		}

		public string Files { get; private set; }

		public static string Settings(string serial, string name, string files, params string[] more)
		{
			// Every adapter gets these defaults. Any lines in more come after them, for example
			// "firmware=0.016050".
			List<string> lines = new List<string> { "serial=" + serial, "name=" + name, "ip=127.0.0.1", "mask=255.0.0.0",
				"gateway=127.0.0.1", "ssid=Shop", "key=secretkey", "security=2", "btname=BT" + serial,
				"mac=00:1A:2B:3C:4D:5E", "btmac=00:1A:2B:3C:4D:5F", "warranty=5/12/2024", "files=" + files };
			lines.AddRange(more);
			return string.Join("\n", lines) + "\n";
		}

		/// <summary>Starts a network adapter; it beacons until disposed.</summary>
		public static StandIn Network(string serial, params string[] more)
		{
			StandIn s = new StandIn(Path.GetTempFileName());
			// The folder name depends only on the serial, so adapters with the same serial share
			// it.
			s.Files = Path.Combine(Path.GetTempPath(), "usblink2-files-" + serial);
			File.WriteAllText(s.settings, Settings(serial, "Net " + serial, s.Files, more));
			s.process = Process.Start(new ProcessStartInfo(Path.Combine(Root, "stubs", "build", "usblink2-adapter"), s.settings)
			{ UseShellExecute = false, RedirectStandardError = true });
			// The pause gives the process time to start. It does not check that the process is
			// ready.
			Thread.Sleep(300);
			return s;
		}

		/// <summary>Plugs in the USB adapter; disposing unplugs it.</summary>
		public static StandIn Usb(string serial, params string[] more)
		{
			StandIn s = new StandIn(UsbSettings);
			s.Files = Path.Combine(Path.GetTempPath(), "usblink2-files-" + serial);
			File.WriteAllText(UsbSettings, Settings(serial, "Usb " + serial, s.Files, more));
			return s;
		}

		public static bool WaitFor(Func<bool> condition, int seconds)
		{
			// The condition is checked every 100 ms and once more after the deadline. A value of 0
			// seconds gives a single check.
			for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(100))
			{
				if (condition()) return true;
			}
			return condition();
		}

		public void Dispose()
		{
			if (process != null)
			{
				if (!process.HasExited) process.Kill();
				process.WaitForExit();
				process = null;
			}
			// For a Usb instance this deletes the shared settings file, which unplugs the adapter.
			File.Delete(settings);
		}

		private static string FindRoot()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
			return dir;
		}
	}
}
