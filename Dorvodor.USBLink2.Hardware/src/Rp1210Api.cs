/*
 * Declares P/Invoke entry points into the driver DLL named by CIL7_RP1210_DLL. The class holds no
 * state, so callers keep the client ID that RP1210_ClientConnect returns and pass it to each later
 * per-client call.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// Access methods implemented in the RP1210 library
	/// using P/Invoke
	/// </summary>
	static class Rp1210Api
	{
		/// <summary>
		/// Calls into the RP1210 driver DLL named here. The short return values are RP1210 error
		/// codes, which RP1210_GetErrorMsg turns into text.
		/// </summary>
		public const string CIL7_RP1210_DLL = "CIL7R32.DLL";

		/// <summary>
		/// Per the RP1210 standard, a result below 128 is the new client ID and 128 or above is an
		/// error code. The window handle travels as a 32-bit uint.
		/// </summary>
		[DllImport(Rp1210Api.CIL7_RP1210_DLL, EntryPoint = "RP1210_ClientConnect")]
		public static extern short RP1210_ClientConnect(uint hwndClient, short nDeviceID, string strProtocol, int lTxBufferSize, int lRxBufferSize, short nIsAppPacketizingIncomingMsgs);

		[DllImport(Rp1210Api.CIL7_RP1210_DLL, EntryPoint = "RP1210_ClientDisconnect")]
		public static extern short RP1210_ClientDisconnect(short nClientID);

		/// <summary>
		/// The buffer is marshalled In only, so nothing the driver writes is copied back, and
		/// nMessageSize gives the number of bytes to send.
		/// </summary>
		[DllImport(Rp1210Api.CIL7_RP1210_DLL, EntryPoint = "RP1210_SendMessage")]
		public static extern short RP1210_SendMessage(short nClientID, [In, MarshalAs(UnmanagedType.LPArray)] byte[] fpchClientMessage, short nMessageSize, short nNotifyStatusOnTx, short nBlockOnSend);

		/// <summary>
		/// The buffer is In and Out, so the bytes the driver fills are copied back into the array.
		/// A negative result is an error code rather than a length.
		/// </summary>
		[DllImport(Rp1210Api.CIL7_RP1210_DLL, EntryPoint = "RP1210_ReadMessage")]
		public static extern short RP1210_ReadMessage(short nClientID, [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] fpchAPIMessage, short nBufferSize, short nBlockOnRead);

		/// <summary>
		/// nCommandNumber takes ControlCommand values, e.g. 17 for CMD_CLEAR_ALL.
		/// </summary>
		[DllImport(Rp1210Api.CIL7_RP1210_DLL, EntryPoint = "RP1210_SendCommand")]
		public static extern short RP1210_SendCommand(short nCommandNumber, short nClientID, [In, MarshalAs(UnmanagedType.LPArray)] byte[] fpchClientCommand, short nMessageSize);

		/// <summary>
		/// The driver writes the text into fpchDescription, whose capacity must be set before the
		/// call.
		/// </summary>
		[DllImport(Rp1210Api.CIL7_RP1210_DLL, EntryPoint = "RP1210_GetErrorMsg")]
		public static extern short RP1210_GetErrorMsg(short ErrorCode, StringBuilder fpchDescription);

		[DllImport(Rp1210Api.CIL7_RP1210_DLL, EntryPoint = "RP1210_GetHardwareStatus")]
		public static extern short RP1210_GetHardwareStatus(short nClientID, [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] fpchClientInfo, short nInfoSize, short nBlockOnRequest);

		/// <summary>
		/// All four StringBuilders are written by the driver, so each needs its capacity set first.
		/// </summary>
		[DllImport(Rp1210Api.CIL7_RP1210_DLL, EntryPoint = "RP1210_ReadVersion")]
		public static extern short RP1210_ReadVersion(StringBuilder strDLLMajor, StringBuilder strDLLMinor, StringBuilder strAPIMajor, StringBuilder strAPIMinor);

		/// <summary>
		/// Unlike RP1210_ReadVersion, this call needs a connected client ID.
		/// </summary>
		[DllImport(Rp1210Api.CIL7_RP1210_DLL, EntryPoint = "RP1210_ReadDetailedVersion")]
		public static extern short RP1210_ReadDetailedVersion(short nClientID, StringBuilder strAPIVersion, StringBuilder strDLLVersion, StringBuilder strFWVersion);
	}
}
