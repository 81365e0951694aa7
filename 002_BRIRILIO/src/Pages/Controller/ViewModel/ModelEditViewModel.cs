/*
 * Loads LED layout models and test-font shapes from JSON files, writes them to the controller, or
 * opens editor dialogs for them. Devices narrows the RGB devices to types RA1 through RA4, and
 * TestFonts narrows the font modes to TF1 through TF4. Each write parses the file, sends the
 * result through the device service inside a loading dialog and shows one success or error
 * message. A file that fails to parse gets the same error as a failed write, because the loaders
 * catch every exception and return false. After a model is written from a file or saved in the
 * editor, every listed device's model is read again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using BRIRILIO.FxModel;
using BRIRILIO.Helper;
using BRIRILIO.Model.Controller.Fan;
using BRIRILIO.Model.Controller.ViewObject;
using BRIRILIO.Protocol;
using BRIRILIO.Protocol.Controller;
using HandyControl.Properties.Langs;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Point = System.Windows.Point;

namespace BRIRILIO.Pages.Controller.ViewModel;

/// <summary>
/// 模型编辑
/// </summary>
public partial class ModelEditViewModel : ObservableObject
{
    private readonly ControllerDeviceIocService _deviceIocService;
    private readonly IServiceProvider _services;

    public ModelEditViewModel(
        ControllerDeviceIocService deviceIocService,
        IServiceProvider services
    )
    {
        _deviceIocService = deviceIocService;
        _services = services;
    }

    /// <summary>
    /// Rebuilt on each access; both ends of the type range are inclusive.
    /// </summary>
    public RGBDeviceModel[] Devices =>
        _deviceIocService
            .RGBDevices.Where(x => (EDeviceType)x.DeviceType is >= EDeviceType.RA1 and <= EDeviceType.RA4)
            .ToArray();

    public ModeModel[] TestFonts =>
        DeviceInfo.TestFonts.Where(x => (EDeviceType)x.Type is >= EDeviceType.TF1 and <= EDeviceType.TF4)
            .ToArray();

    [RelayCommand]
    private async Task OnDeviceEdit(RGBDeviceModel rgb)
    {
        OpenFileDialog openFileDialog = new OpenFileDialog
        {
            Filter = "Model|*.json",
            InitialDirectory = Path.Combine(AppContext.BaseDirectory, "SRGBPlugins", "WhirlwindFX", "Components"),
        };
        if (openFileDialog.ShowDialog() is true)
        {
            await WriteModelLoadingAsync(rgb, openFileDialog.FileName);
            await ReadModelsLoadingAsync();
        }
    }

    /// <summary>
    /// Expects an object such as
    /// {"LedCoordinates":[[0,0],[1,0]],"Width":2,"Height":1,"LedCount":2}, which gives two points.
    /// Any missing key or value that cannot be converted throws, is caught, and returns false with
    /// points null. LedCount is taken as given and not compared with the number of coordinates.
    /// </summary>
    private bool LoadPoints(string file, out Point[] points, out ushort ledCount, out ushort width, out ushort height)
    {
        points = null!;
        ledCount = 0;
        width = 0;
        height = 0;
        try
        {
            var xy = new List<Point>();
            var data = JObject.Parse(File.ReadAllText(file));
            foreach (JArray array in (JArray)data["LedCoordinates"]!)
            {
                // Each entry must itself be an array; only its first two elements are used.
                var x = (int)array[0];
                var y = (int)array[1];
                xy.Add(new Point(x, y));
            }

            width = (ushort)data["Width"]!;
            height = (ushort)data["Height"]!;
            ledCount = (ushort)data["LedCount"]!;
            points = xy.ToArray();
            return true;
        }
        catch
        {
            // ignored
        }

        return false;
    }

    private async Task WriteModelLoadingAsync(RGBDeviceModel rgb, string fileName)
    {
        await DialogHelper.Loading(() =>
        {
            var isLoad = LoadPoints(fileName, out var points, out var ledCount, out var width, out var height);
            if (isLoad)
            {
                // The write is tried only when parsing worked; reusing isLoad lets one message
                // cover both steps.
                isLoad = _deviceIocService.WriteModelData(rgb, points, ledCount, width, height);
            }

            Thread.Sleep(500);
            if (isLoad)
            {
                GrowlHelper.Success(LangProvider.Instance.ModelEditViewModelMsg1);
            }
            else
            {
                GrowlHelper.Error(LangProvider.Instance.ModelEditViewModelMsg2);
            }
        });
    }

    [RelayCommand]
    private async Task OnTestFontEdit(ModeModel mode)
    {
        OpenFileDialog openFileDialog = new OpenFileDialog
        {
            Filter = "Shape|*.json",
            InitialDirectory = Path.Combine(AppContext.BaseDirectory, "DEV_LED_MAP", "Shape_MAP"),
        };
        if (openFileDialog.ShowDialog() is true)
        {
            await WriteTestFontLoadingAsync(mode, openFileDialog.FileName);
        }
    }

    [RelayCommand]
    private void OnTestFontEditor(ModeModel mode)
    {
        // ActivatorUtilities passes the device service and mode as explicit arguments and takes
        // any other constructor arguments from the service provider.
        DialogHelper.ShowDialog(new ShapeEditorView(ActivatorUtilities.CreateInstance<ShapeEditorViewModel>(_services, _deviceIocService, mode)));
    }

    /// <summary>
    /// Accepts either an object with a ShapeMapping array or a bare array of int arrays. It turns
    /// these into at most 32 rows of 64 flags, where only the value 1 becomes true. Short rows are
    /// padded with false and long rows are cut off, so [1,0,2] becomes true, false, false followed
    /// by 61 false.
    /// </summary>
    private bool LoadTestFont(string fileName, out bool[][] datas)
    {
        datas = null!;
        try
        {
            var json = File.ReadAllText(fileName);
            int[][] array;
            if ((JToken.Parse(json) as JObject)?["ShapeMapping"] is JArray arr)
            {
                array = arr.ToObject<int[][]>()!;
            }
            else
            {
                array = JsonConvert.DeserializeObject<int[][]>(json)!;
            }

            var list = new List<bool[]>();
            foreach (int[] item in array)
            {
                // Rows past the 32nd are dropped; a file with fewer rows gives a shorter result.
                if (list.Count == 32)
                {
                    break;
                }

                var data = new bool[64];
                var seg = item.Take(data.Length).Select(x => x == 1).ToArray();
                Array.Copy(seg, data, seg.Length);
                list.Add(data);
            }

            datas = list.ToArray();
            return true;
        }
        catch
        {
            // ignored
        }

        return false;
    }

    private async Task WriteTestFontLoadingAsync(ModeModel mode, string fileName)
    {
        await DialogHelper.Loading(() =>
        {
            var isLoad = LoadTestFont(fileName, out var datas);
            if (isLoad)
            {
                isLoad = _deviceIocService.WriteTestFontData(mode, datas);
            }

            Thread.Sleep(500);
            if (isLoad)
            {
                GrowlHelper.Success(LangProvider.Instance.ModelEditViewModelMsg1);
            }
            else
            {
                GrowlHelper.Error(LangProvider.Instance.ModelEditViewModelMsg2);
            }
        });
    }

    [RelayCommand]
    private void OnDeviceEditor(RGBDeviceModel rgb)
    {
        var vm = ActivatorUtilities.CreateInstance<ModelEditorViewModel>(_services, _deviceIocService, rgb);
        var dialog = new ModelEditorView(vm);
        // The editor gets its hosting dialog and a callback that reads all models again once a
        // save finishes.
        vm.ParentDialog = dialog;
        vm.OnSaveCompleted = async () =>
        {
            await ReadModelsLoadingAsync();
        };

        DialogHelper.ShowDialog(dialog);
    }

    private async Task ReadModelsLoadingAsync()
    {
        await DialogHelper.Loading(() =>
        {
            var isRead = true;
            // Stops at the first device that fails, so later devices are not read; an empty
            // Devices list counts as success.
            foreach (var device in Devices)
            {
                var read = _deviceIocService.ReadModelData(device);
                if (!read)
                {
                    isRead = false;
                    break;
                }
            }

            Thread.Sleep(500);
            if (!isRead)
            {
                GrowlHelper.Error(LangProvider.Instance.ModelEditViewModelMsg3);
            }
        });
    }

    [RelayCommand]
    private async Task OnLoaded()
    {
        await ReadModelsLoadingAsync();
    }
}
