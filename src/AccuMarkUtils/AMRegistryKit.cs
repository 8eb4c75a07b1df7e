using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Talnonex.RegistryKit;

namespace Talnonex.AccuMarkUtils
{
    /// <summary>
    /// Finds the CAD host's command-line tools and initialises a plug-in's registry settings.
    /// </summary>
    public class AMRegistryKit
    {
        private const string DCU_PATH = @"Software\Talnonex\Conversion\DCU";
        private const string CurrentUserPrefix = @"HKEY_CURRENT_USER\";

        /// <summary>
        /// The host tools' folder: "Program Folder" of the DCU key, else the application's folder.
        /// </summary>
        public static string GetFolderExe(string exe)
        {
            return RegistryWorker.GetRegistryStringValue(DCU_PATH, "Program Folder") ?? Application.StartupPath;
        }

        /// <summary>
        /// The full path of a host tool.
        /// </summary>
        public static string GetPathExe(string exe)
        {
            return Path.Combine(GetFolderExe(exe), exe);
        }

        /// <summary>
        /// Writes the HKEY_CURRENT_USER string and dword values of the wrapper's .reg file, found in
        /// the DCU key's "Registry Config Folder", that are not set yet.
        /// </summary>
        public static RegInitResult InitRegistry(string wrapperID)
        {
            RegInitResult result = new RegInitResult();
            string folder = RegistryWorker.GetRegistryStringValue(DCU_PATH, "Registry Config Folder");
            if (string.IsNullOrEmpty(folder))
            {
                result.RegistryInitializationStatus = InitRegistryStatus.NotConfigured;
                result.RegistryInitializationMessage = string.Empty;
                return result;
            }

            string file = Path.Combine(folder, wrapperID + ".reg");
            result.RegistryInitializationMessage = file;
            if (!File.Exists(file))
            {
                result.RegistryInitializationStatus = InitRegistryStatus.WrongPathToRegistryConfig;
                return result;
            }

            string keyPath = null;
            foreach (string rawLine in File.ReadAllLines(file))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("["))
                {
                    string path = line.Trim('[', ']');
                    keyPath = path.StartsWith(CurrentUserPrefix, StringComparison.OrdinalIgnoreCase) ? path.Substring(CurrentUserPrefix.Length) : null;
                }
                else if (keyPath != null && line.StartsWith("\"") && line.Contains("\"="))
                {
                    int split = line.IndexOf("\"=");
                    string name = line.Substring(1, split - 1);
                    string data = line.Substring(split + 2);
                    using (RegistryKey key = RegistryWorker.CreateNotExistingKey(keyPath, name))
                    {
                        if (key.GetValue(name) != null)
                            continue;
                        if (data.StartsWith("\""))
                            key.SetValue(name, data.Substring(1, data.Length - 2).Replace("\\\"", "\"").Replace(@"\\", @"\"), RegistryValueKind.String);
                        else if (data.StartsWith("dword:"))
                            key.SetValue(name, int.Parse(data.Substring(6), NumberStyles.HexNumber), RegistryValueKind.DWord);
                    }
                }
            }

            result.RegistryInitializationStatus = InitRegistryStatus.Initialized;
            return result;
        }
    }
}
