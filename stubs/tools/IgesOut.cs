// Stand-in for the CAD host's IgesOut.exe, the piece-to-IGES tool. Not the host's tool: it reads
// the piece from a storage area laid out as a folder of item files, writes a plain IGES text and
// prints the lines the library parses.
using System;
using System.Collections.Generic;
using System.IO;

namespace Talnonex.Stubs
{
    /// <summary>
    /// IgesOut.exe [-u&lt;units&gt;] "&lt;area&gt;" "&lt;piece&gt;" "&lt;dest&gt;\&lt;file&gt;".
    /// </summary>
    public static class IgesOut
    {
        /// <summary>
        /// Writes the piece as an IGES file.
        /// </summary>
        public static int Main(string[] args)
        {
            string units = args[0].StartsWith("-u") ? args[0].Substring(2) : "MM";
            int first = args[0].StartsWith("-u") ? 1 : 0;
            string area = args[first];
            string piece = args[first + 1];
            string target = HostTool.Local(args[first + 2]);
            HostTool.PrintHeader(area, piece, Path.GetDirectoryName(target), Path.GetFileName(target), string.Empty);

            string[] lines = HostTool.ReadItem(area, piece);
            if (lines == null)
                return HostTool.Fail("Piece " + piece + " is not in " + area);

            Console.WriteLine("Processing Piece\t[" + piece + "]");
            List<string> iges = new List<string>();
            iges.Add(Record("Piece " + piece, 'S', 1));
            iges.Add(Record("1H,,1H;," + piece.Length + "H" + piece + ",,,," + units.Length + "H" + units + ";", 'G', 1));
            for (int i = 0; i < lines.Length; i++)
                iges.Add(Record("999," + lines[i].Length + "H" + lines[i] + ";", 'P', i + 1));
            iges.Add(Record("S0000001G0000001D0000000P" + lines.Length.ToString("0000000"), 'T', 1));
            File.WriteAllLines(target, iges);
            return 0;
        }

        private static string Record(string data, char section, int number)
        {
            return data.PadRight(72) + section + number.ToString("0000000");
        }
    }
}
