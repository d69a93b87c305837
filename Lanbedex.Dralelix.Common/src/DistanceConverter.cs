using System;

namespace Lanbedex.Dralelix.Common
{
  /// <summary>
  /// Distance units and the conversion between them. The unit names travel as text in
  /// haul calibration events (DISTANCEUNIT), so they must not be renamed.
  /// Kilometres comes first: it is the default a unit that cannot be read falls back to.
  /// </summary>
  public class DistanceConverter
  {
    public enum DistanceMeasures
    {
      Kilometres,
      Metres,
      Miles
    }

    private const double METRES_PER_KILOMETRE = 1000.0;
    private const double METRES_PER_MILE = 1609.344;

    public static double ConvertDistance(DistanceMeasures from, DistanceMeasures to, double value)
    {
      if (from == to)
      {
        return value;
      }
      return value * MetresPerUnit(from) / MetresPerUnit(to);
    }

    private static double MetresPerUnit(DistanceMeasures unit)
    {
      switch (unit)
      {
        case DistanceMeasures.Kilometres:
          return METRES_PER_KILOMETRE;
        case DistanceMeasures.Metres:
          return 1.0;
        case DistanceMeasures.Miles:
          return METRES_PER_MILE;
        default:
          throw new ArgumentOutOfRangeException("unit", unit, "Unknown distance unit.");
      }
    }
  }
}
