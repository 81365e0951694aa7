/*
 * Describes one selectable RGB device type. Type, strimer flag, default device count and image
 * path are fixed by the constructor. LED count, width and height are observable properties that
 * can change and notify bindings. Text resolves TextKey through LangProvider.GetLang on every
 * read, so it follows the current language.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using HandyControl.Properties.Langs;

namespace BRIRILIO.Model.Controller.ViewObject;

public partial class RGBDeviceModel(string text, byte deviceType, ushort deviceLedCount, ushort deviceWidth, byte deviceHeight, bool isStrimer, byte defaultDeviceCount, string imagePath = null) : LocalizationModel
{
    private string _textKey = text;
    private byte _deviceType = deviceType;
    private bool _isStrimer = isStrimer;
    private byte _defaultDeviceCount = defaultDeviceCount;
    private string _imagePath = imagePath;

    [ObservableProperty]
    private ushort _deviceLedCount = deviceLedCount;

    [ObservableProperty]
    private ushort _deviceWidth = deviceWidth;

    [ObservableProperty]
    private byte _deviceHeight = deviceHeight;

    public string Text => LangProvider.GetLang(TextKey);

    public string TextKey => _textKey;

    public byte DeviceType => _deviceType;

    public string ImagePath => _imagePath;

    public bool IsStrimer => _isStrimer;

    public byte DefaultDeviceCount => _defaultDeviceCount;
}
