/*
 * Supplies text for the printed device information page. It provides a heading from the assembly
 * title and major.minor version, a print timestamp in the UI language, a device type name, the set
 * point and the stored service contact. Each value is read from SelectedDevice or the settings
 * when its getter runs.
 */
using Prilatix.NorvoLix.Language;
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Model.Devices;
using Prilatix.NorvoLix.GUI.Base.Util;
using System;
using System.Globalization;
using System.Reflection;

namespace Prilatix.NorvoLix.GUI.Base.DataItems.Helper
{
    public class PrintDataDeviceInformation : NorvoLixViewModelBase
    {
        public String Heading => String.Format("{0} {1}.{2}", ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute), false)).Title,
            Assembly.GetExecutingAssembly().GetName().Version.Major,
            Assembly.GetExecutingAssembly().GetName().Version.Minor);

        public String PrintDate => String.Format("{0} {1}",
            Resources.deviceInfoPrint_Printed,
            DateTime.Now.ToString(new CultureInfo(CurrentUILanguage.IetfLanguageTag)));

        public String DeviceType
        {
            get
            {
                // Only families 1 and 101 have names; any other family prints "-".
                switch (SelectedDevice.Device.DeviceFamily)
                {
                    case 1:
                        return "Blue e+";

                    case 101:
                        return "Blue e+ Chiller";

                    // Device family not known
                    default: 
                        return "-";
                }
            }
        }

        public String TemperatureSetPoint
        {
           get
           {
               var tempUnit = SelectedDevice.Device.TempUnit;
               var tempUnitString = tempUnit == TemperatureUnit.Celsius ? Resources.temperatureUnitString_Celsius : Resources.tempertureUnitString_Fahrenheit;
               // In expulsion-temperature regulation the outlet set point is printed, otherwise
               // the regular set point; both are translated into the device's unit.
               var temp = SelectedDevice.RegulationMode == RegulationMode.ExpulsionTemp
                   ? TemperatureTranslator.TranslateTemperature(tempUnit, SelectedDevice.Device.TemperatureOutletSetpoint)
                   : TemperatureTranslator.TranslateTemperature(tempUnit, SelectedDevice.Device.TemperatureSetpoint);
                // Rounds half away from zero, so 21.5 prints as 22 and -21.5 as -22.
                return String.Format("{0} {1}", Math.Round(temp, 0, MidpointRounding.AwayFromZero), tempUnitString);
            }
        }
        
        public ServiceContact TheServiceContact => SettingsManager.Instance.LoadSettings().ServiceContact;
    }
}
