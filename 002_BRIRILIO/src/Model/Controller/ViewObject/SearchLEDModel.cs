/*
 * Entry for one LED index, labelled by filling the localized template with that index.
 */
using HandyControl.Properties.Langs;

namespace BRIRILIO.Model.Controller.ViewObject;

public class SearchLEDModel(string text, ushort index) : LocalizationModel(nameof(Text))
{
    private ushort _index = index;

    public string Text => string.Format(LangProvider.Instance.SearchLEDModelFixed, _index);

    public ushort Index => _index;
}
