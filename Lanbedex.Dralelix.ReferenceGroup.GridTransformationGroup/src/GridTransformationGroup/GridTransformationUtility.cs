/*
 * Turns GPS longitude and latitude in degrees into local grid coordinates by chaining the
 * GRDCONVERTERLib datum, geographic and plane objects. Initialise creates fresh instances of those
 * objects. SetGridTranslationParameters loads the ellipsoid, datum shift, projection and two-point
 * plane values into them and sets the initialised flag. ConvertGPSToLocalGrid refuses to run until
 * that flag is set. The stored height adjustment decides two things: whether the datum shift
 * carries height, and whether a local height is returned at all.
 */
using System;
using GRDCONVERTERLib;
using Lanbedex.Dralelix.Common;


namespace Lanbedex.Dralelix.ReferenceGroup.GridTransformationGroup
{
    internal class GridTransformationUtility
    {
        /// <summary>
        /// Converts projected grid coordinates into the local grid, using the two from and to
        /// control point pairs.
        /// </summary>
        private Plane m_plane;
        private Datum m_datum;
        private AngleConverter m_angleConverter;
        private Geographic m_geographic;

        /// <summary>
        /// Set from the control points by SetBearingOffset and only read back through
        /// GetBearingOffset; the conversion path does not use it.
        /// </summary>
        private double m_bearingOffset;
        private bool m_initialised;

        /// <summary>
        /// NaN means no height: the datum shift drops height and ConvertGPSToLocalGrid returns a
        /// NaN local height.
        /// </summary>
        private double m_heightAdjustment = double.NaN;

        public bool SetGridTranslationParameters(double majorSemiAxisMetres, double flattening, double deltaX, double deltaY, double deltaZ,
                                          double centralScaleFactor, double falseEast, double falseNorth, 
                                          double centralMeridanRad, double latOriginRad,
                                          double fromGridPt1East, double fromGridPt1North, double fromGridPt2East, double fromGridPt2North,
                                          double toGridPt1East, double toGridPt1North, double toGridPt2East, double toGridPt2North, double utmToLocalGridHeightAdjustment,
                                          out string errorMessage)
        {
            bool retBool = false;
            errorMessage = "";
            // Creates the converter objects on first use, so parameters can be set without calling
            // Initialise first.
            if (m_plane == null)
            {
                Initialise();
            }


            try
            {
                m_plane.SetTransformationMethod(3);

                m_plane.SetFromGridPoint1(fromGridPt1East, fromGridPt1North);
                m_plane.SetFromGridPoint2(fromGridPt2East, fromGridPt2North);

                m_plane.SetToGridPoint1(toGridPt1East, toGridPt1North);
                m_plane.SetToGridPoint2(toGridPt2East, toGridPt2North);

                SetBearingOffset(fromGridPt1East, fromGridPt1North, fromGridPt2East, fromGridPt2North,
                                 toGridPt1East, toGridPt1North, toGridPt2East, toGridPt2North);

                // The same major semi-axis and flattening go to both the datum and the geographic
                // projection, so both work on one ellipsoid.
                m_datum.SetMajorSemiAxisMetres(majorSemiAxisMetres);
                m_datum.SetFlattening(flattening);
                m_datum.SetDeltaXMetres(deltaX);
                m_datum.SetDeltaYMetres(deltaY);
                m_datum.SetDeltaZMetres(deltaZ);
                // Geoid-spheroid separation is fixed at zero, so any height correction comes only
                // from the height adjustment.
                m_datum.SetGeoidSpheroidSeparationMetres(0);

                m_geographic.SetMajorSemiAxisMetres(majorSemiAxisMetres);
                m_geographic.SetFlattening(flattening);
                m_geographic.SetCentralScaleFactor(centralScaleFactor);
                m_geographic.SetFalseEast(falseEast);
                m_geographic.SetFalseNorth(falseNorth);
                // The central meridian value is run through DegToRad before it reaches the
                // projection, while the latitude origin is passed on unchanged.
                m_angleConverter.DegToRad(centralMeridanRad, ref centralMeridanRad);
                m_geographic.SetCentralMeridianRad(centralMeridanRad);
                m_geographic.SetLatitudeOriginRad(latOriginRad);
                
                m_heightAdjustment = utmToLocalGridHeightAdjustment;

                m_initialised = true;
                retBool = true;
            }
            catch (Exception ex)
            {
                // The error is only traced and errorMessage stays empty; with the flag cleared,
                // later conversions fail with the not-initialised message.
                m_initialised = false;
                MMTrace.TraceError("SetGridTranslationParameters: an error was encountered. Error : " +
                                   ex.Message);
            }

            return retBool;
        }

        /// <summary>
        /// Convert a single point from GPS coordinates to Local Grid coordinates.
        /// GPS Longitude and Latitude are in Degrees. 
        /// </summary>
        /// <param name="gpsLong">The easting/x in decimal degrees.</param>
        /// <param name="gpsLat">The northing/y in decimal degrees.</param>
        /// <param name="gpsHeight">The GPS height above the WGS84 Spheroid.</param>
        /// <param name="localEasting">The easting returned by applying the plane 2-point transformation</param>
        /// <param name="localNorthing">The northing returned by applying the plane 2-point transformation</param>
        /// <param name="localHeight">The height of the local grid object.</param>
        /// <param name="errorMessage">Filled if an error occurs during the functions; contains the error message.</param>
        /// <returns>
        /// Returns true if the conversion was successful, otherwise false. Use errorMessage to investigate the error encountered.
        /// </returns>
        public bool ConvertGPSToLocalGrid(double gpsLong, double gpsLat, double gpsHeight, out double localEasting,
                                                out double localNorthing, out double localHeight, out string errorMessage)
        {
            bool retBool = false;
            localEasting = 0;
            localNorthing = 0;
            errorMessage = "";
            // The local height stays NaN unless a height adjustment has been set.
            localHeight = double.NaN;

            if (!m_initialised)
            {
                retBool = false;
                errorMessage = "GridUtility Object not initialased.";
                return retBool;
            }

            try
            {
                double gpsLongRad = 0;
                double gpsLatRad = 0;
                m_angleConverter.DegToRad(gpsLong, ref gpsLongRad);
                m_angleConverter.DegToRad(gpsLat, ref gpsLatRad);

                double mapLongRad = 0, mapLatRad = 0, mapHeight = 0;
                // The NaN check picks the two-dimensional datum shift, which leaves mapHeight at
                // zero.
                if (double.IsNaN(m_heightAdjustment))
                {
                    m_datum.ConvertWGS84ToLocalDatumNoHeight(gpsLongRad, gpsLatRad, ref mapLongRad, ref mapLatRad);
                }
                else
                {
                    m_datum.ConvertWGS84ToLocalDatum(gpsLongRad, gpsLatRad, gpsHeight, 
                                                     ref mapLongRad, ref mapLatRad, ref mapHeight);
                }

                double pointGridEast = 0.0;
                double pointGridNorth = 0.0;

                // The pipeline runs in this order: local-datum radians are projected to grid
                // easting and northing, and the plane transform then maps those onto the local
                // grid.
                m_geographic.ConvertGeographicToGrid(mapLongRad, mapLatRad, ref pointGridEast, ref pointGridNorth);
                m_plane.Convert(pointGridEast, pointGridNorth, ref localEasting, ref localNorthing);

                if (!double.IsNaN(m_heightAdjustment))
                {
                    // For example, a datum-shifted height of 12.5 with an adjustment of -2.0 gives
                    // a local height of 10.5.
                    localHeight = mapHeight + m_heightAdjustment;
                }

                retBool = true;
            }
            catch (Exception ex)
            {
                retBool = false;
                errorMessage = "Exception occurred in ConvertGPSToLocalGrid() : " + ex.Message;
            }

            return retBool;
        }


        private void SetBearingOffset(double fromGridPt1East, double fromGridPt1North, double fromGridPt2East, double fromGridPt2North,
                                      double toGridPt1East, double toGridPt1North, double toGridPt2East, double toGridPt2North)
        {
            // Each pair gives a ratio of northing difference over easting difference, and the
            // ratio is zero when either difference is zero. For example, from points (0,0) and
            // (10,10) give -10/-10 = 1, and to points (0,0) and (10,20) give -20/-10 = 2, so the
            // offset is 1.
            double fromNorthDiff = fromGridPt1North - fromGridPt2North;
            double fromEastDiff = fromGridPt1East - fromGridPt2East;
            double fromBearing;
            if (fromNorthDiff == 0 || fromEastDiff == 0)
                fromBearing = 0;
            else
                fromBearing = fromNorthDiff/fromEastDiff;

            fromNorthDiff = toGridPt1North - toGridPt2North;
            fromEastDiff = toGridPt1East - toGridPt2East;
            double toBearing;
            if (fromNorthDiff == 0 || fromEastDiff == 0)
                toBearing = 0;
            else
                toBearing = fromNorthDiff/fromEastDiff;

            m_bearingOffset = toBearing - fromBearing;
        }


        public double GetBearingOffset()
        {
            return m_bearingOffset;
        }

        public void Initialise()
        {
            // Each call replaces the converter objects and clears the flag, so
            // SetGridTranslationParameters must be called again before converting.
            m_initialised = false;
            m_plane = new PlaneClass();
            m_geographic = new GeographicClass();
            m_datum = new DatumClass();
            m_angleConverter = new AngleConverterClass();
        }

        private void Dispose()
        {
            m_plane = null;
            m_geographic = null;
            m_datum = null;
            m_angleConverter = null;
        }
    }
}
