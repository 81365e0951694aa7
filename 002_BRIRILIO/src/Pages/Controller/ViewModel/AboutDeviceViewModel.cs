using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using BRIRILIO.Controls.Dialogs;
using BRIRILIO.Helper;
using BRIRILIO.Protocol.Controller;
using BRIRILIO.Protocol.Controller.Updater;
using HandyControl.Properties.Langs;

namespace BRIRILIO.Pages.Controller.ViewModel;

/// <summary>
/// 关于设备
/// </summary>
public partial class AboutDeviceViewModel : ObservableObject
{
    private readonly ControllerBRIRILIODevice _device;

    public AboutDeviceViewModel(ControllerDeviceIocService deviceIocService)
    {
        _device = deviceIocService.Device;
    }

    public string DeviceName => _device.DeviceName;

    public string OriginalDeviceName => _device.OriginalDeviceName;

    public Version Version => _device.Version;

    /// <summary>
    /// The result of the last firmware check.
    /// </summary>
    [ObservableProperty] private string _versionStatus;

    /// <summary>
    /// Asks the update server for this model's entry; newer firmware is offered in the update log
    /// dialog, whose apply runs the firmware upgrade.
    /// </summary>
    [RelayCommand]
    public async Task CheckDeviceVersion()
    {
        using var helper = new UpdateHelper(_device.OriginalDeviceName);
        if (!await helper.Connect())
        {
            VersionStatus = LangProvider.GetLang("AboutDeviceViewModelCheckFailed");
            return;
        }
        if (!helper.VersionCheck(_device.Version))
        {
            VersionStatus = LangProvider.GetLang("AboutDeviceViewModelLatest");
            return;
        }

        VersionStatus = string.Format(LangProvider.GetLang("AboutDeviceViewModelNewVersion"), helper.Version);
        var downloadUrl = helper.fullDownloadUrl;
        DialogHelper.ShowDialog(new UpdateLogDialog(helper, "AboutDeviceViewNewVersion", "AboutDeviceViewUpgrade", "Cancel", async () =>
        {
            using var updater = new FirmwareUpdater(_device, downloadUrl);
            await updater.UpgradeAsync();
        }));
    }
}
