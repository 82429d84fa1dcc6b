using System;
using Microsoft.Win32;

namespace Synoro.Security.Options
{
    /// <summary>
    /// Registry access for the products' settings. The products keep their keys in CurrentUser for a
    /// 32-bit process and in LocalMachine for a 64-bit process on a 64-bit system; processHive
    /// false asks the other of the two.
    /// </summary>
    public static class RegistryExtensions
    {
        /// <summary>
        /// Opens the key, or gives null when it does not exist.
        /// </summary>
        public static RegistryKey GetKey(bool processHive, string path, bool writable)
        {
            return Root(processHive).OpenSubKey(path, writable);
        }

        /// <summary>
        /// Creates the key, or opens it for writing when it exists.
        /// </summary>
        public static RegistryKey CreateKey(bool processHive, string path)
        {
            return Root(processHive).CreateSubKey(path);
        }

        /// <summary>
        /// The value as T, or defaultValue when the key has no such value.
        /// </summary>
        public static T GetValue<T>(RegistryKey key, string name, T defaultValue)
        {
            var value = key.GetValue(name);
            return value == null ? defaultValue : (T)Convert.ChangeType(value, typeof(T));
        }

        public static void SetValue(RegistryKey key, string name, object value, RegistryValueKind kind)
        {
            key.SetValue(name, value, kind);
        }

        private static RegistryKey Root(bool processHive)
        {
            bool machine = Environment.Is64BitOperatingSystem && Environment.Is64BitProcess;
            return machine == processHive ? Registry.LocalMachine : Registry.CurrentUser;
        }
    }
}
