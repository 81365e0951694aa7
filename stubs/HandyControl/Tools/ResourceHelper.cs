// Stand-in for HandyControl: the light and dark brushes, and the styles of the stand-in controls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using HandyControl.Controls;
using HandyControl.Data;

namespace HandyControl.Tools;

public static class ResourceHelper
{
    public static ResourceDictionary GetSkin(SkinType skin)
    {
        var dark = skin == SkinType.Dark;
        return new ResourceDictionary
        {
            ["PrimaryBrush"] = Brush(0x32, 0x6C, 0xF3),
            ["RegionBrush"] = dark ? Brush(0x1C, 0x1C, 0x1C) : Brush(0xFF, 0xFF, 0xFF),
            ["SecondaryRegionBrush"] = dark ? Brush(0x2D, 0x2D, 0x30) : Brush(0xEE, 0xEE, 0xEE),
            ["PrimaryTextBrush"] = dark ? Brush(0xF0, 0xF0, 0xF0) : Brush(0x21, 0x21, 0x21),
            ["BorderBrush"] = dark ? Brush(0x44, 0x44, 0x44) : Brush(0xE0, 0xE0, 0xE0),
            ["DialogMaskBrush"] = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)),
            ["SuccessBrush"] = Brush(0x2D, 0xB8, 0x4D),
            ["InfoBrush"] = Brush(0x00, 0xBC, 0xD4),
            ["WarningBrush"] = Brush(0xE9, 0xAF, 0x20),
            ["DangerBrush"] = Brush(0xDB, 0x33, 0x40)
        };
    }

    public static ResourceDictionary GetTheme()
    {
        var theme = new ResourceDictionary();
        foreach (var type in new[] { typeof(ColorPicker), typeof(NumericUpDown), typeof(SearchBar) })
        {
            var style = new Style(type);
            style.Setters.Add(new Setter(Control.BackgroundProperty, new DynamicResourceExtension("RegionBrush")));
            style.Setters.Add(new Setter(Control.ForegroundProperty, new DynamicResourceExtension("PrimaryTextBrush")));
            style.Setters.Add(new Setter(Control.BorderBrushProperty, new DynamicResourceExtension("BorderBrush")));
            theme.Add(type, style);
        }
        return theme;
    }

    public static ResourceDictionary GetStandaloneTheme() => GetTheme();

    private static SolidColorBrush Brush(byte r, byte g, byte b) => new(Color.FromRgb(r, g, b));
}
