/*
 * Routes piece and marker exports to the PCW, IGES and DXFOut exporters. Each method first passes
 * the storage area through Conversion.ConvertSQLPath with false and then hands on its remaining
 * arguments. The caller's LogReport and list of exported files go to the exporter as the same
 * objects the caller passed in.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Talnonex.Utils;

namespace Talnonex.ConversionInterfaces
{
    public class Export
    {
        public static string Enter = "Press the ENTER key to continue";

        //Export swing data from PCW files
        public void ExportPCW(int exportType, string StorageArea, string Style_Rule, string Destination, string Filename, string notchTable, LogReport REPORT, List<string> listOfExportedFiles)
        {
            // The argument order differs from this method's own order: exportType goes after
            // REPORT and is followed by the constants 1 and 0.
            PCW.ExportImport(Talnonex.Utils.Conversion.ConvertSQLPath(StorageArea, false), Style_Rule, Destination, Filename, notchTable, REPORT, exportType, 1, 0, listOfExportedFiles);
        }

        //Export IGES Pieces
        public void ExportIGES(string StorageArea, string PieceName, string Destination, string Filename, LogReport REPORT, List<string> listOfExportedFiles)
        {
            IGES.Export(Talnonex.Utils.Conversion.ConvertSQLPath(StorageArea, false), PieceName, Destination, Filename, REPORT, listOfExportedFiles);
        }

        //Export piece as a DXF file
        public void ExportDXFOut(DataTypes.DXFExportType exportType, string StorageArea, string Marker_Piece, string Destination, string Filename, LogReport REPORT, List<string> listOfExportedFiles)
        {
            DXFOut.Export2DXF(exportType, Talnonex.Utils.Conversion.ConvertSQLPath(StorageArea, false), Marker_Piece, Destination, Filename, REPORT, listOfExportedFiles);
        }

        //This should be unnecessary, since dlls are NOT COM objects
        public static Export getAvailableExportInstance()
        {
            // Every call returns a new, independent instance, because Export holds no instance
            // state.
            return new Export();
        }
    }
}
