/*
 * Holds a USB device's client identifier and connected flag, both fixed when the device is built,
 * and lets callers signal or clear a wait handle that is shared with whoever created it.
 */
using System.Threading;

namespace Dorvodor.USBLink2.Hardware
{
    public class UsbDevice
    {
        private bool connected = false;
        EventWaitHandle usbBroadcastEvent = null;
        private short rp1210ClientID = 148;

        internal UsbDevice(short clientId, bool status, ref EventWaitHandle broadcastEvent)
        {
            rp1210ClientID = clientId;
            connected = status;
            usbBroadcastEvent = broadcastEvent;
        }

        public short RP1210ID
        {
            get { return rp1210ClientID; }
        }

        public bool ConnectedStatus
        {
            get { return connected; }
        }

        /// <summary>
        /// Write-only: true signals the shared handle and false resets it, so threads waiting on
        /// that same handle see the change.
        /// </summary>
        public bool SetSettingsBroadcastListener
        {
            set
            {
                if (value)
                {
                    usbBroadcastEvent.Set();
                }
                else
                {
                    usbBroadcastEvent.Reset();
                }
            }
        }
    }
}
