using System;
using System.Dynamic;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;					//Needed for StringBuilder
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;      // Needed for the Dll Import

namespace NS_RP1210API
{
    /// <summary>
    /// Reads a vendor's RP1210 INI at construction, then loads its DLL in Initialize and forwards
    /// calls through delegates bound to the DLL's exports.
    /// </summary>
    [Serializable]
    public class VendorAPI : IDisposable
    {
		#region RP1210 DLL Constants
        const int INI_BUFFER_SIZE = 1024;   //the max string length for ini-processing will be 1023 chars
        const ushort MAX_MSG_BUFF = 2048;	//Defines the maximum Message Size in bytes

        const short ERR_MESSAGE_NOT_SENT = 159;
		#endregion

		#region RP1210 DLL Function Delegate Declarations
        /// <summary>
        /// These delegates carry no UnmanagedFunctionPointer attribute, so the platform default
        /// calling convention applies to every export. Strings marshal as ANSI.
        /// </summary>
        protected delegate short RP1210_ClientConnect_Delegate(
            uint hwndClient, short sDeviceID, string strProtocol,
            int iTxBufferSize, int iRxBufferSize, short sIsAppPacketizingIncomingMsgs);
        protected RP1210_ClientConnect_Delegate m_RP1210_ClientConnect = null;

        protected delegate short RP1210_ClientDisconnect_Delegate(
            short nClientID);
        protected RP1210_ClientDisconnect_Delegate m_RP1210_ClientDisconnect = null;

        protected delegate short RP1210_SendMessage_Delegate(
            short nClientID,   [In][MarshalAs(UnmanagedType.LPArray)] byte[] fpchClientMessage,
            short nMessageSize, short nNotifyStatusOnTx, short nBlockOnSend);
        protected RP1210_SendMessage_Delegate m_RP1210_SendMessage = null;

        protected delegate short RP1210_ReadMessage_Delegate(
            short nClientID,   [In, Out][MarshalAs(UnmanagedType.LPArray)] byte[] fpchAPIMessage,
            short nBufferSize, short nBlockOnRead);
        protected RP1210_ReadMessage_Delegate m_RP1210_ReadMessage = null;

        protected delegate short RP1210_Ioctl_Delegate(short nClientID, uint arg, IntPtr param1, IntPtr param2);
        protected RP1210_Ioctl_Delegate rp1210_Ioctl = null;

        protected delegate short RP1210_SendCommand_Delegate(
            short nCommandNumber, short nClientID,
            [In][MarshalAs(UnmanagedType.LPArray)] byte[] fpchClientCommand, short nMessageSize);
        protected RP1210_SendCommand_Delegate m_RP1210_SendCommand = null;

        protected delegate short RP1210_ReadVersion_Delegate(
            StringBuilder strDLLMajor, StringBuilder strDLLMinor,
            StringBuilder strAPIMajor, StringBuilder strAPIMinor);
        protected RP1210_ReadVersion_Delegate m_RP1210_ReadVersion = null;

        protected delegate short RP1210_GetErrorMsg_Delegate(
            short ErrorCode,
            [MarshalAs(UnmanagedType.LPStr)]StringBuilder fpchDescription);
        protected RP1210_GetErrorMsg_Delegate m_RP1210_GetErrorMsg = null;

        protected delegate short RP1210_GetHardwareStatus_Delegate(
            short nClientID,  [In, Out][MarshalAs(UnmanagedType.LPArray)] byte[] fpchClientInfo,
            short nInfoSize, short nBlockOnRequest);
        protected RP1210_GetHardwareStatus_Delegate m_RP1210_GetHardwareStatus = null;

        protected delegate short RP1210_ReadDetailedVersion_Delegate(
            short sClientID,
            StringBuilder strAPIVersion, StringBuilder strDLLVersion, StringBuilder strFWVersion);
        protected RP1210_ReadDetailedVersion_Delegate m_RP1210_ReadDetailedVersion = null;

		#endregion

		#region RP1210 DLL Function Imports
        [DllImport("KERNEL32", EntryPoint = "LoadLibrary")]
        static extern uint LoadLibrary(string strDLLName);

        [DllImport("KERNEL32", EntryPoint = "FreeLibrary")]
        static extern bool FreeLibrary(uint hDLL);

        [DllImport("kernel32", CharSet = CharSet.Ansi)]
        public static extern int GetProcAddress(
            uint hModule,
            string lpProcName);

        /// <summary>
        /// With no CharSet given, ANSI is the default, so the runtime binds the ANSI variants of
        /// these profile functions.
        /// </summary>
        [DllImport("KERNEL32", EntryPoint = "GetPrivateProfileString")]
        static extern uint GetPrivateProfileString(
            string strSection, string strKey, string strDefaultVal,
            StringBuilder strValue, uint uiBuffSize, string strFileName);

        [DllImport("KERNEL32", EntryPoint = "WritePrivateProfileString")]
        static extern uint WritePrivateProfileString(
            string strSection, string strKey,
            StringBuilder strValue, string strFileName);

        [DllImport("User32", EntryPoint = "RegisterWindowMessage")]
        static extern ushort RegisterWindowMessage(string strMsg);

		#endregion

        #region RP1210 External Member Variables

        protected ExplicitlyLoadedDLL lib;

        bool m_bInitialized;            //Defines whether the vendor information has been read into the class yet
        bool m_bIsDebugSupported;       //Defines if DebugLevel is not missing from the Vendor INI file
        bool m_bLogZeroByteMessages;
        string m_strFile = string.Empty;	    //Defines the vendor API file name
        string m_strVendorName = string.Empty; //Defines the vendor API display name
        string m_strAutoDetectCapable = string.Empty;
        string m_strVersion = string.Empty;
        string m_strMessageString = string.Empty;
        string m_strErrorString = string.Empty;
        string m_strDebugFile = string.Empty;
        string m_DebugIniFile = string.Empty;
        int m_iDebugLevel;              //Defines if debug is enabled or disabled
        int m_i1939InterpacketDelay;
        int m_iDebugMode; // 0 for binary file outputs that might be usefull for playback. 1 for plain text file
        uint m_uiTimeStampWeight;		//Defines the RP1210B/1210C time stamp weight represented in usec
        ushort m_usMessageString;
        ushort m_usErrorString;
        uint m_hDLL;		            //Handle to the loaded vendor API DLL
        byte m_byRTC_CTS_Sessions;
        Device[] m_SupportedDevices = new Device[0];
        Protocol[] m_SupportedProtocols = new Protocol[0];
        Implementations m_eRP1210;
		RP1210ErrorCodes m_eLastError;      //Defines last error code returned by the vendor DLL

		#endregion

        #region RP1210 External Parameters

        public Implementations RP1210
        {
            get
            {
                return m_eRP1210;
            }
        }

        public string Version
        {
            get
            {
                return m_strVersion;
            }
        }

        public string AutoDetect
        {
            get
            {
                return m_strAutoDetectCapable;
            }
        }

        public byte RtsCtsSessions
        {
            get
            {
                return m_byRTC_CTS_Sessions;
            }
        }

        public string VendorFile
        {
            get { return m_strFile; }
            set
            {
                // Null is stored as empty, which Initialize reports as
                // API_VENDOR_FILE_NOT_DEFINED.
                if (value == null)
                {
                    m_strFile = string.Empty;
                    return;
                }

                // The name is stored lower-case with everything from the first dot removed.
                // "NAFTACD.ini" becomes "naftacd", and "a.b.ini" becomes "a".
                m_strFile = value.ToLower();
                //remove any extension that may exist
                int l_iDotLocation = m_strFile.IndexOf(".", 0);
                if (l_iDotLocation > -1)
                {
                    m_strFile = m_strFile.Remove(
                        l_iDotLocation, m_strFile.Length - l_iDotLocation);
                }
            }
        }
        public string IniPath
        {
            get
            {
                // GetPrivateProfileString also resolves the bare IniFile name in this directory.
                string l_sysRoot = System.Environment.GetEnvironmentVariable("windir");
                return Path.Combine(l_sysRoot, IniFile);
            }
        }

        public string DebugIniPath
        {
            get
            {
                // A DebugIni value is resolved under the common application data folder. Without
                // one, debug settings live in the vendor INI under windir.
                if (!string.IsNullOrEmpty(m_DebugIniFile))
                {
                    string l_sysRoot = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    return Path.Combine(l_sysRoot, m_DebugIniFile);
                }
                else
                {
                    return IniPath;
                }
            }
        }

        public RP1210ErrorCodes LastError
        {
            get
            {
                return m_eLastError;
            }
        }

        public string ApiFile
        {
            get
            {
                // Since ApiFile and IniFile both set VendorFile, any extension given is dropped.
                // Setting ApiFile to "x.ini" makes ApiFile "x.dll" and IniFile "x.ini".
                return m_strFile + ".dll";
            }
            set
            {
                VendorFile = value;
            }
        }
        public string IniFile
        {
            get
            {
                return m_strFile + ".ini";
            }
            set
            {
                VendorFile = value;
            }
       }

        public string VendorName
        {
            get { return m_strVendorName; }
            set { m_strVendorName = value; }
        }

        public bool Initialized
        {
            get { return m_bInitialized; }
        }

        public uint TimeStampWeight
        {
            get { return m_uiTimeStampWeight; }
        }

        public ushort WM_Message
        {
            get { return m_usMessageString; }
        }

        public ushort WM_Error
        {
            get { return m_usErrorString; }
        }

        public string MessageString
        {
            get { return m_strMessageString; }
        }

        public string ErrorString
        {
            get { return m_strErrorString; }
        }

        public Device[] SupportedDevices
        {
            get { return m_SupportedDevices; }
        }

        public Protocol[] SupportedProtocols
        {
            get { return m_SupportedProtocols; }
        }

        //
        // Debug [VendorInformation] entries
        //
        //-----------------------------
        public int DebugMode
        {
            get { return m_iDebugMode; }
            set
            {
                if (m_bIsDebugSupported)
                {
                    // Only 0 and 1 are stored. Any other value is ignored without an error.
                    if ((value == 0) || (value == 1))
                    {
                        m_iDebugMode = value;
                        // Only write to INI if it actually exists
                        // It is generated by the RP1210Client, there is no point
                        // to creating a blank one
                        // We will re-read it everytime
                        if (File.Exists(IniPath))
                        {
                            // The write goes to DebugIniPath, while existence is tested on
                            // IniPath; the two differ whenever the vendor INI names a DebugIni
                            // file.
                            StringBuilder l_strValue = new StringBuilder();
                            l_strValue.Append(m_iDebugMode);
                            FileInfo l_Info = new FileInfo(DebugIniPath);
                            l_Info.IsReadOnly = false;
                            WritePrivateProfileString("VendorInformation", "DebugMode", l_strValue, DebugIniPath);
                        }
                    }
                }
            }
        }

        //-----------------------------
        public string DebugFile
        {
            get { return m_strDebugFile; }
            set
            {
                if (m_bIsDebugSupported)
                {
                    m_strDebugFile = value;
                    // Only write to INI if it actually exists
                    // It is generated by the RP1210Client, there is no point
                    // to creating a blank one
                    // We will re-read it everytime
                    if (File.Exists(IniPath))
                    {
                        StringBuilder l_strValue = new StringBuilder();
                        l_strValue.Append(value);
                        FileInfo l_Info = new FileInfo(DebugIniPath);
                        l_Info.IsReadOnly = false;
                        WritePrivateProfileString("VendorInformation", "DebugFile", l_strValue, DebugIniPath);
                    }
                }
            }
        }

        //-----------------------------
        public int DebugLevel
        {
            get { return m_iDebugLevel; }
            set
            {
                if (m_bIsDebugSupported)
                {
                    m_iDebugLevel = value;

                    // Only write to INI if it actually exists
                    // It is generated by the RP1210Client, there is no point
                    // to creating a blank one
                    // We will re-read it every time
                    if (File.Exists(IniPath))
                    {
                        StringBuilder l_strValue = new StringBuilder();
                        l_strValue.Append(m_iDebugLevel.ToString());
                        FileInfo l_Info = new FileInfo(DebugIniPath);
                        l_Info.IsReadOnly = false;
                        WritePrivateProfileString("VendorInformation", "DebugLevel", l_strValue, DebugIniPath);
                    }
                }
            }
        }
        public string DebugIniFile
        {
            get { return m_DebugIniFile; }
        }

        public bool LogZeroByteMessages
        {
            get { return m_bLogZeroByteMessages; }
            set
            {
                if (m_bIsDebugSupported)
                {
                    m_bLogZeroByteMessages = value;

                    if (File.Exists(IniPath))
                    {
                        StringBuilder l_strValue = new StringBuilder();
                        // True is written as "0" and false as "1", which matches how
                        // ReadDataFromDebugIni parses DebugRxFilter.
                        l_strValue.Append(m_bLogZeroByteMessages ? "0" : "1");
                        FileInfo l_Info = new FileInfo(DebugIniPath);
                        l_Info.IsReadOnly = false;
                        WritePrivateProfileString("VendorInformation", "DebugRxFilter", l_strValue, DebugIniPath);
                    }
                }
            }
        }

        public int J1939InterpacketDelay
        {
            get
            {
                return m_i1939InterpacketDelay;
            }
            set
            {
                // -1 marks a missing or unparsable RTSCTSInterPacketDelay. Once the value is -1,
                // assignments are ignored, regardless of m_bIsDebugSupported.
                if (m_i1939InterpacketDelay != -1)
                {
                    m_i1939InterpacketDelay = value;

                    if (File.Exists(IniPath))
                    {
                        StringBuilder l_strValue = new StringBuilder();
                        l_strValue.Append(m_i1939InterpacketDelay);
                        FileInfo l_Info = new FileInfo(DebugIniPath);
                        l_Info.IsReadOnly = false;
                        WritePrivateProfileString("VendorInformation", "RTSCTSInterPacketDelay", l_strValue, DebugIniPath);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Passing false means lib is never touched from the finalizer. It is released only through
        /// Dispose().
        /// </summary>
        ~VendorAPI() {
            Dispose(false);
        }
        public void Dispose() {
            Dispose(true);
        }
        protected virtual void Dispose(bool disposing) {
            if (disposing && lib != null) lib.Dispose();
        }
        #region dll Methods

        /// <summary>
        /// Update the VendorAPI object based upon the Ini file.
		///	Initializes the necessary data.
        /// </summary>
        /// <param name="strFile">Contents of VendorFile</param>
		public VendorAPI(string strFile)
		{
            InitDataMembers();
            VendorFile = strFile + ".ini";
			m_strVendorName = string.Empty;
            m_eLastError = RP1210ErrorCodes.NO_ERRORS;
            ReadDataFromVendorIni();
            // This must run after ReadDataFromVendorIni, because DebugIniPath depends on the
            // DebugIni key read there.
            ReadDataFromDebugIni();

            // Get the vendor name from the Ini file
            StringBuilder l_cStr = new StringBuilder(INI_BUFFER_SIZE);
            // With no path in IniFile, GetPrivateProfileString searches the Windows directory,
            // which is the same file IniPath names. The Name lookup is repeated here, and a
            // missing Name leaves devices and protocols null, so Initialize later fails.
            if (GetPrivateProfileString("VendorInformation", "Name", string.Empty, l_cStr, (uint)l_cStr.Capacity, IniFile) > 0)
            {
                m_strVendorName = l_cStr.ToString();
            }
            else
            {
                m_eLastError = RP1210ErrorCodes.API_VENDOR_INI_FILE_NOT_FOUND;
                return;
            }
            m_eLastError = GetConfigs();
			if(m_eLastError != RP1210ErrorCodes.NO_ERRORS)
			{
                // Close nulls the device and protocol arrays, so Initialize on this instance
                // returns API_FUNCTIONS_NOT_INITIALIZED from then on. It also clears the last
                // error, which is kept.
                RP1210ErrorCodes eError = m_eLastError;
                Close();
                m_eLastError = eError;
            }
        }

        /// <summary>
        /// Release the RP1210 Vendor DLL.
        /// </summary>
        public void Close()
		{
			if(m_hDLL != 0)
				FreeLibrary(m_hDLL);		//free the vendor library
			if(lib != null)
			{
				lib.Dispose();				//free the vendor library loaded by Initialize
				lib = null;
			}
			
			// This clears devices, protocols, the delegates and the initialized flag. The vendor
			// file, vendor name and debug settings are kept.
			InitDataMembers();
		}

        /// <summary>
        /// Returns IntPtr.Zero for an empty list, so the driver then receives a null parameter.
        /// Otherwise two unmanaged blocks are allocated: the element array and the parent list. The
        /// caller owns both.
        /// </summary>
        IntPtr MakeConfigListPointer(List<SConfig> configs) {
            IntPtr result = IntPtr.Zero;

            if (configs.Count > 0) {
                var list = new SConfigList {
                    Count = (uint)configs.Count,
                    ListPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SConfig)) * configs.Count)
                };

                int SConfigSize = Marshal.SizeOf(typeof(SConfig));
                for (int i = 0; i < configs.Count; i++) {
                    IntPtr incPtr = list.ListPtr.Increment(SConfigSize * i);
                    Marshal.StructureToPtr(configs[i], incPtr, true);
                }

                // Populate the parent structure
                result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SConfigList)));
                Marshal.StructureToPtr(list, result, true);
            }

            return result;
        }

        /// <summary>
        /// Reads configList.Count entries from the list the driver may have rewritten. It then
        /// frees both blocks and zeroes the pointer.
        /// </summary>
        List<SConfig> GetConfigsFromPointer(ref IntPtr configListPointer) {
            var res = new List<SConfig>();

            if (configListPointer != IntPtr.Zero) {
                var configList = (SConfigList)Marshal.PtrToStructure(configListPointer, typeof(SConfigList));

                int sConfigSize = Marshal.SizeOf(typeof(SConfig));
                for (int i = 0; i < configList.Count; i++) {
                    res.Add((SConfig)Marshal.PtrToStructure(configList.ListPtr.Increment(sConfigSize * i), typeof(SConfig)));
                }

                Marshal.FreeHGlobal(configList.ListPtr);
                Marshal.FreeHGlobal(configListPointer);
                // Zeroing the caller's pointer after both blocks are freed stops GetConfig from
                // freeing the parent block a second time.
                configListPointer = IntPtr.Zero;
            }
            return res;
        }

        /// <summary>
        /// On a failing Ioctl, List keeps its original entries. On success it is replaced with what
        /// the driver returned.
        /// </summary>
        public void GetConfig(short hwndClient, ref List<SConfig> List) {
            IntPtr param = IntPtr.Zero;
            param = MakeConfigListPointer(List);

            if (rp1210_Ioctl(hwndClient, (uint)IoctlCommand.GET_PROTOCOL_CONFIG, param, IntPtr.Zero) == 0) {
                var configList = GetConfigsFromPointer(ref param);
                List.Clear();
                foreach (var config in configList) {
                    List.Add(config);
                }
            }

            // On success GetConfigsFromPointer has already freed and zeroed param, so this only
            // runs when the driver call failed, and frees both blocks. An empty List also leaves
            // param at zero.
            if(param != IntPtr.Zero) {
                Marshal.FreeHGlobal(((SConfigList)Marshal.PtrToStructure(param, typeof(SConfigList))).ListPtr);
                Marshal.FreeHGlobal(param);
            }
        }

        /// <summary>
        /// Returns the driver's result code. List is overwritten in place only when that code is
        /// NO_ERRORS.
        /// </summary>
        public short DoIoctl(short hwndClient, IoctlCommand ioctlID, ref SConfig[] List) {
            short result = 0;

            // Allocate memory
            var SConfigSize = Marshal.SizeOf(typeof(SConfig));
            var SConfigListSize = Marshal.SizeOf(typeof(SConfigList));
            System.IntPtr SendPointer = Marshal.AllocHGlobal(SConfigSize * List.Length);
            IntPtr paramsPointer;

            // Copy the array to unmanaged memory.
            for (int i = 0; i < List.Length; i++) {
                // IntPtr.ToInt32 throws OverflowException in a 64-bit process when the address
                // does not fit in 32 bits. The branch keeps ToInt32 for 32-bit processes only.
                if (Environment.Is64BitProcess) {
                    Marshal.StructureToPtr(List[i], new IntPtr(SendPointer.ToInt64() + (i * SConfigSize)), true);
                } else {
                    Marshal.StructureToPtr(List[i], new IntPtr(SendPointer.ToInt32() + (i * SConfigSize)), true);
                }
            }

            var list = new SConfigList {
                Count = (uint)List.Length,
                ListPtr = SendPointer
            };

            // Populate the parent structure
            paramsPointer = Marshal.AllocHGlobal(SConfigListSize);
            Marshal.StructureToPtr(list, paramsPointer, true);

            result = RP1210_Ioctl(hwndClient, (uint)ioctlID, paramsPointer, IntPtr.Zero);
            // Results are read back from SendPointer for exactly List.Length entries. On a failing
            // return, List keeps the values passed in.
            if (result == (short)RP1210ErrorCodes.NO_ERRORS) {
                var recList = (SConfigList)Marshal.PtrToStructure(paramsPointer, typeof(SConfigList));
                for (int i = 0; i < List.Length; i++) {
                    if (Environment.Is64BitProcess) {
                        List[i] = (SConfig)Marshal.PtrToStructure(new IntPtr(SendPointer.ToInt64() + (i * SConfigSize)), typeof(SConfig));
                    } else {
                        List[i] = (SConfig)Marshal.PtrToStructure(new IntPtr(SendPointer.ToInt32() + (i * SConfigSize)), typeof(SConfig));
                    }
                }
            }

            // Both unmanaged blocks are released on every path, so the driver must not keep either
            // pointer after the call returns.
            Marshal.FreeHGlobal(SendPointer);
            Marshal.FreeHGlobal(paramsPointer);
            return result;
        }

        /// <summary>
		/// Initialize internal member variables.
		/// </summary>
		private void InitDataMembers()
		{
            m_strMessageString = string.Empty;
            m_strErrorString = string.Empty;
            m_strVersion = string.Empty;
            m_strAutoDetectCapable = string.Empty;
            // A weight of 1 is the fallback whenever TimeStampWeight is missing or invalid.
            m_uiTimeStampWeight = 1;
            m_byRTC_CTS_Sessions = 0;

			m_hDLL = 0;
			m_bInitialized = false;
			m_usMessageString = 0;
			m_usErrorString = 0;

            // Null, rather than empty, arrays are what Initialize tests to detect that the INI has
            // not been read.
            m_SupportedDevices = null;
            m_SupportedProtocols = null;

            m_eLastError = RP1210ErrorCodes.NO_ERRORS;
            m_eRP1210 = Implementations.RP1210A;

            m_RP1210_ClientConnect = null;
            m_RP1210_ClientDisconnect = null;
            m_RP1210_SendMessage = null;
            m_RP1210_ReadMessage = null;
            m_RP1210_SendCommand = null;
            m_RP1210_ReadVersion = null;
            m_RP1210_GetErrorMsg = null;
            m_RP1210_GetHardwareStatus = null;
            m_RP1210_ReadDetailedVersion = null;
        }

        /// <summary>
        /// Overridden ToString to provide a meaningful return.
		///	Returns: "Revision5 - NAFTACD"
        /// </summary>
        /// <returns></returns>
        public override string ToString()
		{
			// VendorFile is stored lower-case without an extension, so this prints it upper-case,
			// for example "NAFTACD".
			return m_strVendorName + " - " + VendorFile.ToUpper();
		}

        /// <summary>
        /// Initializes RP1210 Vendor API for use.
        /// </summary>
        /// <returns>An RP1210 error code or RP1210_NO_ERRORS (0) if the call succeeds.</returns>
        public RP1210ErrorCodes Initialize()
        {
            StringBuilder l_cStr = new StringBuilder(INI_BUFFER_SIZE);
            m_eLastError = RP1210ErrorCodes.NO_ERRORS;

            // Once initialized, later calls return success without reloading the DLL or re-reading
            // the time stamp or message settings.
            if (m_bInitialized)
            {
                return RP1210ErrorCodes.NO_ERRORS;
            }

            if (m_strFile.Length == 0)
            {
                return m_eLastError = RP1210ErrorCodes.API_VENDOR_FILE_NOT_DEFINED;
            }

            // The DLL must sit in %SystemRoot%\System32 and the INI in %SystemRoot% itself. Either
            // one missing stops initialization before anything is loaded.
            var systemFolder = System.Environment.GetEnvironmentVariable("SystemRoot"); // "C:\Windows";
            var API = Path.Combine(Path.Combine(systemFolder,"System32"), ApiFile);
            if (!File.Exists(API)) {
                return m_eLastError = RP1210ErrorCodes.API_VENDOR_DLL_FILE_NOT_FOUND;
            }

            var config = Path.Combine(systemFolder, IniFile);
            if (!File.Exists(config)) {
                return m_eLastError = RP1210ErrorCodes.API_VENDOR_INI_FILE_NOT_FOUND;
            }

            // Null arrays mean the constructor did not finish reading the INI or Close has run.
            // Either way, the instance cannot be initialized again.
            if ((m_SupportedDevices == null) || (m_SupportedProtocols == null))
            {
                return m_eLastError = RP1210ErrorCodes.API_FUNCTIONS_NOT_INITIALIZED;
            }

            lib = new ExplicitlyLoadedDLL(ApiFile);
            m_eLastError = PopulateDelegates();
            if (m_eLastError != RP1210ErrorCodes.NO_ERRORS) {
                return m_eLastError;
            }

            // Only an RP1210B implementation must export RP1210_ReadDetailedVersion. For other
            // levels it stays optional and its wrapper reports API_FUNCTION_NOT_FOUND.
            if ((RP1210 == Implementations.RP1210B) && (m_RP1210_ReadDetailedVersion == null))
            {
                Close();
                return m_eLastError = RP1210ErrorCodes.API_REQUIRED_FUNCTION_NOT_FOUND;
            }

            //Read the vendor's configured time stamp weight
            if (GetPrivateProfileString("VendorInformation", "TimeStampWeight", "1", l_cStr, (uint)l_cStr.Capacity, IniFile) > 0)
            {
                try
                {
                    string strTSWeight = l_cStr.ToString();
                    // A negative or non-numeric weight throws and falls back to 1. A missing key
                    // already yields "1" through the default.
                    m_uiTimeStampWeight = System.Convert.ToUInt32(strTSWeight);
                }
                catch (System.OverflowException)
                {
                    m_uiTimeStampWeight = 1;
                }
                catch (System.FormatException)
                {
                    m_uiTimeStampWeight = 1;
                }
            }

            // Check windows for enumerated message strings.  Valid values include
            // "0", "RP1210MsgReceived", "RP1210ErrorMsgReceived", and Custom strings from the INI
            if (GetPrivateProfileString("VendorInformation", "MessageString", "0", l_cStr, (uint)l_cStr.Capacity, IniFile) == 0)
            {
                // A missing key returns the default "0" and is registered under that name. This
                // branch is reached only when the key is present with an empty value.
                m_strMessageString = "";
                m_usMessageString = 0;
            }
            else
            {
                m_strMessageString = l_cStr.ToString();
                // Registered message IDs lie in 0xC000 through 0xFFFF, so ushort holds them. A
                // return of 0 means registration failed.
                m_usMessageString = RegisterWindowMessage(m_strMessageString);
            }

            // Check windows for enumerated error strings.  Valid values include "0", "RP1210ErrorMsgFunc", and Custom strings from the INI
            if (GetPrivateProfileString("VendorInformation", "ErrorString", "0", l_cStr, (uint)l_cStr.Capacity, IniFile) == 0)
            {
                // As with MessageString, only an empty value lands here; a missing key registers
                // "0".
                m_strErrorString = "";
                m_usErrorString = 0;
            }
            else
            {
                m_strErrorString = l_cStr.ToString();
                m_usErrorString = RegisterWindowMessage(m_strErrorString);
            }

            // The flag is set only after all required exports have resolved, so any earlier
            // failure leaves a retry possible.
            m_bInitialized = true;	//Set initialized flag.
            return m_eLastError;
        }

        private RP1210ErrorCodes PopulateDelegates()
        {
            m_RP1210_ClientConnect = CreateDelegateForLibraryFunction("RP1210_ClientConnect",
                typeof(RP1210_ClientConnect_Delegate)) as RP1210_ClientConnect_Delegate;

            m_RP1210_ClientDisconnect = CreateDelegateForLibraryFunction("RP1210_ClientDisconnect",
                typeof(RP1210_ClientDisconnect_Delegate)) as RP1210_ClientDisconnect_Delegate;

            m_RP1210_SendMessage = CreateDelegateForLibraryFunction("RP1210_SendMessage",
                typeof(RP1210_SendMessage_Delegate)) as RP1210_SendMessage_Delegate;

            m_RP1210_ReadMessage = CreateDelegateForLibraryFunction("RP1210_ReadMessage",
                typeof(RP1210_ReadMessage_Delegate)) as RP1210_ReadMessage_Delegate;

            rp1210_Ioctl = CreateDelegateForLibraryFunction("RP1210_Ioctl",
                typeof(RP1210_Ioctl_Delegate)) as RP1210_Ioctl_Delegate;

            m_RP1210_SendCommand = CreateDelegateForLibraryFunction("RP1210_SendCommand",
                typeof(RP1210_SendCommand_Delegate)) as RP1210_SendCommand_Delegate;

            m_RP1210_ReadVersion = CreateDelegateForLibraryFunction("RP1210_ReadVersion",
                typeof(RP1210_ReadVersion_Delegate)) as RP1210_ReadVersion_Delegate;

            m_RP1210_GetErrorMsg = CreateDelegateForLibraryFunction("RP1210_GetErrorMsg",
                typeof(RP1210_GetErrorMsg_Delegate)) as RP1210_GetErrorMsg_Delegate;

            m_RP1210_GetHardwareStatus = CreateDelegateForLibraryFunction("RP1210_GetHardwareStatus",
                typeof(RP1210_GetHardwareStatus_Delegate)) as RP1210_GetHardwareStatus_Delegate;

            m_RP1210_ReadDetailedVersion = CreateDelegateForLibraryFunction("RP1210_ReadDetailedVersion",
                typeof(RP1210_ReadDetailedVersion_Delegate)) as RP1210_ReadDetailedVersion_Delegate;

            // Ioctl and ReadDetailedVersion are left out of this test, so a DLL lacking either
            // still initializes.
            if (
                 (m_RP1210_ClientConnect == null) || (m_RP1210_ClientDisconnect == null) ||
                 (m_RP1210_SendMessage == null) || (m_RP1210_ReadMessage == null) ||
                 (m_RP1210_SendCommand == null) || (m_RP1210_ReadVersion == null) ||
                 (m_RP1210_GetErrorMsg == null) || (m_RP1210_GetHardwareStatus == null)
               )
            {
                return RP1210ErrorCodes.API_FUNCTIONS_NOT_INITIALIZED;
            }

            return RP1210ErrorCodes.NO_ERRORS;
        }

        protected Delegate CreateDelegateForLibraryFunction(string function_name, Type delegate_type)
        {
            IntPtr function_pointer = lib.GetProcAddress(function_name);
            if (function_pointer == IntPtr.Zero) return null;

            return Marshal.GetDelegateForFunctionPointer(function_pointer, delegate_type);
        }

		/// <summary>
		/// Update protocol and device structures to contain valid configuration info
		/// </summary>
		/// <returns></returns>
        private RP1210ErrorCodes GetConfigs()
		{
            ushort i, d, p, SupportedDevice;
            ushort devRemoved = 0;   // Number of bad devices we ignored
            bool found;
            Device[] DevList = null;
            // This list is cleared and refilled for each device, and its contents are copied out
            // before the next device.
            ArrayList devices = new ArrayList();
            StringBuilder l_cStr = new StringBuilder(INI_BUFFER_SIZE);
            string strProtocol;
            string strDesc;
            string[] strSplit = null;

            m_eLastError = RP1210ErrorCodes.NO_ERRORS;

            //Get the Devices being used for this dll.
            if (GetPrivateProfileString("VendorInformation", "Devices", string.Empty, l_cStr, (uint)l_cStr.Capacity, IniFile) == 0)
            {
                return m_eLastError = RP1210ErrorCodes.API_VENDOR_INI_FILE_NOT_FOUND;
            }

            // If the value on the Ini Devices entry is blank then error.
            if (l_cStr.Length == 0)
            {
                return m_eLastError = RP1210ErrorCodes.API_NO_DEVICES_DEFINED;
            }

            // Each comma-separated entry names a [DeviceInformation<ID>] section holding that
            // device's description.
            strSplit = l_cStr.ToString().Split(new char[] { ',' });

            var supportedDevices = new ArrayList(strSplit.Length);

            foreach (string strID in strSplit)
            {
                if (GetPrivateProfileString("DeviceInformation" + strID, "DeviceDescription", string.Empty, l_cStr, (uint)l_cStr.Capacity, IniFile) > 0)
                {
                    strDesc = l_cStr.ToString();
                }
                else
                {
                    strDesc = string.Empty;
                }

                // A non-numeric ID throws FormatException out of the constructor; there is no
                // error code for this case.
                supportedDevices.Add(new Device(ushort.Parse(strID), strDesc, this, null));
            }

            // Copy the supported Devices
            m_SupportedDevices = (Device[])supportedDevices.
                ToArray(typeof(Device));

            if (GetPrivateProfileString("VendorInformation", "Protocols", string.Empty, l_cStr, (uint)l_cStr.Capacity, IniFile) == 0)
            {
                return m_eLastError = RP1210ErrorCodes.API_VENDOR_INI_FILE_NOT_FOUND;
            }

            // If the value on the Ini Protocols entry is blank then error.
            if (l_cStr.Length == 0)
            {
                return m_eLastError = RP1210ErrorCodes.API_NO_PROTOCOLS_DEFINED;
            }

            strSplit = l_cStr.ToString().Split(new char[] { ',' });

            var supportedProtocols = new ArrayList();

            //Get all the protocols this vendor supports. Related to Devices
            foreach (string strProID in strSplit)
            {
                if (GetPrivateProfileString("ProtocolInformation" + strProID, "ProtocolDescription", string.Empty, l_cStr, (uint)l_cStr.Capacity, IniFile) > 0)
                {
                    strDesc = l_cStr.ToString();
                }
                else
                {
                    strDesc = string.Empty;
                }

                if (GetPrivateProfileString("ProtocolInformation" + strProID, "ProtocolString", string.Empty, l_cStr, (uint)l_cStr.Capacity, IniFile) > 0)
                {
                    strProtocol = l_cStr.ToString();
                }
                else
                {
                    strProtocol = string.Empty;
                }

                if (GetPrivateProfileString("ProtocolInformation" + strProID, "Devices", string.Empty, l_cStr, (uint)l_cStr.Capacity, IniFile) > 0)
                {
                    // Reassigning strSplit here does not disturb the enclosing foreach, which read
                    // the protocol ID array once when it started. Turning that loop into an
                    // indexed loop over strSplit would walk this protocol's device list instead.
                    strSplit = l_cStr.ToString().Split(new char[] { ',' });
                    // Slots stay aligned with the INI list. An ID not named under
                    // [VendorInformation] Devices leaves a null slot rather than shortening the
                    // array.
                    DevList = new Device[strSplit.Length];

                    for (d = 0; d < strSplit.Length; d++)
                    {
                        found = false; //start off by assuming device not found
                        SupportedDevice = ushort.Parse(strSplit[d]);
                        for (i = 0; i < m_SupportedDevices.Length; i++)
                        {
                            // On a match the break leaves i at the matching index, which SetValue
                            // uses below. Without a match, i ends at the array length and is not
                            // used.
                            if (SupportedDevice == m_SupportedDevices[i].DeviceID)
                            {
                                found = true;
                                break; //Stop looking if found
                            }
                        }

                        if (found)
                        {
                            DevList.SetValue(m_SupportedDevices[i], d);
                        }
                        else
                        {
                            DevList.SetValue(null, d);
                            devRemoved++;
                        }//(if found)
                    }//(Device for loop)
                }
                else
                {
                    // A protocol with no Devices key gets a null list. The per-device pass below
                    // skips it through its catch block.
                    DevList = null;
                }

                supportedProtocols.Add(
                    new Protocol(
                        ushort.Parse(strProID), strProtocol, strDesc, DevList));

            }//(protocol for loop)

            // Copy the supported Protocols
            m_SupportedProtocols = (Protocol[])supportedProtocols.
                ToArray(typeof(Protocol));

            //Add supported protocols for each device
            for (d = 0; d < m_SupportedDevices.Length; d++)
            {
                devices.Clear();
                for (p = 0; p < m_SupportedProtocols.Length; p++)
                {
                    try
                    {
                        //Find all Protocols that contain this device, add them to the list
                        for (i = 0; i < m_SupportedProtocols[p].DeviceList.Length; i++)
                        {
                            // Null slots from unknown device IDs are skipped. A device listed
                            // twice for one protocol adds that protocol twice to the device's
                            // list.
                            if (
                                (m_SupportedProtocols[p].DeviceList[i] != null) &&
                                 (m_SupportedProtocols[p].DeviceList[i].DeviceID == m_SupportedDevices[d].DeviceID)
                               )
                            {
                                devices.Add(m_SupportedProtocols[p]);
                            }
                        }//(for)
                    }
                    catch (Exception)
                    {
                        // We probably hit a protocol that is not in the PC DLL
                    }
                }//(for protocol)

                // Copy all the protocols we separated before
                Protocol[] tempDevices = new Protocol[devices.Count];
                Array.Copy(devices.ToArray(), tempDevices, devices.Count);

                //Set the device property to these protocols
                m_SupportedDevices[d].ProtocolList = tempDevices;
            }//(for device)

            GC.Collect();
            return m_eLastError;
        }

        /// <summary>
        /// Read data from the vendor INI file.
        /// </summary>
        private void ReadDataFromVendorIni()
        {
            StringBuilder l_cStr = new StringBuilder(INI_BUFFER_SIZE);

            // Get the vendor name from the Ini file
            if (GetPrivateProfileString("VendorInformation", "Name", string.Empty, l_cStr, (uint)l_cStr.Capacity, IniFile) > 0)
            {
                m_strVendorName = l_cStr.ToString();
            }
            else
            {
                m_eLastError = RP1210ErrorCodes.API_VENDOR_INI_FILE_NOT_FOUND;
                return; //no reason to go any further, there's no point in going on
            }

            //Get the RP1210 version
            l_cStr.Length = 0;  //clean out for next call.
            // A missing key defaults to "A". Any letter other than B, C or D is treated as
            // RP1210A.
            if (GetPrivateProfileString("VendorInformation", "RP1210", "A", l_cStr, (uint)l_cStr.Capacity, IniFile) > 0)
            {
                switch (l_cStr.ToString())
                {
                    case "B":
                        m_eRP1210 = Implementations.RP1210B;
                        break;
                    case "C":
                        m_eRP1210 = Implementations.RP1210C;
                        break;
                    case "D":
                        m_eRP1210 = Implementations.RP1210D;
                        break;
                    default:
                        m_eRP1210 = Implementations.RP1210A;
                        break;
                }
            }

            //Get the Version
            l_cStr.Length = 0;  //clean out for next call.
            if (GetPrivateProfileString("VendorInformation", "Version", "N/A", l_cStr, (uint)l_cStr.Capacity, IniFile) > 0)
            {
                m_strVersion = l_cStr.ToString();
            }

            //Get the AutoDetect
            l_cStr.Length = 0;  //clean out for next call.
            if (GetPrivateProfileString("VendorInformation", "AutoDetectCapable", "N/A", l_cStr, (uint)l_cStr.Capacity, IniFile) > 0)
            {
                m_strAutoDetectCapable = l_cStr.ToString();
            }

            //Get the number of RTS/CTS session IDs
            l_cStr.Length = 0;  //clean out for next call.
            if (GetPrivateProfileString("VendorInformation", "NumberOfRTSCTSSessions", "1", l_cStr, (uint)l_cStr.Capacity, IniFile) > 0)
            {
                // A non-numeric value, or one above 255, throws from the constructor. A missing
                // key gives the default of 1.
                m_byRTC_CTS_Sessions = System.Convert.ToByte(l_cStr.ToString());
            }

            l_cStr.Length = 0;  //clean out for next call.
            // The value is kept as given and later combined with the common application data
            // folder by DebugIniPath.
            if (GetPrivateProfileString("VendorInformation", "DebugIni", string.Empty, l_cStr, (uint)l_cStr.Capacity, IniFile) > 0)
            {
                m_DebugIniFile = l_cStr.ToString();
            }
        }

        /// <summary>
        /// Read data from the vendor Debug.INI file.
        /// </summary>
        private void ReadDataFromDebugIni()
        {
            StringBuilder l_cStr = new StringBuilder(INI_BUFFER_SIZE);

            //Get the debug level
            l_cStr.Length = 0;  //clean out for next call.
            if (GetPrivateProfileString("VendorInformation", "DebugLevel", string.Empty, l_cStr, (uint)l_cStr.Capacity, DebugIniPath) > 0)
            {
                // A present but non-integer DebugLevel throws from the constructor. A missing one
                // marks debug as unsupported with level -1.
                m_iDebugLevel = System.Convert.ToInt32(l_cStr.ToString());
                m_bIsDebugSupported = true;
            }
            else
            {
                // The debug property setters test m_bIsDebugSupported, so with DebugLevel absent
                // they ignore every assignment.
                m_iDebugLevel = -1;
                m_bIsDebugSupported = false;
            }

            //Get the debug file name
            l_cStr.Length = 0;
            // DebugFile and DebugMode are read only when DebugLevel exists; otherwise they stay
            // empty and -1.
            if ((GetPrivateProfileString("VendorInformation", "DebugFile", string.Empty, l_cStr, (uint)l_cStr.Capacity, DebugIniPath) > 0) && m_bIsDebugSupported)
            {
                m_strDebugFile = l_cStr.ToString();
            }
            else
            {
                m_strDebugFile = string.Empty;
            }

            // Get the Debug.Ini value of RxMessageFilter
            // 0 = ignore 0 byte messages
            // 1 = allow 0 byte messages
            l_cStr.Length = 0;
            // This key is read whether or not debug is supported.
            if (GetPrivateProfileString("VendorInformation", "DebugRxFilter", string.Empty, l_cStr, (uint)l_cStr.Capacity, DebugIniPath) > 0)
            {
                byte l_bValue = 0;
                if (!byte.TryParse(l_cStr.ToString(), out l_bValue))
                {
                    // An unparsable value counts the same as a stored 0.
                    m_bLogZeroByteMessages = true;
                }
                else
                {
                    // A stored 0 maps to true and any other byte to false. The LogZeroByteMessages
                    // setter writes the same inverse mapping, so values round-trip.
                    m_bLogZeroByteMessages = l_bValue == 0;
                }
            }
            else
            {
                m_bLogZeroByteMessages = false;
            }

            //Get the binary capture mode
            l_cStr.Length = 0;
            if ((GetPrivateProfileString("VendorInformation", "DebugMode", string.Empty, l_cStr, (uint)l_cStr.Capacity, DebugIniPath) > 0) && m_bIsDebugSupported)
            {
                // A failed TryParse writes 0 into the field, so it must be overwritten with -1
                // here.
                if (!int.TryParse(l_cStr.ToString(), out m_iDebugMode))
                {
                    m_iDebugMode = -1;
                }
            }
            else
            {
                m_iDebugMode = -1;
            }

            //Get the RTS/CTS Enables
            l_cStr.Length = 0;
            if (GetPrivateProfileString("VendorInformation", "RTSCTSInterPacketDelay", string.Empty, l_cStr, (uint)l_cStr.Capacity, DebugIniPath) > 0)
            {
                if (!int.TryParse(l_cStr.ToString(), out m_i1939InterpacketDelay))
                {
                    m_i1939InterpacketDelay = -1;
                }
            }
            else
            {
                m_i1939InterpacketDelay = -1;
            }
        }

        protected void CheckFunction(Delegate del) {
            // The library is checked before the delegate so that an unloaded DLL is not reported
            // as a missing function.
            if (lib == null || lib.IsInvalid) {
                throw new InvalidOperationException("RP1210 implementation DLL is not loaded.");
            }

            if (lib.IsClosed) {
                throw new ObjectDisposedException("handle to RP1210 implementation DLL");
            }

            if (del == null) {
                throw new InvalidOperationException("Function was not found in RP1210 implementation DLL.");
            }
        }
        #endregion

        /// <summary>
        /// Converts a continuous RP1210 byte array message into a formatted string message.
        /// </summary>
        /// <param name="bIncludeTimeStamp">Defines if time stamp is included in the formatted output message</param>
        /// <param name="protocol">CAN, J1939, or J1587</param>
        /// <param name="bHex">Defines whether the (hex) or (decimal) format is used in the formatted output message</param>
        /// <param name="bEchoByte">Defines whether the echo byte is included in the formatted output message</param>
        /// <param name="byMsg">A continuous RP1210 formatted message to be parsed</param>
        /// <param name="sMsgLength">Size of the message to be parsed</param>
        /// <returns>A full formatted string of the input message</returns>
        public string FormatMessage(bool bIncludeTimeStamp, Protocols protocol, bool bHex, bool bEchoByte, byte[] byMsg, short sMsgLength)
        {
            string strNewFormattedPart;
            StringBuilder strFormattedMsg = new StringBuilder();
            int i, iEchoOffset;

            if (bIncludeTimeStamp)
            {
                int L_iTimeStamp = (byMsg[0] << 24) |
                                   (byMsg[1] << 16) |
                                   (byMsg[2] << 8) |
                                   (byMsg[3]);

                // The stamp is big-endian in bytes 0-3 and is scaled to milliseconds as ticks *
                // weight / 1000. With weight 1000, ticks 3,723,456 give 3,723,456 ms, shown as
                // "01:02:03.4560".
                double l_dTimestampUnit = this.m_uiTimeStampWeight / 1000.0;
                // Casting the int to uint first keeps stamps whose top bit is set positive.
                // Without it, ticks of 0x80000000 and above would turn negative.
                uint l_iTimeStampConverted = (uint)((uint)L_iTimeStamp * l_dTimestampUnit);

                ushort l_iHours = (ushort)(l_iTimeStampConverted / (1000 * 60 * 60));
                ushort l_iMinutes = (ushort)(l_iTimeStampConverted / (1000 * 60) % 60);
                ushort l_iSeconds = (ushort)(l_iTimeStampConverted / (1000) % 60);
                ushort l_iMilliseconds = (ushort)(l_iTimeStampConverted % 1000);

                string l_strFormattedHours = string.Format("{0:G}", l_iHours);
                string l_strFormattedMinutes = string.Format("{0:G}", l_iMinutes);
                string l_strFormattedSeconds = string.Format("{0:G}", l_iSeconds);
                string l_strFormattedMicroseconds = string.Format("{0:G}", l_iMilliseconds);
                // The extra digit is the tenths of a millisecond. With the default weight 1, 5000
                // ticks give 5 ms and print as "00:00:00.0050".
                string l_5Trailing = ((ulong)((uint)L_iTimeStamp * l_dTimestampUnit * 10) % 10).ToString();

                // Always display hours, minutes and seconds
                string strFormattedTS = l_strFormattedHours.PadLeft(2, '0') + ":" +
                                        l_strFormattedMinutes.PadLeft(2, '0') + ":" +
                                        l_strFormattedSeconds.PadLeft(2, '0') +
                                        "." + l_strFormattedMicroseconds.PadLeft(3, '0') +
                                        l_5Trailing;

                strFormattedMsg.Append( "@" + strFormattedTS + ": ");
            }

            //Determine if we omit all the echo information
            iEchoOffset = bEchoByte ? 5 : 4;

            // Bytes 0-3 are never printed, even without a time stamp, so byMsg must always start
            // with the 4-byte stamp. A true bEchoByte skips byte 4 as well and starts at 5; false
            // prints byte 4. sMsgLength is an end index into byMsg, not a count of printed bytes.
            for (i = iEchoOffset; i < sMsgLength; i++)
            {
                try
                {
                    if (bHex)
                    {
                        strNewFormattedPart = string.Format("{0:X}", byMsg[i]);
                        strFormattedMsg.Append(strNewFormattedPart.PadLeft(2, '0')); //pad with zeros so all messages read "FF"
                    }
                    else
                    {
                        strNewFormattedPart = (byMsg[i]).ToString();
                        strFormattedMsg.Append(strNewFormattedPart.PadLeft(3, '0')); //pad with zeros so all messages read "255"
                    }
                }
                catch (Exception)
                {
                    // If sMsgLength runs past the array, the partial text is discarded and an
                    // empty string is returned.
                    strFormattedMsg.Length = 0;
                    return string.Empty;
                }

                // For CAN, no space follows the second, third and fourth printed bytes, so the
                // four bytes after the first printed one run together. With the echo byte printed
                // (offset 4), bytes 01 0C F0 04 00 FE show as "01 0CF00400 FE".
                if (i < sMsgLength - 1)
                {
                    //The 4 CAN ID bytes printed together with no space for less characters
                    //FF FF FF FF 0CF00400 FE F0 05 88 05 00 88 F2 C4 06
                    if (protocol == Protocols.CAN && i > iEchoOffset && i < iEchoOffset + 4)
                    {
                        // Not an error: Do not append a space character
                    }
                    else
                    {
                        strFormattedMsg.Append(" "); //append a space for message readability
                    }
                }
            }

			return strFormattedMsg.ToString();
        } // string FormatMessage() 

        #region RP1210 DLL Wrapper methods

        public void RemoveDevice(object obj)
        {
            // ArrayList.Remove drops the first Equals match and does nothing when there is none. A
            // new array is built either way. Protocols that list the device keep their references.
            ArrayList list = new ArrayList(m_SupportedDevices);
            try
            {
                list.Remove(obj);
            }
            catch
            {
            }
            finally
            {
                m_SupportedDevices = new Device[list.Count];
                Array.Copy(list.ToArray(), m_SupportedDevices, list.Count);
            }
        }

        public void RemoveDevice(int index)
        {
            // An out-of-range index is ignored without an error.
            if (index < 0 || index >= m_SupportedDevices.Length) return;

            ArrayList list = new ArrayList(m_SupportedDevices);
            list.RemoveAt(index);
            m_SupportedDevices = new Device[list.Count];
            Array.Copy(list.ToArray(), m_SupportedDevices, list.Count);
        }

        public void RemoveProtocol(object obj)
        {
            ArrayList list = new ArrayList(m_SupportedProtocols);
            try
            {
                list.Remove(obj);
            }
            catch
            {
            }
            finally
            {
                m_SupportedProtocols = new Protocol[list.Count];
                Array.Copy(list.ToArray(), m_SupportedProtocols, list.Count);
            }
        }

        public void RemoveProtocol(int index)
        {
            // An out-of-range index is ignored. Devices keep any reference to the removed protocol
            // in their protocol lists.
            if (index < 0 || index >= m_SupportedProtocols.Length) return;

            ArrayList list = new ArrayList(m_SupportedProtocols);
            list.RemoveAt(index);
            m_SupportedProtocols = new Protocol[list.Count];
            Array.Copy(list.ToArray(), m_SupportedProtocols, list.Count);
        }

        /// <summary>
        /// Attempts to connect the application to the specified physical interface device.
        /// </summary>
        /// <param name="hwndClient">Handle to the application client window or 0 if the application does not have a window handle.</param>
        /// <param name="sDeviceID">The device ID as extracted from the device INI file.</param>
        /// <param name="strProtocol">The protocol string, listed in the device ini file.</param>
        /// <param name="iTxBufferSize">The desired size of the application transmit buffer. It must be between 16 and 65535.</param>
        /// <param name="iRxBufferSize">The desired size of the application receive buffer. It must be between 16 and 65535.</param>
        /// <param name="sIsAppPacketizingIncomingMsgs">Boolean value specifying ff the application wants to receive all messages in RP1210_DLL_PACKET_SIZE packets (1), or as the messages are received on the data lines (0).</param>
        /// <returns>An RP1210 error code or Client ID if the function succeeds. Client IDs are >= 0, error codes are &lt; 0.</returns>
        public short RP1210_ClientConnect(uint hwndClient, short sDeviceID, string strProtocol,
            int iTxBufferSize, int iRxBufferSize, short sIsAppPacketizingIncomingMsgs)
        {
            short nResult = 0;

            try
            {
                // Before a successful Initialize this delegate is null, and the call throws
                // NullReferenceException.
                nResult = m_RP1210_ClientConnect(
                    hwndClient, sDeviceID, strProtocol,
                    iTxBufferSize, iRxBufferSize, sIsAppPacketizingIncomingMsgs);
            }
            catch(Exception e)
            {
                throw e;
            }

            return nResult;
        }

        ///<summary>Send an I/O control command</summary>
        ///<param name="hwndClient">Client ID</param>
        ///<param name="sCmd">I/O control command number</param>
        ///<param name="arg1">Input parameter pointer</param>
        ///<param name="arg2">Output parameter pointer</param>
        ///<returns>Returns 0 on success</returns>
        public short RP1210_Ioctl(short hwndClient, uint sCmd, IntPtr arg1, IntPtr arg2)
        {
            short nResult = 0;

            try
            {
                nResult = this.rp1210_Ioctl(hwndClient, sCmd, arg1, arg2);
            }
            catch(Exception e)
            {
                throw e;
            }

            return nResult;

        }

        /// <summary>
        /// Disconnects the application client from the physical interface device.
        /// </summary>
        /// <param name="sClientID">Client ID returned by RP1210_ClientConnect.</param>
        /// <returns>Returns 0 on success, otherwise an RP1210 error code.</returns>
        public short RP1210_ClientDisconnect(short sClientID)
        {
            short sResult = 0;

            try
            {
                sResult = m_RP1210_ClientDisconnect(sClientID);
            }
            catch(Exception e)
            {
                throw e;
            }

            return sResult;
        }

        ///<summary>Send a message</summary>
        ///<param name="sClientID">Client ID</param>
        ///<param name="byClientMessage">Payload to be sent</param>
        ///<param name="sMessageSize">Size of the payload</param>
        ///<param name="sNotifyStatusOnTx">0=disable call back, 1=enable callback</param>
        ///<param name="sBlockOnSend">0=non-blocking, 1=blocking</param>
        ///<returns>Returns 0 on success</returns>
        public short RP1210_SendMessage(short sClientID, 
                                        byte[] byClientMessage, 
                                        short sMessageSize, 
                                        short sNotifyStatusOnTx, 
                                        short sBlockOnSend)
        {
            short sResult = 0;

            try
            {
                sResult = m_RP1210_SendMessage(sClientID, byClientMessage, sMessageSize, sNotifyStatusOnTx, sBlockOnSend);
            }
            catch(Exception e)
            {
                throw e;
            }

            return sResult;
        }

        /// <summary>
        /// Read a message
        /// This function retrieves one message from the DLL's receive buffer. The version fo the RP1210 spec needed to 
        /// determine the length of this message is determined from the value of DLL_Status or the NumMsgs supplied on
        /// a RP1210_ReadDetailedVersion for the ClientID.
        /// </summary>
        /// <param name="sClientID">Client ID</param>
        /// <param name="byAPIMessage">Buffer which receives the message</param>
        /// <param name="sBufferSize">Size of the array</param>
        /// <param name="sBlockOnRead">0=non-blocking, 1=blocking</param>
        /// <returns>Length of the message returned in bytes. Returns 0 if no message was received. A negative value indicates an RP1210 error. Processing control is not returned to the calling application until a message has been received or the function times-out.</returns>
        public short RP1210_ReadMessage(short sClientID, byte[] byAPIMessage, short sBufferSize, short sBlockOnRead)
        {
            CheckFunction(m_RP1210_ReadMessage);

            // A null buffer is replaced by a local 128-byte array. Because the parameter is not
            // ref, the caller then gets only the return value.
            if (byAPIMessage == null) {
                byAPIMessage = new byte[128];
            }

            // The array's own length is passed to the driver and sBufferSize is not used. An array
            // longer than 32767 bytes throws OverflowException here.
            var actualBufferSize = checked((short)byAPIMessage.Length);
            var sResult = m_RP1210_ReadMessage(sClientID, byAPIMessage, actualBufferSize, sBlockOnRead);

            if (checked((short)byAPIMessage.Length) != actualBufferSize) {
                throw new Exception("Unexpected marshaling behavior for RP1210_ReadMessage.");
            }

            return sResult;
        }

        ///<summary>Send a command</summary>
        ///<param name="sCommandNumber">The command number to be sent to the DLL. For a list of valid command numbers see the SendCommand paragraph in the appropriate RP1210 version.</param>
        ///<param name="sClientID">Client ID or 0 for no connection.</param>
        ///<param name="byClientCommand">Payload to be sent</param>
        ///<param name="sMessageSize">Size of the payload</param>
        ///<returns>Returns 0 on success</returns>
        public short RP1210_SendCommand(
            short sCommandNumber,
            short sClientID,
            byte[] byClientCommand,
            short sMessageSize)
        {
            short sResult = 0;

            try
            {
                sResult = m_RP1210_SendCommand(sCommandNumber, sClientID, byClientCommand, sMessageSize);
            }
            catch(Exception e)
            {
                throw e;
            }

            return sResult;
        }

        /// <summary>
        /// This function returns version information for the version of software installed on the PC.
        /// </summary>
        /// <param name="strDLLMajor"></param>
        /// <param name="strDLLMinor"></param>
        /// <param name="strAPIMajor"></param>
        /// <param name="strAPIMinor"></param>
        /// <returns>
        /// Returns 0 on success. A negative number indicates an error. If this function is called the DLL shall return an error number >0
        /// </returns>
        public short RP1210_ReadVersion(StringBuilder strDLLMajor, StringBuilder strDLLMinor, StringBuilder strAPIMajor, StringBuilder strAPIMinor)
        {
            short sResult = 0;

            try
            {
                sResult = m_RP1210_ReadVersion(strDLLMajor, strDLLMinor, strAPIMajor, strAPIMinor);
            }
            catch(Exception e)
            {
                throw e;
            }

            return sResult;
        }

        /// <summary>
        /// This function gets a text error string.
        /// </summary>
        /// <param name="sErrorCode">The error code number (negative value)</param>
        /// <param name="strDescription">The error text message is placed into this buffer. The maximum size of this array is 80 characters. If the description has fewer characters than this, the end of the string is terminated with a NULL and the rest of the data will be zero filled.</param>
        /// <returns>Returns 0 on success. If there are no warnings or errors reported by the RP1210 DLL, then a string containing "No Warning or Error" will be returned. If the function pointer was NULL then a return of -1 will be returned. If the function pointer was not NULL, but the error code is not defined in the list of standard error codes, then a string containing "Non-defined error code" will be returned.</returns>
        public short RP1210_GetErrorMsg(short sErrorCode, StringBuilder strDescription)
        {
            short sResult = 0;

            try
            {
                sResult = m_RP1210_GetErrorMsg(sErrorCode, strDescription);
            }
            catch(Exception e)
            {
                throw e;
            }

            return sResult;
        }

        /// <summary>
        /// This function retrieves status byte information indicating communications status of each connected channel of communications. This allows detection of bus integrity, network communication and transceiver status.
        /// </summary>
        /// <param name="sClientID">Optional field, if used must be a proper Client ID. If this field is set to 0 then the function will report the hardware client status of the network connections. Non-zero values for this field shall report the status of that client and 0x0F for the last byte if returned data.</param>
        /// <param name="byClientInfo">Reference to an array of at least 15 bytes which will receive the returned data. If the passed in array is too small, unknown memory locations may be written into, or invalid data may be returned.</param>
        /// <param name="sInfoSize">Specifies the minimum number of bytes of data that the application requires from the vendor DLL. If zero, then nothing should be retrieved from the specified logical bytes 3 through 14 data shall be returned.</param>
        /// <param name="sBlockOnRequest">Optional. When set to 1, causes the API call to be serviced immediately and the fpchClientInfo data area to be updated when the call is made. When set to 0, causes the API call to be serviced at the next regular communications interval.</param>
        /// <returns>Returns 0 on success.Can also return an number > 0 if an error occurs. If a device API does not support this function then an error code of >0 shall be returned. If an error occurs while attempting to read the hardware status, then error code 153 (STATUS_NOT_AVAIL) should be returned.</returns>
        public short RP1210_GetHardwareStatus(short sClientID, byte[] byClientInfo, short sInfoSize, short sBlockOnRequest)
        {
            short sResult = 0;

            try
            {
                sResult = m_RP1210_GetHardwareStatus(sClientID, byClientInfo, sInfoSize, sBlockOnRequest);
            }
            catch(Exception e)
            {
                throw e;
            }

            return sResult;
        }

        /// <summary>
        /// This function returns version information for the version of software installed on the PC as well as the firmware version for the device specified.
        /// </summary>
        /// <param name="sClientID">The Client ID returned from a RP1210_Connect.</param>
        /// <param name="strAPIVersion">The RP1210_APIVersion in the format of Major.Minor.Release.Build</param>
        /// <param name="strDLLVersion">The RP1210_DLLVersion in the format of Major.Minor.Release.Build</param>
        /// <param name="strFWVersion">The RP1210_FWVersion in the format of Version</param>
        /// <returns>Returns 0 on success. A negative number indicates an error.</returns>
        public short RP1210_ReadDetailedVersion(short sClientID, StringBuilder strAPIVersion, StringBuilder strDLLVersion, StringBuilder strFWVersion)
        {
            short sResult = 0;

            try
            {
            // When the DLL lacks this export, the call returns API_FUNCTION_NOT_FOUND instead of
            // throwing.
            if (m_RP1210_ReadDetailedVersion != null)
            {
                    sResult = m_RP1210_ReadDetailedVersion(sClientID, strAPIVersion, strDLLVersion, strFWVersion);
            }
            else
                    sResult = (short)RP1210ErrorCodes.API_FUNCTION_NOT_FOUND;
            }
            catch(Exception e)
            {
                throw e;
            }

            return sResult;
        }

        /// <summary>
        /// Read a message, parse the data into a string
        /// </summary>
        /// <param name="sClientID">Client ID</param>
        /// <param name="protocol">Name of the protocol interface used when message was received</param>
        /// <param name="strbAPIMessage">String object that will receive the message</param>
        /// <param name="sBlockOnRead">0=non-blocking, 1=blocking</param>
        /// <param name="bIncludeTimeStamp">Include the time stamp in the output string</param>
        /// <param name="bHex">True to express formatted message in hex. False for decimal.</param>
        /// <param name="bEchoByte">Set true to show the RP1210 appended echo bytes</param>
        /// <param name="byMsg">Byte array</param>
        /// <returns>Returns 0 on success.</returns>
        public short RP1210_ReadFormattedMsg(short sClientID, Protocols protocol, StringBuilder strbAPIMessage, short sBlockOnRead, bool bIncludeTimeStamp, bool bHex, bool bEchoByte, byte[] byMsg)
        {
            // The builder is cleared first, so on any error path the caller sees an empty string.
            strbAPIMessage.Length = 0; //clean out the buffer for new input
            m_eLastError = RP1210ErrorCodes.NO_ERRORS;
            short returnValue;

            if (m_RP1210_ReadMessage == null)
            {
                return (short)(m_eLastError = RP1210ErrorCodes.API_FUNCTIONS_NOT_INITIALIZED);
            }

            returnValue = RP1210_ReadMessage(sClientID, byMsg, (short)byMsg.Length, sBlockOnRead);

            // Zero means no message and still goes through formatting. A negative value is an
            // error code and leaves strbAPIMessage empty.
            if (returnValue > -1)
            {
                strbAPIMessage.Append(FormatMessage(bIncludeTimeStamp, protocol, bHex, bEchoByte, byMsg, returnValue));
            }
            return returnValue;
        }
        
        /// <summary>
        /// Takes a message in the form of a string object, parses the data into bytes, then sends the message.
        /// </summary>
        /// <param name="sClientID">Client ID</param>
        /// <param name="strClientMessage">The string to send</param>
        /// <param name="sNotifyStatusOnTx">0=disable call back, 1=enable callback</param>
        /// <param name="sBlockOnSend">0=non-blocking, 1=blocking</param>
        /// <param name="bHex">True to use (hex) format, false for (decimal)</param>
        /// <returns>Returns 0 on success.</returns>
        public short RP1210_SendFormattedMsg(short sClientID, string strClientMessage, short sNotifyStatusOnTx, short sBlockOnSend, bool bHex)
        {
            //NumberStyles.Integer = decimal format
            //NumberStyles.HexNumber = hex format (used for CAN)
            NumberStyles cultStyle = bHex ? NumberStyles.HexNumber : NumberStyles.Integer;
            m_eLastError = RP1210ErrorCodes.NO_ERRORS;

            if (m_RP1210_SendMessage == null)
            {
                return (short)(m_eLastError = RP1210ErrorCodes.API_FUNCTIONS_NOT_INITIALIZED);
            }

            // An empty string is rejected before any tokenizing.
            if (strClientMessage.Length == 0)
            {
                return (short)(m_eLastError = RP1210ErrorCodes.ERR_MESSAGE_NOT_SENT);
            }

            // The trailing space lets the loop below cut the last token. The byte buffer is sized
            // from this padded length, which is always at least the token count. For example, "0C
            // F0 04" becomes 9 characters and yields 3 bytes.
            strClientMessage = strClientMessage + " "; //the last token needs to be read
			
            short sTokenLength = 0, iMsgLength = 0;
            string strToken = "";
            byte[] byMsg = new byte[strClientMessage.Length];

            //First "chop", then convert each token to a byte.
            do
            {
                // Tokens must be separated by exactly one space. Two spaces in a row, or a
                // trailing space in the input, produce an empty token that fails to parse and
                // returns ERR_MESSAGE_NOT_SENT.
                sTokenLength = (short)strClientMessage.IndexOf(" ");
                if (sTokenLength > -1)
                {
                    strToken = strClientMessage.Substring(0, sTokenLength);
                    strClientMessage = strClientMessage.Substring(sTokenLength + 1, strClientMessage.Length - (sTokenLength + 1));

                    if (bHex)
                    {
                        // Hex tokens may be at most 2 characters and decimal tokens at most 3.
                        if (strToken.Length > 2) //the string is longer than 2 bytes (hex)
                        {
                            return (short)(m_eLastError = RP1210ErrorCodes.ERR_MESSAGE_NOT_SENT);
                        }
                    }
                    else //decimal format
                    {
                        if (strToken.Length > 3) //the string is longer than 3 bytes (decimal)
                        {
                            return (short)(m_eLastError = RP1210ErrorCodes.ERR_MESSAGE_NOT_SENT);
                        }
                    }

                    try
                    {
                        // The length checks above do not bound the value. A decimal token such as
                        // "256" or "-1" passes the length test but fails here and returns
                        // ERR_MESSAGE_NOT_SENT.
                        byMsg[iMsgLength] = byte.Parse(strToken, cultStyle);
                    }
                    catch
                    {
                        return (short)(m_eLastError = RP1210ErrorCodes.ERR_MESSAGE_NOT_SENT);
                    }

                    iMsgLength++;   //increment for the true message's length.
                }
            }
            while (sTokenLength != -1);

            // call the pass through function in the manufacture's library
            return RP1210_SendMessage(sClientID, byMsg, iMsgLength, sNotifyStatusOnTx, sBlockOnSend);
        }
        #endregion
    } // class VendorAPI 
} // namespace NS_RP1210API
