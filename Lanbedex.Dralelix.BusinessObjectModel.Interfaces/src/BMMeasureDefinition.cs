/*
 * Holds one measure's fixed settings: a code, description and abbreviation pair, decimal places,
 * value limits, a default, a multiplier, a type string and a calendar-hours validation flag. Every
 * value is supplied once to the constructor and exposed through get-only properties, so an
 * instance does not change after it is built.
 */
#region Using Directives

using System;
using Lanbedex.Dralelix.Common;

#endregion

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    public class BMMeasureDefinition
    {
        #region Properties

        public CodeDescriptionPair MeasureCode
        {
            get { return m_measureCode; }
        }

        public int DecimalPlaces
        {
            get { return m_numberOfDecimalPlaces; }
        }

        public double MaximumValue
        {
            get
            {
                // A stored maximum of exactly zero means no upper limit. Built with maximumValue
                // 0, MaximumValue returns Double.MaxValue, while 500 returns 500. A real maximum
                // of zero therefore cannot be expressed, and MinimumValue has no such mapping, so
                // it returns 0 as given.
                if (m_maximumValue == 0)
                    return Double.MaxValue;
                return m_maximumValue;
            }
        }

        public double MinimumValue
        {
            get { return m_minimumValue; }
        }

        public double DefaultValue
        {
            get { return m_defaultValue; }
        }

        public double Multiplier
        {
            get { return m_multiplier; }
        }

        public string MeasureType
        {
            get { return m_measureType; }
        }

        public bool ValidateAgainstCalendarHours
        {
            get { return m_validateSMUHoursByCalendarHours; }
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Values are stored as passed, with no range checks between them, so a minimum above the
        /// maximum, for example, is kept as is.
        /// </summary>
        public BMMeasureDefinition(string code, string description, string abbreviation, int numberOfDecimalPlaces,
                                   double maximumValue, double minimumValue, double defaultValue, double multiplier,
                                   string measureType, bool validateAgainstCalendarHours)
        {
            m_measureCode = new CodeDescriptionPair(code, description, abbreviation);
            m_numberOfDecimalPlaces = numberOfDecimalPlaces;
            m_maximumValue = maximumValue;
            m_minimumValue = minimumValue;
            m_defaultValue = defaultValue;
            m_multiplier = multiplier;
            m_measureType = measureType;
            m_validateSMUHoursByCalendarHours = validateAgainstCalendarHours;
        }

        #endregion

        #region Instance Variables

        private CodeDescriptionPair m_measureCode;
        private int m_numberOfDecimalPlaces;
        private double m_maximumValue;
        private double m_minimumValue;
        private double m_defaultValue;
        private double m_multiplier;
        private string m_measureType;
        private bool m_validateSMUHoursByCalendarHours;

        #endregion
    }
}
