/*
 * Checks the tables DataTypes builds for the conversion dialogs: the import filter list, the
 * export type list, the result table and the two file tables. The import filter list comes from
 * the import plug-ins, a marker importer and a rule importer. Each test builds a table from the
 * available importer and exporter instances. It then asserts on row order, column values and
 * object identity.
 */
using System.Data;
using System.Linq;
using Talnonex.ConversionInterfaces;
using Talnonex.ConversionInterfaces.DataTypes;
using Xunit;

namespace Talnonex.Tests
{
    public class DataTypesTests
    {
        [Fact]
        public void DialogTypeListsHoldTheRuleMarkerAndExportRows()
        {
            ImportMarkerBase marker = ImportMarkerWrapper.getAvailableMarkerInstances();
            ImportRuleBase rule = ImportRuleBase.getAvailableRuleInstance();

            DataTable imports = DataTypes.GetImportFilterTable(new ImportPluginBase[0], marker, rule);

            Assert.Equal(new[] { "Rule Table", "Assyst Marker", "Investronica Marker", "Lectra Marker" },
                         imports.Rows.Cast<DataRow>().Select(r => (string)r["filterText"]));
            // The rows come back with Sort values 1, 6, 8 and 10 in that order, so the rule table
            // row is first and the Lectra row is last.
            Assert.Equal(new short[] { 1, 6, 8, 10 }, imports.Rows.Cast<DataRow>().Select(r => (short)r["Sort"]));
            // importDllID holds the importer object itself, so Assert.Same checks identity: the
            // rule importer sits in the first row and the marker importer in the Lectra row.
            Assert.Same(rule, imports.Rows[0]["importDllID"]);
            Assert.Same(marker, imports.Rows[3]["importDllID"]);
            Assert.Equal("Lectra Marker|*.plx", imports.Rows[3]["filter"]);
            // importType is stored as a string, "3" for the Lectra marker row.
            Assert.Equal("3", imports.Rows[3]["importType"]);

            DataTable exports = DataTypes.GetExportTypes(Export.getAvailableExportInstance());
            Assert.Equal(new short[] { 4, 0, 2, 6, 5 }, exports.Rows.Cast<DataRow>().Select(r => (short)r["exportType"]));
            Assert.Equal("IGES Piece", exports.Rows[4]["filterText"]);

            DataTable result = DataTypes.CreateResultTable();
            DataTypes.AddRoot(result, 7, 0, 0, 1, "style.dxf", 2, 1);
            result.Rows.Add(result.NewRow());
            Assert.Equal("2", result.Rows[0]["errors"]);
            // A plain new row is expected to get ID 8, one past the root's ID of 7.
            Assert.Equal(8, result.Rows[1]["ID"]);

            foreach (DataTable files in new[] { DataTypes.CreateImportFileTable(), DataTypes.CreateExportFileTable() })
            {
                files.Rows.Add(files.NewRow());
                files.Rows.Add(files.NewRow());
                Assert.NotEqual(files.Rows[0]["GUID"], files.Rows[1]["GUID"]);
            }
        }

        [Fact]
        public void ImportFilterTableIsEmptyWithoutPluginsOrMarkerImporter()
        {
            // A null plug-in array or a null marker importer gives a table with no columns at all,
            // not just one with no rows.
            Assert.Empty(DataTypes.GetImportFilterTable(null, ImportMarkerWrapper.getAvailableMarkerInstances(), null).Columns);
            Assert.Empty(DataTypes.GetImportFilterTable(new ImportPluginBase[0], null, null).Columns);
        }
    }
}
