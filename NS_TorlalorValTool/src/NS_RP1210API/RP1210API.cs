/*
 * Reads the RP1210 vendor list once, in the constructor: it builds the ini path under windir,
 * reads the comma-separated APIImplementations value and creates one VendorAPI per name. Vendors
 * stays null when the file is missing or the value is empty, and LastError is set only when the
 * file is missing.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace NS_RP1210API
{
    /// <summary>
    /// The RP1210 installation: RP121032.ini in the Windows folder names the vendor
    /// implementations under [RP1210Support] APIImplementations, and each gets a VendorAPI.
    /// </summary>
    public class RP1210API
    {
        /// <summary>
        /// GetPrivateProfileString truncates a value longer than this many characters.
        /// </summary>
        const int INI_BUFFER_SIZE = 1024;
        const string RP1210_INI = "RP121032.ini";

        [DllImport("KERNEL32", EntryPoint = "GetPrivateProfileString")]
        static extern uint GetPrivateProfileString(
            string strSection, string strKey, string strDefaultVal,
            StringBuilder strValue, uint uiBuffSize, string strFileName);

        VendorAPI[] m_Vendors = null;
        RP1210ErrorCodes m_eLastError = RP1210ErrorCodes.NO_ERRORS;
        string m_strRp1210IniFile;

        public RP1210API()
        {
            // When windir is unset, the combined path is just the file name, which resolves
            // against the current directory.
            m_strRp1210IniFile = Path.Combine(Environment.GetEnvironmentVariable("windir") ?? string.Empty, RP1210_INI);
            if (!File.Exists(m_strRp1210IniFile))
            {
                m_eLastError = RP1210ErrorCodes.API_VENDOR_INI_FILE_NOT_FOUND;
                return;
            }

            StringBuilder l_cStr = new StringBuilder(INI_BUFFER_SIZE);
            // A result of 0 means the key is absent or empty. The constructor then returns with
            // Vendors null while LastError stays NO_ERRORS.
            if (GetPrivateProfileString("RP1210Support", "APIImplementations", string.Empty, l_cStr, (uint)l_cStr.Capacity, m_strRp1210IniFile) == 0)
            {
                return;
            }

            // For example, "A, B" splits to "A" and " B", and the Trim below turns the second into
            // "B".
            string[] strVendors = l_cStr.ToString().Split(',');
            m_Vendors = new VendorAPI[strVendors.Length];
            for (int i = 0; i < strVendors.Length; i++)
            {
                m_Vendors[i] = new VendorAPI(strVendors[i].Trim());
            }
        }

        public VendorAPI[] Vendors
        {
            get { return m_Vendors; }
        }

        public RP1210ErrorCodes LastError
        {
            get { return m_eLastError; }
        }

        /// <summary>
        /// The full path of RP121032.ini in the Windows folder.
        /// </summary>
        public string Rp1210IniFile
        {
            get { return m_strRp1210IniFile; }
        }
    }
}
