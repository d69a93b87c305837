/*
 * Carries one numeric reading for a measure code as a serialisable business event with XML type
 * name "MRBE". Ordering extends the base event comparison: readings that the base ranks as equal
 * are then ordered by measure code.
 */
using System;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System.Xml.Serialization;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Summary description for MeasureReading.
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "MRBE")]
    public class MeasureReading : IBusinessEvent
    {
        public MeasureReading()
            : base(null)
        {
        }

        /// <summary>
        /// Sets the base event fields plus the measure code and value. Any measure code passed
        /// here, including null, replaces the "" default.
        /// </summary>
        public MeasureReading(long eventHashcode, DateTime eventTime, bool isLocallyGeneratedEvent,
            string measureCode, double measureValue, bool isEditedEvent, long editTimestamp, ClientId clientId)
            : base(clientId)
        {
            m_editTimestamp = editTimestamp;
            m_eventHashCode = eventHashcode;
            m_eventDateTime = eventTime;
            m_measureCode = measureCode;
            m_measureValue = measureValue;
            m_isAnEditedEvent = isEditedEvent;
            m_isLocallyGeneratedEvent = isLocallyGeneratedEvent;
        }

        public string MeasureCode
        {
            get { return m_measureCode; }
            set { m_measureCode = value; }
        }

        public double MeasureValue
        {
            get { return m_measureValue; }
            set { m_measureValue = value; }
        }

        /// <summary>
        /// The base result decides first, and the measure code is consulted only when that result
        /// is 0. For example, two readings that tie in the base comparison with codes "A" and "B"
        /// return a negative value. If obj is not a MeasureReading, a 0 from the base is returned
        /// unchanged. A null MeasureCode on this instance throws a NullReferenceException here.
        /// </summary>
        public override int CompareTo(object obj)
        {
            int result = base.CompareTo(obj);
            if (result == 0)
            {
                if (obj is MeasureReading)
                {
                    return (MeasureCode.CompareTo((obj as MeasureReading).MeasureCode));
                }
            }
            return result;
        }

        #region Data Members

        double m_measureValue;
        /// <summary>
        /// Starts as "" so that CompareTo can call MeasureCode.CompareTo on an instance that never
        /// had a code assigned.
        /// </summary>
        string m_measureCode = "";

        #endregion
    }
}
