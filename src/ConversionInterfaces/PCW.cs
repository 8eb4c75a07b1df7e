/*
 * Runs an external conversion tool that exports designs and rule tables and imports rule tables,
 * and turns the tool's text output into a nested log report. ExportImport chooses a registry key
 * for the operation and applies the overwrite rules. It then writes the job's parameters under
 * that key, runs aamacvt.exe and passes the captured output to the report builder. The builder
 * reads the job's source and destination back out of bracketed values in that output and opens a
 * file item under which rule table, model, piece and marker items nest. Each item the builder
 * opens is closed again before it returns, and other output lines become error or warning
 * messages.
 */
using System;

using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Talnonex.Utils;
using Talnonex.AccuMarkUtils;
using Talnonex.ConversionUtility.DataTypes;
using Talnonex.RegistryKit;
using Talnonex.Properties;
using Microsoft.Win32;

namespace Talnonex.ConversionInterfaces
{
    public class PCW
    {
        #region constants
        
        /// <summary>
        /// Registry keys that receive the job parameters, one per operation; GetRegistryPath picks
        /// which one a run writes to.
        /// </summary>
        const string DCU_DESIGN_EXPORT_PATH = @"Software\Talnonex\Conversion\Design\Export\ASTM";
        const string DCU_RULE_TABLE_IMPORT_PATH = @"Software\Talnonex\Conversion\RuleTable\Import\ASTM";
        const string DCU_RULE_TABLE_EXPORT_PATH = @"Software\Talnonex\Conversion\RuleTable\Export\ASTM";
        /// <summary>
        /// Holds the overwrite setting that ExportImport reads before deciding whether an existing
        /// target blocks the run.
        /// </summary>
        const string DCU_PATH = @"Software\Talnonex\Conversion\DCU";

        #region registry keys

        // Parameter key for Device
        const string rSD = "AM Device";
        // Parameter key for Storage Area
        const string rSA = "Storage Area";
        /// <summary>
        /// param key for WorkingStorageArea
        /// </summary>
        const string rStorageArea = "Working Storage Area";
        /// <summary>
        /// Parameter key for name of Rule
        /// </summary>
        const string rStyle_Rule = "AM Name";
        /// <summary>
        /// Value names for the two parts SplitDosPath makes of the destination folder, plus the
        /// target file name.
        /// </summary>
        const string rDestination = "Transfer Device";
        const string rPath = "Transfer Path";
        const string rFilename = "Transfer Filename";
        /// <summary>
        /// Value names under the operation key; UpdatePCWRegValues writes each of them before the
        /// converter starts.
        /// </summary>
        const string rApplicationVersion = "ASTM Version";
        const string rLocalPath = "Local Path";
        const string rLectra5to4 = "Lectra5to4";
        const string rDefaultRuleTableName = "Default Rule Table Name";
        const string rNotchParameterTable = "Notch Parameter Table";
        const string rScale = "Scale";
        /// <summary>
        /// Cleared to an empty string on every run, together with the six counters below that are
        /// reset to zero.
        /// </summary>
        const string rConvertedRuleTable = "Converted Rule Table";
        const string rOverwriteDataDCU = "Overwrite Data";
        const string rTotalErrors = "Total Errors";
        const string rTotalPiecesFound = "Total Pieces Found";
        const string rTotalPiecesStored = "Total Pieces Stored";
        const string rTotalProcesses = "Total Processes";
        const string rTotalStored = "Total Stored";
        const string rTotalWarnings = "Total Warnings";
        
        #endregion

        /// <summary>
        /// Written as the version value on every run, whatever the caller passes.
        /// </summary>
        const string rApplicationVersionText = "RELEASE 8.3.1";

        /// <summary>
        /// Written as the local path value on every run.
        /// </summary>
        const string rLocalPathText = @"\userroot\temp";

        /// <summary>
        /// Stored as a binary value through Int32ToByteArray, not as a string like the other
        /// parameters.
        /// </summary>
        const int ScaleDefaultValue = 0;

        const string SilentMode = "1";

        const string ApplicationCaller = "1";

        #endregion

        /// <summary>
        /// exportType is cast to ExportOperationTypes and also passed to the converter as a number.
        /// Only ExportAAMAStyle, ExportASTMStyle, ImportRules and ExportRules get a registry path
        /// here, so every other type returns at once with no report entry and no process started.
        /// </summary>
        public static void ExportImport(string StorageArea, string Style_Rule, string Destination, string Filename, string notchTable,
            LogReport REPORT, int exportType, int overwrite, int arg3, List<string> listOfExportedFiles)
        {
            string registryPath = GetRegistryPath((ExportOperationTypes)exportType);
            if (string.IsNullOrEmpty(registryPath)) return;

            // The stored string is parsed as a number and then treated as a flag: zero means
            // existing data must not be replaced, and any other value allows it.
            int overwriteDataDCU = Convert.ToInt16(RegistryWorker.GetRegistryStringValue(DCU_PATH, rOverwriteDataDCU));
            bool oldFileOverwritten = false;
            // With overwriting off, an existing target ends the run after an error item is logged;
            // the registry is not touched and the converter is not started.
            if (!Convert.ToBoolean(overwriteDataDCU))
            {
                switch ((ExportOperationTypes)exportType)
                {
                    case ExportOperationTypes.ExportAAMAStyle:
                    case ExportOperationTypes.ExportRules:
                    case ExportOperationTypes.ExportASTMStyle:
                        // The target is the destination folder joined to the file name, e.g.
                        // C:\out and SHIRT.RUL give C:\out\SHIRT.RUL.
                        if (File.Exists(Destination + Path.DirectorySeparatorChar + Filename))
                        {
                            CreateErrorReportResultTable(Filename, Destination, REPORT, (ExportOperationTypes)exportType);
                            return;
                        }
                        break;
                    case ExportOperationTypes.ImportRules:
                        // For an import the clash is checked against the storage area's default
                        // rule table, compared without regard to case, not against a file on disk.
                        string defaultRuleTable = DataInterface.GetDefaultRuleTable(StorageArea, Filename);
                        if (String.Compare(defaultRuleTable, Filename, true) == 0)
                        {
                            CreateErrorReportResultTable(Filename, Destination, REPORT, (ExportOperationTypes)exportType);
                            return;
                        }
                        break;
                    default:
                        break;
                }
            }
            else if (File.Exists(Destination + Path.DirectorySeparatorChar + Filename))
            {
                oldFileOverwritten = true;
            }

            // The parameters are written under the operation's key just before the converter is
            // started, so these registry writes happen first.
            UpdatePCWRegValues(StorageArea, Style_Rule, Destination, Filename, notchTable, registryPath);

            // The argument format is exportType, overwrite, arg3, then two fixed values of "1".
            string arguments = Convert.ToString(exportType) + " " + Convert.ToString(overwrite) + " " + Convert.ToString(arg3) + " 1 1";
            // The converter's captured output is the only result used; the report is built from
            // its text rather than from the arguments given to ExportImport.
            string output = OtherUtils.ProcessCommand(AMRegistryKit.GetFolderExe("aamacvt.exe"), AMRegistryKit.GetPathExe("aamacvt.exe"), arguments);
            CreateReportResultTableFromString(output, REPORT, exportType, ref listOfExportedFiles, oldFileOverwritten);
        }

        /// <summary>
        /// The storage area, names, destination and notch table are read back out of the tool
        /// output, so the report shows what the tool echoed. A null list is replaced by a new one
        /// and returned through the ref parameter.
        /// </summary>
        public static void CreateReportResultTableFromString(string report, LogReport REPORT, int exportType, ref List<string> listOfExportedFiles, bool oldFileOverwritten)
        {
            string registryPath = GetRegistryPath((ExportOperationTypes)exportType);

            if (listOfExportedFiles == null) listOfExportedFiles = new List<string>();

            string StorageArea;
            string Style_Rule;
            string Destination;
            string Filename;
            string notchTable;

            GetExportParamsFromString(report, out StorageArea, out Style_Rule, out Destination, out Filename, out notchTable);

            CreateReportResultTable(report, exportType, StorageArea, Style_Rule, notchTable, Filename, Destination, REPORT, registryPath, (ExportOperationTypes)exportType, listOfExportedFiles, oldFileOverwritten);
        }

        /// <summary>
        /// Each value is looked up by a fixed label in the output; a label that is missing gives an
        /// empty string, which later stops the file item from being opened.
        /// </summary>
        private static void GetExportParamsFromString(string report, out string StorageArea, out string Style_Rule, out string Destination, out string Filename, out string notchTable)
        {
            StorageArea = GetParamValue(report, "Source Storage Area");
            Style_Rule = GetParamValue(report, "Source File Name");
            Destination = GetParamValue(report, "Destination Path");
            Filename = GetParamValue(report, "Destination File Name");
            notchTable = GetParamValue(report, "Notch Table");
        }

        /// <summary>
        /// Finds the first occurrence of key with a case-sensitive search, skips the key and one
        /// more character (the colon), and returns the text between the next '[' and the first ']'
        /// after that point. For example "Destination Path: [C:\out]" gives C:\out.
        /// </summary>
        private static string GetParamValue(string output, string key)
        {
            int ind = output.IndexOf(key);
            if (ind > -1)
            {
                string val = output.Substring(ind + key.Length + 1);
                ind = val.IndexOf('[');

                // No opening bracket after the key means no value.
                if (ind == -1) return string.Empty;

                ind++;

                int ind2 = val.IndexOf(']');
                // Empty brackets "[]" make ind2 equal to ind, and a ']' found before the '[' makes
                // it smaller; both give an empty string.
                if (ind2 == -1 || ind2 <= ind) return string.Empty;

                return val.Substring(ind, ind2 - ind);
            }

            return string.Empty;
        }

        /// <summary>
        /// An empty string from here tells ExportImport to stop; the other export types handled by
        /// the report builder map to no key.
        /// </summary>
        private static string GetRegistryPath(ExportOperationTypes exportType)
        {
            switch (exportType)
            {
                case ExportOperationTypes.ExportAAMAStyle:
                case ExportOperationTypes.ExportASTMStyle:
                    return DCU_DESIGN_EXPORT_PATH;
                case ExportOperationTypes.ImportRules:
                    return DCU_RULE_TABLE_IMPORT_PATH;
                case ExportOperationTypes.ExportRules:
                    return DCU_RULE_TABLE_EXPORT_PATH;
                default:
                    Console.WriteLine("Unsupported type");
                    return string.Empty;
            }
        }

        /// <summary>
        /// Writes every value the job needs under registryPath. The storage area is split into
        /// device (SD) and area (SA) parts and also reduced to its working storage area; the
        /// destination is split the same way by SplitDosPath.
        /// </summary>
        private static void UpdatePCWRegValues(string StorageArea, string Style_Rule, string Destination, string Filename, string notchTable, string registryPath)
        {
            var storArea = StorageAreas.SplitStorageArea(StorageArea);
            RegistryWorker.SetRegistryValue(registryPath, rNotchParameterTable, notchTable, RegistryValueKind.String);
            RegistryWorker.SetRegistryStringValue(registryPath, rApplicationVersion, rApplicationVersionText, true);
            RegistryWorker.SetRegistryValue(registryPath, rLocalPath, rLocalPathText, RegistryValueKind.String);
            RegistryWorker.SetRegistryValue(registryPath, rSD, storArea.SD, RegistryValueKind.String);
            RegistryWorker.SetRegistryValue(registryPath, rSA, storArea.SA, RegistryValueKind.String);

            StorageArea = StorageAreas.GetWorkingStorageArea(StorageArea);
            RegistryWorker.SetRegistryValue(registryPath, rStorageArea, StorageArea, RegistryValueKind.String);
                        
            RegistryWorker.SetRegistryValue(registryPath, rStyle_Rule, Style_Rule, RegistryValueKind.String);

            // The destination folder is created if missing before its path is split and stored.
            if (!Directory.Exists(Destination))
            {
                Directory.CreateDirectory(Destination);
            }

            storArea = StorageAreas.SplitDosPath(Destination);
            RegistryWorker.SetRegistryValue(registryPath, rDestination, storArea.SD, RegistryValueKind.String);
            RegistryWorker.SetRegistryValue(registryPath, rPath, storArea.SA, RegistryValueKind.String);
            RegistryWorker.SetRegistryValue(registryPath, rFilename, Filename, RegistryValueKind.String);
            
            // The counters and converted rule table name are reset each run so values from an
            // earlier job do not remain under the key.
            RegistryWorker.SetRegistryValue(registryPath, rScale, OtherUtils.Int32ToByteArray(ScaleDefaultValue), RegistryValueKind.Binary);
            RegistryWorker.SetRegistryValue(registryPath, rTotalErrors, 0, RegistryValueKind.String);
            RegistryWorker.SetRegistryValue(registryPath, rTotalPiecesFound, 0, RegistryValueKind.String);
            RegistryWorker.SetRegistryValue(registryPath, rTotalPiecesStored, 0, RegistryValueKind.String);
            RegistryWorker.SetRegistryValue(registryPath, rTotalProcesses, 0, RegistryValueKind.String);
            RegistryWorker.SetRegistryValue(registryPath, rTotalStored, 0, RegistryValueKind.String);
            RegistryWorker.SetRegistryValue(registryPath, rTotalWarnings, 0, RegistryValueKind.String);
            RegistryWorker.SetRegistryValue(registryPath, rConvertedRuleTable, string.Empty, RegistryValueKind.String);
        }

        /// <summary>
        /// The first steps open the file item and add the header messages. The loop then rebuilds
        /// the item tree from the output lines, and the last step closes the file item. The
        /// operationType and registryPath parameters are not read in this method.
        /// </summary>
        private static void CreateReportResultTable(string output, int operationType, string StorageArea,
            string Style_Rule, string notchTable, string Filename, string Destination, LogReport REPORT, string registryPath, ExportOperationTypes exportType, List<string> listOfExportedFiles, bool oldFileOverwritten)
        {
            if (!String.IsNullOrEmpty(Filename))
            {
                // Imports open a plain file item. Exports check the target on disk after the
                // converter has run and mark the item Passed or Error, adding an existing target
                // to the exported list.
                if (exportType == ExportOperationTypes.ImportRules || exportType == ExportOperationTypes.ImportStyle)
                {
                    REPORT.OpenItem(Filename, LogItem.Type.File);
                }
                else
                {
                    bool existsFile = File.Exists(Destination + Path.DirectorySeparatorChar + Filename);
                    REPORT.OpenItem(Filename, LogItem.Type.File, LogItem.Status.Success, existsFile ? LogItem.Saved.Passed : LogItem.Saved.Error);
                    if (existsFile)
                        listOfExportedFiles.Add(Destination + Path.DirectorySeparatorChar + Filename);
                }                
            }
           
            
            // The path in the message has doubled backslashes collapsed to single ones.
            if(oldFileOverwritten && exportType != ExportOperationTypes.ImportRules)
                REPORT.Warning(string.Format(Properties.Resource.FileOverwritten, Filename, Destination.Replace(@"\\", @"\")));
            // An empty tool output is reported as a failure of the whole job. The file item, when
            // one was opened, is closed here, so the early return leaves the report balanced.
            if (output == string.Empty)
            {
                REPORT.Error(Properties.Resource.PCWError);
                if (!String.IsNullOrEmpty(Filename))
                    REPORT.CloseItem();
                return;
            }
            // Import headers list the destination as the source path and the storage area as the
            // destination; the notch table is always shown as none.
            if (exportType == ExportOperationTypes.ImportRules || exportType == ExportOperationTypes.ImportStyle)
            {
                REPORT.Info(Properties.Resource.ExportRulesIdentifier + " " + Properties.Resource.Import);
                REPORT.Info(Properties.Resource.SourcePath + Destination);
                REPORT.Info(Properties.Resource.SourceFileName + Filename);                                
                REPORT.Info(Properties.Resource.DestStoreArea + StorageArea);
                REPORT.Info(Properties.Resource.NotchTable + Properties.Resource.None);
            }
            else
            {
                // Export types without a case here get no identifier line but still get the source
                // and destination lines below.
                switch (exportType)
                {
                    case ExportOperationTypes.ExportAAMAStyle:
                        REPORT.Info(Properties.Resource.ExportAAMAIdent + " " + Properties.Resource.Export);
                        break;
                    case ExportOperationTypes.ExportASTMStyle:
                        REPORT.Info(Properties.Resource.ExportASTMIdent + " " + Properties.Resource.Export);
                        break;
                    case ExportOperationTypes.ExportRules:
                        REPORT.Info(Properties.Resource.ExportRulesIdentifier + " " + Properties.Resource.Export);
                        break;
                    case ExportOperationTypes.ExportIGES:
                        REPORT.Info(Properties.Resource.ExportIGESIdentifier + " " + Properties.Resource.Export);
                        break;
                    case ExportOperationTypes.ExportDXFOut:
                        REPORT.Info(Properties.Resource.ExportDXFIdentifier + " " + Properties.Resource.Export);
                        break;
                    default:
                        break;
                }
                
                REPORT.Info(Properties.Resource.SourceStorageArea + StorageArea);
                if (String.IsNullOrEmpty(notchTable))
                {
                    REPORT.Info(Properties.Resource.NotchTable + Properties.Resource.None);
                }
                else
                {
                    REPORT.Info(Properties.Resource.NotchTable + notchTable);
                }
                REPORT.Info(Properties.Resource.SourceFileName + Style_Rule);
                REPORT.Info(Properties.Resource.DestPath + Destination);
                REPORT.Info(Properties.Resource.DestFileName + Filename);
            }

            //Enter Processing RuleTable\t"file"
            //  Enter Processing Model\t"file"
            //      Enter Processing Piece\t"file"
            //      Leave
            //  Leave
            //Leave

            string breaks = "\r\n";
            // Tabs become ": " so that GetParamValue, which skips one character after the key,
            // lands just before the bracketed value.
            output = output.Replace("\t", ": ");

            // Split treats '\r' and '\n' as separate separators, so "a\r\nb" yields "a", "" and
            // "b"; the empty entries are dropped by AddSplitItem. Output without any line break
            // yields one entry and takes the else branch.
            string[] output_lines = output.Split(breaks.ToCharArray());

            // Rule table, model and piece items nest in that order and are closed innermost first;
            // marker items are tracked on their own and closed only by the next marker line or at
            // the end.
            bool model_opened = false;
            bool piece_opened = false;
            bool ruleTable_opened = false;
            bool marker_opened = false;

            if (output_lines.Length >= 2)
            {
                for (int i = 0; i < output_lines.Length; i++)
                {
                    // Lines are matched without regard to case, but GetParamValue searches
                    // case-sensitively, so a line in other casing gives an empty name and only
                    // closes the open items.
                    if (output_lines[i].ToLower().Contains("Processing RuleTable".ToLower()))
                    {
                        // A rule table line closes any open piece, model and rule table, so each
                        // rule table starts at the level just under the file item.
                        string fileNameRuleTable = GetParamValue(output_lines[i], "Processing RuleTable");

                        if (piece_opened)
                        {
                            REPORT.CloseItem();
                            piece_opened = false;
                        }

                        if (model_opened)
                        {
                            model_opened = false;
                            REPORT.CloseItem();
                        }

                        if (ruleTable_opened)
                        {
                            REPORT.CloseItem();
                            ruleTable_opened = false;
                        }
                        
                        if (!String.IsNullOrEmpty(fileNameRuleTable))
                        {
                            if (exportType == ExportOperationTypes.ImportRules)
                            {
                                REPORT.OpenItem(fileNameRuleTable, LogItem.Type.FileRuleTable, LogItem.Status.Success, LogItem.Saved.NotSaved);
                            }
                            else
                            {
                                // For exports the rule table is checked as a .RUL file named after
                                // the target, e.g. C:\out with SHIRT.DXF gives C:\out\SHIRT.RUL.
                                string newFile = Destination + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(Filename) + ".RUL";
                                bool existsFile = File.Exists(newFile);
                                if (existsFile)
                                {
                                    REPORT.OpenItem(fileNameRuleTable, LogItem.Type.FileRuleTable, LogItem.Status.Success, LogItem.Saved.Passed);
                                    // For ExportRules this path is not added here; the file item
                                    // step above handles the target for that type.
                                    if (exportType != ExportOperationTypes.ExportRules)
                                    {
                                        listOfExportedFiles.Add(newFile);
                                    }
                                }
                                else
                                {
                                    REPORT.OpenItem(fileNameRuleTable, LogItem.Type.FileRuleTable, LogItem.Status.Success, LogItem.Saved.Error);
                                }
                            }
                            ruleTable_opened = true;
                        }
                    }
                    else if (output_lines[i].ToLower().Contains("Processing Model".ToLower()))
                    {
                        // A model line clears any piece, model or rule table before opening, so
                        // successive models sit side by side.
                        string fileName = GetParamValue(output_lines[i], "Processing Model");

                        if (piece_opened)
                        {
                            REPORT.CloseItem();
                            piece_opened = false;
                        }
                        
                        // A model line closes an open model, so models follow each other under
                        // the file item; a model or piece line also closes an open rule table.
                        if (model_opened)
                        {
                            REPORT.CloseItem();
                            model_opened = false;
                        }

                        if (ruleTable_opened)
                        {
                            REPORT.CloseItem();
                            ruleTable_opened = false;
                        }

                        if (!String.IsNullOrEmpty(fileName))
                        {
                            REPORT.OpenItem(fileName, LogItem.Type.GarmentPattern, LogItem.Status.Success, LogItem.Saved.Passed);
                            model_opened = true;
                        }                                                                                       
                    }
                    else if (output_lines[i].ToLower().Contains("Processing Piece".ToLower()))
                    {
                        // A piece line closes an open piece or rule table but leaves the model
                        // open, so pieces nest under the current model.
                        string fileName = GetParamValue(output_lines[i], "Processing Piece");

                        if (piece_opened)
                        {
                            REPORT.CloseItem();
                            piece_opened = false;
                        }

                        if (ruleTable_opened)
                        {
                            REPORT.CloseItem();
                            ruleTable_opened = false;
                        }

                        if (!String.IsNullOrEmpty(fileName))
                        {
                            REPORT.OpenItem(fileName, LogItem.Type.Piece, LogItem.Status.Success, LogItem.Saved.Passed);
                            piece_opened = true;
                        }
                    }
                    else if (output_lines[i].ToLower().Contains("Processing Marker".ToLower()))
                    {
                        // Marker lines neither close nor are closed by the rule table, model or
                        // piece items.
                        string fileName = GetParamValue(output_lines[i], "Processing Marker");

                        if (marker_opened)
                        {
                            REPORT.CloseItem();
                            marker_opened = false;
                        }

                        if (!String.IsNullOrEmpty(fileName))
                        {
                            REPORT.OpenItem(fileName, LogItem.Type.Plot, LogItem.Status.Success, LogItem.Saved.Passed);
                            marker_opened = true;
                        }
                    }
                    else
                    {
                        // Any line that is not a Processing line is passed on and kept only if it
                        // reads as an error or warning.
                        AddSplitItem(output_lines[i], REPORT);
                    }
                }

                // Items still open when the output ends are closed in order: piece, model, rule
                // table, then marker.
                if (piece_opened)
                {
                    REPORT.CloseItem();
                    piece_opened = false;
                }
                
                if (model_opened)
                {
                    model_opened = false;
                    REPORT.CloseItem();
                }

                if (ruleTable_opened)
                {
                    REPORT.CloseItem();
                    ruleTable_opened = false;
                }

                if (marker_opened)
                {
                    REPORT.CloseItem();
                    marker_opened = false;
                }
            }
            else
            {
                // Single-line output has no hierarchy to rebuild; a non-empty line is only checked
                // for error or warning text.
                for (int i = 0; i < output_lines.Length; i++)
                {
                    if (!string.IsNullOrEmpty(output_lines[i]))
                    {
                        AddSplitItem(output_lines[i], REPORT);
                    }               
                }
            }
            // This balances the OpenItem for the file; when Filename is empty, none was opened.
            if (!String.IsNullOrEmpty(Filename))
                REPORT.CloseItem();
        }
        
        /// <summary>
        /// Logs a file item holding a single error for a target that blocked the run, then closes
        /// it. Types not listed in the switch get the item with no message.
        /// </summary>
        private static void CreateErrorReportResultTable(string Filename, string destination, LogReport REPORT, ExportOperationTypes convertType)
        {
            REPORT.OpenItem(Filename, LogItem.Type.File);
            switch (convertType)
            {
                case ExportOperationTypes.ExportAAMAStyle:
                case ExportOperationTypes.ExportASTMStyle:
                    REPORT.Error(string.Format(Properties.Resource.FileExistsAlready, Filename, destination));
                    break;
                case ExportOperationTypes.ExportRules:
                    REPORT.Error(string.Format(Properties.Resource.FileExistsAlready, Filename, destination));
                    break;
                case ExportOperationTypes.ImportRules:
                    REPORT.Error(string.Format(Properties.Resource.RuleExistsAlready, Filename, destination));
                    break;
            }
            REPORT.CloseItem();
        }
        
        /// <summary>
        /// Blank lines and lines equal to Export.Enter are ignored. A line containing "error" in
        /// any case and anywhere becomes an error message; that check runs first, so a line with
        /// both words is an error. Lines with neither word are dropped.
        /// </summary>
        private static void AddSplitItem(string str, LogReport REPORT)
        {
            if (str.Trim() != "" && str != Export.Enter)
            {
                if ((str.ToLower().Contains("ERROR".ToLower())))
                {
                    // The label is removed wherever it appears and one leading space is trimmed,
                    // e.g. "ERROR: piece missing" becomes "piece missing".
                    str = str.Replace("ERROR:", "");
                    str = str.Replace("Error:", "");
                    if (str.Length > 0 && str[0] == ' ')
                    {
                        str = str.Remove(0, 1);
                    }
                    REPORT.Error(str);
                    return;
                }
                else if ((str.ToLower().Contains("Warning".ToLower())))
                {
                    // Same cleanup as for errors: "Warning: no grade" is logged as "no grade".
                    str = str.Replace("WARNING:", "");
                    str = str.Replace("Warning:", "");
                    if (str.Length > 0 && str[0] == ' ')
                    {
                        str = str.Remove(0, 1);
                    }
                    REPORT.Warning(str);
                }
            }
        }
    }
}
