/*
 * Gives a temperature-dependent coefficient for a value vm and an ambient temperature, either from
 * a table filled in the constructor or from the closed form (vm + 0.25 × (T − 38)) / vm.
 * GetCoefficient is the only entry point. Values of vm below 8 always use the formula. Larger ones
 * are snapped to an even table row, and the temperature is mapped to a table column. The formula
 * is used again whenever that row or column has no entry. The table is filled once per instance
 * and no shown code changes it afterwards, so an instance can serve any number of lookups.
 */
using System.Collections.Generic;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    class K2Coefficient
    {
        /// <summary>
        /// The outer key is the snapped vm, from 10 to 50 in steps of 2. The inner key is the
        /// ambient temperature column: 0 stands for every temperature below 15, then 15 to 45 in
        /// steps of 2.5. Keys are doubles matched by exact equality, so a temperature such as 16 or
        /// 45.1 finds no column.
        /// </summary>
        Dictionary<double, Dictionary<double, double>> m_storedCoefficient;
        /// <summary>
        /// Weight applied to the temperature's distance from REFERENCE_TEMP; each degree moves the
        /// numerator by 0.25.
        /// </summary>
        const double K2_COEFFICIENT_CALC = 0.25;
        /// <summary>
        /// Temperature at which the formula gives exactly 1, since the difference term vanishes and
        /// (vm + 0) / vm remains.
        /// </summary>
        const double REFERENCE_TEMP = 38;

        /// <summary>
        /// Creates 21 rows, for vm 10 to 50, but only rows 10 to 40 receive columns below. Rows 42
        /// to 50 stay empty, so every lookup that lands on them falls back to
        /// CalculateK2Coefficient.
        /// </summary>
        public K2Coefficient()
        {
            m_storedCoefficient = new Dictionary<double, Dictionary<double, double>>();
            m_storedCoefficient.Add(10, new Dictionary<double, double>());
            m_storedCoefficient.Add(12, new Dictionary<double, double>());
            m_storedCoefficient.Add(14, new Dictionary<double, double>());
            m_storedCoefficient.Add(16, new Dictionary<double, double>());
            m_storedCoefficient.Add(18, new Dictionary<double, double>());
            m_storedCoefficient.Add(20, new Dictionary<double, double>());
            m_storedCoefficient.Add(22, new Dictionary<double, double>());
            m_storedCoefficient.Add(24, new Dictionary<double, double>());
            m_storedCoefficient.Add(26, new Dictionary<double, double>());
            m_storedCoefficient.Add(28, new Dictionary<double, double>());
            m_storedCoefficient.Add(30, new Dictionary<double, double>());
            m_storedCoefficient.Add(32, new Dictionary<double, double>());
            m_storedCoefficient.Add(34, new Dictionary<double, double>());
            m_storedCoefficient.Add(36, new Dictionary<double, double>());
            m_storedCoefficient.Add(38, new Dictionary<double, double>());
            m_storedCoefficient.Add(40, new Dictionary<double, double>());
            m_storedCoefficient.Add(42, new Dictionary<double, double>());
            m_storedCoefficient.Add(44, new Dictionary<double, double>());
            m_storedCoefficient.Add(46, new Dictionary<double, double>());
            m_storedCoefficient.Add(48, new Dictionary<double, double>());
            m_storedCoefficient.Add(50, new Dictionary<double, double>());
            // Column 0 holds the value for temperatures below 15. It agrees with the formula at
            // 14, the temperature CalculateK2Coefficient substitutes in that case: (10 + 0.25 ×
            // (14 − 38)) / 10 = (10 − 6) / 10 = 0.4.
            m_storedCoefficient[10].Add(0, 0.4);
            // At 15: (10 + 0.25 × (15 − 38)) / 10 = (10 − 5.75) / 10 = 0.425. Each further 2.5
            // degrees adds 0.625 / 10 = 0.0625 in this row, shown rounded to three places, e.g.
            // 0.4875 as 0.488.
            m_storedCoefficient[10].Add(15, 0.425);
            m_storedCoefficient[10].Add(17.5, 0.488);
            m_storedCoefficient[10].Add(20, 0.55);
            m_storedCoefficient[10].Add(22.5, 0.613);
            m_storedCoefficient[10].Add(25, 0.675);
            m_storedCoefficient[10].Add(27.5, 0.738);
            m_storedCoefficient[10].Add(30, 0.8);
            m_storedCoefficient[10].Add(32.5, 0.863);
            m_storedCoefficient[10].Add(35, 0.925);
            m_storedCoefficient[10].Add(37.5, 0.988);
            m_storedCoefficient[10].Add(40, 1.05);
            m_storedCoefficient[10].Add(42.5, 1.113);
            m_storedCoefficient[10].Add(45, 1.175);


            // The same formula with vm 12: column 0 gives (12 − 6) / 12 = 0.5, and the step per
            // 2.5 degrees shrinks to 0.625 / 12 ≈ 0.052. Larger rows therefore vary less with
            // temperature.
            m_storedCoefficient[12].Add(0, 0.5);
            m_storedCoefficient[12].Add(15, 0.521);
            m_storedCoefficient[12].Add(17.5, 0.573);
            m_storedCoefficient[12].Add(20, 0.625);
            m_storedCoefficient[12].Add(22.5, 0.677);
            m_storedCoefficient[12].Add(25, 0.729);
            m_storedCoefficient[12].Add(27.5, 0.781);
            m_storedCoefficient[12].Add(30, 0.833);
            m_storedCoefficient[12].Add(32.5, 0.885);
            m_storedCoefficient[12].Add(35, 0.938);
            m_storedCoefficient[12].Add(37.5, 0.99);
            m_storedCoefficient[12].Add(40, 1.042);
            m_storedCoefficient[12].Add(42.5, 1.094);
            m_storedCoefficient[12].Add(45, 1.148);

            m_storedCoefficient[14].Add(0, 0.571);
            m_storedCoefficient[14].Add(15, 0.589);
            m_storedCoefficient[14].Add(17.5, 0.634);
            m_storedCoefficient[14].Add(20, 0.679);
            m_storedCoefficient[14].Add(22.5, 0.723);
            m_storedCoefficient[14].Add(25, 0.766);
            m_storedCoefficient[14].Add(27.5, 0.813);
            m_storedCoefficient[14].Add(30, 0.857);
            m_storedCoefficient[14].Add(32.5, 0.902);
            m_storedCoefficient[14].Add(35, 0.946);
            m_storedCoefficient[14].Add(37.5, 0.991);
            m_storedCoefficient[14].Add(40, 1.036);
            m_storedCoefficient[14].Add(42.5, 1.08);
            m_storedCoefficient[14].Add(45, 1.125);

            m_storedCoefficient[16].Add(0, 0.625);
            m_storedCoefficient[16].Add(15, 0.641);
            m_storedCoefficient[16].Add(17.5, 0.68);
            m_storedCoefficient[16].Add(20, 0.719);
            m_storedCoefficient[16].Add(22.5, 0.758);
            m_storedCoefficient[16].Add(25, 0.797);
            m_storedCoefficient[16].Add(27.5, 0.836);
            m_storedCoefficient[16].Add(30, 0.875);
            m_storedCoefficient[16].Add(32.5, 0.914);
            m_storedCoefficient[16].Add(35, 0.953);
            m_storedCoefficient[16].Add(37.5, 0.992);
            m_storedCoefficient[16].Add(40, 1.031);
            m_storedCoefficient[16].Add(42.5, 1.07);
            m_storedCoefficient[16].Add(45, 1.109);

            m_storedCoefficient[18].Add(0, 0.666);
            m_storedCoefficient[18].Add(15, 0.681);
            m_storedCoefficient[18].Add(17.5, 0.715);
            m_storedCoefficient[18].Add(20, 0.75);
            m_storedCoefficient[18].Add(22.5, 0.785);
            m_storedCoefficient[18].Add(25, 0.819);
            m_storedCoefficient[18].Add(27.5, 0.854);
            m_storedCoefficient[18].Add(30, 0.889);
            m_storedCoefficient[18].Add(32.5, 0.924);
            m_storedCoefficient[18].Add(35, 0.958);
            m_storedCoefficient[18].Add(37.5, 0.993);
            m_storedCoefficient[18].Add(40, 1.028);
            m_storedCoefficient[18].Add(42.5, 1.063);
            m_storedCoefficient[18].Add(45, 1.097);

            m_storedCoefficient[20].Add(0, 0.7);
            m_storedCoefficient[20].Add(15, 0.713);
            m_storedCoefficient[20].Add(17.5, 0.744);
            m_storedCoefficient[20].Add(20, 0.775);
            m_storedCoefficient[20].Add(22.5, 0.806);
            m_storedCoefficient[20].Add(25, 0.838);
            m_storedCoefficient[20].Add(27.5, 0.869);
            m_storedCoefficient[20].Add(30, 0.9);
            m_storedCoefficient[20].Add(32.5, 0.931);
            m_storedCoefficient[20].Add(35, 0.963);
            m_storedCoefficient[20].Add(37.5, 0.994);
            m_storedCoefficient[20].Add(40, 1.025);
            m_storedCoefficient[20].Add(42.5, 1.056);
            m_storedCoefficient[20].Add(45, 1.088);

            m_storedCoefficient[22].Add(0, 0.727);
            m_storedCoefficient[22].Add(15, 0.739);
            m_storedCoefficient[22].Add(17.5, 0.767);
            m_storedCoefficient[22].Add(20, 0.795);
            m_storedCoefficient[22].Add(22.5, 0.824);
            m_storedCoefficient[22].Add(25, 0.852);
            m_storedCoefficient[22].Add(27.5, 0.881);
            m_storedCoefficient[22].Add(30, 0.909);
            m_storedCoefficient[22].Add(32.5, 0.938);
            m_storedCoefficient[22].Add(35, 0.966);
            m_storedCoefficient[22].Add(37.5, 0.994);
            m_storedCoefficient[22].Add(40, 1.023);
            m_storedCoefficient[22].Add(42.5, 1.051);
            m_storedCoefficient[22].Add(45, 1.08);

            m_storedCoefficient[24].Add(0, 0.75);
            m_storedCoefficient[24].Add(15, 0.76);
            m_storedCoefficient[24].Add(17.5, 0.786);
            m_storedCoefficient[24].Add(20, 0.813);
            m_storedCoefficient[24].Add(22.5, 0.839);
            m_storedCoefficient[24].Add(25, 0.865);
            m_storedCoefficient[24].Add(27.5, 0.891);
            m_storedCoefficient[24].Add(30, 0.917);
            m_storedCoefficient[24].Add(32.5, 0.943);
            m_storedCoefficient[24].Add(35, 0.969);
            m_storedCoefficient[24].Add(37.5, 0.995);
            m_storedCoefficient[24].Add(40, 1.021);
            m_storedCoefficient[24].Add(42.5, 1.047);
            m_storedCoefficient[24].Add(45, 1.073);

            m_storedCoefficient[26].Add(0, 0.769);
            m_storedCoefficient[26].Add(15, 0.779);
            m_storedCoefficient[26].Add(17.5, 0.803);
            m_storedCoefficient[26].Add(20, 0.827);
            m_storedCoefficient[26].Add(22.5, 0.851);
            m_storedCoefficient[26].Add(25, 0.875);
            m_storedCoefficient[26].Add(27.5, 0.899);
            m_storedCoefficient[26].Add(30, 0.923);
            m_storedCoefficient[26].Add(32.5, 0.947);
            m_storedCoefficient[26].Add(35, 0.971);
            m_storedCoefficient[26].Add(37.5, 0.995);
            m_storedCoefficient[26].Add(40, 1.019);
            m_storedCoefficient[26].Add(42.5, 1.043);
            m_storedCoefficient[26].Add(45, 1.067);

            m_storedCoefficient[28].Add(0, 0.785);
            m_storedCoefficient[28].Add(15, 0.795);
            m_storedCoefficient[28].Add(17.5, 0.817);
            m_storedCoefficient[28].Add(20, 0.839);
            m_storedCoefficient[28].Add(22.5, 0.862);
            m_storedCoefficient[28].Add(25, 0.884);
            m_storedCoefficient[28].Add(27.5, 0.906);
            m_storedCoefficient[28].Add(30, 0.929);
            m_storedCoefficient[28].Add(32.5, 0.951);
            m_storedCoefficient[28].Add(35, 0.973);
            m_storedCoefficient[28].Add(37.5, 0.996);
            m_storedCoefficient[28].Add(40, 1.018);
            m_storedCoefficient[28].Add(42.5, 1.04);
            m_storedCoefficient[28].Add(45, 1.063);

            m_storedCoefficient[30].Add(0, 0.8);
            m_storedCoefficient[30].Add(15, 0.808);
            m_storedCoefficient[30].Add(17.5, 0.829);
            m_storedCoefficient[30].Add(20, 0.85);
            m_storedCoefficient[30].Add(22.5, 0.871);
            m_storedCoefficient[30].Add(25, 0.892);
            m_storedCoefficient[30].Add(27.5, 0.913);
            m_storedCoefficient[30].Add(30, 0.933);
            m_storedCoefficient[30].Add(32.5, 0.954);
            m_storedCoefficient[30].Add(35, 0.975);
            m_storedCoefficient[30].Add(37.5, 0.996);
            m_storedCoefficient[30].Add(40, 1.017);
            m_storedCoefficient[30].Add(42.5, 1.038);
            m_storedCoefficient[30].Add(45, 1.058);

            m_storedCoefficient[32].Add(0, 0.812);
            m_storedCoefficient[32].Add(15, 0.82);
            m_storedCoefficient[32].Add(17.5, 0.84);
            m_storedCoefficient[32].Add(20, 0.859);
            m_storedCoefficient[32].Add(22.5, 0.879);
            m_storedCoefficient[32].Add(25, 0.898);
            m_storedCoefficient[32].Add(27.5, 0.918);
            m_storedCoefficient[32].Add(30, 0.938);
            m_storedCoefficient[32].Add(32.5, 0.957);
            m_storedCoefficient[32].Add(35, 0.977);
            m_storedCoefficient[32].Add(37.5, 0.996);
            m_storedCoefficient[32].Add(40, 1.016);
            m_storedCoefficient[32].Add(42.5, 1.035);
            m_storedCoefficient[32].Add(45, 1.055);

            m_storedCoefficient[34].Add(0, 0.823);
            m_storedCoefficient[34].Add(15, 0.831);
            m_storedCoefficient[34].Add(17.5, 0.849);
            m_storedCoefficient[34].Add(20, 0.868);
            m_storedCoefficient[34].Add(22.5, 0.886);
            m_storedCoefficient[34].Add(25, 0.904);
            m_storedCoefficient[34].Add(27.5, 0.923);
            m_storedCoefficient[34].Add(30, 0.941);
            m_storedCoefficient[34].Add(32.5, 0.96);
            m_storedCoefficient[34].Add(35, 0.978);
            m_storedCoefficient[34].Add(37.5, 0.996);
            m_storedCoefficient[34].Add(40, 1.015);
            m_storedCoefficient[34].Add(42.5, 1.033);
            m_storedCoefficient[34].Add(45, 1.051);

            m_storedCoefficient[36].Add(0, 0.833);
            m_storedCoefficient[36].Add(15, 0.84);
            m_storedCoefficient[36].Add(17.5, 0.858);
            m_storedCoefficient[36].Add(20, 0.875);
            m_storedCoefficient[36].Add(22.5, 0.892);
            m_storedCoefficient[36].Add(25, 0.91);
            m_storedCoefficient[36].Add(27.5, 0.927);
            m_storedCoefficient[36].Add(30, 0.944);
            m_storedCoefficient[36].Add(32.5, 0.962);
            m_storedCoefficient[36].Add(35, 0.979);
            m_storedCoefficient[36].Add(37.5, 0.997);
            m_storedCoefficient[36].Add(40, 1.014);
            m_storedCoefficient[36].Add(42.5, 1.031);
            m_storedCoefficient[36].Add(45, 1.049);

            // Row 38 at 37.5 gives (38 − 0.125) / 38 ≈ 0.997. Values approach 1 as the temperature
            // nears REFERENCE_TEMP and rise above 1 beyond it.
            m_storedCoefficient[38].Add(0, 0.842);
            m_storedCoefficient[38].Add(15, 0.849);
            m_storedCoefficient[38].Add(17.5, 0.865);
            m_storedCoefficient[38].Add(20, 0.882);
            m_storedCoefficient[38].Add(22.5, 0.898);
            m_storedCoefficient[38].Add(25, 0.914);
            m_storedCoefficient[38].Add(27.5, 0.931);
            m_storedCoefficient[38].Add(30, 0.947);
            m_storedCoefficient[38].Add(32.5, 0.964);
            m_storedCoefficient[38].Add(35, 0.98);
            m_storedCoefficient[38].Add(37.5, 0.997);
            m_storedCoefficient[38].Add(40, 1.013);
            m_storedCoefficient[38].Add(42.5, 1.03);
            m_storedCoefficient[38].Add(45, 1.046);

            m_storedCoefficient[40].Add(0, 0.85);
            m_storedCoefficient[40].Add(15, 0.856);
            m_storedCoefficient[40].Add(17.5, 0.872);
            m_storedCoefficient[40].Add(20, 0.888);
            m_storedCoefficient[40].Add(22.5, 0.903);
            m_storedCoefficient[40].Add(25, 0.919);
            m_storedCoefficient[40].Add(27.5, 0.934);
            m_storedCoefficient[40].Add(30, 0.95);
            m_storedCoefficient[40].Add(32.5, 0.966);
            m_storedCoefficient[40].Add(35, 0.981);
            m_storedCoefficient[40].Add(37.5, 0.997);
            m_storedCoefficient[40].Add(40, 1.013);
            m_storedCoefficient[40].Add(42.5, 1.028);
            // The last filled entry: (40 + 0.25 × 7) / 40 = 41.75 / 40 ≈ 1.044.
            m_storedCoefficient[40].Add(45, 1.044);

        }

        /// <summary>
        /// Returns the coefficient for vm and ambientTemp. Both are doubles passed by value, so the
        /// snapping below rewrites only local copies and leaves the caller's values unchanged.
        /// </summary>
        internal double GetCoefficient(double vm, double ambientTemp)
        {                                  
            double retValue = 0;
            // Below 8 the table is skipped and the raw values go to the formula, including zero
            // and negative vm. For example, vm 4 at 30 gives (4 + 0.25 × (30 − 38)) / 4 = (4 − 2)
            // / 4 = 0.5.
            if (vm < 8.0)
            {
                retValue = CalculateK2Coefficient(vm, ambientTemp);
            }
            else
            {
                // Maps every temperature below 15 to the 0 column. If the lookup later misses,
                // CalculateK2Coefficient turns this 0 into 14, so the result equals what the raw
                // cold temperature would give.
                if (ambientTemp < 15)
                {
                    ambientTemp = 0;
                }

                // An exact key such as 20.0 is used as is; otherwise vm is snapped to an even row.
                // Each band is open below and closed above, so odd values round down (13 to 12, 15
                // to 14) and values in between go to the nearer even row (12.5 to 12, 13.5 to 14).
                if (!m_storedCoefficient.ContainsKey(vm))
                {
                    // The first band is wider than the rest: anything from 8 up to 11 uses row 10.
                    // For example, vm 9 at 20 reads 0.55 from the table, whereas the formula with
                    // 9 would give (9 − 4.5) / 9 = 0.5.
                    if (vm >= 8 && vm <= 11)
                    {
                        vm = 10.0;
                    }
                    else if (vm > 11 && vm <= 13)
                    {
                        vm = 12.0;
                    }
                    else if (vm > 13 && vm <= 15)
                    {
                        vm = 14.0;
                    }
                    else if (vm > 15 && vm <= 17)
                    {
                        vm = 16.0;
                    }
                    else if (vm > 17 && vm <= 19)
                    {
                        vm = 18.0;
                    }
                    else if (vm > 19 && vm <= 21)
                    {
                        vm = 20.0;
                    }
                    else if (vm > 21 && vm <= 23)
                    {
                        vm = 22.0;
                    }
                    else if (vm > 23 && vm <= 25)
                    {
                        vm = 24.0;
                    }
                    else if (vm > 25 && vm <= 27)
                    {
                        vm = 26.0;
                    }
                    else if (vm > 27 && vm <= 29)
                    {
                        vm = 28.0;
                    }
                    else if (vm > 29 && vm <= 31)
                    {
                        vm = 30.0;
                    }
                    else if (vm > 31 && vm <= 33)
                    {
                        vm = 32.0;
                    }
                    else if (vm > 33 && vm <= 35)
                    {
                        vm = 34.0;
                    }
                    else if (vm > 35 && vm <= 37)
                    {
                        vm = 36.0;
                    }
                    else if (vm > 37 && vm <= 39)
                    {
                        vm = 38.0;
                    }
                    else if (vm > 39 && vm <= 41)
                    {
                        vm = 40.0;
                    }
                    else if (vm > 41 && vm <= 43)
                    {
                        vm = 42.0;
                    }
                    else if (vm > 43 && vm <= 45)
                    {
                        vm = 44.0;
                    }
                    else if (vm > 45 && vm <= 47)
                    {
                        vm = 46.0;
                    }
                    else if (vm > 47 && vm <= 49)
                    {
                        vm = 48.0;
                    }
                    else if (vm > 49 && vm <= 51)
                    {
                        // Above 51 no band applies and vm stays unsnapped, so it matches no row
                        // and the formula receives the raw vm.
                        vm = 50.0;
                    }
                }

                // Both keys must exist. A row from 42 to 50, or a temperature off the 2.5-degree
                // grid or above 45 (other than the 0 column), sends the call to the formula.
                if (m_storedCoefficient.ContainsKey(vm) && m_storedCoefficient[vm].ContainsKey(ambientTemp))
                {
                    retValue = m_storedCoefficient[vm][ambientTemp];
                }
                else
                {
                    // Reached with the snapped vm, and possibly with the temperature already
                    // mapped to 0. For example, vm 43 at 20 snaps to row 42, which is empty, and
                    // yields (42 − 4.5) / 42 ≈ 0.893 rather than a value based on 43.
                    retValue = CalculateK2Coefficient(vm, ambientTemp);
                }
            }
            return retValue;

        }

        /// <summary>
        /// Computes (vm + 0.25 × (T − 38)) / vm, which equals 1 + 0.25 × (T − 38) / vm.
        /// Temperatures below 15 are clamped to 14, and vm 0 returns 0 instead of dividing.
        /// </summary>
        private static double CalculateK2Coefficient(double vm, double ambientTemp)
        {
            double retValue;

            // Clamping to 14 also catches the 0 that GetCoefficient substitutes for cold
            // temperatures, so both paths agree with the table's 0 column.
            if (ambientTemp < 15)
            {
                ambientTemp = 14;
            }

            retValue = ambientTemp - REFERENCE_TEMP;

            // Guards the division below; with vm 0 the method returns 0 instead of an infinite or
            // NaN result.
            if (vm == 0)
            {
                return 0;
            }
            else
            {
                // Scale the difference first, then add vm, then divide. For example, vm 20 at 25:
                // (25 − 38) × 0.25 = −3.25, then 20 − 3.25 = 16.75, then 16.75 / 20 = 0.8375,
                // which the table stores rounded as 0.838.
                retValue = retValue * K2_COEFFICIENT_CALC;
                retValue = vm + retValue;
                retValue = retValue / vm;
                return retValue;
            }
        }
    }
}
