using System;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Class defines a transaction which can be returned from a LocationStatusTimes(..) allocation
    /// query in order to describe the location status changes for a specific duration of time.
    /// </summary>
    public class LocationStatusChangeTransaction
    {
        /// <summary>
        /// String containing the time account key the status change resides in.
        /// </summary>
        private string m_shKey;

        /// <summary>
        /// Event time of the status change.
        /// </summary>
        private DateTime m_eventTime;

        /// <summary>
        /// Location of the status change.
        /// </summary>
        private string m_locationCode;

        /// <summary>
        /// Location status classification.
        /// </summary>
        private string m_locationStatusClassification;

        /// <summary>
        /// Status code of the location status change.
        /// </summary>
        private string m_statusCode;

        /// <summary>
        /// Creates the LocationStatusChangeTransaction
        /// </summary>
        /// <param name="shKey"></param>
        /// <param name="eventTime"></param>
        /// <param name="locationCode"></param>
        /// <param name="statusClassification"></param>
        /// <param name="statusCode"></param>
        public LocationStatusChangeTransaction(
            string shKey,
            DateTime eventTime, 
            string locationCode,
            string statusClassification,
            string statusCode)
        {
            // The values are stored as given, with no validation, so null codes are kept.
            m_shKey = shKey;
            m_eventTime = eventTime;
            m_locationCode = locationCode;
            m_locationStatusClassification = statusClassification;
            m_statusCode = statusCode;
        }

        /// <summary>
        /// SchKey accessor property.
        /// </summary>
        public string ShKey
        {
            get
            {
                return m_shKey;
            }
            set
            {
                m_shKey = value;
            }
        }

        /// <summary>
        /// Event time of the status change.
        /// </summary>
        public DateTime EventDateTime
        {
            get
            {
                return m_eventTime;
            }
            set
            {
                m_eventTime = value;
            }
        }

        /// <summary>
        /// LocationCode accessor and mutator.
        /// </summary>
        public string LocationCode
        {
            get
            {
                return m_locationCode;
            }
            set
            {
                m_locationCode = value;
            }
        }

        /// <summary>
        /// Location status Classification.
        /// </summary>
        public string LocationStatusClassification
        {
            get
            {
                return m_locationStatusClassification;
            }
            set
            {
                m_locationStatusClassification = value;
            }
        }

        /// <summary>
        /// Status code.
        /// </summary>
        public string StatusCode
        {
            get
            {
                return m_statusCode;
            }
            set
            {
                m_statusCode = value;
            }
        }
    }
}
