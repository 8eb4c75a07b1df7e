/*
 * Exports a piece or a marker to DXF in two steps: a plot tool chosen by the export type writes an
 * intermediate file, named after the piece or marker, into the destination folder. Hpgl2dxf.exe
 * then converts that file to the requested file name, and the intermediate file is deleted. The
 * command lines for both tools are built from values in the Standard DXF registry folders. An
 * overwrite setting in the DCU registry folder decides whether an existing target file stops the
 * export with an error item. Tool output is gathered into one string and handed to PCW, which
 * builds the report result table and the list of exported files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Talnonex.ConversionUtility.DataTypes;
using Talnonex.AccuMarkUtils;
using Talnonex.RegistryKit;
using Talnonex.Utils;
using Talnonex.Properties;
using Talnonex.ConversionInterfaces.DataTypes;

namespace Talnonex.ConversionInterfaces
{
    public class DXFOut
    {
        private const string StandardDXFPieceConversionRegistryFolder = @"Software\Talnonex\Conversion\Design\Export\StandardDXF";
        private const string PieceCharacterSizeRegistryValue = "PieceCharSize";
        private const string PieceAnnotationTableRegistryValue = "PieceAnnotationTable";
        private const string PieceAnnotationTableStorageRegistryValue = "PieceAnnotationTableStorage";
        private const string PieceNotationRegistryValue = "PieceNotation";
        private const string PiecePlotParameterRegistryValue = "PiecePlotParameter";
        private const string PiecePlotParamStorageRegistryValue = "PiecePlotParamStorage";
        private const string StandardDXFMarkerConversionRegistryFolder = @"Software\Talnonex\Conversion\Marker\Export\StandardDXF";
        private const string MarkerCharacterSizeRegistryValue = "MarkerCharSize";
        private const string MarkerPlotParamRegistryValue = "MarkerPlotParameter";
        private const string MarkerPlotParamStorageRegistryValue = "MarkerPlotParamStorage";
        private const string MarkerAnnotationTableRegistryValue = "MarkerAnnotationTable";
        private const string MarkerAnnotationTableStorageRegistryValue = "MarkerAnnotationTableStorage";
        /// <summary>
        /// DestinationDefault and UserEnvironmentDefault are fixed values sent to both plot tools
        /// with the -d and -u switches, whatever the registry holds.
        /// </summary>
        private const string DestinationDefault = "#DOS FILE";
        private const string UserEnvironmentDefault = "P-USER-ENVIRON";
        private const string DCU_PATH = "Software\\Talnonex\\Conversion\\DCU";
        private const string rOverwriteDataDCU = "Overwrite Data";

        public static void Export2DXF(DXFExportType exportType, string storageArea, string markerOrPieceName,
                                        string destination, string fileName, LogReport logReport, List<string> listOfExportedFiles)
        {
            // The DCU Overwrite Data value is read as a number; any non-zero value enables
            // overwriting and zero disables it.
            int DCU_DXFOut_Overwrite_Data = Convert.ToInt16(RegistryWorker.GetRegistryStringValue(DCU_PATH, rOverwriteDataDCU));
            bool Overwrite = false;
            if (Convert.ToBoolean(DCU_DXFOut_Overwrite_Data))
            {
                // Overwrite ends up true only when overwriting is enabled and the target already
                // exists, and the flag is passed on to the report step.
                if (File.Exists(destination + Path.DirectorySeparatorChar + fileName))
                    Overwrite = true;
            }
            else
            {
                string FilenameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                // With overwriting disabled, an existing target stops the export before any tool
                // runs, and the log gets a single error item named by the file name without its
                // extension.
                if (File.Exists(destination + Path.DirectorySeparatorChar + fileName))
                {
                    CreateErrorReportResultTable(FilenameWithoutExtension, destination, exportType, logReport);
                    return;
                }
            }
           
            string result = String.Empty;

            // DXFExportType.None matches neither case, so result stays empty. Unless a file of
            // that name already exists in destination, the missing-file error below is then
            // logged.
            switch (exportType)
            {
                case DXFExportType.Piece:
                    result = PiecePlot(storageArea, markerOrPieceName, destination);
                    break;
                case DXFExportType.Marker:
                    result = MarkerPlot(storageArea, markerOrPieceName, destination);
                    break;
            }

            // The check below expects the plot tool to have written a file named exactly
            // markerOrPieceName, with no extension added, in destination.
            string outFile = destination + Path.DirectorySeparatorChar + markerOrPieceName;

            if (File.Exists(outFile))
            {
                string dxfOutCommand = CreateDXFOutCommand(markerOrPieceName, destination, fileName);
                // Converter output is appended to the plot output, so the messages of both tools
                // reach the report.
                result += Utils.OtherUtils.ProcessCommand(AMRegistryKit.GetFolderExe("Hpgl2dxf.exe"),
                                                          AMRegistryKit.GetPathExe("Hpgl2dxf.exe"), dxfOutCommand);
                // The intermediate plot file is removed once it has been converted; a failed
                // delete is only printed to the console and does not stop the report from being
                // built.
                try { File.Delete(outFile); }
                catch (Exception ex) { System.Console.WriteLine(ex.ToString()); }
            }
            else
            {
                logReport.Error(String.Format(Resource.DXFExportError, outFile));
            }

            // Reached on both branches above, including after the missing-file error, so the
            // report gets whatever tool output was collected.
            PCW.CreateReportResultTableFromString(result, logReport, (int)ExportOperationTypes.ExportDXFOut, ref listOfExportedFiles, Overwrite);
        }

        /// <summary>
        /// Runs amxpplot.exe from its registered folder with the command built from the piece
        /// settings and returns ProcessCommand's string, which Export2DXF treats as report text.
        /// </summary>
        private static string PiecePlot(string storageArea, string pieceName, string destination)
        {
            string command = CreatePiecePlotCommand(storageArea, pieceName, destination);

            return Utils.OtherUtils.ProcessCommand(AMRegistryKit.GetFolderExe("amxpplot.exe"),
                                AMRegistryKit.GetPathExe("amxpplot.exe"), command);
        }

        /// <summary>
        /// Same as PiecePlot, but with amxmplot.exe and the marker settings.
        /// </summary>
        private static string MarkerPlot(string storageArea, string markerName, string destination)
        {
            string command = CreateMarkerPlotCommand(storageArea, markerName, destination);

            return Utils.OtherUtils.ProcessCommand(AMRegistryKit.GetFolderExe("amxmplot.exe"),
                                         AMRegistryKit.GetPathExe("amxmplot.exe"), command); 
        }

        /// <summary>
        /// Builds the amxpplot argument string from the Standard DXF piece registry folder. The
        /// annotation table, destination default and user environment are always present; the
        /// storage, character size, notation and plot parameter switches are added only when their
        /// values are non-empty. For example, annotation table A and character size 5 with nothing
        /// else set give ' -a"A" -d"#DOS FILE" -uP-USER-ENVIRON -c5 -p"dest" SD SA "name"', where
        /// SD and SA come from splitting storageArea.
        /// </summary>
        private static string CreatePiecePlotCommand(string storageArea, string pieceName, string destination)
        {
            string command;

            string annotationTable = Convert.ToString(RegistryWorker.GetRegistryStringValue(StandardDXFPieceConversionRegistryFolder, PieceAnnotationTableRegistryValue));
            string annotationStorage = Convert.ToString(RegistryWorker.GetRegistryStringValue(StandardDXFPieceConversionRegistryFolder, PieceAnnotationTableStorageRegistryValue));
            string charSize = Convert.ToString(RegistryWorker.GetRegistryStringValue(StandardDXFPieceConversionRegistryFolder, PieceCharacterSizeRegistryValue));
            string notation = Convert.ToString(RegistryWorker.GetRegistryStringValue(StandardDXFPieceConversionRegistryFolder, PieceNotationRegistryValue));
            string plotParam = Convert.ToString(RegistryWorker.GetRegistryStringValue(StandardDXFPieceConversionRegistryFolder, PiecePlotParameterRegistryValue));
            string plotParamStorage = Convert.ToString(RegistryWorker.GetRegistryStringValue(StandardDXFPieceConversionRegistryFolder, PiecePlotParamStorageRegistryValue));
            StorageArea st = StorageAreas.SplitStorageArea(storageArea);

            command = " -a\"" + annotationTable + "\" -d\"" + DestinationDefault + "\" -u" + UserEnvironmentDefault;
            if (!string.IsNullOrEmpty(annotationStorage))
            {
                // A storage setting is split into its SD and SA parts, which are sent as the -e
                // and -f switches.
                StorageArea ea = StorageAreas.SplitStorageArea(annotationStorage);
                command += " -e\"" + ea.SD + "\" -f\"" + ea.SA + "\"";
            } 
                   
            if (!string.IsNullOrEmpty(charSize))
            {
                command += " -c" + charSize;
            }


            if (!string.IsNullOrEmpty(notation))
            {
                command += " -n" + notation;
            }

            if (!string.IsNullOrEmpty(plotParam))
            {
                command += " -l\"" + plotParam + "\"";
                // Plot parameter storage is used only together with a plot parameter name; set on
                // its own, it is ignored.
                if (!string.IsNullOrEmpty(plotParamStorage))
                {
                    StorageArea ls = StorageAreas.SplitStorageArea(plotParamStorage);
                    command += " -g\"" + ls.SD + "\" -h\"" + ls.SA + "\"";
                }
            }

            // Here the destination follows -p, whereas the marker tool takes it with -r and uses
            // -p for the plot parameter. The positional storage parts and the quoted piece name
            // come last.
            command += " -p\"" + destination + "\" " + st.SD + " " + st.SA + " \"" + pieceName + "\"";
            return command;
        }

        /// <summary>
        /// Builds the amxmplot argument string from the Standard DXF marker registry folder, with
        /// fixed -q1 and -vNO switches after the destination default. Unlike in the piece command,
        /// the annotation table is optional.
        /// </summary>
        private static string CreateMarkerPlotCommand(string storageArea, string markerName, string destination)
        {
            string command;
            string charSize = Convert.ToString(RegistryWorker.GetRegistryStringValue(StandardDXFMarkerConversionRegistryFolder, MarkerCharacterSizeRegistryValue));
            string plotParam = Convert.ToString(RegistryWorker.GetRegistryStringValue(StandardDXFMarkerConversionRegistryFolder, MarkerPlotParamRegistryValue));
            string plotParamStorage = Convert.ToString(RegistryWorker.GetRegistryStringValue(StandardDXFMarkerConversionRegistryFolder, MarkerPlotParamStorageRegistryValue));
            string annotationTable = Convert.ToString(RegistryWorker.GetRegistryStringValue(StandardDXFMarkerConversionRegistryFolder, MarkerAnnotationTableRegistryValue));
            string annotationStorage = Convert.ToString(RegistryWorker.GetRegistryStringValue(StandardDXFMarkerConversionRegistryFolder, MarkerAnnotationTableStorageRegistryValue));
            // Notation is read from the piece folder, so pieces, markers and the DXF conversion
            // step all use one notation setting.
            string notation = Convert.ToString(RegistryWorker.GetRegistryStringValue(StandardDXFPieceConversionRegistryFolder, PieceNotationRegistryValue));

            StorageArea st = StorageAreas.SplitStorageArea(storageArea);

            command = " -d\"" + DestinationDefault + "\" -q1 -vNO -u" + UserEnvironmentDefault;                    
                   
            if (!string.IsNullOrEmpty(charSize))
            {
                command += " -c" + charSize;
            }

            if (!string.IsNullOrEmpty(plotParam))
            {
                command += " -p\"" + plotParam + "\"";
                if (!string.IsNullOrEmpty(plotParamStorage))
                {
                    StorageArea sst = StorageAreas.SplitStorageArea(plotParamStorage);
                    command += " -g\"" + sst.SD + "\" -h\"" + sst.SA + "\"";
                }
            }

            if (!string.IsNullOrEmpty(annotationTable))
            {
                // The annotation table is sent only when GetDefaultAnnotation returns the same
                // name for this storage area; otherwise -a and its storage switches are both left
                // out.
                string defaultAnnotation = DataInterface.GetDefaultAnnotation(storageArea, annotationTable);

                if (defaultAnnotation == annotationTable)
                {
                    command += " -a\"" + annotationTable + "\"";
                    if (!string.IsNullOrEmpty(annotationStorage))
                    {
                        StorageArea sa = StorageAreas.SplitStorageArea(annotationStorage);
                        command += " -e\"" + sa.SD + "\" -f\"" + sa.SA + "\"";
                    }
                }
            }

            if (!string.IsNullOrEmpty(notation))
            {
                command += " -n" + notation;
            } 

            // The destination goes with -r, followed by the storage parts and the quoted marker
            // name.
            command += " -r\"" + destination + "\" " + st.SD + " " + st.SA + " \"" + markerName + "\"";

            return command;
        }

        /// <summary>
        /// Builds the Hpgl2dxf arguments: the quoted input path, the quoted output path, then the
        /// piece notation value unquoted. For destination D, name P1, file P1.dxf and notation N
        /// this gives '"D\P1" "D\P1.dxf" N'; an empty notation leaves a trailing space.
        /// </summary>
        private static string CreateDXFOutCommand(string MarkerOrPieceName, string destination, string fileName)
        {
            string notation = Convert.ToString(RegistryWorker.GetRegistryStringValue(StandardDXFPieceConversionRegistryFolder, PieceNotationRegistryValue));
            string command = "\"" + destination + "\\" + MarkerOrPieceName + "\" \"" + destination + "\\" +
                              fileName + "\" " + notation;
            return command;
        }

        /// <summary>
        /// Turns tool output into log entries one line at a time. Tabs become ': ', and the text is
        /// split on each '\r' and each '\n' separately. A CRLF pair therefore yields an empty entry
        /// between lines, which AddSplitItem drops because it trims to nothing.
        /// </summary>
        private static void LogResults(string output, LogReport logReport)
        {
            string breaks = "\r\n";
            output = output.Replace("\t", ": ");
            string[] split = output.Split(breaks.ToCharArray());
            for (int i = 0; i < split.Length; i++)
            {
                AddSplitItem(split[i], logReport);
            }
        }

        /// <summary>
        /// Wraps the file-exists error in its own OUTFILE item; OpenItem and CloseItem bracket the
        /// error so that it is attached to that item.
        /// </summary>
        private static void CreateErrorReportResultTable(string Filename, string destination, DXFExportType exportType, LogReport REPORT)
        {
            REPORT.OpenItem(Filename, Talnonex.Utils.LogItem.Type.OUTFILE);
            REPORT.Error(string.Format(Resource.FileExistsAlready, Filename, destination));
            REPORT.CloseItem();
        }

        /// <summary>
        /// Blank lines and lines equal to Export.Enter are skipped, and all matching is done on
        /// lower-cased text.
        /// </summary>
        private static void AddSplitItem(string message, Utils.LogReport logReport)
        {
            if (!string.IsNullOrEmpty(message.Trim()) && message != Export.Enter)
            {
                // The ERROR0 test comes first, so a line matching it is dropped even if it also
                // matches the general error text. Lines that match neither the error text nor the
                // warning text are not logged.
                if (message.ToLower().Contains(Resource.ERROR0.ToLower()))
                {
                    return;
                }
                else if (message.ToLower().Contains(Resource.ERROR.ToLower()))
                {
                    logReport.Error(message);
                }
                else if (message.ToLower().Contains(Resource.Warning.ToLower()))
                {
                    logReport.Warning(message);
                }
            }
        }
    }
}
