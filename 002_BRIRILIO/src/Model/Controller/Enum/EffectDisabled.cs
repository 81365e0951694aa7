using System;

namespace BRIRILIO.Model.Controller.Enum;

/// <summary>
/// The effect settings that an effect type leaves disabled.
/// </summary>
[Flags]
public enum EffectDisabled
{
    None = 0,
    RainbowGradient = 1,
    RandomColor = 2,
    Sync = 4,
    Speed = 8,
    Width = 16,
    Color1 = 32,
    Color2 = 64,
    Color3 = 128,
    Color4 = 256,
    RainbowStyle = 512
}
