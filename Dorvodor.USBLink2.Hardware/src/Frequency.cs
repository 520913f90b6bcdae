/*
 * Radio band choices; the manager records GHz2_4 whenever the operating mode is MicroAP.
 */
namespace Dorvodor.USBLink2.Hardware
{
	public enum Frequency
	{
		Automatic = 0x10,
		GHz2_4 = 0x20,
		GHz5_0 = 0x30
	};
}
