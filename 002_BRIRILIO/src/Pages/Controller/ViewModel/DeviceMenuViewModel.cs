/*
 * Drives a device menu page from a fixed list of six navigation entries, each pairing a key, an
 * application resource and a view type. Selecting an entry sets DeviceContent. Its change hook
 * calls ExitAll on the device service's worker, slides the selection border to the entry's row and
 * resolves the entry's view from the service provider into DeviceControl. The constructor selects
 * the first entry, so this path runs once at creation. The unload command releases the device
 * service.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using BRIRILIO.Model;
using BRIRILIO.Protocol.Controller;
using Microsoft.Extensions.DependencyInjection;
using TimeSpan = System.TimeSpan;

namespace BRIRILIO.Pages.Controller.ViewModel {
public partial class DeviceMenuViewModel : ObservableObject {
    private readonly IServiceProvider _services;
    private readonly ControllerDeviceIocService _deviceIocService;

    public string DeviceName => _deviceIocService.Device.DeviceName;

    public Version CurrentVersion => Application.ResourceAssembly.GetName().Version;

    [ObservableProperty]
    private object deviceControl;

    [ObservableProperty]
    private NavigationModel deviceContent;

    public NavigationModel[] DeviceNavigations { get; } = [
        new(
            "DeviceMenuViewNavi1",
            Application.Current.FindResource("StartupEffect"),
            typeof(StartupEffectView)
        ),
        new(
            "DeviceMenuViewNavi2",
            Application.Current.FindResource("Paint"),
            typeof(PaintView)
        ),
        new(
            "DeviceMenuViewNavi3",
            Application.Current.FindResource("StartupChannel"),
            typeof(StartupChannelView)
        ),
        new(
            "DeviceMenuViewNavi4",
            Application.Current.FindResource("ModelEdit"),
            typeof(ModelEditView)
        ),
        new(
            "DeviceMenuViewNavi5",
            Application.Current.FindResource("ModeSwitch"),
            typeof(ModeSwitchView)
        ),
        new(
            "DeviceMenuViewNavi6",
            Application.Current.FindResource("AboutDevice"),
            typeof(AboutDeviceView)
        )
    ];

    public TranslateTransform SelectionBorderTransform { get; } = new();

    public DeviceMenuViewModel(
        IServiceProvider deviceCollections,
        ControllerDeviceIocService deviceIocService
    ) {
        _services = deviceCollections;
        _deviceIocService = deviceIocService;
        // Assigning through the generated property fires OnDeviceContentChanged, so the first view
        // is resolved and the border placed at Y 0 before any navigation.
        DeviceContent = DeviceNavigations.First();
    }

    private void SetSecondaryCurrentPage(int index) {
        _deviceIocService.Worker.ExitAll();
        // Rows are 40 units apart, so index 2 animates Y to 80 over 0.2 seconds.
        SelectionBorderTransform.BeginAnimation(
            TranslateTransform.YProperty,
            new DoubleAnimation {
                To = index * 40,
                Duration = TimeSpan.FromSeconds(0.2)
            }
        );
    }

    [RelayCommand]
    private void OnNavigate(NavigationModel item) {
        DeviceContent = item;
    }

    [RelayCommand]
    private void OnUnload() {
        _deviceIocService.Release();
    }

    partial void OnDeviceContentChanged(NavigationModel value)
    {
        // The entry's position in DeviceNavigations gives the border row, and ToList copies the
        // array so IndexOf can be used.
        var index = DeviceNavigations.ToList().IndexOf(value);
        SetSecondaryCurrentPage(index);
        // GetRequiredService throws if the view type is not registered with the provider.
        DeviceControl = _services.GetRequiredService(value.Type);
    }
}
}
