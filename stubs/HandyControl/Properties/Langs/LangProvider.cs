// Stand-in for HandyControl: the program's texts, read from Langs/<code>.json beside the running
// executable ({ "Name": "...", "Texts": { "<key>": "<text>" } }); a key with no text answers the key.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace HandyControl.Properties.Langs;

public interface ILangConfig
{
    string LangCode { get; }

    string Name { get; }
}

public class LangProvider : INotifyPropertyChanged
{
    private sealed class LangConfig : ILangConfig
    {
        public string LangCode { get; set; }

        public string Name { get; set; }

        public Dictionary<string, string> Texts { get; set; } = new();
    }

    public static LangProvider Instance { get; } = new();

    private LangProvider()
    {
        var folder = Path.Combine(AppContext.BaseDirectory, "Langs");
        Languages = Directory.Exists(folder)
            ? Directory.GetFiles(folder, "*.json").Select(file =>
            {
                var lang = JsonSerializer.Deserialize<LangConfig>(File.ReadAllText(file));
                lang.LangCode = Path.GetFileNameWithoutExtension(file);
                return (ILangConfig)lang;
            }).ToArray()
            : [];
    }

    public event EventHandler LangChanged;

    public event PropertyChangedEventHandler PropertyChanged;

    public ILangConfig[] Languages { get; }

    public ILangConfig CurrentLang { get; private set; }

    public string this[string key] => GetLang(key);

    public static string GetLang(string key) =>
        Instance.CurrentLang is LangConfig lang && lang.Texts.TryGetValue(key, out var text) ? text : key;

    internal void SetLang(string langCode)
    {
        CurrentLang = Languages.FirstOrDefault(x => x.LangCode == langCode) ?? Languages.FirstOrDefault();
        // An empty name refreshes every text bound to this provider.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        LangChanged?.Invoke(this, EventArgs.Empty);
    }

    public string DeviceViewDeviceDisconnected => GetLang(nameof(DeviceViewDeviceDisconnected));

    public string FanModelFixed => GetLang(nameof(FanModelFixed));

    public string ModeSwitchViewModelMsg1 => GetLang(nameof(ModeSwitchViewModelMsg1));

    public string ModeSwitchViewModelMsg2 => GetLang(nameof(ModeSwitchViewModelMsg2));

    public string ModeSwitchViewModelNeedOpenOnboard => GetLang(nameof(ModeSwitchViewModelNeedOpenOnboard));

    public string ModelEditViewModelMsg1 => GetLang(nameof(ModelEditViewModelMsg1));

    public string ModelEditViewModelMsg2 => GetLang(nameof(ModelEditViewModelMsg2));

    public string ModelEditViewModelMsg3 => GetLang(nameof(ModelEditViewModelMsg3));

    public string ModelEditorViewModelLoadImageFailed => GetLang(nameof(ModelEditorViewModelLoadImageFailed));

    public string ModelEditorViewModelNeedLedPoint => GetLang(nameof(ModelEditorViewModelNeedLedPoint));

    public string ModelEditorViewModelNeedProductName => GetLang(nameof(ModelEditorViewModelNeedProductName));

    public string ModelEditorViewModelOpenFileFailed => GetLang(nameof(ModelEditorViewModelOpenFileFailed));

    public string ModelEditorViewModelOpenLocalImageTitle => GetLang(nameof(ModelEditorViewModelOpenLocalImageTitle));

    public string ModelEditorViewModelSaveFileFailed => GetLang(nameof(ModelEditorViewModelSaveFileFailed));

    public string ModelEditorViewModelSaveFileSuccess => GetLang(nameof(ModelEditorViewModelSaveFileSuccess));

    public string ModelEditorViewModelShiftDownBlocked => GetLang(nameof(ModelEditorViewModelShiftDownBlocked));

    public string ModelEditorViewModelShiftLeftBlocked => GetLang(nameof(ModelEditorViewModelShiftLeftBlocked));

    public string ModelEditorViewModelShiftRightBlocked => GetLang(nameof(ModelEditorViewModelShiftRightBlocked));

    public string ModelEditorViewModelShiftUpBlocked => GetLang(nameof(ModelEditorViewModelShiftUpBlocked));

    public string PawnIONeedInstall => GetLang(nameof(PawnIONeedInstall));

    public string PawnIONeedUpdate => GetLang(nameof(PawnIONeedUpdate));

    public string PawnIOWarning => GetLang(nameof(PawnIOWarning));

    public string RGBControllerServiceDetected => GetLang(nameof(RGBControllerServiceDetected));

    public string RainbowCustomDialogFailedMsg => GetLang(nameof(RainbowCustomDialogFailedMsg));

    public string RainbowCustomDialogMaxNodeMsg => GetLang(nameof(RainbowCustomDialogMaxNodeMsg));

    public string RainbowCustomDialogMinNodeMsg => GetLang(nameof(RainbowCustomDialogMinNodeMsg));

    public string RainbowCustomDialogSuccessMsg => GetLang(nameof(RainbowCustomDialogSuccessMsg));

    public string SearchLEDModelFixed => GetLang(nameof(SearchLEDModelFixed));

    public string SettingViewModelUpdateAvailable => GetLang(nameof(SettingViewModelUpdateAvailable));

    public string SettingViewModelUpdateFail => GetLang(nameof(SettingViewModelUpdateFail));

    public string SettingViewModelUpdateNone => GetLang(nameof(SettingViewModelUpdateNone));

    public string ShapeEditorViewModelExportFailed => GetLang(nameof(ShapeEditorViewModelExportFailed));

    public string ShapeEditorViewModelExportSuccess => GetLang(nameof(ShapeEditorViewModelExportSuccess));

    public string ShapeEditorViewModelLoadFailed => GetLang(nameof(ShapeEditorViewModelLoadFailed));

    public string ShapeEditorViewModelLoadImageFailed => GetLang(nameof(ShapeEditorViewModelLoadImageFailed));

    public string ShapeEditorViewModelShapeEmpty => GetLang(nameof(ShapeEditorViewModelShapeEmpty));

    public string ShapeEditorViewOpenLocalImageTitle => GetLang(nameof(ShapeEditorViewOpenLocalImageTitle));

    public string SoftwareLoadError => GetLang(nameof(SoftwareLoadError));

    public string StartupEffectViewModelImportFailed => GetLang(nameof(StartupEffectViewModelImportFailed));

    public string StartupEffectViewModelReadFailed => GetLang(nameof(StartupEffectViewModelReadFailed));

    public string StartupEffectViewModelSaveFailed => GetLang(nameof(StartupEffectViewModelSaveFailed));

    public string StartupEffectViewModelSaveSuccess => GetLang(nameof(StartupEffectViewModelSaveSuccess));

    public string StartupEffectViewModelSaveTooFrequent => GetLang(nameof(StartupEffectViewModelSaveTooFrequent));

    public string StartupEffectViewModelWriteFailed => GetLang(nameof(StartupEffectViewModelWriteFailed));

    public string UpgradeServiceFailed1 => GetLang(nameof(UpgradeServiceFailed1));

    public string UpgradeServiceFailed2 => GetLang(nameof(UpgradeServiceFailed2));

    public string UpgradeServiceFailed3 => GetLang(nameof(UpgradeServiceFailed3));

    public string UpgradeServiceFailed4 => GetLang(nameof(UpgradeServiceFailed4));

    public string UpgradeServiceProgress1 => GetLang(nameof(UpgradeServiceProgress1));

    public string UpgradeServiceProgress2 => GetLang(nameof(UpgradeServiceProgress2));

    public string UpgradeServiceProgress3 => GetLang(nameof(UpgradeServiceProgress3));

    public string UpgradeServiceProgress4 => GetLang(nameof(UpgradeServiceProgress4));

    public string UpgradeServiceSuccess => GetLang(nameof(UpgradeServiceSuccess));
}
