using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dorvodor.USBLink2.GUI;

namespace Dorvodor.Tests
{
	/// <summary>
	/// Runs the Explorer's TrayService as Main does (RunApplication on a UI thread of its own) and
	/// reaches into it on that thread.
	/// </summary>
	public sealed class ExplorerRun : IDisposable
	{
		private readonly ManualResetEvent finished = new ManualResetEvent(false);
		private TrayService tray;
		private Control invoker;

		public ExplorerRun(bool hidden = false)
		{
			using (ManualResetEvent ready = new ManualResetEvent(false))
			{
				Thread thread = new Thread(() =>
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
				thread.SetApartmentState(ApartmentState.STA);
				thread.IsBackground = true;
				thread.Start();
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
			// Under Mono, once another thread has used Windows Forms, Application.Exit no longer ends
			// this thread's loop (it does in the Explorer's own process): then the service is
			// disposed here and the idle loop is left behind.
			if (!finished.WaitOne(3000))
			{
				OnUi(() => tray.Dispose());
			}
		}
	}
}
