// Stand-in for the CAD host's amxpplot.exe, the piece plot tool. Not the host's tool: it writes
// the piece of a storage area (a folder of item files) as a plot file into the -p destination.
namespace Talnonex.Stubs
{
    /// <summary>
    /// amxpplot.exe [options] -p"&lt;dest&gt;" SD SA "&lt;piece&gt;".
    /// </summary>
    public static class Amxpplot
    {
        /// <summary>
        /// Plots the piece.
        /// </summary>
        public static int Main(string[] args)
        {
            return HostTool.Plot(args, "-p", "Piece");
        }
    }
}
