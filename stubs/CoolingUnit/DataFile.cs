// STAND-IN cooling unit: reads the plain data file that seeds the unit's store (format at the top
// of blue-e-plus.txt).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace CoolingUnit
{
    public class VarSeed
    {
        public uint Index;
        public string Name;
        public string Type;
        public string Value;
        public int MaxLength;
    }

    public class RegSeed
    {
        public bool Holding;
        public int Address;
        public string Type;
        public string Value;
        public int Length;
    }

    public class DataFile
    {
        public string Title = "";
        public List<VarSeed> Vars = new List<VarSeed>();
        public List<RegSeed> Regs = new List<RegSeed>();
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, byte[]> Exports = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<int, List<ushort[]>> History = new Dictionary<int, List<ushort[]>>();
        public List<uint[]> Events = new List<uint[]>();
        public Dictionary<string, int> Codes = new Dictionary<string, int>();

        public int Code(string key, int fallback)
        {
            int v;
            return this.Codes.TryGetValue(key, out v) ? v : fallback;
        }

        public static DataFile Load(string path)
        {
            var data = new DataFile();
            var lines = File.ReadAllLines(path, Encoding.UTF8);
            for (int i = 0; i < lines.Length; i++)
            {
                var t = Split(lines[i]);
                if (t.Count == 0) continue;
                switch (t[0])
                {
                    case "unit":
                        data.Title = string.Join(" ", t.GetRange(1, t.Count - 1));
                        break;
                    case "var":
                        data.Vars.Add(new VarSeed { Index = (uint)Number(t[1]), Name = t[2], Type = t[3], Value = t[4], MaxLength = t.Count > 5 ? (int)Number(t[5]) : 0 });
                        break;
                    case "reg":
                        data.Regs.Add(new RegSeed { Holding = t[1] == "H", Address = (int)Number(t[2]), Type = t[3], Value = t[4], Length = t.Count > 5 ? (int)Number(t[5]) : 0 });
                        break;
                    case "code":
                        data.Codes[t[1]] = (int)Number(t[2]);
                        break;
                    case "event":
                        data.Events.Add(new uint[] { (uint)Number(t[1]), (uint)Number(t[2]) });
                        break;
                    case "history":
                        {
                            int cmd = (int)Number(t[1]);
                            var words = new ushort[t.Count - 2];
                            for (int k = 0; k < words.Length; k++) words[k] = (ushort)Number(t[k + 2]);
                            if (!data.History.ContainsKey(cmd)) data.History[cmd] = new List<ushort[]>();
                            data.History[cmd].Add(words);
                        }
                        break;
                    case "file":
                    case "export":
                        {
                            // Content follows up to a line "end": text lines, or hex bytes with "hex".
                            bool hex = t.Count > 2 && t[2] == "hex";
                            var body = new List<string>();
                            while (++i < lines.Length && lines[i].Trim() != "end") body.Add(lines[i]);
                            byte[] content = hex ? Hex(body) : Encoding.UTF8.GetBytes(string.Join("\r\n", body) + "\r\n");
                            (t[0] == "file" ? data.Files : data.Exports)[t[1]] = content;
                        }
                        break;
                    default:
                        throw new FormatException(path + ":" + (i + 1) + ": unknown line " + t[0]);
                }
            }
            return data;
        }

        public static long Number(string s)
        {
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return long.Parse(s.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return long.Parse(s, CultureInfo.InvariantCulture);
        }

        static byte[] Hex(List<string> body)
        {
            var bytes = new List<byte>();
            foreach (var line in body)
            {
                var s = line.Split('#')[0].Replace(" ", "").Replace("\t", "");
                for (int k = 0; k + 1 < s.Length; k += 2)
                    bytes.Add(byte.Parse(s.Substring(k, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            }
            return bytes.ToArray();
        }

        /// <summary>Whitespace-separated words; "double quotes" keep spaces; # starts a comment.</summary>
        static List<string> Split(string line)
        {
            var words = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line)
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (!quoted && c == '#') break;
                if (!quoted && char.IsWhiteSpace(c))
                {
                    if (any) words.Add(sb.ToString());
                    sb.Clear();
                    any = false;
                    continue;
                }
                sb.Append(c);
                any = true;
            }
            if (any) words.Add(sb.ToString());
            return words;
        }
    }
}
