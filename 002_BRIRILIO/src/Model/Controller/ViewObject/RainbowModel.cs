/*
 * Names a rainbow preset by language key and byte code and holds its colour nodes. It turns the
 * nodes into a WPF GradientStopCollection for display.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using HandyControl.Properties.Langs;
using System.Windows.Media;

namespace BRIRILIO.Model.Controller.ViewObject
{
    public partial class RainbowModel : LocalizationModel
    {
        private string textKey;

        public string Text => LangProvider.GetLang(TextKey);

        public string TextKey => textKey;

        private byte data;

        public byte Data => data;

        public RainbowModel(string textKey, byte data, RainbowColorNodeModel[] colorNodes) : base(nameof(Text))
        {
            this.textKey = textKey;
            this.data = data;
            ColorNodes = colorNodes;
        }

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(GradientStops))]
        private RainbowColorNodeModel[] colorNodes;

        /// <summary>
        /// A new collection is built on every read. Only replacing the ColorNodes array raises a
        /// change for it; editing a node's Color or Offset in place does not.
        /// </summary>
        public GradientStopCollection GradientStops => MakeGradientStops();

        private GradientStopCollection MakeGradientStops()
        {
            if (ColorNodes == null)
            {
                return new();
            }
            GradientStopCollection gradientStops = new();

            foreach (var item in ColorNodes)
            {
                // Byte offsets scale to the 0 to 1 range: 0 gives 0, 128 gives about 0.502 and 255
                // gives 1.
                gradientStops.Add(new(item.Color, ((double)item.Offset) / 255));
            }

            return gradientStops;
        }
    }
}
