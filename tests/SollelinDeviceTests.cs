/*
 * Drives SollelinDevice over a SollelinConnection to the cooling unit that CoolingUnitFixture runs
 * from a named data file. It checks what the device layer reads, writes, resets, updates and
 * patches. Each test calls Unit first, which starts the unit and opens the connection, and Dispose
 * closes that connection and stops the unit. The CoolingUnit collection makes xUnit run these
 * tests one after another, so they share the fixture's single unit without overlapping. The
 * expected values are those the unit serves for blue-e-plus.txt or minichiller.txt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Prilatix.Cooling.CommisioningProtocol;
using Prilatix.Cooling.CommisioningProtocol.Requests;
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Base.Firmware;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.SOLLELIN;
using Xunit;

namespace Prilatix.Tests
{
    /// <summary>
    /// The Blue e+ / Minichiller jobs through the real device layer (SollelinConnection, SerialPortIo,
    /// SollelinDevice) against the stand-in unit, built as NorvoLixCommunicator does after discovery.
    /// </summary>
    [Collection("CoolingUnit")]
    public class SollelinDeviceTests : IDisposable
    {
        private readonly CoolingUnitFixture _units;
        /// <summary>
        /// Kept so that Dispose and the timeout test reach the same connection the device uses. It
        /// is null until Unit runs.
        /// </summary>
        private SollelinConnection _con;

        public SollelinDeviceTests(CoolingUnitFixture units)
        {
            this._units = units;
        }

        private SollelinDevice Unit(string dataFile)
        {
            this._units.StartUnit(dataFile);
            // The connection is opened for BlueEProduct even when the Minichiller data file is
            // loaded.
            this._con = this._units.Connect(CoolingUnitFixture.BlueEProduct);
            return new SollelinDevice(this._con, false);
        }

        public void Dispose()
        {
            // The null check covers a test that failed before Unit opened a connection.
            this._con?.Close();
            this._units.StopUnit();
        }

        /// <summary>
        /// Polls the condition every 100 ms until ms milliseconds have passed, then checks once
        /// more, so a condition that turns true right at the deadline still counts.
        /// </summary>
        private static bool Within(int ms, Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < ms)
            {
                if (condition()) return true;
                Thread.Sleep(100);
            }
            return condition();
        }

        [Fact]
        public void LoadDeviceInfoReadsTheIdentity()
        {
            var device = this.Unit("blue-e-plus.txt");
            device.LoadDeviceInfo();

            Assert.Equal(21034567, device.DeviceInfo.SerialNumber.ActualValueAsInt);
            Assert.Equal("3132500", device.DeviceInfo.OrderNumber.ActualValueAsString);
            Assert.Equal("Cabinet 7", device.DeviceInfo.DeviceName.ActualValueAsString);
            Assert.Equal(new Version(3, 0, 7), device.DeviceInfo.FirmwareVersion);
            Assert.Equal(new Version(1, 4, 2), device.DeviceInfo.ApplicationVersion);
            Assert.Equal(new Version(2, 1, 0), device.DeviceInfo.HardwareVersion);
            Assert.Equal("2024DE021034567", device.DeviceInfo.IdentCode);
        }

        [Fact]
        public void LoadConfigAndValuesFillABlueEPlus()
        {
            var device = this.Unit("blue-e-plus.txt");
            var unit = new BlueEPlus();
            device.LoadConfig(unit);
            device.LoadValues(unit);

            Assert.Equal(35, unit.TemperatureSetpoint);
            Assert.Equal(1234, unit.PIN);
            Assert.True(unit.NFC);
            Assert.Equal((BlueEplus_DisplayColor)3, unit.Color);
            Assert.Equal(205, unit.OperatingHours);
            // Analog values are compared to three decimal places.
            Assert.Equal(23.5, unit.InnerTemp.Value, 3);
            Assert.Equal(40.2, unit.CondensatorTemp.Value, 3);
            Assert.Equal(1600, unit.CondensatorFanSpeed.Value);
            Assert.Equal(65.5, unit.Utiliziation, 3);
        }

        [Fact]
        public void LoadConfigAndValuesFillAMinichiller()
        {
            var device = this.Unit("minichiller.txt");
            var unit = new Minichiller();
            device.LoadConfig(unit);
            device.LoadValues(unit);

            Assert.Equal(18, unit.TemperatureSetpoint);
            Assert.Equal(2, unit.DiffToExternalTemp);
            Assert.Equal(5, unit.WaterflowAlarmThreshold);
            Assert.Equal((RemoteControlModeOption)1, unit.RemoteControlMode);
            Assert.Equal(18.2, unit.MediumOutletTemp.Value, 3);
            Assert.Equal(21.5, unit.WaterInletTemp.Value, 3);
            Assert.Equal(45.0, unit.CompressorRpm.Value, 3);
            Assert.Equal(1.5, unit.CurrentCoolingPower.Value, 3);
        }

        [Fact]
        public void WritesChangeTheUnitAndARefusedWriteSetsErr()
        {
            var device = this.Unit("blue-e-plus.txt");
            var unit = new BlueEPlus();
            bool err = false;
            // Both writes report a refusal through the shared err flag, which must still be false
            // after them.
            device.SetDisplayConfig(ref err, unit, "4711", false, (BlueEplus_DisplayColor)5);
            device.SetDeviceName(ref err, unit, "Line 3");
            Assert.False(err);

            var fresh = new BlueEPlus();
            // A fresh model read back from the unit must show the PIN string "4711" stored as the
            // number 4711 and NFC switched off.
            device.LoadConfig(fresh);
            Assert.Equal(4711, fresh.PIN);
            Assert.False(fresh.NFC);
            Assert.Equal((BlueEplus_DisplayColor)5, fresh.Color);
            Assert.Equal("Line 3", device.GetDeviceName());

            // The unit refuses a name longer than its 20 characters.
            device.SetDeviceName(ref err, unit, "A name far too long for it");
            Assert.True(err);
            // The refused write leaves the earlier name in place.
            Assert.Equal("Line 3", device.GetDeviceName());
        }

        [Fact]
        public void VerifyUserPinComparesWithTheUnitsPin()
        {
            var device = this.Unit("blue-e-plus.txt");
            Assert.True(device.VerifyUserPin(1234));
            Assert.False(device.VerifyUserPin(4321));
        }

        [Fact]
        public void AlarmsComeFromTheUnitAndResetEventClearsOne()
        {
            var device = this.Unit("blue-e-plus.txt");
            var alarms = device.LoadAlarms();
            // Alarms arrive in the order 11, 23, and only the first needs a manual reset.
            Assert.Equal(new[] { 11, 23 }, alarms.Select(a => (int)a.Code));
            Assert.Equal(new[] { true, false }, alarms.Select(a => a.ManualReset));

            // ResetEvent takes the alarm's index and its code. After it, only alarm 23 remains.
            Assert.True(device.ResetEvent(alarms[0].Index, (int)alarms[0].Code));
            Assert.Equal(new[] { 23 }, device.LoadAlarms().Select(a => (int)a.Code));
        }

        [Fact]
        public void LoadActiveEventsDecodesTheEventMask()
        {
            var device = this.Unit("blue-e-plus.txt");
            // Only events 0, 2 and 32 are expected active, in ascending code order.
            Assert.Equal(new[] { 0, 2, 32 }, device.LoadActiveEvents().Select(e => (int)e.Code));
        }

        [Fact]
        public void LoadEventLogReadsTheRingNewestFirst()
        {
            var device = this.Unit("blue-e-plus.txt");
            var events = device.LoadEventLog();
            // The event times fall from 600 to 100 minutes, so the newest entry comes first.
            Assert.Equal(new[] { 22, 21, 13, 12, 11 }, events.Select(e => (int)e.Code));
            Assert.Equal(new[] { 600, 500, 300, 200, 100 }, events.Select(e => e.TimeInMin));
        }

        [Fact]
        public void LoadHistoryMergesDailyHourlyAndBackupLogs()
        {
            var device = this.Unit("blue-e-plus.txt");
            // LoadHistory waits for the unit's log export without a time limit.
            var load = Task.Run(() => device.LoadHistory());
            // Waiting on the task bounds the test to 30 seconds.
            Assert.True(load.Wait(30000), "LoadHistory did not end");
            var history = load.Result;

            var inside = history["Prilatix.logs.temperatureInside"];
            // Six temperature-inside points remain after the daily, hourly and backup entries are
            // merged and entries at the same time collapse into one.
            Assert.Equal(6, inside.Count);
            // A daily point wins over an hourly one at the same time.
            Assert.Equal(22.5, inside[new DateTime(2026, 11, 3)].Value, 3);
            Assert.Equal(25.0, inside[new DateTime(2026, 10, 31)].Value, 3);
            // History is keyed by the unit's log variable names, and each key maps a time to a
            // point.
            Assert.Equal(85.5, history["Prilatix.logs.efficiency"][new DateTime(2026, 11, 1)].Value, 3);
            Assert.Equal(3, history["Prilatix.logs.temperatureAmbient"].Count);
        }

        [Fact]
        public void SelftestRunsToItsEnd()
        {
            var device = this.Unit("blue-e-plus.txt");
            bool err = false;
            // Starting the selftest must succeed and leave it active and below 100 percent right
            // away.
            device.SetEnableSelftest(ref err);
            Assert.False(err);
            Assert.True(device.GetSelftestActive());
            Assert.True(device.GetSelftestPercentDone() < 100);

            // The test then expects the selftest to reach 100 percent within 5 seconds and report
            // itself finished and no longer active.
            Assert.True(Within(5000, () => device.GetSelftestPercentDone() == 100));
            Assert.False(device.GetSelftestActive());
            Assert.True(device.GetSelftestFinished());
        }

        [Fact]
        public void FactoryDefaultsRestoreTheConfiguration()
        {
            var device = this.Unit("blue-e-plus.txt");
            var unit = new BlueEPlus();
            bool err = false;
            // PIN 4711 is written first, so reading 1234 at the end shows that the reset brought
            // back the unit's starting PIN.
            device.SetDisplayConfig(ref err, unit, "4711", true, (BlueEplus_DisplayColor)3);
            device.SetFactoryDefs(ref err, unit);
            Assert.False(err);
            // The factory reset must be reported as running right after the request and must end
            // within 5 seconds.
            Assert.True(device.GetFactoryDefsState(ref err, unit));

            Assert.True(Within(5000, () => !device.GetFactoryDefsState(ref err, unit)));
            Assert.True(device.VerifyUserPin(1234));
        }

        [Fact]
        public void UpdateServiceDataWritesTheEepromAndReboots()
        {
            var device = this.Unit("blue-e-plus.txt");
            var unit = new BlueEPlus();
            // These are the production data to write; unit is the model passed alongside them, and
            // the result is read back through LoadDeviceInfo.
            var data = new BlueEPlus
            {
                DatasetVersion = 6,
                DeviceFamily = 3,
                DeviceVariant = 4,
                CustomerOptionCode = 12,
                ProductionPlant = 2,
                ProductionDate = new DateTime(2025, 1, 2),
                ArticleNo = "3132999",
                SerialNumberDeviceId = 21039999,
                WaNumber = "77"
            };
            bool err = false;
            device.UpdateServiceData(ref err, unit, data);
            Assert.False(err);

            // A new LoadDeviceInfo must see the written serial in both the device-ID field and the
            // serial number.
            device.LoadDeviceInfo();
            Assert.Equal(21039999, device.DeviceInfo.SerialNumberDeviceId.ActualValueAsInt);
            Assert.Equal(21039999, device.DeviceInfo.SerialNumber.ActualValueAsInt);
            Assert.Equal("3132999", device.DeviceInfo.OrderNumber.ActualValueAsString);
            Assert.Equal(new DateTime(2025, 1, 2), device.DeviceInfo.ProductionDate);
        }

        [Fact]
        public void ASilentUnitTimesOutAndTheProbeBringsItBack()
        {
            var device = this.Unit("blue-e-plus.txt");
            bool lost = false;
            device.ConnectionLost += () => lost = true;
            // The unit answers with 2 while it is running.
            Assert.Equal(2, device.GetSystemMessageNumber());

            // With the unit stopped, the same read returns 0, raises ConnectionLost and leaves the
            // connection in Timeout instead of throwing.
            this._units.StopUnit();
            Assert.Equal(0, device.GetSystemMessageNumber());
            Assert.True(lost);
            Assert.Equal(ConnectionState.Timeout, this._con.ConnectionState);

            this._units.StartUnit("blue-e-plus.txt");
            // After the restart, the connection must leave Timeout within 5 seconds without any
            // reconnect call from the test.
            Assert.True(Within(5000, () => this._con.ConnectionState != ConnectionState.Timeout));
            Assert.Equal(2, device.GetSystemMessageNumber());
        }

        /// <summary>A plain package, as the signature check would leave it: the fields it fills are set here.</summary>
        private static RdFirmware Package(byte[] image)
        {
            // Each package gets its own tar file in the temp directory, holding the single entry
            // firmware.bin.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".tar");
            BaseTests.WriteTar(path, new KeyValuePair<string, byte[]>("firmware.bin", image));
            return new RdFirmware(path) { InfoDataFirmwareFile = "firmware.bin" };
        }

        [Fact]
        public void AFirmwareFlashEndsIdleAndTheUnitHoldsTheImage()
        {
            var device = this.Unit("blue-e-plus.txt");
            // A 5000-byte image of i*7 truncated to a byte; for example, 37*7 = 259 becomes 3.
            var image = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();
            var states = new List<SollelinUpdateState>();
            // Every progress state is recorded, so the test can check that the flash and finished
            // stages were reached and aborted never was.
            device.UpdateProgressHandler += (s, e) => states.Add(e.State);

            // The run gets 90 seconds on a worker task, so a stalled update fails the test.
            var run = Task.Run(() => device.RunUpdate(Package(image), true, false, false, true));
            Assert.True(run.Wait(90000));

            Assert.Equal(SollelinUpdateState.idle, run.Result);
            Assert.Contains(SollelinUpdateState.flash_fw, states);
            Assert.Contains(SollelinUpdateState.finished, states);
            Assert.DoesNotContain(SollelinUpdateState.aborted, states);
            // The flashed bytes must equal the image stored at the unit's upgrade path.
            Assert.Equal(image, device.ReadFile("UPGRADE\\update.ap1"));
        }

        [Fact]
        public void AnUpdateStopsWhenTheUnitIsNotIdle()
        {
            var device = this.Unit("blue-e-plus.txt");
            // Writing a file and starting an upgrade on it leaves the unit busy, so RunUpdate must
            // return aborted.
            device.WriteFile("UPGRADE\\update.ap1", new byte[] { 1, 2, 3 });
            new ReqUpgradeStart("UPGRADE\\update.ap1").Send(this._con);

            Assert.Equal(SollelinUpdateState.aborted, device.RunUpdate(Package(new byte[] { 4 }), true, false, false, true));
        }

        [Fact]
        public void APatchSetsAVariableOnTheUnit()
        {
            var device = this.Unit("blue-e-plus.txt");
            device.LoadDeviceInfo();
            // The patch writes the raw value 300 to the setpoint variable, which the model then
            // shows as 30, a factor of ten.
            var patch = new List<string> { "SET Prilatix.prilatixConfigurationUI.temperatureSetpoint=\"300\"" };

            Assert.Equal(SollelinUpdateState.idle, device.RunPatch(patch));
            var unit = new BlueEPlus();
            device.LoadConfig(unit);
            Assert.Equal(30, unit.TemperatureSetpoint);
        }
    }
}
