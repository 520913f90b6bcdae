/*
 * A Windows Forms main window for an RP1210 vehicle-bus adapter. At start it reads device sections
 * from drivers32.ini beside the executable, keeps only those whose driver file matches a vendor
 * the RP1210 API reports, fills the driver, device and protocol lists, and restores the last
 * choices saved in AppConfig.ini. The test button connects a client and starts a foreground read
 * thread, plus a send thread for some protocols. The read thread formats each received message
 * into the log list, writes it to a recording file under m_logLock while recording, and parses
 * J1708 and J1939 payloads into the vehicle and ECU fields shown in lbVehInfo. Both worker threads
 * poll the shared endThread event; Disconnect signals it and joins them before resetting the UI,
 * and it also runs on FormClosing.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using NS_RP1210API;
using NS_TorlalorValTool.Resources;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Globalization;

namespace NS_TorlalorValTool
{
   public partial class MainForm : Form
   {
      /// <summary>
      /// Fallback values handed to GetPrivateProfileString by the DisplaySelected methods when
      /// AppConfig.ini has no saved entry; DEFAULT_VENDOR is also a case label in
      /// btnCanBusStats_Click, so the bus-stats mapping depends on it.
      /// </summary>
      const string DEFAULT_VENDOR = "cil7r32";
      const string DEFAULT_DEVICE = "1";
      const string DEFAULT_PROTOCOL = "J1939:Channel=1;Baud=Auto";

      /// <summary>
      /// Manifest resource names of the LED images; if the assembly does not embed a resource under
      /// exactly this name, GetManifestResourceStream returns null and the LED image is left as it
      /// was.
      /// </summary>
      const string LED_RED = "NS_TorlalorValTool.LedRed.png";
      const string LED_GREEN = "NS_TorlalorValTool.LedGreen.png";

      /// <summary>
      /// Read from Application.StartupPath through DriverIniFile, so the file must sit next to the
      /// executable.
      /// </summary>
      const string DRIVERS_INI_32 = "drivers32.ini";

      /// <summary>
      /// Capacity of every StringBuilder passed to GetPrivateProfileString; that API truncates
      /// longer values to fit.
      /// </summary>
      const int INI_BUFFER_SIZE = 1024;

      const ushort RX_BUFF_BYTES = 16384;
      const ushort TX_BUFF_BYTES = 16384;

      /// <summary>
      /// Size of m_byRxBuff, which the driver fills on each read, and the starting capacity of
      /// strbBusMessage.
      /// </summary>
      const short RX_BUFF_SIZE = 2048;

      /// <summary>
      /// AddMessageToLogWindow keeps lbLogWindow at this many lines by dropping the oldest one
      /// first.
      /// </summary>
      const Byte MAX_DISPLAY_LINES = 7;
      /// <summary>
      /// FormatMessage starts here when the echo byte is present; bytes 0–3 are the timestamp
      /// FormatTimestamp reads, so without the echo byte it starts at 4.
      /// </summary>
      const Byte INDEX_TO_START = 5;

      const int MAX_ROWS = 250;

      /// <summary>
      /// After LoadRp1210 this holds only devices whose driver file matched a vendor; Connect,
      /// DisplayRp1210ApiVersion and lbDevices_SelectedIndexChanged index it with
      /// lbDevices.SelectedIndex.
      /// </summary>
      DeviceValues[] devices;

      /// <summary>
      /// Supplies the Vendors list shown in m_lbDrivers and the RP1210 INI path whose
      /// APIImplementations order is rewritten before each connection.
      /// </summary>
      RP1210API m_RP1210API = null;

      /// <summary>
      /// Set from the driver selection in m_lbDrivers_SelectedIndexChanged; every RP1210 call,
      /// including those on the worker threads, goes through this object.
      /// </summary>
      VendorAPI m_vendor = null;

      /// <summary>
      /// Minus one until a connection; the code treats any connect or disconnect result above 127
      /// as an error code rather than a client ID.
      /// </summary>
      short m_sClientID = -1;

      /// <summary>
      /// Changed only by Connect and Disconnect; it gates Disconnect, DisplayBaudRate and whether
      /// the test button connects or disconnects.
      /// </summary>
      bool m_bConnected = false;

      /// <summary>
      /// Created in Connect and joined and cleared in Disconnect; the send thread exists only for
      /// the protocols Connect picks out.
      /// </summary>
      Thread m_ReadThread;
      Thread m_SendThread;

      /// <summary>
      /// Filled by RP1210_ReadFormattedMsg on the read thread and then read by FormatMessage, the
      /// sniffer code and the parsers in the same loop pass.
      /// </summary>
      byte[] m_byRxBuff;

      /// <summary>
      /// Shown by PopulateVehicleInfo; the parsers overwrite them from the read thread and
      /// btnTest_Click resets all six to APP_NA after a disconnect.
      /// </summary>
      string m_strVehMake = Strings.APP_NA;
      string m_strVIN = Strings.APP_NA;
      string m_strECUMake = Strings.APP_NA;
      string m_strECUModel = Strings.APP_NA;
      string m_strECUSN = Strings.APP_NA;
      string m_strECUSW = Strings.APP_NA;

      /// <summary>
      /// Set by OnProtocolChange from the protocol text; it chooses the read flags, the parser, the
      /// sniffer lookup, the log file extension and whether a header is written.
      /// </summary>
      Protocols m_eProtocol;

      /// <summary>
      /// Boxed bytes already added to the sniffer list, so each value appears there once per
      /// connection; Connect clears it.
      /// </summary>
      ArrayList m_ItemsSeen;

      /// <summary>
      /// Set by ParsePID243 for MID 0x80; while it is non-null later engine identification messages
      /// are ignored, and Disconnect nulls it so the next connection captures it again.
      /// </summary>
      ComponentInfo m_EngineInfo = null;
      ComponentInfo m_VehMake = null;

      /// <summary>
      /// Current selections persisted by StoreSelectedAdapter, each keyed by the vendor file in
      /// AppConfig.ini.
      /// </summary>
      string m_sDevice;
      string m_sVendorFile;
      string m_sProtocolString;

      /// <summary>
      /// The MID 0x88 counterpart of m_EngineInfo, filled and reset the same way and passed to
      /// ComponentInfoDlg.
      /// </summary>
      ComponentInfo m_BrakesInfo = null;
      /// <summary>
      /// MultiSectionMessage entries still being assembled, matched by MID and PID in
      /// ParseMultiSectionPID and removed once their last section arrives.
      /// </summary>
      ArrayList multiSectionMessages;
      /// <summary>
      /// Text the driver writes on each read; the read loop empties it at the start of every pass
      /// and the parsers empty it as well.
      /// </summary>
      StringBuilder strbBusMessage;


      /// <summary>
      /// A new unsignaled event is made for each connection; both worker loops poll it with a zero
      /// timeout, so setting it stops them after their current call returns.
      /// </summary>
      ManualResetEvent endThread;

      /// <summary>
      /// Recording state: the path written, whether lines should be written, and the open writer,
      /// the last created and closed only by the record and stop handlers.
      /// </summary>
      string m_strLogFile = string.Empty;
      bool m_bIsRecording = false;
      StreamWriter m_fLogFile;
      // Held while the writer is created, written or closed: the read thread writes it.
      readonly object m_logLock = new object();
      /// <summary>
      /// Set when recording starts; UpdateRecordingTime measures elapsed time from it and
      /// AddFileHeader prints it.
      /// </summary>
      DateTime startTime;


      /// <summary>
      /// The caption before the version suffix is appended, used as the title of message boxes.
      /// </summary>
      private string m_TitleText = string.Empty;

      public MainForm()
      {
         InitializeComponent();

         // The read thread's list writes go to the UI thread. This check stays off as the tool
         // shipped with it.
         Control.CheckForIllegalCrossThreadCalls = false;

         // Captured here, before the version is appended to Text further down, so dialog titles
         // carry the plain caption.
         m_TitleText = this.Text;

         // When drivers32.ini yields no devices the action buttons are disabled and the rest of
         // the setup is skipped, leaving the RP1210 API, the buffers and the lists unset.
         if (!ReadDataFromIniFile(out devices))
         {
            System.Windows.Forms.MessageBox.Show(this, "No DRIVERS32 INI file found", this.TitleText, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            this.btnTest.Enabled = false;
            this.btnSettings.Enabled = false;
            this.btnComponentInfo.Enabled = false;
            this.btnCanBusStats.Enabled = false;
         }
         else
         {
            // LoadRp1210 replaces the devices field with the subset whose driver file matches a
            // vendor.
            LoadRp1210(devices);

            Stream imStream = null;

            m_RP1210API = new RP1210API();

            this.btnStop.Enabled = false;
            this.btnRecord.Enabled = false;
            // LastError of the new API object reports whether the RP1210 INI could be read; on
            // failure the buttons are disabled and the lists stay empty.
            if (RP1210ErrorCodes.ERR_NOERRORS != m_RP1210API.LastError)
            {
               System.Windows.Forms.MessageBox.Show(this, "No RP121032 INI file found.\nCheck to see if RP12010 drivers are installed.", this.TitleText, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
               this.btnTest.Enabled = false;
               this.btnSettings.Enabled = false;
               this.btnComponentInfo.Enabled = false;
               this.btnCanBusStats.Enabled = false;
            }
            else
            {
               if (null == m_RP1210API.Vendors)
               {
                  System.Windows.Forms.MessageBox.Show(this, "Error retrieving Vendors list from the RP121032 INI file.", this.TitleText, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign);
                  return;
               }

               // Allocated here, before any connection can start the read thread that writes into
               // it.
               m_byRxBuff = new Byte[RX_BUFF_SIZE];

               m_ItemsSeen = new ArrayList();

               // Test and Settings stay disabled until OnProtocolChange sees both a protocol and a
               // device selected.
               this.btnSettings.Enabled = false;
               this.btnTest.Enabled = false;


               multiSectionMessages = new ArrayList();
               strbBusMessage = new StringBuilder(RX_BUFF_SIZE);

               // A missing resource leaves the LED without an image rather than failing.
               imStream = this.GetType().Assembly.GetManifestResourceStream(LED_RED);
               if (imStream != null)
               {
                  Bitmap bLed = new Bitmap(imStream);
                  imStream.Close();
                  ConnectionLED.Image = bLed;
               }

               this.lblConnectionStatus.Text = Strings.APP_NOT_CONNECTED;
               this.Text += "    v" + Application.ProductVersion;
               // Vendors are added in their API order, so m_lbDrivers_SelectedIndexChanged can
               // index Vendors with the list's SelectedIndex and DisplaySelectedVendor can cast
               // each item back to VendorAPI.
               for (int vendorNum = 0; vendorNum < m_RP1210API.Vendors.Length; vendorNum++)
               {
                  m_lbDrivers.Items.Add(m_RP1210API.Vendors[vendorNum]);
               }

               // Shows the six rows with their APP_NA starting values.
               PopulateVehicleInfo();

               ResetTimer();

               // The vendor is restored first because selecting it refills the device and protocol
               // lists; device and protocol are restored only if a saved vendor was found in the
               // list.
               DisplaySelectedVendor();

               if (!string.IsNullOrEmpty(m_sVendorFile))
               {
                  DisplaySelectedDevice();
                  DisplaySelectedProtocol();
               }

               // Enables the three selectors and disables record and stop, the not-connected
               // layout.
               SetConnectionControls(true);

               this.ActiveControl = this.btnTest;

               // Not connected yet, so this only clears the baud label.
               DisplayBaudRate();

            }
         }
      }

      /// <summary>
      /// Returns false when the INI yields no sections or none has a Device entry; devicesFromFile
      /// is then null.
      /// </summary>
      private bool ReadDataFromIniFile(out DeviceValues[] devicesFromFile)
      {
         // Sections without a Device key are skipped; for the rest, each getter fills its field
         // only when the key is present, so absent keys leave defaults.
         List<DeviceValues> lstDevices = new List<DeviceValues>();

         // See if the drivers32.ini file exists.
         String[] sectionNames = GetSectionNames();
         if (sectionNames == null)
         {
            devicesFromFile = null;
            return false;
         }

         // GetDevice also adds the device name to lbDevices as a side effect, so the list fills
         // while the file is read.
         foreach (var driver in sectionNames)
         {
            DeviceValues deviceValues = new DeviceValues();
            if (GetDevice(ref deviceValues, driver))
            {
               GetDriver(ref deviceValues, driver);
               GetProtocols(ref deviceValues, driver);
               GetDeviceNumber(ref deviceValues, driver);
               GetRegistryName(ref deviceValues, driver);
               lstDevices.Add(deviceValues);
            }
         }

         if (lstDevices.Count > 0)
         {
            devicesFromFile = lstDevices.ToArray();
         }
         else
         {
            devicesFromFile = null;
         }

         // True exactly when at least one section had a Device key.
         return devicesFromFile != null;
      }


      /// <summary>
      /// Marks each file device valid when its driver file equals a vendor's VendorFile regardless
      /// of case, records that vendor's index, and rebuilds the devices field from the valid ones
      /// in file order. For example three file devices of which only the second matches give
      /// devices of length one holding that entry.
      /// </summary>
      private void LoadRp1210(DeviceValues[] devicesFromFile)
      {
         m_RP1210API = new RP1210API();
         // Without a vendor list it reports the missing INI and returns, leaving the devices field
         // as it was.
         if (null == m_RP1210API.Vendors)
         {
            MessageBox.Show(this, "Cannot find the file \"" + m_RP1210API.Rp1210IniFile + "\".", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
         }

         uint iVendor = 0;
         uint iValidDevices = 0;
         for (uint iDevice = 0; iDevice < devicesFromFile.Length; iDevice++)
         {
            devicesFromFile[iDevice].valid = false;

            // check vendor
            for (iVendor = 0; iVendor < m_RP1210API.Vendors.Length; iVendor++)
            {
               // Upper-casing both sides makes this a case-insensitive equality test; the first
               // matching vendor wins and the inner loop stops.
               if (0 == m_RP1210API.Vendors[iVendor].VendorFile.ToUpper().CompareTo(devicesFromFile[iDevice].driverFile.ToUpper()))
               {
                  devicesFromFile[iDevice].vendorNumber = iVendor;
                  devicesFromFile[iDevice].valid = true;
                  iValidDevices++;
                  break;
               }
            }

            if (!devicesFromFile[iDevice].valid)
            {
               // Removes the unmatched name that GetDevice added to lbDevices.
               lbDevices.Items.Remove(devicesFromFile[iDevice].deviceName);
               devicesFromFile[iDevice].valid = false;
            }
         }

         iVendor = 0;
         // Sized by the count from the first pass, so the second pass fills it exactly with no
         // gaps.
         devices = new DeviceValues[iValidDevices];
         for (uint iDevice = 0; iDevice < devicesFromFile.Length; iDevice++)
         {
            if (devicesFromFile[iDevice].valid)
            {
               devices[iVendor++] = devicesFromFile[iDevice];
            }
         }
      }

      /// <summary>
      /// Rebuilds the six rows from the current vehicle and ECU fields; the tab runs align the
      /// values into one column of the multi-column list.
      /// </summary>
      private void PopulateVehicleInfo()
      {
         // The read thread's parsers call this too: the list is filled on the UI thread.
         if (this.InvokeRequired)
         {
            // BeginInvoke queues the call without waiting, so a parser on the read thread never
            // blocks on the UI thread.
            this.BeginInvoke(new MethodInvoker(PopulateVehicleInfo));
            return;
         }

         lbVehInfo.Items.Clear();

         // The resource string holds its tabs as "@" characters, turned into real tabs here.
         string vehMakeTabs = Strings.APP_VEH_MAKE_TABS.Replace("@", "\t");

         lbVehInfo.Items.Add(Strings.APP_VEH_MAKE + vehMakeTabs + m_strVehMake);
         lbVehInfo.Items.Add("VIN" + "\t\t\t\t\t" + m_strVIN);
         lbVehInfo.Items.Add(Strings.APP_ECU_MAKE + "\t\t\t\t" + m_strECUMake);
         lbVehInfo.Items.Add(Strings.APP_ECU_MODEL + "\t\t\t\t" + m_strECUModel);
         lbVehInfo.Items.Add(Strings.APP_ECU_SN + "\t\t\t" + m_strECUSN);
         lbVehInfo.Items.Add(Strings.APP_ECU_SW_VER + "\t\t\t" + m_strECUSW);
      }

      /// <summary>
      /// Reads the Driver key; LoadRp1210 compares this value with each vendor's VendorFile, and
      /// the field is left unchanged when the call returns false.
      /// </summary>
      private void GetDriver(ref DeviceValues deviceFromFile, string section)
      {
         StringBuilder returnedString = new StringBuilder(INI_BUFFER_SIZE);
         // Get the name of the driver
         if (NativeMethods.GetPrivateProfileString(section, "Driver", string.Empty, returnedString, returnedString.Capacity, Application.StartupPath + "\\" + DriverIniFile))
         {
            deviceFromFile.driverFile = returnedString.ToString();
         }
      }


      /// <summary>
      /// Builds a path under the Uninstall registry key, which DisplayRp1210ApiVersion opens under
      /// LocalMachine; an empty string there selects the other version fallback.
      /// </summary>
      private void GetRegistryName(ref DeviceValues deviceFromFile, string section)
      {
         StringBuilder returnedString = new StringBuilder(INI_BUFFER_SIZE);

         // Get the name of the driver
         if (NativeMethods.GetPrivateProfileString(section, "InstallRegName", "", returnedString, returnedString.Capacity, Application.StartupPath + "\\" + DriverIniFile))
         {
            deviceFromFile.registryInstallLocation = "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + returnedString.ToString();
         }
         else
         {
            deviceFromFile.registryInstallLocation = string.Empty;
         }
      }

      /// <summary>
      /// Splits a comma list, so "1,2" becomes {1, 2}; Convert.ToUInt32 accepts surrounding spaces
      /// but throws on any non-numeric entry, and that exception is not caught in the file-reading
      /// path.
      /// </summary>
      private void GetDeviceNumber(ref DeviceValues deviceFromFile, string section)
      {
         StringBuilder returnedString = new StringBuilder(INI_BUFFER_SIZE);

         // Get the device number
         if (NativeMethods.GetPrivateProfileString(section, "DeviceNumber", "", returnedString, returnedString.Capacity, Application.StartupPath + "\\" + DriverIniFile))
         {
            string[] sTemp = returnedString.ToString().Split(',');
            deviceFromFile.deviceNumber = new uint[sTemp.Length];
            for (int i = 0; i < sTemp.Length; i++)
            {
               deviceFromFile.deviceNumber[i] = Convert.ToUInt32(sTemp[i]);
            }
         }
      }

      // This reads in both joined strings. Capital letters match IDs to Protocols E.g. A1, A2, B1
      private void GetProtocols(ref DeviceValues deviceFromFile, string section)
      {
         StringBuilder returnedString = new StringBuilder(INI_BUFFER_SIZE);

         // Get the device Protocols
         if (NativeMethods.GetPrivateProfileString(section, "Protocols", "", returnedString, returnedString.Capacity, Application.StartupPath + "\\" + DriverIniFile))
         {
            // Order is kept, so lbProtocols shows the entries in file order and Connect passes the
            // one at lbProtocols.SelectedIndex to ClientConnect.
            string[] sTemp = returnedString.ToString().Split(',');
            deviceFromFile.protocol = new string[sTemp.Length];
            deviceFromFile.protocol = sTemp;
         }
      }

      /// <summary>
      /// Returns false for a section with no Device key, which makes ReadDataFromIniFile skip the
      /// section entirely.
      /// </summary>
      private bool GetDevice(ref DeviceValues deviceFromFile, string section)
      {
         StringBuilder returnedString = new StringBuilder(INI_BUFFER_SIZE);

         // Get the device name
         if (NativeMethods.GetPrivateProfileString(section, "Device", "", returnedString, returnedString.Capacity, Application.StartupPath + "\\" + DriverIniFile))
         {
            this.lbDevices.Items.Add(returnedString.ToString());
            deviceFromFile.deviceName = returnedString.ToString();
         }
         else
         {
            return false;
         }
         return true;
      }

      /// <summary>
      /// The API writes the names separated by NULs with an extra closing NUL and returns the
      /// length without that final terminator, so "A\0B\0" trims to "A\0B" and splits into "A" and
      /// "B".
      /// </summary>
      private string[] GetSectionNames()
      {
         uint MAX_BUFFER = 32767;

         // The unmanaged buffer is freed on both the empty and the success path.
         IntPtr pReturnedString = Marshal.AllocCoTaskMem((int)MAX_BUFFER);

         uint bytesReturned = NativeMethods.GetPrivateProfileSectionNames(pReturnedString, MAX_BUFFER, Application.StartupPath + "\\" + DriverIniFile);
         // Zero means a missing file or a file with no sections; the caller treats the null as no
         // devices.
         if (bytesReturned == 0)
         {
            Marshal.FreeCoTaskMem(pReturnedString);
            return null;
         }

         var local = Marshal.PtrToStringAnsi(pReturnedString, (int)bytesReturned).ToString();
         Marshal.FreeCoTaskMem(pReturnedString);

         //use of Substring to remove excess Chr(0)
         return local.Substring(0, local.Length - 1).Split('\0');
      }

      /// <summary>
      /// Codes up to 127 return an empty string. Above 127, with bDisplay true a message box shows
      /// the vendor's text (or an unrecognized-code notice) and empty is returned; with bDisplay
      /// false the description is returned, which is how the read thread logs errors.
      /// </summary>
      public string DisplayError(short sError, bool bDisplay)
      {
         StringBuilder strbErrDescr = new StringBuilder(512);

         if (sError > 127)
         {
            // Needs m_vendor set; the vendor's own call supplies the description text.
            short s = m_vendor.RP1210_GetErrorMsg(sError, strbErrDescr);
            if (true == bDisplay)
            {
               if (s != (short)RP1210ErrorCodes.ERR_NOERRORS)
               {
                  System.Windows.Forms.MessageBox.Show(this, "Unrecognized Error Code: " + sError.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
               }
               else
               {
                  System.Windows.Forms.MessageBox.Show(this, "Received Error Code: " + sError.ToString() + "\n" + strbErrDescr.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
               }
            }
            else
            {
               return strbErrDescr.ToString();
            }
         }
         return string.Empty;
      }

      /// <summary>
      /// First asks the driver through ReadDetailedVersion, where zero is success; otherwise it
      /// falls back to the DisplayVersion value in the registry, showing its first space-separated
      /// token, so "3.2 build 5" becomes "v 3.2".
      /// </summary>
      private void DisplayRp1210ApiVersion()
      {
         StringBuilder strbAppName = new StringBuilder(17);
         StringBuilder strbAppVerInfo = new StringBuilder(17);
         StringBuilder strbApiVerInfo = new StringBuilder(17);

         if (m_vendor.RP1210_ReadDetailedVersion(m_sClientID, strbAppName, strbApiVerInfo, strbAppVerInfo) == 0)
         {
            this.lblVersionDrivers.Text = strbApiVerInfo.ToString();
            if (strbAppVerInfo.Length > 0)
            {
               this.lblFirmwareVersion.Text = strbAppVerInfo.ToString();
            }
            else
            {
               this.lblFirmwareVersion.Text = Strings.APP_NA;
            }
            return;
         }

         // The path built by GetRegistryName for the device at the same list index.
         string regKey = this.devices[lbDevices.SelectedIndex].registryInstallLocation;
         if (regKey.Length > 0)
         {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(regKey);
            if (null == key)
            {
               this.lblVersionDrivers.Text = Strings.APP_NA;
            }
            else
            {
               string[] ver = ((string)key.GetValue("DisplayVersion")).Split(' ');
               this.lblVersionDrivers.Text = "v " + ver[0];
               key.Close();
            }
         }
         else
         {
            // With no registry path configured the version comes from DisplayDriverVersion64Bit
            // instead.
            DisplayDriverVersion64Bit();
         }
      }

      /// <summary>
      /// For RP1210A or unknown implementations it appends APP_NA to the label's current text;
      /// otherwise it repeats the detailed version query and writes lblDriverVersion and, when
      /// present, the firmware label.
      /// </summary>
      private void DisplayDriverVersion64Bit()
      {
         if (m_vendor.RP1210 == Implementations.RP1210A || m_vendor.RP1210 == Implementations.Unknown)
         {
            this.lblDriverVersion.Text = lblDriverVersion.Text + " " + Strings.APP_NA;
         }
         else
         {
            StringBuilder strbAppName = new StringBuilder(17);
            StringBuilder strbAppVerInfo = new StringBuilder(17);
            StringBuilder strbApiVerInfo = new StringBuilder(17);

            if (m_vendor.RP1210_ReadDetailedVersion(m_sClientID, strbAppName, strbApiVerInfo, strbAppVerInfo) == 0)
            {
               this.lblDriverVersion.Text = strbApiVerInfo.ToString();
               if (strbAppVerInfo.Length > 0)
               {
                  this.lblFirmwareVersion.Text = strbAppVerInfo.ToString();
               }
            }
         }
      }

      /// <summary>
      /// Sends command 45 with a 17-byte buffer and reads the reply as ASCII digits up to the first
      /// zero byte, shown in kbps by integer division: "500000" gives "baud: 500 kbps", and
      /// unparseable text gives "baud: 0 kbps". AddFileHeader reads the part after the colon, so
      /// the label must keep this "baud: N kbps" form.
      /// </summary>
      private void DisplayBaudRate()
      {
         if (!this.m_bConnected)
         {
            this.lblBaud.Text = string.Empty;
            return;
         }

         // J1939 and CAN are queried under any implementation; ISO15765 is queried only under
         // RP1210C, and every other protocol gets an empty label.
         if ((m_vendor.RP1210 == Implementations.RP1210C
             && (m_eProtocol == Protocols.J1939 || m_eProtocol == Protocols.ISO15765))
             || (m_eProtocol == Protocols.J1939 || m_eProtocol == Protocols.CAN))
         {
            byte[] cmd = new byte[17];
            m_vendor.RP1210_SendCommand(45, m_sClientID, cmd, (short)cmd.Length);
            StringBuilder strbCmd = new StringBuilder();
            for (int i = 0; i < cmd.Length; i++)
            {
               if (cmd[i] == 0)
               {
                  break;
               }
               strbCmd.Append((char)cmd[i]);
            }
            int iBaud = 0;
            int.TryParse(strbCmd.ToString(), out iBaud);
            this.lblBaud.Text = "baud: " + (iBaud / 1000).ToString() + " kbps";
         }
         else
         {
            this.lblBaud.Text = string.Empty;
         }
      }

      /// <summary>
      /// Connects the selected device and protocol, switches the UI to the connected state, sends
      /// the driver setup commands, and starts the worker threads; any setup command failure is
      /// reported and the connection torn down again.
      /// </summary>
      private bool Connect()
      {
         if ((m_lbDrivers.SelectedItem == null) || (lbProtocols.SelectedItem == null) || (lbDevices.SelectedItem == null))
         {
            System.Windows.Forms.MessageBox.Show(this, "Must select driver, protocol, and device.", this.TitleText, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign);
            return false;
         }

         // Initialize loads the vendor DLL; the two load errors get their own messages, and any
         // other failure returns false without a message.
         RP1210ErrorCodes result = m_vendor.Initialize();

         if (result != RP1210ErrorCodes.ERR_NOERRORS)
         {
            if (result == RP1210ErrorCodes.API_DLL_NOT_LOADED)
            {
               System.Windows.Forms.MessageBox.Show(this, "Could Not Load: " + devices[lbDevices.SelectedIndex].driverFile + ".dll", "DLL Load Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (result == RP1210ErrorCodes.API_FUNCTIONS_NOT_INITIALIZED)
            {
               System.Windows.Forms.MessageBox.Show(this, "Not all API functions initialized.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return false;
         }

         // The device list holds Device items from the vendor, so the cast and DeviceID come from
         // that object.
         Int16 nDeviceId = (Int16)((Device)this.lbDevices.SelectedItem).DeviceID;
         string sProtocol = this.devices[lbDevices.SelectedIndex].protocol[lbProtocols.SelectedIndex];
         // Puts this vendor first in the APIImplementations list of the RP1210 INI before the
         // client is connected.
         this.FixRp1210IniFile(this.m_RP1210API.Rp1210IniFile, "RP1210Support", "APIImplementations", m_vendor.VendorFile);
         // For a driver whose text contains "CIL7R32", a short-lived connection with the "NULL"
         // protocol reads the cable ID and shows it as six hex digits (0x1A2B shows as "001A2B")
         // before the real connection is made.
         if (m_lbDrivers.SelectedItem.ToString().Contains("CIL7R32") == true)
         {
            m_sClientID = m_vendor.RP1210_ClientConnect(0, nDeviceId, "NULL", 1200, 1200, 0);
            if (ClientID <= 127)
            {
               uint cableId = this.ReadCableID();
               lblCableID.Invoke((MethodInvoker)(() =>
               {
                  lblCableID.Text = string.Format("{0:X6}", cableId);
               }));
               m_vendor.RP1210_ClientDisconnect(m_sClientID);
               m_sClientID = 0;
            }
         }
         // The real connection; its result is either the client ID or, above 127, an error code.
         m_sClientID = m_vendor.RP1210_ClientConnect(0, nDeviceId, sProtocol, 0, 0, 0);

         if (m_sClientID > 127)
         {
            DisplayError(m_sClientID, true);
            return false;
         }

         // GetChannel gives the channel text used in trace lines and the log header.
         this.ConnectedChannel = this.GetChannel(sProtocol);
         // Clear list boxes
         this.lbLogWindow.Items.Clear();
         this.lbSnifferWindow.Items.Clear();
         this.m_ItemsSeen.Clear();
         SetConnectionControls(false);
         Stream imStream = this.GetType().Assembly.GetManifestResourceStream(LED_GREEN);
         if (imStream != null)
         {
            Bitmap b1 = new Bitmap(imStream);
            imStream.Close();
            this.ConnectionLED.Image = b1;
            this.ConnectionLED.Refresh();
         }

         lblConnectionStatus.Text = Strings.APP_CONNECTED;
         lblConnectionStatus.Refresh();
         btnTest.Text = Strings.APP_STOP_TEST;
         this.m_bConnected = true;

         DisplayBaudRate();
         // The read thread starts only after both commands return success.
         byte[] byArray = { 1 };
         Int16 sRet = m_vendor.RP1210_SendCommand(16, m_sClientID, byArray, 1);
         // The read thread starts only after both commands succeed. A failure of either command
         // tears the new connection down again.
         if (sRet == (short)RP1210ErrorCodes.ERR_NOERRORS)
         {
            sRet = m_vendor.RP1210_SendCommand(3, m_sClientID, null, 0);
            if (sRet == (short)RP1210ErrorCodes.ERR_NOERRORS)
            {
               endThread = new ManualResetEvent(false);
               m_ReadThread = new Thread(new ThreadStart(this.ReadThread));
               // A foreground thread keeps the process alive until it ends, which is why
               // Disconnect, also the FormClosing handler, signals and joins it.
               m_ReadThread.IsBackground = false;
               m_ReadThread.Start();
               string protocol = this.lbProtocols.SelectedItem.ToString();
               // Only protocol texts naming 1850, 9141 or OBDII get the periodic sender.
               if (protocol.IndexOf("1850") > -1 || protocol.IndexOf("9141") > -1 || protocol.IndexOf("OBDII") > -1)
               {
                  //J1850 and 9141 need to have traffic for there to be a response
                  m_SendThread = new Thread(this.SendThread);
                  m_SendThread.Start();
               }
            }
         }
         // m_bConnected is already true here, so Disconnect really disconnects the client and
         // joins any thread that was started.
         if (sRet != (short)RP1210ErrorCodes.ERR_NOERRORS)
         {
            DisplayError(sRet, true);
            Disconnect(this.btnTest, new FormClosingEventArgs(CloseReason.None, false));
            return false;
         }

         // For ISO15765 three fixed command-9 payloads are sent after the threads start; their
         // results are not checked.
         if (this.m_eProtocol == Protocols.ISO15765)
         {
            byte[] byArray2 = { 0, 0, 0, 0xFF, 0xFF, 0, 0, 0, 0x07, 0xE0, 0 };
            byte[] byArray3 = { 0, 0, 0, 0xFF, 0xFF, 0, 0, 0, 0x07, 0xE8, 0 };
            byte[] byArray4 = { 0, 0, 0, 0xFF, 0xFF, 0, 0, 0, 0x05, 0xE8, 0 };

            m_vendor.RP1210_SendCommand(9, m_sClientID, byArray2, (short)byArray2.Length);
            m_vendor.RP1210_SendCommand(9, m_sClientID, byArray3, (short)byArray3.Length);
            m_vendor.RP1210_SendCommand(9, m_sClientID, byArray4, (short)byArray4.Length);
         }
         // Record and stop become usable only after a fully successful connection.
         btnStop.Enabled = true;
         btnRecord.Enabled = true;
         return true;
      }

      /// <summary>
      /// Takes the first ";"-separated part of the lower-cased string and returns what follows its
      /// first "=": "J1939:Channel=2;Baud=Auto" gives "2". A first part with no "=" gives "1", and
      /// any returned value is lower case.
      /// </summary>
      private string GetChannel(string protocol)
      {
         var portArguments = protocol.ToLower().Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
         if (portArguments.Length > 0)
         {
            var arg = portArguments[0].Split('=');
            if (arg.Length > 1)
            {
               return arg[1];
            }
         }
         return "1";
      }

      /// <summary>
      /// Does nothing when not connected, so the second call from btnClose_Click followed by
      /// FormClosing is harmless.
      /// </summary>
      private void Disconnect(object sender, System.Windows.Forms.FormClosingEventArgs e)
      {
         if (!m_bConnected)
         {
            return;
         }

         short status = 0;
         Stream imStream = null;

         // The client is disconnected before the threads are told to stop; an error code above 127
         // is shown, but the rest of the teardown still runs.
         status = m_vendor.RP1210_ClientDisconnect(m_sClientID);

         if (status > 127)
         {
            this.DisplayError(status, true);
         }
         if (this.endThread != null)
         {
            // Both worker loops see the event on their next poll; Join then waits out the current
            // read or, for the sender, up to its one-second sleep.
            this.endThread.Set();
         }
         if (m_ReadThread != null)
         {
            m_ReadThread.Join();
            this.m_ReadThread = null;
         }
         if (m_SendThread != null)
         {
            m_SendThread.Join();
            this.m_SendThread = null;
         }

         // Re-enables the selectors and disables record and stop.
         SetConnectionControls(true);

         this.lblVersionDrivers.Text = string.Empty;
         // Failures while reloading the red LED are ignored so the teardown still finishes.
         try
         {
            imStream = this.GetType().Assembly.GetManifestResourceStream(LED_RED);
            if (imStream != null)
            {
               Bitmap b = new Bitmap(imStream);
               imStream.Close();
               this.ConnectionLED.Image = b;
            }
         }
         catch
         {
         }
         this.lblConnectionStatus.Text = Strings.APP_NOT_CONNECTED;
         this.m_bConnected = false;
         this.btnTest.Text = Strings.APP_START_TEST;
         // Component info and bus stats need a live connection.
         this.btnComponentInfo.Enabled = false;
         this.btnCanBusStats.Enabled = false;

         DisplayBaudRate();

         // Clearing these lets the next connection capture fresh engine and brake data and start
         // its timestamps from a new base.
         m_EngineInfo = null;
         m_BrakesInfo = null;
         FirstMessageTimeStampMilliseconds = 0;
      }


      /// <summary>
      /// The selectors and the record and stop buttons are always set to opposite states.
      /// </summary>
      private void SetConnectionControls(bool enabled)
      {
         this.m_lbDrivers.Enabled = enabled;
         this.lbDevices.Enabled = enabled;
         this.lbProtocols.Enabled = enabled;

         this.btnStop.Enabled = !enabled;
         this.btnRecord.Enabled = !enabled;
      }

      /// <summary>
      /// Loops until endThread is set: reads one message, logs and optionally records it, then
      /// updates the sniffer list and parsers for J1708 and J1939.
      /// </summary>
      private void ReadThread()
      {
         short nBytes;

         // The byte at this index is the value looked up through MIDs for J1708 or SAs for J1939
         // in the sniffer list.
         byte DEFAULT_MID_OFFSET = this.m_eProtocol == Protocols.J1708 ? (byte)5 : (byte)9;
         string[] m_messages = new string[] { };
         string vectorMessage = string.Empty;

         // Numbers the trace lines from 1 for each connection, since the thread and this counter
         // start over with each Connect.
         UInt64 currentMessageNumber = 0;

         while (!endThread.WaitOne(0, false))
         {
            // Emptied each pass so text from a previous message is never taken for the current
            // one.
            this.strbBusMessage.Length = 0;

            if (this.m_eProtocol == Protocols.J1939)
            {
               nBytes = m_vendor.RP1210_ReadFormattedMsg(m_sClientID, m_eProtocol, strbBusMessage, 1, true, false, true, m_byRxBuff);
            }
            else if (this.m_eProtocol == Protocols.CAN)
            {
               nBytes = m_vendor.RP1210_ReadFormattedMsg(m_sClientID, m_eProtocol, strbBusMessage, 1, true, true, true, m_byRxBuff);
            }
            else if (this.m_eProtocol == Protocols.J1708)
            {
               nBytes = m_vendor.RP1210_ReadFormattedMsg(m_sClientID, m_eProtocol, strbBusMessage, 1, true, true, true, m_byRxBuff);
            }
            else
            {
               nBytes = m_vendor.RP1210_ReadFormattedMsg(m_sClientID, m_eProtocol, strbBusMessage, 1, false, false, true, m_byRxBuff);
            }

            // A positive count means a message, zero means none, and a negative value is a negated
            // error code: -130 becomes 130 and its description is logged.
            if (nBytes > 0)
            {
               if (0 != strbBusMessage.Length)
               {
                  if (m_eProtocol == Protocols.J1939 || m_eProtocol == Protocols.CAN)
                  {
                     // J1939 and CAN lines are rebuilt from the raw bytes as timestamped hex with
                     // the echo byte skipped, then split on spaces for CreateVectorMessage.
                     m_messages = this.FormatMessage(true, true, true, m_byRxBuff, nBytes).Split(' ');
                     // Shorter splits cannot fill the header elements CreateVectorMessage reads,
                     // so they are neither shown nor recorded.
                     if (m_messages.Length >= 8)
                     {
                        vectorMessage = CreateVectorMessage(++currentMessageNumber, m_messages);
                        AddMessageToLogWindow(vectorMessage);
                     }
                  }
                  else
                  {
                     // Other protocols show the driver's own formatted text.
                     AddMessageToLogWindow(this.strbBusMessage.ToString());
                  }

                  // The lock keeps the record and stop handlers from creating or closing the
                  // writer mid-write. J1708 records the driver text, J1939 and CAN record the
                  // trace line, and other protocols are shown but not recorded.
                  lock (m_logLock)
                  {
                     if (m_bIsRecording && m_fLogFile != null)
                     {
                        if (m_eProtocol == Protocols.J1708)
                        {
                           m_fLogFile.WriteLine(strbBusMessage.ToString());
                        }
                        else if ((m_eProtocol == Protocols.J1939 || m_eProtocol == Protocols.CAN) && m_messages.Length >= 8)
                        {
                           m_fLogFile.WriteLine(vectorMessage);
                        }
                     }
                  }
               }

               // J1708 and J1939 also feed the sniffer list and parsers; CAN and the rest are only
               // logged.
               if (m_eProtocol == Protocols.J1708)
               {
                  if (m_byRxBuff.Length > DEFAULT_MID_OFFSET)
                  {
                     if (!m_ItemsSeen.Contains(m_byRxBuff[DEFAULT_MID_OFFSET]))
                     {
                        m_ItemsSeen.Add(m_byRxBuff[DEFAULT_MID_OFFSET]);
                        string strByte = string.Format("0x{0:X2}", m_byRxBuff[DEFAULT_MID_OFFSET]);
                        string sniffed = strByte.PadLeft(3) + " - " + MIDs.GetDescription(m_byRxBuff[DEFAULT_MID_OFFSET]);
                        // The text is built on this thread and only the list insert is queued to
                        // the UI thread, without waiting.
                        this.BeginInvoke((MethodInvoker)(() => lbSnifferWindow.Items.Add(sniffed)));
                     }
                     ParseMessage(m_byRxBuff, (UInt16)nBytes);
                  }
               }
               else if (m_eProtocol == Protocols.J1939)
               {
                  if (m_byRxBuff.Length > DEFAULT_MID_OFFSET)
                  {
                     if (!m_ItemsSeen.Contains(m_byRxBuff[DEFAULT_MID_OFFSET]))
                     {
                        m_ItemsSeen.Add(m_byRxBuff[DEFAULT_MID_OFFSET]);
                        string sniffed = m_byRxBuff[DEFAULT_MID_OFFSET].ToString().PadLeft(3) + " - " + SAs.GetDescription(m_byRxBuff[DEFAULT_MID_OFFSET]);
                        this.BeginInvoke((MethodInvoker)(() => lbSnifferWindow.Items.Add(sniffed)));
                     }
                     ParseMessageJ1939(m_byRxBuff, (UInt16)nBytes);
                  }
               }
            }
            else if (nBytes < 0)
            {
               nBytes = (short)(nBytes * -1);
               AddMessageToLogWindow(DisplayError(nBytes, false));
            }
         }
      }

      /// <summary>
      /// Builds one trace line: a six-wide message number with ")", the timestamp padded to 14, the
      /// channel, "Rx", the identifier, the data length in hex, and the data bytes.
      /// </summary>
      private string CreateVectorMessage(ulong currentMessageNumber, string[] messageArray)
      {
         string strVectorMessage = currentMessageNumber.ToString().PadLeft(6) + ")";

         strVectorMessage += messageArray[0].ToString().PadLeft(14);
         strVectorMessage += " " + this.ConnectedChannel.PadRight(3) + " ";

         strVectorMessage += " Rx    ";

         // Data bytes start at element 7 for J1939 and 6 for CAN, after the timestamp and the
         // header elements.
         int headerIndex = this.m_eProtocol == Protocols.J1939 ? 7 : 6;

         if (this.m_eProtocol == Protocols.J1939)
         {
            // The J1939 identifier is assembled from split elements 4 (the priority, shifted into
            // the top bits with the data page of element 3), 2, 1 and 5 in that order, and the CAN
            // identifier from elements 2–5 as received. Changing the FormatMessage flags or start
            // index shifts these positions.
            strVectorMessage += ((Convert.ToByte(messageArray[4], 16) & 7) << 2 | Convert.ToByte(messageArray[3], 16) & 3).ToString("X2");
            // For elements 1–5 of "EE", "FE", "00", "06", "00", the first byte is (6 & 7) << 2 |
            // (0 & 3) = 0x18, giving the identifier "18FEEE00".
            strVectorMessage += messageArray[2];
            strVectorMessage += messageArray[1];
            strVectorMessage += messageArray[5];
         }
         else
         {
            strVectorMessage += messageArray[2];
            strVectorMessage += messageArray[3];
            strVectorMessage += messageArray[4];
            strVectorMessage += messageArray[5];
         }

         strVectorMessage += " -  ";

         // The length is the element count after the header in hex without padding, so 20 J1939
         // elements give 13, written "D".
         strVectorMessage += String.Format("{0:X}    ", messageArray.Length - headerIndex);

         for (int i = headerIndex; i < messageArray.Length; i++)
         {
            // Empty elements are left out of the data, though the length above counted them.
            if (messageArray[i] != string.Empty)
            {
               strVectorMessage += messageArray[i].ToString() + " ";
            }
         }

         return strVectorMessage;
      }

      // From the RP1210 API specs
      public string FormatMessage(bool bIncludeTimeStamp, bool bHex, bool bEchoByte, byte[] byMsg, Int16 sMsgLength)
      {
         // With the timestamp flag and more than three bytes, the time since the first message of
         // the connection leads the line.
         double lineTimestamp;

         string curByte;
         StringBuilder lineData = new StringBuilder();

         if ((bIncludeTimeStamp == true) && (sMsgLength > 3))
         {

            // FormatTimestamp also appends a clock-style text, which the Clear below discards;
            // only its millisecond value is used.
            lineTimestamp = this.FormatTimestamp(byMsg, lineData);

            // The first message becomes the base, so a first raw value of 5000 ms prints 0000.000
            // and a later 5012.5 prints 0012.500.
            if (FirstMessageTimeStampMilliseconds == 0)
            {
               FirstMessageTimeStampMilliseconds = lineTimestamp;
            }
            lineTimestamp -= FirstMessageTimeStampMilliseconds;

            curByte = lineTimestamp.ToString("0000.000");
            lineData.Clear();
            lineData.Append(lineTimestamp.ToString("0000.000") + " ");
         }
         // With hex, bytes are two uppercase digits (10 is "0A"); without it, three decimal digits
         // (7 is "007"); single spaces separate bytes.
         for (int i = (bEchoByte == true) ? (int)INDEX_TO_START : 4; i < sMsgLength; i++)
         {
            try
            {
               if (bHex == true)
               {
                  curByte = string.Format("{0:X}", byMsg[i]);
                  lineData.Append(curByte.PadLeft(2, '0'));
               }
               else
               {
                  curByte = byMsg[i].ToString();
                  lineData.Append(curByte.PadLeft(3, '0'));
               }
            }
            catch
            {
               lineData.Length = 0;
               return "";
            }
            if (i < (sMsgLength - 1))
            {
               lineData.Append(" ");
            }
         }

         return lineData.ToString();
      }

      private double FormatTimestamp(byte[] byMsg, StringBuilder strbAPIMessage)
      {
         int timestamp = 0;

         timestamp = (int)((int)byMsg[3]);
         timestamp |= (int)((int)byMsg[2] << 8);
         timestamp |= (int)((int)byMsg[1] << 16);
         timestamp |= (int)((int)byMsg[0] << 24);

         double dTimestampWeight = (double)(m_vendor.TimeStampWeight / 1000.0);
         // The cast through uint keeps counts with the high bit set positive instead of negative.
         double dMilliseconds = ((double)(uint)timestamp) * dTimestampWeight;

         uint uiTimeStamp = (uint)(((double)(uint)timestamp) * dTimestampWeight);

         ushort uiHours;
         ushort uiMinutes;
         ushort uiSeconds;
         ushort uiMilliseconds;

         uiHours = (ushort)(uiTimeStamp / 3600000);
         uiMinutes = (ushort)((uiTimeStamp / 60000) % 60);
         uiSeconds = (ushort)((uiTimeStamp / 1000) % 60);
         uiMilliseconds = (ushort)(uiTimeStamp % 1000);

         string szHours = string.Format("{0:G}", uiHours);
         string szMinutes = string.Format("{0:G}", uiMinutes);
         string szSeconds = string.Format("{0:G}", uiSeconds);
         string szMilliseconds = string.Format("{0:G}", uiMilliseconds);

         //Overflow 50 usec tick
         string sExtraTick = ((uiTimeStamp & 1) > 0) ? "5" : "0";

         strbAPIMessage.Append("@" + szHours.PadLeft(2, '0') + ":" + szMinutes.PadLeft(2, '0') + ":" + szSeconds.PadLeft(2, '0') + "." + szMilliseconds.PadLeft(3, '0') + sExtraTick + ": ");

         return dMilliseconds;
      }



      /*++
       * SendThread - periodically sends a message so that the bus carries traffic
       * -------------------------------------------------------------------------------*/
      void SendThread()
      {
         // Sent once a second until endThread is set.
         byte[] byMessage = { 3, 0, 2, 68, 16, 241, 32 };

         // Query MID 251
         byte[] byQuery = { 127, 251, 3 };

         byte[] byToSend = null;

         // check what protocol is being used
         if (this.lbProtocols.SelectedItem.ToString().IndexOf("OBD") > -1)
         {
            byToSend = new byte[byQuery.Length];
            byQuery.CopyTo(byToSend, 0);
         }
         else
         {
            byToSend = new byte[byMessage.Length];
            byMessage.CopyTo(byToSend, 0);
         }

         // The one-second sleep is why Disconnect's Join may wait up to a second for this thread.
         while (!endThread.WaitOne(0, false))
         {
            m_vendor.RP1210_SendMessage(m_sClientID, byToSend, (short)byToSend.Length, 0, 1);
            Thread.Sleep(1000);
         }

      }


      /// <summary>
      /// Appends a line to lbLogWindow on the UI thread, keeping a rolling window of the newest
      /// MAX_DISPLAY_LINES lines; null or empty text is ignored.
      /// </summary>
      private void AddMessageToLogWindow(string message)
      {
         if (string.IsNullOrEmpty(message))
         {
            return;
         }

         // Under Mono the list's paint fails when the read thread removes a line while it runs.
         if (this.InvokeRequired)
         {
            this.BeginInvoke(new Action<string>(AddMessageToLogWindow), message);
            return;
         }

         try
         {
            // Seven lines are kept: adding an eighth first removes the oldest.
            if (this.lbLogWindow.Items.Count >= MAX_DISPLAY_LINES)
            {
               this.lbLogWindow.Items.RemoveAt(0);
            }
            this.lbLogWindow.Items.Add(message);
         }
         catch (Exception ex)
         {
            string s = ex.Message;
         }
      }

      /// <summary>
      /// Reads the comma list under strSection/strKey, upper-cases it, and moves strDatum to the
      /// front when it appears later: "A,B,CIL7R32" with "cil7r32" becomes "CIL7R32,A,B". When it
      /// is already first or absent the order stays, but the list is still written back
      /// upper-cased; an empty argument or missing key writes nothing.
      /// </summary>
      private void FixRp1210IniFile(string strINI, string strSection, string strKey, string strDatum)
      {
         if (strINI.Length == 0 || strSection.Length == 0 || strKey.Length == 0 || strDatum.Length == 0)
         {
            return;
         }

         StringBuilder value = new StringBuilder(INI_BUFFER_SIZE);

         if (!NativeMethods.GetPrivateProfileString(strSection, strKey, "", value, value.Capacity, strINI))
         {
            return;
         }

         string[] strApiOrder = value.ToString().ToUpper().Split(','); //Seperate impl List.
         if (strApiOrder.Length == 0)
         {
            return;
         }

         ArrayList strAPIOrder = new ArrayList(strApiOrder.Length); //! Create dynamic array to easily abstract out a single item.
         strAPIOrder.AddRange(strApiOrder);
         int iSwap;
         strDatum = strDatum.ToUpper();
         // ArrayList.IndexOf compares the strings by value, so it matches the upper-cased entry
         // exactly.
         iSwap = strAPIOrder.IndexOf(strDatum);

         if (iSwap > 0)
         {
            strAPIOrder.RemoveAt(iSwap);
            strAPIOrder.Insert(0, strDatum);
         }

         //! Recreate regular string array and output to RP1210 INI file.
         string[] strUpdatedAPIOrder = new string[strAPIOrder.Count];
         Array.Copy(strAPIOrder.ToArray(), strUpdatedAPIOrder, strAPIOrder.Count);

         value.Length = 0;
         for (iSwap = 0; iSwap < strUpdatedAPIOrder.Length; iSwap++)
         {
            value.Append(strUpdatedAPIOrder[iSwap]);
            if (iSwap < strUpdatedAPIOrder.Length - 1)
            {
               value.Append(",");
            }
         }

         try
         {
            // For a missing file an empty one is created at Path.Combine of %windir% and the name;
            // when strINI is an absolute path, Path.Combine returns it unchanged. Only
            // FileLoadException is caught here.
            if (!File.Exists(strINI))
            {
               File.CreateText(Path.Combine(Environment.GetEnvironmentVariable("windir"), strINI)).Close();
            }
         }
         catch (FileLoadException ex)
         {
            System.Windows.Forms.MessageBox.Show(this, ex.Message, this.TitleText, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign);
            return;
         }

         // The reordered list is written back to the same key of strINI.
         NativeMethods.WritePrivateProfileString(strSection, strKey, value.ToString(), strINI);
      }

      /// <summary>
      /// Sends identification requests; the answers arrive on the read thread and reach the
      /// parsers. J1708 sends four fixed messages, J1939 first claims an address with command 19
      /// and then sends three requests, and without a vendor it does nothing.
      /// </summary>
      private void GetComponentInfo()
      {
         // Engine
         byte[] buff1 = { 0x08, 0xAC, 0x00, 0xF3, 0x80, 0xF3, 0x80 };

         // Body
         byte[] buff2 = { 0x08, 0xAC, 0x80, 0xF3, 0x88 };

         // Transmission
         byte[] buff3 = { 0x08, 0xAC, 0x80, 0xED, 0x80 };

         // Brakes, Systems, Memory
         byte[] buffer4 = { 0x08, 0xAC, 0x80, 0xEA, 0x80 };

         byte[] iDataRq1 = { 0xF9, 0x00, 0x00, 0x00, 0x81, 0x08, 0x28, 0x80, 0x00, 0x00 };
         byte[] iDataRq3 = { 0x00, 0xEA, 0x00, 0x06, 0xF9, 0x00, 0xEC, 0xFE, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
         byte[] iDataRq4 = { 0x00, 0xEA, 0x00, 0x06, 0xF9, 0x00, 0xDA, 0xFE, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
         byte[] iDataRq5 = { 0x00, 0xEA, 0x00, 0x06, 0xF9, 0x00, 0xEB, 0xFE, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

         if (null == this.m_vendor)
         {
            return;
         }
         if (m_eProtocol == Protocols.J1708)
         {
            m_vendor.RP1210_SendMessage(m_sClientID, buff1, (short)buff1.Length, 0, 1);
            m_vendor.RP1210_SendMessage(m_sClientID, buff2, (short)buff2.Length, 0, 1);
            m_vendor.RP1210_SendMessage(m_sClientID, buff3, (short)buff3.Length, 0, 1);
            m_vendor.RP1210_SendMessage(m_sClientID, buffer4, (short)buffer4.Length, 0, 1);
         }
         else if (m_eProtocol == Protocols.J1939)
         {
            // Claim Address 0xF9 = TalvoTix
            short returnValue = m_vendor.RP1210_SendCommand(19, m_sClientID, iDataRq1, (short)iDataRq1.Length);
            // An address-claim failure shows a box and skips the requests.
            if (returnValue != (short)RP1210ErrorCodes.ERR_NOERRORS)
            {
               System.Windows.Forms.MessageBox.Show("ERROR CLAIMING ADDRESS");
               return;
            }

            m_vendor.RP1210_SendMessage(m_sClientID, iDataRq3, (short)iDataRq3.Length, 0, 1);
            m_vendor.RP1210_SendMessage(m_sClientID, iDataRq4, (short)iDataRq4.Length, 0, 1);
            m_vendor.RP1210_SendMessage(m_sClientID, iDataRq5, (short)iDataRq5.Length, 0, 1);
         }
      }

      /// <summary>
      /// The first three characters pick the make, and anything not listed, a VIN shorter than
      /// three characters included, shows as unknown.
      /// </summary>
      private void SetVehicleMake(string strVIN)
      {
         // The switch compares strings ordinally and case-sensitively, so lower-case prefixes fall
         // to the default.
         switch (strVIN.Length < 3 ? strVIN : strVIN.Substring(0, 3))
         {
            case "1M1":
            case "1M2":
            case "1M3":
            case "1M4":
               m_strVehMake = "Mack Truck USA";
               break;
            case "2FU":
            case "1FU":
            case "2FV":
            case "1FV":
               m_strVehMake = "Freightliner";
               break;
            case "WV1":
               m_strVehMake = "Volkswagen Commercial Vehicles";
               break;
            case "1XK":
               m_strVehMake = "Kenworth USA";
               break;
            case "6F5":
               m_strVehMake = "Kenworth Australia";
               break;
            case "1XP":
               m_strVehMake = "Peterbilt USA";
               break;
            case "2FZ":
               m_strVehMake = "Sterling";
               break;
            case "YV2":
               m_strVehMake = "Volvo Trucks";
               break;
            case "YV3":
               m_strVehMake = "Volvo Buses";
               break;
            case "4UZ":
               m_strVehMake = "Frt-Thomas Bus";
               break;
            case "2WK":
            case "2WL":
            case "2WM":
               m_strVehMake = "Western Star";
               break;
            case "1FM":
            case "1FA":
            case "1FC":
            case "1FD":
            case "1FT":
            case "1FB":
               m_strVehMake = "Ford Motor Company";
               break;
            case "2FM":
            case "2FA":
            case "2FC":
            case "2FT":
            case "2FB":
               m_strVehMake = "Ford Motor Company Canada";
               break;
            case "4V1":
            case "4V3":
            case "4V4":
            case "4V5":
            case "4VZ":
            case "4VL":
            case "4VM":
            case "4V6":
            case "4V2":
               m_strVehMake = "Volvo";
               break;
            default:
               m_strVehMake = Strings.APP_UNKNOWN;
               break;
         };

         // Refreshes the display; PopulateVehicleInfo moves itself to the UI thread when called
         // from the read thread.
         PopulateVehicleInfo();
      }

      /// <summary>
      /// Builds a desktop path named CVT_Bus_Log_ with month, day, four-digit year, 24-hour hour,
      /// minute and second; J1939 and CAN get .trc to match the trace header, others .txt. Two
      /// recordings started in the same second get the same name.
      /// </summary>
      private string GenerateLogFileName()
      {
         string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
         DateTime now = System.DateTime.Now;
         string fileName = "CVT_Bus_Log_"
             + now.Month.ToString("D2") + "_"
             + now.Day.ToString("D2") + "_"
             + now.Year.ToString("D4") + "_"
             + now.Hour.ToString("D2") + "_"
             + now.Minute.ToString("D2") + "_"
             + now.Second.ToString("D2");
         if (this.m_eProtocol == Protocols.J1939 || this.m_eProtocol == Protocols.CAN)
         {
            fileName += ".trc";
         }
         else
         {
            fileName += ".txt";
         }
         return Path.Combine(desktop, fileName);
      }

      /// <summary>
      /// Shows SaveLogDlg modally and returns its LogFile; m_btnStop_Click renames the recording
      /// when the result differs.
      /// </summary>
      private string SaveLogFile(string currentPath)
      {
         SaveLogDlg dlg = new SaveLogDlg(this.m_strLogFile);
         dlg.ShowDialog(this);
         string path = dlg.LogFile;
         dlg.Dispose();
         return path;
      }

      /// <summary>
      /// Reads bytes 5–7 as a little-endian parameter group (EC FE 00 is 0xFEEC) with data from
      /// byte 11, so messages shorter than 11 bytes are ignored.
      /// </summary>
      private void ParseMessageJ1939(byte[] byMessage, UInt16 msgLength)
      {
         UInt16 index = 5;
         UInt16 headerLen = 0;

         // Make sure we have a valid size message.
         if (msgLength < 11)
         {
            return;
         }

         headerLen += 5;
         UInt32 parameterGroup = byMessage[index] + ((uint)byMessage[index + 1] << 8) + ((uint)byMessage[index + 2] << 16);
         headerLen += 6;
         index += 6;

         StringBuilder strbData = new StringBuilder();
         int nDataByteLen = msgLength - headerLen;
         if (nDataByteLen < 0)
         {
            return;
         }

         // Each known group turns its bytes into text, keeping printable ASCII and replacing
         // others with spaces; unknown groups change nothing.
         switch (parameterGroup)
         {
            case 0xfeeb:
               Console.WriteLine("GOT ECU PGN 65259");
               for (int i = index; i < index + nDataByteLen; i++)
               {
                  if ((byMessage[i] >= 32) && (byMessage[i] <= 126))
                  {
                     strbData.Append((char)byMessage[i]);
                  }
                  else
                  {
                     strbData.Append(' ');
                  }
               }

               // "*" separates fields; up to four fill make, model, serial and software, so
               // "ABC*X1*123*" sets software to the empty text after the last "*".
               string[] strFields = strbData.ToString().Split('*');
               if (strFields.Length == 0)
               {
                  break;
               }
               if (strFields.Length > 0)
               {
                  m_strECUMake = strFields[0];
               }
               if (strFields.Length > 1)
               {
                  m_strECUModel = strFields[1];
               }
               if (strFields.Length > 2)
               {
                  m_strECUSN = strFields[2];
               }
               if (strFields.Length > 3)
               {
                  m_strECUSW = strFields[3];
               }
               PopulateVehicleInfo();
               break;
            case 0xfeda:
               Console.WriteLine("GOT ECU PGN 65242");
               for (int i = index; i < index + nDataByteLen; i++)
               {
                  if ((byMessage[i] >= 32) && (byMessage[i] <= 126))
                  {
                     strbData.Append((char)byMessage[i]);
                  }
                  else
                  {
                     strbData.Append(' ');
                  }
               }

               // Only the first field is used, as the software version.
               string[] strFields2 = strbData.ToString().Split('*');
               if (strFields2.Length > 0)
               {
                  m_strECUSW = strFields2[0];
                  PopulateVehicleInfo();
               }
               break;
            case 0xfeec:// VIN Number
               Console.WriteLine("GOT ECU PGN 65260");
               // Here "*" (42) is dropped instead of splitting, and the whole remaining text
               // becomes the VIN.
               for (int i = index; i < index + nDataByteLen; i++)
               {
                  if ((byMessage[i] >= 32) && (byMessage[i] <= 126))
                  {
                     if (byMessage[i] != 42)
                     {
                        strbData.Append((char)byMessage[i]);
                     }
                  }
                  else
                  {
                     strbData.Append(' ');
                  }
               }

               string strTempVin = strbData.ToString();
               m_strVIN = strTempVin;
               // SetVehicleMake also refreshes the display, after m_strVIN is already set.
               SetVehicleMake(strTempVin);
               break;
         }
         // clears the message to be put in the window later
         this.strbBusMessage.Length = 0;
      }

      // parses incoming messages for various pieces of information
      private void ParseMessage(byte[] byMessage, UInt16 msgLength)
      {
         Byte nMID = 0;
         UInt16 index = 5;
         UInt16 _PID = 0;
         Boolean isExtended = false;

         strbBusMessage.Length = 0;

         // make sure we have a valid message size
         if (msgLength < 8)
         {
            return;
         }

         // The MID sits at byte 5, after the timestamp and echo byte that precede it in the read
         // buffer.
         nMID = byMessage[5];

         // Together with the later minus five this leaves the byte count after the six header
         // bytes: a 10-byte message leaves 4 bytes to walk, starting at index 6.
         msgLength -= 1;

         switch (nMID)
         {
            case 0x80:
            case 0x88:
               msgLength -= 5;
               // this do loop keeps parsing the buffer until the end
               do
               {
                  index += 1;

                  if (index >= byMessage.Length)
                  {
                     // we're past the length, so leave the loop
                     msgLength = 0;
                     break;
                  }

                  _PID = byMessage[index];

                  msgLength -= 1;

                  // 0xFF marks the next PID as extended, which adds 256, so 0xFF followed by 0x10
                  // reads as PID 0x110.
                  if (_PID == 0xFF)
                  {
                     isExtended = true;
                     continue;
                  }

                  if (isExtended)
                  {
                     _PID += 256;
                  }
                  // crc error 0xFE, 510 is the extended version
                  if (_PID == 0xFE || _PID == 0x1FE)
                  {
                     return;
                  }
                  //chained PIDS cause the msgLength to increment by 2, skip processing this message
                  if (_PID == 0xFF)
                  {
                     index++;
                     msgLength--;
                     isExtended = true;
                  }
                  else if (_PID < 0x80 || (_PID >= 0x100 && _PID <= 0x17F))
                  {
                     index += 1;
                     msgLength -= 1;
                  }
                  else if ((_PID >= 0x80 && _PID <= 0xBF) || (_PID >= 0x180 && _PID <= 0x1BF))
                  {
                     index += 2;
                     msgLength -= 2;
                  }
                  else if ((_PID >= 0xC0 && _PID <= 0xFD) || (_PID >= 0x1C0 && _PID <= 0x1FD))
                  {
                     try
                     {
                        // PID 192, 448 is a multisection, variable data
                        if (_PID == 0xC0 || _PID == 0x1C0)
                        {
                           index++;
                           ParseMultiSectionPID(nMID, _PID, byMessage, index);
                           break;
                        }
                        else if (_PID == 0xF3)
                        {
                           ParsePID243(nMID, byMessage, msgLength, index);
                           break;
                        }
                        else if (_PID == 0xEA)
                        {
                           ParsePID234(nMID, byMessage, msgLength, index);
                           break;
                        }
                        else if (_PID == 0xED)
                        {
                           ParsePID237(nMID, byMessage, msgLength, index);
                           break;
                        }
                     }
                     catch (IndexOutOfRangeException)
                     {
                        break;
                     }

                     index++;
                     if (index >= byMessage.Length)
                     {
                        // we're past the length, so leave the loop
                        msgLength = 0;
                        break;
                     }

                     // multiple-byte but fixed length so skip ahead
                     Byte varDataLen = byMessage[index];
                     msgLength -= 1;
                     index += varDataLen;
                     if (varDataLen > msgLength)
                     {
                        varDataLen = (byte)msgLength;
                     }
                     msgLength -= varDataLen;
                  }
               } while (msgLength > 0);
               break;
            default:
               break;
         }
      }

      // Driver provides a single payload for certain messages. Our job is to append them together.
      private void ParseMultiSectionPID(Byte MID, UInt16 _PID, byte[] byData, int indexToStart)
      {
         // indexToStart points at the section's byte count, which ParseMultiSectionPID reads with
         // the next byte as the inner PID.
         if (indexToStart + 1 >= byData.Length)
         {
            return;
         }
         UInt16 index = 0;
         UInt16 nPID = byData[indexToStart + 1];
         UInt16 nDataBytes = byData[indexToStart];

         MultiSectionMessage multiSectionMessage = null;
         byte[] nDataArray = null;
         // A matching MID and PID means a continuation section: the low nibble of the third byte
         // is its number and nDataBytes − 2 data bytes are appended.
         foreach (MultiSectionMessage tempMessage in this.multiSectionMessages)
         {
            if (tempMessage.MID == MID && tempMessage.PID == nPID)
            {
               // skip 3 bytes for the MID, PID, and a sequence number
               indexToStart += 2;
               tempMessage.currentSection = (byte)(byData[indexToStart] & 0x0F);
               nDataArray = new byte[nDataBytes - 2];

               Array.Copy(byData, ++indexToStart, nDataArray, 0, nDataArray.Length);
               tempMessage.Message.AddRange(nDataArray);

               // When the last section arrives the assembled bytes are copied after five zero
               // bytes, so the MID lands at byte 5 as ParseMessage expects, and parsed again.
               if (tempMessage.currentSection == tempMessage.lastSection)
               {
                  // copy the data into the byte array
                  Byte[] pMessage = new Byte[tempMessage.Message.Count + 5];
                  for (index = 0; (int)index < tempMessage.Message.Count; index++)
                  {
                     pMessage[index + 5] = System.Convert.ToByte(tempMessage.Message[(int)index]);
                  }
                  ParseMessage(pMessage, (ushort)pMessage.Length);
                  // The return right after the removal keeps the foreach from continuing over the
                  // changed list.
                  multiSectionMessages.Remove(tempMessage);
               }
               return;
            }
         }
         // A first section stores the low nibble as current and high nibble as last section, e.g.
         // 0x20 is section 0 of sections up to 2, and its data is nDataBytes − 3 bytes after the
         // total count.
         multiSectionMessage = new MultiSectionMessage();
         multiSectionMessage.MID = MID;
         multiSectionMessage.PID = byData[++indexToStart];
         multiSectionMessage.currentSection = (byte)(byData[++indexToStart] & 0x0F);
         multiSectionMessage.lastSection = (byte)((byData[indexToStart] >> 4) & 0x0F);
         multiSectionMessage.numberOfDataBytes = byData[++indexToStart];
         multiSectionMessage.messageLength = (ushort)(multiSectionMessage.numberOfDataBytes + 2);
         multiSectionMessage.Message.Add(MID);
         multiSectionMessage.Message.Add(nPID);

         // Body Controller seems to have messed up V2.0 PID193. It reports the total number of
         // bytes is one less than the actual number of bytes in the wPIDLength.
         if ((MID == 0x88) && (byData[indexToStart] == byData[indexToStart + 1] + 1))
         {
            multiSectionMessage.numberOfDataBytes = byData[++indexToStart];
            nDataBytes--;
            indexToStart++;
         }
         else
         {
            // The data bytes follow the total count.
            indexToStart++;
         }

         // A total above 239 discards the section and nothing is stored.
         if (multiSectionMessage.numberOfDataBytes > 239)
         {
            multiSectionMessage = null;
            return;
         }

         multiSectionMessage.Message.Add(multiSectionMessage.numberOfDataBytes);

         // now finally add the message data
         nDataArray = new byte[nDataBytes - 3];

         Array.Copy(byData, indexToStart, nDataArray, 0, nDataArray.Length);
         multiSectionMessage.Message.AddRange(nDataArray);
         multiSectionMessages.Add(multiSectionMessage);
      }

      /// <summary>
      /// Reads up to three "*"-ended fields (make, model, serial) from a length-prefixed run; empty
      /// fields show APP_NA in the ComponentInfo. Only the first message per MID is kept until
      /// Disconnect clears the stored object.
      /// </summary>
      private void ParsePID243(Byte MID, byte[] byMessage, UInt16 msgLength, UInt16 index)
      {
         StringBuilder strbComponentInfo = new StringBuilder();

         ComponentInfo engineInfo = null;
         Int32 nChar = 0;
         Int32 nLength = 0;

         if ((MID == 0x80) && m_EngineInfo != null)
         {
            return;
         }
         if ((MID == 0x88) && m_BrakesInfo != null)
         {
            return;
         }
         engineInfo = new ComponentInfo();
         engineInfo.MID = MID;
         engineInfo.ComponentName = MIDs.GetDescription(MID);
         // skip index past total length field
         index += 1;
         nLength = byMessage[index];
         nLength += index + 1;
         // Skips the length byte and the following byte, so the text starts two bytes after the
         // length byte.
         index += 2;
         nChar = index;

         for (; nChar < nLength; nChar++)
         {
            if (byMessage[nChar] == 42)
            {
               break;
            }
            if (byMessage[nChar] >= 32 && byMessage[nChar] <= 126)
            {
               strbComponentInfo.Append((char)byMessage[nChar]);
            }
            else
            {
               strbComponentInfo.Append(' ');
            }
         }
         // Only MID 0x80 also fills the ECU fields shown in lbVehInfo; MID 0x88 goes only to
         // m_BrakesInfo.
         if (MID == 0x80)
            m_strECUMake = strbComponentInfo.ToString();
         if (strbComponentInfo.Length > 0)
         {
            engineInfo.Make = strbComponentInfo.ToString();
         }
         else
         {
            engineInfo.Make = Strings.APP_NA;
         }
         strbComponentInfo.Length = 0;
         nChar++;

         for (; nChar < nLength; nChar++)
         {
            if (byMessage[nChar] == 42)
            {
               break;
            }
            if ((byMessage[nChar] >= 32) && (byMessage[nChar] <= 126))
            {
               strbComponentInfo.Append((char)byMessage[nChar]);
            }
            else
            {
               strbComponentInfo.Append(' ');
            }
         }
         if (MID == 0x80)
            m_strECUModel = strbComponentInfo.ToString();
         if (strbComponentInfo.Length > 0)
         {
            engineInfo.Model = strbComponentInfo.ToString();
         }
         else
         {
            engineInfo.Model = Strings.APP_NA;
         }
         strbComponentInfo.Length = 0;
         nChar++;

         for (; nChar < nLength; nChar++)
         {
            if (nChar < byMessage.Length)
            {
               if (byMessage[nChar] == 42)
               {
                  break;
               }
               if ((byMessage[nChar] >= 32) && (byMessage[nChar] <= 126))
               {
                  strbComponentInfo.Append((char)byMessage[nChar]);
               }
               else
               {
                  strbComponentInfo.Append(' ');
               }
            }
         }

         // Storing the object here marks the MID as captured for the early returns above.
         if (MID == 0x80)
         {
            m_strECUSN = strbComponentInfo.ToString();
            m_EngineInfo = engineInfo;
         }
         else if (MID == 0x88)
         {
            m_BrakesInfo = engineInfo;
         }
      }

      /// <summary>
      /// Reads the length byte after the PID and that many bytes as text, skipping positions past
      /// the buffer, and stores it in m_strECUSW. It does not refresh the display, so the value
      /// shows on the next PopulateVehicleInfo.
      /// </summary>
      private void ParsePID234(Byte MID, byte[] byMessage, UInt16 msgLength, UInt16 index)
      {
         StringBuilder strbData = new StringBuilder();

         Int32 i = 0;
         Int32 nStrLen = 0;

         if ((MID == 0x80) && m_VehMake != null)
         {
            return;
         }
         ComponentInfo vehMake = new ComponentInfo();
         vehMake.MID = MID;
         vehMake.ComponentName = MIDs.GetDescription(MID);
         index += 1;
         nStrLen = byMessage[index++];

         for (i = index; i < index + nStrLen; i++)
         {
            if (i < byMessage.Length)
            {
               if ((byMessage[i] >= 32) && (byMessage[i] <= 126))
               {
                  strbData.Append((char)byMessage[i]);
               }
               else
               {
                  strbData.Append(' ');
               }
            }
         }

         string strVin = strbData.ToString();
         m_strECUSW = strVin;
      }

      /// <summary>
      /// Reads a length-prefixed run as the VIN; reading past the buffer throws, and ParseMessage
      /// catches that.
      /// </summary>
      private void ParsePID237(Byte MID, byte[] byMessage, UInt16 msgLength, UInt16 index)
      {
         StringBuilder strbData = new StringBuilder();
         Int32 i = 0;
         Int32 nLength = 0;

         if (MID == 0x80 && m_VehMake != null)
         {
            return;
         }
         ComponentInfo vehMake = new ComponentInfo();
         vehMake.MID = MID;
         vehMake.ComponentName = MIDs.GetDescription(MID);
         index += 1;
         nLength = byMessage[index++];

         for (i = index; i < (index + nLength); ++i)
         {
            if ((byMessage[i] >= 32) && (byMessage[i] <= 126))
            {
               strbData.Append((char)byMessage[i]);
            }
            else
            {
               strbData.Append(' ');
            }
         }

         string strVin = strbData.ToString();
         // SetVehicleMake refreshes before m_strVIN is set, so the final refresh is needed to show
         // the new VIN.
         SetVehicleMake(strVin);
         m_strVIN = strVin;
         PopulateVehicleInfo();
      }

      private void ResetTimer()
      {
         // Hidden until recording starts.
         this.lblRecordingTime.Visible = false;
         this.lblRecordingTime.Text = "00:00:00";
      }

      private void StartTimer()
      {
         this.lblRecordingTime.Visible = true;
         // The one-second interval is set in the designer.
         this.recordingTimer.Enabled = true;
         this.startTime = DateTime.Now;
      }

      private void StopTimer()
      {
         this.recordingTimer.Enabled = false;
         ResetTimer();
      }

      /// <summary>
      /// Hours does not include days, so 25 hours shows as "01:00:00".
      /// </summary>
      private void UpdateRecordingTime(object sender, EventArgs e)
      {
         TimeSpan duration = DateTime.Now - startTime;
         this.lblRecordingTime.Text = duration.Hours.ToString("D2")
             + ":" + duration.Minutes.ToString("D2")
             + ":" + duration.Seconds.ToString("D2");
      }

      public string TitleText
      {
         get { return m_TitleText; }
      }

      public string DriverIniFile
      {
         get { return DRIVERS_INI_32; }
      }

      /// <summary>
      /// Per-user file under local application data holding the last vendor, device and protocol.
      /// </summary>
      public static string AppConfigIni
      {
         get
         {
            string appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            return Path.Combine(appDataPath, @"Torlalor\Validation Tool\AppConfig.ini");
         }
      }

      public bool Connected
      {
         get { return m_bConnected; }
      }

      public VendorAPI Vendor
      {
         get { return m_vendor; }
      }

      public short ClientID
      {
         get { return m_sClientID; }
      }

      /// <summary>
      /// Base for relative timestamps; zero means no message seen yet this connection, and the
      /// trace header prints it as STARTTIME.
      /// </summary>
      private double FirstMessageTimeStampMilliseconds { get; set; }

      /// <summary>
      /// Set by Connect from GetChannel; used padded to three characters in trace lines and the
      /// header.
      /// </summary>
      public string ConnectedChannel { get; set; }

      /// <summary>
      /// Writes the vendor as the default, and the device and protocol keyed by that vendor file;
      /// any failed write throws Win32Exception with the last error, which btnTest_Click shows.
      /// </summary>
      private void StoreSelectedAdapter()
      {
         string appDataDir = System.IO.Path.GetDirectoryName(AppConfigIni);
         // WritePrivateProfileString does not create missing folders, so the directory is made
         // first.
         if (!System.IO.Directory.Exists(appDataDir))
            System.IO.Directory.CreateDirectory(appDataDir);

         if (!NativeMethods.WritePrivateProfileString("RP1210a", "Default", this.m_sVendorFile, MainForm.AppConfigIni))
            throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());

         if (!NativeMethods.WritePrivateProfileString("Device IDs", this.m_sVendorFile, this.m_sDevice, MainForm.AppConfigIni))
            throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());

         if (!NativeMethods.WritePrivateProfileString("Protocol", this.m_sVendorFile, this.m_sProtocolString, MainForm.AppConfigIni))
            throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
      }

      private void DisplaySelectedVendor()
      {
         StringBuilder value = new StringBuilder(INI_BUFFER_SIZE);
         bool vendorFound = false;

         // A missing key yields DEFAULT_VENDOR; when the call returns false m_sVendorFile stays
         // unset and the constructor skips restoring device and protocol.
         if (!NativeMethods.GetPrivateProfileString("RP1210a", "Default", DEFAULT_VENDOR, value, value.Capacity, MainForm.AppConfigIni))
            return;

         this.m_sVendorFile = value.ToString();

         if (!string.IsNullOrEmpty(this.m_sVendorFile))
         {
            // Setting SelectedItem fires m_lbDrivers_SelectedIndexChanged, which refills the device
            // and protocol lists before the constructor restores them again.
            foreach (VendorAPI vendor in this.m_lbDrivers.Items)
            {
               if (string.Compare(vendor.VendorFile, this.m_sVendorFile, StringComparison.OrdinalIgnoreCase) == 0)
               {
                  this.m_lbDrivers.SelectedItem = vendor;
                  vendorFound = true;
                  break;
               }
            }
            // A saved vendor not in the list clears the field, which also skips the device and
            // protocol restore.
            if (!vendorFound)
               this.m_sVendorFile = null;
         }
      }

      private void DisplaySelectedDevice()
      {
         StringBuilder value = new StringBuilder(INI_BUFFER_SIZE);

         // Each vendor has its own saved device, defaulting to DEFAULT_DEVICE.
         if (!NativeMethods.GetPrivateProfileString("Device IDs", this.m_sVendorFile, DEFAULT_DEVICE, value, value.Capacity, MainForm.AppConfigIni))
            return;

         this.m_sDevice = value.ToString();
         ushort deviceID = 0;

         // Non-numeric text or an ID not in the list leaves the selection unchanged; a match fires
         // lbDevices_SelectedIndexChanged, which refills the protocols and selects the first.
         if (UInt16.TryParse(this.m_sDevice, NumberStyles.Integer, null, out deviceID))
         {
            foreach (Device device in this.lbDevices.Items)
            {
               if (device.DeviceID == deviceID)
               {
                  this.lbDevices.SelectedItem = device;
                  break;
               }
            }
         }
      }

      private void DisplaySelectedProtocol()
      {
         StringBuilder value = new StringBuilder(INI_BUFFER_SIZE);

         if (!NativeMethods.GetPrivateProfileString("Protocol", this.m_sVendorFile, DEFAULT_PROTOCOL, value, value.Capacity, MainForm.AppConfigIni))
            return;

         // Matching is case-insensitive and exact; no match keeps the first protocol chosen by the
         // device handler.
         this.m_sProtocolString = value.ToString().ToLower();

         foreach (string protocol in this.lbProtocols.Items)
         {
            if (protocol.ToLower() == this.m_sProtocolString.ToLower())
            {
               this.lbProtocols.SelectedItem = protocol;
               break;
            }
         }
      }

      /// <summary>
      /// Requests four configuration items and returns only the second's Value.
      /// </summary>
      private uint ReadCableID()
      {
         List<SConfig> configItems = new List<SConfig>();
         configItems.Add(new SConfig() { Parameter = (uint)0x00010000 });
         configItems.Add(new SConfig() { Parameter = (uint)0x00010001 });
         configItems.Add(new SConfig() { Parameter = (uint)0x00010002 });
         configItems.Add(new SConfig() { Parameter = (uint)0x00010003 });

         m_vendor.GetConfig(this.m_sClientID, ref configItems);

         return configItems[1].Value;
      }

      /// <summary>
      /// Refills the protocol list from the devices entry at the same index, reorders the RP1210
      /// INI for the current vendor, and selects the first protocol, which fires OnProtocolChange.
      /// </summary>
      private void lbDevices_SelectedIndexChanged(object sender, EventArgs e)
      {
         this.m_sDevice = ((Device)this.lbDevices.SelectedItem).DeviceID.ToString();
         this.lbProtocols.Items.Clear();
         for (int i = 0; i < this.devices[lbDevices.SelectedIndex].protocol.Length; i++)
         {
            this.lbProtocols.Items.Add(this.devices[lbDevices.SelectedIndex].protocol[i]);
         }

         this.FixRp1210IniFile(this.m_RP1210API.Rp1210IniFile, "RP1210Support", "APIImplementations", m_vendor.VendorFile);

         if (this.lbProtocols.Items.Count > 0)
         {
            this.lbProtocols.SelectedIndex = 0;
         }
      }

      /// <summary>
      /// The index is used directly on Vendors because the constructor added the vendors in the
      /// same order.
      /// </summary>
      private void m_lbDrivers_SelectedIndexChanged(object sender, EventArgs e)
      {
         int vendorIndex = this.m_lbDrivers.SelectedIndex;
         m_vendor = m_RP1210API.Vendors[vendorIndex];
         m_sVendorFile = m_vendor.VendorFile;

         this.lbDevices.Items.Clear();
         this.lbProtocols.Items.Clear();

         VendorAPI selectedVendor = (VendorAPI)this.m_lbDrivers.SelectedItem;
         for (int i = 0; i < selectedVendor.SupportedDevices.Length; i++)
         {
            // Devices whose Description contains "160" are not offered.
            if (!selectedVendor.SupportedDevices[i].Description.Contains("160"))
            {
               this.lbDevices.Items.Add(selectedVendor.SupportedDevices[i]);
            }
         }

         // Restores this vendor's saved device and protocol after the lists are rebuilt.
         DisplaySelectedDevice();
         DisplaySelectedProtocol();
      }

      /// <summary>
      /// Maps the protocol text by substring in a fixed order, so a text containing both "1939" and
      /// "15765" becomes J1939; "CAN" is matched case-sensitively.
      /// </summary>
      private void OnProtocolChange(object sender, EventArgs e)
      {
         m_sProtocolString = this.lbProtocols.SelectedItem.ToString();
         string protocol = this.lbProtocols.SelectedItem.ToString();

         if (protocol.IndexOf("1708", 0) != -1)
         {
            m_eProtocol = Protocols.J1708;
         }
         else if (protocol.IndexOf("1939", 0) != -1)
         {
            m_eProtocol = Protocols.J1939;
         }
         else if (protocol.IndexOf("CAN", 0) != -1)
         {
            m_eProtocol = Protocols.CAN;
         }
         else if (protocol.IndexOf("15765", 0) != -1)
         {
            m_eProtocol = Protocols.ISO15765;
         }
         else
         {
            m_eProtocol = Protocols.None;
         }

         // Test and Settings are enabled only with both a protocol and a device selected.
         if (this.lbProtocols.SelectedItem != null && this.lbDevices.SelectedItem != null)
         {
            this.btnTest.Enabled = true;
            this.btnSettings.Enabled = true;
         }
         else
         {
            this.btnTest.Enabled = false;
            this.btnSettings.Enabled = false;
         }
      }

      /// <summary>
      /// Connects when disconnected and disconnects when connected.
      /// </summary>
      private void btnTest_Click(object sender, EventArgs e)
      {
         if (!m_bConnected)
         {
            // Disabled during connection so a second click cannot start another attempt; it is
            // enabled again after Connect returns.
            this.btnTest.Enabled = false;
            if (this.m_lbDrivers == null || this.lbDevices.SelectedItem == null || this.lbProtocols.SelectedItem == null)
            {
               System.Windows.Forms.MessageBox.Show(this, "Must select driver, device, and protocol!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
               return;
            }

            if (!Connect())
            {
               this.btnTest.Enabled = true;
               return;
            }

            this.btnTest.Enabled = true;
            // The version, vehicle info and three rounds of component requests 200 ms apart run on
            // the UI thread; replies arrive through the read thread.
            DisplayRp1210ApiVersion();
            PopulateVehicleInfo();

            for (int i = 0; i < 3; i++)
            {
               GetComponentInfo();
               Thread.Sleep(200);
            }

            PopulateVehicleInfo();

            if (m_eProtocol == Protocols.J1708)
            {
               this.btnComponentInfo.Enabled = true;
            }

            // Bus statistics apply only to the CAN-based protocols.
            this.btnCanBusStats.Enabled = (Protocols.CAN == m_eProtocol
               || Protocols.J1939 == m_eProtocol
               || Protocols.ISO15765 == m_eProtocol
               || Protocols.ISO15765_J1939 == m_eProtocol);

            // The choices are saved only after a successful connection.
            try
            {
               StoreSelectedAdapter();
            }
            catch (Win32Exception ex)
            {
               System.Windows.Forms.MessageBox.Show(ex.Message, this.TitleText, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
         }
         else
         {
            Disconnect(this, new FormClosingEventArgs(CloseReason.None, false));
            // The fields are reset after the disconnect; the list still shows the old values until
            // the next PopulateVehicleInfo.
            m_strVehMake = Strings.APP_NA;
            m_strVIN = Strings.APP_NA;
            m_strECUMake = Strings.APP_NA;
            m_strECUModel = Strings.APP_NA;
            m_strECUSN = Strings.APP_NA;
            m_strECUSW = Strings.APP_NA;
         }
      }

      private void btnSettings_Click(object sender, EventArgs e)
      {
         SettingsDlg dlg = new SettingsDlg(m_vendor, this);
         dlg.ShowDialog(this);
         dlg.Dispose();
      }

      private void btnComponentInfo_Click(object sender, EventArgs e)
      {
         // Re-requests identification when connected, then shows whatever engine and brake data
         // has been captured, possibly none.
         if (m_bConnected)
         {
            GetComponentInfo();
         }

         ComponentInfoDlg dlg = new ComponentInfoDlg(m_EngineInfo, m_BrakesInfo);
         dlg.ShowDialog();
         dlg.Dispose();
      }

      private void m_btnStop_Click(object sender, EventArgs e)
      {
         // Cleared first so the read thread stops writing before the writer is closed.
         m_bIsRecording = false;
         StopTimer();

         if (m_fLogFile != null)
         {
            lock (m_logLock)
            {
               m_fLogFile.Close();
               m_fLogFile = null;
            }

            // A name differing only in case keeps the file; otherwise File.Move renames it, and an
            // error such as an existing target is shown.
            string newLogFile = SaveLogFile(m_strLogFile);
            if (newLogFile.ToLower() != m_strLogFile.ToLower())
            {
               try
               {
                  File.Move(m_strLogFile, newLogFile);
               }
               catch (Exception ex)
               {
                  System.Windows.Forms.MessageBox.Show(ex.Message, this.TitleText, MessageBoxButtons.OK, MessageBoxIcon.Error);
               }
            }
         }

         this.btnStop.Visible = false;
         this.btnRecord.Visible = true;
      }

      private void m_btnRecord_Click(object sender, EventArgs e)
      {
         // The flag is set before the writer exists; the read thread also checks for a non-null
         // writer, so nothing is written until creation finishes.
         m_strLogFile = GenerateLogFileName();
         m_bIsRecording = true;
         startTime = DateTime.Now;

         try
         {
            lock (m_logLock)
            {
               // The header is written inside the lock so it precedes the first message line.
               if (m_fLogFile == null)
               {
                  m_fLogFile = File.CreateText(m_strLogFile.ToString());
                  if (m_eProtocol == Protocols.J1939 || m_eProtocol == Protocols.CAN)
                  {
                     AddFileHeader(m_eProtocol);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            // No log file: nothing is recorded.
            m_bIsRecording = false;
            System.Windows.Forms.MessageBox.Show(this, ex.Message, this.TitleText, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign);
            return;
         }

         this.btnStop.Visible = true;
         this.btnRecord.Visible = false;
         StartTimer();
      }

      /// <summary>
      /// Writes the trace header for J1939 and CAN files; the bit rate is the part of lblBaud after
      /// its colon, so it depends on DisplayBaudRate's "baud: N kbps" form.
      /// </summary>
      private void AddFileHeader(Protocols protocol)
      {
         m_fLogFile.WriteLine(";$FILEVERSION=1.3");
         m_fLogFile.WriteLine(string.Format(";$STARTTIME={0:0000.000000}", FirstMessageTimeStampMilliseconds));
         m_fLogFile.WriteLine(";$COLUMNS=N,O,B,d,I,R,L,D");
         m_fLogFile.WriteLine(";");
         m_fLogFile.WriteLine(";   Start time: " + startTime.ToString("MM/dd/yyyy HH:mm:ss.f.ff.fff"));
         m_fLogFile.WriteLine(string.Format(";   Generated by TalvoTix v{0}", Assembly.GetExecutingAssembly().GetName().Version));
         m_fLogFile.WriteLine(";-------------------------------------------------------------------------------");
         m_fLogFile.WriteLine(";   Bus  Connection   Net Connection        Protocol  Bit rate");
         m_fLogFile.WriteLine(";   " + this.ConnectedChannel.PadRight(3) + "  "
            + ((VendorAPI)this.m_lbDrivers.SelectedItem).VendorName.PadRight(34) + " "
            + protocol.ToString().PadRight(8) + "  "
            + this.lblBaud.Text.Split(':')[1].Trim());
         m_fLogFile.WriteLine(";-------------------------------------------------------------------------------");
         m_fLogFile.WriteLine(";   Message   Time    Bus  Rx/Tx  ID    Reserved");
         m_fLogFile.WriteLine(";   Number    Offset  |    |      [hex] |   Data Length Code");
         m_fLogFile.WriteLine(";   |         [ms]    |    |      |     |   |    Data [hex] ...");
         m_fLogFile.WriteLine(";   |         |       |    |      |     |   |    |");
         m_fLogFile.WriteLine(";---+-- ------+------ +- --+-- ---+---- +- -+-- -+ -- -- -- -- -- -- --");
      }

      /// <summary>
      /// Disconnects first; Close then fires FormClosing, whose Disconnect call does nothing
      /// because the flag is already false.
      /// </summary>
      private void btnClose_Click(object sender, EventArgs e)
      {
         Disconnect(this.btnTest, new FormClosingEventArgs(CloseReason.None, false));
         this.Close();
      }

      /// <summary>
      /// Claims an address with command 19, then sends the two requests once, showing a box if the
      /// claim fails.
      /// </summary>
      private void button1_Click(object sender, EventArgs e)
      {
         byte[] claimAddress = { 0xF9, 0x00, 0x00, 0x00, 0x81, 0x08, 0x28, 0x80, 0x00, 0x00 };
         short returnValue = m_vendor.RP1210_SendCommand(19, m_sClientID, claimAddress, (short)claimAddress.Length);
         byte[] request1 = { 0x00, 0xEA, 0x00, 0x06, 0xF9, 0x00, 0xEC, 0xFE, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
         byte[] request2 = { 0x00, 0xEA, 0x00, 0x06, 0xF9, 0x00, 0xDA, 0xFE, 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

         if (returnValue != (short)RP1210ErrorCodes.ERR_NOERRORS)
         {
            System.Windows.Forms.MessageBox.Show("ERROR CLAIMING ADDRESS");
            return;
         }

         for (int i = 0; i < 1; i++)
         {
            returnValue = m_vendor.RP1210_SendMessage(m_sClientID, request1, (short)request1.Length, 0, 1);
            returnValue = m_vendor.RP1210_SendMessage(m_sClientID, request2, (short)request2.Length, 0, 1);
            if (returnValue != (short)RP1210ErrorCodes.ERR_NOERRORS)
            {
               System.Windows.Forms.MessageBox.Show("ERROR SENDING MESSAGE");
            }
         }
      }

      /// <summary>
      /// Maps the exact, case-sensitive vendor file name to a BusStatDevices value, defaulting to
      /// OTHER, and opens the statistics dialog for the CAN-based protocols only.
      /// </summary>
      private void btnCanBusStats_Click(object sender, EventArgs e)
      {
         if (!m_bConnected)
         {
            return;
         }

         switch (m_eProtocol)
         {
            case Protocols.J1939:
            case Protocols.CAN:
            case Protocols.ISO15765:
            case Protocols.ISO15765_J1939:
               BusStatDevices busStatDevice = BusStatDevices.OTHER;
               switch (m_vendor.VendorFile)
               {
                  case "nxulnk32":
                     busStatDevice = BusStatDevices.USBLINK;
                     break;
                  case "nuln2r32":
                     busStatDevice = BusStatDevices.USBLINK2;
                     break;
                  case "nuln3r32":
                     busStatDevice = BusStatDevices.USBLINK3;
                     break;
                  case "culn3r32":
                     busStatDevice = BusStatDevices.CUL3;
                     break;
                  case DEFAULT_VENDOR:
                     busStatDevice = BusStatDevices.INLINE7;
                     break;
               }
               CanBusStats dlg = new CanBusStats(this, busStatDevice);
               dlg.ShowDialog();
               break;
         }
      }
   }

}
