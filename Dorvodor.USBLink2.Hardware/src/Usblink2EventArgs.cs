/*
 * Wraps the adapter entry passed with the manager's Added, Removed and Changed events and with the
 * UDP listener's timeout event.
 */
using System;

namespace Dorvodor.USBLink2.Hardware
{
	public class Usblink2EventArgs : EventArgs
	{
		private USBLink2Info usblink2Info;

		public Usblink2EventArgs(USBLink2Info usblink2Info)
		{
			this.usblink2Info = usblink2Info;
		}

		public USBLink2Info USBLink2Info
		{
			get { return usblink2Info; }
		}
	}
}
