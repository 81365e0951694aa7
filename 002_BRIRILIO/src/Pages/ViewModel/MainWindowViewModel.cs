/*
 * Switches the window's Content between the main menu and a per-device view built by
 * DeviceProvider.Default. The constructor starts at the menu, and a device that closes sends the
 * window back there with a disconnect warning.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using BRIRILIO.Helper;
using BRIRILIO.Protocol;
using BRIRILIO.Protocol.Interface;
using HandyControl.Properties.Langs;
using System;

namespace BRIRILIO.Pages.ViewModel;

public partial class MainWindowViewModel : ObservableObject
{
    [ObservableProperty] private object? _content;

    public MainWindowViewModel()
    {
        // Goes through the command so start-up follows the same path as going back:
        // DestroyDeviceIOC is called with OnDeviceClosed, then the menu is shown.
        DeviceBackCommand.Execute(null);
    }

    [RelayCommand]
    private void OnDeviceBack()
    {
        DeviceProvider.Default.DestroyDeviceIOC(OnDeviceClosed);
        Content = App.GetService<MainMenuView>();
    }

    [RelayCommand]
    private void OnDevice(IDeviceConnection connection)
    {
        Content = DeviceProvider.Default.CreateDeviceIOC(connection, OnDeviceClosed);
    }

    /// <summary>
    /// Runs when a device closes: it reuses the back path and then shows a localized disconnect
    /// warning.
    /// </summary>
    private void OnDeviceClosed(object? sender, EventArgs e)
    {
        DeviceBackCommand.Execute(null);
        GrowlHelper.Warning(LangProvider.Instance.DeviceViewDeviceDisconnected);
    }
}
