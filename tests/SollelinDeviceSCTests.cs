/*
 * Integration tests that drive SollelinDeviceSC against a scripted unit started by the shared
 * CoolingUnitFixture. Each test first calls Unit(), which starts the unit from small-capacity.txt
 * and connects to it; Dispose then closes the connection, stops the unit and removes the dump
 * files. Every device call runs inside Bounded, so a hang becomes a failure. Results are checked
 * by reading back through LoadConfig, through variables refreshed over the connection, or through
 * the model the call filled. The xUnit collection shares the fixture and keeps these tests from
 * running in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Prilatix.Base.ExtendedContainer;
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Base.Firmware;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.SOLLELIN;
using Prilatix.SOLLELIN.SC;
using Xunit;

namespace Prilatix.Tests
{
    /// <summary>
    /// The Small Capacity jobs through the real device layer (SollelinConnection, SerialPortIo,
    /// SollelinDeviceSC) against the stand-in unit speaking MOP frames (USB product 0x5302).
    /// </summary>
    [Collection("CoolingUnit")]
    public class SollelinDeviceSCTests : IDisposable
    {
        /// <summary>
        /// Shared fixture that starts and stops the scripted unit and opens connections to it.
        /// </summary>
        private readonly CoolingUnitFixture _units;
        /// <summary>
        /// Set by Unit(); it stays null if a test fails before connecting, which is why Dispose
        /// uses ?. on it.
        /// </summary>
        private SollelinConnection _con;

        public SollelinDeviceSCTests(CoolingUnitFixture units)
        {
            this._units = units;
        }

        private SollelinDeviceSC Unit()
        {
            // The unit is started before Connect, so the connection reaches the unit just started.
            this._units.StartUnit("small-capacity.txt");
            this._con = this._units.Connect(CoolingUnitFixture.SmallCapacityProduct);
            return new SollelinDeviceSC(this._con, false);
        }

        public void Dispose()
        {
            this._con?.Close();
            this._units.StopUnit();
            // Dumps the device layer writes into the working directory.
            foreach (var file in new[] { "hourlyRaw.xml", "dailyRaw.xml", "afterCertUpload.xml", "afterCertCheck.xml" })
                File.Delete(file);
        }

        /// <summary>The device's own polling loops have no time limit; a hang fails the test.</summary>
        private static void Bounded(int seconds, Action job)
        {
            // Task.Run runs the job on the thread pool, and Wait returns false on timeout; an
            // exception in the job makes Wait throw an AggregateException, which fails the test
            // with the job's error.
            Assert.True(Task.Run(job).Wait(TimeSpan.FromSeconds(seconds)), "the job did not end in time");
        }

        [Fact]
        public void LoadDeviceInfoReadsTheIdentity()
        {
            var device = this.Unit();
            Bounded(30, device.LoadDeviceInfo);

            var info = device.DeviceInfo;
            Assert.Equal(23056789, info.SerialNumber.ActualValueAsInt);
            Assert.Equal("3130800", info.OrderNumber.ActualValueAsString);
            Assert.Equal("SC unit 1", info.DeviceName.ActualValueAsString);
            Assert.Equal(new Version(4, 0, 2), info.FirmwareVersion);
            Assert.Equal(new Version(2, 3, 1), info.ApplicationVersion);
            Assert.Equal(new Version(1, 0, 5), info.SoftwareDisplayVersion);
            Assert.Equal("2025DE023056789", info.IdentCode);
        }

        [Fact]
        public void UpdateServiceDataWritesTheEnteredArticleNumber()
        {
            var device = this.Unit();
            // The model keeps article 3130800 while data carries 3130801, so the read-back shows
            // which of the two was written.
            var unit = new SmallCapacity { ArticleNo = "3130800", WaNumber = "" };
            var data = new BlueEPlus { DatasetVersion = 2, DeviceFamily = 5, DeviceVariant = 1, ProductionPlant = 1, ProductionDate = new DateTime(2025, 2, 3), ArticleNo = "3130801", SerialNumberDeviceId = 23056789, WaNumber = "77" };
            bool err = false;
            // The lambda captures err, so the value set inside the job can be seen after Bounded
            // returns.
            Bounded(60, () => device.UpdateServiceData(ref err, unit, data));
            Assert.False(err);
            // Reads the order-number variable straight over the connection rather than through the
            // device layer.
            var article = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_OrderNumber);
            article.Refresh(this._con);
            Assert.Equal(3130801, article.ActualValueAsInt);
        }

        [Fact]
        public void LoadConfigAndValuesFillASmallCapacity()
        {
            var device = this.Unit();
            var unit = new SmallCapacity();
            Bounded(60, () =>
            {
                // Both calls fill the same model: configuration first, then the measured values.
                device.LoadConfig(unit);
                device.LoadValues(unit);
            });

            Assert.Equal(35, unit.TemperatureSetpoint);
            Assert.Equal(4321, unit.PIN);
            Assert.Equal(BlueEplus_DisplayColor.SC_Blue, unit.LED_Color);
            Assert.Equal("sc-unit-1", unit.network_hostname);
            Assert.Equal((ushort)8883, unit.MQTT_Port);
            // Measured temperatures are compared to three decimal places.
            Assert.Equal(23.5, unit.InnerTemp.Value, 3);
            Assert.Equal(19.9, unit.ExternalSensorTemp.Value, 3);
            Assert.Equal(1400, unit.EvaporatorFanSpeed.Value);
            Assert.Equal(1600, unit.CondensatorFanSpeed.Value);
            Assert.Equal(4500, unit.CompressorRpm.Value, 3);
        }

        [Fact]
        public void MeasureAddsTheLiveDefinitions()
        {
            var device = this.Unit();
            var unit = new SmallCapacity();
            Bounded(30, () =>
            {
                // Measurement is started with three definitions and stopped, and then one Measure
                // call is made with null arguments; the assertions show that this call fills the
                // definitions chosen at start.
                device.StartMeasurement(unit, 3600, new List<ValueDefinition> { ValueDefinition.ExpulsionTemp, ValueDefinition.CompressorRpm, ValueDefinition.Alarms });
                device.StopMeasurement();
                device.Measure(null, null);
            });

            Assert.Equal(16.0, unit.ExpulsionTemp.Value, 3);
            // The live read gives 45.0 for CompressorRpm, while LoadValues in the test above gives
            // 4500.
            Assert.Equal(45.0, unit.CompressorRpm.Value, 3);
            // The Alarms definition yields a single alarm, with code 3.
            Assert.Equal((AlarmCode)3, unit.Alarms.Single().Code);
        }

        [Fact]
        public void SetRegulationModeWritesTheSetpoint()
        {
            var device = this.Unit();
            var unit = new SmallCapacity();
            bool err = false;
            int setpoint = 0;
            Bounded(30, () =>
            {
                device.SetRegulationMode(ref err, unit, TemperatureUnit.Celsius, RegulationMode.InnerTemp, 30, 5);
                // Reads the setpoint back from the unit, so the test checks both the model and the
                // unit.
                setpoint = device.GetTemperatureSetPoint();
            });

            Assert.False(err);
            Assert.Equal(30, unit.TemperatureSetpoint);
            Assert.Equal(30, setpoint);
        }

        [Fact]
        public void SetNetworkConfigBecomesTheCurrentNetwork()
        {
            var device = this.Unit();
            var unit = new SmallCapacity();
            var read = new SmallCapacity();
            var v6 = new ushort[] { 0xfe80, 0, 0, 0, 0, 0, 0, 1 };
            bool err = false;
            Bounded(60, () =>
            {
                // The same v6 array is passed for all five IPv6 arguments.
                device.SetNetworkConfig(ref err, unit, false, new byte[] { 192, 0, 2, 30 }, new byte[] { 255, 255, 255, 128 }, new byte[] { 192, 168, 1, 254 },
                    new byte[] { 192, 0, 2, 53 }, new byte[] { 192, 0, 2, 54 }, "sc-unit-2", true, SC_Network_ipv6_Mode.manuel_ip, SC_Network_DNS_Mode.manual,
                    SC_Network_NTP_Mode.manual_ip, new byte[] { 192, 168, 1, 200 }, new byte[] { 192, 0, 2, 124 }, v6, v6, v6, v6, v6);
                // Reads into a separate model, so the assertions see what the unit holds and not
                // only what was written into unit.
                device.LoadConfig(read);
            });

            Assert.False(err);
            Assert.Equal("sc-unit-2", read.network_hostname);
            // The address itself is checked only on the read-back model.
            Assert.Equal(new byte[] { 192, 0, 2, 30 }, read.network_ipv4Address);
            // Registers above int.MaxValue: a last IPv4 byte from 128, a first IPv6 group from 0x8000.
            foreach (var model in new[] { unit, read })
            {
                Assert.Equal(new byte[] { 255, 255, 255, 128 }, model.network_ipv4Netmask);
                Assert.Equal(new byte[] { 192, 168, 1, 254 }, model.network_ipv4Gateway);
                Assert.Equal(new byte[] { 192, 168, 1, 200 }, model.network_ipv4Ntp1);
                // Each register holds two IPv6 groups, the even one in its high half.
                Assert.Equal(v6, model.network_ipv6Address);
            }
            // The save command makes the unit take the settings as its current network.
            Assert.Equal(new byte[] { 192, 0, 2, 30 }, read.network_current_ipv4Address);
            Assert.Equal(new byte[] { 192, 168, 1, 254 }, read.network_current_ipv4Gateway);
        }

        [Fact]
        public void SetMQTTConfigWritesAndSavesTheBrokerSettings()
        {
            var device = this.Unit();
            var unit = new SmallCapacity();
            var read = new SmallCapacity();

            // The new certificate stays when the old one is cleared, and the unit reports it valid.
            Assert.False(this.Onboard(device, unit, PemCertificate));
            Bounded(60, () => device.LoadConfig(read));
            Assert.Equal("broker.test", read.MQTT_Hostname);
            Assert.Equal((ushort)1883, read.MQTT_Port);
            Assert.Equal("tenant-2", read.MQTT_TeneantID);
            // 300 is the interval Onboard passes to SetMQTTConfig.
            Assert.Equal(300u, read.MQTT_SendValueIntervalSlow);
            Assert.Equal(MQTT_HostnameOrIP.ip, read.MQTT_UseIpOrHostname);
            foreach (var model in new[] { unit, read })
            {
                Assert.Equal(new byte[] { 10, 0, 0, 200 }, model.MQTT_IPv4_Adress);
                // BrokerIPv6 has a first group of 0xfe80, so this also covers a register above
                // int.MaxValue.
                Assert.Equal(BrokerIPv6, model.MQTT_IPv6Addr);
            }
            // The unit reports the saved settings in its status.
            Assert.True(read.MQTT_Status);
        }

        [Fact]
        public void SetMQTTConfigReportsACertificateTheUnitCannotRead()
        {
            var device = this.Unit();
            // Text without the PEM markers makes SetMQTTConfig set err.
            Assert.True(this.Onboard(device, new SmallCapacity(), "broker CA, not PEM"));
        }

        [Fact]
        public void StoringMQTTSettingsAloneKeepsTheCertificateInUse()
        {
            var device = this.Unit();
            var read = new SmallCapacity();

            // A unit that holds no certificate reports none available.
            Assert.True(this.Onboard(device, new SmallCapacity(), null));
            // On the same unit, uploading the PEM certificate then lets the settings go through.
            Assert.False(this.Onboard(device, new SmallCapacity(), PemCertificate));
            // The onboarding page's store: the settings alone, no certificate upload before them.
            Assert.False(this.Onboard(device, new SmallCapacity(), null, "broker2.test"));
            Bounded(60, () => device.LoadConfig(read));
            Assert.Equal("broker2.test", read.MQTT_Hostname);
        }

        /// <summary>fe80::1</summary>
        private static readonly ushort[] BrokerIPv6 = { 0xfe80, 0, 0, 0, 0, 0, 0, 1 };

        /// <summary>A broker CA certificate the unit can read (PEM).</summary>
        private static readonly string PemCertificate = "-----BEGIN CERTIFICATE-----\n" + Convert.ToBase64String(new byte[300], Base64FormattingOptions.InsertLineBreaks) + "\n-----END CERTIFICATE-----\n";

        /// <summary>
        /// Onboarding: the broker's CA certificate goes into the unit first, then the MQTT settings.
        /// Without a certificate only the settings are stored, as the onboarding page's store does.
        /// </summary>
        private bool Onboard(SollelinDeviceSC device, SmallCapacity unit, string certificate, string hostname = "broker.test")
        {
            // Starts false, so only SetMQTTConfig can set it to true.
            bool err = false;
            Bounded(60, () =>
            {
                // The upload's returned state is not checked here; a failed upload can only
                // surface as an exception through Bounded.
                if (certificate != null)
                    device.UpdateCertificate(new MemoryStream(Encoding.UTF8.GetBytes(certificate)), unit);
                // Every value except the hostname is fixed; port 1883, tenant-2, interval 300, the
                // IPv4 address and BrokerIPv6 are what the MQTT test reads back.
                device.SetMQTTConfig(ref err, unit, true, 1883, MQTT_Protocol.TCP, hostname, new byte[] { 10, 0, 0, 200 }, MQTT_HostnameOrIP.ip,
                    "tenant-2", "uuid-2", "user2", "secret2", 1, 300, MQTT_TransferMode.sendOnly, MQTT_SoftwareUpdateMode.disabled, 60, 0, BrokerIPv6, 900);
            });
            // Reports only the error flag of SetMQTTConfig.
            return err;
        }

        [Fact]
        public void UpdateCertificateUploadsItIntoTheUnit()
        {
            var device = this.Unit();
            var unit = new SmallCapacity();
            // Not a multiple of the 256-byte chunk, so the last chunk is a short one.
            var certificate = new byte[600];
            // A fixed seed makes the certificate bytes the same on every run.
            new Random(7).NextBytes(certificate);
            // Starts at idle, so a job that never assigns result fails the finished check.
            var result = SollelinUpdateState.idle;
            Bounded(60, () => result = device.UpdateCertificate(new MemoryStream(certificate), unit));

            // UpdateCertificate throws when the unit's CRC-32 of what it received differs.
            Assert.Equal(SollelinUpdateState.finished, result);
        }

        [Fact]
        public void LoadHistoryReadsDailyAndHourlyLogs()
        {
            var device = this.Unit();
            SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> history = null;
            Bounded(180, () => history = device.LoadHistory());

            // The entry counts come from the unit's script: three daily points and two hourly
            // ones.
            Assert.Equal(3, history[PrilatixLogs.Efficiency24HAvg].Count);
            Assert.Equal(2, history[PrilatixLogs.EfficiencyLastHAvg].Count);
            var first = history[PrilatixLogs.Efficiency24HAvg].OrderBy(p => p.Key).First();
            // Timestamps are minutes counted from 1970-01-01, so the raw minute count is added to
            // that date.
            Assert.Equal(new DateTime(1970, 1, 1).AddMinutes(0x01C81BC0), first.Key);
            Assert.Equal(20.0, first.Value.Value, 3);
            Assert.Equal(15.0, history[PrilatixLogs.Efficiency24HMax][first.Key].Value, 3);
            // Byte 2 of the word, 0x50, scaled by 0.1 like maximum and average.
            Assert.Equal(8.0, history[PrilatixLogs.Efficiency24HMin][first.Key].Value, 3);
        }

        [Fact]
        public void LoadEventLogReadsTheRecordsNewestFirst()
        {
            var device = this.Unit();
            List<Event> events = null;
            Bounded(60, () => events = device.LoadEventLog());

            // The expected order is newest first.
            Assert.Equal(new[] { (EventCode)2, (EventCode)17, (EventCode)5, (EventCode)3 }, events.Select(e => e.Code).ToArray());
            Assert.Equal(true, events[0].serviceNeeded);
            Assert.Equal(new DateTime(1970, 1, 1).AddMinutes(0x01C82F34), events[0].Timestamp);
        }

        [Fact]
        public void DisplayAndLightBarSettingsReachTheUnit()
        {
            var device = this.Unit();
            var unit = new SmallCapacity();
            bool err = false;
            Bounded(30, () =>
            {
                // The PIN is passed as text and appears in the model as the number 1111.
                device.SetDisplayConfig(ref err, unit, "1111", false, BlueEplus_DisplayColor.Gray);
                device.SetLightbarConfig(ref err, unit, "1111", BlueEplus_DisplayColor.SC_Green, false, SmallCapacity_LED_forceMode.Alarm);
                // DisplayLanguage.Francais ends up in the model as
                // BlueEplus_DisplayLanguage.Francais.
                device.SetDisplayLanguage(ref err, unit, DisplayLanguage.Francais);
            });

            Assert.False(err);
            Assert.Equal(1111, unit.PIN);
            Assert.False(unit.NFC);
            Assert.Equal(BlueEplus_DisplayColor.Gray, unit.Color);
            // The LED colour is kept apart from the display colour set by SetDisplayConfig.
            Assert.Equal(BlueEplus_DisplayColor.SC_Green, unit.LED_Color);
            Assert.Equal(BlueEplus_DisplayLanguage.Francais, unit.SpecificDisplayLanguage);
        }

        [Fact]
        public void FactoryDefaultsRestoreTheSetpoint()
        {
            var device = this.Unit();
            var unit = new SmallCapacity();
            bool err = false;
            int setpoint = 0;
            Bounded(30, () =>
            {
                // Setting 30 first means that reading 35 later proves the reset took place.
                device.SetRegulationMode(ref err, unit, TemperatureUnit.Celsius, RegulationMode.InnerTemp, 30, 5);
                device.SetFactoryDefs(ref err, unit);
                // Polled every 100 ms until it returns false; Bounded caps the whole job at 30
                // seconds.
                while (device.GetFactoryDefsState(ref err, unit))
                    Thread.Sleep(100);
                setpoint = device.GetTemperatureSetPoint();
            });

            Assert.False(err);
            // 35 is also the setpoint LoadConfig reads from a freshly started unit.
            Assert.Equal(35, setpoint);
        }

        /// <summary>
        /// A plain package (no signature, so FileState is not OK) named as a Small Capacity one,
        /// holding the images the unit asks for: partition 1 of the controller and of the display.
        /// </summary>
        private static RdFirmware Package(string path, byte[] controller, byte[] display)
        {
            // Writes a tar holding the two images under the entry names the device layer looks
            // for.
            BaseTests.WriteTar(path, new KeyValuePair<string, byte[]>("sollelin_v1.bin", controller), new KeyValuePair<string, byte[]>("sollelin-ui_p1.bin", display));
            var file = new RdFirmware(path);
            // Checks that the package is unsigned before the test uses it.
            Assert.NotEqual(RdFileState.OK, file.FileState);
            return file;
        }

        [Fact]
        public void RunUpdateFlashesControllerAndDisplay()
        {
            var device = this.Unit();
            // The unit keeps each image it flashes as partition-<area>-<partition>.bin in its working directory.
            string dir = Path.GetDirectoryName(typeof(CoolingUnitFixture).Assembly.Location);
            var flashed = new[] { "partition-5301-1.bin", "partition-5501-1.bin" }.Select(n => Path.Combine(dir, n)).ToArray();
            // Earlier copies are removed so that leftover files cannot pass the byte comparison.
            foreach (var f in flashed) File.Delete(f);
            // The display image is a whole number of 256-byte chunks, the controller image is not.
            var controller = new byte[1000];
            var display = new byte[512];
            // Different seeds make the two images differ, so each comparison shows that its image
            // reached its own partition.
            new Random(3).NextBytes(controller);
            new Random(4).NextBytes(display);
            // A GUID in the name keeps each test's package path unique.
            string path = Path.Combine(Path.GetTempPath(), "unit_scu_upg_" + Guid.NewGuid().ToString("N") + ".tar");
            var file = Package(path, controller, display);
            var states = new List<SollelinUpdateState>();
            // Collects every progress state, because the returned result is idle and not finished.
            device.UpdateProgressHandler += (s, e) => states.Add(e.State);
            var result = SollelinUpdateState.aborted;
            var updated = DateTime.MinValue;
            Bounded(60, () =>
            {
                result = device.RunUpdate(file, false, true, true, true);
                updated = device.GetLastUpdateDate();
            });
            File.Delete(path);

            Assert.Contains(SollelinUpdateState.finished, states);
            Assert.Equal(SollelinUpdateState.idle, result);
            // The unit reports today as its last update date.
            Assert.Equal(DateTime.Today, updated);
            // Compares each image byte for byte with the file the unit wrote for it.
            Assert.Equal(controller, File.ReadAllBytes(flashed[0]));
            Assert.Equal(display, File.ReadAllBytes(flashed[1]));
            foreach (var f in flashed) File.Delete(f);
        }

        [Fact]
        public void RunUpdateRefusesAPartitionOtherThanZeroOrOne()
        {
            var device = this.Unit();
            string path = Path.Combine(Path.GetTempPath(), "unit_scu_upg_" + Guid.NewGuid().ToString("N") + ".tar");
            var file = Package(path, new byte[300], new byte[300]);
            var result = SollelinUpdateState.idle;
            Bounded(30, () =>
            {
                // Writes 2 into the required-partition variable over the connection before the
                // update asks for it.
                SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Controller_update_required_partition).Commit(this._con, 2);
                result = device.RunUpdate(file, false, true, true, true);
            });
            File.Delete(path);

            Assert.Equal(SollelinUpdateState.aborted, result);
            // After the refusal, the device is still reported Online.
            Assert.Equal(SollelinDeviceStateEnum.Online, device.DeviceState);
        }

        [Fact]
        public void RunUpdateFailsWhenTheControllerDoesNotComeBack()
        {
            var device = this.Unit();
            string path = Path.Combine(Path.GetTempPath(), "unit_scu_upg_" + Guid.NewGuid().ToString("N") + ".tar");
            var file = Package(path, new byte[300], new byte[300]);
            // The unit goes silent a second into the controller's reset.
            device.UpdateProgressHandler += (s, e) => { if (e.State == SollelinUpdateState.reboot_sw_controller && e.SubProgress > 0) this._units.StopUnit(); };
            var result = SollelinUpdateState.idle;
            // The limit is 120 seconds, longer than the other update tests, to give the device
            // time to give up waiting for the controller.
            Bounded(120, () => result = device.RunUpdate(file, false, true, false, true));
            File.Delete(path);

            // A controller that never comes back ends the update as aborted.
            Assert.Equal(SollelinUpdateState.aborted, result);
        }
    }
}
