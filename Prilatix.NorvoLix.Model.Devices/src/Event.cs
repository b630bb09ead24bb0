/*
 * Represents one device event and classifies it two ways: Service says whether it needs service
 * and Type gives None, Service or Alarm. Each first uses the per-event override (serviceNeeded,
 * severity) when set and otherwise falls back to the static tables GetService and GetEventType
 * keyed by Code. The two tables are independent, so a code can be both an Alarm and a service
 * case, and some service codes have type None.
 */
using System;

namespace Prilatix.NorvoLix.Model.Devices
{
    [Serializable]
    public class Event
    {
        public EventCode Code { get; set; }
        public DateTime Timestamp;
        public bool RealTime { get; set; }
        public TimeSpan TimeSpan;
        public int TimeInMin;

        /// <summary>
        /// A non-null serviceNeeded wins even when false; e.g. Code missing_refrigerant with
        /// serviceNeeded false gives false, while with serviceNeeded null it gives true from
        /// GetService.
        /// </summary>
        public bool Service
        {
            get
            {
                if (serviceNeeded != null)
                    return (bool)serviceNeeded;

                return GetService(Code);
            }
        }
        /// <summary>
        /// Returns true only for the listed fault codes; NULL and every other code give false.
        /// Several of these, such as the sensor_ntc codes, sensor_flow_error and icingup_alarm, are
        /// absent from GetEventType and so have type None there.
        /// </summary>
        public static bool GetService(EventCode code)
        {
            switch (code)
            {
                case EventCode.missing_refrigerant:
                case EventCode.sensor_b3_error:
                case EventCode.sensor_b4_error:
                case EventCode.sensor_b2_error:
                case EventCode.sensor_b1_error:
                case EventCode.sensor_b5_error:
                case EventCode.sensor_b6_error:
                case EventCode.io_board_communication_error:
                case EventCode.inverter_communication_error:
                case EventCode.expansion_valve_error:
                case EventCode.compressor_engine_error:
                case EventCode.compressor_speed_error:
                case EventCode.compressor_blocked_error:
                case EventCode.operating_parameter_error:
                case EventCode.inverter_error:
                case EventCode.compressor_short_circuit:
                case EventCode.starting_compressor_alarm:
                case EventCode.unexpected_compressor_stop:
                case EventCode.components_not_compatible:
                case EventCode.compressor_power_tooLow:
                case EventCode.cooling_deactivated:
                case EventCode.eeprom_device_parameter_mismatch:
                case EventCode.sensor_ntc1_error:             
                case EventCode.sensor_ntc2_error:
                case EventCode.sensor_ntc3_error:
                case EventCode.sensor_ntc4_error:
                case EventCode.sensor_ntc5_error:
                case EventCode.sensor_ntc6_error:
                case EventCode.sensor_flow_error:             
                case EventCode.icingup_alarm:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// With severity set, only 1 maps to Alarm and 2 to Service; any other number, e.g. 0 or 3,
        /// yields None without consulting Code. With severity null the type comes from
        /// GetEventType(Code).
        /// </summary>
        public EventType Type
        {
            get
            {
                if (this.severity != null)
                {
                    EventType type = EventType.None;

                    if (this.severity == 1)
                        type = EventType.Alarm;

                    if (this.severity == 2)
                        type = EventType.Service;
                    
                    return type;
                }
                return GetEventType(Code);
            }
        }

        /// <summary>
        /// Code name and minutes, e.g. open_door with TimeInMin 5 gives "open_door : 5".
        /// </summary>
        public override string ToString()
        {
            return this.Code.ToString() + " : " + this.TimeInMin.ToString();
        }
        /// <summary>
        /// Maps each code to its class; NULL and any code not listed, including several that
        /// GetService treats as service cases, give None.
        /// </summary>
        public static EventType GetEventType(EventCode code)
        {
            switch (code)
            {
                case EventCode.NULL:
                    return EventType.None;
                case EventCode.open_door:
                case EventCode.temp_in_too_high:
                case EventCode.environment_temp_tooHighLow:
                case EventCode.highpressureswitch_alarm:
                case EventCode.missing_refrigerant:
                case EventCode.condenser_fan_error:
                case EventCode.evaporation_fan_error:
                case EventCode.compressor_overload_alarm:
                case EventCode.sensor_b3_error:
                case EventCode.sensor_b4_error:
                case EventCode.sensor_b2_error:
                case EventCode.sensor_b1_error:
                case EventCode.input_voltage_error:
                case EventCode.eeprom_error:
                case EventCode.sensor_b5_error:
                case EventCode.sensor_b6_error:
                case EventCode.io_board_communication_error:
                case EventCode.inverter_communication_error:
                case EventCode.condensation_temp_tooHigh:
                case EventCode.condensate_evaporation_error:
                case EventCode.condensation_fan_speed_tooLow:
                case EventCode.evaporation_fan_speed_tooLow:
                case EventCode.expansion_valve_error:
                case EventCode.compressor_engine_error:
                case EventCode.compressor_speed_error:
                case EventCode.compressor_blocked_error:
                case EventCode.compressor_overload:
                case EventCode.operating_parameter_error:
                case EventCode.inverter_error:
                case EventCode.circuit_voltage_error:
                case EventCode.inverter_overload_alarm:
                case EventCode.compressor_short_circuit:
                case EventCode.starting_compressor_alarm:
                case EventCode.unexpected_compressor_stop:
                case EventCode.components_not_compatible:
                case EventCode.compressor_power_tooLow:
                case EventCode.cooling_deactivated:
                case EventCode.temp_to_low:
                    return EventType.Alarm;
                case EventCode.dirty_filter_warning:
                case EventCode.evaporation_tooLow:
                case EventCode.temp_to_high_inverter:
                case EventCode.dirty_condensator_warning:
                case EventCode.medium_level_warning:
                case EventCode.cooling_water_supply_low:
                case EventCode.flow_below_limit:
                case EventCode.flow_above_characteristic:
                    return EventType.Service;
                default:
                    return EventType.None;
            }

        }


        public int listID;

        public Boolean BeforeReboot = false;
        /// <summary>
        /// Null means no override was supplied, so Service derives from Code; any value replaces
        /// that lookup.
        /// </summary>
        public bool? serviceNeeded = null;
        /// <summary>
        /// Null means Type derives from Code; when set, only 1 and 2 map to a class.
        /// </summary>
        public int? severity = null;
    }
}
