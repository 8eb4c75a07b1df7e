/*
 * Builds a throwaway storage area for one test: a temp root holding a device/AREA folder with a
 * SHIRT style listing FRONT, BACK and RULE GRADES, an MK1 list and an output folder. It also
 * points the DCU registry settings at this test run. Every fixture writes the same current-user
 * registry key, so the assembly turns off test parallelization to keep one test's Overwrite Data
 * value from changing another's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Talnonex.Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Talnonex.Tests
{
    /// <summary>
    /// A storage area made for one test, with the host tool stand-ins of the test folder found
    /// through "Program Folder".
    /// </summary>
    public sealed class StorageAreaFixture : IDisposable
    {
        public const string DcuKey = @"HKEY_CURRENT_USER\Software\Talnonex\Conversion\DCU";

        /// <summary>
        /// A fresh GUID for each instance keeps tests from sharing or reusing a folder.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "dcu-test-" + Guid.NewGuid().ToString("N"));
        public readonly LogReport Report = new LogReport();
        public readonly List<string> Files = new List<string>();

        public StorageAreaFixture(bool overwrite)
        {
            Directory.CreateDirectory(Area);
            Directory.CreateDirectory(Output);
            File.WriteAllLines(Path.Combine(Area, "SHIRT"), new[] { "FRONT", "BACK", "RULE GRADES" });
            File.WriteAllText(Path.Combine(Area, "FRONT"), "front outline");
            File.WriteAllText(Path.Combine(Area, "BACK"), "back outline");
            File.WriteAllText(Path.Combine(Area, "GRADES"), "grade rules");
            File.WriteAllLines(Path.Combine(Area, "MK1"), new[] { "FRONT", "BACK" });
            Registry.SetValue(DcuKey, "Program Folder", AppDomain.CurrentDomain.BaseDirectory);
            // Stored as 1 or 0, so the registry gets a numeric value rather than text.
            Registry.SetValue(DcuKey, "Overwrite Data", overwrite ? 1 : 0);
        }

        public string Area
        {
            get { return Path.Combine(Root, "device", "AREA"); }
        }

        public string Output
        {
            get { return Path.Combine(Root, "out"); }
        }

        public void Dispose()
        {
            // The recursive delete removes Area and Output together, since both sit under Root.
            Directory.Delete(Root, true);
        }
    }
}
