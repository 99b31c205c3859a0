/*
 * Formats a TimeSpan as rounded-up hours and minutes for one-way display; ConvertBack is not
 * supported.
 */
using System;
using System.Globalization;
using System.Text;
using Xamarin.Forms;

namespace GalmeLio.Converters
{
    public class TimeSpanToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var timeSpan = (TimeSpan)value;
            StringBuilder result = new StringBuilder();

            // A 59-minute remainder is shown as the next full hour, for example 1h 59m 30s becomes
            // "2h 0min ".
            if (timeSpan.Hours > 0 || timeSpan.Minutes == 59)
                result.Append($"{(timeSpan.Minutes == 59 ? timeSpan.Hours + 1 :  timeSpan.Hours)}h ");

            // Otherwise minutes are rounded up by one, so 5m 10s gives "6min ", while one second
            // or less gives "0min ".
            result.Append(((timeSpan.TotalSeconds > 1 && timeSpan.Minutes != 59) ? timeSpan.Minutes + 1 : 0) + "min ");


            return result.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
