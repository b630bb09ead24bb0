// STAND-IN cooling unit, MOP side (Small Capacity): Modbus RTU, slave 01, holding and input
// registers (register map as in Prilatix.SOLLELIN.SC SmallCapacityVarSpec.cs), event log and
// history pages, file upload (firmware, display, certificate) and network / MQTT settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CoolingUnit
{
    public class MopUnit
    {
        const int PinCode = 0xD81A7D;
        const int EventPage = 470, EventSelect = 490, EventCommand = 491, EventReset = 492;
        const int HistorySelect = 494, HistoryCommand = 495, HistoryReset = 496, HistoryPage = 601;
        static readonly int[] UploadAreas = { 5301, 5501, 6201 }; // controller, display, certificate

        readonly DataFile data;
        readonly Dictionary<int, ushort> holding = new Dictionary<int, ushort>();
        readonly Dictionary<int, ushort> input = new Dictionary<int, ushort>();
        readonly Dictionary<int, ushort> holdingSeed;
        readonly DateTime started = DateTime.Now;
        readonly Dictionary<int, byte[]> uploads = new Dictionary<int, byte[]>();
        readonly Dictionary<int, int> received = new Dictionary<int, int>();
        int eventCounter = -1, historyCounter = -1;
        readonly byte[][] certificates = new byte[3][]; // slots 1 and 2
        int certificateInUse = 1;
        DateTime factoryDoneAt = DateTime.MaxValue, selftestStart = DateTime.MaxValue, saveDoneAt = DateTime.MaxValue, certificateCheckAt = DateTime.MaxValue;

        public MopUnit(DataFile data)
        {
            this.data = data;
            foreach (var r in data.Regs)
                Seed(r.Holding ? holding : input, r);
            holdingSeed = new Dictionary<int, ushort>(holding);
        }

        static void Seed(Dictionary<int, ushort> regs, RegSeed r)
        {
            switch (r.Type)
            {
                case "u16":
                    regs[r.Address] = (ushort)DataFile.Number(r.Value);
                    break;
                case "u32":
                    {
                        uint v = (uint)DataFile.Number(r.Value);
                        regs[r.Address] = (ushort)(v >> 16);
                        regs[r.Address + 1] = (ushort)v;
                    }
                    break;
                case "str":
                    {
                        var b = Encoding.ASCII.GetBytes(r.Value);
                        for (int i = 0; i < r.Length; i += 2)
                            regs[r.Address + i / 2] = (ushort)(((i < b.Length ? b[i] : 0) << 8) | (i + 1 < b.Length ? b[i + 1] : 0));
                    }
                    break;
                default:
                    throw new FormatException("unknown register type " + r.Type);
            }
        }

        ushort Get(Dictionary<int, ushort> regs, int a)
        {
            ushort v;
            return regs.TryGetValue(a, out v) ? v : (ushort)0;
        }

        uint Get32(Dictionary<int, ushort> regs, int a)
        {
            return ((uint)Get(regs, a) << 16) | Get(regs, a + 1);
        }

        void Set32(Dictionary<int, ushort> regs, int a, uint v)
        {
            regs[a] = (ushort)(v >> 16);
            regs[a + 1] = (ushort)v;
        }

        public byte[] Handle(byte[] f)
        {
            // The slave address in the first byte and the request's CRC are not checked in this
            // stub, unlike a Modbus RTU slave, which gives no reply at all to a frame with a bad
            // CRC or another slave's address.
            byte fc = f[1];
            int addr = (f[2] << 8) | f[3];
            int qty = (f[4] << 8) | f[5];
            switch (fc)
            {
                case 0x03:
                case 0x04:
                    {
                        if (qty < 1 || qty > 125) return Exception(fc, 3);
                        var regs = fc == 0x03 ? holding : input;
                        var d = new List<byte> { (byte)(2 * qty) };
                        for (int i = 0; i < qty; i++)
                        {
                            ushort v = Get(regs, addr + i);
                            d.Add((byte)(v >> 8));
                            d.Add((byte)v);
                        }
                        return Reply(fc, d.ToArray());
                    }
                case 0x06:
                    {
                        if (!Write(addr, new[] { (ushort)qty })) return Exception(fc, 4);
                        return Reply(fc, f.Skip(2).Take(4).ToArray());
                    }
                case 0x10:
                    {
                        // The byte count and the quantity are not checked against each other or
                        // against the 1 to 123 register limit in this stub, unlike a Modbus slave,
                        // which answers such a write-multiple request with exception code 3.
                        int count = f[6];
                        var words = new ushort[qty];
                        for (int i = 0; i < qty && 2 * i + 1 < count; i++)
                            words[i] = (ushort)((f[7 + 2 * i] << 8) | f[8 + 2 * i]);
                        if (!Write(addr, words)) return Exception(fc, 4);
                        return Reply(fc, f.Skip(2).Take(4).ToArray());
                    }
            }
            return Exception(fc, 1);
        }

        /// <summary>Stores written holding registers, then does what the unit does on each of them.</summary>
        bool Write(int addr, ushort[] words)
        {
            // EEPROM data (5005..5020) is writable only after the pin code is written to 5001.
            if (addr + words.Length > 5005 && addr <= 5020 && Get32(holding, 5001) != PinCode && addr != 5001)
                return false;
            for (int i = 0; i < words.Length; i++)
                holding[addr + i] = words[i];
            for (int i = 0; i < words.Length; i++)
                Written(addr + i, words[i]);
            return true;
        }

        void Written(int a, ushort v)
        {
            switch (a)
            {
                case 5003: // save parameters
                    if (v != 0) saveDoneAt = DateTime.Now.AddMilliseconds(300);
                    return;
                case 5004: // reboot
                case 5091:
                    if (v != 0) Unit.ScheduleReboot();
                    return;
                case 5090: // factory defaults
                    if (v != 0) factoryDoneAt = DateTime.Now.AddMilliseconds(500);
                    return;
                case 5092: // self test
                    if (v != 0) selftestStart = DateTime.Now;
                    return;
                case EventReset:
                    if (v != 0) eventCounter = -1;
                    return;
                case EventCommand:
                    FillEventPage(Get(holding, EventSelect), v);
                    return;
                case HistoryReset:
                    if (v != 0) historyCounter = -1;
                    return;
                case HistoryCommand:
                    FillHistoryPage(Get(holding, HistorySelect), v);
                    return;
                case 6000: // network save: the settings become the current network state
                    if (v == 0) return;
                    input[4200] = Get(holding, 6001);
                    for (int i = 0; i < 10; i++) input[4201 + i] = Get(holding, 6002 + i);
                    for (int i = 0; i < 4; i++) input[4211 + i] = Get(holding, 6048 + i);
                    for (int i = 0; i < 40; i++) input[4215 + i] = Get(holding, 6052 + i);
                    holding[6000] = 0;
                    return;
                case 5800: // MQTT save: the unit takes the settings and reports its status
                    if (v == 0) return;
                    holding[5802] = Get(holding, 5801);
                    holding[5800] = 0;
                    return;
                case 6402: // clear certificates: 1 the one in use (one uploaded since takes its place; without one it stays and is checked again), 2 the other one, 3 both
                    if (v == 1)
                    {
                        if (certificates[3 - certificateInUse] != null)
                        {
                            ClearCertificate(certificateInUse);
                            certificateInUse = 3 - certificateInUse;
                        }
                        certificateCheckAt = DateTime.Now.AddMilliseconds(300);
                        return;
                    }
                    if ((v & 1) != 0) ClearCertificate(certificateInUse);
                    if ((v & 2) != 0) ClearCertificate(3 - certificateInUse);
                    return;
            }
            foreach (int area in UploadAreas)
            {
                if (a == area + 136) UploadCommand(area, v);
                else if ((a == area + 137 || a == area + 138) && Get(holding, area + 137) == data.Code("counter.forced", 1))
                    holding[area + 5] = Get(holding, area + 138);
            }
        }

        /// <summary>
        /// One 8-entry section of the event log: size, command, section, 8 timestamps (2 registers
        /// each, high word first), 8 codes, update counter. Slot 0 holds the write position.
        /// </summary>
        void FillEventPage(int section, ushort cmd)
        {
            eventCounter++;
            input[EventPage] = (ushort)data.Events.Count;
            input[EventPage + 1] = cmd;
            input[EventPage + 2] = (ushort)section;
            for (int k = 0; k < 8; k++)
            {
                int slot = section * 8 + k;
                uint time = 0xFFFFFFFF, code = 0xFF;
                if (slot == 0) { time = 0; code = (uint)data.Events.Count + 1; }
                else if (slot <= data.Events.Count) { time = data.Events[slot - 1][0]; code = data.Events[slot - 1][1]; }
                Set32(input, EventPage + 3 + 2 * k, time);
                input[EventPage + 19 + k] = (ushort)code;
            }
            input[EventPage + 27] = (ushort)eventCounter;
        }

        /// <summary>One history section: prefix, command, section, 28 data words, update counter.</summary>
        void FillHistoryPage(int section, ushort cmd)
        {
            historyCounter++;
            List<ushort[]> records;
            data.History.TryGetValue(cmd, out records);
            input[HistoryPage] = 1;
            input[HistoryPage + 1] = cmd;
            input[HistoryPage + 2] = (ushort)section;
            for (int k = 0; k < 28; k++)
                input[HistoryPage + 3 + k] = records != null && section < records.Count && k < records[section].Length ? records[section][k] : (ushort)0xFFFF;
            input[HistoryPage + 31] = (ushort)historyCounter;
        }

        /// <summary>
        /// Upload area at base a: a+2 state, a+3 processed command, a+5 processed counter, a+6..
        /// data (64 words of 32 bits), a+134 data length, a+135 chunk number, a+136 command.
        /// Start checks the two key words and takes the size; each chunk is stored at its number
        /// times 256; final checks the size and, for a certificate, reports its CRC-32 and puts it
        /// into the slot not in use.
        /// </summary>
        void UploadCommand(int a, ushort cmd)
        {
            int ok = data.Code("state.ok", 2), failed = data.Code("state.failed", 4);
            int state = failed;
            if (cmd == data.Code("cmd.start", 1))
            {
                if (Get32(holding, a + 6) == 0x3A32F23A && Get32(holding, a + 8) == 0x1FE20470)
                {
                    uploads[a] = new byte[Get32(holding, a + 10)];
                    received[a] = 0;
                    state = ok;
                }
            }
            else if (cmd == data.Code("cmd.chunk", 2) && uploads.ContainsKey(a))
            {
                int length = Get(holding, a + 134), offset = Get(holding, a + 135) * 256;
                var buf = uploads[a];
                if (length <= 256 && offset + length <= buf.Length)
                {
                    for (int i = 0; i < length; i++)
                    {
                        ushort w = Get(holding, a + 6 + i / 2);
                        buf[offset + i] = (byte)(i % 2 == 0 ? w >> 8 : w);
                    }
                    received[a] += length;
                    state = ok;
                }
            }
            else if (cmd == data.Code("cmd.final", 3) && uploads.ContainsKey(a))
            {
                state = received[a] == uploads[a].Length ? data.Code("state.final", 3) : failed;
                if (a == 6201)
                {
                    Set32(holding, 6340, Crc.Words32(uploads[a]));
                    certificates[3 - certificateInUse] = uploads[a];
                    SetCertificateSlot(3 - certificateInUse, data.Code("net.finished", 1), data.Code("net.waiting", 0));
                }
            }
            else if (cmd == data.Code("cmd.restart", 4) && a != 6201 && Get(holding, a + 2) == data.Code("state.final", 3))
            {
                // The image goes into the partition the unit asked for (kept in the working directory
                // as partition-<area>-<partition>.bin); the unit boots from it and asks for the other
                // partition next time.
                int partition = Get(holding, a + 1);
                File.WriteAllBytes(string.Format("partition-{0}-{1}.bin", a, partition), uploads[a]);
                holding[a + 1] = (ushort)(1 - partition);
                state = data.Code("state.restarting", 6);
                Unit.ScheduleReboot();
            }
            holding[a + 2] = (ushort)state;
            holding[a + 3] = cmd;
            holding[a + 5] = (ushort)(Get(holding, a + 5) + 1);
        }

        /// <summary>
        /// Certificate slot 1 or 2: available in nibble 6 or 7 of network state word 2 (4162/4163),
        /// valid in nibble 2 or 3 of word 3 (4164/4165).
        /// </summary>
        void SetCertificateSlot(int slot, int available, int valid)
        {
            int a = 20 + 4 * slot, b = 4 + 4 * slot;
            Set32(input, 4162, (Get32(input, 4162) & ~(0xFu << a)) | ((uint)available << a));
            Set32(input, 4164, (Get32(input, 4164) & ~(0xFu << b)) | ((uint)valid << b));
        }

        void ClearCertificate(int slot)
        {
            certificates[slot] = null;
            SetCertificateSlot(slot, data.Code("net.waiting", 0), data.Code("net.waiting", 0));
        }

        /// <summary>The unit can read a certificate in PEM form: base64 between the BEGIN and END lines.</summary>
        static bool IsPem(byte[] b)
        {
            string t = Encoding.ASCII.GetString(b);
            int begin = t.IndexOf("-----BEGIN CERTIFICATE-----"), end = t.IndexOf("-----END CERTIFICATE-----");
            if (begin < 0 || end < begin) return false;
            try { return Convert.FromBase64String(t.Substring(begin + 27, end - begin - 27)).Length > 0; }
            catch (FormatException) { return false; }
        }

        public void Tick()
        {
            var now = DateTime.Now;
            Set32(input, 4026, (uint)(now - Unit.Started).TotalSeconds);
            Set32(input, 4133, (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds);
            var op = data.Regs.FirstOrDefault(r => !r.Holding && r.Address == 4024);
            if (op != null) Set32(input, 4024, (uint)(DataFile.Number(op.Value) + (long)(now - started).TotalMinutes));
            if (now >= saveDoneAt)
            {
                saveDoneAt = DateTime.MaxValue;
                holding[5003] = 0;
            }
            if (now >= factoryDoneAt)
            {
                factoryDoneAt = DateTime.MaxValue;
                // Parameters (5031..5139), network (6001..6091) and MQTT (5801..5915) settings go back to their seeds.
                foreach (var a in holding.Keys.ToList())
                    if ((a >= 5031 && a < 5140) || (a > 6000 && a < 6100) || (a > 5800 && a < 5920))
                    {
                        ushort seed;
                        holding[a] = holdingSeed.TryGetValue(a, out seed) ? seed : (ushort)0;
                    }
                holding[5090] = 0;
            }
            if (now >= certificateCheckAt)
            {
                // The certificate now in use is checked: valid if the unit can read it.
                certificateCheckAt = DateTime.MaxValue;
                var c = certificates[certificateInUse];
                if (c != null) SetCertificateSlot(certificateInUse, data.Code("net.finished", 1), IsPem(c) ? data.Code("net.finished", 1) : data.Code("net.invalid", 2));
            }
            if (selftestStart != DateTime.MaxValue)
            {
                int percent = (int)Math.Min(100, (now - selftestStart).TotalMilliseconds / 20);
                input[4051] = (ushort)percent;
                input[4050] = (ushort)(percent < 100 ? 1 : 0);
                holding[5093] = (ushort)(percent < 100 ? 0 : 1);
                if (percent >= 100)
                {
                    selftestStart = DateTime.MaxValue;
                    holding[5092] = 0;
                }
            }
        }

        /// <summary>After a reboot: commands cleared, EEPROM locked.</summary>
        public void Reboot()
        {
            holding[5004] = 0;
            holding[5091] = 0;
            Set32(holding, 5001, 0);
        }

        static byte[] Exception(byte fc, byte code)
        {
            return Reply((byte)(fc | 0x80), new[] { code });
        }

        static byte[] Reply(byte fc, byte[] d)
        {
            var f = new byte[d.Length + 4];
            f[0] = 0x01;
            f[1] = fc;
            Array.Copy(d, 0, f, 2, d.Length);
            int crc = Crc.Modbus(f, f.Length - 2);
            f[f.Length - 2] = (byte)crc;
            f[f.Length - 1] = (byte)(crc >> 8);
            return f;
        }
    }
}
