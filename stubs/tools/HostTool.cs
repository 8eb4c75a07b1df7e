// Stand-in: shared part of the stand-ins for the CAD host's command-line tools. Not the host: each
// tool works on a storage area laid out as a folder of item files and prints the lines the
// library parses.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace Talnonex.Stubs
{
    /// <summary>
    /// Helpers the tool stand-ins share.
    /// </summary>
    public static class HostTool
    {
        /// <summary>
        /// A path given with Windows separators, as the library builds them, in this system's form.
        /// </summary>
        public static string Local(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// A value the library wrote under HKEY_CURRENT_USER, "" when missing.
        /// </summary>
        public static string Setting(string key, string name)
        {
            return Convert.ToString(Registry.GetValue(@"HKEY_CURRENT_USER\" + key, name, string.Empty));
        }

        /// <summary>
        /// The lines of an item of the storage area, null when the area lacks it.
        /// </summary>
        public static string[] ReadItem(string area, string name)
        {
            string file = Path.Combine(Local(area), name);
            return File.Exists(file) ? File.ReadAllLines(file) : null;
        }

        /// <summary>
        /// Prints the transfer's parameters as the host's tools do.
        /// </summary>
        public static void PrintHeader(string area, string source, string destination, string fileName, string notchTable)
        {
            Console.WriteLine("Source Storage Area\t[" + area + "]");
            Console.WriteLine("Source File Name\t[" + source + "]");
            Console.WriteLine("Destination Path\t[" + destination + "]");
            Console.WriteLine("Destination File Name\t[" + fileName + "]");
            Console.WriteLine("Notch Table\t[" + notchTable + "]");
        }

        /// <summary>
        /// Prints an error line and gives the exit code of a failed run.
        /// </summary>
        public static int Fail(string why)
        {
            Console.WriteLine("ERROR\t" + why);
            return 1;
        }

        /// <summary>
        /// Writes a DXF file with one block per entry, each line of the entry as a TEXT entity.
        /// </summary>
        public static void WriteDxf(string path, string comment, IEnumerable<KeyValuePair<string, string[]>> blocks)
        {
            List<string> dxf = new List<string> { "999", comment, "0", "SECTION", "2", "BLOCKS" };
            foreach (KeyValuePair<string, string[]> block in blocks)
            {
                dxf.AddRange(new[] { "0", "BLOCK", "2", block.Key, "8", "0" });
                double y = 0;
                foreach (string line in block.Value)
                {
                    dxf.AddRange(new[] { "0", "TEXT", "8", "0", "10", "0.0", "20", y.ToString("0.0"), "40", "1.0", "1", line });
                    y -= 1.5;
                }
                dxf.AddRange(new[] { "0", "ENDBLK" });
            }
            dxf.AddRange(new[] { "0", "ENDSEC", "0", "EOF" });
            File.WriteAllLines(Local(path), dxf);
        }

        /// <summary>
        /// The plot tools: writes the item as an HPGL plot file named after it into the destination
        /// that destFlag gives; the last three arguments are device, area and item name.
        /// </summary>
        public static int Plot(string[] args, string destFlag, string kind)
        {
            string destination = string.Empty;
            foreach (string arg in args)
            {
                if (arg.StartsWith(destFlag))
                    destination = arg.Substring(destFlag.Length);
            }
            string area = Path.Combine(Local(args[args.Length - 3]), args[args.Length - 2]);
            string name = args[args.Length - 1];
            string[] item = ReadItem(area, name);
            if (item == null)
                return Fail(kind + " " + name + " is not in " + area);

            Console.WriteLine("Processing " + kind + "\t[" + name + "]");
            List<string> plot = new List<string> { "IN;", "SP1;", "LB" + name + "\u0003;" };
            foreach (string line in item)
                plot.Add("LB" + line + "\u0003;");
            plot.Add("SP0;");
            File.WriteAllLines(Path.Combine(Local(destination), name), plot);
            return 0;
        }
    }
}
