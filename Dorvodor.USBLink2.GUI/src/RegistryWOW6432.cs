/*
 * Thin P/Invoke wrappers over the advapi32 registry functions that work on raw UIntPtr key handles
 * instead of RegistryKey objects, with access rights chosen by the caller through RegSAM. Keys
 * come from RegHive roots or from OpenKey and CreateKey, and they are released with CloseKey.
 * CloseKey, DeleteKey and SetKeyValue return the Win32 status code, OpenKey and CreateKey return
 * only the handle, and GetKeyValue returns null on any nonzero status. GetSubKeyNames asks
 * RegQueryInfoKey for the subkey count and then enumerates each index.
 */
namespace Dorvodor.USBLink2.GUI
{
    using Microsoft.Win32;
    using System;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Text;

    public static class RegistryWOW6432
    {
        [DllImport("advapi32.dll")]
        private static extern int RegCloseKey(UIntPtr hKey);
        public static int CloseKey(UIntPtr key)
        {
            return RegCloseKey(key);
        }

        /// <summary>
        /// No CharSet is given, so strings here and in the other imports marshal as ANSI and the
        /// ANSI entry points are used; only the string overload of RegSetValueEx below is Unicode.
        /// </summary>
        [DllImport("advapi32.dll")]
        private static extern int RegCreateKeyEx(UIntPtr hKey, string lpSubKey, int Reserved, string lpClass, RegOption dwOptions, RegSAM samDesired, IntPtr lpSecurityAttributes, out UIntPtr phkResult, out RegResult lpdwDisposition);
        /// <summary>
        /// The status code and the disposition, which tells whether the key was created or already
        /// existed, are both discarded; the caller gets only the handle written to ptr.
        /// </summary>
        public static UIntPtr CreateKey(UIntPtr key, string keyName, RegSAM regSam)
        {
            UIntPtr ptr;
            RegResult result;
            RegCreateKeyEx(key, keyName, 0, null, RegOption.NonVolatile, regSam, IntPtr.Zero, out ptr, out result);
            return ptr;
        }

        [DllImport("advapi32.dll")]
        private static extern int RegDeleteKey(UIntPtr hKey, string lpSubKey);
        /// <summary>
        /// Passes the status code of RegDeleteKey back unchanged.
        /// </summary>
        public static int DeleteKey(UIntPtr key, string keyName)
        {
            return RegDeleteKey(key, keyName);
        }

        [DllImport("advapi32.dll")]
        private static extern int RegEnumKeyEx(UIntPtr hKey, int dwIndex, StringBuilder lpName, out int lpcbName, int[] lpReserved, StringBuilder lpClass, int[] lpcbClass, long[] lpftLastWriteTime);
        /// <summary>
        /// The array is sized from InternalSubKeyCount. Each index is enumerated into one shared
        /// 256-character builder, and capacity is reset before each call because the API writes the
        /// copied name length into it.
        /// </summary>
        public static string[] GetSubKeyNames(UIntPtr key)
        {
            int length = InternalSubKeyCount(key);
            string[] subKeyNames = new string[length];
            if (length > 0)
            {
                StringBuilder builder = new StringBuilder(0x100);
                for (int i = 0; i < length; i++)
                {
                    int capacity = builder.Capacity;
                    RegEnumKeyEx(key, i, builder, out capacity, null, null, null, null);
                    subKeyNames[i] = builder.ToString();
                }
            }
            return subKeyNames;
        }

        [DllImport("advapi32.dll")]
        private static extern int RegOpenKeyEx(UIntPtr hKey, string lpSubKey, int ulOptions, RegSAM samDesired, out UIntPtr phkResult);
        public static UIntPtr OpenKey(UIntPtr key, string keyName, RegSAM regSam)
        {
            UIntPtr ptr;
            RegOpenKeyEx(key, keyName, 0, regSam, out ptr);
            return ptr;
        }

        [DllImport("advapi32.dll")]
        private static extern int RegQueryInfoKey(UIntPtr hKey, StringBuilder lpClass, int[] lpcbClass, IntPtr lpReserved_MustBeZero, ref int lpcSubKeys, int[] lpcbMaxSubKeyLen, int[] lpcbMaxClassLen, ref int lpcValues, int[] lpcbMaxValueNameLen, int[] lpcbMaxValueLen, int[] lpcbSecurityDescriptor, int[] lpftLastWriteTime);

        [DllImport("advapi32.dll")]
        private static extern int RegQueryValueEx(UIntPtr hKey, string lpValueName, int[] lpReserved, ref int lpType, [Out] byte[] lpData, ref int lpcbData);
        [DllImport("advapi32.dll")]
        private static extern int RegQueryValueEx(UIntPtr hKey, string lpValueName, int[] lpReserved, ref int lpType, ref int lpData, ref int lpcbData);
        [DllImport("advapi32.dll")]
        private static extern int RegQueryValueEx(UIntPtr hKey, string lpValueName, int[] lpReserved, ref int lpType, StringBuilder lpData, ref int lpcbData);
        public static string GetKeyValue(UIntPtr key, string valueName)
        {
            int lpType = 0;
            // The value is read as text into a builder with capacity 1024; null when it is missing
            // or does not fit.
            int lpcbData = 0x400;
            StringBuilder lpData = new StringBuilder(0x400);
            return RegQueryValueEx(key, valueName, null, ref lpType, lpData, ref lpcbData) == 0 ? lpData.ToString() : null;
        }

        [DllImport("advapi32.dll")]
        private static extern int RegSetValueEx(UIntPtr hKey, string lpValueName, int Reserved, RegistryValueKind dwType, byte[] lpData, int cbData);
        [DllImport("advapi32.dll")]
        private static extern int RegSetValueEx(UIntPtr hKey, string lpValueName, int Reserved, RegistryValueKind dwType, ref int lpData, int cbData);
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int RegSetValueEx(UIntPtr hKey, string lpValueName, int Reserved, RegistryValueKind dwType, string lpData, int cbData);
        /// <summary>
        /// The kind is taken from the value's runtime type, so Unknown is replaced for int, byte[]
        /// and any non-array value.
        /// </summary>
        public static int SetKeyValue(UIntPtr key, string name, object value)
        {
            return SetKeyValue(key, name, value, RegistryValueKind.Unknown);
        }

        /// <summary>
        /// valueKind is kept only for arrays other than byte[]. Every other value replaces it: int
        /// becomes DWord, byte[] becomes Binary, and any other non-array value, such as a long or a
        /// string, becomes String through ToString. A kind that has no case below writes nothing
        /// and returns 0.
        /// </summary>
        public static int SetKeyValue(UIntPtr key, string name, object value, RegistryValueKind valueKind)
        {
            int result = 0;
            if (value is int)
            {
                valueKind = RegistryValueKind.DWord;
            }
            else if (!(value is Array))
            {
                valueKind = RegistryValueKind.String;
            }
            else if (value is byte[])
            {
                valueKind = RegistryValueKind.Binary;
            }
            switch (valueKind)
            {
                case RegistryValueKind.Binary:
                {
                    byte[] lpData = (byte[])value;
                    result = RegSetValueEx(key, name, 0, RegistryValueKind.Binary, lpData, lpData.Length);
                    break;
                }
                case RegistryValueKind.DWord:
                {
                    // The value is already known to be an int here; 4 is the size of a DWORD in
                    // bytes.
                    int lpData = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                    result = RegSetValueEx(key, name, 0, RegistryValueKind.DWord, ref lpData, 4);
                    break;
                }
                case RegistryValueKind.String:
                {
                    string input = value.ToString();
                    // cbData counts the bytes of UTF-16 text, terminator included: "abc" gives 3 *
                    // 2 + 2 = 8.
                    result = RegSetValueEx(key, name, 0, RegistryValueKind.String, input, (input.Length * 2) + 2);
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Same steps as GetSubKeyNames, with internal visibility.
        /// </summary>
        internal static string[] InternalGetSubKeyNames(UIntPtr key)
        {
            int length = InternalSubKeyCount(key);
            string[] subKeyNames = new string[length];
            if (length > 0)
            {
                StringBuilder builder = new StringBuilder(0x100);
                for (int i = 0; i < length; i++)
                {
                    int capacity = builder.Capacity;
                    RegEnumKeyEx(key, i, builder, out capacity, null, null, null, null);
                    subKeyNames[i] = builder.ToString();
                }
            }
            return subKeyNames;
        }

        /// <summary>
        /// Only the subkey and value counts are requested; null arrays are passed for every other
        /// output. The value count is filled in but not returned.
        /// </summary>
        internal static int InternalSubKeyCount(UIntPtr key)
        {
            int lpcSubKeys = 0;
            int lpcValues = 0;
            RegQueryInfoKey(key, null, null, IntPtr.Zero, ref lpcSubKeys, null, null, ref lpcValues, null, null, null, null);
            return lpcSubKeys;
        }
    }
}
