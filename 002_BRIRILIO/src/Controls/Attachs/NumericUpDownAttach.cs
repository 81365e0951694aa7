/*
 * Holds back a HandyControl NumericUpDown's value until the user commits it. ReleaseValue is
 * written from the control's Value only when Return is pressed or keyboard focus leaves, not on
 * each change, so a binding on ReleaseValue sees committed numbers only. Values set on
 * ReleaseValue from elsewhere are passed on to the control. ReleaseNumericUpDown turns the two
 * event hooks on or off.
 */
using System.Windows;
using System.Windows.Input;
using HandyControl.Controls;

namespace BRIRILIO.Controls.Attachs;

public static class NumericUpDownAttach
{
    public static readonly DependencyProperty ReleaseNumericUpDownProperty =
        DependencyProperty.RegisterAttached
        (
            "ReleaseNumericUpDown",
            typeof(bool),
            typeof(NumericUpDownAttach),
            new PropertyMetadata(false, OnReleaseNumericUpDownChanged)
        );

    /// <summary>
    /// BindsTwoWayByDefault lets a plain binding write committed values back to its source without
    /// Mode=TwoWay.
    /// </summary>
    public static readonly DependencyProperty ReleaseValueProperty =
        DependencyProperty.RegisterAttached
        (
            "ReleaseValue",
            typeof(double),
            typeof(NumericUpDownAttach),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnReleaseValueChanged)
        );

    public static bool GetReleaseNumericUpDown(DependencyObject obj)
    {
        return (bool)obj.GetValue(ReleaseNumericUpDownProperty);
    }

    public static void SetReleaseNumericUpDown(DependencyObject obj, bool value)
    {
        obj.SetValue(ReleaseNumericUpDownProperty, value);
    }

    public static double GetReleaseValue(DependencyObject obj)
    {
        return (double)obj.GetValue(ReleaseValueProperty);
    }

    public static void SetReleaseValue(DependencyObject obj, double value)
    {
        obj.SetValue(ReleaseValueProperty, value);
    }


    /// <summary>
    /// Runs for every ReleaseValue change, including those made by SetEnsureValueNotMatch, where
    /// the value handed back already equals the control's Value.
    /// </summary>
    private static void OnReleaseValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is NumericUpDown numericUpDown)
        {
            numericUpDown.SetValue((double)e.NewValue);
        }
    }

    private static void OnReleaseNumericUpDownChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is NumericUpDown numericUpDown)
        {
            // Both handlers are removed before being added, so repeated true values never attach
            // them twice and false leaves none.
            numericUpDown.LostKeyboardFocus -= OnLostKeyboardFocus;
            numericUpDown.PreviewKeyDown -= OnPreviewKeyDown;
            if ((bool)e.NewValue)
            {
                numericUpDown.LostKeyboardFocus += OnLostKeyboardFocus;
                numericUpDown.PreviewKeyDown += OnPreviewKeyDown;
            }
        }
    }

    private static void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Return && sender is NumericUpDown numericUpDown)
        {
            SetEnsureValueNotMatch(numericUpDown);
        }
    }

    private static void OnLostKeyboardFocus(object? sender, KeyboardFocusChangedEventArgs e)
    {
        if (sender is NumericUpDown numericUpDown)
        {
            SetEnsureValueNotMatch(numericUpDown);
        }
    }

    /// <summary>
    /// Example: the user types 7 over 5 and presses Return, so ReleaseValue becomes 7. Tabbing away
    /// afterwards finds both at 7 and writes nothing. The comparison is an exact double equality.
    /// </summary>
    private static void SetEnsureValueNotMatch(NumericUpDown numericUpDown)
    {
        if (GetReleaseValue(numericUpDown) == numericUpDown.Value)
        {
            return;
        }

        SetReleaseValue(numericUpDown, numericUpDown.Value);
    }
}
