/*
 * Records that a business object, identified by code and type, was allocated or deallocated at a
 * given event time, as a serialisable business event with XML type name "ALBE". The constructor
 * fills the event fields held by the IBusinessEvent base and this class's three own fields. The
 * readable properties AllocCode and AllocType are marked XmlIgnore, and IsDeallocation carries no
 * XML attribute. AC and AT read and write the same fields, so XML output carries AC, AT and DA
 * beside IsDeallocation.
 */
using System;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System.Xml.Serialization;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
	/// <summary>
	/// Description of Allocation.
	/// </summary>
	[Serializable]
    [XmlType(TypeName = "ALBE")]
	public class Allocation : IBusinessEvent, IComparable
	{
	    /// <summary>
	    /// Sentinel equal to DateTime.MinValue, which sorts before every real event time.
	    /// </summary>
	    public static DateTime NoAllocationDateTime
	    {
            get{return DateTime.MinValue;}
	    }

        /// <summary>
        /// Sentinel equal to DateTime.MaxValue, which sorts after every real event time.
        /// </summary>
        public static DateTime NoDeallocationDateTime
        {
            get { return DateTime.MaxValue; }
        }

		/// <summary>
		/// XmlSerializer needs a parameterless constructor. This one passes a null client id and
		/// leaves the code null, the type at its zero value and the deallocation flag false.
		/// </summary>
		public Allocation(): base(null)
		{
		}

        /// <summary>
        /// Base-class fields (time, hash, edit timestamp, edited and local flags) are set here
        /// beside this class's own code, type and deallocation flag. Allocation and deallocation
        /// share one record type and differ only by isDeallocation.
        /// </summary>
        public Allocation(DateTime eventTime, bool isLocallyGeneratedEvent, long eventHashCode, bool isAnEditedEvent, string businessObjectCode,
            BusinessObjectType businessObjectType, bool isDeallocation, long editTimestamp, ClientId clientId) : base(clientId)
        {
            m_editTimestamp = editTimestamp;
            m_eventDateTime = eventTime;
            m_eventHashCode = eventHashCode;
            m_allocationObjectCode = businessObjectCode;
            m_allocationObjectType = businessObjectType;
            m_isDeallocationEvent = isDeallocation;
            m_isAnEditedEvent = isAnEditedEvent;
            m_isLocallyGeneratedEvent = isLocallyGeneratedEvent;
        }

        /// <summary>
        /// XmlIgnore keeps this name out of XML, so the code is written under AC, which uses the
        /// same field.
        /// </summary>
        [XmlIgnore]
        public string AllocCode
        {
            get
            {
                return m_allocationObjectCode;
            }
            set
            {
                m_allocationObjectCode = value;
            }
        }

        /// <summary>
        ///Alias for AllocCode. Needed for sending events to other services, as such code has to be succint.
        /// </summary>
        public string AC
        {
            get
            {
                return AllocCode;
            }
            set
            {
                AllocCode = value;
            }
        }

        /// <summary>
        /// Excluded from XML the same way. The type is written under AT instead.
        /// </summary>
        [XmlIgnore]
        public BusinessObjectType AllocType
        {
            get
            {
                return m_allocationObjectType;
            }

            set
            {
                m_allocationObjectType = value;
            }
        }

        /// <summary>
        ///Alias for AllocType. Needed for sending events to other services, as such code has to be succint.
        /// </summary>
        public BusinessObjectType AT
        {
            get
            {
                return AllocType;
            }

            set
            {
                AllocType = value;
            }
        }

        /// <summary>
        /// IsDeallocation and DA both use m_isDeallocationEvent directly, so setting either one
        /// changes the other.
        /// </summary>
        [XmlIgnore]
        public bool IsDeallocation
        {
            get
            {
                return m_isDeallocationEvent;
            }
            set
            {
                m_isDeallocationEvent = value;
            }
        }

        /// <summary>
        ///Alias for m_isDeallocationEvent. Needed for sending events to other services, as such code has to be succint.
        /// </summary>
        public bool DA
        {
            get
            {
                return m_isDeallocationEvent;
            }
            set
            {
                m_isDeallocationEvent = value;
            }
        }

        #region Data Members

        string m_allocationObjectCode;
        BusinessObjectType m_allocationObjectType;
        bool m_isDeallocationEvent;

        #endregion
	}
}
