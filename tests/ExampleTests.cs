using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Talnonex.Tests
{
    public class ExampleTests
    {
        [Fact]
        public void ExampleListsTheSampleConverterTypesFromAnotherFolder()
        {
            string folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "example", "bin", "Debug", "net48"));
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(folder, "Example.exe"))
            {
                WorkingDirectory = Path.GetTempPath(),
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // Without a display a message box (such as an invalid DLL's) ends the example instead of waiting.
            start.EnvironmentVariables.Remove("DISPLAY");

            // An exporter DLL that does not load is skipped; the others are still listed.
            string broken = Path.Combine(folder, "Broken_Export.dll");
            File.WriteAllText(broken, "not a library");

            string output;
            try
            {
                using (Process example = Process.Start(start))
                {
                    output = example.StandardOutput.ReadToEnd();
                    example.WaitForExit();
                }
            }
            finally
            {
                File.Delete(broken);
            }

            int exports = output.IndexOf("Export types:");
            Assert.InRange(output.IndexOf("Sample pattern|*.spt"), 0, exports);
            Assert.True(output.IndexOf("Sample marker|*.smk", exports) > exports);
        }
    }
}
