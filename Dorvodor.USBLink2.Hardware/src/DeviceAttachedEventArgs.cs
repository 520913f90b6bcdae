/*
 * Holds a device that is set once by the constructor and never checked for null, along with a
 * status that starts at its enum default until it is set.
 */
using System;

namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// Event data for USB attach, detach and settings-change notifications.
	/// </summary>
	public class DeviceAttachedEventArgs : EventArgs
	{
		#region Private Fields

		private UsbDevice device;
		private DeviceAttachedStatus deviceAttachedStatus;

		#endregion Private Fields

		#region Public Constructors

		public DeviceAttachedEventArgs(UsbDevice device)
		{
			this.device = device;
		}

		#endregion Public Constructors

		#region Public Properties

		public UsbDevice Wvl
		{
			get { return device; }
		}

		/// <summary>
		/// Writable, so the status can be recorded after the args are built.
		/// </summary>
		public DeviceAttachedStatus DeviceAttachedStatus
		{
			get { return deviceAttachedStatus; }
			set { deviceAttachedStatus = value; }
		}

		#endregion Public Properties
	}
}
