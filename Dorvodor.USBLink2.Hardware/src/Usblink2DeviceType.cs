/*
 * Device kinds numbered 0 to 6 in order, plus EDL3_USB_Only set apart at 32.
 */
namespace Dorvodor.USBLink2.Hardware
{
    public enum Usblink2DeviceType : int
    {
        USB_None,
        USB_WiFi,
        USB_Bluetooth,
        PcMux,
        DiagBooster,
        INLINE7_AT_PCMUX,
        USBLINK2,
        EDL3_USB_Only = 32,
    }
}
