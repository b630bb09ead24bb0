/*
 * Tests the device model: recording values with their history and change events, passing a device
 * change on to a chart series, and round trips of every device type through XmlSerializer and
 * BinaryFormatter. AmbientTemp reads the datapoint by reflection, so the round-trip theory can
 * work on a value typed as CoolingDevice whatever its concrete type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.DataItems;
using Prilatix.NorvoLix.GUI.Base.DataItems.Charts;
using Prilatix.NorvoLix.Model.Devices;
using Xunit;

namespace Prilatix.Tests
{
    public class DeviceModelTests
    {
        private static readonly DateTime Time = new DateTime(2026, 3, 1, 12, 30, 0);

        /// <summary>
        /// GetProperty searches the runtime type, so the lookup finds the property on each concrete
        /// device class.
        /// </summary>
        private static Datapoint<double> AmbientTemp(CoolingDevice device) =>
            (Datapoint<double>)device.GetType().GetProperty("AmbientTemp").GetValue(device);

        [Fact]
        public void AddValueKeepsHistoryAndRaisesValueChangedThroughTheDevice()
        {
            var device = new SmallCapacity();
            ValueDefinition? changed = null;
            device.ValueChanged += d => changed = d;

            // Each value carries a timestamp and an operating time; two different timestamps give
            // two history entries.
            device.AmbientTemp.AddValue(21.5, Time, TimeSpan.FromHours(3));
            device.AmbientTemp.AddValue(22.0, Time.AddMinutes(1), TimeSpan.FromHours(3.1));

            // The device's ValueChanged names which value changed, here the ambient temperature.
            Assert.Equal(ValueDefinition.AmbientTemp, changed);
            Assert.Equal(22.0, device.AmbientTemp.Value);
            Assert.Equal(Time.AddMinutes(1), device.AmbientTemp.Timestamp);
            Assert.Equal(2, device.AmbientTemp.HistoricalValues.Count);
            // The history is indexed by timestamp, and its first point keeps its own value and
            // operating time.
            HistoryPoint first = device.AmbientTemp.HistoricalValues[Time];
            Assert.Equal(21.5, first.Value);
            Assert.Equal(TimeSpan.FromHours(3), first.OperatingTime);
        }

        [Fact]
        public void SmallCapacityExternalTemperatureReachesItsLiveSeries()
        {
            var device = new SmallCapacity();
            var item = new SmallCapacityItem { Device = device };
            // The series of the live chart, subscribed as SmallCapacityItem's live charts do.
            var series = new NumericDataSeries(ChartType.ExternalTempLive, item.GetDatapoint(ValueDefinition.ExternalTemp).HistoricalValues, "C", true, 1);
            device.ValueChanged += series.ValueChangedHandler;
            var heard = new List<ChartType>();
            series.ValueChanged = (type, def) => heard.Add(type);

            // The value goes in through ExternalSensorTemp while the series was built from the
            // ExternalTemp datapoint; exactly one notification must reach the series.
            device.ExternalSensorTemp.AddValue(19.5, Time, TimeSpan.Zero);

            Assert.Equal(ChartType.ExternalTempLive, Assert.Single(heard));
        }

        [Theory]
        [InlineData(typeof(SmallCapacity), false)]
        [InlineData(typeof(BlueEPlus), false)]
        [InlineData(typeof(Minichiller), false)]
        [InlineData(typeof(SmallCapacity), true)]
        [InlineData(typeof(BlueEPlus), true)]
        [InlineData(typeof(Minichiller), true)]
        public void DeviceRoundTrips(Type type, bool binary)
        {
            // Activator needs a public parameterless constructor on each device type.
            var device = (CoolingDevice)Activator.CreateInstance(type);
            device.SerialNumber = "3312345678";
            device.DeviceFirmwareVersion = new Version(1, 2, 3);
            AmbientTemp(device).AddValue(21.5, Time, TimeSpan.FromMinutes(90));

            CoolingDevice copy;
            using (var stream = new MemoryStream())
            {
                if (binary)
                {
                    new BinaryFormatter().Serialize(stream, device);
                    stream.Position = 0;
                    copy = (CoolingDevice)new BinaryFormatter().Deserialize(stream);
                }
                else
                {
                    // The serializer is created for the base type, and IsType below checks that
                    // the concrete subclass still comes back.
                    var xml = new XmlSerializer(typeof(CoolingDevice));
                    xml.Serialize(stream, device);
                    stream.Position = 0;
                    copy = (CoolingDevice)xml.Deserialize(stream);
                }
            }

            Assert.IsType(type, copy);
            Assert.Equal("3312345678", copy.SerialNumber);
            Assert.Equal(new Version(1, 2, 3), copy.DeviceFirmwareVersion);
            // Single requires exactly one history point to survive the round trip.
            HistoryPoint point = AmbientTemp(copy).HistoricalValues.Values.Single();
            Assert.Equal(21.5, point.Value);
            Assert.Equal(TimeSpan.FromMinutes(90), point.OperatingTime);
        }
    }
}
