/*
 * Checks storage-area and DOS path splitting, SQL path escaping and the nesting of log report
 * items, each through fixed inputs and expected outputs.
 */
using System.Linq;
using Talnonex.AccuMarkUtils;
using Talnonex.Utils;
using Xunit;

namespace Talnonex.Tests
{
    public class UtilsTests
    {
        /// <summary>
        /// The cases expect a trailing separator to be dropped from the working path, and a bare
        /// area name to give an empty device.
        /// </summary>
        [Theory]
        [InlineData(@"C:\DEVICE\AREA\", @"C:\DEVICE", "AREA", @"C:\DEVICE\AREA")]
        [InlineData("/data/device/area", "/data/device", "area", "/data/device/area")]
        [InlineData("AREA", "", "AREA", "AREA")]
        public void StorageAreaSplitsIntoDeviceAndArea(string path, string device, string area, string working)
        {
            StorageArea split = StorageAreas.SplitStorageArea(path);

            Assert.Equal(device, split.SD);
            Assert.Equal(area, split.SA);
            Assert.Equal(working, StorageAreas.GetWorkingStorageArea(path));
        }

        /// <summary>
        /// A path with no drive letter is expected to keep an empty drive and the whole path as the
        /// rest.
        /// </summary>
        [Theory]
        [InlineData(@"C:\export\dxf", "C:", @"\export\dxf")]
        [InlineData("/tmp/export", "", "/tmp/export")]
        public void DosPathSplitsIntoDriveAndRest(string path, string drive, string rest)
        {
            StorageArea split = StorageAreas.SplitDosPath(path);

            Assert.Equal(drive, split.SD);
            Assert.Equal(rest, split.SA);
        }

        [Fact]
        public void SqlPathRoundTrips()
        {
            // With false, doubled backslashes and quotes are undone; with true, they are doubled
            // again.
            Assert.Equal(@"C:\AM\Bob's area", Conversion.ConvertSQLPath(@"C:\\AM\\Bob''s area", false));
            Assert.Equal(@"C:\\AM\\Bob''s area", Conversion.ConvertSQLPath(@"C:\AM\Bob's area", true));
        }

        [Fact]
        public void ReportNestsItemsAndCountsProblemsOnEveryOpenItem()
        {
            LogReport report = new LogReport();
            // Closing with nothing open must add no item, so only five items are expected below.
            report.CloseItem();
            report.OpenItem("style.dxf", LogItem.Type.File);
            report.OpenItem("BACK", LogItem.Type.Piece, LogItem.Status.Success, LogItem.Saved.Passed);
            report.Error("bad notch");
            report.CloseItem();
            report.Warning("no grade");
            report.CloseItem();
            report.Info("done");

            LogItem[] items = report.Items.ToArray();
            // Parent IDs are expected to be 1-based positions: the file is 1 and BACK is 2. The
            // error under BACK gets 2, the warning returns to the file and the final info goes to
            // the top level, 0.
            Assert.Equal(new[] { 0, 1, 2, 1, 0 }, items.Select(i => i.ParentID));
            // The error counts on both the file and BACK, but the warning, raised after BACK
            // closed, counts only on the file.
            Assert.Equal(new[] { 1, 1, 0, 0, 0 }, items.Select(i => i.Errors));
            Assert.Equal(new[] { 1, 0, 0, 0, 0 }, items.Select(i => i.Warnings));
            // Each error entry becomes an item of its own, with type Error.
            Assert.Equal(LogItem.Type.Error, items[2].ItemType);
            Assert.Equal(LogItem.Saved.Passed, items[1].ItemSaved);
        }
    }
}
