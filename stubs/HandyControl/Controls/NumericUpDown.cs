// Stand-in for HandyControl: a text box that edits a double Value (two-way by default); the up
// and down keys step it by one.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace HandyControl.Controls;

public class NumericUpDown : TextBox
{
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double),
        typeof(NumericUpDown), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

    public NumericUpDown()
    {
        Text = "0";
        TextChanged += (_, _) =>
        {
            if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var value) && value != Value)
            {
                Value = value;
            }
        };
    }

    public double Value
    {
        get => (double)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public void SetValue(double value) => Value = value;

    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var numeric = (NumericUpDown)d;
        if (!double.TryParse(numeric.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var shown) || shown != (double)e.NewValue)
        {
            numeric.Text = ((double)e.NewValue).ToString(CultureInfo.CurrentCulture);
        }
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        base.OnPreviewKeyDown(e);
        if (e.Key is Key.Up or Key.Down)
        {
            Value += e.Key == Key.Up ? 1 : -1;
            e.Handled = true;
        }
    }
}
