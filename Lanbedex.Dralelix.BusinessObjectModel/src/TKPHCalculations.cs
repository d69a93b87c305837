/*
 * Computes TKPH figures from load, distance and elapsed time. The PITRAM rating weighs laden and
 * empty legs separately. The basic site rating splits gross weight over front and rear tyres and
 * multiplies the heavier axle figure by average speed. The real site rating scales that basic
 * figure by a distance coefficient from the K1Coefficient table and a speed-and-temperature
 * coefficient from K2Coefficient, both held in static instances shared by every call.
 */
using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public class TKPHCalculations
    {
        /// <summary>
        /// The two percentages sum to 100, so the front and rear shares together account for the
        /// whole gross weight.
        /// </summary>
        private const double FRONT_AXLE_LOAD_PERCENT = 33.3;
        private const double READ_AXLE_LOAD_PERCENT = 66.7;
        /// <summary>
        /// Built once when the type is first used; K1Coefficient fills its lookup table in its
        /// constructor, so later lookups do no setup work.
        /// </summary>
        private static K1Coefficient m_k1Coefficient = new K1Coefficient();
        private static K2Coefficient m_k2Coefficient = new K2Coefficient();

        /// <summary>
        /// Example: 100 t laden over 10 km plus 40 t unladen over 10 km in 2 hours gives (1000 +
        /// 400) / 2 = 700.
        /// </summary>
        public static double CalculatePITRAMTKPH(
            double tonnesLaden,
            double tonnesUnladen,
            double distanceEmpty, 
            double distanceLoaded,
            TimeSpan time)
        {
            double result = 0;
            // A zero or negative duration returns 0 rather than dividing by it.
            if (time.TotalHours > 0)
            {
                result = (tonnesLaden * distanceLoaded + tonnesUnladen * distanceEmpty) / time.TotalHours;
            }

            return result;
        }

        /// <summary>
        /// Example: 100 t load, front 20, rear 40 gives total 160, front laden 26.64, rear laden
        /// 26.68, axle totals 18.32 and 18.34; 30 km in 1.5 h is 20 km/h, so the result is 18.34 *
        /// 20 = 366.8.
        /// </summary>
        public static double CalculateBasicSiteTKPH(double tonnesLoaded, double distance, TimeSpan time,
            double frontTyreUnladenWeight, double rearTyreUnlandenWeight)
        {
            // Gross weight is the load plus both unladen weights, and the axle percentages are
            // applied to this sum.
            double totalWeight = tonnesLoaded + frontTyreUnladenWeight + rearTyreUnlandenWeight;
            double frontTyreUnladenMass = frontTyreUnladenWeight / 2;
            double rearTyreUnladenMass = rearTyreUnlandenWeight / 4;

            // The divisors 200 and 400 turn a percentage of gross weight into a per-tyre share:
            // two tyres at the front and four at the rear.
            double frontTyreLaden = (totalWeight * FRONT_AXLE_LOAD_PERCENT) / 200;
            double rearTyreLaden = (totalWeight * READ_AXLE_LOAD_PERCENT) / 400;

            double frontAxleTotal = (frontTyreLaden + frontTyreUnladenMass) / 2;
            double rearAxleTotal = (rearTyreLaden + rearTyreUnladenMass) / 2;

            // The heavier of the two per-tyre averages drives the rating, so the result reflects
            // the more heavily loaded axle.
            double gravity = frontAxleTotal;
            if (rearAxleTotal > frontAxleTotal)
            {
                gravity = rearAxleTotal;
            }

            // No zero-time guard here, unlike the DRALELIX rating; zero time gives an infinite or
            // NaN velocity.
            double velocity = distance / time.TotalHours;
            double result = gravity * velocity;
            return result;
        }

        public static double CalculateRealSiteTKPH(double tonnesLoaded, double distance,
                                TimeSpan time, double frontTyreUnladenWeight, double rearTyreUnlandenWeight, double ambientTemp)
        {
            // Velocity is worked out here a second time because the basic rating does not return
            // it and K2 needs it.
            double basicTKPH = CalculateBasicSiteTKPH(tonnesLoaded, distance, time, frontTyreUnladenWeight, rearTyreUnlandenWeight);

            double velocity = distance / time.TotalHours;

            //get our coefficients
            double dK1 = GetK1Coefficent(distance);
            double dK2 = m_k2Coefficient.GetCoefficient(velocity, ambientTemp);

            //calculate our k values            
            double result = basicTKPH*dK1 * dK2;

            // Any negative product is clamped, so callers only ever receive zero or a positive
            // rating.
            if (result < 0)
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Example: 12.5 rounds to 13 and yields 1.15; 4.4 rounds to 4 and yields 1; 72 is capped
        /// to 50 and yields 1.23.
        /// </summary>
        private static double GetK1Coefficent(double distance)
        {
            // Rounding to a whole number makes the value match one of the integer keys in the
            // table.
            double shortenedDist = Math.Round(distance, 0, MidpointRounding.AwayFromZero);
            if (shortenedDist < 5)
            {
                return 1;
            }

            // Clamping to 50 keeps the lookup within the table's 5 to 50 range; together with the
            // earlier check every rounded distance hits a key.
            if (shortenedDist > 50)
            {
                shortenedDist = 50;
            }

            return m_k1Coefficient.GetCoefficient(shortenedDist);
        }
    }

    internal class K1Coefficient
    {
        /// <summary>
        /// Keys are whole distances from 5 to 50, with coefficients rising from 1.00 to 1.23.
        /// </summary>
        Dictionary<double, double> m_storedCoefficient;
        public K1Coefficient()
        {
            m_storedCoefficient = new Dictionary<double, double>();
            m_storedCoefficient.Add(5, 1.00);
            m_storedCoefficient.Add(6, 1.04);
            m_storedCoefficient.Add(7, 1.06);
            m_storedCoefficient.Add(8, 1.09);
            m_storedCoefficient.Add(9, 1.10);
            m_storedCoefficient.Add(10, 1.12);
            m_storedCoefficient.Add(11, 1.13);
            m_storedCoefficient.Add(12, 1.14);
            m_storedCoefficient.Add(13, 1.15);
            m_storedCoefficient.Add(14, 1.16);
            m_storedCoefficient.Add(15, 1.16);
            m_storedCoefficient.Add(16, 1.17);
            m_storedCoefficient.Add(17, 1.17);
            m_storedCoefficient.Add(18, 1.18);
            m_storedCoefficient.Add(19, 1.18);
            m_storedCoefficient.Add(20, 1.19);
            m_storedCoefficient.Add(21, 1.19);
            m_storedCoefficient.Add(22, 1.19);
            m_storedCoefficient.Add(23, 1.20);
            m_storedCoefficient.Add(24, 1.20);
            m_storedCoefficient.Add(25, 1.20);
            m_storedCoefficient.Add(26, 1.20);
            m_storedCoefficient.Add(27, 1.21);
            m_storedCoefficient.Add(28, 1.21);
            m_storedCoefficient.Add(29, 1.21);
            m_storedCoefficient.Add(30, 1.21);
            m_storedCoefficient.Add(31, 1.21);
            m_storedCoefficient.Add(32, 1.21);
            m_storedCoefficient.Add(33, 1.22);
            m_storedCoefficient.Add(34, 1.22);
            m_storedCoefficient.Add(35, 1.22);
            m_storedCoefficient.Add(36, 1.22);
            m_storedCoefficient.Add(37, 1.22);
            m_storedCoefficient.Add(38, 1.22);
            m_storedCoefficient.Add(39, 1.22);
            m_storedCoefficient.Add(40, 1.22);
            m_storedCoefficient.Add(41, 1.23);
            m_storedCoefficient.Add(42, 1.23);
            m_storedCoefficient.Add(43, 1.23);
            m_storedCoefficient.Add(44, 1.23);
            m_storedCoefficient.Add(45, 1.23);
            m_storedCoefficient.Add(46, 1.23);
            m_storedCoefficient.Add(47, 1.23);
            m_storedCoefficient.Add(48, 1.23);
            m_storedCoefficient.Add(49, 1.23);
            m_storedCoefficient.Add(50, 1.23);
        }

        /// <summary>
        /// Indexes the dictionary directly, so the caller must pass an existing key such as the
        /// rounded, clamped value from GetK1Coefficent.
        /// </summary>
        internal double GetCoefficient(double distance)
        {
            return m_storedCoefficient[distance];
        }
    }
}
