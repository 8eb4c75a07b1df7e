// Stand-in for the CAD host's aamacvt.exe, the style and rule-table transfer tool. Not the host's
// tool: it reads the settings the library wrote for the transfer type, works on a storage area
// laid out as a folder of item files, writes the output and prints the lines the library parses.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Talnonex.Stubs
{
    /// <summary>
    /// aamacvt.exe &lt;type&gt; &lt;overwrite 1|0&gt; &lt;n&gt; 1 1: type 0 AAMA style, 4 ASTM style,
    /// 2 rule-table export, 3 rule-table import.
    /// </summary>
    public static class Aamacvt
    {
        /// <summary>
        /// Runs one transfer.
        /// </summary>
        public static int Main(string[] args)
        {
            int type = int.Parse(args[0]);
            bool overwrite = args[1] == "1";
            string key = type == 2 ? @"Software\Talnonex\Conversion\RuleTable\Export\ASTM"
                       : type == 3 ? @"Software\Talnonex\Conversion\RuleTable\Import\ASTM"
                       : @"Software\Talnonex\Conversion\Design\Export\ASTM";
            string area = HostTool.Setting(key, "Working Storage Area");
            string name = HostTool.Setting(key, "AM Name");
            string destination = HostTool.Setting(key, "Transfer Device") + HostTool.Setting(key, "Transfer Path");
            string fileName = HostTool.Setting(key, "Transfer Filename");
            string target = Path.Combine(HostTool.Local(destination), fileName);
            HostTool.PrintHeader(area, name, destination, fileName, HostTool.Setting(key, "Notch Parameter Table"));

            if (type == 3)
            {
                string stored = Path.Combine(HostTool.Local(area), fileName);
                if (!File.Exists(target))
                    return HostTool.Fail("Rule table file " + target + " not found");
                if (File.Exists(stored) && !overwrite)
                    return HostTool.Fail("Rule table " + fileName + " is already in " + area);
                System.Console.WriteLine("Processing RuleTable\t[" + fileName + "]");
                File.Copy(target, stored, true);
                return 0;
            }

            string[] item = HostTool.ReadItem(area, name);
            if (item == null)
                return HostTool.Fail((type == 2 ? "Rule table " : "Model ") + name + " is not in " + area);
            if (type == 2)
            {
                System.Console.WriteLine("Processing RuleTable\t[" + name + "]");
                File.WriteAllLines(target, item);
                return 0;
            }

            string rule = item.Where(l => l.StartsWith("RULE ")).Select(l => l.Substring(5).Trim()).FirstOrDefault();
            List<KeyValuePair<string, string[]>> pieces = new List<KeyValuePair<string, string[]>>();
            foreach (string piece in item.Where(l => l.Trim() != string.Empty && !l.StartsWith("RULE ")))
            {
                string[] lines = HostTool.ReadItem(area, piece.Trim());
                if (lines == null)
                    return HostTool.Fail("Piece " + piece.Trim() + " of model " + name + " is not in " + area);
                pieces.Add(new KeyValuePair<string, string[]>(piece.Trim(), lines));
            }
            string[] ruleLines = rule == null ? null : HostTool.ReadItem(area, rule);
            if (rule != null && ruleLines == null)
                return HostTool.Fail("Rule table " + rule + " of model " + name + " is not in " + area);

            System.Console.WriteLine("Processing Model\t[" + name + "]");
            foreach (KeyValuePair<string, string[]> piece in pieces)
                System.Console.WriteLine("Processing Piece\t[" + piece.Key + "]");
            HostTool.WriteDxf(target, (type == 0 ? "AAMA" : "ASTM") + " style " + name, pieces);
            if (rule != null)
            {
                System.Console.WriteLine("Processing RuleTable\t[" + rule + "]");
                File.WriteAllLines(Path.Combine(HostTool.Local(destination), Path.GetFileNameWithoutExtension(fileName) + ".RUL"), ruleLines);
            }
            return 0;
        }
    }
}
