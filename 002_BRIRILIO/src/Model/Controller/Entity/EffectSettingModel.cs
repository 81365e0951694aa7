/*
 * Mutable settings for a lighting effect. CopyTo overwrites another instance with this one's
 * values through reflection.
 */
using System.Reflection;
using System.Windows.Media;

namespace BRIRILIO.Model.Controller.Entity;

public class EffectSettingModel
{
    public bool RandomColor { get; set; }

    public bool LinkRGB { get; set; }

    public byte EffectSpeed { get; set; }

    public Color Color1 { get; set; }

    public Color Color2 { get; set; }

    public Color Color3 { get; set; }

    public Color Color4 { get; set; }

    public byte EffectWidth { get; set; }

    public byte Brightness { get; set; }

    public byte EffectByte { get; set; }

    public byte HueG { get; set; }

    public byte HueR { get; set; }

    public byte HueB { get; set; }

    public byte RainbowStyle { get; set; }

    public bool RainbowGradient { get; set; }

    public void CopyTo(EffectSettingModel target)
    {
        // Every public instance property on the class is copied by assignment, so a new property
        // is included without changing CopyTo. Color is a struct, so the target gets its own
        // copies of the colors.
        foreach (var info in typeof(EffectSettingModel).GetProperties(BindingFlags.Instance | BindingFlags.Public))
        {
            info.SetValue(target, info.GetValue(this));
        }
    }
}
