using System;

namespace Prilatix.NorvoLix.Model.Devices
{
    /// <summary>
    /// Event numbers: fixed anchors at 1, 16 and 30; members between them count up from the
    /// previous anchor.
    /// </summary>
    [Serializable]
    public enum EventCode
    {
        NULL = 0,
        open_door = 1,
        temp_in_too_high,
        dirty_filter_warning,
        environment_temp_tooHighLow,
        evaporation_tooLow,

        /// <summary>
        /// High refrigerant pressure
        /// </summary>
        highpressureswitch_alarm,

        missing_refrigerant,
        condensate_level_too_high,
        condenser_fan_error,
        evaporation_fan_error,
        compressor_overload_alarm,
        sensor_b3_error,
        sensor_b4_error,
        sensor_b2_error,
        /// <summary>
        /// Fixed at 16, so the three members before it take 13 to 15.
        /// </summary>
        sensor_b1_error = 16,
        input_voltage_error,
        eeprom_error,
        masterslave_error,
        inner_power_supply_error,
        /// <summary>
        /// Fixed at 30, leaving 20 to 29 unassigned; members after this count up from 31.
        /// </summary>
        sensor_b5_error = 30,
        sensor_b6_error,
        io_board_communication_error,
        inverter_communication_error,
        addon_communication_error,
        evaporation_temp_tooHigh,
        overheating_error,
        condensation_temp_tooHigh,
        condensate_evaporation_error,
        condensation_fan_speed_tooLow,
        evaporation_fan_speed_tooLow,
        condensation_fan_speed_tooHigh,
        evaporation_fan_speed_tooHigh,
        lifespan_condensation_warning,
        lifespan_evaporation_warning,
        expansion_valve_error,
        overtemperature_deactivation_compressor_warning,
        compressor_engine_error,
        compressor_speed_error,
        compressor_blocked_error,
        lifespan_compressor_warning,
        compressor_overload,
        condensate_evaporator_overload,
        fan_overload,
        operating_parameter_error,
        watchdog_reboot,
        cooling_power_reduced,
        nfc_error,
        inverter_error,
        running_compressor_exp_valve_closed,
        circuit_voltage_error,
        inverter_overload_alarm,
        compressor_short_circuit,
        starting_compressor_alarm,
        unexpected_compressor_stop,
        envelope_leave_alarm,
        components_not_compatible,
        compressor_power_tooLow,
        temp_to_high_inverter,
        cooling_deactivated,
        temp_to_low,
        lifespan_expansion_valve,
        system_reboot,
        eeprom_device_parameter_mismatch,
        dirty_condensator_warning,
        sensor_ntc1_error,
        sensor_ntc2_error,
        sensor_ntc3_error,
        sensor_ntc4_error,
        sensor_ntc5_error,
        sensor_ntc6_error,
        sensor_ntc7_error,
        sensor_ntc8_error,
        sensor_flow_error,
        pump_error,
        icingup_warning,
        icingup_alarm,
        medium_level_warning,
        low_temperatur_water_extrusion,
        cooling_water_supply_low,
        heating_error,
        three_way_valve_error,
        flow_below_pump_characteristic,
        flow_below_limit,
        flow_above_characteristic,
        force_cooling,
        force_off_warning,
        condenser_water_temp_low_alarm,
        condenser_water_temp_high_warning,
        condenser_water_flow_alarm,
        dirty_medium_filter_warning,
        medium_pressure_low_warning
    }
}
