using System;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// class defines a person measure transaction 
    /// </summary>
    public class PersonMeasureTransaction
    {
        /// <summary>
        /// Every member is a plain settable value with no validation. All must be set before use,
        /// because the default constructor leaves the strings null and the date at MinValue.
        /// </summary>
        private string m_shKey;
        private System.DateTime m_eventDateTime;
        private string m_personCode;
        private string m_measureCode;
        private double m_measureValue;
        private string m_originatingBusinessObjectCode;

        /// <summary>
        /// default construct - data must be set before being send through to reporting database 
        /// </summary>
        public PersonMeasureTransaction()
        { }

        /// <summary>
        /// row hashcode
        /// </summary>
        public string ShKey
        {
            get { return m_shKey; }
            set { m_shKey = value; }
        }

        /// <summary>
        /// row event datetime
        /// </summary>
        public DateTime EventDateTime
        {
            get { return m_eventDateTime; }
            set { m_eventDateTime = value; }
        }

        /// <summary>
        /// person code
        /// </summary>
        public string Person
        {
            get { return m_personCode; }
            set { m_personCode = value; }
        }

        /// <summary>
        /// measure for this record
        /// </summary>
        public string MeasureCode
        {
            get { return m_measureCode; }
            set { m_measureCode = value; }
        }

        /// <summary>
        /// measure value for this record
        /// </summary>
        public double MeasureValue
        {
            get { return m_measureValue; }
            set { m_measureValue = value; }
        }

        /// <summary>
        /// code of object producing the record
        /// </summary>
        public string OriginatingBusinessObject
        {
            get { return m_originatingBusinessObjectCode; }
            set { m_originatingBusinessObjectCode = value; }
        }
    }

 }
