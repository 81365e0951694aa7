/*
 * Shifts a TranslateTransform so that a shape of the attached Width and Height ends up centered on
 * the point X,Y. All four properties share one change callback that reads the current values of
 * all of them, so they can be set in any order and the result only depends on the final values.
 * Only TranslateTransform targets are changed; on any other object the values are stored and
 * ignored.
 */
using System.Windows;
using System.Windows.Media;

namespace BRIRILIO.Controls.Attachs;

public static class CenterTranslateAttach
{
    public static readonly DependencyProperty XProperty = DependencyProperty.RegisterAttached("X", typeof(double),
        typeof(CenterTranslateAttach), new PropertyMetadata(0.0, OnPropertyChanged));

    public static readonly DependencyProperty YProperty = DependencyProperty.RegisterAttached("Y", typeof(double),
        typeof(CenterTranslateAttach), new PropertyMetadata(0.0, OnPropertyChanged));

    public static readonly DependencyProperty WidthProperty = DependencyProperty.RegisterAttached("Width",
        typeof(double), typeof(CenterTranslateAttach),
        new PropertyMetadata(0.0, OnPropertyChanged));

    public static readonly DependencyProperty HeightProperty = DependencyProperty.RegisterAttached("Height",
        typeof(double), typeof(CenterTranslateAttach),
        new PropertyMetadata(0.0, OnPropertyChanged));

    public static double GetX(DependencyObject obj)
    {
        return (double)obj.GetValue(XProperty);
    }

    public static void SetX(DependencyObject obj, double value)
    {
        obj.SetValue(XProperty, value);
    }

    public static double GetY(DependencyObject obj)
    {
        return (double)obj.GetValue(YProperty);
    }

    public static void SetY(DependencyObject obj, double value)
    {
        obj.SetValue(YProperty, value);
    }

    public static double GetWidth(DependencyObject obj)
    {
        return (double)obj.GetValue(WidthProperty);
    }

    public static void SetWidth(DependencyObject obj, double value)
    {
        obj.SetValue(WidthProperty, value);
    }

    public static double GetHeight(DependencyObject obj)
    {
        return (double)obj.GetValue(HeightProperty);
    }

    public static void SetHeight(DependencyObject obj, double value)
    {
        obj.SetValue(HeightProperty, value);
    }

    /// <summary>
    /// Example: X=100, Y=40, Width=20, Height=10 give transform.X=90 and transform.Y=35. With the
    /// default size of 0 the transform equals the point itself.
    /// </summary>
    private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is TranslateTransform transform)
        {
            var x = GetX(d);
            var y = GetY(d);
            var width = GetWidth(d);
            var height = GetHeight(d);
            transform.X = x - width * 0.5;
            transform.Y = y - height * 0.5;
        }
    }
}
