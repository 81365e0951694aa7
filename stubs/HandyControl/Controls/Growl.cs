// Stand-in for HandyControl: shows short messages in the panel that registered a token
// (hc:Growl.Token="Main"), from any thread, for GrowlInfo.WaitTime seconds or until clicked.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using HandyControl.Data;

namespace HandyControl.Controls;

public static class Growl
{
    private static readonly Dictionary<string, Panel> Hosts = new();

    public static readonly DependencyProperty TokenProperty = DependencyProperty.RegisterAttached(
        "Token", typeof(string), typeof(Growl), new PropertyMetadata(null, OnTokenChanged));

    public static string GetToken(DependencyObject obj) => (string)obj.GetValue(TokenProperty);

    public static void SetToken(DependencyObject obj, string value) => obj.SetValue(TokenProperty, value);

    private static void OnTokenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is Panel panel && e.NewValue is string token)
        {
            Hosts[token] = panel;
        }
    }

    public static void Success(string message, string token) => Show(new GrowlInfo { Message = message, Token = token }, "SuccessBrush");

    public static void Info(string message, string token) => Show(new GrowlInfo { Message = message, Token = token }, "InfoBrush");

    public static void Warning(string message, string token) => Show(new GrowlInfo { Message = message, Token = token }, "WarningBrush");

    public static void Error(GrowlInfo info) => Show(info, "DangerBrush");

    public static void Clear(string token) => Dispatch(() =>
    {
        if (Hosts.TryGetValue(token, out var host))
        {
            host.Children.Clear();
        }
    });

    private static void Show(GrowlInfo info, string brushKey) => Dispatch(() =>
    {
        if (!Hosts.TryGetValue(info.Token, out var host))
        {
            return;
        }
        var item = new Border
        {
            Padding = new Thickness(12, 8, 12, 8),
            Margin = new Thickness(0, 0, 0, 8),
            Child = new TextBlock { Text = info.Message, TextWrapping = TextWrapping.Wrap, Foreground = Brushes.White }
        };
        item.SetResourceReference(Border.BackgroundProperty, brushKey);
        item.MouseLeftButtonUp += (_, _) => host.Children.Remove(item);
        host.Children.Add(item);
        var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(info.WaitTime) };
        timer.Tick += (_, _) =>
        {
            timer.Stop();
            host.Children.Remove(item);
        };
        timer.Start();
    });

    private static void Dispatch(Action action) => Application.Current?.Dispatcher.BeginInvoke(action);
}
