/*
 * Positions an element on a Canvas so that its center lands on the center of a box whose size
 * comes from the attached Width and Height. Setting Attached to true hooks the element's
 * SizeChanged event, so the offset follows the element's own measured size. Changing Width or
 * Height recomputes the offset at once. Both paths end in UpdateElement, which writes Canvas.Left
 * and Canvas.Top, so they only take effect when the element's parent is a Canvas.
 */
using System.Windows;
using System.Windows.Controls;

namespace BRIRILIO.Controls.Attachs;

public static class CenterElementAttach
{
    /// <summary>
    /// Only FrameworkElement targets react; on other objects the flag is stored and ignored.
    /// </summary>
    public static readonly DependencyProperty AttachedProperty =
        DependencyProperty.RegisterAttached("Attached", typeof(bool), typeof(CenterElementAttach),
            new PropertyMetadata(false, OnAttachedChanged));

    public static readonly DependencyProperty WidthProperty = DependencyProperty.RegisterAttached("Width",
        typeof(double), typeof(CenterElementAttach), new PropertyMetadata(0.0, OnSizeChanged));

    public static readonly DependencyProperty HeightProperty = DependencyProperty.RegisterAttached("Height",
        typeof(double), typeof(CenterElementAttach), new PropertyMetadata(0.0, OnSizeChanged));

    public static bool GetAttached(DependencyObject obj)
    {
        return (bool)obj.GetValue(AttachedProperty);
    }

    public static void SetAttached(DependencyObject obj, bool value)
    {
        obj.SetValue(AttachedProperty, value);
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

    private static void OnAttachedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FrameworkElement element)
        {
            // Removing the handler before adding it keeps repeated true values from stacking
            // handlers, and leaves none when the value is false.
            element.SizeChanged -= OnSizeChanged;
            if ((bool)e.NewValue)
            {
                element.SizeChanged += OnSizeChanged;
            }
        }
    }

    private static void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        if (sender is FrameworkElement element)
        {
            UpdateElement(element);
        }
    }

    /// <summary>
    /// Shares its name with the SizeChanged handler above; C# picks the overload that matches each
    /// delegate's signature.
    /// </summary>
    private static void OnSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is FrameworkElement element)
        {
            UpdateElement(element);
        }
    }

    /// <summary>
    /// Example: Width 200, Height 100 and an element measured at 50x20 give Left 100-25=75 and Top
    /// 50-10=40. Before the first layout ActualWidth and ActualHeight are 0, so the element's
    /// corner sits at the box center until SizeChanged fires.
    /// </summary>
    private static void UpdateElement(FrameworkElement element)
    {
        var width = GetWidth(element);
        var height = GetHeight(element);
        var halfElementWidth = element.ActualWidth * 0.5;
        var halfElementHeight = element.ActualHeight * 0.5;
        var halfWidth = width * 0.5;
        var halfHeight = height * 0.5;
        Canvas.SetLeft(element, halfWidth - halfElementWidth);
        Canvas.SetTop(element, halfHeight - halfElementHeight);
    }
}
