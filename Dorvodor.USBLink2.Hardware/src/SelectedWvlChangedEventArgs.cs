/*
 * Carries the previously and newly selected adapter to SelectedUSBLink2Changed subscribers. The
 * manager builds it only in the SelectedUsblink2 setter, after the INI file has been written.
 */
using System;

namespace Dorvodor.USBLink2.Hardware
{
	public class SelectedWvlChangedEventArgs : EventArgs
	{
		private USBLink2Info previousWvl;
		private USBLink2Info newWvl;

		public SelectedWvlChangedEventArgs(USBLink2Info previousWvl, USBLink2Info newWvl)
		{
			this.previousWvl = previousWvl;
			this.newWvl = newWvl;
		}

		public USBLink2Info PreviousWvl
		{
			get { return previousWvl ; }
		}

		public USBLink2Info NewWvl
		{
			get { return newWvl; }
		}
	}
}
