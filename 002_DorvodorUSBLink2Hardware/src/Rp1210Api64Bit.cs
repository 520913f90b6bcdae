namespace Dorvodor.USBLink2.Hardware
{
	/// <summary>
	/// Native entry points of the RP1210 vehicle-communication API, bound to the 64-bit adapter
	/// driver; the DLL must be present on the load path at first call.
	/// </summary>
	internal static class Rp1210Api64Bit
	{
		/// <summary>
		/// Parameter types must match the native signature exactly, since marshalling uses these
		/// declarations to lay out the call.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NULN2R64.DLL")]
		public static extern short RP1210_ClientConnect(uint hwndClient, short nDeviceID, string strProtocol, int lTxBufferSize, int lRxBufferSize, short nIsAppPacketizingIncomingMsgs);

		[System.Runtime.InteropServices.DllImport("NULN2R64.DLL")]
		public static extern short RP1210_ClientDisconnect(short nClientID);

		/// <summary>
		/// The message buffer is passed In only, so changes made by the driver are not copied back.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NULN2R64.DLL")]
		public static extern short RP1210_SendMessage(short nClientID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray),System.Runtime.InteropServices.In]byte[] fpchClientMessage, short nMessageSize, short nNotifyStatusOnTx, short nBlockOnSend);      

		/// <summary>
		/// The buffer is In and Out so the driver can fill it; nBufferSize should not exceed the
		/// array length.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NULN2R64.DLL")]
		public static extern short RP1210_ReadMessage(short nClientID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray),System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out]byte[] fpchAPIMessage, short nBufferSize, short nBlockOnRead);

		[System.Runtime.InteropServices.DllImport("NULN2R64.DLL")]
		public static extern short RP1210_SendCommand(short nCommandNumber, short nClientID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray),System.Runtime.InteropServices.In]byte[] fpchClientCommand, short nMessageSize);

		/// <summary>
		/// The caller must give the StringBuilder enough capacity for the description before the
		/// call.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NULN2R64.DLL")]
		public static extern short RP1210_GetErrorMsg(short ErrorCode, System.Text.StringBuilder fpchDescription);

		[System.Runtime.InteropServices.DllImport("NULN2R64.DLL")]
		public static extern short RP1210_GetHardwareStatus(short nClientID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray),System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out]byte[] fpchClientInfo, short nInfoSize, short nBlockOnRequest);

		/// <summary>
		/// Each StringBuilder needs capacity set beforehand for the version text the driver writes.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("NULN2R64.DLL")]
		public static extern short RP1210_ReadVersion(System.Text.StringBuilder strDLLMajor, System.Text.StringBuilder strDLLMinor, System.Text.StringBuilder strAPIMajor, System.Text.StringBuilder strAPIMinor);

		[System.Runtime.InteropServices.DllImport("NULN2R64.DLL")]
		public static extern short RP1210_ReadDetailedVersion(short nClientID, System.Text.StringBuilder strAPIVersion, System.Text.StringBuilder strDLLVerison, System.Text.StringBuilder strFWVersion);
	}

}
