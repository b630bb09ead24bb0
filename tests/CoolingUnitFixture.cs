using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Prilatix.SOLLELIN;
using Prilatix.USB;
using Xunit;

namespace Prilatix.Tests
{
    /// <summary>
    /// A linked pair of pseudo-terminals (socat) with the stand-in cooling unit (stubs/CoolingUnit)
    /// on one end; the device layer opens the other end as its serial port. SollelinConnection
    /// keeps its port in static fields, so every test that talks to a unit joins this collection.
    /// </summary>
    public sealed class CoolingUnitFixture : IDisposable
    {
        public const int BlueEProduct = 0x5202, SmallCapacityProduct = 0x5302;

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "coolingunit-" + Guid.NewGuid().ToString("N"));
        private readonly Process _socat;
        private Process _unit;

        /// <summary>The client's end as /dev/pts/N: SerialPortIo lists ports by that name.</summary>
        public string ClientPort { get; }

        public CoolingUnitFixture()
        {
            Directory.CreateDirectory(this._dir);
            this._socat = Process.Start(new ProcessStartInfo("socat", string.Format("-d -d pty,raw,echo=0,link={0}/unit pty,raw,echo=0,link={0}/client", this._dir))
            {
                UseShellExecute = false,
                RedirectStandardError = true
            });
            this._socat.ErrorDataReceived += (s, e) => { };
            this._socat.BeginErrorReadLine();
            var client = Path.Combine(this._dir, "client");
            for (int i = 0; i < 100 && !(File.Exists(client) && File.Exists(Path.Combine(this._dir, "unit"))); i++) Thread.Sleep(50);
            this.ClientPort = ResolveLink(client);
        }

        private static string ResolveLink(string path)
        {
            var readlink = Process.Start(new ProcessStartInfo("readlink", "-f " + path) { UseShellExecute = false, RedirectStandardOutput = true });
            string target = readlink.StandardOutput.ReadToEnd().Trim();
            readlink.WaitForExit();
            return target;
        }

        /// <summary>Starts the unit seeded from a data file of stubs/CoolingUnit (a fresh store each time).</summary>
        public void StartUnit(string dataFile)
        {
            this.StopUnit();
            string exe = Path.Combine(Path.GetDirectoryName(typeof(CoolingUnitFixture).Assembly.Location), "CoolingUnit.exe");
            this._unit = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1}/unit {2}", exe, this._dir, dataFile))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Path.GetDirectoryName(typeof(CoolingUnitFixture).Assembly.Location)
            });
            // The unit says "ready" once it listens.
            var ready = this._unit.StandardOutput.ReadLineAsync();
            if (!ready.Wait(15000) || ready.Result == null)
                throw new InvalidOperationException("the stand-in cooling unit did not start");
        }

        public void StopUnit()
        {
            if (this._unit == null) return;
            if (!this._unit.HasExited) this._unit.Kill();
            this._unit.WaitForExit();
            this._unit.Dispose();
            this._unit = null;
        }

        /// <summary>The connection as discovery would give it for the unit's USB product id.</summary>
        public SollelinConnection Connect(int product)
        {
            return SollelinConnection.GetSollelinConnection(new UsbDevice(0, this.ClientPort, "stand-in cooling unit", (PrilatixVendorID)0x1F8B, (PrilatixDeviceID)product));
        }

        public void Dispose()
        {
            this.StopUnit();
            if (!this._socat.HasExited) this._socat.Kill();
            this._socat.WaitForExit();
            Directory.Delete(this._dir, true);
        }
    }

    /// <summary>
    /// Runs alone, after the collections that run in parallel: the device layer's timing and the
    /// files it writes do not mix with other tests.
    /// </summary>
    [CollectionDefinition("CoolingUnit", DisableParallelization = true)]
    public class CoolingUnitCollection : ICollectionFixture<CoolingUnitFixture>
    {
    }
}
