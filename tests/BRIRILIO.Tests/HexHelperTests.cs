/*
 * Checks HexHelper's byte helpers: merging and splitting 16-bit values keep the high byte first,
 * and bool bytes round-trip.
 */
using BRIRILIO.Helper;
using Xunit;

namespace BRIRILIO.Tests;

public class HexHelperTests
{
    [Fact]
    public void MergeAndDivide_KeepHighByteFirst()
    {
        Assert.Equal(0x1234, HexHelper.MergeByte(0x12, 0x34));

        ((ushort)0xAB01).DivideByte(out byte high, out byte low);

        Assert.Equal(0xAB, high);
        Assert.Equal(0x01, low);
    }

    [Fact]
    public void BoolBytes_OnlyOneReadsAsTrue()
    {
        Assert.Equal(1, true.BoolToByte());
        Assert.Equal(0, false.BoolToByte());
        Assert.True(((byte)1).ByteToBool());
        Assert.False(((byte)0).ByteToBool());
        // Only 1 reads as true; other nonzero bytes such as 2 and 255 read as false.
        Assert.False(((byte)2).ByteToBool());
        Assert.False(((byte)255).ByteToBool());
    }
}
