/*
 * Pairs a display text with a mode-type byte, one for each mode in the connected device's info.
 */
using BRIRILIO.Pages.ViewModel;

namespace BRIRILIO.Model
{
    public class ModeModel
    {
        public string Text { get; set; }
        public byte ModeType { get; set; }

        public ModeModel(string text, byte modeType)
        {
            Text = text;
            ModeType = modeType;
        }
    }
}
