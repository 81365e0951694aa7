// Stand-in for HandyControl: the designer check and the language setting.
using System.ComponentModel;
using System.Windows;
using HandyControl.Properties.Langs;

namespace HandyControl.Tools;

public static class DesignerHelper
{
    public static bool IsInDesignMode => DesignerProperties.GetIsInDesignMode(new DependencyObject());
}

public class ConfigHelper
{
    public static ConfigHelper Instance { get; } = new();

    /// <summary>
    /// Makes the language with this code current and raises LangProvider.Instance.LangChanged.
    /// </summary>
    public void SetLang(string langCode) => LangProvider.Instance.SetLang(langCode);
}
