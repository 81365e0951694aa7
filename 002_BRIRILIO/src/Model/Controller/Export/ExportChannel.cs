/*
 * Export form of one channel's layout and effect settings. Each field's width sets its range:
 * DeviceHeight is a byte and allows 0 to 255, while DeviceWidth is a ushort and allows up to
 * 65535.
 */
using BRIRILIO.Model.Controller.Entity;
using Newtonsoft.Json;

namespace BRIRILIO.Model.Controller.Export;

public class ExportChannel
{
    public byte Index { get; set; }

    public byte Order { get; set; }

    public byte DeviceCount { get; set; }

    public ushort LedCount { get; set; }

    public byte DeviceType { get; set; }

    public ushort DeviceWidth { get; set; }

    public byte DeviceHeight { get; set; }

    public byte DeviceAngle { get; set; }

    public byte DeviceMultiple { get; set; }

    public byte DeviceX { get; set; }

    public byte DeviceY { get; set; }

    public bool MirrorY { get; set; }

    public EffectSettingModel Effect { get; set; }
}
