/*
 * A curve point. Both values are capped at 100 and truncated to bytes: 120.7 becomes 100 and 45.9
 * becomes 45.
 */
using System;

namespace BRIRILIO.Model.Controller.Fan;

public struct FanPoint
{
    public byte Temp { get; set; }

    public byte Percent { get; set; }

    public FanPoint(double temp, double percent)
    {
        temp = Math.Min(100, temp);
        percent = Math.Min(100, percent);
        Temp = (byte)temp;
        Percent = (byte)percent;
    }
}
