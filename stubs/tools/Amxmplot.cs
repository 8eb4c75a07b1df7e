// Stand-in for the CAD host's amxmplot.exe, the marker plot tool. Not the host's tool: it writes
// the marker of a storage area (a folder of item files) as a plot file into the -r destination.
namespace Talnonex.Stubs
{
    /// <summary>
    /// amxmplot.exe [options] -r"&lt;dest&gt;" SD SA "&lt;marker&gt;".
    /// </summary>
    public static class Amxmplot
    {
        /// <summary>
        /// Plots the marker.
        /// </summary>
        public static int Main(string[] args)
        {
            return HostTool.Plot(args, "-r", "Marker");
        }
    }
}
