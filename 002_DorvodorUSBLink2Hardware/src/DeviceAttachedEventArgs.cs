using System;

namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// Event data for USB attach, detach and settings-change notifications.
	/// </summary>
	public class DeviceAttachedEventArgs : EventArgs
	{
		private DeviceAttachedStatus deviceAttachedStatus;

		public DeviceAttachedStatus DeviceAttachedStatus
		{
			get { return deviceAttachedStatus; }
			set { deviceAttachedStatus = value; }
		}
	}
}
