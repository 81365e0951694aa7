/*
 * Drives the main menu's content area. A command sets MainType to a view type, the generated
 * change hook resolves that type from the service provider, and the resolved object becomes
 * MainControl. NeedBack is true only while the settings view is selected.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using BRIRILIO.Pages.Controller;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace BRIRILIO.Pages.ViewModel;

public partial class MainMenuViewModel : ObservableObject
{
    private readonly IServiceProvider _services;

    [ObservableProperty] private Type _mainType;
    [ObservableProperty] private object _mainControl;
    [ObservableProperty] private bool _needBack;

    public MainMenuViewModel(IServiceProvider services)
    {
        _services = services;
        // Setting the property rather than the field runs OnMainTypeChanged, so MainControl is
        // already filled when construction ends.
        MainType = typeof(DeviceSelectionView);
    }

    [RelayCommand]
    private void OnBack()
    {
        MainType = typeof(DeviceSelectionView);
        NeedBack = false;
    }

    [RelayCommand]
    private void OnSetting()
    {
        MainType = typeof(SettingView);
        NeedBack = true;
    }

    /// <summary>
    /// The generated setter calls this only when the type actually changes, so choosing the view
    /// already shown keeps the same MainControl instance. GetRequiredService throws if the type is
    /// not registered.
    /// </summary>
    partial void OnMainTypeChanged(Type value)
    {
        MainControl = _services.GetRequiredService(value);
    }
}
