using System;
using System.IO;

namespace Talnonex.RegistryKit
{
    /// <summary>
    /// The utility's own settings, read from Software\Talnonex\Conversion\DCU.
    /// </summary>
    public class DCURegistryItems
    {
        private const string DCU_PATH = @"Software\Talnonex\Conversion\DCU";

        /// <summary>
        /// True when "Overwrite Data" is set and not zero.
        /// </summary>
        public static bool DCUOverwriteData
        {
            get { return Convert.ToInt16(RegistryWorker.GetRegistryStringValue(DCU_PATH, "Overwrite Data")) != 0; }
        }

        /// <summary>
        /// "Log Save Folder", else the user's temp folder.
        /// </summary>
        public static string LogSaveFolder
        {
            get { return RegistryWorker.GetRegistryStringValue(DCU_PATH, "Log Save Folder") ?? Path.GetTempPath(); }
        }

        /// <summary>
        /// "GUI Options Config Path", else "".
        /// </summary>
        public static string GUIOptionsConfigPath
        {
            get { return RegistryWorker.GetRegistryStringValue(DCU_PATH, "GUI Options Config Path") ?? string.Empty; }
        }
    }
}
