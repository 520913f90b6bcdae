using System.Threading;

namespace Dorvodor.USBLink2.Hardware
{
    public class UsbDevice
    {
        private bool connected = false;
        EventWaitHandle usbbroadcastevent = null;
        private short rp1210ClientID = 148;

        internal UsbDevice(short clientid, bool status, ref EventWaitHandle broadcast_event)
        {
            rp1210ClientID = clientid;
            connected = status;
            usbbroadcastevent = broadcast_event;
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
        /// Setting true signals the shared broadcast event and setting false resets it. The handle
        /// passed to the constructor must not be null.
        /// </summary>
        public bool SetSettingsBroadcastListener
        {
            set
            {
                if (value)
                {
                    usbbroadcastevent.Set();
                }
                else
                {
                    usbbroadcastevent.Reset();
                }
            }
        }
    }
}
