using System;
using System.Globalization;
using Xamarin.Forms;

namespace Connect.Driver.Converters
{
    // True when the ticket's type is the one named by the parameter.
    public class TicketTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both sides go through Convert.ToInt32, so a XAML string parameter "2" matches the
            // int 2. A null on either side becomes 0.
            return System.Convert.ToInt32(value) == System.Convert.ToInt32(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
