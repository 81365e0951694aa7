/*
 * A WPF view model that shows and edits a lighting controller's effect settings, either for the
 * selected channel or for one shared effect held in FastEffect. The IsFastData flag picks which of
 * the two models every effect property reads and writes. Each property setter pushes the change to
 * the device through the device service and then reads the device state back, so the screen shows
 * what the device reports. The view model also edits a custom rainbow gradient, saves at most once
 * per 30 seconds per vendor/product id, and exports or imports channel layouts and effects as
 * indented JSON.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using BRIRILIO.Controls.Dialogs;
using BRIRILIO.Converters;
using BRIRILIO.Helper;
using BRIRILIO.Model.Controller.Entity;
using BRIRILIO.Model.Controller.Export;
using BRIRILIO.Model.Controller.Enum;
using BRIRILIO.Model.Controller.View;
using BRIRILIO.Model.Controller.ViewObject;
using BRIRILIO.Protocol;
using BRIRILIO.Protocol.Controller;
using Microsoft.Win32;
using HandyControl.Data;
using HandyControl.Properties.Langs;
using Newtonsoft.Json;
using ColorPicker = HandyControl.Controls.ColorPicker;

namespace BRIRILIO.Pages.Controller.ViewModel;

public partial class StartupEffectViewModel : ObservableObject
{
    /// <summary>
    /// Service that supplies the channels, effect types and device info, and does every device
    /// read, write and save this view model issues.
    /// </summary>
    private readonly ControllerDeviceIocService _deviceIocService;
    /// <summary>
    /// Static, so the save throttle is shared by every instance and outlives this view model. It is
    /// keyed by vendor and product id and updated only after a successful save.
    /// </summary>
    private static readonly Dictionary<string, DateTime> _lastSaveTimes = new();

    public StartupEffectViewModel(ControllerDeviceIocService deviceIocService)
    {
        _deviceIocService = deviceIocService;
        FastEffect = new EffectSettingModel();
        // Assigning the backing field rather than the generated property skips OnChannelChanged,
        // so building the view model does no device I/O. First() throws if the service has no
        // channels.
        _channel = _deviceIocService.Channels.First();
    }

    /// <summary>
    /// The last rainbow style is treated as the user-editable one; the rainbow dialog, reads and
    /// imports all replace its ColorNodes.
    /// </summary>
    private RainbowModel CustomRainbow => DeviceInfo.RainbowStyles.Last();

    public ChannelModel[] Channels => _deviceIocService.Channels;

    public EffectTypeModel[] EffectTypes => _deviceIocService.EffectTypes;

    public EffectSettingModel FastEffect { get; }

    /// <summary>
    /// Switches every effect property between FastEffect and Channel.Effect. The
    /// NotifyPropertyChangedFor list makes bindings re-read all of them from the newly selected
    /// source.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EffectType))]
    [NotifyPropertyChangedFor(nameof(RainbowStyle))]
    [NotifyPropertyChangedFor(nameof(RainbowGradient))]
    [NotifyPropertyChangedFor(nameof(RandomColor))]
    [NotifyPropertyChangedFor(nameof(LinkRGB))]
    [NotifyPropertyChangedFor(nameof(EffectSpeed))]
    [NotifyPropertyChangedFor(nameof(Color1))]
    [NotifyPropertyChangedFor(nameof(Color2))]
    [NotifyPropertyChangedFor(nameof(Color3))]
    [NotifyPropertyChangedFor(nameof(Color4))]
    [NotifyPropertyChangedFor(nameof(EffectWidth))]
    private bool _isFastData;

    /// <summary>
    /// Writes the current channel in the new mode, then reads everything back.
    /// </summary>
    partial void OnIsFastDataChanged(bool value)
    {
        WriteThenReadWithLoading();
    }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EffectType))]
    [NotifyPropertyChangedFor(nameof(RainbowStyle))]
    [NotifyPropertyChangedFor(nameof(RainbowGradient))]
    [NotifyPropertyChangedFor(nameof(RandomColor))]
    [NotifyPropertyChangedFor(nameof(LinkRGB))]
    [NotifyPropertyChangedFor(nameof(EffectSpeed))]
    [NotifyPropertyChangedFor(nameof(Color1))]
    [NotifyPropertyChangedFor(nameof(Color2))]
    [NotifyPropertyChangedFor(nameof(Color3))]
    [NotifyPropertyChangedFor(nameof(Color4))]
    [NotifyPropertyChangedFor(nameof(EffectWidth))]
    private ChannelModel _channel;

    /// <summary>
    /// Not awaited, so the setter returns before the read finishes. Only the newly selected channel
    /// is read, plus the gradient and fast settings.
    /// </summary>
    partial void OnChannelChanged(ChannelModel value)
    {
        ReadAllDataLoadingAsync(value);
    }

    /// <summary>
    /// Looks up the type whose Data equals the stored effect byte; returns null when the byte
    /// matches no known type.
    /// </summary>
    public EffectTypeModel EffectType
    {
        get
        {
            if (IsFastData)
                return _deviceIocService.EffectTypes.FirstOrDefault(x => x.Data == FastEffect.EffectByte);
            return _deviceIocService.EffectTypes.FirstOrDefault(x => x.Data == Channel.Effect.EffectByte);
        }
        set
        {
            // Reselecting the current type returns here, so no device write happens for a no-op
            // change.
            if (EffectType == value) return;
            if (IsFastData)
                FastEffect.EffectByte = value.Data;
            else
                Channel.Effect.EffectByte = value.Data;
            // Like every setter below, it stores the value in whichever model IsFastData selects,
            // then runs the write-then-read round trip.
            WriteThenReadWithLoading();
        }
    }

    /// <summary>
    /// Unlike EffectType, this setter has no equality check, so setting the same style again still
    /// writes to the device.
    /// </summary>
    public RainbowModel RainbowStyle
    {
        get
        {
            if (IsFastData)
                return DeviceInfo.RainbowStyles.FirstOrDefault(x => x.Data == FastEffect.RainbowStyle);
            return DeviceInfo.RainbowStyles.FirstOrDefault(x => x.Data == Channel.Effect.RainbowStyle);
        }
        set
        {
            if (IsFastData)
                FastEffect.RainbowStyle = value.Data;
            else
                Channel.Effect.RainbowStyle = value.Data;
            WriteThenReadWithLoading();
        }
    }

    public bool RainbowGradient
    {
        get
        {
            if (IsFastData)
                return FastEffect.RainbowGradient;
            return Channel.Effect.RainbowGradient;
        }
        set
        {
            if (IsFastData)
                FastEffect.RainbowGradient = value;
            else
                Channel.Effect.RainbowGradient = value;
            WriteThenReadWithLoading();
        }
    }

    public bool RandomColor
    {
        get
        {
            if (IsFastData)
                return FastEffect.RandomColor;
            return Channel.Effect.RandomColor;
        }
        set
        {
            if (IsFastData)
                FastEffect.RandomColor = value;
            else
                Channel.Effect.RandomColor = value;
            WriteThenReadWithLoading();
        }
    }

    public bool LinkRGB
    {
        get
        {
            if (IsFastData)
                return FastEffect.LinkRGB;
            return Channel.Effect.LinkRGB;
        }
        set
        {
            if (IsFastData)
                FastEffect.LinkRGB = value;
            else
                Channel.Effect.LinkRGB = value;
            WriteThenReadWithLoading();
        }
    }

    public byte EffectSpeed
    {
        get
        {
            if (IsFastData)
                return FastEffect.EffectSpeed;
            return Channel.Effect.EffectSpeed;
        }
        set
        {
            if (IsFastData)
                FastEffect.EffectSpeed = value;
            else
                Channel.Effect.EffectSpeed = value;
            WriteThenReadWithLoading();
        }
    }

    public Color Color1
    {
        get
        {
            if (IsFastData)
                return FastEffect.Color1;
            return Channel.Effect.Color1;
        }
        set
        {
            if (IsFastData)
                FastEffect.Color1 = value;
            else
                Channel.Effect.Color1 = value;
            WriteThenReadWithLoading();
        }
    }

    public Color Color2
    {
        get
        {
            if (IsFastData)
                return FastEffect.Color2;
            return Channel.Effect.Color2;
        }
        set
        {
            if (IsFastData)
                FastEffect.Color2 = value;
            else
                Channel.Effect.Color2 = value;
            WriteThenReadWithLoading();
        }
    }

    public Color Color3
    {
        get
        {
            if (IsFastData)
                return FastEffect.Color3;
            return Channel.Effect.Color3;
        }
        set
        {
            if (IsFastData)
                FastEffect.Color3 = value;
            else
                Channel.Effect.Color3 = value;
            WriteThenReadWithLoading();
        }
    }

    public Color Color4
    {
        get
        {
            if (IsFastData)
                return FastEffect.Color4;
            return Channel.Effect.Color4;
        }
        set
        {
            if (IsFastData)
                FastEffect.Color4 = value;
            else
                Channel.Effect.Color4 = value;
            WriteThenReadWithLoading();
        }
    }

    public byte EffectWidth
    {
        get
        {
            if (IsFastData)
                return FastEffect.EffectWidth;
            return Channel.Effect.EffectWidth;
        }
        set
        {
            if (IsFastData)
                FastEffect.EffectWidth = value;
            else
                Channel.Effect.EffectWidth = value;
            WriteThenReadWithLoading();
        }
    }

    /// <summary>
    /// Disabled is a flags mask and a feature is enabled only when its bit is clear. For example,
    /// Disabled = Speed | Width makes SpeedEnabled and WidthEnabled false while Color1Enabled stays
    /// true. With no EffectType the lifted &amp; yields null, null == None is false, and every flag
    /// reports disabled. These flags are in no NotifyPropertyChangedFor list; they refresh only
    /// through RaiseAllPropertyChanged.
    /// </summary>
    public bool RainbowGradientEnabled =>
        (EffectType?.Disabled & EffectDisabled.RainbowGradient) == EffectDisabled.None;

    public bool RandomColorEnabled => (EffectType?.Disabled & EffectDisabled.RandomColor) == EffectDisabled.None;

    public bool SyncEnabled => (EffectType?.Disabled & EffectDisabled.Sync) == EffectDisabled.None;

    public bool SpeedEnabled => (EffectType?.Disabled & EffectDisabled.Speed) == EffectDisabled.None;

    public bool WidthEnabled => (EffectType?.Disabled & EffectDisabled.Width) == EffectDisabled.None;

    public bool Color1Enabled => (EffectType?.Disabled & EffectDisabled.Color1) == EffectDisabled.None;

    public bool Color2Enabled => (EffectType?.Disabled & EffectDisabled.Color2) == EffectDisabled.None;

    public bool Color3Enabled => (EffectType?.Disabled & EffectDisabled.Color3) == EffectDisabled.None;

    public bool Color4Enabled => (EffectType?.Disabled & EffectDisabled.Color4) == EffectDisabled.None;

    public bool RainbowStyleEnabled =>
        (EffectType?.Disabled & EffectDisabled.RainbowStyle) == EffectDisabled.None;

    public PowerTimeModel PowerTime => _deviceIocService.PowerTime;

    /// <summary>
    /// Opens the gradient editor on the custom rainbow. Cancel only closes it. Confirm closes it
    /// and then, inside the loading action, stores the new nodes locally before writing them. The
    /// local nodes therefore change even when the device write fails.
    /// </summary>
    [RelayCommand]
    private void OnRainbowDrag()
    {
        var dialog = new RainbowCustomDialog(CustomRainbow);
        dialog.Canceled += (s, e) => { DialogHelper.CloseDialog(); };
        dialog.Determined += (s, e) =>
        {
            DialogHelper.CloseDialog();
            DialogHelper.Loading(() =>
            {
                Thread.Sleep(500);
                CustomRainbow.ColorNodes = e.Info;
                if (_deviceIocService.WriteGradientColors(e.Info))
                    GrowlHelper.Success(LangProvider.Instance.RainbowCustomDialogSuccessMsg);
                else
                    GrowlHelper.Error(LangProvider.Instance.RainbowCustomDialogFailedMsg);
            });
        };
        DialogHelper.ShowDialog(dialog);
    }

    /// <summary>
    /// Because this is async void, setters cannot await it and return at once. The read runs only
    /// after the write completes, so it reflects the written state.
    /// </summary>
    public async void WriteThenReadWithLoading()
    {
        await WriteChannelDataLoadingAsync(Channel, IsFastData);
        await ReadAllDataLoadingAsync(Channel);
    }

    /// <summary>
    /// A null channel makes the channel read cover every channel. The effect read always follows.
    /// </summary>
    public async Task ReadAllDataLoadingAsync(ChannelModel? channel = null)
    {
        await ReadChannelDataLoadingAsync(channel);
        await ReadEffectDataLoadingAsync();
    }

    /// <summary>
    /// 读取控制器程序模式下的彩虹数据和灯效设置数据
    /// </summary>
    public async Task ReadEffectDataLoadingAsync()
    {
        // Gradient and fast-setting failures are merged into one error message. Properties are
        // raised even on failure, so the UI shows whatever was read. Fast settings are fetched
        // only in fast mode.
        await DialogHelper.Loading(() =>
        {
            var success = true;
            if (_deviceIocService.ReadGradientColors(out var stylePoints))
                CustomRainbow.ColorNodes = stylePoints;
            else
                success = false;
            if (IsFastData && !_deviceIocService.ReadFastSettingDeviceData(FastEffect))
                success = false;
            RaiseAllPropertyChanged();
            if (!success) GrowlHelper.Error(LangProvider.Instance.StartupEffectViewModelReadFailed);
        });
    }

    /// <summary>
    /// The flag is set inside the loading action and returned after it is awaited. When reading all
    /// channels it stops at the first failure, so later channels keep their previous data.
    /// </summary>
    public async Task<bool> ReadChannelDataLoadingAsync(ChannelModel? channel = null)
    {
        var result = true;
        await DialogHelper.Loading(() =>
        {
            Thread.Sleep(200);
            if (channel != null)
            {
                if (!_deviceIocService.ReadChannelData(channel)) result = false;
            }
            else
            {
                foreach (var item in Channels)
                    if (!_deviceIocService.ReadChannelData(item))
                    {
                        result = false;
                        break;
                    }
            }

            Thread.Sleep(200);
            if (!result) GrowlHelper.Error(LangProvider.Instance.StartupEffectViewModelReadFailed);
        });
        return result;
    }

    public async Task WriteChannelDataLoadingAsync(ChannelModel channel, bool isFastData)
    {
        await DialogHelper.Loading(() =>
        {
            // Passes FastEffect only in fast mode and null otherwise, so the service decides which
            // effect to send from that argument.
            var effect = isFastData ? FastEffect : null;
            var result = _deviceIocService.WriteDeviceData(channel, effect);
            Thread.Sleep(200);
            if (!result) GrowlHelper.Error(LangProvider.Instance.StartupEffectViewModelWriteFailed);
        });
    }

    [RelayCommand]
    private async Task OnSave()
    {
        // 检查防刷新
        var deviceKey = $"{_deviceIocService.Device.Info.DeviceVendorId}-{_deviceIocService.Device.Info.DeviceProductId}";
        if (_lastSaveTimes.TryGetValue(deviceKey, out var lastSaveTime))
        {
            var timeSinceLastSave = DateTime.Now - lastSaveTime;
            // Example: saved 12.7 s ago gives (int)(30 - 12.7) = 17 remaining seconds. Truncation
            // means 29.6 s ago reports 0 but is still refused.
            if (timeSinceLastSave.TotalSeconds < 30)
            {
                var remainingSeconds = (int)(30 - timeSinceLastSave.TotalSeconds);
                GrowlHelper.Warning(string.Format(LangProvider.Instance.StartupEffectViewModelSaveTooFrequent, remainingSeconds));
                return;
            }
        }

        await DialogHelper.Loading(() =>
        {
            var result = _deviceIocService.Save();
            Thread.Sleep(500);
            if (result)
            {
                // The timestamp is recorded only on success, so a failed save can be retried at
                // once.
                _lastSaveTimes[deviceKey] = DateTime.Now;
                GrowlHelper.Success(LangProvider.Instance.StartupEffectViewModelSaveSuccess);
            }
            else
            {
                GrowlHelper.Error(LangProvider.Instance.StartupEffectViewModelSaveFailed);
            }
        });
    }

    [RelayCommand]
    private async Task OnExport()
    {
        // The file is chosen first, then all channels are re-read; any read failure aborts before
        // anything is written. The rainbow nodes come from the cached custom style without a fresh
        // read. A channel with no device exports DeviceType 0.
        var sfd = new SaveFileDialog();
        sfd.Filter = "配置文件|*.json";
        if (sfd.ShowDialog() != true) return;
        var file = sfd.FileName;
        if (!await ReadChannelDataLoadingAsync()) return;
        var model = new ExportRoot
        {
            RainbowColorNodes = CustomRainbow.ColorNodes,
            Channels = _deviceIocService.Channels.Select(x => new ExportChannel
            {
                Index = x.Index,
                Effect = x.Effect,
                DeviceType = x.Device?.DeviceType ?? 0,
                DeviceCount = x.DeviceCount,
                LedCount = x.LedCount,
                DeviceWidth = x.DeviceWidth,
                DeviceHeight = x.DeviceHeight,
                DeviceAngle = x.DeviceAngle,
                DeviceMultiple = x.DeviceMultiple,
                DeviceX = x.DeviceX,
                DeviceY = x.DeviceY,
                MirrorY = x.MirrorY
            }).ToArray()
        };
        // MediaColorConverter is also passed on import, so Color values round-trip in the same
        // format.
        var json = JsonConvert.SerializeObject(model, Formatting.Indented, new MediaColorConverter());
        File.WriteAllText(file, json);
    }

    [RelayCommand]
    private async Task OnImport()
    {
        // Reading, deserializing and applying all sit inside the try. Any exception, such as a
        // malformed file or a null root or Channels, ends in the single import-failed message.
        var ofd = new OpenFileDialog();
        ofd.Filter = "配置文件|*.json";
        if (ofd.ShowDialog() != true) return;
        var file = ofd.FileName;
        ExportRoot root;
        try
        {
            var json = File.ReadAllText(file);
            root = JsonConvert.DeserializeObject<ExportRoot>(json, new MediaColorConverter());

            await DialogHelper.Loading(() =>
            {
                // 关闭动态颜色设置
                IsFastData = false;
                // 添加灯效设置到通道模型
                foreach (var export in root.Channels.OrderBy(x => x.Order))
                {
                    var channel = Channels.FirstOrDefault(channel => channel.Index == export.Index);
                    if (channel == null) continue;
                    export.Effect.CopyTo(channel.Effect);
                    // Null when no known RGB device has the exported type.
                    channel.Device = _deviceIocService.RGBDevices.FirstOrDefault(x => x.DeviceType == export.DeviceType);
                    channel.DeviceCountWithoutUpdate = export.DeviceCount;
                    channel.LedCount = export.LedCount;
                    channel.DeviceWidth = export.DeviceWidth;
                    channel.DeviceHeight = export.DeviceHeight;
                    channel.DeviceAngle = export.DeviceAngle;
                    channel.DeviceMultiple = export.DeviceMultiple;
                    channel.DeviceXWithoutUpdate = export.DeviceX;
                    channel.DeviceYWithoutUpdate = export.DeviceY;
                    channel.MirrorYWithoutUpdate = export.MirrorY;
                    // Refreshes the channel's own bindings after all fields are assigned.
                    channel.RaiseAllPropertyChanged();
                    // Each channel is written with its own effect as soon as it is filled in. The
                    // result is ignored, so a failed write raises no message.
                    _deviceIocService.WriteDeviceData(channel, null);
                }

                // A file without rainbow nodes leaves the current custom gradient on the host and
                // device unchanged.
                if (root.RainbowColorNodes != null)
                {
                    CustomRainbow.ColorNodes = root.RainbowColorNodes;
                    _deviceIocService.WriteGradientColors(root.RainbowColorNodes);
                }

                RaiseAllPropertyChanged();
                Thread.Sleep(500);
            });
        }
        catch
        {
            GrowlHelper.Error(LangProvider.Instance.StartupEffectViewModelImportFailed);
        }
    }

    [RelayCommand]
    private async Task OnLoaded()
    {
        await ReadAllDataLoadingAsync();
        await _deviceIocService.ModeSwitchViewModel.CheckOnboard();
        await _deviceIocService.AboutDeviceViewModel.CheckDeviceVersion();
        await SoftwareHelper.DetectSoftware();
    }

    public void RaiseAllPropertyChanged()
    {
        // An empty property name tells WPF bindings that every property changed. This includes the
        // *Enabled flags, which nothing else notifies.
        OnPropertyChanged(string.Empty);
    }
}
