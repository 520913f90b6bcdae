/*
 * Declares the 64-bit native entry points of an RP1210 adapter driver, NULN2R64.DLL, so they can
 * be called through P/Invoke. A client connects first and gets a short client ID. It then passes
 * that ID to the send, read, command, status and disconnect calls. Each call returns a short
 * result.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Dorvodor.USBLink2.Hardware
{
	internal static class Rp1210Api64Bit
	{
		/// <summary>
		/// hwndClient is passed as a uint here, and strProtocol is marshaled as an ANSI string
		/// because DllImport uses the Ansi charset by default.
		/// </summary>
		[DllImport("NULN2R64.DLL")]
		public static extern short RP1210_ClientConnect(uint hwndClient, short nDeviceID, string strProtocol, int lTxBufferSize, int lRxBufferSize, short nIsAppPacketizingIncomingMsgs);

		[DllImport("NULN2R64.DLL")]
		public static extern short RP1210_ClientDisconnect(short nClientID);

		[DllImport("NULN2R64.DLL")]
		public static extern short RP1210_SendMessage(short nClientID, [MarshalAs(UnmanagedType.LPArray), In] byte[] fpchClientMessage, short nMessageSize, short nNotifyStatusOnTx, short nBlockOnSend);

		/// <summary>
		/// fpchAPIMessage is marshaled In and Out so the driver's bytes are copied back into the
		/// array, and nBufferSize should not exceed its length.
		/// </summary>
		[DllImport("NULN2R64.DLL")]
		public static extern short RP1210_ReadMessage(short nClientID, [MarshalAs(UnmanagedType.LPArray), In, Out] byte[] fpchAPIMessage, short nBufferSize, short nBlockOnRead);

		[DllImport("NULN2R64.DLL")]
		public static extern short RP1210_SendCommand(short nCommandNumber, short nClientID, [MarshalAs(UnmanagedType.LPArray), In] byte[] fpchClientCommand, short nMessageSize);

		/// <summary>
		/// The driver writes the text into fpchDescription in place, so the caller must size the
		/// StringBuilder's capacity before the call.
		/// </summary>
		[DllImport("NULN2R64.DLL")]
		public static extern short RP1210_GetErrorMsg(short ErrorCode, StringBuilder fpchDescription);

		[DllImport("NULN2R64.DLL")]
		public static extern short RP1210_GetHardwareStatus(short nClientID, [MarshalAs(UnmanagedType.LPArray), In, Out] byte[] fpchClientInfo, short nInfoSize, short nBlockOnRequest);

		[DllImport("NULN2R64.DLL")]
		public static extern short RP1210_ReadVersion(StringBuilder strDLLMajor, StringBuilder strDLLMinor, StringBuilder strAPIMajor, StringBuilder strAPIMinor);

		[DllImport("NULN2R64.DLL")]
		public static extern short RP1210_ReadDetailedVersion(short nClientID, StringBuilder strAPIVersion, StringBuilder strDLLVersion, StringBuilder strFWVersion);
	}
}
