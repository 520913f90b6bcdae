using System;
using System.Collections.Concurrent;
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
	/// the process to use Windows Forms: Mono posts the quit of Application.Exit to that thread.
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
					Application.DoEvents();
					started.Set();
					foreach (Action run in runs.GetConsumingEnumerable()) run();
				});
				thread.SetApartmentState(ApartmentState.STA);
				thread.IsBackground = true;
				thread.Start();
				started.WaitOne();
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
			return (T)invoker.Invoke(f);
		}

		public void OnUi(Action a)
		{
			OnUi<object>(() => { a(); return null; });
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
			OnUi(() => Call(tray, "ExitApplication"));
			if (!finished.WaitOne(30000))
			{
				throw new TimeoutException("Application.Exit did not end the Explorer's message loop");
			}
		}
	}
}
