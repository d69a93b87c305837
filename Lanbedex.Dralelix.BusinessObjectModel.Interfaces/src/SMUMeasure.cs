using System;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// This class provides the definition for an SMU measure reading.  It is used to 
    /// return result sets to the the client packages.
    /// </summary>
    /// 
    public class SMUMeasure : IComparable
    {
        #region private member variables

        private DateTime m_eventTime;

        private string m_measureCode;

        private double m_measureValue;

        private double m_absoluteReading;

        #endregion Private Member variables

        #region Public Method Section

        /// <summary>
        /// Default constructor for the SMU measure class.
        /// </summary>
        public SMUMeasure()
        {
        }

        /// <summary>
        /// Constructor for the SMU measure.
        /// </summary>
        /// <param name="eventTime"> DateTime </param>
        /// <param name="measureCode"> string</param>
        /// <param name="measureValue"> double</param>
        /// <param name="absoluteValue"> double</param>
        public SMUMeasure(DateTime eventTime, string measureCode, double measureValue, double absoluteValue)
        {
            m_eventTime = eventTime;
            m_measureCode = measureCode;
            m_measureValue = measureValue;
            m_absoluteReading = absoluteValue;
        }


        /// <summary>
        /// Property method declaration which has accessor methods for the Transaction event time.
        /// </summary>
        /// <returns>DateTime which stores the event time of the measure transaction in a literal manner.</returns>
        public DateTime EventTime
        {
            get { return m_eventTime; }
            set { m_eventTime = value; }
        }


        /// <summary>
        /// Property method declaration which has accessor methods for the measure code.
        /// </summary>
        /// <returns>string, the current measure code of this measure Transaction.</returns>
        public string MeasureCode
        {
            get { return m_measureCode; }
            set { m_measureCode = value; }
        }


        /// <summary>
        /// Property method declaration which has accessor methods for the measure transaction value.
        /// </summary>
        /// <returns>double containing the current measure transaction value.</returns>
        public double MeasureValue
        {
            get { return m_measureValue; }
            set { m_measureValue = value; }
        }

        /// <summary>
        /// Property method declaration which has accessor methods for the absolute meausure value.
        /// </summary>
        /// <returns>double containing the absolute reading.</returns>
        public double AbsoluteReading
        {
            get { return m_absoluteReading; }
            set { m_absoluteReading = value; }
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Standard comparison method used to determine if objects are greater than/less than or equal to.
        /// </summary>
        /// <remarks>
        /// This comparison is based on the DateTime of the SMU measure, then on the measure code, and is used
        /// for the internal generic collections to sort the measures in the correct order.
        /// </remarks>
        /// <param name="obj"> object which is to be compared will always be an SMU measure.</param>
        /// <returns>int which will be the result of the comparison.
        /// 0 = obj and this are equal
        /// -1 if this is less than obj or 1 if this is greater than obj
        /// </returns>
        public int CompareTo(object obj)
        {
            // Anything that is not an SMUMeasure, including null, yields -1.
            int result = -1;
            if (obj is SMUMeasure)
            {
                SMUMeasure meas = obj as SMUMeasure;
                result = EventTime.CompareTo(meas.EventTime);
                // Measures at the same time are ordered by code using culture-sensitive string
                // comparison. An 08:00 "A" reading sorts before an 08:00 "B" reading.
                if (result == 0)
                {
                    // compare on measure code
                    result = string.Compare(MeasureCode, meas.MeasureCode);

                }
            }
            return result;
        }

        #endregion

        #region Override Methods
        /// <summary>
        /// Override to allow for correct comparisions on obj types.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Equality follows CompareTo, so only event time and measure code count; MeasureValue
            // and AbsoluteReading are ignored.
            return (CompareTo(obj) == 0);
        }


        #endregion
    }
}
