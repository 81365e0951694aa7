/*
 * Describes one selectable effect: a language key, an image path, a byte code and an
 * EffectDisabled value, all fixed at construction. Text is looked up through LangProvider on every
 * read. Passing nameof(Text) to the base makes Text get re-announced when the language changes.
 */
using BRIRILIO.Model.Controller.Enum;
using HandyControl.Properties.Langs;

namespace BRIRILIO.Model.Controller.ViewObject
{
    public class EffectTypeModel : LocalizationModel
    {
        private string textKey;

        public string Text => LangProvider.GetLang(TextKey);

        public string TextKey => textKey;

        private string imagePath;

        public string ImagePath => imagePath;

        private byte data;

        public byte Data => data;

        private EffectDisabled disabled;

        public EffectDisabled Disabled => disabled;

        public EffectTypeModel(string textKey, string imagePath, byte data, EffectDisabled disabled) : base(nameof(Text))
        {
            this.textKey = textKey;
            this.imagePath = imagePath;
            this.data = data;
            this.disabled = disabled;
        }
    }
}
