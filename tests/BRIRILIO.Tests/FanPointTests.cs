/*
 * Checks that FanPoint caps a temperature of 150 at 100 and truncates 45.9 percent to 45.
 */
using BRIRILIO.Model.Controller.Fan;
using Xunit;

namespace BRIRILIO.Tests;

public class FanPointTests
{
    [Fact]
    public void Constructor_CapsAt100AndTruncates()
    {
        var point = new FanPoint(150, 45.9);

        Assert.Equal(100, point.Temp);
        Assert.Equal(45, point.Percent);
    }
}
