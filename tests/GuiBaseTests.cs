/*
 * Unit tests for the GUI base layer that build device models directly, with no connection. Each
 * test wraps a model in its GUI item (MinichillerItem, BlueEPlusItem, SmallCapacityItem) and
 * asserts on what the item exposes. The tests cover event delivery by type through the
 * EventAggregator, temperature conversion, the Minichiller alarm relay table, datapoints, alarm
 * lists and regulation mode options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prilatix.NorvoLix.GUI.Base.DataItems;
using Prilatix.NorvoLix.GUI.Base.EventAggregator;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Model.Devices;
using Xunit;

namespace Prilatix.Tests
{
    public class GuiBaseTests
    {
        /// <summary>
        /// Two distinct empty types, so the aggregator test can check that delivery is chosen by
        /// event type.
        /// </summary>
        private class Ping { }
        private class Pong { }

        /// <summary>
        /// Records every event handed to it, in order, so a test can count deliveries and compare
        /// instances.
        /// </summary>
        private class Receiver<T> : ISubscriber<T>
        {
            public readonly List<T> Received = new List<T>();
            public void OnEventHandler(T e) => Received.Add(e);
        }

        [Fact]
        public void AggregatorDeliversToEverySubscriberOfTheTypeOnly()
        {
            var aggregator = new EventAggregator();
            var first = new Receiver<Ping>();
            var second = new Receiver<Ping>();
            var other = new Receiver<Pong>();
            aggregator.SubsribeEvent(first);
            aggregator.SubsribeEvent(second);
            aggregator.SubsribeEvent(other);

            var ping = new Ping();
            // The assertions run right after PublishEvent returns, so they rely on delivery having
            // completed by then.
            aggregator.PublishEvent(ping, true);

            // Assert.Same checks that the published instance itself arrived, and Single checks
            // that it arrived exactly once at each Ping subscriber.
            Assert.Same(ping, first.Received.Single());
            Assert.Same(ping, second.Received.Single());
            // The Pong subscriber gets nothing from a Ping publish.
            Assert.Empty(other.Received);
        }

        [Theory]
        [InlineData(TemperatureUnit.Fahrenheit, 100.0, false, 212.0)]
        [InlineData(TemperatureUnit.Fahrenheit, 212.0, true, 100.0)]
        [InlineData(TemperatureUnit.Celsius, 21.5, false, 21.5)]
        [InlineData(TemperatureUnit.Celsius, 21.5, true, 21.5)]
        public void TemperatureTranslatorConvertsBothWays(TemperatureUnit unit, double temp, bool reverse, double expected)
        {
            // Compared to six decimal places, so floating-point rounding in the conversion cannot
            // fail the check; for example, Fahrenheit 100 forward gives 212 and reverse gives 100.
            Assert.Equal(expected, TemperatureTranslator.TranslateTemperature(unit, temp, reverse), 6);
        }

        [Fact]
        public void MinichillerRelayTableReadsAndWritesTheDeviceEventMask()
        {
            // Entry 8 stands for device events 9 and 41, entry 10 for events 48, 49, 62, 63, 64, 67.
            var mask = new bool[128];
            // Only events 41 and 64 are set, and each belongs to a different entry, so exactly
            // entries 8 and 10 read as relay 1 enabled.
            mask[41] = true;
            mask[64] = true;
            // The relay 2 mask is all false, which is why no entry may show relay 2 enabled.
            var item = new MinichillerItem { Device = new Minichiller { AlarmRelay1Config = mask, AlarmRelay2Config = new bool[128] } };

            AlarmRelayConfig[] table = item.RelayConfig;

            Assert.Equal(new[] { 8, 10 }, table.Where(c => c.EnableRelay1).Select(c => c.MsgNoInt));
            Assert.DoesNotContain(table, c => c.EnableRelay2);

            // Writing the table back sets every event of each enabled entry: 41 brings in 9, and
            // 64 brings in 48, 49, 62, 63 and 67.
            bool[] written = AlarmRelayConfig.createEventGroup(table, table.Select(c => c.EnableRelay1).ToArray());
            Assert.Equal(128, written.Length);
            Assert.Equal(new[] { 9, 41, 48, 49, 62, 63, 64, 67 }, Enumerable.Range(0, 128).Where(n => written[n]));
        }

        [Fact]
        public void MinichillerDatapointsCarryTheirOwnValues()
        {
            // OperatingHours is a plain property, while the temperatures and fan speed are added
            // as timed values.
            var device = new Minichiller { OperatingHours = 83 };
            var item = new MinichillerItem { Device = device };
            device.ExternalTemp2.AddValue(21.5, DateTime.Now, TimeSpan.Zero);
            device.FanCondensationRpm.AddValue(1200, DateTime.Now, TimeSpan.Zero);

            Assert.Equal(21.5, item.GetDatapoint(ValueDefinition.ExternalTemp2).Value);
            // The UpTime datapoint is read from OperatingHours.
            Assert.Equal(83, item.GetDatapoint(ValueDefinition.UpTime).Value);
        }

        [Fact]
        public void AlarmListsNameEveryAlarmAndLeaveTheUnitsCodes()
        {
            // master_error has no relay row: it is listed with an empty source.
            var blueEPlus = new BlueEPlusItem { Device = new BlueEPlus { Alarms = new List<Alarm> { new Alarm { Code = AlarmCode.master_error } }, ActiveEvents = new List<Event>() } };
            AlarmItem listed = blueEPlus.Alarms.Single();
            Assert.Equal(AlarmCode.master_error, listed.AlarmCode);
            Assert.Equal("()", listed.AlarmSource);

            // Every read shifts a copy into the Minichiller codes, never the unit's own alarm.
            var device = new Minichiller { Alarms = new List<Alarm> { new Alarm { Code = AlarmCode.open_door } }, ActiveEvents = new List<Event>() };
            var minichiller = new MinichillerItem { Device = device };
            Assert.Equal(AlarmCode.mc_medium_temp_too_high, minichiller.Alarms.Single().AlarmCode);
            // Read a second time to show that repeated reads keep giving the same code.
            Assert.Equal(AlarmCode.mc_medium_temp_too_high, minichiller.Alarms.Single().AlarmCode);
            Assert.Equal(AlarmCode.open_door, device.Alarms.Single().Code);
        }

        [Fact]
        public void RegulationModeOptionsMarkOnlyTheDevicesMode()
        {
            // ExternalSensor is the last of the three modes, so the check covers a selection that
            // is not the first option.
            var item = new SmallCapacityItem { Device = new SmallCapacity { RegulationMode = RegulationMode.ExternalSensor } };

            var options = item.AvailableRegulationModes;

            // All three modes are listed in this order, whatever mode the device has.
            Assert.Equal(new[] { RegulationMode.InnerTemp, RegulationMode.ExpulsionTemp, RegulationMode.ExternalSensor }, options.Select(o => o.Key).ToArray());
            // Only the device's own mode is marked selected.
            Assert.Equal(new[] { RegulationMode.ExternalSensor }, options.Where(o => o.IsSelected).Select(o => o.Key).ToArray());
        }
    }
}
