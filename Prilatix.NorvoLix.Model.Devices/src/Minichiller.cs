/*
 * Models a minichiller cooling device on top of CoolingDevice, as a set of typed Datapoint
 * readings plus plain settings. The constructor creates every datapoint and subscribes its
 * ValueChanged to FireValueChanged, so a change to any single reading is relayed through the
 * device's own notification path. The overridden Temperature reads the medium outlet datapoint.
 * EER and SEER are derived from efficiency histories kept in the inherited Values dictionary under
 * fixed keys. HasAlarm searches the inherited ActiveEvents list for a given event code.
 */
using System;
using System.Linq;

namespace Prilatix.NorvoLix.Model.Devices
{
    [Serializable]
    public class Minichiller : CoolingDevice
    {
        /// <summary>
        /// Each datapoint is built and wired in turn. A datapoint assigned later through its
        /// property setter is not subscribed by this constructor, so its changes reach
        /// FireValueChanged only if the caller subscribes it too.
        /// </summary>
        public Minichiller()
        {
            // Only some datapoints set Unit here; the rest keep whatever default Datapoint gives
            // them.
            this.CondensatorTemp = new Datapoint<double>()
            {
                Unit = Unit.Temperature,
                Definition = ValueDefinition.CondensatorTemp
            };
            this.CondensatorTemp.ValueChanged += FireValueChanged;

            this.CondensatorFanSpeed = new Datapoint<int>()
            {
                Definition = ValueDefinition.CondensatorFanSpeed
            };
            this.CondensatorFanSpeed.ValueChanged += FireValueChanged;

            this.ExpansionValvePosition = new Datapoint<double>()
            {
                Definition = ValueDefinition.ExpansionValvePosition
            };
            this.ExpansionValvePosition.ValueChanged += FireValueChanged;

            this.PumpStatus = new Datapoint<bool>()
            {
                Definition = ValueDefinition.PumpStatus
            };
            this.PumpStatus.ValueChanged += FireValueChanged;

            // The outlet temperature is tagged with the InnerTemp definition, so consumers keyed
            // by definition see it as InnerTemp. Temperature below returns this value.
            this.MediumOutletTemp = new Datapoint<double>()
            {
                Definition = ValueDefinition.InnerTemp
            };
            this.MediumOutletTemp.ValueChanged += FireValueChanged;

            this.WaterInletTemp = new Datapoint<double>()
            {
                Definition = ValueDefinition.WaterInletTemp
            };
            this.WaterInletTemp.ValueChanged += FireValueChanged;

            this.WaterflowActual = new Datapoint<double>()
            {
                Definition = ValueDefinition.WaterflowActual
            };
            this.WaterflowActual.ValueChanged += FireValueChanged;

            this.EvaporatorTemp = new Datapoint<double>()
            {
                Unit = Unit.Temperature,
                Definition = ValueDefinition.EvaporatorTemp
            };
            this.EvaporatorTemp.ValueChanged += FireValueChanged;

            this.GasTemp = new Datapoint<double>()
            {
                Unit = Unit.Temperature,
                Definition = ValueDefinition.GasTemp
            };
            this.GasTemp.ValueChanged += FireValueChanged;
            

            this.Superheat = new Datapoint<double>()
            {
                Unit = Unit.Temperature,
                Definition = ValueDefinition.Superheat
            };
            this.Superheat.ValueChanged += FireValueChanged;


            this.CompressorRpm = new Datapoint<double>()
            {
                Definition = ValueDefinition.CompressorRpm
            };
            this.CompressorRpm.ValueChanged += FireValueChanged;

            // CompressorSpeed is an unsigned datapoint, kept separate from the double-valued
            // CompressorRpm above.
            this.CompressorSpeed = new Datapoint<uint>()
            {
                Definition = ValueDefinition.CompressorSpeed
            };
            this.CompressorSpeed.ValueChanged += FireValueChanged;

            this.InputPower = new Datapoint<double>()
            {
                Definition = ValueDefinition.InputPower
            };
            this.InputPower.ValueChanged += FireValueChanged;

            this.CurrentCoolingPower = new Datapoint<double>()
            {
                Definition = ValueDefinition.CurrentCoolingPower
                
            };
            this.CurrentCoolingPower.ValueChanged += FireValueChanged;

            this.AmbientTemp = new Datapoint<double>()
            {
                Unit = Unit.Temperature,
                Definition = ValueDefinition.AmbientTemp
            };
            this.AmbientTemp.ValueChanged += FireValueChanged;

            this.ExternalTemp = new Datapoint<double>()
            {
                Unit = Unit.Temperature,
                Definition = ValueDefinition.ExternalTemp
            };
            this.ExternalTemp.ValueChanged += FireValueChanged;

            this.CompressorPower = new Datapoint<int>()
            {
                Definition = ValueDefinition.CompressorPower
            };
            this.CompressorPower.ValueChanged += FireValueChanged;

            this.FanCondensationRpm = new Datapoint<int>()
            {
                Definition = ValueDefinition.FanCondensationRpm
            };
            this.FanCondensationRpm.ValueChanged += FireValueChanged;

            this.InputVoltage = new Datapoint<int>()
            {
                Definition = ValueDefinition.InputVoltage
            };
            this.InputVoltage.ValueChanged += FireValueChanged;

            this.ExternalTemp2 = new Datapoint<double>()
            {
                Definition = ValueDefinition.ExternalTemp2
            };
            this.ExternalTemp2.ValueChanged += FireValueChanged;

            // The property is named TotalCoolingCapacity2, but the datapoint is registered under
            // the TotalCoolingCapacity definition.
            this.TotalCoolingCapacity2 = new Datapoint<double>()
            {
                Definition = ValueDefinition.TotalCoolingCapacity
            };
            this.TotalCoolingCapacity2.ValueChanged += FireValueChanged;

            // WaNumber starts as an empty string rather than null.
            this.WaNumber = string.Empty;
        }
		
        #region properties 

        //Temperatur im Kondensator
        public Datapoint<double> CondensatorTemp { get; set; }

        // Lüfterdrehzahl in rpm
        public Datapoint<int> CondensatorFanSpeed { get; set; }

        // Ventilposition in %
        public Datapoint<double> ExpansionValvePosition { get; set; }

        public Datapoint<bool> PumpStatus { get; set; }

        // Temperatur des Mediums am Austritt des Geraetes
        public Datapoint<double> MediumOutletTemp { get; set; }

        // Temperatur des Mediums am Eintritt des Geraetes
        public Datapoint<double> WaterInletTemp { get; set; }

        // Wasserdurchfluss in Liter / Minute
        public Datapoint<double> WaterflowActual { get; set; }

        // Temperatur Verdampfer
        public Datapoint<double> EvaporatorTemp { get; set; }

        // Temperatur des Kaeltemittels nach Verdampfer
        public Datapoint<double> GasTemp { get; set; }

        // Überhitzung
        public Datapoint<double> Superheat { get; set; }

        // U/min vom Kompressor
        public Datapoint<double> CompressorRpm { get; set; }

        // Eingangsleistung
        public Datapoint<double> InputPower { get; set; }

        // berechnete Kuehlleistung
        public Datapoint<double> CurrentCoolingPower { get; set; }

        // Umgebungstemperatur
        public Datapoint<double> AmbientTemp { get; set; }

        // Temperatur aeusserer Wasserkreislauf
        public Datapoint<double> ExternalTemp { get; set; }

        public Datapoint<int> CompressorPower { get; set; }

        public Datapoint<int> FanCondensationRpm { get; set; }

        public Datapoint<int> InputVoltage { get; set; }

        public Datapoint<double> ExternalTemp2 { get; set; }

        public Datapoint<uint> CompressorSpeed { get; set; }

        public Datapoint<double> TotalCoolingCapacity2 { get; set; }

        public bool PressureSwitchAlarm { get; set; }

        #endregion

        /// <summary>
        /// A zero code matches only when evc equals it exactly. A positive code matches when its
        /// integer value equals evc's, because the +40 added on both sides cancels; for example, 7
        /// and 7 give 47 == 47. A negative code never matches. The method returns false when
        /// ActiveEvents is null.
        /// </summary>
        public bool HasAlarm(EventCode evc)
        {
            return (ActiveEvents != null) && ActiveEvents
                .Any(e => ((int)e.Code==0 && e.Code == evc) ||
                          ((int)e.Code> 0 && (int)e.Code+40 == (int)evc+40));
        }

        /// <summary>
        /// This holds the device-specific language setting. DisplayLanguage below is a cast view of
        /// this same value, so setting either one changes both.
        /// </summary>
        public BlueEplus_DisplayLanguage SpecificDisplayLanguage { get; set; }

        /// <summary>
        /// The value is converted through the enums' integer values in both directions. A
        /// DisplayLanguage with no named BlueEplus_DisplayLanguage counterpart is stored as an
        /// unnamed value rather than rejected.
        /// </summary>
        public override DisplayLanguage DisplayLanguage
        {
            get { return (DisplayLanguage)SpecificDisplayLanguage; }
            set { SpecificDisplayLanguage = (BlueEplus_DisplayLanguage)value; }
        }

        /// <summary>
        /// Reports the medium outlet reading as the device temperature.
        /// </summary>
        public override double Temperature
        {
            get { return MediumOutletTemp.Value; }
        }

        /// <summary>
        /// Sorts the current-hour efficiency history by key and returns the value of the entry with
        /// the greatest key. It returns 0 when Values is null, the key is absent, or the history is
        /// empty.
        /// </summary>
        public override double EER
        {
            get
            {
                if (Values == null || !Values.ContainsKey("Prilatix.logs.efficiency.currentHour.avg") ||
                !Values["Prilatix.logs.efficiency.currentHour.avg"].HistoricalValues.Any())
                {
                    return 0;
                }
                return Values["Prilatix.logs.efficiency.currentHour.avg"].HistoricalValues.OrderBy(kvp => kvp.Key).Last().Value.Value;
            }
        }

        /// <summary>
        /// Averages the whole last-24h efficiency history; for example, values 2, 3 and 4 give 9 /
        /// 3 = 3. It returns 0 under the same null, missing or empty conditions as EER, which also
        /// keeps the division from running with a count of zero.
        /// </summary>
        public override double SEER
        {
            get
            {
                if (Values == null || !Values.ContainsKey("Prilatix.logs.efficiency.last24h.avg") ||
                !Values["Prilatix.logs.efficiency.last24h.avg"].HistoricalValues.Any())
                {
                    return 0;
                }
                return Values["Prilatix.logs.efficiency.last24h.avg"].HistoricalValues.Sum(v => v.Value.Value) / Values["Prilatix.logs.efficiency.last24h.avg"].HistoricalValues.Count;
            }
        }
               
        public int DiffToExternalTemp { get; set; }

        public bool SubnormalActive { get; set; }

        public int WaterflowAlarmThreshold { get; set; }

        public bool FlowSensorForceManual { get; set; }

        public int FlowSensorNumberRestarts { get; set; }

        public RemoteControlModeOption RemoteControlMode { get; set; }
    }
}
