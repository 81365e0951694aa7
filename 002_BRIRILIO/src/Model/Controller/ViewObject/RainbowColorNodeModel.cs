/*
 * One bindable colour stop of a rainbow, made of a colour and a byte offset from 0 to 255, both
 * observable.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Media;

namespace BRIRILIO.Model.Controller.ViewObject
{
    public partial class RainbowColorNodeModel : ObservableObject
    {
        [ObservableProperty] private Color color;

        [ObservableProperty] private byte offset;

        public RainbowColorNodeModel(Color color, byte offset)
        {
            Color = color;
            Offset = offset;
        }
    }
}
