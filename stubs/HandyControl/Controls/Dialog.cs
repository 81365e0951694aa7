// Stand-in for HandyControl: shows content over the panel that registered a token
// (hc:Dialog.Token="Main") until Close is called with that token, which closes them all.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace HandyControl.Controls;

public class Dialog : Border
{
    private static readonly Dictionary<string, Panel> Hosts = new();

    public static readonly DependencyProperty TokenProperty = DependencyProperty.RegisterAttached(
        "Token", typeof(string), typeof(Dialog), new PropertyMetadata(null, OnTokenChanged));

    public static string GetToken(DependencyObject obj) => (string)obj.GetValue(TokenProperty);

    public static void SetToken(DependencyObject obj, string value) => obj.SetValue(TokenProperty, value);

    private static void OnTokenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is Panel panel && e.NewValue is string token)
        {
            Hosts[token] = panel;
        }
    }

    private readonly Border _box;

    private Dialog(object content)
    {
        SetResourceReference(BackgroundProperty, "DialogMaskBrush");
        _box = new Border
        {
            Padding = new Thickness(16),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Child = content as UIElement ?? new ContentPresenter { Content = content }
        };
        _box.SetResourceReference(BackgroundProperty, "RegionBrush");
        Child = _box;
    }

    public static Dialog Show(object content, string token)
    {
        if (!Hosts.TryGetValue(token, out var host))
        {
            throw new InvalidOperationException($"No dialog host has the token '{token}'.");
        }
        var dialog = new Dialog(content);
        host.Children.Add(dialog);
        return dialog;
    }

    public static Dialog Show<T>(string token) where T : new() => Show(new T(), token);

    /// <summary>
    /// Closes every dialog shown under the token; their content is released, so it can be shown
    /// again.
    /// </summary>
    public static void Close(string token)
    {
        if (!Hosts.TryGetValue(token, out var host))
        {
            return;
        }
        foreach (var dialog in host.Children.OfType<Dialog>().ToList())
        {
            host.Children.Remove(dialog);
            dialog._box.Child = null;
        }
    }
}
