/*
 * Negates a bool for one-way WPF bindings; converting back is not supported and throws
 * NotSupportedException.
 */
using System;
using System.Windows.Data;
namespace Prilatix.NorvoLix.GUI.Base.Util
{
    [ValueConversion(typeof(bool),typeof(bool))]
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only an exact bool target passes; a bool? target differs from typeof(bool) and
            // throws. The value must be a boxed bool, or the cast below fails.
            if(targetType != typeof(bool))
            {
                throw new InvalidOperationException("The target must be a boolean");
            }
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
