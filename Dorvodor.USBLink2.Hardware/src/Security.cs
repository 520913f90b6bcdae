/*
 * Wireless security choices, numbered from zero: none, WEP or WPA.
 */
namespace Dorvodor.USBLink2.Hardware
{
    public enum Security
    {
        Disabled = 0,
        Wep,
        Wpa,
    }
}
