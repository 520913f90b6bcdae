/*
 * Runs the validation tool's MainForm in the test process. xUnit builds a new instance for each
 * test. Its field initializer plugs in the VT100 USB adapter, and its constructor copies the
 * Windows folder, puts drivers32.ini beside the startup path and points four environment variables
 * at temp folders. Dispose unplugs the adapter, restores the variables and deletes the temp root.
 * The helpers drive the WinForms message loop on the test thread. Modal dialogs are handled by
 * arming OnDialog before the click that opens them.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NS_RP1210API;
using NS_TorlalorValTool;
using Xunit;

namespace Dorvodor.Tests
{
	/// <summary>
	/// The validation tool as its start command runs it: a copy of the stand-in Windows folder
	/// (windir / SystemRoot), the USB adapter plugged in, a Desktop and an AppConfig.ini of its own.
	/// </summary>
	public class ValToolTests : IDisposable
	{
		private static readonly string[] Variables = { "windir", "SystemRoot", "XDG_DATA_HOME", "XDG_DESKTOP_DIR" };
		/// <summary>
		/// The values are captured before the constructor changes them and are index-aligned with
		/// Variables.
		/// </summary>
		private readonly string[] saved = Variables.Select(Environment.GetEnvironmentVariable).ToArray();
		private readonly string root = Path.Combine(Path.GetTempPath(), "valtool-" + Guid.NewGuid().ToString("N"));
		private readonly string desktop;
		/// <summary>
		/// Field initializers run before the constructor body, so the adapter is already plugged in
		/// when any form opens.
		/// </summary>
		private readonly StandIn usb = StandIn.Usb("VT100");

		public ValToolTests()
		{
			string windows = Path.Combine(root, "Windows");
			Directory.CreateDirectory(Path.Combine(windows, "System32"));
			foreach (string file in Directory.GetFiles(Path.Combine(StandIn.Root, "stubs", "windows"), "*", SearchOption.AllDirectories))
			{
				// Removing the source folder and its separator keeps each file's path relative
				// inside the copied Windows folder.
				File.Copy(file, Path.Combine(windows, file.Substring(Path.Combine(StandIn.Root, "stubs", "windows").Length + 1)));
			}
			// Under dotnet test the program started is the test host: drivers32.ini goes beside it.
			string drivers = Path.Combine(Application.StartupPath, "drivers32.ini");
			// The overwrite restores the file that DriversIniWithoutADeviceLeavesTheTestOff
			// replaces.
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "drivers32.ini"), drivers, true);
			desktop = Path.Combine(root, "Desktop");
			Directory.CreateDirectory(desktop);
			// These are index-aligned with Variables: windir and SystemRoot both point to the
			// copied Windows folder.
			string[] values = { windows, windows, Path.Combine(root, "data"), desktop };
			for (int i = 0; i < Variables.Length; i++) Environment.SetEnvironmentVariable(Variables[i], values[i]);
		}

		public void Dispose()
		{
			usb.Dispose();
			for (int i = 0; i < Variables.Length; i++) Environment.SetEnvironmentVariable(Variables[i], saved[i]);
			Directory.Delete(root, true);
		}

		[Fact]
		public void ListsFillFromTheIniFilesAndTheLastChoiceIsRestored()
		{
			// The second form is a new instance, so its selections can only come from what the
			// first form saved.
			WithForm(form =>
			{
				Assert.Equal(new[] { "Torlalor Inline 7 - CIL7R32" }, Items(form, "m_lbDrivers"));
				Assert.Equal(new[] { "1 - Inline 7 USB", "2 - Inline 7 Wireless" }, Items(form, "lbDevices"));
				Assert.Equal(new[] { "J1939:Channel=1;Baud=Auto", "J1708" }, Items(form, "lbProtocols"));
				Assert.Equal("J1939:Channel=1;Baud=Auto", Find<ComboBox>(form, "lbProtocols").SelectedItem);
				Find<ComboBox>(form, "lbDevices").SelectedIndex = 1;
				Find<ComboBox>(form, "lbProtocols").SelectedItem = "J1708";
				Click(form, "btnTest");
				Assert.Equal("Connected", Find<Label>(form, "lblConnectionStatus").Text);
				Click(form, "btnTest");
			});
			WithForm(form =>
			{
				Assert.Equal("2 - Inline 7 Wireless", Find<ComboBox>(form, "lbDevices").SelectedItem.ToString());
				Assert.Equal("J1708", Find<ComboBox>(form, "lbProtocols").SelectedItem);
			});
		}

		[Fact]
		public void DriversIniWithoutADeviceLeavesTheTestOff()
		{
			File.WriteAllText(Path.Combine(Application.StartupPath, "drivers32.ini"), "[Other]\r\nDriver=other\r\n");
			// This is armed before the form is shown, because the message box appears while the
			// form loads. Since T is Form, typeName picks the box out by class name.
			OnDialog<Form>(box => box.Close(), "MessageBoxForm");
			WithForm(form => Assert.False(Find<Button>(form, "btnTest").Enabled));
		}

		[Fact]
		public void StartTestConnectsAndLogsTheBus()
		{
			WithForm(form =>
			{
				Click(form, "btnTest");
				Assert.Equal("Connected", Find<Label>(form, "lblConnectionStatus").Text);
				Assert.Equal("493013", Find<Label>(form, "lblCableID").Text);
				Assert.Equal("0.016040", Find<Label>(form, "lblFirmwareVersion").Text);
				Assert.Equal("baud: 250 kbps", Find<Label>(form, "lblBaud").Text);
				// Bus log lines arrive asynchronously, so the loop is pumped until one appears.
				Assert.True(Pump(() => Items(form, "lbLogWindow").Any(l => l.Contains(" Rx    18FEEE00 -  8    7D FF")), 5));
				Assert.Contains(" 11 - Braking System Controller", Items(form, "lbSnifferWindow"));
				Click(form, "btnTest");
				Assert.Equal("Not Connected", Find<Label>(form, "lblConnectionStatus").Text);
			});
		}

		[Fact]
		public void VehicleInformationIsReadOverJ1939AndJ1708()
		{
			WithForm(form =>
			{
				Click(form, "btnTest");
				Assert.True(Pump(() => Items(form, "lbVehInfo").Any(l => l.EndsWith("1XKAD49X5NJ456789")), 5));
				string info = string.Join("|", Items(form, "lbVehInfo"));
				foreach (string value in new[] { "Kenworth USA", "ENGCO", "EX15", "79654321", "04.02.11" }) Assert.Contains(value, info);
				Click(form, "btnTest");
				Find<ComboBox>(form, "lbProtocols").SelectedItem = "J1708";
				Click(form, "btnTest");
				Assert.True(Pump(() => Items(form, "lbVehInfo").Any(l => l.EndsWith("1XKAD49X5NJ456789")), 5));
				string[] shown = null;
				// The dialog is modal, so this is armed before the click and runs from inside its
				// loop.
				OnDialog<ComponentInfoDlg>(dlg =>
				{
					shown = Find<ListView>(dlg, "lvComponents").Items.Cast<ListViewItem>()
						.SelectMany(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(s => s.Text)).ToArray();
					dlg.Close();
				});
				Click(form, "btnComponentInfo");
				// Each row skips its first subitem, and the rows are flattened in order. Row one
				// gives both component names, row two both makers and row three both models.
				Assert.Equal(new[] { "Engine #1", "Braking System - Power Unit", "ENGCO", "BRKCO", "EX15", "ABS6" }, shown);
				Assert.Contains(Items(form, "lbVehInfo"), l => l.EndsWith("\tENGCO"));
			});
		}

		[Fact]
		public void RecordingIsSavedUnderTheChosenName()
		{
			string chosen = Path.Combine(desktop, "bench.trc"), generated = null;
			WithForm(form =>
			{
				Click(form, "btnTest");
				Click(form, "btnRecord");
				// This pumps for two seconds so that traffic builds up before the recording stops.
				Pump(() => false, 2);
				OnDialog<SaveLogDlg>(dlg =>
				{
					generated = dlg.LogFile;
					Find<TextBox>(dlg, "txtLogFile").Text = chosen;
					Find<Button>(dlg, "btnSave").PerformClick();
				});
				Click(form, "btnStop");
			});
			Assert.Equal(desktop, Path.GetDirectoryName(generated));
			// When another name is chosen, the generated file is never written.
			Assert.False(File.Exists(generated));
			string[] lines = File.ReadAllLines(chosen);
			Assert.Equal(";$FILEVERSION=1.3", lines[0]);
			Assert.Contains(lines, l => l.EndsWith("J1939     250 kbps"));
			Assert.True(lines.Count(l => l.Contains(" Rx    0CF00400 -  8    F0 7D ")) >= 1);
			// Without a Desktop to write to, Record reports it and does not start.
			Directory.Delete(desktop, true);
			WithForm(form =>
			{
				Click(form, "btnTest");
				OnDialog<Form>(box => box.Close(), "MessageBoxForm");
				Click(form, "btnRecord");
				// The Record button is still visible, which shows that recording did not start.
				Assert.True(Find<Button>(form, "btnRecord").Visible);
			});
			Directory.CreateDirectory(desktop);
		}

		[Fact]
		public void BusStatisticsCountTheTrafficSentAndClear()
		{
			string sent = null, cleared = null;
			WithForm(form =>
			{
				Click(form, "btnTest");
				OnDialog<CanBusStats>(dlg =>
				{
					DataGridView grid = Find<DataGridView>(dlg, "dgvBusStats");
					Func<string> transmitted = () => grid.Rows.Cast<DataGridViewRow>()
						.First(r => (string)r.Cells[0].Value == "Count Valid CAN Frames Transmitted:").Cells[1].Value as string;
					// Clearing first makes the count start from zero before the five sends.
					Find<Button>(dlg, "btnClearBusStats").PerformClick();
					byte[] frame = { 0x00, 0xEF, 0x00, 0x06, 0xF9, 0x00, 1, 2, 3, 4, 5, 6, 7, 8 };
					for (int i = 0; i < 5; i++) form.Vendor.RP1210_SendMessage(form.ClientID, frame, (short)frame.Length, 0, 1);
					// The statistics update asynchronously, so the grid text is polled until it
					// reads "5".
					Pump(() => transmitted() == "5", 5);
					sent = transmitted();
					Find<Button>(dlg, "btnClearBusStats").PerformClick();
					Pump(() => transmitted() == "0", 5);
					cleared = transmitted();
					dlg.Close();
				});
				Click(form, "btnCanBusStats");
			});
			Assert.Equal("5", sent);
			Assert.Equal("0", cleared);
		}

		[Fact]
		public void ChangedDebugSettingIsSavedAndReadBack()
		{
			WithForm(form =>
			{
				OnDialog<SettingsDlg>(dlg =>
				{
					Find<NumericUpDown>(dlg, "nudDebugLevel").Value = 3;
					Find<ComboBox>(dlg, "cbDebugMode").SelectedIndex = 0;
					Find<Button>(dlg, "btnSave").PerformClick();
				});
				Click(form, "btnSettings");
			});
			// A new VendorAPI reads the saved settings, which proves they were stored and not only
			// held in the dialog.
			VendorAPI vendor = new VendorAPI("cil7r32");
			Assert.Equal(3, vendor.DebugLevel);
			Assert.Equal(0, vendor.DebugMode);
		}

		private static void WithForm(Action<MainForm> act)
		{
			MainForm form = new MainForm();
			try
			{
				form.Show();
				// DoEvents lets the messages queued by Show, such as Load handlers, run before the
				// test acts.
				Application.DoEvents();
				act(form);
			}
			finally
			{
				// Closing in finally releases the form even when an assertion throws.
				form.Close();
				form.Dispose();
			}
		}

		private static T Find<T>(Control parent, string name) where T : Control
		{
			// The search covers all descendants. If no control matches, indexing the empty result
			// throws.
			return (T)parent.Controls.Find(name, true)[0];
		}

		private static string[] Items(Control form, string name)
		{
			Application.DoEvents();
			Control list = Find<Control>(form, name);
			// ComboBox and ListBox item collections are different types, and both are used through
			// IList.
			return (list is ComboBox ? (System.Collections.IList)((ComboBox)list).Items : ((ListBox)list).Items).Cast<object>().Select(o => o.ToString()).ToArray();
		}

		private static void Click(Control form, string name)
		{
			Find<Button>(form, name).PerformClick();
			Application.DoEvents();
		}

		/// <summary>Runs the message loop until the condition holds or the time is up.</summary>
		internal static bool Pump(Func<bool> condition, int seconds)
		{
			// Each pass pumps messages, then checks the condition, and waits 20 ms between passes.
			for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(20))
			{
				Application.DoEvents();
				if (condition()) return true;
			}
			return condition();
		}

		/// <summary>Acts on the dialog of type T once it is shown (from within its modal loop).</summary>
		private static void OnDialog<T>(Action<T> act, string typeName = null) where T : Form
		{
			// A Forms timer ticks only while messages are pumped, and a modal dialog's loop does
			// that.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				T dlg = Application.OpenForms.OfType<T>().FirstOrDefault(f => typeName == null || f.GetType().Name == typeName);
				if (dlg == null) return;
				// Stopping and disposing the timer before act makes the action run only once, on
				// the first matching form.
				timer.Stop();
				timer.Dispose();
				act(dlg);
			};
			timer.Start();
		}
	}
}
