/*
 * Stored form of one fan curve: the sensor identifier and the curve points.
 */
using Newtonsoft.Json;

namespace BRIRILIO.Model.Controller.Fan;

public class FanCurveConfigModel
{
    public string SensorIdentifier { get; set; }

    public FanPoint[] Points { get; set; }
}
