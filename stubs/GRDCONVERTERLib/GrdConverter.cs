// Stand-in for the outside COM grid converter GRDCONVERTERLib (GrdConverter COM server, Windows only,
// not served): the coclasses PlaneClass, GeographicClass, DatumClass, AngleConverterClass and the members
// that ReferenceGroup.GridTransformationGroup GridTransformationUtility calls, doing the real maths.
//  - AngleConverter: degrees to radians.
//  - Datum: three-parameter geocentric shift from WGS84 to the local ellipsoid. The deltas are the local
//    datum's shift to WGS84 (as a TOWGS84 triple), so WGS84 to local takes them off.
//  - Geographic: transverse Mercator projection on the local ellipsoid (ProjNET).
//  - Plane: two-point similarity fit (scale, rotation, translation) from one grid to the other.
// Flattening arguments are inverse flattening (1/f), as the seed data passes 298.25.
using System;
using System.Collections.Generic;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace GRDCONVERTERLib
{
    public interface AngleConverter
    {
        void DegToRad(double degrees, ref double radians);
    }

    public class AngleConverterClass : AngleConverter
    {
        public void DegToRad(double degrees, ref double radians)
        {
            radians = degrees * Math.PI / 180.0;
        }
    }

    public interface Datum
    {
        void SetMajorSemiAxisMetres(double metres);
        void SetFlattening(double inverseFlattening);
        void SetDeltaXMetres(double metres);
        void SetDeltaYMetres(double metres);
        void SetDeltaZMetres(double metres);
        void SetGeoidSpheroidSeparationMetres(double metres);
        void ConvertWGS84ToLocalDatum(double lonRad, double latRad, double height, ref double localLonRad, ref double localLatRad, ref double localHeight);
        void ConvertWGS84ToLocalDatumNoHeight(double lonRad, double latRad, ref double localLonRad, ref double localLatRad);
    }

    public class DatumClass : Datum
    {
        private double m_a, m_inverseFlattening, m_dx, m_dy, m_dz, m_separation;

        public void SetMajorSemiAxisMetres(double metres) { m_a = metres; }
        public void SetFlattening(double inverseFlattening) { m_inverseFlattening = inverseFlattening; }
        public void SetDeltaXMetres(double metres) { m_dx = metres; }
        public void SetDeltaYMetres(double metres) { m_dy = metres; }
        public void SetDeltaZMetres(double metres) { m_dz = metres; }
        public void SetGeoidSpheroidSeparationMetres(double metres) { m_separation = metres; }

        public void ConvertWGS84ToLocalDatum(double lonRad, double latRad, double height, ref double localLonRad, ref double localLatRad, ref double localHeight)
        {
            var local = Projections.Geographic("Local", m_a, m_inverseFlattening, new Wgs84ConversionInfo(m_dx, m_dy, m_dz, 0, 0, 0, 0));
            var shift = new CoordinateTransformationFactory().CreateFromCoordinateSystems(Projections.Wgs84, local).MathTransform;
            double x = Projections.ToDegrees(lonRad), y = Projections.ToDegrees(latRad), z = height;
            shift.Transform(ref x, ref y, ref z);
            localLonRad = Projections.ToRadians(x);
            localLatRad = Projections.ToRadians(y);
            localHeight = z - m_separation;
        }

        public void ConvertWGS84ToLocalDatumNoHeight(double lonRad, double latRad, ref double localLonRad, ref double localLatRad)
        {
            double height = 0;
            ConvertWGS84ToLocalDatum(lonRad, latRad, 0, ref localLonRad, ref localLatRad, ref height);
        }
    }

    public interface Geographic
    {
        void SetMajorSemiAxisMetres(double metres);
        void SetFlattening(double inverseFlattening);
        void SetCentralScaleFactor(double scale);
        void SetFalseEast(double metres);
        void SetFalseNorth(double metres);
        void SetCentralMeridianRad(double radians);
        void SetLatitudeOriginRad(double radians);
        void ConvertGeographicToGrid(double lonRad, double latRad, ref double east, ref double north);
    }

    public class GeographicClass : Geographic
    {
        private double m_a, m_inverseFlattening, m_scale, m_falseEast, m_falseNorth, m_centralMeridian, m_latOrigin;

        public void SetMajorSemiAxisMetres(double metres) { m_a = metres; }
        public void SetFlattening(double inverseFlattening) { m_inverseFlattening = inverseFlattening; }
        public void SetCentralScaleFactor(double scale) { m_scale = scale; }
        public void SetFalseEast(double metres) { m_falseEast = metres; }
        public void SetFalseNorth(double metres) { m_falseNorth = metres; }
        public void SetCentralMeridianRad(double radians) { m_centralMeridian = radians; }
        public void SetLatitudeOriginRad(double radians) { m_latOrigin = radians; }

        public void ConvertGeographicToGrid(double lonRad, double latRad, ref double east, ref double north)
        {
            var factory = new CoordinateSystemFactory();
            var geographic = Projections.Geographic("Local", m_a, m_inverseFlattening, new Wgs84ConversionInfo());
            var parameters = new List<ProjectionParameter>
            {
                new ProjectionParameter("latitude_of_origin", Projections.ToDegrees(m_latOrigin)),
                new ProjectionParameter("central_meridian", Projections.ToDegrees(m_centralMeridian)),
                new ProjectionParameter("scale_factor", m_scale),
                new ProjectionParameter("false_easting", m_falseEast),
                new ProjectionParameter("false_northing", m_falseNorth)
            };
            var projection = factory.CreateProjection("TM", "Transverse_Mercator", parameters);
            var grid = factory.CreateProjectedCoordinateSystem("Grid", geographic, projection, LinearUnit.Metre,
                new AxisInfo("East", AxisOrientationEnum.East), new AxisInfo("North", AxisOrientationEnum.North));
            var project = new CoordinateTransformationFactory().CreateFromCoordinateSystems(geographic, grid).MathTransform;
            double x = Projections.ToDegrees(lonRad), y = Projections.ToDegrees(latRad);
            project.Transform(ref x, ref y);
            east = x;
            north = y;
        }
    }

    public interface Plane
    {
        void SetTransformationMethod(int method);
        void SetFromGridPoint1(double east, double north);
        void SetFromGridPoint2(double east, double north);
        void SetToGridPoint1(double east, double north);
        void SetToGridPoint2(double east, double north);
        void Convert(double east, double north, ref double toEast, ref double toNorth);
    }

    public class PlaneClass : Plane
    {
        /// <summary>The only method ReferenceGroup.GridTransformationGroup sets: a fit through two points common to both grids.</summary>
        private const int TWO_COMMON_POINTS = 3;

        private int m_method;
        private double m_fromE1, m_fromN1, m_fromE2, m_fromN2, m_toE1, m_toN1, m_toE2, m_toN2;

        public void SetTransformationMethod(int method) { m_method = method; }
        public void SetFromGridPoint1(double east, double north) { m_fromE1 = east; m_fromN1 = north; }
        public void SetFromGridPoint2(double east, double north) { m_fromE2 = east; m_fromN2 = north; }
        public void SetToGridPoint1(double east, double north) { m_toE1 = east; m_toN1 = north; }
        public void SetToGridPoint2(double east, double north) { m_toE2 = east; m_toN2 = north; }

        public void Convert(double east, double north, ref double toEast, ref double toNorth)
        {
            if (m_method != TWO_COMMON_POINTS)
                throw new InvalidOperationException("Unsupported plane transformation method " + m_method);

            double fromDE = m_fromE2 - m_fromE1, fromDN = m_fromN2 - m_fromN1;
            double toDE = m_toE2 - m_toE1, toDN = m_toN2 - m_toN1;
            double fromLength = Math.Sqrt(fromDE * fromDE + fromDN * fromDN);
            if (fromLength == 0)
                throw new InvalidOperationException("The two from-grid points are the same point.");

            double scale = Math.Sqrt(toDE * toDE + toDN * toDN) / fromLength;
            double rotation = Math.Atan2(toDN, toDE) - Math.Atan2(fromDN, fromDE);
            double dE = east - m_fromE1, dN = north - m_fromN1;
            toEast = m_toE1 + scale * (dE * Math.Cos(rotation) - dN * Math.Sin(rotation));
            toNorth = m_toN1 + scale * (dE * Math.Sin(rotation) + dN * Math.Cos(rotation));
        }
    }

    internal static class Projections
    {
        public static readonly GeographicCoordinateSystem Wgs84 =
            Geographic("WGS84", 6378137.0, 298.257223563, new Wgs84ConversionInfo());

        /// <summary>A geographic system in degrees (ProjNET's projections take degrees) on the given ellipsoid, with its shift to WGS84.</summary>
        public static GeographicCoordinateSystem Geographic(string name, double a, double inverseFlattening, Wgs84ConversionInfo toWgs84)
        {
            var factory = new CoordinateSystemFactory();
            var ellipsoid = factory.CreateFlattenedSphere(name, a, inverseFlattening, LinearUnit.Metre);
            var datum = factory.CreateHorizontalDatum(name, DatumType.HD_Geocentric, ellipsoid, toWgs84);
            return factory.CreateGeographicCoordinateSystem(name, AngularUnit.Degrees, datum, PrimeMeridian.Greenwich,
                new AxisInfo("Lon", AxisOrientationEnum.East), new AxisInfo("Lat", AxisOrientationEnum.North));
        }

        public static double ToDegrees(double radians) { return radians * 180.0 / Math.PI; }

        public static double ToRadians(double degrees) { return degrees * Math.PI / 180.0; }
    }
}
