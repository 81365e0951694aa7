namespace BRIRILIO.FxModel;

/// <summary>
/// RA1 to RA4 are the user-defined device layouts; TF1 to TF4 the user-editable test fonts.
/// </summary>
public enum EDeviceType : byte
{
    RA1 = 12,
    RA2 = 13,
    RA3 = 14,
    RA4 = 15,
    TF1 = 100,
    TF2 = 101,
    TF3 = 102,
    TF4 = 103
}
