/*
 * Models a small-capacity cooling device on top of CoolingDevice. It holds measured readings as
 * Datapoint objects, display and LED settings, and the device's MQTT and network configuration
 * with its network status. The constructor creates each datapoint, subscribes it to
 * FireValueChanged so every reading change is relayed by the device, and creates an empty
 * NetworkStates object. Temperature comes from the inner temperature datapoint, EER and SEER are
 * computed from efficiency histories in the inherited Values dictionary, and HasAlarm searches the
 * inherited ActiveEvents. Network addresses are kept twice, as configured values and as
 * network_current_ values, so the two sets can differ.
 */
using System;
using System.Linq;

namespace Prilatix.NorvoLix.Model.Devices
{
    [Serializable]
    public class SmallCapacity : CoolingDevice
    {
        /// <summary>
        /// Each datapoint is created and subscribed here before any reading arrives. Assigning a
        /// new datapoint through a setter afterwards leaves that instance unsubscribed unless it is
        /// subscribed again.
        /// </summary>
        public SmallCapacity()
        {
            this.AmbientTemp = new Datapoint<double>()
                                    {
                                        Unit = Unit.Temperature,
                                        Definition = ValueDefinition.AmbientTemp
                                    };
            this.AmbientTemp.ValueChanged += FireValueChanged;

            this.EvaporatorTemp = new Datapoint<double>()
                                    {
                                        Unit = Unit.Temperature,
                                        Definition = ValueDefinition.EvaporatorTemp
                                    };
            this.EvaporatorTemp.ValueChanged += FireValueChanged;

            this.CondensatorTemp = new Datapoint<double>()
                                    {
                                        Unit = Unit.Temperature,
                                        Definition = ValueDefinition.CondensatorTemp
                                    };
            this.CondensatorTemp.ValueChanged += FireValueChanged;

            // ExternalSensorTemp is registered under the ExternalTemp definition, so
            // definition-based consumers see it as ExternalTemp.
            this.ExternalSensorTemp = new Datapoint<double>()
                                    {
                                        Unit = Unit.Temperature,
                                        Definition = ValueDefinition.ExternalTemp
                                    };
            this.ExternalSensorTemp.ValueChanged += FireValueChanged;

            this.Superheat = new Datapoint<double>()
                                    {
                                        Unit = Unit.Temperature,
                                        Definition = ValueDefinition.Superheat
                                    };
            this.Superheat.ValueChanged += FireValueChanged;

            // This is the only datapoint in the class measured in Ampere.
            this.CompressorCurrent = new Datapoint<double>()
                                    {
                                        Unit = Unit.Ampere,
                                        Definition = ValueDefinition.CompressorCurrent
                                    };
            this.CompressorCurrent.ValueChanged += FireValueChanged;

            this.EstimatedCoolingEfficency = new Datapoint<double>()
                                    {
                                        Definition = ValueDefinition.EstimatedCoolingEfficency
                                    };
            this.EstimatedCoolingEfficency.ValueChanged += FireValueChanged;

			// InputVoltage holds a double here, unlike the integer datapoint of the same name on
			// Minichiller.
			this.InputVoltage = new Datapoint<double>()
									{
										Definition = ValueDefinition.InputVoltage
									};
			this.InputVoltage.ValueChanged += FireValueChanged;

			// CompressorRpm is tagged with the CompressorSpeed definition, so it reports under
			// that definition rather than under CompressorRpm.
			this.CompressorRpm = new Datapoint<double>()
									{
										Definition = ValueDefinition.CompressorSpeed
                                    };
            this.CompressorRpm.ValueChanged += FireValueChanged;

            this.InnerTemp = new Datapoint<double>()
                         {
                             Unit = Unit.Temperature,
                             Definition = ValueDefinition.InnerTemp
                         };
            this.InnerTemp.ValueChanged += FireValueChanged;


            this.ExpulsionTemp = new Datapoint<double>()
                         {
                             Unit = Unit.Temperature,
                             Definition = ValueDefinition.ExpulsionTemp
                         };
            this.ExpulsionTemp.ValueChanged += FireValueChanged;

            this.GasTemp = new Datapoint<double>()
                         {
                             Unit = Unit.Temperature,
                             Definition = ValueDefinition.GasTemp
                         };
            this.GasTemp.ValueChanged += FireValueChanged;

            this.ExpansionValvePosition = new Datapoint<double>()
                         {
                             Definition = ValueDefinition.ExpansionValvePosition
                         };
            this.ExpansionValvePosition.ValueChanged += FireValueChanged;

            this.EvaporatorFanSpeed = new Datapoint<int>()
                         {
                             Definition = ValueDefinition.EvaporatorFanSpeed
                         };
            this.EvaporatorFanSpeed.ValueChanged += FireValueChanged;

            this.CondensatorFanSpeed = new Datapoint<int>()
                         {
                             Definition = ValueDefinition.CondensatorFanSpeed
                         };
            this.CondensatorFanSpeed.ValueChanged += FireValueChanged;

            // As in Minichiller, the property is TotalCoolingCapacity2 but the definition is
            // TotalCoolingCapacity.
            this.TotalCoolingCapacity2 = new Datapoint<double>()
            {
                Definition = ValueDefinition.TotalCoolingCapacity
            };
            this.TotalCoolingCapacity2.ValueChanged += FireValueChanged;

            // WaNumber starts as an empty string rather than null.
            this.WaNumber = string.Empty;

            // Creating this up front means network_state is not null on a new instance. Status
            // updates can then set its members without first allocating it.
            this.network_state = new NetworkStates ();
        }
		
        #region properties 

        // Temperatur der Ansaugluft des Schaltschranks.
        // Verändert sich bei Luft/Wärmetauscher-Geräten durch die Konstanttemperatursteuerung der Innenluft.
        // Bei Wasser-Geräten überwacht dieser Wert den unteren Temperaturbereich.
        public Datapoint<double> AmbientTemp { get; set; }

        // Verdampfer / Eintrittsleitung, FzW = Pressung/ FU = Temperatur
        public Datapoint<double> EvaporatorTemp { get; set; }

        // Verflüssiger / Austrittsleitung, FzW = Pressung/ FU = Temperatur
        public Datapoint<double> CondensatorTemp { get; set; }

        public Datapoint<double> ExternalSensorTemp { get; set; }

        // Superheat ist die Differenz zwischen der tatsächlichen Temperatur auf der Verdampfer / Eintrittsleitung und der Sättigungstemperatur im
        public Datapoint<double> Superheat { get; set; }

		// Current 
		public Datapoint<double> CompressorCurrent { get; set; }

		// Errechnete Kühlleistung zum aktuellen Zeitpunkt.
		public Datapoint<double> EstimatedCoolingEfficency { get; set; }

		// verwendete Spannung
		public Datapoint<double> InputVoltage { get; set; }

		// U/min vom Kompressor
		public Datapoint<double> CompressorRpm { get; set; }

        public Datapoint<double> TotalCoolingCapacity2 { get; set; }

        
        // Temperatur der Gas leitung
        public Datapoint<double> GasTemp { get; set; }

        /// <summary>
        /// InnerTemp is the source of the overridden Temperature property.
        /// </summary>
        public Datapoint<double> InnerTemp { get; set; }

        // überhitzter Dampf
        public Datapoint<double> ExpulsionTemp { get; set; }

        // Ventilposition in %
        public Datapoint<double> ExpansionValvePosition { get; set; }

        // Lüfterdrehzahl in rpm
        public Datapoint<int> EvaporatorFanSpeed { get; set; }

        // Lüfterdrehzahl in rpm
        public Datapoint<int> CondensatorFanSpeed { get; set; }

        public bool PressureSwitchAlarm { get; set; }

		#endregion

		/// <summary>
		/// Codes are matched by direct equality, unlike the integer comparison in the Minichiller
		/// version. The method returns false when ActiveEvents is null or empty.
		/// </summary>
		public bool HasAlarm(EventCode evc)
        {
            return (ActiveEvents != null) && ActiveEvents.Any(e => e.Code == evc);
        }

        /// <summary>
        /// DisplayLanguage below is a cast view of this value, so setting either one changes both.
        /// </summary>
        public BlueEplus_DisplayLanguage SpecificDisplayLanguage { get; set; }

        /// <summary>
        /// The value is converted through the enums' integer values in both directions. An
        /// unmatched DisplayLanguage is stored as an unnamed BlueEplus_DisplayLanguage value rather
        /// than rejected.
        /// </summary>
        public override DisplayLanguage DisplayLanguage
        {
            get { return (DisplayLanguage)SpecificDisplayLanguage; }
            set { SpecificDisplayLanguage = (BlueEplus_DisplayLanguage)value; }
        }

        public override double Temperature
        {
            get { return InnerTemp.Value; }
        }

        /// <summary>
        /// Sorts the current-hour efficiency history by key and returns the value with the greatest
        /// key. It returns 0 when Values is null, the key is missing, or the history is empty.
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
        /// Returns the mean of the last-24h efficiency history; for example, values 1.5 and 2.5
        /// give 4.0 / 2 = 2.0. The early return of 0 on a null, missing or empty history keeps the
        /// count from ever being zero in the division.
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

        public BlueEplus_DisplayColor LED_Color { get; set; }

        // connection configuration         
		// for the BlueEplus, the configs are placed in itself no minichiller
		public bool						  MQTT_Enabel					{ get; set; }
		/// <summary>
		/// MQTT_Status is a separate flag from MQTT_Enabel; setting one does not change the other.
		/// </summary>
		public bool						  MQTT_Status					{ get; set; }
        public ushort                     MQTT_Port                     { get; set; }
        public MQTT_Protocol              MQTT_Protocol                 { get; set; }
        public String                     MQTT_Hostname                 { get; set; }
        /// <summary>
        /// IPv4 addresses here and in the network settings below are byte arrays meant to hold one
        /// byte per octet. No setter checks the array length.
        /// </summary>
        public Byte[]                     MQTT_IPv4_Adress              { get; set; }
        /// <summary>
        /// Selects between the hostname and IP address forms. Both sets of fields stay stored
        /// whichever one is selected.
        /// </summary>
        public MQTT_HostnameOrIP          MQTT_UseIpOrHostname          { get; set; }
        public String                     MQTT_TeneantID                { get; set; }
        public String                     MQTT_UUID                     { get; set; }
        public String                     MQTT_Username                 { get; set; }
        public String                     MQTT_Password                 { get; set; }
        /// <summary>
        /// The fast, slow and all send intervals are independent uint values; no ordering between
        /// them is enforced here.
        /// </summary>
        public uint                       MQTT_SendValueIntervalFast    { get; set; }
        public uint                       MQTT_SendValueIntervalSlow    { get; set; }
        public MQTT_TransferMode          MQTT_TransferMode             { get; set; }
        public MQTT_SoftwareUpdateMode    MQTT_SoftwareUpdateMode       { get; set; }
        public uint                       MQTT_LastWillTimeout          { get; set; }
        public uint                       MQTT_SecurityFlags            { get; set; }
        /// <summary>
        /// IPv6 addresses are ushort arrays, one element per 16-bit group. UInt16 and ushort are
        /// the same type, so these match the network_ipv6 fields below.
        /// </summary>
        public UInt16[]                   MQTT_IPv6Addr                 { get; set; }
        public uint                       MQTT_SendValueIntervalAll     { get; set; }

        /// <summary>
        /// These are the configured network settings. The network_current_ group further down is
        /// stored separately, and nothing in this class copies values between the two groups.
        /// </summary>
        public bool                        network_ipv4DHCP_En              { get; set; }
        public byte[]                      network_ipv4Address              { get; set; }
        public byte[]                      network_ipv4Netmask              { get; set; }
        public byte[]                      network_ipv4Gateway              { get; set; }
        public byte[]                      network_ipv4Dns1                 { get; set; }
        public byte[]                      network_ipv4Dns2                 { get; set; }
        public String                      network_hostname                 { get; set; }
        public bool                        network_enable                   { get; set; }
        public SC_Network_ipv6_Mode        network_ipv6Mode                 { get; set; }
        public SC_Network_DNS_Mode         network_dnsMode                  { get; set; }
        public SC_Network_NTP_Mode         network_ntpMode                  { get; set; }
        public byte[]                      network_ipv4Ntp1                 { get; set; }
        public byte[]                      network_ipv4Ntp2                 { get; set; }
        public ushort[]                    network_ipv6Address              { get; set; }
        public ushort[]                    network_ipv6Dns1                 { get; set; }
        public ushort[]                    network_ipv6Dns2                 { get; set; }
        public ushort[]                    network_ipv6Ntp1                 { get; set; }
        public ushort[]                    network_ipv6Ntp2                 { get; set; }

        /// <summary>
        /// The DHCP binding status and the network_current_ addresses form their own group,
        /// independent of the configured values above.
        /// </summary>
        public SC_Network_DHCP_Bound       network_DHCP_Status              { get; set; }
        public byte[]                      network_current_ipv4Address      { get; set; }
        public byte[]                      network_current_ipv4Netmask      { get; set; }
        public byte[]                      network_current_ipv4Gateway      { get; set; }
        public byte[]                      network_current_ipv4Dns1         { get; set; }
        public byte[]                      network_current_ipv4Dns2         { get; set; }
        public byte[]                      network_current_ipv4Ntp1         { get; set; }
        public byte[]                      network_current_ipv4Ntp2         { get; set; }
        public ushort[]                    network_current_ipv6Address      { get; set; }
        public ushort[]                    network_current_ipv6Dns1         { get; set; }
        public ushort[]                    network_current_ipv6Dns2         { get; set; }
        public ushort[]                    network_current_ipv6Ntp1         { get; set; }
        public ushort[]                    network_current_ipv6Ntp2         { get; set; }
        /// <summary>
        /// The constructor initialises this; it holds the per-check network states.
        /// </summary>
        public NetworkStates               network_state                    { get; set; }
    }
}
