/*
 * Supplies text for the printed overview page of the selected device. Besides the heading, print
 * date and service contact it shares with the device information page, it formats the current
 * temperature and the set point in the device's unit. It also turns the alarm, maintenance,
 * message and firmware update counts into localized sentences. Every getter reads SelectedDevice
 * at call time, so the printed values reflect the device selected when the page reads them.
 */
using Prilatix.NorvoLix.Language;
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Model.Devices;
using System;
using System.Globalization;
using System.Reflection;

namespace Prilatix.NorvoLix.GUI.Base.DataItems.Helper
{
    public class PrintDataOverview : NorvoLixViewModelBase
    {
        public String Heading => String.Format("{0} {1}.{2}", ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute), false)).Title,
            Assembly.GetExecutingAssembly().GetName().Version.Major,
            Assembly.GetExecutingAssembly().GetName().Version.Minor);

        /// <summary>
        /// The date is formatted with a culture built from the UI language tag, not with the
        /// thread's current culture.
        /// </summary>
        public String PrintDate => String.Format("{0} {1}", 
            Resources.deviceInfoPrint_Printed, 
            DateTime.Now.ToString(new CultureInfo(CurrentUILanguage.IetfLanguageTag)));

        public string DeviceType 
        {
            get
            {
                // Only family 1 is named here; every other family, including 101, prints "-".
                switch (SelectedDevice.Device.DeviceFamily)
                {
                    case 1:
                        return "Blue e+";
                    default:
                        return "-";
                }
            }
        }

        /// <summary>
        /// Both temperature getters use this unit to choose the unit label and the conversion.
        /// </summary>
        public TemperatureUnit TemperatureUnit => SelectedDevice.Device.TempUnit;

        public String TemperatureSetPoint
        {
            get
            {
                var tempUnitString = TemperatureUnit == TemperatureUnit.Celsius ? Resources.temperatureUnitString_Celsius : Resources.tempertureUnitString_Fahrenheit;
                // Expulsion-temperature regulation reports the outlet set point; any other mode
                // reports the regular set point.
                var temp = SelectedDevice.RegulationMode == RegulationMode.ExpulsionTemp
                    ? TemperatureTranslator.TranslateTemperature(TemperatureUnit, SelectedDevice.Device.TemperatureOutletSetpoint)
                    : TemperatureTranslator.TranslateTemperature(TemperatureUnit, SelectedDevice.Device.TemperatureSetpoint);
                // Only whole numbers are printed: 21.5 becomes 22 and 21.4 becomes 21.
                return String.Format("{0} {1}", Math.Round(temp, 0, MidpointRounding.AwayFromZero), tempUnitString);
            }
        }

        public String Temperature
        {
            get
            {
                var tempUnitString = TemperatureUnit == TemperatureUnit.Celsius ? Resources.temperatureUnitString_Celsius : Resources.tempertureUnitString_Fahrenheit;
                // The current reading is converted the same way but always comes from
                // Device.Temperature, whatever the regulation mode.
                var temp = TemperatureTranslator.TranslateTemperature(TemperatureUnit, SelectedDevice.Device.Temperature);
                return String.Format("{0} {1}", Math.Round(temp, 0, MidpointRounding.AwayFromZero), tempUnitString);
            }
        }

        public String SystemMessage
        {
            get
            {
                // Zero and one have fixed sentences; larger counts fill the number into a format
                // string, so 3 alarms use the multi-alarm text with 3.
                switch (SelectedDevice.AlarmCount)
                {
                    case 0:
                        return Resources.overview_noalarms;
                    case 1:
                        return Resources.overview_1alarm;
                    default:
                        return string.Format(Resources.overview_multialarm, SelectedDevice.AlarmCount);
                }
            }
        }

        public String MaintenanceMessage
        {
            get
            {
                // Maintenance uses the same pattern: fixed texts for 0 and 1, a formatted count
                // above that.
                switch (SelectedDevice.MaintenanceCount)
                {
                    case 0:
                        return Resources.overview_nomaintenance;
                    case 1:
                        return Resources.overview_1maintenance;
                    default:
                        return string.Format(Resources.overview_multimaintanance, SelectedDevice.MaintenanceCount);
                }                
            }
        }

        public String MaintenanceNote
        {
           get
           { 
                // The count comes from MessageCount, while the texts are the updater page's
                // maintenance-note resources.
                switch (SelectedDevice.MessageCount)
                {
                    case 0:
                        return Resources.updaterPage_nomaintenanceNote;
                    case 1:
                        return Resources.updaterPage_1maintenanceNote;
                    default:
                        return string.Format(Resources.updaterPage_multimaintenanceNote, SelectedDevice.MessageCount);
                }
            }
        }

        public String DeviceUpdates
        {
            get
            {
                // The firmware update count selects between none, one or a formatted number.
                switch (SelectedDevice.FirmwareUpdateCount)
                {
                    case 0:
                        return Resources.overview_nofwupdate;
                    case 1:
                        return Resources.overview_1fwupdate;
                    default:
                        return string.Format(Resources.overview_multifwupdate, SelectedDevice.FirmwareUpdateCount);
                }
            }
        }

        /// <summary>
        /// The settings are loaded on every read, and their service contact is returned.
        /// </summary>
        public ServiceContact TheServiceContact => SettingsManager.Instance.LoadSettings().ServiceContact;
    }
}
