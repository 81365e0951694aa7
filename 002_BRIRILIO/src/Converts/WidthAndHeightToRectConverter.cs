/*
 * Turns two bound doubles, width then height, into a Rect at the origin, so 120 and 40 give a 120
 * by 40 rectangle. Converting back yields nothing.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BRIRILIO.Converts
{
    public class WidthAndHeightToRectConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double width = (double)values[0];
            double height = (double)values[1];
            return new System.Windows.Rect(0, 0, width, height);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
