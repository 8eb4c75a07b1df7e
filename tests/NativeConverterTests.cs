/*
 * Loads the sample native converter DLLs through managed wrapper plug-ins and checks import, type
 * detection, export and marker import. The results are read from the unmanaged log reports the
 * calls return. Each test instance works in its own temporary folder with in and out subfolders;
 * the constructor creates it and Dispose deletes it with its contents. Two helpers move data
 * between managed code and unmanaged memory: FileList marshals file lists in, and Items reads log
 * items back out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Talnonex.ConversionInterfaces;
using Talnonex.ConversionInterfaces.DataTypes;
using Xunit;

namespace Talnonex.Tests
{
    public class NativeConverterTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance gives each test its own folder, and xUnit makes a new class
        /// instance for every test.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "dcu-native-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// A managed wrapper plug-in over one data type of a converter in the test folder.
        /// </summary>
        private class SampleImporter : ImportPluginWrapper
        {
            public SampleImporter(string dll, int index) : base(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll), index) { }
        }

        private class SampleExporter : ExportPluginWrapper
        {
            public SampleExporter(string dll, int index) : base(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll), index) { }
        }

        public NativeConverterTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "in"));
            Directory.CreateDirectory(Path.Combine(root, "out"));
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private string Input(string name, string text)
        {
            string path = Path.Combine(root, "in", name);
            File.WriteAllText(path, text);
            return path;
        }

        private static _NET_LogItem[] Items(_NET_LogReport report)
        {
            // The log items lie back to back from logItems, so item i is read at logItems plus i
            // times the marshalled size; with a size of 24, the third item would start at offset
            // 48.
            int size = Marshal.SizeOf(typeof(_NET_LogItem));
            return Enumerable.Range(0, report.itemCount)
                             .Select(i => (_NET_LogItem)Marshal.PtrToStructure(report.logItems + i * size, typeof(_NET_LogItem)))
                             .ToArray();
        }

        private static ConvertFileList FileList(IEnumerable<string> files, string destination)
        {
            ConvertItem[] items = files.Select(f => new ConvertItem { filename = f, destination = destination }).ToArray();
            int size = Marshal.SizeOf(typeof(ConvertItem));
            // One unmanaged block holds all items. Each item is copied in at its offset, and false
            // is passed because the fresh block holds no earlier structure to free.
            ConvertFileList list = new ConvertFileList { convertItems = Marshal.AllocHGlobal(size * items.Length), size = items.Length };
            for (int i = 0; i < items.Length; i++)
                Marshal.StructureToPtr(items[i], list.convertItems + i * size, false);
            return list;
        }

        [Fact]
        public void ConverterImportsFilesAndRecognisesItsType()
        {
            ImportPluginBase importer = new SampleImporter("Sample_Convert.dll", 0);
            string output = Path.Combine(root, "out");

            // A single import copies the file into the output folder, and the one log item's
            // message is the path of the copy.
            _NET_LogReport single = importer.Import(Input("a.spt", "A"), output);
            Assert.True(single.result);
            Assert.Equal(Path.Combine(output, "a.spt"), Items(single).Single().Message);

            List<string> called = new List<string>();
            string[] files = { Input("b.spt", "B"), Input("c.spt", "C") };
            // The callback gets each file with its index in the list, in list order.
            _NET_LogReport list = importer.ImportOfType(FileList(files, output), (file, index) => called.Add(index + ":" + file));
            Assert.Equal(new[] { "0:" + files[0], "1:" + files[1] }, called);
            Assert.Equal(2, Items(list).Length);
            Assert.Equal("C", File.ReadAllText(Path.Combine(output, "c.spt")));

            Assert.True(importer.IsType(files[0]));
            // IsType accepts the importer's own .spt file and rejects the .smk one.
            Assert.False(importer.IsType(Input("d.smk", "D")));
        }

        [Fact]
        public void ExporterCopiesTheFilesAndReportsThem()
        {
            ExportPluginBase exporter = new SampleExporter("Sample_Export.dll", 1);
            string output = Path.Combine(root, "out");

            // The second file does not exist, so the report fails as a whole while the first file
            // is still copied and reported.
            _NET_LogReport report = exporter.Export(FileList(new[] { Input("m.smk", "M"), Path.Combine(root, "in", "gone.smk") }, output));

            Assert.False(report.result);
            _NET_LogItem[] items = Items(report);
            Assert.Equal(Path.Combine(output, "m.smk"), items[0].Message);
            // The failing file's item has an error count of 1, and the following item, of type 7,
            // is its child.
            Assert.Equal(1, items[1].Errors);
            Assert.Equal(7, items[2].ItemType);
            Assert.Equal(items[1].ID, items[2].ParentID);
            // The conversion types are those of data type index 1 in Sample_Export.dll.
            Assert.Equal("Sample marker|*.smk", exporter.getConversionTypes());
        }

        [Fact]
        public void MarkerImportCopiesIntoTheStorageArea()
        {
            ImportMarkerBase importer = ImportMarkerWrapper.getAvailableMarkerInstances();
            Input("MK5", "marker");
            Directory.CreateDirectory(Path.Combine(root, "device", "AREA"));

            // MK5 is copied from the in folder into the AREA folder under the device folder, which
            // must exist beforehand.
            _NET_LogReport report = importer.ImportMarkerFile("MK5", 2, Path.Combine(root, "in"), Path.Combine(root, "device"), "AREA");
            Assert.True(report.result);
            Assert.Equal("marker", File.ReadAllText(Path.Combine(root, "device", "AREA", "MK5")));

            // MK6 was never written, so the report fails and its second item has type 7.
            _NET_LogReport missing = importer.ImportMarkerFile("MK6", 2, Path.Combine(root, "in"), Path.Combine(root, "device"), "AREA");
            Assert.False(missing.result);
            Assert.Equal(7, Items(missing)[1].ItemType);
        }

        [Fact]
        public void CallsTheDllDoesNotExportAreNotSupported()
        {
            // Each wrapper is pointed at the DLL of the other kind, so the calls that DLL lacks
            // throw NotSupportedException. A DLL that does not exist already fails in the
            // constructor with InvalidOperationException.
            ImportPluginBase importer = new SampleImporter("Sample_Export.dll", 0);
            ExportPluginBase exporter = new SampleExporter("Sample_Convert.dll", 0);

            Assert.Throws<NotSupportedException>(() => importer.Import(Input("a.spt", "A"), root));
            Assert.Throws<NotSupportedException>(() => importer.IsType("a.spt"));
            Assert.Throws<NotSupportedException>(() => exporter.Export(FileList(new string[0], root)));
            Assert.Throws<InvalidOperationException>(() => new SampleImporter("Missing_Convert.dll", 0));
        }
    }
}
