/*
 * Models one cooling device that exposes eleven live readings as datapoints and derives summary
 * figures from logged series, plus the string keys that name those series. The constructor creates
 * every datapoint and wires its ValueChanged event to FireValueChanged, so a change to any single
 * reading surfaces as a change of the device. Temperature reads the inner temperature datapoint,
 * while EER and SEER look up the inherited Values dictionary with PrilatixLogs efficiency keys and
 * reduce the stored history. PrilatixLogs builds each key as quantity, time window (last24h or
 * currentHour) and statistic (avg, min_val, max_val), and SC_VarTranslation pairs each SC_Vars
 * member with its 24-hour and current-hour key in that order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Prilatix.NorvoLix.Model.Devices
{
    /// <summary>
    /// Serializable covers this class's own properties; the datapoints it holds, and the handlers
    /// wired to their ValueChanged events, travel with it only as far as their own types and the
    /// serializer in use allow.
    /// </summary>
    [System.Serializable]
    public class BlueEPlus : CoolingDevice
    {
        /// <summary>
        /// Every datapoint is created and subscribed here, and only here, so an object assigned
        /// later through one of the public setters gets no FireValueChanged handler from this class
        /// unless the caller adds it.
        /// </summary>
        public BlueEPlus()
        {
            // The seven temperature datapoints carry Unit.Temperature and a ValueDefinition that
            // identifies which sensor they represent; the definition is set once and not changed
            // by this class.
            InnerTemp = new Datapoint<double>() { Unit = Unit.Temperature, Definition = ValueDefinition.InnerTemp };
            InnerTemp.ValueChanged += FireValueChanged;

            ExternalTemp = new Datapoint<double>() { Unit = Unit.Temperature, Definition = ValueDefinition.ExternalTemp };
            ExternalTemp.ValueChanged += FireValueChanged;

            AmbientTemp = new Datapoint<double>() { Unit = Unit.Temperature, Definition = ValueDefinition.AmbientTemp };
            AmbientTemp.ValueChanged += FireValueChanged;

            EvaporatorTemp = new Datapoint<double>() { Unit = Unit.Temperature, Definition = ValueDefinition.EvaporatorTemp };
            EvaporatorTemp.ValueChanged += FireValueChanged;

            CondensatorTemp = new Datapoint<double>() { Unit = Unit.Temperature, Definition = ValueDefinition.CondensatorTemp };
            CondensatorTemp.ValueChanged += FireValueChanged;

            ExpulsionTemp = new Datapoint<double>() { Unit = Unit.Temperature, Definition = ValueDefinition.ExpulsionTemp };
            ExpulsionTemp.ValueChanged += FireValueChanged;

            GasTemp = new Datapoint<double>() { Unit = Unit.Temperature, Definition = ValueDefinition.GasTemp };
            GasTemp.ValueChanged += FireValueChanged;

            // No Unit is given for the valve position or for the three speed datapoints below, so
            // each keeps whatever default Datapoint assigns.
            ExpansionValvePosition = new Datapoint<double>() { Definition = ValueDefinition.ExpansionValvePosition };
            ExpansionValvePosition.ValueChanged += FireValueChanged;

            // Compressor and fan speeds use Datapoint<int>, unlike the double-typed temperatures
            // and valve position, so values written to them are whole numbers.
            CompressorSpeed = new Datapoint<int>() { Definition = ValueDefinition.CompressorSpeed };
            CompressorSpeed.ValueChanged += FireValueChanged;

            EvaporatorFanSpeed = new Datapoint<int>() { Definition = ValueDefinition.EvaporatorFanSpeed };
            EvaporatorFanSpeed.ValueChanged += FireValueChanged;

            CondensatorFanSpeed = new Datapoint<int>() { Definition = ValueDefinition.CondensatorFanSpeed };
            CondensatorFanSpeed.ValueChanged += FireValueChanged;

            // WaNumber starts as an empty string rather than null, so code reading it right after
            // construction gets a usable string.
            WaNumber = string.Empty;
        }

        /// <summary>
        /// These properties have public setters; replacing one swaps the object that Temperature
        /// and any subscriber read, and Temperature throws a NullReferenceException if InnerTemp is
        /// set to null.
        /// </summary>
        public Datapoint<double> InnerTemp { get; set; }
        public Datapoint<double> ExternalTemp { get; set; }
        public Datapoint<double> AmbientTemp { get; set; }
        public Datapoint<double> EvaporatorTemp { get; set; }
        public Datapoint<double> ExpulsionTemp { get; set; }
        public Datapoint<double> CondensatorTemp { get; set; }
        public Datapoint<double> GasTemp { get; set; }
        public Datapoint<int> CompressorSpeed { get; set; }
        public Datapoint<int> EvaporatorFanSpeed { get; set; }
        public Datapoint<int> CondensatorFanSpeed { get; set; }
        public Datapoint<double> ExpansionValvePosition { get; set; }
        /// <summary>
        /// A plain bool rather than a Datapoint, so changing it raises no ValueChanged and does not
        /// go through FireValueChanged.
        /// </summary>
        public bool PressureSwitchAlarm { get; set; }
        /// <summary>
        /// Returns false when ActiveEvents is null or holds no event whose Code equals evc; Any
        /// stops at the first match, so duplicate events with the same code give the same true
        /// result as one.
        /// </summary>
        public bool HasAlarm(EventCode evc)
        {
            return ActiveEvents != null && ActiveEvents.Any(e => e.Code == evc);
        }

        /// <summary>
        /// Backing store for DisplayLanguage, typed with this device's own language enum so callers
        /// that know the device can use its specific members.
        /// </summary>
        public BlueEplus_DisplayLanguage SpecificDisplayLanguage
        {
            get;
            set;
        }

        /// <summary>
        /// Both accessors convert by plain enum cast, which keeps the underlying number and does no
        /// validation; a value with no named member in the target enum passes through unchanged
        /// instead of throwing, so the two enums must keep matching numbers for matching languages.
        /// </summary>
        public override DisplayLanguage DisplayLanguage
        {
            get
            {
                return (DisplayLanguage)SpecificDisplayLanguage;
            }
            set
            {
                SpecificDisplayLanguage = (BlueEplus_DisplayLanguage)value;
            }
        }


        /// <summary>
        /// Reports the current InnerTemp reading as the device temperature; the other six
        /// temperature datapoints play no part in this value.
        /// </summary>
        public override double Temperature
        {
            get { return InnerTemp.Value; }
        }

        /// <summary>
        /// Gives the most recent current-hour efficiency average: the history is sorted by key
        /// ascending and the entry with the largest key is taken. For example, entries keyed 10 →
        /// 3.1 and 11 → 3.4 yield 3.4.
        /// </summary>
        public override double EER
        {
            get
            {
                // A null Values, a missing key or an empty history all yield 0.0, which a caller
                // cannot tell apart from a logged reading of exactly zero.
                if (Values == null || !Values.ContainsKey(PrilatixLogs.EfficiencyLastHAvg) || !Values[PrilatixLogs.EfficiencyLastHAvg].HistoricalValues.Any())
                    return 0.0D;

                return Values[PrilatixLogs.EfficiencyLastHAvg].HistoricalValues.OrderBy(kvp => kvp.Key).Last().Value.Value;
            }
        }

        /// <summary>
        /// Averages every stored value of the 24-hour efficiency average series with equal weight,
        /// whatever the spacing of their keys.
        /// </summary>
        public override double SEER
        {
            get
            {
                // Guards the division below: an empty history returns 0.0 instead of dividing the
                // sum by a count of zero.
                if (Values == null || !Values.ContainsKey(PrilatixLogs.Efficiency24HAvg) || !Values[PrilatixLogs.Efficiency24HAvg].HistoricalValues.Any())
                    return 0.0D;

                // Sum over Count gives the arithmetic mean; for logged values 3.0, 3.5 and 4.0
                // this is 10.5 / 3 = 3.5.
                return Values[PrilatixLogs.Efficiency24HAvg].HistoricalValues.Sum(v => v.Value.Value) / Values[PrilatixLogs.Efficiency24HAvg].HistoricalValues.Count();
            }
        }

    }


    /// <summary>
    /// Holds the names under which aggregated log series are stored in a device's Values
    /// dictionary, such as EfficiencyLastHAvg for EER and Efficiency24HAvg for SEER. Because these
    /// are const fields, their text is copied into every assembly that uses them, so changing a key
    /// needs those assemblies rebuilt as well.
    /// </summary>
    public class PrilatixLogs
    {
        /// <summary>
        /// The 24-hour block: each quantity has an avg key and min_val and max_val keys, all with
        /// last24h as the window segment.
        /// </summary>
        public const string TemperatureExternal24HAvg = "Prilatix.logs.temperatureExternal.last24h.avg";
        public const string TemperatureExternal24HMin = "Prilatix.logs.temperatureExternal.last24h.min_val";
        public const string TemperatureExternal24HMax = "Prilatix.logs.temperatureExternal.last24h.max_val";

        public const string TempInside24HAvg = "Prilatix.logs.temperatureInside.last24h.avg";
        public const string TempInside24HMin = "Prilatix.logs.temperatureInside.last24h.min_val";
        public const string TempInside24HMax = "Prilatix.logs.temperatureInside.last24h.max_val";

        public const string TempAmbient24HAvg = "Prilatix.logs.temperatureAmbient.last24h.avg";
        public const string TempAmbient24HMin = "Prilatix.logs.temperatureAmbient.last24h.min_val";
        public const string TempAmbient24HMax = "Prilatix.logs.temperatureAmbient.last24h.max_val";

        public const string TempEvaporation24HAvg = "Prilatix.logs.temperatureEvaporation.last24h.avg";
        public const string TempEvaporation24HMin = "Prilatix.logs.temperatureEvaporation.last24h.min_val";
        public const string TempEvaporation24HMax = "Prilatix.logs.temperatureEvaporation.last24h.max_val";

        public const string TempCondensation24HAvg = "Prilatix.logs.temperatureCondensation.last24h.avg";
        public const string TempCondensation24HMin = "Prilatix.logs.temperatureCondensation.last24h.min_val";
        public const string TempCondensation24HMax = "Prilatix.logs.temperatureCondensation.last24h.max_val";

        public const string TempWaterInlet24HAvg = "Prilatix.logs.temperatureWaterInlet.last24h.avg";
        public const string TempWaterInlet24HMin = "Prilatix.logs.temperatureWaterInlet.last24h.min_val";
        public const string TempWaterInlet24HMax = "Prilatix.logs.temperatureWaterInlet.last24h.max_val";

        public const string SuperHeat24HAvg = "Prilatix.logs.superheat.last24h.avg";
        public const string SuperHeat24HMin = "Prilatix.logs.superheat.last24h.min_val";
        public const string SuperHeat24HMax = "Prilatix.logs.superheat.last24h.max_val";

        public const string InputVoltage24HAvg = "Prilatix.logs.inputVoltage.last24h.avg";
        public const string InputVoltage24HMin = "Prilatix.logs.inputVoltage.last24h.min_val";
        public const string InputVoltage24HMax = "Prilatix.logs.inputVoltage.last24h.max_val";
        public const string MotorCurrent24HAvg = "Prilatix.logs.motorCurrent.last24h.avg";
        public const string MotorCurrent24HMin = "Prilatix.logs.motorCurrent.last24h.min_val";
        public const string MotorCurrent24HMax = "Prilatix.logs.motorCurrent.last24h.max_val";

        public const string Utilization24HAvg = "Prilatix.logs.utilization.last24h.avg";
        public const string Utilization24HMin = "Prilatix.logs.utilization.last24h.min_val";
        public const string Utilization24HMax = "Prilatix.logs.utilization.last24h.max_val";

        /// <summary>
        /// Efficiency24HAvg is the series SEER averages; the min and max siblings are used here
        /// only through SC_VarTranslation.
        /// </summary>
        public const string Efficiency24HAvg = "Prilatix.logs.efficiency.last24h.avg";
        public const string Efficiency24HMin = "Prilatix.logs.efficiency.last24h.min_val";
        public const string Efficiency24HMax = "Prilatix.logs.efficiency.last24h.max_val";


        /* currentHour ************************************************************************/

        public const string TemperatureExternalLastHAvg = "Prilatix.logs.temperatureExternal.currentHour.avg";
        /// <summary>
        /// Constants named LastH hold keys whose window segment is currentHour, so lookups with
        /// them address current-hour series whatever the constant names suggest.
        /// </summary>
        public const string TemperatureExternalLastHMin = "Prilatix.logs.temperatureExternal.currentHour.min_val";
        public const string TemperatureExternalLastHMax = "Prilatix.logs.temperatureExternal.currentHour.max_val";

        public const string TempInsideLastHAvg = "Prilatix.logs.temperatureInside.currentHour.avg";
        public const string TempInsideLastHMin = "Prilatix.logs.temperatureInside.currentHour.min_val";
        public const string TempInsideLastHMax = "Prilatix.logs.temperatureInside.currentHour.max_val";

        public const string TempAmbientLastHAvg = "Prilatix.logs.temperatureAmbient.currentHour.avg";
        public const string TempAmbientLastHMin = "Prilatix.logs.temperatureAmbient.currentHour.min_val";
        public const string TempAmbientLastHMax = "Prilatix.logs.temperatureAmbient.currentHour.max_val";

        public const string TempEvaporationLastHAvg = "Prilatix.logs.temperatureEvaporation.currentHour.avg";
        public const string TempEvaporationLastHMin = "Prilatix.logs.temperatureEvaporation.currentHour.min_val";
        public const string TempEvaporationLastHMax = "Prilatix.logs.temperatureEvaporation.currentHour.max_val";

        public const string TempCondensationLastHAvg = "Prilatix.logs.temperatureCondensation.currentHour.avg";
        public const string TempCondensationLastHMin = "Prilatix.logs.temperatureCondensation.currentHour.min_val";
        public const string TempCondensationLastHMax = "Prilatix.logs.temperatureCondensation.currentHour.max_val";

        public const string TempWaterInletLastHAvg = "Prilatix.logs.temperatureWaterInlet.currentHour.avg";
        public const string TempWaterInletLastHMin = "Prilatix.logs.temperatureWaterInlet.currentHour.min_val";
        public const string TempWaterInletLastHMax = "Prilatix.logs.temperatureWaterInlet.currentHour.max_val";

        public const string SuperHeatLastHAvg = "Prilatix.logs.superheat.currentHour.avg";
        public const string SuperHeatLastHMin = "Prilatix.logs.superheat.currentHour.min_val";
        public const string SuperHeatLastHMax = "Prilatix.logs.superheat.currentHour.max_val";

        public const string InputVoltageLastHAvg = "Prilatix.logs.inputVoltage.currentHour.avg";
        public const string InputVoltageLastHMin = "Prilatix.logs.inputVoltage.currentHour.min_val";
        public const string InputVoltageLastHMax = "Prilatix.logs.inputVoltage.currentHour.max_val";
        public const string MotorCurrentLastHAvg = "Prilatix.logs.motorCurrent.currentHour.avg";
        public const string MotorCurrentLastHMin = "Prilatix.logs.motorCurrent.currentHour.min_val";
        public const string MotorCurrentLastHMax = "Prilatix.logs.motorCurrent.currentHour.max_val";

        public const string UtilizationLastHAvg = "Prilatix.logs.utilization.currentHour.avg";
        public const string UtilizationLastHMin = "Prilatix.logs.utilization.currentHour.min_val";
        public const string UtilizationLastHMax = "Prilatix.logs.utilization.currentHour.max_val";

        /// <summary>
        /// EfficiencyLastHAvg is the series EER reads; the entry with the largest key supplies its
        /// value.
        /// </summary>
        public const string EfficiencyLastHAvg = "Prilatix.logs.efficiency.currentHour.avg";
        public const string EfficiencyLastHMin = "Prilatix.logs.efficiency.currentHour.min_val";
        public const string EfficiencyLastHMax = "Prilatix.logs.efficiency.currentHour.max_val";

        /// <summary>
        /// From here on come further 24-hour keys for waterflow, fan and compressor speed, EEV,
        /// water-in and suction temperature, setpoint, pump status and cooling power; none of these
        /// has an SC_Vars member or an SC_VarTranslation entry.
        /// </summary>
        public const string Waterflow24HAvg = "Prilatix.logs.waterflow.last24h.avg";
        public const string Waterflow24HMin = "Prilatix.logs.waterflow.last24h.min_val";
        public const string Waterflow24HMax = "Prilatix.logs.waterflow.last24h.max_val";

        public const string RPMCondensationFan24HAvg = "Prilatix.logs.RPMCondensationFan.last24h.avg";
        public const string RPMCondensationFan24HMin = "Prilatix.logs.RPMCondensationFan.last24h.min_val";
        public const string RPMCondensationFan24HMax = "Prilatix.logs.RPMCondensationFan.last24h.max_val";

        public const string EEV24HAvg = "Prilatix.logs.EEV.last24h.avg";
        public const string EEV24HMin = "Prilatix.logs.EEV.last24h.min_val";
        public const string EEV24HMax = "Prilatix.logs.EEV.last24h.max_val";

        /// <summary>
        /// TemperatureWaterIn keys use the segment temperatureWaterIn, which differs from the
        /// temperatureWaterInlet segment of TempWaterInlet keys, so the two name separate series.
        /// </summary>
        public const string TemperatureWaterIn24HAvg = "Prilatix.logs.temperatureWaterIn.last24h.avg";
        public const string TemperatureWaterIn24HMin = "Prilatix.logs.temperatureWaterIn.last24h.min_val";
        public const string TemperatureWaterIn24HMax = "Prilatix.logs.temperatureWaterIn.last24h.max_val";

        public const string TemperatureSuction24HAvg = "Prilatix.logs.temperatureSuction.last24h.avg";
        public const string TemperatureSuction24HMin = "Prilatix.logs.temperatureSuction.last24h.min_val";
        public const string TemperatureSuction24HMax = "Prilatix.logs.temperatureSuction.last24h.max_val";

        public const string RPMCompressor24HAvg = "Prilatix.logs.RPMCompressor.last24h.avg";
        public const string RPMCompressor24HMin = "Prilatix.logs.RPMCompressor.last24h.min_val";
        public const string RPMCompressor24HMax = "Prilatix.logs.RPMCompressor.last24h.max_val";

        public const string TemperatureSetpoint24HAvg = "Prilatix.logs.temperatureSetpoint.last24h.avg";
        public const string TemperatureSetpoint24HMin = "Prilatix.logs.temperatureSetpoint.last24h.min_val";
        public const string TemperatureSetpoint24HMax = "Prilatix.logs.temperatureSetpoint.last24h.max_val";

        public const string PumpStatus24HAvg = "Prilatix.logs.pumpStatus.last24h.avg";
        public const string PumpStatus24HMin = "Prilatix.logs.pumpStatus.last24h.min_val";
        public const string PumpStatus24HMax = "Prilatix.logs.pumpStatus.last24h.max_val";

        public const string CurrentCoolingPower24HAvg = "Prilatix.logs.currentCoolingPower.last24h.avg";
        public const string CurrentCoolingPower24HMin = "Prilatix.logs.currentCoolingPower.last24h.min_val";
        public const string CurrentCoolingPower24HMax = "Prilatix.logs.currentCoolingPower.last24h.max_val";


        /// <summary>
        /// Current-hour counterparts of the 24-hour keys just above, built the same way with
        /// currentHour as the window segment.
        /// </summary>
        public const string WaterflowLastHAvg = "Prilatix.logs.waterflow.currentHour.avg";
        public const string WaterflowLastHMin = "Prilatix.logs.waterflow.currentHour.min_val";
        public const string WaterflowLastHMax = "Prilatix.logs.waterflow.currentHour.max_val";

        public const string RPMCondensationFanLastHAvg = "Prilatix.logs.RPMCondensationFan.currentHour.avg";
        public const string RPMCondensationFanLastHMin = "Prilatix.logs.RPMCondensationFan.currentHour.min_val";
        public const string RPMCondensationFanLastHMax = "Prilatix.logs.RPMCondensationFan.currentHour.max_val";

        public const string EEVLastHAvg = "Prilatix.logs.EEV.currentHour.avg";
        public const string EEVLastHMin = "Prilatix.logs.EEV.currentHour.min_val";
        public const string EEVLastHMax = "Prilatix.logs.EEV.currentHour.max_val";

        public const string TemperatureWaterInLastHAvg = "Prilatix.logs.temperatureWaterIn.currentHour.avg";
        public const string TemperatureWaterInLastHMin = "Prilatix.logs.temperatureWaterIn.currentHour.min_val";
        public const string TemperatureWaterInLastHMax = "Prilatix.logs.temperatureWaterIn.currentHour.max_val";

        public const string TemperatureSuctionLastHAvg = "Prilatix.logs.temperatureSuction.currentHour.avg";
        public const string TemperatureSuctionLastHMin = "Prilatix.logs.temperatureSuction.currentHour.min_val";
        public const string TemperatureSuctionLastHMax = "Prilatix.logs.temperatureSuction.currentHour.max_val";

        public const string RPMCompressorLastHAvg = "Prilatix.logs.RPMCompressor.currentHour.avg";
        public const string RPMCompressorLastHMin = "Prilatix.logs.RPMCompressor.currentHour.min_val";
        public const string RPMCompressorLastHMax = "Prilatix.logs.RPMCompressor.currentHour.max_val";

        public const string TemperatureSetpointLastHAvg = "Prilatix.logs.temperatureSetpoint.currentHour.avg";
        public const string TemperatureSetpointLastHMin = "Prilatix.logs.temperatureSetpoint.currentHour.min_val";
        public const string TemperatureSetpointLastHMax = "Prilatix.logs.temperatureSetpoint.currentHour.max_val";

        public const string PumpStatusLastHAvg = "Prilatix.logs.pumpStatus.currentHour.avg";
        public const string PumpStatusLastHMin = "Prilatix.logs.pumpStatus.currentHour.min_val";
        public const string PumpStatusLastHMax = "Prilatix.logs.pumpStatus.currentHour.max_val";

        public const string CurrentCoolingPowerLastHAvg = "Prilatix.logs.currentCoolingPower.currentHour.avg";
        public const string CurrentCoolingPowerLastHMin = "Prilatix.logs.currentCoolingPower.currentHour.min_val";
        public const string CurrentCoolingPowerLastHMax = "Prilatix.logs.currentCoolingPower.currentHour.max_val";



        /// <summary>
        /// Thirty-three members: eleven quantities, each listed as Min, Max, Avg in that order.
        /// Unassigned members number from zero in declaration order, so EfficiencyMin is 0 and
        /// RPMCompressorAvg is 32; inserting a member shifts every later number, which matters
        /// wherever these values are stored as integers.
        /// </summary>
        public enum SC_Vars
        {
            EfficiencyMin,
            EfficiencyMax,
            EfficiencyAvg,
            TempInsideMin,
            TempInsideMax,
            TempInsideAvg,
            TempAmbientMin,
            TempAmbientMax,
            TempAmbientAvg,
            TempEvaporationMin,
            TempEvaporationMax,
            TempEvaporationAvg,
            TempCondensationMin,
            TempCondensationMax,
            TempCondensationAvg,
            TemperatureExternalMin,
            TemperatureExternalMax,
            TemperatureExternalAvg,
            SuperHeatMin,
            SuperHeatMax,
            SuperHeatAvg,
            MotorCurrentMin,
            MotorCurrentMax,
            MotorCurrentAvg,
            InputVoltageMin,
            InputVoltageMax,
            InputVoltageAvg,
            UtilizationMin,
            UtilizationMax,
            UtilizationAvg,
            RPMCompressorMin,
            RPMCompressorMax,
            RPMCompressorAvg
        }

        /// <summary>
        /// Has exactly one entry per SC_Vars member, each a two-element array with the 24-hour key
        /// at index 0 and the current-hour key at index 1. For example,
        /// SC_VarTranslation[SC_Vars.SuperHeatAvg][1] is SuperHeatLastHAvg. The field is public,
        /// static and not readonly, so code elsewhere can replace the dictionary or change its
        /// arrays, and any new SC_Vars member needs an entry here or an indexer lookup for it
        /// throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<SC_Vars, string[]> SC_VarTranslation = new Dictionary<SC_Vars, string[]>
            {
                { SC_Vars.EfficiencyMin, new string[]{ Efficiency24HMin, EfficiencyLastHMin} },
                { SC_Vars.EfficiencyMax, new string[]{ Efficiency24HMax, EfficiencyLastHMax} },
                { SC_Vars.EfficiencyAvg, new string[]{ Efficiency24HAvg, EfficiencyLastHAvg} },

                
                { SC_Vars.TempInsideMin, new string[]{ TempInside24HMin, TempInsideLastHMin} },
                { SC_Vars.TempInsideMax, new string[]{ TempInside24HMax, TempInsideLastHMax} },
                { SC_Vars.TempInsideAvg, new string[]{ TempInside24HAvg, TempInsideLastHAvg} },

                
                { SC_Vars.TempAmbientMin, new string[]{ TempAmbient24HMin, TempAmbientLastHMin} },
                { SC_Vars.TempAmbientMax, new string[]{ TempAmbient24HMax, TempAmbientLastHMax} },
                { SC_Vars.TempAmbientAvg, new string[]{ TempAmbient24HAvg, TempAmbientLastHAvg} },

                
                { SC_Vars.TempEvaporationMin, new string[]{ TempEvaporation24HMin, TempEvaporationLastHMin} },
                { SC_Vars.TempEvaporationMax, new string[]{ TempEvaporation24HMax, TempEvaporationLastHMax} },
                { SC_Vars.TempEvaporationAvg, new string[]{ TempEvaporation24HAvg, TempEvaporationLastHAvg} },

                
                { SC_Vars.TempCondensationMin, new string[]{ TempCondensation24HMin, TempCondensationLastHMin} },
                { SC_Vars.TempCondensationMax, new string[]{ TempCondensation24HMax, TempCondensationLastHMax} },
                { SC_Vars.TempCondensationAvg, new string[]{ TempCondensation24HAvg, TempCondensationLastHAvg} },

                
                { SC_Vars.TemperatureExternalMin, new string[]{ TemperatureExternal24HMin, TemperatureExternalLastHMin} },
                { SC_Vars.TemperatureExternalMax, new string[]{ TemperatureExternal24HMax, TemperatureExternalLastHMax} },
                { SC_Vars.TemperatureExternalAvg, new string[]{ TemperatureExternal24HAvg, TemperatureExternalLastHAvg} },

                
                { SC_Vars.SuperHeatMin, new string[]{ SuperHeat24HMin, SuperHeatLastHMin} },
                { SC_Vars.SuperHeatMax, new string[]{ SuperHeat24HMax, SuperHeatLastHMax} },
                { SC_Vars.SuperHeatAvg, new string[]{ SuperHeat24HAvg, SuperHeatLastHAvg} },

                
                { SC_Vars.MotorCurrentMin, new string[]{ MotorCurrent24HMin, MotorCurrentLastHMin} },
                { SC_Vars.MotorCurrentMax, new string[]{ MotorCurrent24HMax, MotorCurrentLastHMax} },
                { SC_Vars.MotorCurrentAvg, new string[]{ MotorCurrent24HAvg, MotorCurrentLastHAvg} },

                
                { SC_Vars.InputVoltageMin, new string[]{ InputVoltage24HMin, InputVoltageLastHMin} },
                { SC_Vars.InputVoltageMax, new string[]{ InputVoltage24HMax, InputVoltageLastHMax} },
                { SC_Vars.InputVoltageAvg, new string[]{ InputVoltage24HAvg, InputVoltageLastHAvg} },

                
                { SC_Vars.UtilizationMin, new string[]{ Utilization24HMin, UtilizationLastHMin} },
                { SC_Vars.UtilizationMax, new string[]{ Utilization24HMax, UtilizationLastHMax} },
                { SC_Vars.UtilizationAvg, new string[]{ Utilization24HAvg, UtilizationLastHAvg} },

                
                { SC_Vars.RPMCompressorMin, new string[]{ RPMCompressor24HMin, RPMCompressorLastHMin} },
                { SC_Vars.RPMCompressorMax, new string[]{ RPMCompressor24HMax, RPMCompressorLastHMax} },
                { SC_Vars.RPMCompressorAvg, new string[]{ RPMCompressor24HAvg, RPMCompressorLastHAvg} },

            };
    }
}
