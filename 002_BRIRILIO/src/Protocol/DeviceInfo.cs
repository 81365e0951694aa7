/*
 * Static lookup tables for lighting and fan controllers. They hold the option lists (fan curves,
 * rainbow color styles, test fonts, modes, power effects, effect types), the channel lists for
 * each board layout, the lists of attachable lighting devices, and a final Controllers table. Each
 * Controllers entry ties one effect list, one channel list, one device list and one mode list to a
 * board. There are no methods: callers read the arrays directly, and every number is passed
 * unchanged to model constructors defined elsewhere. C# runs static field initializers in textual
 * order, so every array that another field refers to must stay above that field, or it is still
 * null when the referring array is built.
 */
using System.Windows.Media;
using BRIRILIO.Model.Controller.Enum;
using BRIRILIO.Model.Controller.Fan;
using BRIRILIO.Model.Controller.ViewObject;
using BRIRILIO.Protocol.Controller;
using Color = System.Windows.Media.Color;

namespace BRIRILIO.Protocol;

/// <summary>
/// Static class, so it cannot be instantiated and every member is reached through the type name.
/// All arrays are built once by field initializers that run top to bottom, no later than the first
/// read of one of its fields.
/// </summary>
public static class DeviceInfo
{
    /// <summary>
    /// A const string is copied into every assembly that reads it at compile time, so changing this
    /// value also means rebuilding those callers, not just this project.
    /// </summary>
    public const string DeviceUpgradeUrl1 = @"https://www.firmware-update.example";
    /// <summary>
    /// Second const of the same kind as the one above, with the same compile-time copying rule;
    /// nothing in this type chooses between the two.
    /// </summary>
    public const string DeviceUpgradeUrl2 = @"https://www.firmware-update-cn.example";

    /// <summary>
    /// Four fan-curve options numbered 0 to 3. Their name strings equal the last four names in
    /// FanStatics, but the numbers differ by 2: Static3 carries 0 here and 2 in FanStatics, so a
    /// number taken from one list does not select the same name in the other.
    /// </summary>
    public static readonly FanCurveModel[] FanCurves =
    [
        new("ModelSwitchViewStatic3", 0),
        new("ModelSwitchViewStatic4", 1),
        new("ModelSwitchViewStatic5", 2),
        new("ModelSwitchViewStatic6", 3)
    ];

    /// <summary>
    /// Gradient stops for rainbow style 0. Each entry pairs an opaque color (FromRgb always sets
    /// alpha to 255) with a position. Positions rise from 0 in steps of 43, and the last step is
    /// only 40 (215 to 255) so the list ends exactly at 255. The first and last colors are
    /// identical, as in every rainbow list in this type.
    /// </summary>
    private static readonly RainbowColorNodeModel[] RainbowWaterColor =
    [
        new(Color.FromRgb(255, 0, 200), 0),
        new(Color.FromRgb(255, 255, 255), 43),
        new(Color.FromRgb(0, 200, 255), 86),
        new(Color.FromRgb(255, 255, 0), 129),
        new(Color.FromRgb(255, 255, 255), 172),
        new(Color.FromRgb(255, 0, 200), 215),
        new(Color.FromRgb(255, 0, 200), 255)
    ];

    /// <summary>
    /// Uses the same seven positions as the list above (0, 43, 86, 129, 172, 215, 255); only the
    /// colors change, starting and ending on pure red (255, 0, 0).
    /// </summary>
    private static readonly RainbowColorNodeModel[] RainbowWaveR =
    [
        new(Color.FromRgb(255, 0, 0), 0),
        new(Color.FromRgb(255, 100, 0), 43),
        new(Color.FromRgb(255, 255, 0), 86),
        new(Color.FromRgb(0, 255, 50), 129),
        new(Color.FromRgb(0, 100, 255), 172),
        new(Color.FromRgb(100, 0, 255), 215),
        new(Color.FromRgb(255, 0, 0), 255)
    ];

    /// <summary>
    /// Red stays at 255 in every stop while green and blue vary, on the same 43-step position grid
    /// that ends at 255.
    /// </summary>
    private static readonly RainbowColorNodeModel[] RainbowWarmColor =
    [
        new(Color.FromRgb(255, 0, 0), 0),
        new(Color.FromRgb(255, 100, 0), 43),
        new(Color.FromRgb(255, 200, 0), 86),
        new(Color.FromRgb(255, 255, 100), 129),
        new(Color.FromRgb(255, 150, 100), 172),
        new(Color.FromRgb(255, 50, 100), 215),
        new(Color.FromRgb(255, 0, 0), 255)
    ];

    /// <summary>
    /// Blue-dominant set on the same 43-step grid; red is 0 in every stop except position 215,
    /// which holds (100, 0, 255).
    /// </summary>
    private static readonly RainbowColorNodeModel[] RainbowCoolColor =
    [
        new(Color.FromRgb(0, 0, 255), 0),
        new(Color.FromRgb(0, 100, 255), 43),
        new(Color.FromRgb(0, 200, 255), 86),
        new(Color.FromRgb(0, 255, 150), 129),
        new(Color.FromRgb(0, 255, 50), 172),
        new(Color.FromRgb(100, 0, 255), 215),
        new(Color.FromRgb(0, 0, 255), 255)
    ];

    /// <summary>
    /// No channel in any stop goes above 220, so this set never reaches full intensity; positions
    /// follow the usual 43-step grid.
    /// </summary>
    private static readonly RainbowColorNodeModel[] RainbowRetro =
    [
        new(Color.FromRgb(220, 50, 30), 0),
        new(Color.FromRgb(220, 120, 30), 43),
        new(Color.FromRgb(220, 180, 30), 86),
        new(Color.FromRgb(100, 200, 50), 129),
        new(Color.FromRgb(50, 180, 180), 172),
        new(Color.FromRgb(100, 50, 180), 215),
        new(Color.FromRgb(220, 50, 30), 255)
    ];

    /// <summary>
    /// Positions step by 37 (0, 37, 74, 111, 148, 185) and then jump straight to 255. The last
    /// segment is therefore 70 wide, almost twice the others.
    /// </summary>
    private static readonly RainbowColorNodeModel[] RainbowElectron =
    [
        new(Color.FromRgb(255, 0, 255), 0),
        new(Color.FromRgb(100, 0, 255), 37),
        new(Color.FromRgb(0, 200, 255), 74),
        new(Color.FromRgb(0, 255, 100), 111),
        new(Color.FromRgb(255, 255, 0), 148),
        new(Color.FromRgb(255, 50, 0), 185),
        new(Color.FromRgb(255, 0, 255), 255)
    ];

    /// <summary>
    /// Positions are irregular: 0, 61, 91, 151, 171, 231, 255, giving gaps of 61, 30, 60, 20, 60
    /// and 24. Bright and darker stops alternate, for example (255, 50, 0) then (150, 20, 0).
    /// </summary>
    private static readonly RainbowColorNodeModel[] RainbowFlame =
    [
        new(Color.FromRgb(255, 50, 0), 0),
        new(Color.FromRgb(150, 20, 0), 61),
        new(Color.FromRgb(255, 120, 0), 91),
        new(Color.FromRgb(180, 80, 0), 151),
        new(Color.FromRgb(255, 255, 0), 171),
        new(Color.FromRgb(150, 150, 0), 231),
        new(Color.FromRgb(255, 50, 0), 255)
    ];

    /// <summary>
    /// Positions 0, 61, 101, 121, 181, 221, 255. The same dark gray (50, 50, 50) appears twice, at
    /// 101 and 221, between magenta and green runs.
    /// </summary>
    private static readonly RainbowColorNodeModel[] RainbowEVA =
    [
        new(Color.FromRgb(255, 0, 255), 0),
        new(Color.FromRgb(150, 0, 150), 61),
        new(Color.FromRgb(50, 50, 50), 101),
        new(Color.FromRgb(0, 255, 0), 121),
        new(Color.FromRgb(0, 150, 0), 181),
        new(Color.FromRgb(50, 50, 50), 221),
        new(Color.FromRgb(255, 0, 255), 255)
    ];

    /// <summary>
    /// The only list with eight stops instead of seven, so code that assumes a fixed stop count
    /// must also handle this one. Red is always 0 and green dominates, falling to full black at
    /// position 131 and rising again toward 255.
    /// </summary>
    private static readonly RainbowColorNodeModel[] RainbowHacker =
    [
        new(Color.FromRgb(0, 255, 10), 0),
        new(Color.FromRgb(0, 80, 5), 61),
        new(Color.FromRgb(0, 30, 0), 101),
        new(Color.FromRgb(0, 0, 0), 131),
        new(Color.FromRgb(0, 30, 0), 171),
        new(Color.FromRgb(0, 255, 10), 201),
        new(Color.FromRgb(0, 80, 5), 231),
        new(Color.FromRgb(0, 255, 10), 255)
    ];

    /// <summary>
    /// Pairs a name string and a style number with one of the node lists above. Numbers 0 to 8 map
    /// to the nine lists in declaration order, and each name suffix is one higher than its number
    /// (Type1 is 0). The last entry breaks both patterns: Type100 carries 100 and passes null
    /// instead of a node list, so any reader of the node list must allow null for style 100.
    /// </summary>
    public static readonly RainbowModel[] RainbowStyles =
    [
        new("StartupEffectViewRainbowType1", 0, RainbowWaterColor),
        new("StartupEffectViewRainbowType2", 1, RainbowWaveR),
        new("StartupEffectViewRainbowType3", 2, RainbowWarmColor),
        new("StartupEffectViewRainbowType4", 3, RainbowCoolColor),
        new("StartupEffectViewRainbowType5", 4, RainbowRetro),
        new("StartupEffectViewRainbowType6", 5, RainbowElectron),
        new("StartupEffectViewRainbowType7", 6, RainbowFlame),
        new("StartupEffectViewRainbowType8", 7, RainbowEVA),
        new("StartupEffectViewRainbowType9", 8, RainbowHacker),
        new("StartupEffectViewRainbowType100", 100, null)
    ];

    /// <summary>
    /// Sixteen entries kept out of numeric order. Several numbers pair up exactly 128 apart: 2 and
    /// 130, 3 and 131, 100 and 228, 101 and 229, 102 and 230, 103 and 231. 132 and 133 have no
    /// partner below 128, since 4 and 5 are absent, and 0 and 1 have none above. Anything that
    /// shows or indexes this array sees the written order, so inserting an entry shifts every later
    /// index.
    /// </summary>
    public static readonly ModeModel[] TestFonts =
    [
        new("TestFont0", 0),
        new("TestFont1", 1),
        new("TestFont2", 2),
        new("TestFont130", 130),
        new("TestFont3", 3),
        new("TestFont131", 131),
        new("TestFont132", 132),
        new("TestFont133", 133),
        new("TestFont100", 100),
        new("TestFont228", 228),
        new("TestFont101", 101),
        new("TestFont229", 229),
        new("TestFont102", 102),
        new("TestFont230", 230),
        new("TestFont103", 103),
        new("TestFont231", 231)
    ];

    /// <summary>
    /// Six options numbered 0 to 5, with each name suffix one above its number (Static1 is 0).
    /// FanCurves reuses the last four names with numbers lowered by 2.
    /// </summary>
    public static readonly ModeModel[] FanStatics =
    [
        new("ModelSwitchViewStatic1", 0),
        new("ModelSwitchViewStatic2", 1),
        new("ModelSwitchViewStatic3", 2),
        new("ModelSwitchViewStatic4", 3),
        new("ModelSwitchViewStatic5", 4),
        new("ModelSwitchViewStatic6", 5)
    ];

    /// <summary>
    /// Each entry pairs a channel number with a label. Here the eight channels 0 to 7 are labeled
    /// A1 to A8, so the label digit is always the number plus one.
    /// </summary>
    private static readonly ChannelModel[] BRIRILIO_LED_V4_Channels =
    [
        new(0, "A1"),
        new(1, "A2"),
        new(2, "A3"),
        new(3, "A4"),
        new(4, "A5"),
        new(5, "A6"),
        new(6, "A7"),
        new(7, "A8")
    ];

    /// <summary>
    /// Sixteen channels: 0 to 7 as A1 to A8, then 8 to 15 as B1 to B8. In the B group the label
    /// digit is the number minus 7 (B1 is 8).
    /// </summary>
    private static readonly ChannelModel[] BRIRILIO_ULTRA_V4F_Channels =
    [
        new(0, "A1"),
        new(1, "A2"),
        new(2, "A3"),
        new(3, "A4"),
        new(4, "A5"),
        new(5, "A6"),
        new(6, "A7"),
        new(7, "A8"),
        new(8, "B1"),
        new(9, "B2"),
        new(10, "B3"),
        new(11, "B4"),
        new(12, "B5"),
        new(13, "B6"),
        new(14, "B7"),
        new(15, "B8")
    ];

    /// <summary>
    /// The sixteen A and B channels above, plus three single channels whose numbers jump by 6: C1
    /// at 16, D1 at 22, E1 at 28. Numbers are not contiguous, so a channel number is not an array
    /// index: E1 sits at index 18 but carries number 28.
    /// </summary>
    private static readonly ChannelModel[] BRIRILIO_CORE_V4F_Channels =
    [
        new(0, "A1"),
        new(1, "A2"),
        new(2, "A3"),
        new(3, "A4"),
        new(4, "A5"),
        new(5, "A6"),
        new(6, "A7"),
        new(7, "A8"),
        new(8, "B1"),
        new(9, "B2"),
        new(10, "B3"),
        new(11, "B4"),
        new(12, "B5"),
        new(13, "B6"),
        new(14, "B7"),
        new(15, "B8"),
        new(16, "C1"),
        new(22, "D1"),
        new(28, "E1")
    ];

    /// <summary>
    /// Extends the list above with E5 to E8 at numbers 32 to 35, making 23 entries. With E1 at 28,
    /// the E-label digit is the number minus 27 (E5 is 32). Numbers 29 to 31 have no entry here.
    /// </summary>
    private static readonly ChannelModel[] BRIRILIO_SIG_V4F_Channels =
    [
        new(0, "A1"),
        new(1, "A2"),
        new(2, "A3"),
        new(3, "A4"),
        new(4, "A5"),
        new(5, "A6"),
        new(6, "A7"),
        new(7, "A8"),
        new(8, "B1"),
        new(9, "B2"),
        new(10, "B3"),
        new(11, "B4"),
        new(12, "B5"),
        new(13, "B6"),
        new(14, "B7"),
        new(15, "B8"),
        new(16, "C1"),
        new(22, "D1"),
        new(28, "E1"),
        new(32, "E5"),
        new(33, "E6"),
        new(34, "E7"),
        new(35, "E8")
    ];

    /// <summary>
    /// Eight channels numbered 0 to 7 like the first A list, but labeled ARGB1 to ARGB8, so labels
    /// cannot be used to match channels across lists.
    /// </summary>
    private static readonly ChannelModel[] PRILEBEX_ELITE_Channels =
    [
        new(0, "ARGB1"),
        new(1, "ARGB2"),
        new(2, "ARGB3"),
        new(3, "ARGB4"),
        new(4, "ARGB5"),
        new(5, "ARGB6"),
        new(6, "ARGB7"),
        new(7, "ARGB8")
    ];

    /// <summary>
    /// Fourteen channels. Numbers 0 to 3 are labeled LCD1 to LCD4; numbers 4 and 5 switch the
    /// prefix to LED but keep the running digit (LED5, LED6). A1 to A8 then restart at number 6, so
    /// in this list A1 is 6, while in the other A lists it is 0.
    /// </summary>
    private static readonly ChannelModel[] PRILEBEX_LCD_Channels =
    [
        new(0, "LCD1"),
        new(1, "LCD2"),
        new(2, "LCD3"),
        new(3, "LCD4"),
        new(4, "LED5"),
        new(5, "LED6"),
        new(6, "A1"),
        new(7, "A2"),
        new(8, "A3"),
        new(9, "A4"),
        new(10, "A5"),
        new(11, "A6"),
        new(12, "A7"),
        new(13, "A8")
    ];

    /// <summary>
    /// Only two channels, at numbers 0 and 6, with no entries for 1 to 5 in between.
    /// </summary>
    private static readonly ChannelModel[] RENVINIA_ELITE_Channels =
    [
        new(0, "Strimer1"),
        new(6, "Strimer2")
    ];

    /// <summary>
    /// Ten channels numbered 0 to 9 and labeled A1 to A10. It is the only A list that runs past A8.
    /// </summary>
    private static readonly ChannelModel[] LANVEREN_ELITE_Channels =
    [
        new(0, "A1"),
        new(1, "A2"),
        new(2, "A3"),
        new(3, "A4"),
        new(4, "A5"),
        new(5, "A6"),
        new(6, "A7"),
        new(7, "A8"),
        new(8, "A9"),
        new(9, "A10")
    ];

    /// <summary>
    /// Forty entries. Each passes a name string, a device number, three counts, a flag, a small
    /// number (3 or 1 here) and an image path. For every flag-true entry the first count equals the
    /// product of the other two: 120 = 20 × 6, 88 = 22 × 4, 162 = 27 × 6. Flag-false entries mostly
    /// repeat one value in the last two counts (15, 15 or 13, 13); 201 (24, 13) and 202 (33, 13)
    /// differ. Numbers 0 and 12 to 15 have all counts zero. This is the only list containing number
    /// 3 (162, 27, 6).
    /// </summary>
    public static readonly RGBDeviceModel[] DEFAULT_RGB_DEVICES =
    [
        new("StartupOrderViewModelDevice0", 0, 0, 0, 0, false, 1, @"/Images/灯带图标.png"),
        new("StartupOrderViewModelDevice122", 122, 28, 13, 13, false, 3, @"/Images/fan_122.png"),
        new("StartupOrderViewModelDevice123", 123, 22, 13, 13, false, 3, @"/Images/fan_123.png"),
        new("StartupOrderViewModelDevice120", 120, 24, 15, 15, false, 3, @"/Images/fan_120.png"),
        new("StartupOrderViewModelDevice121", 121, 16, 15, 15, false, 3, @"/Images/fan_121.png"),
        new("StartupOrderViewModelDevice124", 124, 26, 13, 13, false, 3, @"/Images/fan_124.png"),
        new("StartupOrderViewModelDevice125", 125, 28, 13, 13, false, 3, @"/Images/fan_125.png"),
        new("StartupOrderViewModelDevice126", 126, 22, 13, 13, false, 3, @"/Images/fan_126.png"),
        new("StartupOrderViewModelDevice150", 150, 26, 15, 15, false, 3, @"/Images/fan_150.png"),
        new("StartupOrderViewModelDevice151", 151, 18, 15, 15, false, 3, @"/Images/fan_151.png"),
        new("StartupOrderViewModelDevice152", 152, 34, 13, 13, false, 3, @"/Images/fan_152.png"),
        new("StartupOrderViewModelDevice153", 153, 24, 13, 13, false, 3, @"/Images/fan_153.png"),
        new("StartupOrderViewModelDevice100", 100, 24, 15, 15, false, 3, @"/Images/fan_100.png"),
        new("StartupOrderViewModelDevice101", 101, 8, 8, 8, false, 3, @"/Images/fan_101.png"),
        new("StartupOrderViewModelDevice301", 1, 120, 20, 6, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice302", 2, 88, 22, 4, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice3", 3, 162, 27, 6, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice4", 4, 108, 27, 4, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice5", 5, 90, 15, 6, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice21", 21, 34, 15, 15, false, 1, @"/Images/fan_21.png"),
        new("StartupOrderViewModelDevice22", 22, 24, 15, 15, false, 1, @"/Images/fan_21.png"),
        new("StartupOrderViewModelDevice23", 23, 20, 15, 15, false, 1, @"/Images/fan_23.png"),
        new("StartupOrderViewModelDevice24", 24, 12, 15, 15, false, 1, @"/Images/fan_24.png"),
        new("StartupOrderViewModelDevice50", 50, 26, 15, 15, false, 1, @"/Images/fan_50.png"),
        new("StartupOrderViewModelDevice51", 108, 8, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice54", 54, 11, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice55", 112, 12, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice59", 116, 16, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice61", 61, 18, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice80", 80, 24, 15, 15, false, 1, @"/Images/fan_80.png"),
        new("StartupOrderViewModelDevice81", 81, 16, 15, 15, false, 1, @"/Images/fan_81.png"),
        new("StartupOrderViewModelDevice200", 200, 32, 13, 13, false, 1, @"/Images/fan_200.png"),
        new("StartupOrderViewModelDevice201", 201, 52, 24, 13, false, 1, @"/Images/fan_201.png"),
        new("StartupOrderViewModelDevice202", 202, 68, 33, 13, false, 1, @"/Images/fan_202.png"),
        new("StartupOrderViewModelDevice203", 203, 16, 15, 15, false, 1, @"/Images/fan_203.png"),
        new("StartupOrderViewModelDevice204", 204, 24, 15, 15, false, 1, @"/Images/fan_204.png"),
        new("StartupOrderViewModelDevice12", 12, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice13", 13, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice14", 14, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice15", 15, 0, 0, 0, false, 1, @"/Images/风扇图标.png")
    ];

    /// <summary>
    /// The same entries, in the same order, as DEFAULT_RGB_DEVICES minus number 3, leaving 39. The
    /// name suffix is not the device number: Device301 carries 1 and Device302 carries 2, and
    /// Device51, Device55 and Device59 carry 108, 112 and 116, each 57 above the suffix. Code must
    /// therefore read the number argument rather than parse it out of the name.
    /// </summary>
    public static readonly RGBDeviceModel[] D16_RGB_DEVICES =
    [
        new("StartupOrderViewModelDevice0", 0, 0, 0, 0, false, 1, @"/Images/灯带图标.png"),
        new("StartupOrderViewModelDevice122", 122, 28, 13, 13, false, 3, @"/Images/fan_122.png"),
        new("StartupOrderViewModelDevice123", 123, 22, 13, 13, false, 3, @"/Images/fan_123.png"),
        new("StartupOrderViewModelDevice120", 120, 24, 15, 15, false, 3, @"/Images/fan_120.png"),
        new("StartupOrderViewModelDevice121", 121, 16, 15, 15, false, 3, @"/Images/fan_121.png"),
        new("StartupOrderViewModelDevice124", 124, 26, 13, 13, false, 3, @"/Images/fan_124.png"),
        new("StartupOrderViewModelDevice125", 125, 28, 13, 13, false, 3, @"/Images/fan_125.png"),
        new("StartupOrderViewModelDevice126", 126, 22, 13, 13, false, 3, @"/Images/fan_126.png"),
        new("StartupOrderViewModelDevice150", 150, 26, 15, 15, false, 3, @"/Images/fan_150.png"),
        new("StartupOrderViewModelDevice151", 151, 18, 15, 15, false, 3, @"/Images/fan_151.png"),
        new("StartupOrderViewModelDevice152", 152, 34, 13, 13, false, 3, @"/Images/fan_152.png"),
        new("StartupOrderViewModelDevice153", 153, 24, 13, 13, false, 3, @"/Images/fan_153.png"),
        new("StartupOrderViewModelDevice100", 100, 24, 15, 15, false, 3, @"/Images/fan_100.png"),
        new("StartupOrderViewModelDevice101", 101, 8, 8, 8, false, 3, @"/Images/fan_101.png"),
        new("StartupOrderViewModelDevice301", 1, 120, 20, 6, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice302", 2, 88, 22, 4, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice4", 4, 108, 27, 4, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice5", 5, 90, 15, 6, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice21", 21, 34, 15, 15, false, 1, @"/Images/fan_21.png"),
        new("StartupOrderViewModelDevice22", 22, 24, 15, 15, false, 1, @"/Images/fan_21.png"),
        new("StartupOrderViewModelDevice23", 23, 20, 15, 15, false, 1, @"/Images/fan_23.png"),
        new("StartupOrderViewModelDevice24", 24, 12, 15, 15, false, 1, @"/Images/fan_24.png"),
        new("StartupOrderViewModelDevice50", 50, 26, 15, 15, false, 1, @"/Images/fan_50.png"),
        new("StartupOrderViewModelDevice51", 108, 8, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice54", 54, 11, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice55", 112, 12, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice59", 116, 16, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice61", 61, 18, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice80", 80, 24, 15, 15, false, 1, @"/Images/fan_80.png"),
        new("StartupOrderViewModelDevice81", 81, 16, 15, 15, false, 1, @"/Images/fan_81.png"),
        new("StartupOrderViewModelDevice200", 200, 32, 13, 13, false, 1, @"/Images/fan_200.png"),
        new("StartupOrderViewModelDevice201", 201, 52, 24, 13, false, 1, @"/Images/fan_201.png"),
        new("StartupOrderViewModelDevice202", 202, 68, 33, 13, false, 1, @"/Images/fan_202.png"),
        new("StartupOrderViewModelDevice203", 203, 16, 15, 15, false, 1, @"/Images/fan_203.png"),
        new("StartupOrderViewModelDevice204", 204, 24, 15, 15, false, 1, @"/Images/fan_204.png"),
        new("StartupOrderViewModelDevice12", 12, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice13", 13, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice14", 14, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice15", 15, 0, 0, 0, false, 1, @"/Images/风扇图标.png")
    ];

    /// <summary>
    /// The same 39 numbers, values and order as D16_RGB_DEVICES. Only the name strings for numbers
    /// 1 and 2 differ: Device1 and Device2 instead of Device301 and Device302.
    /// </summary>
    public static readonly RGBDeviceModel[] PRILEBEX16_RGB_DEVICES =
    [
        new("StartupOrderViewModelDevice0", 0, 0, 0, 0, false, 1, @"/Images/灯带图标.png"),
        new("StartupOrderViewModelDevice122", 122, 28, 13, 13, false, 3, @"/Images/fan_122.png"),
        new("StartupOrderViewModelDevice123", 123, 22, 13, 13, false, 3, @"/Images/fan_123.png"),
        new("StartupOrderViewModelDevice120", 120, 24, 15, 15, false, 3, @"/Images/fan_120.png"),
        new("StartupOrderViewModelDevice121", 121, 16, 15, 15, false, 3, @"/Images/fan_121.png"),
        new("StartupOrderViewModelDevice124", 124, 26, 13, 13, false, 3, @"/Images/fan_124.png"),
        new("StartupOrderViewModelDevice125", 125, 28, 13, 13, false, 3, @"/Images/fan_125.png"),
        new("StartupOrderViewModelDevice126", 126, 22, 13, 13, false, 3, @"/Images/fan_126.png"),
        new("StartupOrderViewModelDevice150", 150, 26, 15, 15, false, 3, @"/Images/fan_150.png"),
        new("StartupOrderViewModelDevice151", 151, 18, 15, 15, false, 3, @"/Images/fan_151.png"),
        new("StartupOrderViewModelDevice152", 152, 34, 13, 13, false, 3, @"/Images/fan_152.png"),
        new("StartupOrderViewModelDevice153", 153, 24, 13, 13, false, 3, @"/Images/fan_153.png"),
        new("StartupOrderViewModelDevice100", 100, 24, 15, 15, false, 3, @"/Images/fan_100.png"),
        new("StartupOrderViewModelDevice101", 101, 8, 8, 8, false, 3, @"/Images/fan_101.png"),
        new("StartupOrderViewModelDevice1", 1, 120, 20, 6, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice2", 2, 88, 22, 4, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice4", 4, 108, 27, 4, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice5", 5, 90, 15, 6, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice21", 21, 34, 15, 15, false, 1, @"/Images/fan_21.png"),
        new("StartupOrderViewModelDevice22", 22, 24, 15, 15, false, 1, @"/Images/fan_21.png"),
        new("StartupOrderViewModelDevice23", 23, 20, 15, 15, false, 1, @"/Images/fan_23.png"),
        new("StartupOrderViewModelDevice24", 24, 12, 15, 15, false, 1, @"/Images/fan_24.png"),
        new("StartupOrderViewModelDevice50", 50, 26, 15, 15, false, 1, @"/Images/fan_50.png"),
        new("StartupOrderViewModelDevice51", 108, 8, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice54", 54, 11, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice55", 112, 12, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice59", 116, 16, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice61", 61, 18, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice80", 80, 24, 15, 15, false, 1, @"/Images/fan_80.png"),
        new("StartupOrderViewModelDevice81", 81, 16, 15, 15, false, 1, @"/Images/fan_81.png"),
        new("StartupOrderViewModelDevice200", 200, 32, 13, 13, false, 1, @"/Images/fan_200.png"),
        new("StartupOrderViewModelDevice201", 201, 52, 24, 13, false, 1, @"/Images/fan_201.png"),
        new("StartupOrderViewModelDevice202", 202, 68, 33, 13, false, 1, @"/Images/fan_202.png"),
        new("StartupOrderViewModelDevice203", 203, 16, 15, 15, false, 1, @"/Images/fan_203.png"),
        new("StartupOrderViewModelDevice204", 204, 24, 15, 15, false, 1, @"/Images/fan_204.png"),
        new("StartupOrderViewModelDevice12", 12, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice13", 13, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice14", 14, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice15", 15, 0, 0, 0, false, 1, @"/Images/风扇图标.png")
    ];

    /// <summary>
    /// Eight entries: the number-0 entry, three flag-true entries, and the four zero-count entries
    /// 12 to 15. The flag-true names end in 303, 304 and 305 but carry numbers 3, 1 and 4, not in
    /// sorted order. Their counts match the same numbers in the larger lists, for example 162, 27,
    /// 6 for number 3.
    /// </summary>
    public static readonly RGBDeviceModel[] RENVINIA_RGB_DEVICES =
    [
        new("StartupOrderViewModelDevice0", 0, 0, 0, 0, false, 1, @"/Images/灯带图标.png"),
        new("StartupOrderViewModelDevice303", 3, 162, 27, 6, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice304", 1, 120, 20, 6, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice305", 4, 108, 27, 4, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice12", 12, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice13", 13, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice14", 14, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice15", 15, 0, 0, 0, false, 1, @"/Images/风扇图标.png")
    ];

    /// <summary>
    /// Twenty-two entries, a subset of PRILEBEX16_RGB_DEVICES in the same relative order with
    /// unchanged values. It drops 150 to 153, flag-true number 4, 21 to 24, 50, 108, 54, 112, 116,
    /// 61, 80 and 81, which is 17 of the 39.
    /// </summary>
    public static readonly RGBDeviceModel[] PRILEBEX8_RGB_DEVICES =
    [
        new("StartupOrderViewModelDevice0", 0, 0, 0, 0, false, 1, @"/Images/灯带图标.png"),
        new("StartupOrderViewModelDevice122", 122, 28, 13, 13, false, 3, @"/Images/fan_122.png"),
        new("StartupOrderViewModelDevice123", 123, 22, 13, 13, false, 3, @"/Images/fan_123.png"),
        new("StartupOrderViewModelDevice120", 120, 24, 15, 15, false, 3, @"/Images/fan_120.png"),
        new("StartupOrderViewModelDevice121", 121, 16, 15, 15, false, 3, @"/Images/fan_121.png"),
        new("StartupOrderViewModelDevice124", 124, 26, 13, 13, false, 3, @"/Images/fan_124.png"),
        new("StartupOrderViewModelDevice125", 125, 28, 13, 13, false, 3, @"/Images/fan_125.png"),
        new("StartupOrderViewModelDevice126", 126, 22, 13, 13, false, 3, @"/Images/fan_126.png"),
        new("StartupOrderViewModelDevice100", 100, 24, 15, 15, false, 3, @"/Images/fan_100.png"),
        new("StartupOrderViewModelDevice101", 101, 8, 8, 8, false, 3, @"/Images/fan_101.png"),
        new("StartupOrderViewModelDevice1", 1, 120, 20, 6, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice2", 2, 88, 22, 4, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice5", 5, 90, 15, 6, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice200", 200, 32, 13, 13, false, 1, @"/Images/fan_200.png"),
        new("StartupOrderViewModelDevice201", 201, 52, 24, 13, false, 1, @"/Images/fan_201.png"),
        new("StartupOrderViewModelDevice202", 202, 68, 33, 13, false, 1, @"/Images/fan_202.png"),
        new("StartupOrderViewModelDevice203", 203, 16, 15, 15, false, 1, @"/Images/fan_203.png"),
        new("StartupOrderViewModelDevice204", 204, 24, 15, 15, false, 1, @"/Images/fan_204.png"),
        new("StartupOrderViewModelDevice12", 12, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice13", 13, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice14", 14, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice15", 15, 0, 0, 0, false, 1, @"/Images/风扇图标.png")
    ];

    /// <summary>
    /// Entry for entry identical to PRILEBEX16_RGB_DEVICES (39 entries, same order and values). It
    /// is built as a separate array, so replacing an element in one does not change the other.
    /// </summary>
    public static readonly RGBDeviceModel[] PRILEBEX08_RGB_DEVICES =
    [
        new("StartupOrderViewModelDevice0", 0, 0, 0, 0, false, 1, @"/Images/灯带图标.png"),
        new("StartupOrderViewModelDevice122", 122, 28, 13, 13, false, 3, @"/Images/fan_122.png"),
        new("StartupOrderViewModelDevice123", 123, 22, 13, 13, false, 3, @"/Images/fan_123.png"),
        new("StartupOrderViewModelDevice120", 120, 24, 15, 15, false, 3, @"/Images/fan_120.png"),
        new("StartupOrderViewModelDevice121", 121, 16, 15, 15, false, 3, @"/Images/fan_121.png"),
        new("StartupOrderViewModelDevice124", 124, 26, 13, 13, false, 3, @"/Images/fan_124.png"),
        new("StartupOrderViewModelDevice125", 125, 28, 13, 13, false, 3, @"/Images/fan_125.png"),
        new("StartupOrderViewModelDevice126", 126, 22, 13, 13, false, 3, @"/Images/fan_126.png"),
        new("StartupOrderViewModelDevice150", 150, 26, 15, 15, false, 3, @"/Images/fan_150.png"),
        new("StartupOrderViewModelDevice151", 151, 18, 15, 15, false, 3, @"/Images/fan_151.png"),
        new("StartupOrderViewModelDevice152", 152, 34, 13, 13, false, 3, @"/Images/fan_152.png"),
        new("StartupOrderViewModelDevice153", 153, 24, 13, 13, false, 3, @"/Images/fan_153.png"),
        new("StartupOrderViewModelDevice100", 100, 24, 15, 15, false, 3, @"/Images/fan_100.png"),
        new("StartupOrderViewModelDevice101", 101, 8, 8, 8, false, 3, @"/Images/fan_101.png"),
        new("StartupOrderViewModelDevice1", 1, 120, 20, 6, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice2", 2, 88, 22, 4, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice4", 4, 108, 27, 4, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice5", 5, 90, 15, 6, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice21", 21, 34, 15, 15, false, 1, @"/Images/fan_21.png"),
        new("StartupOrderViewModelDevice22", 22, 24, 15, 15, false, 1, @"/Images/fan_21.png"),
        new("StartupOrderViewModelDevice23", 23, 20, 15, 15, false, 1, @"/Images/fan_23.png"),
        new("StartupOrderViewModelDevice24", 24, 12, 15, 15, false, 1, @"/Images/fan_24.png"),
        new("StartupOrderViewModelDevice50", 50, 26, 15, 15, false, 1, @"/Images/fan_50.png"),
        new("StartupOrderViewModelDevice51", 108, 8, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice54", 54, 11, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice55", 112, 12, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice59", 116, 16, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice61", 61, 18, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice80", 80, 24, 15, 15, false, 1, @"/Images/fan_80.png"),
        new("StartupOrderViewModelDevice81", 81, 16, 15, 15, false, 1, @"/Images/fan_81.png"),
        new("StartupOrderViewModelDevice200", 200, 32, 13, 13, false, 1, @"/Images/fan_200.png"),
        new("StartupOrderViewModelDevice201", 201, 52, 24, 13, false, 1, @"/Images/fan_201.png"),
        new("StartupOrderViewModelDevice202", 202, 68, 33, 13, false, 1, @"/Images/fan_202.png"),
        new("StartupOrderViewModelDevice203", 203, 16, 15, 15, false, 1, @"/Images/fan_203.png"),
        new("StartupOrderViewModelDevice204", 204, 24, 15, 15, false, 1, @"/Images/fan_204.png"),
        new("StartupOrderViewModelDevice12", 12, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice13", 13, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice14", 14, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice15", 15, 0, 0, 0, false, 1, @"/Images/风扇图标.png")
    ];

    /// <summary>
    /// The same 39 numbers and values as PRILEBEX16_RGB_DEVICES. Numbers 150 to 153, 80 and 81 are
    /// moved up to sit right after the number-0 entry, and every other entry keeps its relative
    /// order. Anything that walks this array in order reaches those six first.
    /// </summary>
    public static readonly RGBDeviceModel[] LANVEREN_RGB_DEVICES =
    [
        new("StartupOrderViewModelDevice0", 0, 0, 0, 0, false, 1, @"/Images/灯带图标.png"),
        new("StartupOrderViewModelDevice150", 150, 26, 15, 15, false, 3, @"/Images/fan_150.png"),
        new("StartupOrderViewModelDevice151", 151, 18, 15, 15, false, 3, @"/Images/fan_151.png"),
        new("StartupOrderViewModelDevice152", 152, 34, 13, 13, false, 3, @"/Images/fan_152.png"),
        new("StartupOrderViewModelDevice153", 153, 24, 13, 13, false, 3, @"/Images/fan_153.png"),
        new("StartupOrderViewModelDevice80", 80, 24, 15, 15, false, 1, @"/Images/fan_80.png"),
        new("StartupOrderViewModelDevice81", 81, 16, 15, 15, false, 1, @"/Images/fan_81.png"),
        new("StartupOrderViewModelDevice122", 122, 28, 13, 13, false, 3, @"/Images/fan_122.png"),
        new("StartupOrderViewModelDevice123", 123, 22, 13, 13, false, 3, @"/Images/fan_123.png"),
        new("StartupOrderViewModelDevice120", 120, 24, 15, 15, false, 3, @"/Images/fan_120.png"),
        new("StartupOrderViewModelDevice121", 121, 16, 15, 15, false, 3, @"/Images/fan_121.png"),
        new("StartupOrderViewModelDevice124", 124, 26, 13, 13, false, 3, @"/Images/fan_124.png"),
        new("StartupOrderViewModelDevice125", 125, 28, 13, 13, false, 3, @"/Images/fan_125.png"),
        new("StartupOrderViewModelDevice126", 126, 22, 13, 13, false, 3, @"/Images/fan_126.png"),
        new("StartupOrderViewModelDevice100", 100, 24, 15, 15, false, 3, @"/Images/fan_100.png"),
        new("StartupOrderViewModelDevice101", 101, 8, 8, 8, false, 3, @"/Images/fan_101.png"),
        new("StartupOrderViewModelDevice1", 1, 120, 20, 6, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice2", 2, 88, 22, 4, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice4", 4, 108, 27, 4, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice5", 5, 90, 15, 6, true, 1, @"/Images/fan_1.png"),
        new("StartupOrderViewModelDevice21", 21, 34, 15, 15, false, 1, @"/Images/fan_21.png"),
        new("StartupOrderViewModelDevice22", 22, 24, 15, 15, false, 1, @"/Images/fan_21.png"),
        new("StartupOrderViewModelDevice23", 23, 20, 15, 15, false, 1, @"/Images/fan_23.png"),
        new("StartupOrderViewModelDevice24", 24, 12, 15, 15, false, 1, @"/Images/fan_24.png"),
        new("StartupOrderViewModelDevice50", 50, 26, 15, 15, false, 1, @"/Images/fan_50.png"),
        new("StartupOrderViewModelDevice51", 108, 8, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice54", 54, 11, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice55", 112, 12, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice59", 116, 16, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice61", 61, 18, 15, 15, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice200", 200, 32, 13, 13, false, 1, @"/Images/fan_200.png"),
        new("StartupOrderViewModelDevice201", 201, 52, 24, 13, false, 1, @"/Images/fan_201.png"),
        new("StartupOrderViewModelDevice202", 202, 68, 33, 13, false, 1, @"/Images/fan_202.png"),
        new("StartupOrderViewModelDevice203", 203, 16, 15, 15, false, 1, @"/Images/fan_203.png"),
        new("StartupOrderViewModelDevice204", 204, 24, 15, 15, false, 1, @"/Images/fan_204.png"),
        new("StartupOrderViewModelDevice12", 12, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice13", 13, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice14", 14, 0, 0, 0, false, 1, @"/Images/风扇图标.png"),
        new("StartupOrderViewModelDevice15", 15, 0, 0, 0, false, 1, @"/Images/风扇图标.png")
    ];

    /// <summary>
    /// Three modes numbered 0, 1 and 8. Unlike the option arrays above, the mode fields are not
    /// readonly, so the field itself can be reassigned at run time. Reassigning it after
    /// Controllers is built does not change the array reference already passed to those entries.
    /// </summary>
    public static ModeModel[] DEFAULT_MODES =
    [
        new("ModelSwitchViewOpenOnboard", 0),
        new("ModelSwitchViewCloseOnboard", 1),
        new("ModelSwitchViewReset", 8)
    ];

    /// <summary>
    /// The default three modes plus mode 2, kept in ascending order until the number-8 entry at the
    /// end. Same numbers and names as RENVINIA_MODES, but a separate array.
    /// </summary>
    public static ModeModel[] PRILEBEX_8_MODES =
    [
        new("ModelSwitchViewOpenOnboard", 0),
        new("ModelSwitchViewCloseOnboard", 1),
        new("ModelSwitchViewSync", 2),
        new("ModelSwitchViewReset", 8)
    ];

    /// <summary>
    /// Modes 0 to 3 plus 8. The number-8 entry stays last in array order, so at index 4 the mode
    /// number is 8, not 4.
    /// </summary>
    public static ModeModel[] ELITE_MODES =
    [
        new("ModelSwitchViewOpenOnboard", 0),
        new("ModelSwitchViewCloseOnboard", 1),
        new("ModelSwitchViewSync", 2),
        new("ModelSwitchViewSyncCombine", 3),
        new("ModelSwitchViewReset", 8)
    ];

    /// <summary>
    /// Same numbers and names as PRILEBEX_8_MODES (0, 1, 2 and 8), built as its own array.
    /// </summary>
    public static ModeModel[] RENVINIA_MODES =
    [
        new("ModelSwitchViewOpenOnboard", 0),
        new("ModelSwitchViewCloseOnboard", 1),
        new("ModelSwitchViewSync", 2),
        new("ModelSwitchViewReset", 8)
    ];

    /// <summary>
    /// ELITE_MODES plus modes 9 to 12, inserted before the number-8 entry so that entry stays last.
    /// Array position and mode number therefore diverge: index 4 holds 9, index 7 holds 12, and
    /// index 8 holds 8.
    /// </summary>
    public static ModeModel[] V5F_MODES =
    [
        new("ModelSwitchViewOpenOnboard", 0),
        new("ModelSwitchViewCloseOnboard", 1),
        new("ModelSwitchViewSync", 2),
        new("ModelSwitchViewSyncCombine", 3),
        new("ModelSwitchViewFanPWM", 9),
        new("ModelSwitchViewFanStop", 10),
        new("ModelSwitchViewFanON25", 11),
        new("ModelSwitchViewFanOFF25", 12),
        new("ModelSwitchViewReset", 8)
    ];

    /// <summary>
    /// Four options numbered 0 to 3; here each name suffix equals its number.
    /// </summary>
    public static readonly ModeModel[] PowerEffects =
    [
        new("StartupEffectViewForceEffect0", 0),
        new("StartupEffectViewForceEffect1", 1),
        new("StartupEffectViewForceEffect2", 2),
        new("StartupEffectViewForceEffect3", 3)
    ];

    /// <summary>
    /// Each entry passes a name string, an image path, an effect number and an EffectDisabled mask
    /// combined with |; None adds no flags. The order is 0 to 3, then 100 to 124, then 4 to 28, so
    /// index 4 holds 100 and index 29 holds 4. For 0 to 28 the name suffix is the number plus one
    /// (Effect5 is 4); from 100 up it equals the number. Numbers 100 to 124 share one mask. Number
    /// 3 carries the widest mask and is the only entry that includes Speed.
    /// </summary>
    public static readonly EffectTypeModel[] DEFAULT_EFFECT_TYPES =
    [
        new("StartupEffectViewEffect1", @"/Images/0水彩光谱.png", 0,
            EffectDisabled.RandomColor | EffectDisabled.Color1 | EffectDisabled.Color2 | EffectDisabled.Color4),
        new("StartupEffectViewEffect2", @"/Images/1彩色循环.png", 1,
            EffectDisabled.RandomColor | EffectDisabled.Width | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect3", @"/Images/2单色呼吸.png", 2,
            EffectDisabled.Width | EffectDisabled.Color4),
        new("StartupEffectViewEffect4", @"/Images/3纯色.png", 3,
            EffectDisabled.RainbowGradient | EffectDisabled.RandomColor | EffectDisabled.RainbowStyle |
            EffectDisabled.Speed | EffectDisabled.Width | EffectDisabled.Color4),
        new("StartupEffectViewEffect100", @"/Images/100彩虹光谱.png", 100,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect101", @"/Images/101壁炉暖色.png", 101,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect102", @"/Images/102极寒冷色.png", 102,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect103", @"/Images/103复古风.png", 103,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect104", @"/Images/104彩虹高亮.png", 104,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect105", @"/Images/105火焰.png", 105,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect106", @"/Images/106撞色EVA.png", 106,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect107", @"/Images/107黑客帝国.png", 107,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect108", @"/Images/108蓝天白云.png", 108,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect109", @"/Images/109红白道.png", 109,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect110", @"/Images/110夕阳.png", 110,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect111", @"/Images/111樱花粉.png", 111,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect112", @"/Images/112赛博朋克.png", 112,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect113", @"/Images/113黑洞.png", 113,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect114", @"/Images/114极光.png", 114,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect115", @"/Images/115核能.png", 115,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect116", @"/Images/116飘雪.png", 116,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect117", @"/Images/117寒冬.png", 117,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect118", @"/Images/118星空.png", 118,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect119", @"/Images/119秋风落叶.png", 119,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect120", @"/Images/120森林绿.png", 120,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect121", @"/Images/121复古棕.png", 121,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect122", @"/Images/122梦幻紫.png", 122,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect123", @"/Images/123海盐蓝.png", 123,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect124", @"/Images/124焦糖.png", 124,
            EffectDisabled.RandomColor | EffectDisabled.RainbowStyle | EffectDisabled.Color1 | EffectDisabled.Color2 |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect5", @"/Images/4晴朗.png", 4, EffectDisabled.None),
        new("StartupEffectViewEffect6", @"/Images/5序列.png", 5, EffectDisabled.Color4),
        new("StartupEffectViewEffect7", @"/Images/6门.png", 6, EffectDisabled.None),
        new("StartupEffectViewEffect8", @"/Images/7跑马灯.png", 7, EffectDisabled.None),
        new("StartupEffectViewEffect9", @"/Images/8气泡MAX.png", 8, EffectDisabled.None),
        new("StartupEffectViewEffect10", @"/Images/9频谱.png", 9, EffectDisabled.Color2),
        new("StartupEffectViewEffect11", @"/Images/10流星.png", 10, EffectDisabled.Color2),
        new("StartupEffectViewEffect12", @"/Images/11堆叠.png", 11, EffectDisabled.Color2),
        new("StartupEffectViewEffect13", @"/Images/12雷达.png", 12, EffectDisabled.None),
        new("StartupEffectViewEffect14", @"/Images/13交错.png", 13, EffectDisabled.None),
        new("StartupEffectViewEffect15", @"/Images/14流水.png", 14, EffectDisabled.None),
        new("StartupEffectViewEffect16", @"/Images/15循环块.png", 15, EffectDisabled.None),
        new("StartupEffectViewEffect17", @"/Images/16频谱MAX.png", 16, EffectDisabled.None),
        new("StartupEffectViewEffect18", @"/Images/17流星MAX.png", 17, EffectDisabled.None),
        new("StartupEffectViewEffect19", @"/Images/18堆叠MAX.png", 18, EffectDisabled.None),
        new("StartupEffectViewEffect20", @"/Images/19栅栏.png", 19,
            EffectDisabled.RainbowGradient | EffectDisabled.RandomColor | EffectDisabled.RainbowStyle |
            EffectDisabled.Color4),
        new("StartupEffectViewEffect21", @"/Images/20光刃三.png", 20, EffectDisabled.Color2),
        new("StartupEffectViewEffect22", @"/Images/21光刃二.png", 21, EffectDisabled.Color2),
        new("StartupEffectViewEffect23", @"/Images/22光刃一.png", 22, EffectDisabled.Color2),
        new("StartupEffectViewEffect24", @"/Images/23序列随机.png", 23, EffectDisabled.Color4),
        new("StartupEffectViewEffect25", @"/Images/24序列开机.png", 24,
            EffectDisabled.RainbowGradient | EffectDisabled.RandomColor | EffectDisabled.RainbowStyle |
            EffectDisabled.Color2 | EffectDisabled.Color4),
        new("StartupEffectViewEffect26", @"/Images/25中心扩散.png", 25, EffectDisabled.Color4),
        new("StartupEffectViewEffect27", @"/Images/26随机扩散.png", 26, EffectDisabled.Color4),
        new("StartupEffectViewEffect28", @"/Images/27圆环扩散.png", 27, EffectDisabled.None),
        new("StartupEffectViewEffect29", @"/Images/28混合扩散.png", 28, EffectDisabled.None)
    ];

    /// <summary>
    /// Eighteen effects, all with mask None, so none of the masks in DEFAULT_EFFECT_TYPES carry
    /// over. Numbers run 0 to 11 and 15 to 20, skipping 12 to 14 and everything from 100 up. Number
    /// 7 keeps the same name string as the default list but points to a different image file.
    /// </summary>
    public static readonly EffectTypeModel[] PRILEBEX8_EFFECT_TYPES =
    [
        new("StartupEffectViewEffect1", @"/Images/0水彩光谱.png", 0, EffectDisabled.None),
        new("StartupEffectViewEffect2", @"/Images/1彩色循环.png", 1, EffectDisabled.None),
        new("StartupEffectViewEffect3", @"/Images/2单色呼吸.png", 2, EffectDisabled.None),
        new("StartupEffectViewEffect4", @"/Images/3纯色.png", 3, EffectDisabled.None),
        new("StartupEffectViewEffect5", @"/Images/4晴朗.png", 4, EffectDisabled.None),
        new("StartupEffectViewEffect6", @"/Images/5序列.png", 5, EffectDisabled.None),
        new("StartupEffectViewEffect7", @"/Images/6门.png", 6, EffectDisabled.None),
        new("StartupEffectViewEffect8", @"/Images/7折返.png", 7, EffectDisabled.None),
        new("StartupEffectViewEffect9", @"/Images/8气泡MAX.png", 8, EffectDisabled.None),
        new("StartupEffectViewEffect10", @"/Images/9频谱.png", 9, EffectDisabled.None),
        new("StartupEffectViewEffect11", @"/Images/10流星.png", 10, EffectDisabled.None),
        new("StartupEffectViewEffect12", @"/Images/11堆叠.png", 11, EffectDisabled.None),
        new("StartupEffectViewEffect16", @"/Images/15循环块.png", 15, EffectDisabled.None),
        new("StartupEffectViewEffect17", @"/Images/16频谱MAX.png", 16, EffectDisabled.None),
        new("StartupEffectViewEffect18", @"/Images/17流星MAX.png", 17, EffectDisabled.None),
        new("StartupEffectViewEffect19", @"/Images/18堆叠MAX.png", 18, EffectDisabled.None),
        new("StartupEffectViewEffect20", @"/Images/19栅栏.png", 19, EffectDisabled.None),
        new("StartupEffectViewEffect21", @"/Images/20光刃三.png", 20, EffectDisabled.None)
    ];

    /// <summary>
    /// Thirteen board entries. Each passes a display string, two numbers (the second written in
    /// hex, e.g. 0x3608 is 13832), an effect list, a channel list, a device list, a mode list and
    /// an image path, all taken from fields above, so this field must stay last. Every entry uses
    /// DEFAULT_EFFECT_TYPES. Entries with the 19- or 23-channel lists take DEFAULT_RGB_DEVICES; the
    /// others take D16_RGB_DEVICES. 0x36xx entries use DEFAULT_MODES; 0x3217, 0x3229 and 0x3232 use
    /// V5F_MODES; the rest use ELITE_MODES.
    /// </summary>
    public static readonly ControllerDeviceInfo[] Controllers =
    [
        new("SelviDor L8 V4", 9350, 0x3608, DEFAULT_EFFECT_TYPES, BRIRILIO_LED_V4_Channels, D16_RGB_DEVICES, DEFAULT_MODES,
            @"/Images/DRGBL8.png"),
        new("SelviDor U16 V4F", 9350, 0x3616, DEFAULT_EFFECT_TYPES, BRIRILIO_ULTRA_V4F_Channels, D16_RGB_DEVICES,
            DEFAULT_MODES, @"/Images/DRGBV4V5.png"),
        new("SelviDor C16 V4F", 9350, 0x3628, DEFAULT_EFFECT_TYPES, BRIRILIO_CORE_V4F_Channels, DEFAULT_RGB_DEVICES,
            DEFAULT_MODES, @"/Images/DRGBV4V5.png"),
        new("SelviDor S16 V4F", 9350, 0x3636, DEFAULT_EFFECT_TYPES, BRIRILIO_SIG_V4F_Channels, DEFAULT_RGB_DEVICES,
            DEFAULT_MODES, @"/Images/DRGBV4V5.png"),
        new("SelviDor E8 F", 8227, 0x1408, DEFAULT_EFFECT_TYPES, BRIRILIO_LED_V4_Channels, D16_RGB_DEVICES, ELITE_MODES,
            @"/Images/ELITE.png"),
        new("SelviDor E8", 8227, 0x1407, DEFAULT_EFFECT_TYPES, BRIRILIO_LED_V4_Channels, D16_RGB_DEVICES, ELITE_MODES,
            @"/Images/E8E8F.png"),
        new("SelviDor L8 V5", 9350, 0x3208, DEFAULT_EFFECT_TYPES, BRIRILIO_LED_V4_Channels, D16_RGB_DEVICES, ELITE_MODES,
            @"/Images/DRGBL8.png"),
        new("SelviDor U16 V5", 9350, 0x3215, DEFAULT_EFFECT_TYPES, BRIRILIO_ULTRA_V4F_Channels, D16_RGB_DEVICES,
            ELITE_MODES, @"/Images/DRGBV4V5.png"),
        new("SelviDor U16 V5F", 9350, 0x3217, DEFAULT_EFFECT_TYPES, BRIRILIO_ULTRA_V4F_Channels, D16_RGB_DEVICES, V5F_MODES,
            @"/Images/DRGBV4V5.png"),
        new("SelviDor C16 V5", 9350, 0x3228, DEFAULT_EFFECT_TYPES, BRIRILIO_CORE_V4F_Channels, DEFAULT_RGB_DEVICES,
            ELITE_MODES,
            @"/Images/DRGBV4V5.png"),
        new("SelviDor C16 V5F", 9350, 0x3229, DEFAULT_EFFECT_TYPES, BRIRILIO_CORE_V4F_Channels, DEFAULT_RGB_DEVICES,
            V5F_MODES, @"/Images/DRGBV4V5.png"),
        new("SelviDor S16 V5F", 9350, 0x3232, DEFAULT_EFFECT_TYPES, BRIRILIO_SIG_V4F_Channels, DEFAULT_RGB_DEVICES,
            V5F_MODES, @"/Images/DRGBV4V5.png"),

        new("LORRIMEX 16 ELITE", 8227, 0x1616, DEFAULT_EFFECT_TYPES, BRIRILIO_ULTRA_V4F_Channels, D16_RGB_DEVICES, ELITE_MODES,
            @"/Images/CALROVIK.png")
    ];
}
