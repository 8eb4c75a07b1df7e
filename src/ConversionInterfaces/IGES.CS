using System;
using System.Collections.Generic;
using Talnonex.AccuMarkUtils;
using Talnonex.RegistryKit;
using Talnonex.Properties;
using System.IO;

namespace Talnonex.ConversionInterfaces
{
    public class IGES
    {
        private const string IGES_CONVERSION = "Software\\Talnonex\\Conversion\\Design\\Export\\IGES";
        private const string rOverideUnits = "Overide Units Export"; // If not set uses default
        private const string DCU_PATH = "Software\\Talnonex\\Conversion\\DCU";
        private const string rOverwriteDataDCU = "Overwrite Data";

        public static void Export(string StorageArea, string PieceName, string Destination, string Filename,
            Talnonex.Utils.LogReport REPORT, List<string> listOfExportedFiles)
        {
            int DCU_IGES_Overwrite_Data = Convert.ToInt16(RegistryWorker.GetRegistryStringValue(DCU_PATH, rOverwriteDataDCU));
            bool Overwrite = false;
            if (Convert.ToBoolean(DCU_IGES_Overwrite_Data))
            {
                if (File.Exists(Destination + Path.DirectorySeparatorChar + Filename))
                    Overwrite = true;
            }
            else
            {
                string FilenameWithoutExtension = Path.GetFileNameWithoutExtension(Filename);
                if (File.Exists(Destination + Path.DirectorySeparatorChar + Filename))
                {
                    CreateErrorReportResultTable(FilenameWithoutExtension, Destination, REPORT);
                    return;
                }
            } 

            string igesCommand = CreateIGESCommand(StorageArea, PieceName, Destination, Filename);
                                                                   
            string result = Utils.OtherUtils.ProcessCommand(AMRegistryKit.GetFolderExe("IgesOut.exe"),
                            AMRegistryKit.GetPathExe("IgesOut.exe"), igesCommand);

            PCW.CreateReportResultTableFromString(result, REPORT, (int)ExportOperationTypes.ExportIGES, ref listOfExportedFiles, Overwrite);
        }

        private static string CreateIGESCommand(string StorageArea, string PieceName, string Destination, string Filename)
        {
            string overide = Convert.ToString(RegistryWorker.GetRegistryStringValue(IGES_CONVERSION, rOverideUnits));
            string command = " \"" + StorageArea + "\" \"" + PieceName + "\" \"" + Destination +
                "\\" + Filename + "\"";
            if (!Utils.OtherUtils.IsNull(overide))
            {
                command = "-u" + overide + command;
            }
            return command;
        }

        private static void CreateReportResultTable(
           string output, string SourceStorageArea, string SourceFilename,
           string DestFilename, string Destination, Talnonex.Utils.LogReport REPORT)
        {
            if (String.IsNullOrEmpty(output))
                return;

            REPORT.OpenItem(DestFilename, Utils.LogItem.Type.OUTFILE);
            REPORT.Info(Resource.ExportIGESIdentifier + " " + Resource.Export);
            REPORT.Info(Resource.SourceStorageArea + SourceStorageArea);
            REPORT.Info(Resource.NotchTable + Resource.None);
            REPORT.Info(Resource.SourceFileName + SourceFilename);
            REPORT.Info(Resource.DestPath + Destination);
            REPORT.Info(Resource.DestFileName + DestFilename);
            string breaks = "\r\n";
            output = output.Replace("\t", ": ");
            string[] split = output.Split(breaks.ToCharArray());
            bool startPieceProcess = false;
            if (split.Length >= 8)
            {
                for (int i = 8; i < split.Length - 3; i++)
                {

                    if (split[i].ToLower().Contains(Resource.ProcessingModel.ToLower())) //Processing Model [CUTTER_PROD].[S_75734_MARKER].[44in]""
                    {
                        int index1 = split[i].IndexOf('[');
                        int index2 = split[i].IndexOf(']');

                        string pieceName = string.Empty;
                        string notes = string.Empty;

                        if (index2 != -1 && index1 != -1)
                        {
                            index1++;
                            pieceName = split[i].Substring(index1, index2 - index1);
                            notes = split[i].Substring(index2 + 1);

                            if (notes.Length > 0 && notes[0] == ' ')
                                notes = notes.Substring(1);

                            if (File.Exists(Destination + Path.DirectorySeparatorChar + DestFilename))
                            {
                                REPORT.OpenItem(pieceName, Talnonex.Utils.LogItem.Type.MODEL,
                                                Talnonex.Utils.LogItem.Status.SUCCEEDED, Talnonex.Utils.LogItem.Saved.Saved);
                            }
                            else
                            {
                                REPORT.OpenItem(pieceName, Talnonex.Utils.LogItem.Type.MODEL,
                                                Talnonex.Utils.LogItem.Status.EXISTS, Talnonex.Utils.LogItem.Saved.NotSaved);
                            }

                            AddSplitItem(notes, REPORT);
                            startPieceProcess = true;
                        }
                    }
                    else
                    {
                        if (startPieceProcess && split[i].Trim() != "" && !split[i].ToLower().Contains(Resource.ProcessingPiece.ToLower()))
                        {
                            startPieceProcess = false;
                            REPORT.CloseItem();
                        }

                        AddSplitItem(split[i], REPORT);
                    }
                }

                if (startPieceProcess)
                {
                    startPieceProcess = false;
                    REPORT.CloseItem();
                }

            }
            else
            {
                for (int i = 0; i < split.Length; i++)
                {
                    if (!String.IsNullOrEmpty(split[i]))
                    {
                        AddSplitItem(split[i], REPORT);
                    }
                }
            }
            REPORT.CloseItem(); 
        }

        private static void CreateErrorReportResultTable(string Filename, string destination, Talnonex.Utils.LogReport REPORT)
        {
            REPORT.OpenItem(Filename, Talnonex.Utils.LogItem.Type.OUTFILE);
            REPORT.Error(string.Format(Resource.FileExistsAlready, Filename, destination));
            REPORT.CloseItem();
        }

        private static void AddSplitItem(string str, Talnonex.Utils.LogReport REPORT)
        {
            if (!string.IsNullOrEmpty(str.Trim()) && str != ConversionInterfaces.Export.Enter)
            {
                if (str.ToLower().Contains(Resource.ProcessingPiece.ToLower()))//Processing Piece [CUTTER_PROD].[S_75734_MARKER].[44in]""
                {
                    int index1 = str.IndexOf('[');
                    int index2 = str.IndexOf(']');

                    string pieceName = string.Empty;
                    string notes = string.Empty;

                    if (index2 != -1 && index1 != -1)
                    {
                        index1++;
                        pieceName = str.Substring(index1, index2 - index1);
                        notes = str.Substring(index2 + 1);

                        if (notes.Length > 0 && notes[0] == ' ')
                            notes = notes.Substring(1);


                        REPORT.OpenItem(pieceName, Talnonex.Utils.LogItem.Type.PIECE);
                        AddSplitItem(notes, REPORT);
                        REPORT.CloseItem();
                        return;
                    }
                }
                else if (str.ToLower().Contains(Resource.ERROR.ToLower()))
                {
                    REPORT.Error(str);
                }
                else if (str.ToLower().Contains(Resource.Warning.ToLower()))
                {
                    REPORT.Warning(str);
                }
            }
        }
    }
}
