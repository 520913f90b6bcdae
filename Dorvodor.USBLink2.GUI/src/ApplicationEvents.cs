/*
 * Bridges two named, cross-process auto-reset events to in-process static events. Any process that
 * calls SetCloseEvent or SetShowEvent signals the kernel event, and a thread-pool wait registered
 * on that event then runs the subscribed handlers on a pool thread, not on the caller's thread.
 * The static constructor creates or opens both events with a rule that allows the world SID full
 * control, so processes under other accounts can open and signal them. Adding a handler when no
 * wait is registered starts a wait, and removing the last handler unregisters it.
 */
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace Dorvodor.USBLink2.GUI {
	internal class ApplicationEvents {
		private static WaitOrTimerCallback closeCallback;
		private static WaitOrTimerCallback showCallback;

		/// <summary>
		/// Null means no thread-pool wait is active; the accessors test it so that at most one wait
		/// exists per event.
		/// </summary>
		private static RegisteredWaitHandle closeRegistered;
		private static RegisteredWaitHandle showRegistered;

		private static EventWaitHandle showEvent;
		private static EventWaitHandle closeEvent;

		private static List<ApplicationEventHandler> closeHandlers;
		private static List<ApplicationEventHandler> showHandlers;

		static ApplicationEvents() {
			bool createdNew;
			SecurityIdentifier identifier;
			EventWaitHandleSecurity security;
			EventWaitHandleAccessRule rule;

			closeCallback = new WaitOrTimerCallback(CloseCallback);
			showCallback = new WaitOrTimerCallback(ShowCallback);

			identifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
			security = new EventWaitHandleSecurity();
			rule = new EventWaitHandleAccessRule(identifier, EventWaitHandleRights.FullControl, AccessControlType.Allow);

			security.AddAccessRule(rule);
			// createdNew is ignored: if another process already made an event with this name, the
			// existing one is opened and shared. AutoReset releases one wait per Set and then
			// clears itself.
			closeEvent = new EventWaitHandle(false, EventResetMode.AutoReset, "INLINE7 EXPLORER CLOSE", out createdNew, security);
			showEvent = new EventWaitHandle(false, EventResetMode.AutoReset, "INLINE7 EXPLORER SHOW", out createdNew, security);
		}

		public static event ApplicationEventHandler Close {
			add {
				if (closeHandlers == null) {
					closeHandlers = new List<ApplicationEventHandler>();
				}

				// A handler added twice is stored twice, so it runs twice per signal.
				closeHandlers.Add(value);

				if (closeRegistered == null) {
					// executeOnlyOnce is false, so the wait re-arms after each signal until it is
					// unregistered; with an infinite timeout the callback never sees timedOut
					// true.
					closeRegistered = ThreadPool.RegisterWaitForSingleObject(closeEvent, closeCallback, null, Timeout.Infinite, false);
				}
			}
			remove {
				if (closeHandlers != null) {
					// List.Remove drops only the first matching entry, and removing a handler that
					// was never added does nothing.
					closeHandlers.Remove(value);

					if (closeHandlers.Count == 0 && closeRegistered != null) {
						closeRegistered.Unregister(null);
						closeRegistered = null;
					}
				}
			}
		}

		public static event ApplicationEventHandler Show {
			add {
				if (showHandlers == null) {
					showHandlers = new List<ApplicationEventHandler>();
				}

				showHandlers.Add(value);

				if (showRegistered == null) {
					showRegistered = ThreadPool.RegisterWaitForSingleObject(showEvent, showCallback, null, Timeout.Infinite, false);
				}
			}
			remove {
				if (showHandlers != null) {
					showHandlers.Remove(value);

					if (showHandlers.Count == 0 && showRegistered != null) {
						showRegistered.Unregister(null);
						showRegistered = null;
					}
				}
			}
		}

		public static void SetCloseEvent() {
			// If no wait is registered in any process, the auto-reset event stays set until the
			// next registered wait consumes it.
			closeEvent.Set();
		}

		public static void SetShowEvent() {
			showEvent.Set();
		}

		private static void CloseCallback(object state, bool timedOut) {
			if (!timedOut) {
				OnClose();
			}
		}

		private static void ShowCallback(object state, bool timedOut) {
			if (!timedOut) {
				OnShow();
			}
		}

		private static void OnClose() {
			// ToArray takes a snapshot, so a handler that unsubscribes during the loop does not
			// modify the list being enumerated.
			foreach (ApplicationEventHandler handler in closeHandlers.ToArray()) {
				handler();
			}
		}

		private static void OnShow() {
			foreach (ApplicationEventHandler handler in showHandlers.ToArray()) {
				handler();
			}
		}
	}
}
