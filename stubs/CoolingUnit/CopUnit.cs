// STAND-IN cooling unit, COP side (Blue e+ / Minichiller): variables by name and index, files,
// log export, upgrade. Frame layout: STX 08, address 00, length (2, big-endian, whole frame),
// command, data, CRC (2, big-endian), ETX 09.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace CoolingUnit
{
    public class CopUnit
    {
        const int PinCode = 14162557;
        const byte Ack = 0x00, InvalidCommand = 0x01, ParameterInvalid = 0x03, AccessError = 0x05, ReadError = 0x07, NotFound = 0x08;
        static readonly string[] Types = { "NONE", "BOOL", "SINT", "USINT", "INT", "UINT", "DINT", "UDINT", "REAL", "V_CHARARRAY" };

        class Var
        {
            public uint Index;
            public string Name;
            public int Type;
            public long Int;
            public float Real;
            public string Text = "";
            public int MaxLength;
            public VarSeed Seed;
        }

        readonly DataFile data;
        readonly List<Var> vars = new List<Var>();
        readonly Dictionary<string, Var> byName = new Dictionary<string, Var>();
        readonly Dictionary<uint, Var> byIndex = new Dictionary<uint, Var>();
        readonly Dictionary<string, byte[]> files;
        readonly DateTime started = DateTime.Now;
        string selected = "";
        Dictionary<string, long> savedEeprom;
        DateTime factoryDoneAt = DateTime.MaxValue, selftestStart = DateTime.MaxValue, saveDoneAt = DateTime.MaxValue;
        DateTime exportStart = DateTime.MaxValue, upgradeStart = DateTime.MaxValue;
        bool exportCopied;
        // Upgrade states as the client names them: idle 0, confirmToReboot 3, confirnToRestartApp 4, inProgress 6.
        const byte UpgradeIdle = 0, UpgradeToReboot = 3, UpgradeToRestartApp = 4, UpgradeInProgress = 6;
        byte upgradeState, upgradeShown;

        public CopUnit(DataFile data)
        {
            this.data = data;
            this.files = new Dictionary<string, byte[]>(data.Files, StringComparer.OrdinalIgnoreCase);
            foreach (var seed in data.Vars)
            {
                var v = new Var { Index = seed.Index, Name = seed.Name, Type = Array.IndexOf(Types, seed.Type), MaxLength = seed.MaxLength, Seed = seed };
                if (v.Type < 1) throw new FormatException("unknown COP type " + seed.Type);
                Load(v, seed.Value);
                vars.Add(v);
                byName[v.Name] = v;
                // A char array takes one index per character.
                for (uint i = 0; i < Math.Max(1, v.Type == 9 ? v.MaxLength : 1); i++)
                    byIndex[v.Index + i] = v;
            }
        }

        static void Load(Var v, string value)
        {
            if (v.Type == 9) v.Text = value;
            else if (v.Type == 8) v.Real = float.Parse(value, CultureInfo.InvariantCulture);
            else v.Int = DataFile.Number(value);
        }

        long Get(string name)
        {
            Var v;
            return byName.TryGetValue(name, out v) ? v.Int : 0;
        }

        void Set(string name, long value)
        {
            Var v;
            if (byName.TryGetValue(name, out v)) v.Int = value;
        }

        public byte[] Handle(byte[] frame)
        {
            byte cmd = frame[4];
            var d = new byte[frame.Length - 8];
            Array.Copy(frame, 5, d, 0, d.Length);
            switch (cmd)
            {
                case 0x08: // number of variables
                    return Reply(cmd, new byte[] { 0, 0, (byte)(vars.Count >> 8), (byte)vars.Count });
                case 0x09: // index of a variable name
                    {
                        Var v;
                        if (!byName.TryGetValue(Encoding.ASCII.GetString(d), out v)) return Status(NotFound);
                        return Reply(cmd, Be32(v.Index));
                    }
                case 0x0B: // value by index
                    {
                        Var v;
                        if (d.Length < 4) return Status(ParameterInvalid);
                        uint index = (uint)((d[2] << 8) | d[3]);
                        if (!byIndex.TryGetValue(index, out v)) return Status(NotFound);
                        return Reply(cmd, Be32(index).Concat(Encode(v, (int)(index - v.Index))).ToArray());
                    }
                case 0x0A: // set value by index
                    {
                        Var v;
                        if (d.Length < 5) return Status(ParameterInvalid);
                        uint index = (uint)((d[2] << 8) | d[3]);
                        if (!byIndex.TryGetValue(index, out v)) return Status(NotFound);
                        return Status(Write(v, (int)(index - v.Index), d.Skip(4).ToArray()));
                    }
                case 0x01: // select file
                    selected = Encoding.ASCII.GetString(d);
                    return Status(Ack);
                case 0x02: // write into the selected file
                    {
                        if (d.Length < 4) return Status(ParameterInvalid);
                        int offset = (int)ReadBe32(d, 0);
                        byte[] old;
                        files.TryGetValue(selected, out old);
                        var content = new byte[Math.Max(old == null ? 0 : old.Length, offset + d.Length - 4)];
                        if (old != null) Array.Copy(old, content, old.Length);
                        Array.Copy(d, 4, content, offset, d.Length - 4);
                        files[selected] = content;
                        return Status(Ack);
                    }
                case 0x03: // read from the selected file
                    {
                        byte[] content;
                        if (!files.TryGetValue(selected, out content)) return Status(NotFound);
                        int offset = (int)ReadBe32(d, 0), length = (d[4] << 8) | d[5];
                        if (offset >= content.Length) return Status(ReadError);
                        return Reply(cmd, content.Skip(offset).Take(length).ToArray());
                    }
                case 0x04: // delete the selected file
                    return Status(files.Remove(selected) ? Ack : NotFound);
                case 0x05: // create directory
                case 0x06: // remove directory
                    return Status(Ack);
                case 0x07: // application command: a start after a taken image asks to reboot
                    if (d.Length > 0 && d[0] == 0x02 && upgradeState == UpgradeToRestartApp) upgradeState = UpgradeToReboot;
                    return Status(Ack);
                case 0x0C: // log export: the unit writes its logs out as files
                    exportStart = DateTime.Now;
                    exportCopied = false;
                    return Status(Ack);
                case 0x0D: // log export status
                    {
                        int progress = Progress(exportStart, 1000);
                        return Reply(cmd, new byte[] { (byte)(exportStart == DateTime.MaxValue ? 0 : progress < 100 ? 2 : 4), (byte)progress });
                    }
                case 0x0F: // upgrade from a file written before; the image stays in the file
                    if (!files.ContainsKey(Encoding.ASCII.GetString(d))) return Status(NotFound);
                    upgradeStart = DateTime.Now;
                    upgradeState = UpgradeInProgress;
                    return Status(Ack);
                case 0x10: // upgrade state and progress
                    {
                        int progress = Progress(upgradeStart, 1000);
                        if (upgradeState == UpgradeInProgress && progress >= 100) upgradeState = UpgradeToRestartApp;
                        upgradeShown = upgradeState;
                        return Reply(cmd, new byte[] { upgradeState, (byte)progress });
                    }
                case 0x11: // confirm: only a reboot that was shown is confirmed, and the unit then reboots
                    if (upgradeState == UpgradeToReboot && upgradeShown == UpgradeToReboot)
                    {
                        upgradeState = upgradeShown = UpgradeIdle;
                        upgradeStart = DateTime.MaxValue;
                        Unit.ScheduleReboot();
                    }
                    return Status(Ack);
                default:
                    return Status(InvalidCommand);
            }
        }

        static int Progress(DateTime start, int totalMs)
        {
            if (start == DateTime.MaxValue) return 0;
            return (int)Math.Min(100, (DateTime.Now - start).TotalMilliseconds * 100 / totalMs);
        }

        byte Write(Var v, int element, byte[] value)
        {
            if (v.Name.StartsWith("Prilatix.dut.write.eepromDevice.") && Get("Prilatix.dut.write.pinCode") != PinCode)
                return AccessError;
            switch (v.Type)
            {
                case 1: v.Int = value[value.Length - 1] != 0 ? 1 : 0; break;
                case 2: v.Int = (sbyte)value[value.Length - 1]; break;
                case 3: v.Int = value[value.Length - 1]; break;
                case 4: v.Int = (short)ReadBe32(value, value.Length - 4); break;
                case 5: v.Int = (ushort)ReadBe32(value, value.Length - 4); break;
                case 6: v.Int = (int)ReadBe32(value, 0); break;
                case 7: v.Int = ReadBe32(value, 0); break;
                case 8: v.Real = BitConverter.ToSingle(value, 0); break;
                case 9:
                    // Written from the addressed character on.
                    var text = v.Text.Substring(0, Math.Min(element, v.Text.Length)) + Encoding.UTF8.GetString(value).TrimEnd('\0');
                    if (v.MaxLength > 0 && Encoding.UTF8.GetByteCount(text) > v.MaxLength) return ParameterInvalid;
                    v.Text = text;
                    break;
            }
            Written(v);
            return Ack;
        }

        /// <summary>What the unit does when a command variable is written.</summary>
        void Written(Var v)
        {
            if (v.Int == 0) return;
            if (v.Name == "Prilatix.dut.write.saveParameters")
            {
                savedEeprom = vars.Where(x => x.Name.StartsWith("Prilatix.dut.write.eepromDevice.")).ToDictionary(x => x.Name.Substring(32), x => x.Int);
                saveDoneAt = DateTime.Now.AddMilliseconds(300);
            }
            else if (v.Name == "Prilatix.dut.write.reboot" || v.Name == "Prilatix.prilatixConfigurationUI.reboot")
                Unit.ScheduleReboot();
            else if (v.Name == "Prilatix.prilatixConfigurationUI.setFactoryDefaults")
                factoryDoneAt = DateTime.Now.AddMilliseconds(500);
            else if (v.Name == "Prilatix.prilatixConfigurationUI.enableSelftest")
                selftestStart = DateTime.Now;
            else if (v.Name.StartsWith("Prilatix.prilatixConfigurationUI.systemMessageResetCmd["))
                ResetMessage(int.Parse(v.Name.Split('[', ']')[1]), v);
        }

        /// <summary>A reset command for slot i clears that system message if the code matches; later ones move up.</summary>
        void ResetMessage(int slot, Var cmd)
        {
            const string id = "Prilatix.prilatixVariablesUI.systemMessageId[{0}]", manual = "Prilatix.prilatixVariablesUI.systemMessageManualReset[{0}]";
            long count = Get("Prilatix.prilatixVariablesUI.systemMessageNumber");
            if (slot < count && Get(string.Format(id, slot)) == cmd.Int)
            {
                for (int i = slot; i + 1 < count; i++)
                {
                    Set(string.Format(id, i), Get(string.Format(id, i + 1)));
                    Set(string.Format(manual, i), Get(string.Format(manual, i + 1)));
                }
                Set(string.Format(id, (int)count - 1), 0);
                Set(string.Format(manual, (int)count - 1), 0);
                Set("Prilatix.prilatixVariablesUI.systemMessageNumber", count - 1);
            }
            cmd.Int = 0;
        }

        /// <summary>Brings the time-driven parts of the unit up to now; called before each request.</summary>
        public void Tick()
        {
            var now = DateTime.Now;
            Set("Prilatix.timestamp", (long)(now - Unit.Started).TotalSeconds);
            Var op;
            if (byName.TryGetValue("Prilatix.operatingTime.total.total", out op))
                op.Int = DataFile.Number(op.Seed.Value) + (long)(now - started).TotalMinutes;
            if (now >= saveDoneAt)
            {
                saveDoneAt = DateTime.MaxValue;
                Set("Prilatix.dut.write.saveParameters", 0);
            }
            if (now >= factoryDoneAt)
            {
                factoryDoneAt = DateTime.MaxValue;
                foreach (var v in vars.Where(x => x.Name.Contains("ConfigurationUI.") || x.Name.Contains("minichillerUI.conf.")))
                    Load(v, v.Seed.Value);
                Set("Prilatix.prilatixConfigurationUI.setFactoryDefaults", 0);
            }
            if (selftestStart != DateTime.MaxValue)
            {
                int percent = Progress(selftestStart, 2000);
                Set("Prilatix.prilatixVariablesUI.selftestPercentDone", percent);
                Set("Prilatix.prilatixVariablesUI.selftestActive", percent < 100 ? 1 : 0);
                Set("Prilatix.prilatixConfigurationUI.selftestFinished", percent < 100 ? 0 : 1);
                if (percent >= 100)
                {
                    selftestStart = DateTime.MaxValue;
                    Set("Prilatix.prilatixConfigurationUI.enableSelftest", 0);
                }
            }
            if (!exportCopied && Progress(exportStart, 1000) >= 100)
            {
                exportCopied = true;
                foreach (var e in data.Exports) files[e.Key] = e.Value;
            }
        }

        /// <summary>After a reboot: commands cleared, EEPROM locked, saved EEPROM data in force.</summary>
        public void Reboot()
        {
            Set("Prilatix.dut.write.reboot", 0);
            Set("Prilatix.prilatixConfigurationUI.reboot", 0);
            Set("Prilatix.dut.write.pinCode", 0);
            if (savedEeprom == null) return;
            Set("Prilatix.prilatixVariablesUI.serialNumber", savedEeprom["serialNumber"]);
            Set("Prilatix.prilatixVariablesUI.articleNumber", savedEeprom["orderNumber"]);
            Set("Prilatix.prilatixVariablesUI.productionYear", savedEeprom["productionYear"]);
            Set("Prilatix.prilatixVariablesUI.productionMonth", savedEeprom["productionMonth"]);
            Set("Prilatix.prilatixVariablesUI.productionDay", savedEeprom["productionDay"]);
            savedEeprom = null;
        }

        byte[] Encode(Var v, int element)
        {
            switch (v.Type)
            {
                case 4:
                case 5:
                    return new byte[] { 0, 0, (byte)(v.Int >> 8), (byte)v.Int, (byte)v.Type };
                case 6:
                case 7:
                    return Be32((uint)v.Int).Concat(new[] { (byte)v.Type }).ToArray();
                case 8:
                    return BitConverter.GetBytes(v.Real).Concat(new[] { (byte)v.Type }).ToArray();
                case 9:
                    {
                        // One character of the array at data[4], 0 past the end of the text.
                        var text = Encoding.UTF8.GetBytes(v.Text);
                        return new byte[] { element < text.Length ? text[element] : (byte)0, 0, 0, 0, 9 };
                    }
                default:
                    return new byte[] { 0, 0, 0, (byte)v.Int, (byte)v.Type };
            }
        }

        static byte[] Be32(uint v)
        {
            return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }

        static uint ReadBe32(byte[] d, int at)
        {
            return (uint)((d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3]);
        }

        static byte[] Status(byte code)
        {
            return Reply(0x00, new[] { code });
        }

        static byte[] Reply(byte cmd, byte[] d)
        {
            int len = d.Length + 8;
            var f = new byte[len];
            f[0] = 0x08;
            f[2] = (byte)(len >> 8);
            f[3] = (byte)len;
            f[4] = cmd;
            Array.Copy(d, 0, f, 5, d.Length);
            f[len - 1] = 0x09;
            int crc = Crc.Cop(f, len);
            f[len - 3] = (byte)(crc >> 8);
            f[len - 2] = (byte)crc;
            return f;
        }
    }
}
