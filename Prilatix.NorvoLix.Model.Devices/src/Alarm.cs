/*
 * Classifies device alarm codes. Each Alarm carries an AlarmCode, and its Service and Type values
 * are recomputed from that code on every read through the two static lookup methods, so they
 * always follow Code. The two lookups are separate tables, so a code can count as a service case
 * and still be reported as an Alarm event; compressor_defect is one example. Two alarms compare
 * equal on Code alone.
 */
using System;

namespace Prilatix.NorvoLix.Model.Devices
{
	[Serializable]
	public class Alarm
	{
		public AlarmCode Code {get;set;}
		public bool Service {get {return GetService (Code);}}
		public EventType Type {get {return GetEventType (Code);}}	
		public bool ManualReset;
		public int Index;

		/// <summary>
		/// Returns true only for the listed codes, which cover both the standard and the
		/// small-capacity sets. Any other code, including NULL, falls through to false.
		/// </summary>
		public static bool GetService (AlarmCode code)
		{
			switch (code)
			{
				case AlarmCode.eev_defect: 
				case AlarmCode.missing_refrigerant:
				case AlarmCode.compressor_defect:
				case AlarmCode.sensor_b1_error:
				case AlarmCode.sensor_b2_error:
				case AlarmCode.sensor_b3_error:
				case AlarmCode.sensor_b4_error:
				case AlarmCode.sensor_b5_error:
				case AlarmCode.sensor_b6_error:
				case AlarmCode.electronic_error:
				case AlarmCode.inverter_error:
				case AlarmCode.compressor_phase:
				case AlarmCode.alarm_active_cooling:
				//Small Capacity
				case AlarmCode.mc_eev_error:
				case AlarmCode.mc_missing_refrigerant:
				case AlarmCode.mc_emergency_operation:
				case AlarmCode.mc_compressor_defect:
				case AlarmCode.mc_sensor_ntc1_error:
				case AlarmCode.mc_sensor_ntc2_error:
				case AlarmCode.mc_sensor_ntc3_error:
				case AlarmCode.mc_sensor_ntc4_error:
				case AlarmCode.mc_sensor_ntc5_error:
				case AlarmCode.mc_sensor_ntc6_error:
				case AlarmCode.mc_sensor_flow_error:
				case AlarmCode.mc_electronic_error:
				case AlarmCode.mc_inverter_error:
				case AlarmCode.mc_alarm_active_cooling:
				case AlarmCode.mc_compressor_phase:
				case AlarmCode.mc_flow_warning:
				case AlarmCode.mc_icingup_alarm:
					return true;
			}

			return false;  
		}

		/// <summary>
		/// NULL maps to None and the listed maintenance codes map to Service. Every other code hits
		/// the default and maps to Alarm, so an enum member that is not named here is reported as
		/// an alarm.
		/// </summary>
		public static EventType GetEventType (AlarmCode code)
		{
			switch (code)
			{
				case AlarmCode.NULL:
					return EventType.None;
				case AlarmCode.change_filter:
				case AlarmCode.clean_condenser:
				case AlarmCode.air_ik:
				case AlarmCode.inverter_cooling:
				//Small Capacity
				case AlarmCode.mc_change_filter:
				case AlarmCode.mc_clean_condenser:
				case AlarmCode.mc_inverter_cooling:
				case AlarmCode.mc_medium_level_warning:
				case AlarmCode.mc_cooling_water_supply_low:
				case AlarmCode.mc_flow_warning:
					return EventType.Service;
				default:
					return EventType.Alarm;
			}
		}

		/// <summary>
		/// Index and ManualReset are ignored. Two alarms with the same Code but different indexes
		/// are therefore equal, which affects list lookups such as Contains and Remove.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is Alarm && ((Alarm)obj).Code == this.Code;
		}
	}
}
