/*
 * Stores many separate series of HistoryPoint values, each keyed by DateTime, and has no behaviour
 * of its own. The property names form Min, Max and Avg triples for eleven measures. The full set
 * appears once with a 24H suffix and once with a LastH suffix, which makes sixty-six series in
 * all. Nothing links the series: the class does not fill, check or align them, so any agreement
 * within a triple or between the two sets depends on whoever assigns them. No property has an
 * initializer, so every series is null until it is set.
 */
namespace Prilatix.SOLLELIN.SC
{
    /// <summary>
    /// The class is internal, so only its own assembly can use it. It declares no constructor, so
    /// instances come only from the implicit parameterless one. Each series must then be assigned
    /// through its public setter.
    /// </summary>
    internal class HistoryPageSC
    {
        /// <summary>
        /// Each setter replaces the whole dictionary, or can set it to null. Callers should check
        /// for null before enumerating, because an unassigned series is null rather than empty.
        /// Points stamped with the same DateTime share one key. Under default DateTime equality,
        /// which compares ticks and ignores Kind, a local stamp and a UTC stamp with the same tick
        /// count count as the same key.
        /// </summary>
        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> Efficiency24HMin { get; set; }

        /// <summary>
        /// Min, Max and Avg are three independent dictionaries. Nothing here enforces Min at or
        /// below Avg at or below Max for a given key, or even that the three hold the same set of
        /// timestamps.
        /// </summary>
        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> Efficiency24HMax { get; set; }

        /// <summary>
        /// Avg is stored as its own series and is not computed from Min and Max. Changing Min or
        /// Max later leaves it as it was.
        /// </summary>
        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> Efficiency24HAvg { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempInside24HMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempInside24HMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempInside24HAvg { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempAmbient24HMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempAmbient24HMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempAmbient24HAvg { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempEvaporation24HMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempEvaporation24HMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempEvaporation24HAvg { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempCondensation24HMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempCondensation24HMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempCondensation24HAvg { get; set; }

        /// <summary>
        /// This prefix is spelled TemperatureExternal while the other temperature series use Temp.
        /// Any code or format that matches members by name has to use the exact spelling, and
        /// renaming a property changes that name.
        /// </summary>
        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TemperatureExternal24HMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TemperatureExternal24HMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TemperatureExternal24HAvg { get; set; }

        /// <summary>
        /// The SuperHeat, MotorCurrent, InputVoltage, Utilization and RPMCompressor triples from
        /// here on follow the same pattern as the temperature triples above. They share the
        /// HistoryPoint value type, so the type system does not stop a series from being assigned
        /// to the wrong property.
        /// </summary>
        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> SuperHeat24HMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> SuperHeat24HMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> SuperHeat24HAvg { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> MotorCurrent24HMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> MotorCurrent24HMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> MotorCurrent24HAvg { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> InputVoltage24HMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> InputVoltage24HMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> InputVoltage24HAvg { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> Utilization24HMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> Utilization24HMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> Utilization24HAvg { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> RPMCompressor24HMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> RPMCompressor24HMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> RPMCompressor24HAvg { get; set; }

        /// <summary>
        /// The LastH set lists the same eleven measures in the same order as the 24H set, which
        /// lets the two halves be read side by side. The class does not derive one set from the
        /// other, and the time ranges of their keys are whatever the assigner stores.
        /// </summary>
        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> EfficiencyLastHMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> EfficiencyLastHMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> EfficiencyLastHAvg { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempInsideLastHMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempInsideLastHMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempInsideLastHAvg { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempAmbientLastHMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempAmbientLastHMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempAmbientLastHAvg { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempEvaporationLastHMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempEvaporationLastHMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempEvaporationLastHAvg { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempCondensationLastHMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempCondensationLastHMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TempCondensationLastHAvg { get; set; }

        /// <summary>
        /// As in the 24H set, the external temperature triple keeps the longer TemperatureExternal
        /// prefix. Code that builds property names from a measure and a suffix has to handle this
        /// spelling separately.
        /// </summary>
        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TemperatureExternalLastHMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TemperatureExternalLastHMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> TemperatureExternalLastHAvg { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> SuperHeatLastHMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> SuperHeatLastHMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> SuperHeatLastHAvg { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> MotorCurrentLastHMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> MotorCurrentLastHMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> MotorCurrentLastHAvg { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> InputVoltageLastHMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> InputVoltageLastHMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> InputVoltageLastHAvg { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> UtilizationLastHMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> UtilizationLastHMax { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> UtilizationLastHAvg { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> RPMCompressorLastHMin { get; set; }

        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> RPMCompressorLastHMax { get; set; }

        /// <summary>
        /// Adding a measure means adding three properties to each set, six in all, because no
        /// collection, enum or index groups the triples. Removing or renaming one property breaks
        /// only that series and leaves the rest of its triple in place.
        /// </summary>
        public Prilatix.Base.ExtendedContainer.SerializableDictionary<System.DateTime, Prilatix.NorvoLix.Model.Devices.HistoryPoint> RPMCompressorLastHAvg { get; set; }
    }
}
