using System;

namespace Prilatix.NorvoLix.Model.Devices
{
    /// <summary>
    /// Alarm numbers: members after NULL count up from 1 to 33, and the mc_ block restarts at 41.
    /// </summary>
    [Serializable]
    public enum AlarmCode
    {
        NULL = 0,
        open_door,
        temp_in_too_high,
        change_filter,
        clean_condenser,
        air_ak,
        air_ik,
        eev_defect,
        external_temp_tooHigh,
        missing_refrigerant,
        condensate_warning,
        infan_alarm1,
        infan_alarm2,
        exfan_alarm1,
        exfan_alarm2,
        inverter_cooling,
        compressor_defect,
        sensor_b1_error,
        sensor_b2_error,
        sensor_b3_error,
        sensor_b4_error,
        sensor_b5_error,
        sensor_b6_error,
        check_voltage,
        electronic_error,
        check_params,
        inverter_error,
        emergency_operation,
        compressor_phase,
        overload,
        alarm_active_cooling,
        master_error,
        slave_error,
        master_slave,

        /// <summary>
        /// Fixed at 41, so the following members run up to 83; adding members above this line
        /// leaves the mc_ values unchanged.
        /// </summary>
        mc_medium_temp_too_high=41,
        mc_change_filter,
        mc_clean_condenser,
        mc_air_ak,
        mc_eev_error,
        mc_external_temp_tooHigh,
        mc_missing_refrigerant,
        mc_exfan_alarm1,
        mc_exfan_alarm2,
        mc_inverter_cooling,
        mc_compressor_defect,
        mc_sensor_ntc1_error,
        mc_sensor_ntc2_error,
        mc_sensor_ntc3_error,
        mc_sensor_ntc4_error,
        mc_sensor_ntc5_error,
        mc_sensor_ntc6_error,
        mc_sensor_ntc7_error,
        mc_sensor_ntc8_error,
        mc_sensor_flow_error,
        mc_check_voltage,
        mc_electronic_error,
        mc_check_params,
        mc_inverter_error,
        mc_emergency_operation,
        mc_compressor_phase,
        mc_overload,
        mc_alarm_active_cooling,
        mc_pump_error,
        mc_icingup_warning,
        mc_icingup_alarm,
        mc_medium_level_warning,
        mc_medium_temp_too_low,
        mc_cooling_water_supply_low,
        mc_heating_error,
        mc_three_way_valve_error,
        mc_flow_alarm,
        mc_flow_warning,
        mc_condenser_inlet_low,
        mc_condenser_inlet_high,
        mc_condenser_flow,
        mc_medium_filter,
        mc_medium_pressure_low
    }
}
