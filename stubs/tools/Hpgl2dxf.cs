// Stand-in for the CAD host's Hpgl2dxf.exe, the plot-to-DXF tool. Not the host's tool: it turns
// the labels of a plot file into TEXT entities of a DXF file and prints the lines the library parses.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Talnonex.Stubs
{
    /// <summary>
    /// Hpgl2dxf.exe "&lt;dest&gt;\&lt;name&gt;" "&lt;dest&gt;\&lt;file&gt;" &lt;notation&gt;.
    /// </summary>
    public static class Hpgl2dxf
    {
        /// <summary>
        /// Converts the plot file.
        /// </summary>
        public static int Main(string[] args)
        {
            string plot = HostTool.Local(args[0]);
            string target = HostTool.Local(args[1]);
            HostTool.PrintHeader(string.Empty, Path.GetFileName(plot), Path.GetDirectoryName(target), Path.GetFileName(target), string.Empty);
            if (!File.Exists(plot))
                return HostTool.Fail("Plot file " + plot + " not found");

            string[] labels = File.ReadAllLines(plot).Where(l => l.StartsWith("LB")).Select(l => l.Substring(2).TrimEnd(';', '\u0003')).ToArray();
            HostTool.WriteDxf(target, "Plot " + Path.GetFileName(plot), new[] { new KeyValuePair<string, string[]>(Path.GetFileName(plot), labels) });
            return 0;
        }
    }
}
