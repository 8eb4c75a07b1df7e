using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Talnonex.ConversionInterfaces.DataTypes;
using Talnonex.RegistryKit;
using Talnonex.Utils;

namespace Talnonex.ConversionInterfaces
{
    /// <summary>
    /// Importer for rule files.
    /// </summary>
    public class ImportRuleBase
    {
        /// <summary>
        /// Common operation for importing a PCW or RUL rule file.
        /// </summary>
        /// <param name="Source">The input file name being loaded.</param>
        /// <param name="Filename">The resolved file name to host the rule (used for error reporting).</param>
        public void ImportRulePCW(String StorageArea, String Source, String Filename, LogReport REPORT)
        {
            // Collects lines that ExportImport produces; they are thrown away once this method
            // returns.
            List<string> Output = new List<string>();

            // The overwrite flag goes in as 1 or 0 from the registry setting at the time of the
            // call, not from a parameter.
            PCW.ExportImport(StorageArea, string.Empty, Source, Filename, string.Empty, REPORT, (int)ExportOperationTypes.ImportRules, DCURegistryItems.DCUOverwriteData ? 1 : 0, 0, Output);
        }

        /// <summary>
        /// Return new instance of the rule importer.
        /// </summary>
        /// <returns>Instance of implementation.</returns>
        public static ImportRuleBase getAvailableRuleInstance()
        {
            return new ImportRuleBase();
        }
    }

    /// <summary>
    /// Indicates the given assembly is a plugin.
    /// This is for reporting to the interface only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class IsImportPluginAttribute : Attribute
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public IsImportPluginAttribute() { }
    }
}
