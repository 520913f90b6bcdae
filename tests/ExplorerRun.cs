using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dorvodor.USBLink2.GUI;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: Xunit.TestFramework("Dorvodor.Tests.UiThreadFramework", "Dorvodor.Tests")]

namespace Dorvodor.Tests
{
	/// <summary>
	/// Starts the UI thread of the Explorer runs before any test, so that it is the first thread of
	/// the process to use Windows Forms: Mono posts the quit of Application.Exit, and every
	/// WindowsFormsSynchronizationContext (a BackgroundWorker's completion), to that thread.
	/// </summary>
	public class UiThreadFramework : XunitTestFramework
	{
		public UiThreadFramework(IMessageSink messageSink) : base(messageSink)
		{
			ExplorerRun.StartUiThread();
		}
	}

	/// <summary>
	/// Runs the Explorer's TrayService as Main does (RunApplication on its UI thread, one run after
	/// another) and reaches into it on that thread.
	/// </summary>
	public sealed class ExplorerRun : IDisposable
	{
		private static BlockingCollection<Action> runs;
		private readonly ManualResetEvent finished = new ManualResetEvent(false);
		private TrayService tray;
		private Control invoker;

		public ExplorerRun(bool hidden = false)
		{
			using (ManualResetEvent ready = new ManualResetEvent(false))
			{
				runs.Add(() =>
				{
					try
					{
						tray = new TrayService();
						tray.HideMainFormOnStartup = hidden;
						invoker = (Control)Field(tray, "invoker");
						ready.Set();
						tray.RunApplication();
						tray.Dispose();
					}
					finally
					{
						finished.Set();
					}
				});
				if (WaitHandle.WaitAny(new WaitHandle[] { ready, finished }, 60000) == WaitHandle.WaitTimeout)
				{
					throw new TimeoutException("The UI thread is still held by an earlier run");
				}
			}
		}

		internal static void StartUiThread()
		{
			if (runs != null) return;
			runs = new BlockingCollection<Action>();
			using (ManualResetEvent started = new ManualResetEvent(false))
			{
				Thread thread = new Thread(() =>
				{
					try
					{
						SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
						Application.DoEvents();
					}
					finally
					{
						started.Set();
					}
					foreach (Action run in runs.GetConsumingEnumerable()) run();
				});
				thread.SetApartmentState(ApartmentState.STA);
				thread.IsBackground = true;
				thread.Start();
				started.WaitOne(60000);
			}
		}

		public TrayService Tray
		{
			get { return tray; }
		}

		public FormMain MainForm
		{
			get { return (FormMain)Field(tray, "mainForm"); }
		}

		public T OnUi<T>(Func<T> f)
		{
			Thread.Sleep(50);
			IAsyncResult call = invoker.BeginInvoke(f);
			if (!call.AsyncWaitHandle.WaitOne(60000)) throw new TimeoutException("The Explorer's UI thread does not answer");
			return (T)invoker.EndInvoke(call);
		}

		public void OnUi(Action a)
		{
			OnUi<object>(() => { a(); return null; });
		}

		/// <summary>Starts an action on the UI thread without waiting, for one that opens a modal dialog.</summary>
		public void Post(Action a)
		{
			invoker.BeginInvoke(a);
		}

		/// <summary>Waits for a message box, closes it with the result given and returns its text.</summary>
		public string CloseMessageBox(DialogResult result)
		{
			Form box = null;
			if (!StandIn.WaitFor(() => (box = OnUi(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm"))) != null, 30))
			{
				throw new TimeoutException("No message box");
			}
			OnUi(() => { box.DialogResult = result; box.Close(); });
			StandIn.WaitFor(() => !OnUi(() => Application.OpenForms.Cast<Form>().Contains(box)), 10);
			return (string)Field(box, "msgbox_text");
		}

		public static object Field(object o, string name)
		{
			return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
		}

		public static object Call(object o, string name, params object[] args)
		{
			Type t = o as Type ?? o.GetType();
			return t.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Invoke(o is Type ? null : o, args);
		}

		public void Dispose()
		{
			// A message box's loop that is just ending can take the quit for itself: then Exit is
			// asked again.
			for (int i = 0; !finished.WaitOne(i == 0 ? 0 : 3000); i++)
			{
				if (i == 10) throw new TimeoutException("Application.Exit did not end the Explorer's message loop");
				OnUi(() => Call(tray, "ExitApplication"));
			}
		}
	}
}
