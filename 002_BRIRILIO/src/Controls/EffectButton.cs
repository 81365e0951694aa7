/*
 * Registers ToggleButtons by an attached effect name in one static map and raises OnEffectChanged
 * when any of them becomes checked. It also converts between the checked button and its byte from
 * DeviceInfo.EffectsByte. Reading the selection returns the byte of the first checked button found
 * in the map. Setting it checks the button whose byte matches, without raising the event.
 */
using BRIRILIO.HID;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BRIRILIO.Controls
{
    public static class EffectButton
    {
        public static DependencyProperty EffectNameProperty = DependencyProperty.RegisterAttached(
            "EffectName", typeof(string), typeof(EffectButton), new PropertyMetadata(null, OnEffectNamePropertyChanged));

        private static void OnEffectNamePropertyChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
        {
            string name = (string)e.NewValue;
            ToggleButton button = (ToggleButton)d;
            button.Checked += OnToggleButtonChanged;
            // A second button given the same name replaces the first in the map.
            Container[name] = button;
        }

        private static Dictionary<string, ToggleButton> Container = new Dictionary<string, ToggleButton>();

        public static event Action OnEffectChanged;
        private static void OnToggleButtonChanged(object sender,EventArgs e)
        {
            OnEffectChanged?.Invoke();
        }

        public static void SetColorName(DependencyObject d, string name)
        { d.SetValue(EffectNameProperty, name);}
        public static string GetColorName(DependencyObject d)
        { return (string)d.GetValue(EffectNameProperty);}

        public static byte GetSelectedEffectByte()
        {
            foreach (var c in Container.Values)
                if (c.IsChecked == true)
                {
                    string name = GetColorName(c);
                    // The name must be a key in EffectsByte, or the lookup throws.
                    return DeviceInfo.EffectsByte[name];
                }
            // When no registered button is checked, 0 is returned.
            return 0;
        }

        public static void SetSelectedEffect(byte effectByte)
        {
            foreach (var k in DeviceInfo.EffectsByte)
                if (k.Value == effectByte)
                {
                    var toggle = Container[k.Key];
                    // Detaching the handler while checking keeps a programmatic selection from
                    // firing OnEffectChanged.
                    toggle.Checked -= OnToggleButtonChanged;
                    toggle.IsChecked = true;
                    toggle.Checked += OnToggleButtonChanged;
                    break;
                }
        }
    }
}
