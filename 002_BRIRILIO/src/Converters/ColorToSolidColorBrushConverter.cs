/*
 * One-way converter from a Color to a brush for display. Anything that reads as off uses one
 * shared dark grey brush instead: a fully transparent color, pure black, or a value that is not a
 * Color at all.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace BRIRILIO.Converters;

public class ColorToSolidColorBrushConverter : IValueConverter
{
    private static readonly SolidColorBrush OffBrush = new SolidColorBrush(Color.FromRgb(68, 68, 68));

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is Color color)
        {
            // Example: #00FF0000 (alpha 0) and #FF000000 both give the grey brush, while #FF102030
            // gets a new brush of its own.
            if (color.A == 0 || (color.R == 0 && color.G == 0 && color.B == 0))
                return OffBrush;
            return new SolidColorBrush(color);
        }
        return OffBrush;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
