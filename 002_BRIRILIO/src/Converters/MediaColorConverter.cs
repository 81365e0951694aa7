/*
 * Newtonsoft converter that stores a Color as "#RRGGBB" text and parses it back with
 * ColorConverter. For a non-string token it keeps the existing value.
 */
using Newtonsoft.Json;
using System;
using System.Windows.Media;

namespace BRIRILIO.Converters;

public class MediaColorConverter : JsonConverter<Color>
{
    public override Color ReadJson(JsonReader reader, Type objectType, Color existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        if (reader.Value is not string text)
            return existingValue;
        return (Color)ColorConverter.ConvertFromString(text);
    }

    public override void WriteJson(JsonWriter writer, Color value, JsonSerializer serializer)
    {
        // Alpha is dropped. Example: R=255, G=16, B=0 is written as "#FF1000", which reads back
        // with alpha 255.
        string hex = $"#{value.R:X2}{value.G:X2}{value.B:X2}";
        writer.WriteValue(hex);
    }
}
