/*
 * One of four fan curves, each kept in its own CurveData slot of RegistryConfig.Current, chosen by
 * id. Load fills Points and Sensor from that slot and seeds a default curve when no points are
 * stored. Save writes both back and persists the config. Text resolves the language key on every
 * read.
 */
using BRIRILIO.Model.Controller.ViewObject;
using HandyControl.Properties.Langs;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace BRIRILIO.Model.Controller.Fan;

public class FanCurveModel(string text, int id) : LocalizationModel
{
    private string _textKey = text;
    private int _id = id;

    public string Text => LangProvider.GetLang(_textKey);

    public SensorModel Sensor { get; set; }

    public FanPoint[] Points { get; set; }

    /// <summary>
    /// id 0 to 3 selects CurveData1 to CurveData4 and creates an empty slot on first use. Any other
    /// id throws NotSupportedException.
    /// </summary>
    private FanCurveConfigModel GetConfig()
    {
        return _id switch
        {
            0 => RegistryConfig.Current.CurveData1 ??= new(),
            1 => RegistryConfig.Current.CurveData2 ??= new(),
            2 => RegistryConfig.Current.CurveData3 ??= new(),
            3 => RegistryConfig.Current.CurveData4 ??= new(),
            _ => throw new NotSupportedException(nameof(id))
        };
    }

    public void Load(SensorModel[] sensors)
    {
        var configData = GetConfig();
        // The default points are also put into the config object, so Points and the stored data
        // are the same array from then on.
        Points = configData.Points ?? (configData.Points =
        [
            new FanPoint(30, 20),
            new FanPoint(40, 20),
            new FanPoint(50, 25),
            new FanPoint(60, 50),
            new FanPoint(70, 70),
            new FanPoint(80, 85),
            new FanPoint(90, 100)
        ]);
        // Falls back to the first sensor when the stored identifier is missing or unknown. An
        // empty array leaves Sensor null, and Save then stores a null identifier.
        Sensor = sensors.FirstOrDefault(x => x.Identifier == configData.SensorIdentifier) ?? sensors.FirstOrDefault();
    }

    public void Save()
    {
        var configData = GetConfig();
        configData.Points = Points;
        configData.SensorIdentifier = Sensor?.Identifier;
        RegistryConfig.Save();
    }
}
