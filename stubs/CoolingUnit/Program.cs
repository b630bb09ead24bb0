// STAND-IN: a cooling unit (Blue e+, Minichiller or Small Capacity) on one end of a pseudo-terminal.
// The real units cannot be had here. This program answers the frames the device layer sends:
// COP frames (Blue e+ / Minichiller, USB product 0x5202) and MOP / Modbus RTU frames (Small
// Capacity, product 0x5302). Every answer is computed from the request and from a store of
// variables, registers and files that a plain data file seeds (blue-e-plus.txt, minichiller.txt,
// small-capacity.txt); writes change the store.
//
// Start by hand (see README):
//   socat -d -d pty,raw,echo=0,link=/tmp/unitA pty,raw,echo=0,link=/tmp/unitB &
//   mono stubs/CoolingUnit/bin/Release/net48/CoolingUnit.exe /tmp/unitA blue-e-plus.txt
// and point the client at /tmp/unitB.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace CoolingUnit
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: CoolingUnit <pty path> <data file>");
                return 2;
            }
            string dataPath = args[1];
            if (!File.Exists(dataPath))
                dataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, args[1]);
            var data = DataFile.Load(dataPath);
            var cop = new CopUnit(data);
            var mop = new MopUnit(data);

            // One stream to read and one to write: a FileStream is not meant for a read on one
            // thread while another writes.
            using (var input = new FileStream(args[0], FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1))
            using (var port = new FileStream(args[0], FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1))
            {
                var queue = new BlockingCollection<byte[]>();
                var reader = new Thread(() =>
                {
                    var buf = new byte[4096];
                    while (true)
                    {
                        int n = input.Read(buf, 0, buf.Length);
                        if (n <= 0) { Thread.Sleep(10); continue; }
                        var chunk = new byte[n];
                        Array.Copy(buf, chunk, n);
                        queue.Add(chunk);
                    }
                });
                reader.IsBackground = true;
                reader.Start();

                // Drops what a client left in the terminal while no unit was listening.
                Thread.Sleep(150);
                byte[] stale;
                while (queue.TryTake(out stale)) { }
                Console.WriteLine("cooling unit '{0}' ready on {1}", data.Title, args[0]);

                var pending = new List<byte>();
                while (true)
                {
                    pending.AddRange(queue.Take());
                    byte[] reply;
                    int used;
                    while (pending.Count > 0 && (used = NextFrame(pending, cop, mop, out reply)) != 0)
                    {
                        if (used < 0)
                        {
                            // Not the start of a frame, or a frame with a bad checksum: skip a byte.
                            pending.RemoveAt(0);
                            continue;
                        }
                        pending.RemoveRange(0, used);
                        if (reply != null)
                        {
                            // One write per reply: the client takes a MOP reply as complete on its first chunk.
                            port.Write(reply, 0, reply.Length);
                            port.Flush();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the bytes used by one complete frame (and its reply), 0 when more bytes are
        /// needed, -1 when the first byte cannot start a valid frame.
        /// </summary>
        static int NextFrame(List<byte> pending, CopUnit cop, MopUnit mop, out byte[] reply)
        {
            reply = null;
            byte[] p = pending.ToArray();
            int len;
            if (p[0] == 0x08)
            {
                if (p.Length < 4) return 0;
                len = (p[2] << 8) | p[3];
                if (len < 8) return -1;
                if (p.Length < len) return 0;
                if (p[len - 1] != 0x09 || Crc.Cop(p, len) != ((p[len - 3] << 8) | p[len - 2])) return -1;
                var frame = new byte[len];
                Array.Copy(p, frame, len);
                Unit.Tick(cop, mop);
                if (!Unit.Silent) reply = cop.Handle(frame);
                return len;
            }
            if (p[0] == 0x01)
            {
                if (p.Length < 8) return 0;
                len = 8;
                if (p[1] == 0x10)
                {
                    len = 7 + p[6] + 2;
                    if (p.Length < len) return 0;
                    // The client puts one zero byte between the data and the CRC.
                    if (!Crc.MopOk(p, len))
                    {
                        if (p.Length < len + 1) return 0;
                        len++;
                    }
                }
                if ((p[1] != 0x03 && p[1] != 0x04 && p[1] != 0x06 && p[1] != 0x10) || !Crc.MopOk(p, len)) return -1;
                var frame = new byte[len];
                Array.Copy(p, frame, len);
                Unit.Tick(cop, mop);
                if (!Unit.Silent) reply = mop.Handle(frame);
                return len;
            }
            return -1;
        }
    }

    /// <summary>What both protocols share: the unit's clock, a reboot in progress.</summary>
    public static class Unit
    {
        public static DateTime Started = DateTime.Now;
        public static DateTime SilentUntil = DateTime.MinValue;
        public static DateTime RebootAt = DateTime.MaxValue;
        public static bool Silent { get { return DateTime.Now < SilentUntil; } }

        /// <summary>A reboot starts shortly after it is asked for; the unit then stays silent for a moment.</summary>
        public static void ScheduleReboot()
        {
            RebootAt = DateTime.Now.AddMilliseconds(200);
        }

        public static void Tick(CopUnit cop, MopUnit mop)
        {
            if (DateTime.Now >= RebootAt)
            {
                RebootAt = DateTime.MaxValue;
                SilentUntil = DateTime.Now.AddMilliseconds(600);
                Started = SilentUntil;
                cop.Reboot();
                mop.Reboot();
            }
            cop.Tick();
            mop.Tick();
        }
    }

    public static class Crc
    {
        /// <summary>CRC-16 with reflected poly 0x8408, init 0xFFFF, over every byte but the two CRC slots.</summary>
        public static int Cop(byte[] f, int len)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                if (i == len - 3) i += 2;
                int d = (f[i] ^ crc) & 0xFF;
                d ^= (d << 4) & 0xFF;
                crc = ((d << 8) | (crc >> 8)) ^ (d >> 4) ^ (d << 3);
                crc &= 0xFFFF;
            }
            return crc;
        }

        /// <summary>Modbus CRC-16 (poly 0xA001, init 0xFFFF).</summary>
        public static int Modbus(byte[] f, int len)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                crc ^= f[i];
                for (int b = 0; b < 8; b++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return crc;
        }

        public static bool MopOk(byte[] f, int len)
        {
            if (f.Length < len || len < 4) return false;
            int crc = Modbus(f, len - 2);
            return f[len - 2] == (crc & 0xFF) && f[len - 1] == (crc >> 8);
        }

        /// <summary>CRC-32 (poly 0x04C11DB7, MSB first, init all ones) over little-endian words, padded with 0xFF.</summary>
        public static uint Words32(byte[] d)
        {
            int len = (d.Length + 3) / 4 * 4;
            uint crc = 0xFFFFFFFF;
            for (int i = 0; i < len; i += 4)
            {
                uint w = 0;
                for (int k = 0; k < 4; k++)
                    w |= (uint)(i + k < d.Length ? d[i + k] : 0xFF) << (8 * k);
                crc ^= w;
                for (int b = 0; b < 32; b++)
                    crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ 0x04C11DB7 : crc << 1;
            }
            return crc;
        }
    }
}
