using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace NS_RP1210API
{
    // Defines constants used by this API
    public enum RP1210Constants
    {
        /// <summary>
        /// No window handle exists for RP1210_Client_Connect
        /// </summary>
        NullWindow = 0,  
        /// <summary>
        /// Non-Blocking mode means there will be no waiting for messages to comeback for Read messages.
        /// there should be a length of zero returned in the PSTR. The application will have to come 
        /// back a second time to determine if there are messages waiting to be read
        /// </summary>
        NonBlocking = 0,
        /// <summary>
        /// Blocking mode means that RP1210 will block (timeout argument) until a messages is present in the
        /// buffer or that the timeout specified in Read Message has expired
        /// </summary>
        Blocking = 1, 
        /// <summary>
        /// Several members share numeric values because each group is a separate argument set, so
        /// one value such as 0 means different things by context.
        /// </summary>
        Raw = 0,
        Converted = 1,
        /// <summary>
        /// Limits are byte counts for buffers passed to the adapter; read buffers smaller than
        /// these may truncate a message.
        /// </summary>
        Max_J1708_Message_Length = 508,
        Max_J1939_Message_Length = 1796,
        Max_ISO15765_Message_Length = 4108,
        /// <summary>
        /// The maximum length of message that can be returned from RP1210_Error
        /// </summary>
        MaxGetErrorMessageLength = 80 + 1,   
        /// <summary>
        /// Echo and receive flags use 0 for on and 1 for off, which is the reverse of the
        /// Blocking/NonBlocking pattern.
        /// </summary>
        EchoOn = 0,
        EchoOff = 1,
        ReceiveOn = 0,
        ReceiveOff = 1,
        /// <summary>
        /// Filter flags are distinct bits, so they can be combined with OR, e.g. PGN plus source
        /// gives 0x0005.
        /// </summary>
        FilterPGN = 0x0001,
        FilterPriority = 0x0002,
        FilterSource = 0x0004,
        FilterDestination = 0x0008,
        FilterInclusive = 0,
        FilterExclusive = 1,
        Silent_J1939_Claim = 0,
        Pass_J1939_Claim_Messages = 1,
        /// <summary>
        /// List operations start at 1, so a zero value matches none of them.
        /// </summary>
        AddList = 1,
        ViewList = 2,
        DestroyList = 3,
        RemoveEntry = 4,
        ListLength = 5,
        ChangeBaudNow = 0,
        MsgFirstChangeBaud = 1,
        /// <summary>
        /// Baud codes are indexes, not rates: BAUD_250K is 5, not 250000.
        /// </summary>
        BAUD_9600 = 0,
        BAUD_19200 = 1,
        BAUD_38400 = 2,
        BAUD_57600 = 3,
        BAUD_125K = 4,
        BAUD_250K = 5,
        BAUD_500K = 6,
        BAUD_1000K = 7,
        StandardCAN = 0,
        ExtendedCAN = 1,
        Standard_CAN_ISO15765_Extended = 2,
        Extended_CAN_ISO15765_Extended = 3,
        Standard_Mixed_CAN_ISO15765 = 4,
        ISO15765_ActualMessage = 0,
        ISO15765_Confirm = 1,
        ISO15765_FF_Indication = 2,

        /// <summary>
        /// Link types continue from 0 independently of the CAN format values above, which reuse the
        /// same numbers.
        /// </summary>
        LinkType_Generic_Can = 0,
        LinkType_GJ1939_ISO15765_2_Annex_A = 1,
        LinkType_GJ1939_ISO15765_3 = 2
    }

    /// <summary>
    /// IOCTL_Command identifier
    /// </summary>
    public enum IoctlCommand
    {
        // Defined for J1850, ISO, J1708, J1939, CAN, J1922, J1587, and common parameters

        /// <summary>
        /// a read only IOCTL_Command that returns data referenced by SConfig parameter pointed by pInput
        /// </summary>
        GetConfig = 0x0001,
        /// <summary>
        /// a set IOCTL_Command that sets the value referenced by SConfig
        /// </summary>
        SetConfig = 0x0002,
        /// <summary>
        /// an action IOCTL_Command to perform a 5 baud or other proprietary initialization message
        /// </summary>
        FiveBaudInit = 0x0004,
        /// <summary>
        /// an action IOCTL_Command to perform a fast initialization (tInit, tWUP, tWDWF) message
        /// </summary>
        FastInit = 0x0005,

        // Defined for CAN, J1922, J1939, and common parameters

        /// <summary>
        /// a read only ioctl_command that returns data regarding bus health
        /// </summary>
        GetBusStats = 0x00010000,
        /// <summary>
        /// an action IOCTL_Command to clear the error and status returned by IOCTL_GET_BUS_STATS
        /// </summary>
        ClearBusStats = 0x00010001,
        /// <summary>
        /// a read only IOCTL_Command that returns the adapter's configuration values (cable ID ...)
        /// </summary>
        GET_PROTOCOL_CONFIG = 0x00010002,
    }

    /// <summary>
    ///  A parameter that refers to a specific GetConfig value, SetConfig value
    /// </summary>
    public enum BusStatsParams
    {
        // get bus stats parameters for CAN
        /// <summary>
        /// node's transmit error count minus receive error count.  This implies that
        /// transmits for this node are failing.
        /// </summary>
        CAN_TEC = 1,
        /// <summary>
        /// node's receive error count minus transmit error count
        /// </summary>
        CAN_REC = 2,
        /// <summary>
        ///  receive overflow errors
        /// </summary>
        CAN_RX_BUF_OVF = 3,
        /// <summary>
        /// transmit timeout errors
        /// </summary>
        CAN_TX_TIMEOUT = 4,
        /// <summary>
        /// 0-60v counts of + side of the bus
        /// </summary>
        CAN_BUS_VOLTS_PLUS = 5,
        /// <summary>
        /// 0-60v counts of - side of the bus
        /// </summary>
        CAN_BUS_VOLTS_MINUS = 6,
        /// <summary>
        /// total number of all error bits combined
        /// </summary>
        CAN_TOT_ERROR = 7,
        /// <summary>
        /// stuff error count of all error bits combined
        /// </summary>
        CAN_STUFF_ERROR = 8,
        /// <summary>
        /// number of form errors
        /// </summary>
        CAN_FORM_ERROR = 9,
        /// <summary>
        /// number of bit 1 errors
        /// </summary>
        CAN_BIT_1_ERROR = 10,
        /// <summary>
        /// number of bit 0 errors
        /// </summary>
        CAN_BIT_0_ERROR = 11,
        /// <summary>
        /// number of CRC errors
        /// </summary>
        CAN_CRC_ERROR = 12,
        /// <summary>
        /// number of messages transmitted without errors
        /// </summary>
        CAN_TX_OK = 13,
        /// <summary>
        /// number of messages received without errors
        /// </summary>
        CAN_RX_OK = 14,
        /// <summary>
        /// number of warning events
        /// </summary>
        CAN_WARN_COUNT = 15,
        /// <summary>
        /// number of busoff events
        /// </summary>
        CAN_BUSOFF_COUNT = 16,
        /// <summary>
        /// state of the chip - this state will indicate how the interface sees the CAN Chip 0 => error active, 1=bus off, 2=error passive
        /// </summary>
        CAN_BUSOFF_STATE = 17,
        /// <summary>
        ///  0= normal, 1 = CAN bus wake state
        /// </summary>
        CAN_WAKE_STATE = 18,
        /// <summary>
        /// number of ACK errors
        /// </summary>
        CAN_ACK_ERROR = 19,
        CAN_TX_MSG = 20,
        CAN_RX_MSG = 21,
        HARDW_OVERRUNS = 22,
        CAN_BIT_TIMING = 23,
        CAN_BIT_TIMING_RAW = 24,
        CAN_PROP_DELAY_RAW = 25,
        LINK_STATE = 26,
        ANALOG_1 = 64,
        ANALOG_2 = 65,
        ANALOG_3 = 66,
        ANALOG_4 = 67,
		// get bus stats parameters for non-CAN parts
		BUS_LOAD = 80,
		/// <summary>
		/// Non-CAN statistics start at 80 and 96, leaving a gap after the CAN entries, so they
		/// cannot be used as a contiguous array index.
		/// </summary>
		RX_BUS_LOAD = 81,
		TX_BUS_LOAD = 82,
		CLIENT_TX_BUS_LOAD = 83,
		NETWORK_CONNECTED = 84,
		NUMBER_OF_ACTIVE_NETWORKS = 85,
		ARB_ADDRESS_LIST = 86,
		DLL_VERSION = 87,
		CHIP_STATE = 96,
		WARN_STATE = 97,
    }

    /// <summary>
    /// Values start at 0 with OTHER as the fallback for adapters not listed.
    /// </summary>
    public enum BusStatDevices
    {
        OTHER = 0,
        USBLINK = 1,
        USBLINK2 = 2,
        INLINE7 = 3,
        USBLINK3 = 4,
        CUL3 = 5,
    }

    public enum BusStatColumns
    {
        /// <summary>
        /// Column indexes for a statistics grid; the order here must match the column order in the
        /// grid.
        /// </summary>
        NAME_COL = 0,
        CURRENT_COL = 1,
        MIN_COL = 2,
        MAX_COL = 3,
        AVG_COL = 4
    }

    /// <summary>
    /// Parameter and Value are both uint, so a signed or wider statistic has to fit in 32 bits.
    /// </summary>
    public struct SConfig
    {
        /// <summary>
        /// One of those BusStatParams enumerated constants
        /// </summary>
        public uint Parameter;
        public uint Value;
    }

    /// <summary>
    /// Count is the number of SConfig entries at ListPtr; the memory behind ListPtr must stay
    /// allocated while the list is in use.
    /// </summary>
    struct SConfigList
    {
        public uint Count;
        public System.IntPtr ListPtr;
    }

    // byte array used with SendMessage
    public struct SByteArray
    {
        /// <summary>
        /// NumOfBytes is signed, so a negative count is representable and a length above
        /// Int32.MaxValue is not.
        /// </summary>
        public Int32 NumOfBytes;
        public IntPtr BytePtr;
    }

    // Defines the vehicle network protocol.
    public enum Protocols
    {
        /// <summary>
        /// None is 0 so a default-initialized value means no protocol chosen; the rest number
        /// upward from 1 in declaration order, so inserting a member shifts every later value.
        /// </summary>
        None = 0,
        J1708,
        J1939,
        J1850,
        J1850_104K,
        J1850_416K,
        CAN,
        ISO15765,
        ISO15765_J1939,
        Other
    }

    // Defines the implementation for connect to server in devices
    public enum Implementations
    {
        /// <summary>
        /// Same numbering rule as Protocols: None is 0, RP1210A is 1, and inserting a member
        /// renumbers those after it.
        /// </summary>
        None = 0,
        RP1210A,
        RP1210B,
        RP1210C,
        RP1210D,
        Unknown = -1,
    }
}
