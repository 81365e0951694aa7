/*
 * Byte helpers that split a 16-bit value into high and low bytes and join them again, and that map
 * bools to and from the bytes 1 and 0.
 */
using System;

namespace BRIRILIO.Helper;

public static class HexHelper
{
    public static ushort MergeByte(byte high, byte low)
    {
        // Example: high 0x12 and low 0x34 give 0x1234, and DivideByte turns 0x1234 back into 0x12
        // and 0x34.
        return Convert.ToUInt16((high << 8) | low);
    }

    public static void DivideByte(this ushort b, out byte high, out byte low)
    {
        high = Convert.ToByte(b >> 8);
        low = Convert.ToByte(b & 0xff);
    }

    public static byte BoolToByte(this bool res)
    {
        return BoolToByte(res, 1, 0);
    }

    public static byte BoolToByte(bool res, byte b1, byte b2)
    {
        return res ? b1 : b2;
    }

    public static bool ByteToBool(this byte b)
    {
        // Only exactly 1 reads as true, so 2 or 0xFF read as false.
        return b == 1;
    }
}
