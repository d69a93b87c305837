/*
 * Checks the 2D bearing between two readings ten seconds apart: x stays at 100 while y drops from
 * 200 to 150, a move due south that gives 180.
 */
using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Xunit;

public class PositionReadingTests
{
    [Fact]
    public void TruckDrivingDueSouthHasBearing180()
    {
        var from = new PositionReading(100, 200, 0, 0, "NotApplicable", 0, default(GpsFix), 0, 0, 0, false) { EventTime = new DateTime(2020, 5, 1, 6, 0, 0) };
        var to = new PositionReading(100, 150, 0, 0, "NotApplicable", 0, default(GpsFix), 0, 0, 0, false) { EventTime = new DateTime(2020, 5, 1, 6, 0, 10) };

        Assert.Equal(180, from.Get2DBearing(to));
    }
}
