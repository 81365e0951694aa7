/*
 * Builds the on-screen LED layout of a channel. It first gets grid coordinates: a generated
 * straight line for device type 0, or a list read from a matching JSON map file. It then turns
 * each coordinate into pixels, repeats the whole pattern side by side once per chained device, and
 * numbers the points in order across all devices. The finished list replaces the channel's
 * LedPointsTransformed collection. RefreshLedPoints is the entry point. Whenever there are no
 * devices, no device model or no coordinates, the collection is cleared instead.
 */
using BRIRILIO.Model.Controller.ViewObject;
using BRIRILIO.Pages.Controller.ViewModel;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;

namespace BRIRILIO.Helper;

public static class LedTransformHelper
{
    /// <summary>
    /// Added to each grid coordinate before scaling, so a point at 0 lands one cell in from the
    /// edge. With scale 10, x 0 becomes 10 pixels.
    /// </summary>
    public const double COORD_OFFSET = 1.0;

    public struct PointTransformResult
    {
        public double X { get; set; }
        public double Y { get; set; }
        public bool IsValid { get; set; }

        public static PointTransformResult Create(double x, double y)
        {
            return new PointTransformResult { X = x, Y = y, IsValid = true };
        }

        public static readonly PointTransformResult Invalid = new PointTransformResult { IsValid = false };
    }

    /// <summary>
    /// Example: led (3,2), scale 10, deviceHeight 8, mirrorY true. pixelX = 40 and pixelY = 30, and
    /// mirroring across the full scaled height 80 gives y = 50.
    /// </summary>
    public static PointTransformResult Transform(
        LedPointModel led,
        int deviceWidth, int deviceHeight,
        double scale, bool mirrorY)
    {
        double pixelX = (led.X + COORD_OFFSET) * scale;
        double pixelY = (led.Y + COORD_OFFSET) * scale;
        if (mirrorY)
        {
            double centerY = deviceHeight * scale;
            pixelY = centerY - pixelY;
        }
        return PointTransformResult.Create(pixelX, pixelY);
    }

    public static void RefreshLedPoints(ChannelModel channel)
    {
        byte deviceCount = channel.DeviceCount;
        if (deviceCount == 0)
        {
            // LedPointsTransformed is only changed through SyncHelper, both on these clear paths
            // and in the final swap.
            SyncHelper.Invoke(() => channel.LedPointsTransformed.Clear());
            return;
        }

        var device = channel?.Device;
        if (device is null)
        {
            SyncHelper.Invoke(() => channel.LedPointsTransformed.Clear());
            return;
        }

        var ledCoordOriginal = LoadLedCoordinates(channel);
        if (ledCoordOriginal is null || ledCoordOriginal.Count == 0)
        {
            SyncHelper.Invoke(() => channel.LedPointsTransformed.Clear());
            return;
        }

        int deviceWidth = channel.DeviceWidth;
        int deviceHeight = channel.DeviceHeight;
        double scale = channel.ActualDeviceMultiple;
        bool mirrorY = channel.MirrorY;
        // Width of one device in pixels. Each further device is shifted right by this much.
        // Example: width 20 at scale 1.5 gives 30, so the device with sub index 2 is offset by 60.
        int subDeviceWidthPx = (int)Math.Round(deviceWidth * scale);

        var newPoints = new List<LedPointModel>();
        // Numbering continues across devices: two devices with 10 LEDs each are numbered 1 to 20.
        int globalLedIndex = 1;

        for (int sub = 0; sub < deviceCount; sub++)
        {
            int xOffset = sub * subDeviceWidthPx;
            foreach (var led in ledCoordOriginal)
            {
                var transformed = Transform(led, deviceWidth, deviceHeight, scale, mirrorY);
                if (!transformed.IsValid) continue;

                // Rounding happens before the whole-pixel offset is added, so every device in a
                // chain gets the same rounded pattern.
                int tx = (int)Math.Round(transformed.X) + xOffset;
                int ty = (int)Math.Round(transformed.Y);

                newPoints.Add(new LedPointModel
                {
                    X = tx,
                    Y = ty,
                    Index = globalLedIndex++
                });
            }
        }

        // Points are built in a local list first and swapped in within one dispatcher call, so
        // bindings never see a half-filled layout.
        SyncHelper.Invoke(() =>
        {
            channel.LedPointsTransformed.Clear();
            foreach (var pt in newPoints)
                channel.LedPointsTransformed.Add(pt);
        });
    }

    /// <summary>
    /// Example: ledCount 4 and deviceHeight 5 give (0,2), (1,2), (2,2), (3,2), numbered 1 to 4.
    /// Integer division puts Y on the middle row.
    /// </summary>
    private static List<LedPointModel> CreateLinearCoords(int ledCount, int deviceHeight)
    {
        List<LedPointModel> coords = [];
        int centerY = deviceHeight / 2;
        for (int i = 0; i < ledCount; i++)
        {
            coords.Add(new LedPointModel
            {
                X = i,
                Y = centerY,
                Index = i + 1
            });
        }
        return coords;
    }

    /// <summary>
    /// Returns the points of the first matching map file. It searches DEV_LED_MAP beside the
    /// executable first, then the nested folder, taking files in the order Directory.GetFiles
    /// returns them. A file matches when its DeviceType equals the device's and any Width or Height
    /// it states equals the channel's. Returns null when nothing matches.
    /// </summary>
    private static List<LedPointModel> LoadLedCoordinates(ChannelModel channel)
    {
        var device = channel.Device;
        if (device is null) return null;
        if (device.DeviceType == 0)
        {
            // A LedCount of 0 or less falls back to one LED per column of DeviceWidth.
            int ledCount = channel.LedCount > 0 ? channel.LedCount : channel.DeviceWidth;
            return CreateLinearCoords(ledCount, channel.DeviceHeight);
        }

        var mapDirs = new[]
        {
            Path.Combine(AppContext.BaseDirectory, "DEV_LED_MAP"),
            Path.Combine(AppContext.BaseDirectory, "BRIRILIO", "Pages", "Controller", "DEV_LED_MAP"),
        };

        foreach (var dir in mapDirs)
        {
            if (!Directory.Exists(dir)) continue;

            var files = Directory.GetFiles(dir, "*.json");
            foreach (var file in files)
            {
                try
                {
                    var json = JObject.Parse(File.ReadAllText(file));
                    int mapType = (int)json["DeviceType"];
                    if (mapType != (int)device.DeviceType) continue;

                    if (json["Width"] != null && (int)json["Width"] != channel.DeviceWidth) continue;
                    if (json["Height"] != null && (int)json["Height"] != channel.DeviceHeight) continue;

                    // A matching file without a LedCoordinates array is passed over and the search
                    // goes on. Entries that are not pairs of at least two numbers are skipped
                    // without using up an index.
                    if (json["LedCoordinates"] is JArray coords)
                    {
                        var points = new List<LedPointModel>();
                        int i = 1;
                        foreach (var c in coords)
                        {
                            if (c is JArray pair && pair.Count >= 2)
                            {
                                int x = (int)pair[0];
                                int y = (int)pair[1];
                                points.Add(new LedPointModel { X = x, Y = y, Index = i++ });
                            }
                        }
                        // A matching file with an empty array gives an empty list, and
                        // RefreshLedPoints handles that the same as having no map.
                        return points;
                    }
                }
                catch { /* 忽略解析错误 */ }
            }
        }

        return null;
    }
}
