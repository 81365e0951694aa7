/*
 * Wraps a WPF Slider with a byte-valued AntiValue that binds two-way by default. A new AntiValue
 * moves the thumb at once. The slider's own Value is copied back only when the mouse is released
 * or capture is lost, so a drag writes to the binding once at its end.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BRIRILIO.Controls
{
    public class AntiSlider : Slider
    {
        public static DependencyProperty AntiValueProperty = DependencyProperty.Register(
            "AntiValue",
            typeof(byte),
            typeof(AntiSlider),
            new FrameworkPropertyMetadata(
                (byte)0,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnAntiValueChanged));

        public byte AntiValue
        {
            get => (byte)GetValue(AntiValueProperty);
            set => SetValue(AntiValueProperty, value);
        }

        private static void OnAntiValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AntiSlider slider = (AntiSlider)d;
            slider.Value = slider.AntiValue;
        }

        public AntiSlider()
        {
            LostMouseCapture += AntiSlider_LostMouseCapture;
            MouseUp += AntiSlider_MouseUp;
        }

        private void AntiSlider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The cast truncates, so a Value of 127.8 becomes 127.
            AntiValue = (byte)Value;
        }

        private void AntiSlider_LostMouseCapture(object sender, MouseEventArgs e)
        {
            AntiValue = (byte)Value;
        }
    }
}
