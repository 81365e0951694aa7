// Stand-in for HandyControl: {hc:Lang Key=...} shows the current language's text of a key and
// follows a language change.
using System;
using System.Windows.Data;
using System.Windows.Markup;
using HandyControl.Properties.Langs;

namespace HandyControl.Tools.Extension;

public class LangExtension : MarkupExtension
{
    public string Key { get; set; }

    public override object ProvideValue(IServiceProvider serviceProvider) =>
        new Binding($"[{Key}]") { Source = LangProvider.Instance, Mode = BindingMode.OneWay }.ProvideValue(serviceProvider);
}
