/*
 * Converts temperatures between Celsius and Fahrenheit, working in tenths of a degree. By default
 * it converts Celsius to Fahrenheit, and with reverse set it converts Fahrenheit back. A null or
 * non-Fahrenheit unit returns temp unchanged.
 */
using Prilatix.NorvoLix.Model.Devices;

namespace Prilatix.NorvoLix.GUI.Base.Util
{
    public static class TemperatureTranslator
    {
        public static double TranslateTemperature(TemperatureUnit? unit, double temp, bool reverse = false)
        {
            if(reverse)
            {
                if (unit == TemperatureUnit.Fahrenheit)
                {
                    // Works in tenths of a degree. Example: 212 °F gives (2120 - 320) * 5 / 9
                    // = 1000, and 1000 / 10 = 100.
                    temp = (temp * 10 - 320) * 5 / 9;
                    temp /= 10;
                }
                return temp;
            }
            if (unit == TemperatureUnit.Fahrenheit)
            {
                // Example: 100 °C gives 100 * 10 * 9 / 5 + 320 = 2120, and 2120 / 10 = 212 °F.
                temp = temp * 10 * 9 / 5 + 320;
                temp /= 10;
            }
            return temp;
        }
    }
}
