using System.Collections.Generic;
using Microsoft.Win32;

namespace torneTec.Common.Matlab.Utils
{
    /// <summary>
    /// Reads the 32-bit or the 64-bit view of the registry, whatever the bitness of the current process.
    /// </summary>
    public static class RegistryWow64
    {
        /// <summary>
        /// The HKEY_LOCAL_MACHINE hive.
        /// </summary>
        public static readonly RegistryHive HKEY_LOCAL_MACHINE = RegistryHive.LocalMachine;

        /// <summary>
        /// Returns the names of the sub keys of a key, or an empty list if the key does not exist.
        /// </summary>
        /// <param name="hive">The hive of the key</param>
        /// <param name="keyPath">The path of the key below the hive</param>
        /// <param name="wow6464">true to read the 64-bit view, false to read the 32-bit view</param>
        public static List<string> GetRegKeyList(RegistryHive hive, string keyPath, bool wow6464)
        {
            using (RegistryKey key = OpenKey(hive, keyPath, wow6464))
            {
                return key == null ? new List<string>() : new List<string>(key.GetSubKeyNames());
            }
        }

        /// <summary>
        /// Returns a value of a key as string, or null if the key or the value does not exist.
        /// </summary>
        /// <param name="hive">The hive of the key</param>
        /// <param name="keyPath">The path of the key below the hive</param>
        /// <param name="propertyName">The name of the value</param>
        /// <param name="wow6464">true to read the 64-bit view, false to read the 32-bit view</param>
        public static string GetRegKeyProperty(RegistryHive hive, string keyPath, string propertyName, bool wow6464)
        {
            using (RegistryKey key = OpenKey(hive, keyPath, wow6464))
            {
                return key?.GetValue(propertyName)?.ToString();
            }
        }

        private static RegistryKey OpenKey(RegistryHive hive, string keyPath, bool wow6464)
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, wow6464 ? RegistryView.Registry64 : RegistryView.Registry32))
            {
                return baseKey.OpenSubKey(keyPath);
            }
        }
    }
}
