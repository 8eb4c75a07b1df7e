/*
 * Acts as a small host for the conversion library. Main first writes this machine's startup
 * folder, the options config path and the log folder into the current user's DCU key. The
 * library's registry readers look up that same key, and AMRegistryKit.GetFolderExe takes "Program
 * Folder" from it to find the host tools. Main then picks one action by its arguments: list the
 * conversion types, export one style and print its log, or show the DCU options tab.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Talnonex.ConversionInterfaces;
using Talnonex.ConversionInterfaces.DataTypes;
using Talnonex.Options;
using Talnonex.Utils;

namespace Talnonex.Example
{
    /// <summary>
    /// Does a host's part: points the settings at this machine, then lists the conversion types,
    /// exports a style or shows the DCU options tab.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// No arguments: list the types; export &lt;storage area&gt; &lt;style&gt; &lt;destination folder&gt;;
        /// options.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            string folder = Application.StartupPath;
            string dcu = @"HKEY_CURRENT_USER\Software\Talnonex\Conversion\DCU";
            // Registry.SetValue takes the full HKEY_CURRENT_USER path, so this is the
            // Software\Talnonex\Conversion\DCU key that RegistryWorker opens under CurrentUser.
            // These writes run before every action and overwrite any earlier values.
            Registry.SetValue(dcu, "Program Folder", folder);
            Registry.SetValue(dcu, "GUI Options Config Path", Path.Combine(folder, "Options", "GUIOptionsConfig.xml"));
            Registry.SetValue(dcu, "Log Save Folder", Path.Combine(folder, "logs"));

            // With exactly four arguments the word export runs an export. Any other count after
            // export falls to the usage message, which returns 2.
            if (args.Length == 0)
            {
                ListTypes();
            }
            else if (args[0] == "export" && args.Length == 4)
            {
                ExportStyle(args[1], args[2], args[3]);
            }
            else if (args[0] == "options")
            {
                ShowOptions();
            }
            else
            {
                Console.WriteLine("usage: Example.exe [export <storage area> <style> <destination folder> | options]");
                return 2;
            }
            return 0;
        }

        private static void ListTypes()
        {
            // Each row of the import table gives one entry from its "filter" column.
            DataTable imports = DataTypes.GetImportFilterTable(ImportPluginWrapper.getAvailableImporterInstances(),
                                                               ImportMarkerWrapper.getAvailableMarkerInstances(),
                                                               ImportRuleBase.getAvailableRuleInstance());
            Console.WriteLine("Import types:");
            foreach (DataRow row in imports.Rows)
                Console.WriteLine("  " + row["filter"]);

            Console.WriteLine("Export types:");
            // Export rows are printed as "filterText|*extension". For example, text "DXF" with
            // extension ".dxf" prints "DXF|*.dxf".
            foreach (DataRow row in DataTypes.GetExportTypes(Export.getAvailableExportInstance()).Rows)
                Console.WriteLine("  " + row["filterText"] + "|*" + row["extension"]);
            foreach (ExportPluginBase exporter in ExportPluginWrapper.getAvailableExporterInstances())
                Console.WriteLine("  " + exporter.getConversionTypes());
        }

        private static void ExportStyle(string storageArea, string style, string destination)
        {
            LogReport report = new LogReport();
            List<string> files = new List<string>();
            // The output file name is the style name plus ".DXF". The report collects the nested
            // log items, and files collects the paths written.
            Export.getAvailableExportInstance().ExportPCW((int)ExportOperationTypes.ExportASTMStyle, storageArea, style,
                                                          destination, style + ".DXF", string.Empty, report, files);

            foreach (LogItem item in report.Items)
                Console.WriteLine("{0}{1}: {2} (errors {3}, warnings {4})", new string(' ', 2 * Depth(report, item)), item.ItemType, item.Message, item.Errors, item.Warnings);
            foreach (string file in files)
                Console.WriteLine("Exported " + file);
        }

        private static int Depth(LogReport report, LogItem item)
        {
            // ParentID is the parent's one-based ID, so Items[ParentID - 1] is the parent, as in
            // LogReport.ParentOf. A parent is always added before its children, so the recursion
            // reaches a top-level item. For example, an item whose parent has ID 2, and that
            // parent has ParentID 0, gets depth 1 and is indented by two spaces.
            return item.ParentID == 0 ? 0 : 1 + Depth(report, report.Items[item.ParentID - 1]);
        }

        private static void ShowOptions()
        {
            GUIOptions tab = new GUIOptions("DCU");
            tab.Dock = DockStyle.Fill;
            // The name matches the "Overwrite Data" value that DCURegistryItems.DCUOverwriteData
            // reads.
            tab.Controls.Add(new CheckBox { Name = "Overwrite Data", Text = "Overwrite Data", AutoSize = true });
            Form window = new Form { Text = "DCU options", ClientSize = new System.Drawing.Size(300, 80) };
            window.Controls.Add(tab);
            // The tab's values are read when the window loads. They are saved as it closes,
            // whatever the close reason.
            window.Load += (sender, e) => tab.ReadValues();
            window.FormClosing += (sender, e) => tab.SaveChanges();
            Application.Run(window);
        }
    }
}
