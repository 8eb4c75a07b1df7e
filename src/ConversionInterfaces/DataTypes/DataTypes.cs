/*
 * Builds the DataTable schemas used when converting files: one table of files for import and one
 * for export, pick-lists of import filters and export types, and a result table. Every method is
 * static and each call returns a new table, so callers own what they get and can change it. The
 * pick-list rows store the plugin, marker, rule or export object itself in an Object column, so
 * the row a user picks also carries the instance that will do the work. The only shared state is
 * the marker array. GetImportFilterTable fills it, and MarkerTypes stays null until that method
 * has run past its null check.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Talnonex.ConversionUtility.DataTypes;
using Talnonex.RegistryKit;

namespace Talnonex.ConversionInterfaces.DataTypes
{
    /// <summary>
    /// Holds only static members. It keeps no per-instance state, and the one static field is
    /// rewritten by GetImportFilterTable.
    /// </summary>
    public class DataTypes
    {

        /// <summary>
        /// Used as both the filter pattern and the extension for the Assyst and Investronica marker
        /// rows, so those two filters match any file name.
        /// </summary>
        private const System.String AllExtension = "*.*";
        private const System.String LectraMarkerExtension = "*.plx";
        private const System.String RuleExtension = "*.rul";
        /// <summary>
        /// These export extensions carry a leading dot, while the import patterns above use a "*."
        /// wildcard form. The two kinds are not interchangeable.
        /// </summary>
        private const System.String ext_DXF = ".dxf";
        private const System.String ext_RUL = ".rul";
        private const System.String ext_IGS = ".IGS";
        /// <summary>
        /// The marker codes are kept as strings because they go into the String importType column.
        /// Plugin rows and the rule row use "-1" there instead, so a row's marker code tells a
        /// marker row from the rest.
        /// </summary>
        private const System.String MarkerInvestronica = "2";
        private const System.String MarkerLectra = "3";
        private const System.String MarkerAssyst = "4";
        /// <summary>
        /// Replaced with a new three-element array on every successful GetImportFilterTable call.
        /// It is still null if that method has not run or has returned early.
        /// </summary>
        private static MarkerType[] m_MarkerTypes;
        public static MarkerType[] MarkerTypes
        {
            // Returns the shared array itself and not a copy, so element changes made by a caller
            // are seen by every other reader.
            get { return m_MarkerTypes; }
        }

        /// <summary>
        /// Create the Table that holds all necessary information about the files to be transferred.
        /// </summary>
        public static DataTable CreateImportFileTable()
        {
            DataTable tab = new DataTable("Files");
            // The key uses a single column, GUID, which is set in element 0 below.
            DataColumn[] PrimaryKeyColumns = new DataColumn[2];

            tab.Columns.Add("filterText", Type.GetType("System.String"));
            tab.Columns.Add("importDllID", Type.GetType("System.Object"));
            tab.Columns.Add("fileWithoutExtension", Type.GetType("System.String"));
            tab.Columns.Add("extension", Type.GetType("System.String"));
            tab.Columns.Add("directory", Type.GetType("System.String"));
            tab.Columns.Add("fullPath", Type.GetType("System.String"));
            tab.Columns.Add("importType", Type.GetType("System.String"));
            tab.Columns.Add("importDllCombo", Type.GetType("System.String"));
            tab.Columns.Add("NotchTable", Type.GetType("System.String"));
            tab.Columns.Add("Discontinued", Type.GetType("System.Boolean"));
            tab.Columns.Add("Destination", Type.GetType("System.String"));
            tab.Columns.Add("Progress", Type.GetType("System.Int32"));
            tab.Columns.Add("Status", Type.GetType("System.String"));
            tab.Columns.Add("ConversionType", Type.GetType("System.String"));
            tab.Columns.Add("ProcessFlag", Type.GetType("System.Boolean"));
            DataColumn GuidColumn = new DataColumn("GUID");
            GuidColumn.DataType = typeof(System.Guid);
            // The default is worked out only once, when the column is created. Used alone, it
            // would give every row the same GUID and break the primary key on the second row.
            GuidColumn.DefaultValue = System.Guid.NewGuid();
            tab.Columns.Add(GuidColumn);
            // Each new row gets its own GUID, so rows added without one keep the key unique.
            tab.TableNewRow += (sender, e) => e.Row["GUID"] = System.Guid.NewGuid();

            // Defaults let a row be added with only its file fields set. Progress starts at 0, and
            // the two Boolean flags start at false.
            tab.Columns["fileWithoutExtension"].DefaultValue = string.Empty;
            tab.Columns["Discontinued"].DefaultValue = false;
            tab.Columns["Progress"].DefaultValue = 0;
            tab.Columns["Destination"].DefaultValue = string.Empty;
            tab.Columns["NotchTable"].DefaultValue = string.Empty;
            tab.Columns["Status"].DefaultValue = string.Empty;
            tab.Columns["ProcessFlag"].DefaultValue = false;
            tab.Columns["ConversionType"].DefaultValue = ConvertDirection.ImportFile;
            PrimaryKeyColumns[0] = tab.Columns["GUID"];
            tab.PrimaryKey = PrimaryKeyColumns;

            return tab;
        }

        /// <summary>
        /// Returns a table with no columns when pluginInstances or markerInstance is null, so
        /// callers must cope with a schema-less result. Otherwise it adds one row per plugin, then
        /// three marker rows, then one rule row, and finally orders all rows by Sort.
        /// </summary>
        public static DataTable GetImportFilterTable(ImportPluginBase[] pluginInstances, ImportMarkerBase markerInstance, ImportRuleBase ruleInstance)
        {
            if ((pluginInstances == null) || (markerInstance == null)) return new DataTable();

            DataTable table = new DataTable("filter");
            table.Columns.Add("filter", Type.GetType("System.String"));
            table.Columns.Add("filterText", Type.GetType("System.String"));
            table.Columns.Add("accessibleName", Type.GetType("System.String"));
            table.Columns.Add("importDllID", Type.GetType("System.Object"));
            table.Columns.Add("importType", Type.GetType("System.String"));
            table.Columns.Add("extension", Type.GetType("System.String"));
            table.Columns.Add("Sort", Type.GetType("System.Int16"));
            DataRow row;
            String temp;

            foreach (ImportPluginBase current in pluginInstances)
            {
                row = table.NewRow();
                // The value returned by getConversionTypes is stored as is in the file-dialog
                // "text|pattern" form.
                row["filter"] = current.getConversionTypes();
                row["accessibleName"] = current.GetGUIName();
                temp = Convert.ToString(row["filter"]);
                // The display text is everything before the first '|'. For example, "DXF
                // files|*.dxf" yields "DXF files". A filter string with no '|' gives IndexOf -1,
                // and Substring then throws ArgumentOutOfRangeException, so each plugin must
                // return at least one '|'.
                row["filterText"] = temp.Substring(0, temp.IndexOf("|"));
                row["importType"] = "-1";
                // Stores the plugin object itself, so the chosen row hands back the instance to
                // call for the import.
                row["importDllID"] = current;
                row["extension"] = current.getConversionExtension();
                row["Sort"] = current.getSortPriority();
                table.Rows.Add(row);
            }

            // The elements are set field by field with no construction, which only compiles
            // because MarkerType is a value type. Each element starts zeroed.
            m_MarkerTypes = new MarkerType[3];
            // All three markers share the single markerInstance and differ only in importType,
            // pattern and sort priority.
            m_MarkerTypes[0].filterText = Properties.Resource.AssystMarker;
            m_MarkerTypes[0].importDllID = markerInstance;
            m_MarkerTypes[0].importType = MarkerAssyst;
            m_MarkerTypes[0].filter = Properties.Resource.AssystMarker + "|" + AllExtension;
            m_MarkerTypes[0].extension = AllExtension;
            // Converted to Int16 to match the Sort column, which drives the final ordering.
            m_MarkerTypes[0].sort = Convert.ToInt16(ImportSortPriority.AssystMarker);

            m_MarkerTypes[1].filterText = Properties.Resource.InvestronicaMarker;
            m_MarkerTypes[1].importDllID = markerInstance;
            m_MarkerTypes[1].importType = MarkerInvestronica;
            m_MarkerTypes[1].filter = Properties.Resource.InvestronicaMarker + "|" + AllExtension;
            m_MarkerTypes[1].extension = AllExtension;
            m_MarkerTypes[1].sort = Convert.ToInt16(ImportSortPriority.InvestronicaMarker);

            m_MarkerTypes[2].filterText = Properties.Resource.LectraMarker;
            m_MarkerTypes[2].importDllID = markerInstance;
            m_MarkerTypes[2].importType = MarkerLectra;
            // The Lectra marker is the only one narrowed to a specific pattern ("*.plx"). The
            // other two accept "*.*".
            m_MarkerTypes[2].filter = Properties.Resource.LectraMarker + "|" + LectraMarkerExtension;
            m_MarkerTypes[2].extension = LectraMarkerExtension;
            m_MarkerTypes[2].sort = Convert.ToInt16(ImportSortPriority.LectraMarker);

            // Every marker row leaves accessibleName unset, so it reads as DBNull, unlike plugin
            // rows.
            foreach (MarkerType current in m_MarkerTypes)
            {
                row = table.NewRow();
                row["filter"] = current.filter;
                row["filterText"] = current.filterText;
                row["importDllID"] = current.importDllID;
                row["importType"] = current.importType;
                row["extension"] = current.extension;
                row["Sort"] = current.sort;
                table.Rows.Add(row);
            }

            row = table.NewRow();
            // Builds the filter string in the same "text|pattern" form as the plugin rows, so all
            // rows can feed the same file dialog.
            row["filter"] = Properties.Resource.ImportRule + "|" + RuleExtension;
            row["filterText"] = Properties.Resource.ImportRule;
            row["importDllID"] = ruleInstance;
            row["importType"] = "-1";
            row["extension"] = RuleExtension;
            row["Sort"] = ImportSortPriority.AstmRuleTable;
            table.Rows.Add(row);

            // The table is passed by ref, so the call can swap in a new table. The reference
            // returned is whichever one it leaves, ordered by Sort.
            Utils.TableUtils.GetSortedTable(ref table, "Sort");
            return table;
        }

        /// <summary>
        /// Create the Table that holds all necessary information about the filter used for import.
        /// </summary>
        public static DataTable CreateImportFilterTable()
        {
            // Holds only the display text and instance columns, a subset of the columns in
            // GetImportFilterTable, and starts with no rows.
            DataTable table = new DataTable("importFilterTable");

            table.Columns.Add("filterText", Type.GetType("System.String"));
            table.Columns.Add("importDllID", Type.GetType("System.Object"));

            return table;
        }

        /// <summary>
        /// Create the Table that holds all necessary information about the files to be transferred.
        /// </summary>
        public static DataTable CreateExportFileTable()
        {
            // Follows the same GUID-keyed pattern as CreateImportFileTable, but with export
            // columns and ConvertDirection.ExportFile as the default direction.
            DataTable tab = new DataTable("Files");
            DataColumn[] PrimaryKeyColumns = new DataColumn[2];

            tab.Columns.Add("exportDllID", Type.GetType("System.Object"));
            tab.Columns.Add("exportDllCombo", Type.GetType("System.String"));
            tab.Columns.Add("exportType", Type.GetType("System.String"));
            tab.Columns.Add("StorageArea", Type.GetType("System.String"));
            tab.Columns.Add("Style_Rule", Type.GetType("System.String"));
            tab.Columns.Add("fileName", Type.GetType("System.String"));
            tab.Columns.Add("filterText", Type.GetType("System.String"));
            tab.Columns.Add("Destination", Type.GetType("System.String"));
            tab.Columns.Add("Discontinued", Type.GetType("System.Boolean"));
            tab.Columns.Add("Progress", Type.GetType("System.Int32"));
            tab.Columns.Add("Status", Type.GetType("System.String"));
            tab.Columns.Add("ConversionType", Type.GetType("System.String"));
            tab.Columns.Add("ProcessFlag", Type.GetType("System.Boolean"));
            tab.Columns.Add("ExportSubType", Type.GetType("System.Int32"));
            tab.Columns.Add("NotchTable", Type.GetType("System.String"));
            DataColumn GuidColumn = new DataColumn("GUID");
            GuidColumn.DataType = typeof(System.Guid);
            // This default is worked out once for the whole table. The handler on the next line
            // gives each row made with NewRow a fresh GUID, so the key stays unique.
            GuidColumn.DefaultValue = System.Guid.NewGuid();
            tab.Columns.Add(GuidColumn);
            tab.TableNewRow += (sender, e) => e.Row["GUID"] = System.Guid.NewGuid();

            tab.Columns["Discontinued"].DefaultValue = false;
            tab.Columns["Progress"].DefaultValue = 0;
            tab.Columns["Destination"].DefaultValue = string.Empty;
            tab.Columns["NotchTable"].DefaultValue = string.Empty;
            tab.Columns["exportType"].DefaultValue = string.Empty;
            tab.Columns["Status"].DefaultValue = string.Empty;
            tab.Columns["ProcessFlag"].DefaultValue = false;
            tab.Columns["ConversionType"].DefaultValue = ConvertDirection.ExportFile;
            // StorageArea, Style_Rule and fileName default to empty strings, so a new row never
            // holds DBNull in those text fields.
            tab.Columns["StorageArea"].DefaultValue = string.Empty;
            tab.Columns["Style_Rule"].DefaultValue = string.Empty;
            tab.Columns["fileName"].DefaultValue = string.Empty;
            PrimaryKeyColumns[0] = tab.Columns["GUID"];
            tab.PrimaryKey = PrimaryKeyColumns;

            return tab;
        }

        /// <summary>
        /// Returns five fixed rows that all point to the same exportInstance and differ in
        /// exportType and extension. There is no null check and no Sort column, so rows stay in
        /// insertion order.
        /// </summary>
        public static DataTable GetExportTypes(Export exportInstance)
        {
            DataTable table = new DataTable("filter");
            table.Columns.Add("filterText", Type.GetType("System.String"));
            table.Columns.Add("exportDllID", Type.GetType("System.Object"));
            table.Columns.Add("exportType", Type.GetType("System.Int16"));
            table.Columns.Add("extension", Type.GetType("System.String"));
            table.Columns.Add("accessibleName", Type.GetType("System.String"));
            DataRow row;

            row = table.NewRow();
            row["filterText"] = Properties.Resource.ExportASTM;
            row["exportDllID"] = exportInstance;
            // The operation enum is stored as Int16 to match the exportType column. In the export
            // file table, exportType is a String column, so values moved between the two tables
            // must be converted.
            row["exportType"] = Convert.ToInt16(ExportOperationTypes.ExportASTMStyle);
            row["extension"] = ext_DXF;
            row["accessibleName"] = Properties.Resource.ExportASTMIdentifier;
            table.Rows.Add(row);

            row = table.NewRow();
            row["filterText"] = Properties.Resource.ExportAAMA;
            row["exportDllID"] = exportInstance;
            row["exportType"] = Convert.ToInt16(ExportOperationTypes.ExportAAMAStyle);
            row["extension"] = ext_DXF;
            row["accessibleName"] = Properties.Resource.ExportASTMIdentifier;
            table.Rows.Add(row);

            row = table.NewRow();
            row["filterText"] = Properties.Resource.ExportRules;
            row["exportDllID"] = exportInstance;
            row["exportType"] = Convert.ToInt16(ExportOperationTypes.ExportRules);
            row["extension"] = ext_RUL;
            // The rules row sets no accessibleName, so that cell is DBNull.
            table.Rows.Add(row);

            row = table.NewRow();
            row["filterText"] = Properties.Resource.ExportDXFOut;
            row["exportDllID"] = exportInstance;
            row["exportType"] = Convert.ToInt16(ExportOperationTypes.ExportDXFOut);
            row["extension"] = ext_DXF;
            row["accessibleName"] = Properties.Resource.ExportDXFIdentifier;
            table.Rows.Add(row);

            row = table.NewRow();
            row["filterText"] = Properties.Resource.ExportIGES;
            row["exportDllID"] = exportInstance;
            row["exportType"] = Convert.ToInt16(ExportOperationTypes.ExportIGES);
            // IGES is the only export type with ".IGS" as its extension. The others use ".dxf" or
            // ".rul".
            row["extension"] = ext_IGS;
            row["accessibleName"] = Properties.Resource.ExportIGESIdentifier;
            table.Rows.Add(row);

            return table;
        }

        /// <summary>
        /// Create the Table that holds all necessary information about the filter used for export.
        /// </summary>
        public static DataTable CreateExportFilterTable()
        {
            // Holds only the display text and instance columns, mirroring CreateImportFilterTable
            // for export.
            DataTable table = new DataTable("exportFilterTable");

            table.Columns.Add("filterText", Type.GetType("System.String"));
            table.Columns.Add("exportDllID", Type.GetType("System.Object"));

            return table;
        }

        /// <summary>
        /// Creates the result table. Its integer ID and ParentID columns are what AddRoot fills,
        /// and its display columns (Level, Expanded, Visible, LastItem, node, imageIndex) start
        /// empty or false.
        /// </summary>
        public static DataTable CreateResultTable()
        {
            DataTable Result = new DataTable("Result");
            Result.Columns.Add("Row_ID", Type.GetType("System.Int32"));
            Result.Columns.Add("ID", Type.GetType("System.Int32"));
            Result.Columns.Add("OrigID", Type.GetType("System.Int32"));
            Result.Columns.Add("ParentID", Type.GetType("System.Int32"));
            Result.Columns.Add("OrigParentID", Type.GetType("System.Int32"));
            Result.Columns.Add("ItemType", Type.GetType("System.Int32"));
            Result.Columns.Add("Status", Type.GetType("System.Int32"));
            Result.Columns.Add("fileWithoutExtension", Type.GetType("System.String"));
            Result.Columns.Add("result", Type.GetType("System.String"));
            Result.Columns.Add("fullPath", Type.GetType("System.String"));
            Result.Columns.Add("Destination", Type.GetType("System.String"));
            Result.Columns.Add("errors", Type.GetType("System.String"));
            Result.Columns.Add("warnings", Type.GetType("System.String"));
            Result.Columns.Add("Saved", Type.GetType("System.String"));
            Result.Columns.Add("filterText", Type.GetType("System.String"));
            Result.Columns.Add("message", Type.GetType("System.String"));
            Result.Columns.Add("checked", Type.GetType("System.String"));
            Result.Columns.Add("Level", Type.GetType("System.Int32"));
            Result.Columns.Add("Root", Type.GetType("System.String"));
            Result.Columns.Add("Expanded", Type.GetType("System.Boolean"));
            Result.Columns.Add("Visible", Type.GetType("System.Boolean"));
            Result.Columns.Add("LastItem", Type.GetType("System.Boolean"));
            // No type is given for Icon, so DataColumn makes it a String column.
            Result.Columns.Add("Icon");
            Result.Columns.Add("node", typeof(DataNode));
            Result.Columns.Add("nodeOrder", typeof(int));
            Result.Columns.Add("imageIndex", typeof(int));
            Result.Columns.Add("ConvertDirection", Type.GetType("System.String"));
            Result.Columns.Add("SupposedToSave", Type.GetType("System.Boolean"));

            Result.Columns["Root"].DefaultValue = string.Empty;
            Result.Columns["result"].DefaultValue = string.Empty;
            Result.Columns["errors"].DefaultValue = string.Empty;
            Result.Columns["warnings"].DefaultValue = string.Empty;
            Result.Columns["Visible"].DefaultValue = false;
            Result.Columns["Expanded"].DefaultValue = false;
            Result.Columns["LastItem"].DefaultValue = false;
            Result.Columns["filterText"].DefaultValue = string.Empty;
            Result.Columns["Saved"].DefaultValue = string.Empty;
            Result.Columns["fullPath"].DefaultValue = string.Empty;
            Result.Columns["Destination"].DefaultValue = string.Empty;
            // DataColumn turns a null default into DBNull, so ParentID behaves the same as
            // ItemType and Status on the next two lines.
            Result.Columns["ParentID"].DefaultValue = null;
            Result.Columns["ItemType"].DefaultValue = System.DBNull.Value;
            Result.Columns["Status"].DefaultValue = System.DBNull.Value;
            Result.Columns["SupposedToSave"].DefaultValue = false;

            // ID auto-increments but can still be set by hand, as AddRoot does. Because of Unique,
            // adding a row with an ID already in the table throws ConstraintException.
            Result.Columns["ID"].AutoIncrement = true;
            Result.Columns["ID"].Unique = true;

            return Result;
        }

        /// <summary>
        /// Adds one row to the result table. The integer error and warning counts go into String
        /// columns and are stored as text, so errors = 2 reads back as "2". Columns not set here
        /// take their defaults, such as Root "" and Visible false.
        /// </summary>
        public static void AddRoot(DataTable result, Int32 ID, Int32 ParentID, Int32 ItemType, Int32 Status, String message, Int32 errors, Int32 warnings)
        {
            DataRow row = result.NewRow();
            row["ID"] = ID;
            row["ParentID"] = ParentID;
            row["ItemType"] = ItemType;
            row["Status"] = Status;
            row["errors"] = errors;
            row["warnings"] = warnings;
            row["message"] = message;
            // The uniqueness check on ID runs here, so a duplicate ID throws at this line and the
            // row is not added.
            result.Rows.Add(row);
        }

    }
}
