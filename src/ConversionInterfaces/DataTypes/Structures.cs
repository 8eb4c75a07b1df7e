/*
 * Value types passed between managed code and native converter libraries, plus enums that number
 * import sort order, log item save state and DXF export kinds. The report structures use
 * sequential layout, so a native log report can be read straight from a pointer with
 * Marshal.PtrToStructure.
 */
using System;
using System.Runtime.InteropServices;
using Talnonex.Utils;
using Talnonex.Properties;
using System.Data;

namespace Talnonex.ConversionInterfaces.DataTypes
{
    // !!!!DO NOT CHANGE THE TYPE OF THESE STRUCTURES OR THE ORDER OF THE FIELD DEFINITIONS!!!!
    #region export structures

    public struct ConvertFileList
    {
        public System.IntPtr convertItems;
        public int size;
    }

    public struct ConvertItem
    {
        public string filename;

        public string destination;

        public string notchTable;

        public int importType;
    }
    #endregion

    #region import structures
    public struct ObjectFilter
    {
        public string filter;
        public DataTable filterTable;
    }

    public struct MarkerType
    {
        public string filterText;

        public string importType;

        public string filter;

        public object importDllID;

        public string @extension;

        public int sort;
    }

    /// <summary>
    /// Members are numbered from 0 in declared order, so inserting one shifts every later value.
    /// </summary>
    internal enum ImportSortPriority : int
    {
        AstmPlugin,
        AstmRuleTable,
        TiipPlugin,
        StandardDxfPlugin,
        IgesPlugin,
        AssystPlugin,
        AssystMarker,
        InvestronicaPlugin,
        InvestronicaMarker,
		LectraPlugin,
		LectraMarker
    }

    #endregion

    #region Report Structures
    /// <summary>
    /// Message is an inline buffer of 256 ANSI characters that includes the terminating null, so
    /// longer text is cut to 255 characters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
    public struct _NET_LogItem
    {
        public int ItemType;
        public int ID;
        public int ParentID;
        public int Status;
        public int Saved;

        public int Errors;
        public int Warnings;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string Message;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct _NET_LogReport
    {
        /// <summary>
        /// result is marshalled as a single byte rather than as the default four-byte Win32 BOOL.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public bool result;
        public IntPtr logItems;
        public int itemCount;
    }

    public enum ItemSaved
    {
        None = 0,
        NotSaved,
        Saved
    }
    #endregion 

    /// <summary>
    /// Piece is 2 and None is 3; Export2DXF handles only Marker and Piece.
    /// </summary>
    public enum DXFExportType
    {
        Marker = 1,
        Piece,
        None
    }
}
