/*
 * Reads and writes the fan working mode of the controller device and keeps the chosen sensor tied
 * to the chosen fan curve. A read sets CurrentMode to the mode whose Type matches what the device
 * reports, while a user change of CurrentMode writes that mode and then reads it back. Two guard
 * flags, _onUpdateCurve and _oUpdateMode, silence the change handlers while the code sets
 * properties itself, so an internal update neither re-saves a curve nor writes the mode back to
 * the device. The Loaded command does the first read, and CheckOnboard does a read that also warns
 * when the reported mode type is not 0.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using BRIRILIO.FxModel;
using BRIRILIO.Helper;
using BRIRILIO.Model;
using BRIRILIO.Model.Controller;
using BRIRILIO.Model.Controller.Fan;
using BRIRILIO.Model.Controller.ViewObject;
using BRIRILIO.Protocol;
using BRIRILIO.Protocol.Controller;
using HandyControl.Controls;
using HandyControl.Properties.Langs;
using Point = System.Windows.Point;
using ModeModel = BRIRILIO.Model.Controller.ViewObject.ModeModel;

namespace BRIRILIO.Pages.Controller.ViewModel;

/// <summary>
/// 工作模式
/// </summary>
public partial class ModeSwitchViewModel : ObservableObject
{
    private readonly ControllerDeviceIocService _deviceIocService;

    public SensorModel[] Sensors => App.Monitor.Sensors;

    public FanModel[] Fans => _deviceIocService.Device.Fans;

    public ModeModel[] Modes => _deviceIocService.Modes;

    [ObservableProperty] private SensorModel _currentSensor;

    private bool _onUpdateCurve;

    [ObservableProperty] private FanCurveModel _currentCurve;

    [ObservableProperty] private ModeModel _currentMode;

    private bool _oUpdateMode;

    public bool ShowFanControl => Fans.Length != 0;

    public ModeSwitchViewModel(ControllerDeviceIocService deviceIocService)
    {
        _deviceIocService = deviceIocService;
        // First() needs DeviceInfo.FanCurves to hold at least one curve; this assignment also
        // fires OnCurrentCurveChanged, which copies that curve's sensor into CurrentSensor.
        CurrentCurve = DeviceInfo.FanCurves.First();
    }

    [RelayCommand]
    private void OnSave()
    {
        _deviceIocService.StartupEffectViewModel.SaveCommand!.Execute(null);
    }

    public async Task WriteThenUpdateWithLoadingAsync()
    {
        if (CurrentMode is null)
        {
            return;
        }

        await DialogHelper.Loading(() =>
        {
            // Runs inside the loading dialog, then waits 200 ms before reporting a failed write.
            var isWrite = _deviceIocService.Device.WriteFansData(CurrentMode.Type);
            Thread.Sleep(200);
            if (!isWrite)
            {
                GrowlHelper.Error(LangProvider.Instance.ModeSwitchViewModelMsg2);
            }
        });

        // The read-back runs even after a failed write, so CurrentMode ends up matching what the
        // device actually reports.
        await ReadWithLoadingAsync();
    }

    private async Task ReadWithLoadingAsync(bool checkOnboard = false)
    {
        await DialogHelper.Loading(() =>
        {
            var isRead = _deviceIocService.Device.ReadFansData(out var modeType);
            if (isRead)
            {
                if (checkOnboard)
                {
                    if (modeType != 0)
                    {
                        GrowlHelper.Warning(LangProvider.Instance.ModeSwitchViewModelNeedOpenOnboard);
                    }
                }

                // Guard keeps this assignment from reaching OnCurrentModeChanged and writing the
                // mode straight back; FirstOrDefault yields null when no mode has the reported
                // type.
                _oUpdateMode = true;
                CurrentMode = _deviceIocService.Modes.FirstOrDefault(x => x.Type == modeType);
                _oUpdateMode = false;
            }

            Thread.Sleep(200);
            if (!isRead)
            {
                GrowlHelper.Error(LangProvider.Instance.ModeSwitchViewModelMsg1);
            }
        });
    }

    public async Task CheckOnboard()
    {
        await ReadWithLoadingAsync(true);
    }

    partial void OnCurrentSensorChanged(SensorModel value)
    {
        // Skipped while OnCurrentCurveChanged is copying the new curve's sensor, so switching
        // curves does not save that curve again with its own sensor.
        if (_onUpdateCurve)
            return;
        if (CurrentSensor is not null && CurrentCurve is not null)
        {
            CurrentCurve.Sensor = CurrentSensor;
            CurrentCurve.Save();
        }
    }

    partial void OnCurrentCurveChanged(FanCurveModel value)
    {
        _onUpdateCurve = true;
        CurrentSensor = value.Sensor;
        _onUpdateCurve = false;
    }

    partial void OnCurrentModeChanged(ModeModel value)
    {
        if (_oUpdateMode)
            return;
        // Not awaited: the write and read-back run on their own while the setter returns at once.
        WriteThenUpdateWithLoadingAsync();
    }

    [RelayCommand]
    private async Task OnLoaded()
    {
        await ReadWithLoadingAsync();
    }
}
