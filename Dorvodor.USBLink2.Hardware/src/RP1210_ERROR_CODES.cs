namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// RP1210 return codes handled by this library; any others are passed through as plain numbers.
	/// </summary>
	public enum RP1210_ERROR_CODES
	{
		ERR_RP1210_OK = 0x0000,					// No error
		ERR_DLL_NOT_INITIALIZED = 0x0080,		// User needs to send RP1210_ClientConnect request
		ERR_HARDWARE_NOT_RESPONDING = 0x008E,	// User needs to power cycle PC and WVL
		ERR_CLIENT_DISCONNECTED = 0x0094,		// User needs to send RP1210_ClientConnect request
		ERR_HARDWARE_STATUS_CHANGE = 0x00A2		// Don't Really care
	}
}
