using System;
using Microsoft.Win32;

namespace Talnonex.RegistryKit
{
    /// <summary>
    /// Reads and writes values under HKEY_CURRENT_USER.
    /// </summary>
    public class RegistryWorker
    {
        /// <summary>
        /// The stored value as text; null when the key or the value is missing.
        /// </summary>
        public static string GetRegistryStringValue(string path, string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
            {
                if (key == null)
                    return null;
                object value = key.GetValue(name);
                return value == null ? null : Convert.ToString(value);
            }
        }

        /// <summary>
        /// Writes a value, creating the key when it is missing; with kind String the value's text is
        /// written.
        /// </summary>
        public static void SetRegistryValue(string path, string name, object value, RegistryValueKind kind)
        {
            using (RegistryKey key = CreateNotExistingKey(path, name))
            {
                key.SetValue(name, kind == RegistryValueKind.String ? Convert.ToString(value) : value, kind);
            }
        }

        /// <summary>
        /// Writes a string value; the key is created when missing only if create is true.
        /// </summary>
        public static void SetRegistryStringValue(string path, string name, string text, bool create)
        {
            using (RegistryKey key = create ? CreateNotExistingKey(path, name) : Registry.CurrentUser.OpenSubKey(path, true))
            {
                if (key != null)
                    key.SetValue(name, text, RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Opens the key writable, creating it when missing. name is the value the caller then
        /// writes; no value is made here.
        /// </summary>
        public static RegistryKey CreateNotExistingKey(string path, string name)
        {
            return Registry.CurrentUser.OpenSubKey(path, true) ?? Registry.CurrentUser.CreateSubKey(path);
        }
    }
}
