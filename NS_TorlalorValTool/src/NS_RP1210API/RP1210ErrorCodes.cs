namespace NS_RP1210API
{
    /// <summary>
    /// Return codes: 0 for success, the RP1210 driver's codes (128 and above) as the standard
    /// numbers them, and this API's own codes, which are negative so they never read as a client
    /// ID or a message length.
    /// </summary>
    public enum RP1210ErrorCodes
    {
        NO_ERRORS = 0,
        ERR_NOERRORS = 0,
        ERR_MESSAGE_NOT_SENT = 159,

        API_DLL_NOT_LOADED = -1,
        API_FUNCTIONS_NOT_INITIALIZED = -2,
        API_FUNCTION_NOT_FOUND = -3,
        API_REQUIRED_FUNCTION_NOT_FOUND = -4,
        API_VENDOR_FILE_NOT_DEFINED = -5,
        API_VENDOR_DLL_FILE_NOT_FOUND = -6,
        API_VENDOR_INI_FILE_NOT_FOUND = -7,
        API_NO_DEVICES_DEFINED = -8,
        API_NO_PROTOCOLS_DEFINED = -9,
    }

    /// <summary>
    /// Results of the Ioctl calls the statistics window makes.
    /// </summary>
    public enum ReturnValue
    {
        NOERROR = 0,
        ERR_NOT_SUPPORTED = 143,
    }

    /// <summary>
    /// The RP1210 levels a feature needs, compared with VendorAPI.RP1210.
    /// </summary>
    public static class RP_Version
    {
        public const Implementations RP1210B = Implementations.RP1210B;
    }
}
