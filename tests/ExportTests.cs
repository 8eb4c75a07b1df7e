/*
 * Runs the exporter and the rule importer against a temporary storage area from
 * StorageAreaFixture. Each test then checks the files written, the list of written files and the
 * items of the LogReport. Each test gets a fresh fixture, passes its Area, Output, Report and
 * Files members into the call, and reads the results back from those same members. Two tests set
 * values under the fixture's DCU key, Overwrite Data and Program Folder, to change how the export
 * runs. One test feeds tool output text straight to PCW.CreateReportResultTableFromString to check
 * how lines become items and parents.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Talnonex.ConversionInterfaces;
using Talnonex.ConversionInterfaces.DataTypes;
using Talnonex.Utils;
using Xunit;

namespace Talnonex.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// The exporter is created once for the class, and every call gets the report and file list
        /// of the current fixture.
        /// </summary>
        private static readonly Export Exporter = Export.getAvailableExportInstance();

        private static string[] Errors(LogReport report)
        {
            // Keeps only the messages of error items, in report order, so a test can compare the
            // exact list of errors.
            return report.Items.Where(i => i.ItemType == LogItem.Type.Error).Select(i => i.Message).ToArray();
        }

        [Theory]
        [InlineData(ExportOperationTypes.ExportASTMStyle, "ASTM Export")]
        [InlineData(ExportOperationTypes.ExportAAMAStyle, "AAMA Export")]
        public void StyleExportWritesDxfAndRuleTable(ExportOperationTypes type, string header)
        {
            using (StorageAreaFixture host = new StorageAreaFixture(false))
            {
                Exporter.ExportPCW((int)type, host.Area, "SHIRT", host.Output, "SHIRT.DXF", "", host.Report, host.Files);

                // The first report item is the file item; its Saved state shows whether the
                // destination file was written.
                LogItem file = host.Report.Items[0];
                Assert.Equal(LogItem.Saved.Passed, file.ItemSaved);
                Assert.Contains(host.Report.Items, i => i.Message == header);
                LogItem model = host.Report.Items.Single(i => i.ItemType == LogItem.Type.GarmentPattern);
                // Pieces are found as children of the single GarmentPattern item through ParentID,
                // and they must come in the order FRONT, BACK.
                Assert.Equal(new[] { "FRONT", "BACK" }, host.Report.Items.Where(i => i.ParentID == model.ID).Select(i => i.Message));
                Assert.Equal(LogItem.Saved.Passed, host.Report.Items.Single(i => i.ItemType == LogItem.Type.FileRuleTable).ItemSaved);
                // The file list gets the DXF file first and then a rule table with the same base
                // name and the .RUL extension.
                Assert.Equal(new[] { Path.Combine(host.Output, "SHIRT.DXF"), Path.Combine(host.Output, "SHIRT.RUL") }, host.Files);
                Assert.Contains("front outline", File.ReadAllText(host.Files[0]));
                Assert.Equal("grade rules", File.ReadAllText(host.Files[1]).Trim());
            }
        }

        [Fact]
        public void RuleExportWritesTheRuleTable()
        {
            using (StorageAreaFixture host = new StorageAreaFixture(false))
            {
                // Rule export goes through the same ExportPCW entry with ExportRules as the type;
                // the fifth argument is the destination file name.
                Exporter.ExportPCW((int)ExportOperationTypes.ExportRules, host.Area, "GRADES", host.Output, "GRADES.RUL", "", host.Report, host.Files);

                Assert.Empty(Errors(host.Report));
                Assert.Equal("grade rules", File.ReadAllText(Path.Combine(host.Output, "GRADES.RUL")).Trim());
            }
        }

        [Fact]
        public void ExistingDestinationStopsExportUnlessOverwriteIsOn()
        {
            using (StorageAreaFixture host = new StorageAreaFixture(false))
            {
                string target = Path.Combine(host.Output, "SHIRT.DXF");
                // The destination is made first, so with Overwrite Data unset the export reports
                // an error and leaves the file holding "old".
                File.WriteAllText(target, "old");

                Exporter.ExportPCW((int)ExportOperationTypes.ExportASTMStyle, host.Area, "SHIRT", host.Output, "SHIRT.DXF", "", host.Report, host.Files);
                Assert.Equal(new[] { "The file SHIRT.DXF already exists in " + host.Output + "." }, Errors(host.Report));
                Assert.Equal("old", File.ReadAllText(target));

                // Setting Overwrite Data to 1 lets the same export replace the file, reported as a
                // warning rather than an error; the fresh report keeps the first run's error out
                // of the check.
                Registry.SetValue(StorageAreaFixture.DcuKey, "Overwrite Data", 1);
                LogReport again = new LogReport();
                Exporter.ExportPCW((int)ExportOperationTypes.ExportASTMStyle, host.Area, "SHIRT", host.Output, "SHIRT.DXF", "", again, host.Files);
                Assert.Contains(again.Items, i => i.ItemType == LogItem.Type.Warning && i.Message == "The file SHIRT.DXF in " + host.Output + " was overwritten.");
                Assert.NotEqual("old", File.ReadAllText(target));
            }
        }

        [Fact]
        public void RuleImportLandsInTheAreaOnce()
        {
            using (StorageAreaFixture host = new StorageAreaFixture(false))
            {
                File.WriteAllText(Path.Combine(host.Output, "NEW.RUL"), "new rules");
                ImportRuleBase importer = ImportRuleBase.getAvailableRuleInstance();

                importer.ImportRulePCW(host.Area, host.Output, "NEW.RUL", host.Report);
                Assert.Empty(Errors(host.Report));
                Assert.Equal("new rules", File.ReadAllText(Path.Combine(host.Area, "NEW.RUL")));

                LogReport again = new LogReport();
                // The second import gives the name in lower case and is still refused, so the
                // check for a table already in the area does not depend on letter case.
                importer.ImportRulePCW(host.Area, host.Output, "new.rul", again);
                Assert.Equal(new[] { "The rule table new.rul from " + host.Output + " is already in the storage area." }, Errors(again));
            }
        }

        [Fact]
        public void IgesExportWritesThePieceOnce()
        {
            using (StorageAreaFixture host = new StorageAreaFixture(false))
            {
                Exporter.ExportIGES(host.Area, "BACK", host.Output, "BACK.IGS", host.Report, host.Files);
                Assert.Equal(new[] { Path.Combine(host.Output, "BACK.IGS") }, host.Files);
                Assert.Contains("back outline", File.ReadAllText(host.Files[0]));
                Assert.Contains(host.Report.Items, i => i.ItemType == LogItem.Type.Piece && i.Message == "BACK");

                LogReport again = new LogReport();
                // The repeat export into the same folder is refused, and the message names the
                // piece, BACK, not the file BACK.IGS.
                Exporter.ExportIGES(host.Area, "BACK", host.Output, "BACK.IGS", again, host.Files);
                Assert.Equal(new[] { "The file BACK already exists in " + host.Output + "." }, Errors(again));
            }
        }

        [Theory]
        [InlineData(DXFExportType.Piece, "FRONT", LogItem.Type.Piece)]
        [InlineData(DXFExportType.Marker, "MK1", LogItem.Type.Plot)]
        public void DxfExportPlotsConvertsAndDeletesThePlotFile(DXFExportType type, string name, LogItem.Type itemType)
        {
            using (StorageAreaFixture host = new StorageAreaFixture(false))
            {
                // The assertions require that the DXF holds the first line of the area's item and
                // that no file named after the item is left in the output folder afterwards.
                Exporter.ExportDXFOut(type, host.Area, name, host.Output, name + ".DXF", host.Report, host.Files);

                Assert.Equal(new[] { Path.Combine(host.Output, name + ".DXF") }, host.Files);
                Assert.Contains(File.ReadAllLines(Path.Combine(host.Area, name))[0], File.ReadAllText(host.Files[0]));
                Assert.False(File.Exists(Path.Combine(host.Output, name)));
                Assert.Contains(host.Report.Items, i => i.ItemType == itemType && i.Message == name);
                Assert.Empty(Errors(host.Report));
            }
        }

        [Fact]
        public void DxfExportOfAnItemTheAreaLacksFails()
        {
            using (StorageAreaFixture host = new StorageAreaFixture(false))
            {
                Exporter.ExportDXFOut(DXFExportType.Marker, host.Area, "MK9", host.Output, "MK9.DXF", host.Report, host.Files);

                // MK9 is not in the area, so no plot file is made; the error names the plot file's
                // path in the output folder, and the file list stays empty.
                Assert.Equal("The plot file " + Path.Combine(host.Output, "MK9") + " was not made, so no DXF file was written.", Errors(host.Report)[0]);
                Assert.Empty(host.Files);
            }
        }

        [Fact]
        public void ToolErrorAndWarningLinesBecomeReportItems()
        {
            using (StorageAreaFixture host = new StorageAreaFixture(false))
            {
                // PANTS is not in the area, so the tool's ERROR line becomes the only error item
                // and marks the file item, the first item, as failed.
                Exporter.ExportPCW((int)ExportOperationTypes.ExportASTMStyle, host.Area, "PANTS", host.Output, "PANTS.DXF", "", host.Report, host.Files);
                Assert.Equal(new[] { "Model PANTS is not in " + host.Area }, Errors(host.Report));
                Assert.Equal(LogItem.Saved.Error, host.Report.Items[0].ItemSaved);
                Assert.Empty(host.Files);

                LogReport report = new LogReport();
                List<string> files = null;
                // Here the Destination File Name line makes the file item and the Warning line a
                // warning item. Processing Piece makes a piece item, and the ERROR line that
                // follows becomes an error child of that piece. That error also raises the file
                // item's Errors count to 1.
                PCW.CreateReportResultTableFromString("Destination File Name\t[X.DXF]\r\nWarning\tno grade rule\r\nProcessing Piece\t[P1]\r\nERROR\tbad notch\r\n",
                                                      report, (int)ExportOperationTypes.ExportASTMStyle, ref files, false);
                Assert.Equal(new[] { "bad notch" }, Errors(report));
                LogItem piece = report.Items.Single(i => i.ItemType == LogItem.Type.Piece);
                Assert.Equal(piece.ID, report.Items.Single(i => i.ItemType == LogItem.Type.Error).ParentID);
                Assert.Contains(report.Items, i => i.ItemType == LogItem.Type.Warning && i.Message == "no grade rule");
                Assert.Equal(1, report.Items[0].Errors);

                LogReport models = new LogReport();
                // Both Processing Model lines give GarmentPattern items whose parent is the file
                // item; the second model is not nested under the first.
                PCW.CreateReportResultTableFromString("Destination File Name\t[Y.DXF]\r\nProcessing Model\t[M1]\r\nProcessing Model\t[M2]\r\n",
                                                      models, (int)ExportOperationTypes.ExportASTMStyle, ref files, false);
                Assert.Equal(new[] { models.Items[0].ID, models.Items[0].ID },
                             models.Items.Where(i => i.ItemType == LogItem.Type.GarmentPattern).Select(i => i.ParentID));
            }
        }

        [Fact]
        public void MissingToolIsReportedAsNoOutput()
        {
            using (StorageAreaFixture host = new StorageAreaFixture(false))
            {
                // Program Folder is pointed at the fixture root, and the test expects the export
                // to find no tool output there and report that as its one error.
                Registry.SetValue(StorageAreaFixture.DcuKey, "Program Folder", host.Root);

                Exporter.ExportPCW((int)ExportOperationTypes.ExportASTMStyle, host.Area, "SHIRT", host.Output, "SHIRT.DXF", "", host.Report, host.Files);

                Assert.Equal(new[] { "The conversion tool gave no output." }, Errors(host.Report));
            }
        }
    }
}
