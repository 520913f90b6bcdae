using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dorvodor.USBLink2.GUI;
using Dorvodor.USBLink2.Hardware;

namespace Dorvodor.Tests
{
	/// <summary>
	/// Runs the Explorer's TrayService as Main does (RunApplication on its own UI thread) and reaches
	/// into it on that thread.
	/// </summary>
	public sealed class ExplorerRun : IDisposable
	{
		// Under Mono a message loop ended by Application.Exit can't be followed by one on another
		// thread, so every run in this process takes its turn on one UI thread.
		private static readonly BlockingCollection<Action> uiThreadWork = new BlockingCollection<Action>();
		private readonly ManualResetEvent finished = new ManualResetEvent(false);
		private TrayService tray;
		private Control invoker;

		static ExplorerRun()
		{
			Thread thread = new Thread(() => { foreach (Action work in uiThreadWork.GetConsumingEnumerable()) work(); });
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
		}

		public ExplorerRun(bool hidden = false)
		{
			using (ManualResetEvent ready = new ManualResetEvent(false))
			{
				uiThreadWork.Add(() =>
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
				WaitHandle.WaitAny(new WaitHandle[] { ready, finished });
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
			if (!finished.WaitOne(10000)) throw new TimeoutException("Explorer did not exit");
		}
	}
}
