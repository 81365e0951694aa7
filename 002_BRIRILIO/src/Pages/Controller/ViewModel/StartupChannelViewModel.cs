/*
 * Runs the startup channel page: it lists the service's channels and lets the user reassign a
 * channel's device, verify a channel, or highlight the selected one. All of this goes through
 * ControllerDeviceIocService and its Worker. Each command opens a dialog through DialogHelper and
 * wires its events to close the dialog and, where needed, end the worker's main job.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using BRIRILIO.Controls.Dialogs;
using BRIRILIO.Helper;
using BRIRILIO.Model.Controller.ViewObject;
using BRIRILIO.Protocol.Controller;
using HandyControl.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace BRIRILIO.Pages.Controller.ViewModel
{
    public partial class StartupChannelViewModel : ObservableObject
    {
        public StartupChannelViewModel(ControllerDeviceIocService deviceIocService)
        {
            this.deviceIocService = deviceIocService;
        }

        //私有成员

        //接口服务对象
        private ControllerDeviceIocService deviceIocService;

        //公共成员

        //当前配置的通道数组
        public ChannelModel[] Channels => deviceIocService.Channels;

        //当前选中的通道
        [ObservableProperty]
        private ChannelModel currentChannel;

        //修改设备
        [RelayCommand]
        private void OnSelectDevice(ChannelModel channel)
        {
            var dialog = new DeviceSelectionDialog(deviceIocService.RGBDevices);
            dialog.Selection += (s, e) =>
            {
                DialogHelper.CloseDialog();
                // The dialog is closed and the worker's main job is ended before the channel is
                // changed.
                deviceIocService.Worker.ExitMain();
                // The dialog reports either a device model, which supplies its own LED and device
                // counts, or a bare LED count. A bare count falls back to the first device of type
                // 0 with a device count of 1. CommitEdit runs only in these two cases, so any
                // other value leaves the channel unchanged.
                if (e.Info is RGBDeviceModel device)
                {
                    channel.Device = device;
                    channel.LedCount = device.DeviceLedCount;
                    channel.DeviceCountWithoutUpdate = device.DefaultDeviceCount;
                    channel.CommitEdit();
                }
                else if (e.Info is ushort ledCount)
                {
                    channel.Device = deviceIocService.RGBDevices.FirstOrDefault(x => x.DeviceType == 0);
                    channel.LedCount = ledCount;
                    channel.DeviceCountWithoutUpdate = 1;
                    channel.CommitEdit();
                }
            };
            dialog.Cancel += (s, e) =>
            {
                DialogHelper.CloseDialog();
            };
            DialogHelper.ShowDialog(dialog);
        }

        //验证指定通道
        [RelayCommand]
        private void OnVerifyChannel(ChannelModel channel)
        {
            var dialog = new ChannelVerifyDialog(channel, deviceIocService.Worker);
            dialog.Exit += (s, e) =>
            {
                deviceIocService.Worker.ExitMain();
                DialogHelper.CloseDialog();
            };
            dialog.Search += (s, e) =>
            {
                // Each search request passes the channel and the dialog's info to the worker. The
                // worker's main job is ended only when the dialog exits.
                deviceIocService.Worker.DoSearchJob(channel, e.Info);
            };
            DialogHelper.ShowDialog(dialog);
        }

        //界面被激活时
        [RelayCommand]
        private async Task OnLoaded()
        {
            // Loading is handed to StartupEffectViewModel's read routine, with null as its
            // argument.
            await deviceIocService.StartupEffectViewModel.ReadAllDataLoadingAsync(null);
        }

        //设置选中通道的同时，控制设备进入呼吸灯模式
        partial void OnCurrentChannelChanged(ChannelModel value)
        {
            // This hook is generated from [ObservableProperty] and is called after the selection
            // changes, with 3000 passed as the timeout.
            deviceIocService.Worker.DoBreatheJobTimeout(value, 3000);
        }
    }
}
