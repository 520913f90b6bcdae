/*
 * Adapter operating modes; in MicroAP mode the manager saves the MicroAP IP as the selection's
 * address.
 */
namespace Dorvodor.USBLink2.Hardware
{
	public enum OperatingMode
	{
		AdHoc = 0,
		Infrastructure = 1,
		MicroAP = 2,
		WiFiDirect = 3,
		None = 4
	}
}
