#region using directives

using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.Common;
using System;
using System.Collections.Generic;


#endregion using directives

namespace Lanbedex.Dralelix.EventPacketFactory
{
    /// <summary>
    /// Assembles event packets
    /// </summary>
    public class EventPacketFactory : IEventPacketFactory
    {

        #region private constants

        /// <summary>
        /// The upper bound is four digits because event messages carry a four-digit event sequence.
        /// </summary>
        private const int MAX_EVENT_SEQ_USED = 9999;
        private const int MIN_EVENT_SEQ_USED = 0;

        #endregion private constants

        #region private fields

        private IAllocationEventFactory m_IAllocationEventFactory;
        private IMeasureEventFactory m_IMeasureEventFactory;
        private IAttributeEventFactory m_IAttributeEventFactory;
        private IStatusEventFactory m_IStatusEventFactory;
        private IPositionEventFactory m_IPositionEventFactory;
        private IGradeEventFactory m_IGradeEventFactory;
        private ITargetsEventFactory m_ITargetsEventFactory;
        private ICommentsEventFactory m_ICommentsEventFactory;
        private INotificationsEventFactory m_INotificationsEventFactory;
        private ISystemEventFactory m_ISystemEventFactory;
        private IAlarmEventFactory m_IAlarmEventFactory;
        private ICalibrationEventFactory m_ICalibrationEventFactory;
        private ISICEventFactory m_ISICEventFactory;
        /// <summary>
        /// Static, so every EventPacketFactory instance in the process shares one lock around the
        /// event id table, even though each instance has its own table reference.
        /// </summary>
        private static object m_nextIdCollectionSync = new object();
        private GetReferenceDataVersionDelegate delGetReferenceDataVersionMethod;
        private PersistentHashTable m_currentEventId;
        private string m_hashTableKey;
        private EventIdDelegate m_GetNextEventIdDelegate;

        #endregion private fields

        #region public methods & properties
        /// <summary>
        /// Acces point for creating allocation event packets via the event packet factory
        /// </summary>
        public IAllocationEventFactory Allocation
        {
            get { return m_IAllocationEventFactory; }
        }

        /// <summary>
        /// Acces point for creating measure event packets via the event packet factory
        /// </summary>
        public IMeasureEventFactory Measure
        {
            get { return m_IMeasureEventFactory; }
        }

        /// <summary>
        /// Acces point for creating SIC event packets via the event packet factory
        /// </summary>
        public ISICEventFactory SIC
        {
            get { return m_ISICEventFactory; }
        }

        /// <summary>
        /// Acces point for creating attribute event packets via the event packet factory
        /// </summary>
        public IAttributeEventFactory Attribute
        {
            get { return m_IAttributeEventFactory; }
        }

        /// <summary>
        /// Acces point for creating status event packets via the event packet factory
        /// </summary>
        public IStatusEventFactory Status
        {
            get { return m_IStatusEventFactory; }
        }

        /// <summary>
        /// Acces point for creating position event packets via the event packet factory
        /// </summary>
        public IPositionEventFactory Position
        {
            get { return m_IPositionEventFactory; }
        }

        /// <summary>
        /// Acces point for creating grade event packets via the event packet factory
        /// </summary>
        public IGradeEventFactory Grade
        {
            get { return m_IGradeEventFactory; }
        }

        /// <summary>
        /// Acces point for creating target event packets via the event packet factory
        /// </summary>
        public ITargetsEventFactory Targets
        {
            get { return m_ITargetsEventFactory; }
        }

        /// <summary>
        /// Acces point for creating comments event packets via the event packet factory
        /// </summary>
        public ICommentsEventFactory Comments
        {
            get { return m_ICommentsEventFactory; }
        }

        /// <summary>
        /// Acces point for creating notification event packets via the event packet factory
        /// </summary>
        public INotificationsEventFactory Notifications
        {
            get { return m_INotificationsEventFactory; }
        }

        /// <summary>
        /// Acces point for creating system event packets via the event packet factory
        /// </summary>
        public ISystemEventFactory System
        {
            get { return m_ISystemEventFactory; }
        }

        /// <summary>
        /// Acces point for creating Alarm event packets via the event packet factory
        /// </summary>
        public IAlarmEventFactory Alarm
        {
            get { return m_IAlarmEventFactory; }
        }

        /// <summary>
        /// Acces point for creating Calibration event packets via the event packet factory
        /// </summary>
        public ICalibrationEventFactory Calibration
        {
            get { return m_ICalibrationEventFactory; }
        }

        /// <summary>
        /// Initialise an instance of a EventPacketFactory object
        /// </summary>
        /// <param name="IgeneralServicesManager">General Services Manager Interface</param>
        /// <param name="objShiftId">Required to ensure that the Event Id's are properly formed and unique.  See EventPacket.EventPacketId.</param>
        /// <param name="referenceDataVersionMethod">Delegate method used to access major root node of current reference node repository</param>
        /// <remarks>
        /// The Event Id is an identifier that must be unique for each event packet that is generated within a particular shift.
        /// The shift id is used as the key of the Event Id hashtable.
        /// </remarks>
        public void Initialise(IGeneralServicesManager IgeneralServicesManager, ShiftId objShiftId, GetReferenceDataVersionDelegate referenceDataVersionMethod)
        {
            //This saves the method used to access the version of the reference data
            delGetReferenceDataVersionMethod = referenceDataVersionMethod;
            // Set before the sub-factories are built, so packets they create can read the
            // reference data major version.
            EventPacketCreator.SetGetMajorVersionDelegate(delGetReferenceDataVersionMethod);

            // The shift id's string form is the key for the persisted event id table, so ids
            // restart per shift and are unique only within that shift.
            string strHashTableKey = objShiftId.ToString();
            // All sub-factories share this one delegate, so allocation, measure, status and the
            // others draw from a single sequence per shift rather than one each.
            m_GetNextEventIdDelegate = GetNextEventId;
            m_IAllocationEventFactory = new AllocationEventFactory();
            m_IAllocationEventFactory.Initialise(IgeneralServicesManager, strHashTableKey, m_GetNextEventIdDelegate);
            m_IMeasureEventFactory = new MeasureEventFactory();
            m_IMeasureEventFactory.Initialise(IgeneralServicesManager, strHashTableKey, m_GetNextEventIdDelegate);
            m_IAttributeEventFactory = new AttributeEventFactory();
            m_IAttributeEventFactory.Initialise(IgeneralServicesManager, strHashTableKey, m_GetNextEventIdDelegate);
            m_IStatusEventFactory = new StatusEventFactory();
            m_IStatusEventFactory.Initialise(IgeneralServicesManager, strHashTableKey, m_GetNextEventIdDelegate);
            m_IPositionEventFactory = new PositionEventFactory();
            m_IPositionEventFactory.Initialise(IgeneralServicesManager, strHashTableKey, m_GetNextEventIdDelegate);
            m_IGradeEventFactory = new GradeEventFactory();
            m_IGradeEventFactory.Initialise(IgeneralServicesManager, strHashTableKey, m_GetNextEventIdDelegate);
            m_ITargetsEventFactory = new TargetsEventFactory();
            m_ITargetsEventFactory.Initialise(IgeneralServicesManager, strHashTableKey, m_GetNextEventIdDelegate);
            m_ICommentsEventFactory = new CommentsEventFactory();
            m_ICommentsEventFactory.Initialise(IgeneralServicesManager, strHashTableKey, m_GetNextEventIdDelegate);
            m_INotificationsEventFactory = new NotificationsEventFactory();
            m_INotificationsEventFactory.Initialise(IgeneralServicesManager, strHashTableKey, m_GetNextEventIdDelegate);
            m_ISystemEventFactory = new SystemEventFactory();
            m_ISystemEventFactory.Initialise(IgeneralServicesManager, strHashTableKey, m_GetNextEventIdDelegate);
            m_IAlarmEventFactory = new AlarmEventFactory();
            m_IAlarmEventFactory.Initialise(IgeneralServicesManager, strHashTableKey, m_GetNextEventIdDelegate);
            m_ICalibrationEventFactory = new CalibrationEventFactory();
            m_ICalibrationEventFactory.Initialise(IgeneralServicesManager, strHashTableKey, m_GetNextEventIdDelegate);
            m_ISICEventFactory = new SICEventFactory();
            m_ISICEventFactory.Initialise(IgeneralServicesManager, strHashTableKey, m_GetNextEventIdDelegate);

            // This is assigned after the sub-factories are initialised. GetNextEventId reads
            // m_currentEventId and m_hashTableKey, so no sub-factory may request an id from within
            // its own Initialise call.
            m_currentEventId = PersistentHashTable.Initialise( "EventPacketFactory_CurrentEventId", LocalMachineInformation.ApplicationDefaultDataFolderDralelix + @"\Data" );
            m_hashTableKey = strHashTableKey;
        }

        /// <summary>
        /// Returns the data type of a referenced event packet data element.
        /// </summary>
        public DataElementDataType GetDataElementDataType(EventType eventType, string dataElement)
        {
            // Matching is case-insensitive because the name is upper-cased. A null name throws
            // NullReferenceException before any case is tried.
            switch (dataElement.ToUpper())
            {
                case "ALARMID":
                case "ABSOLUTEREADING":
                case "MIN_LEVEL":
                case "MAX_LEVEL":
                case "CURRENT_LEVEL":
                case "RESULT_SUCCESS":
                case "START_DATE":
                case "END_DATE":
                case "CUTTING_DEPTH":
                case "CUTTING_WIDTH":
                case "ERROR_CODE":
                case "ATTRIBUTEVALUE":
                case "MEASUREVALUE":
                case "DISTANCEUNIT":
                case "NEWREADING":
                case "NOTIF_KEY":
                case "NOTIF_MESS_RESULT":
                case "NOTIF_TIME":
                case "NOTIF_CLIENT_ID":
                case "OLDREADING":
                case "POSITIONACCURACY":
                case "POSITIONSYSTEM":
                case "SHIFTKEY":
                case "SHIFTNUMBER":
                case "SHIFTROSTER":
                case "SOURCEEVENTID":
                case "VISIBLESATELLITES":
                case "WAYPOINT":
                case "XPOSITION":
                case "YPOSITION":
                case "ZONE":
                case "ZPOSITION":
                case "SICCOMMENTTEXT1":
                case "SICCOMMENTTEXT2":
                case "SICCOMMENTTEXT3":
                case "SICCOMMENTTEXT4":
                case "SICCOMMENTTEXT5":
                case "SICINTERVALID":
                case "SICPLANVALUE":
                case "SICTASKID":
                    return DataElementDataType.NotLookup;
                case "ATTRIBUTENAME":
                case "PERSON":
                case "CREW":
                case "DESTINATION":
                case "LOCATION":
                case "MATERIAL":
                case "MEASURECODE":
                case "ROLE":
                case "STATUS":
                case "STATUSCLASS":
                case "SICREASON":
                case "SICTASKSTATUS":
                case "SICACTION":
                    return DataElementDataType.Lookup;
                case "EQUIPMENT":
                    return DataElementDataType.Lookup;
                // Any name not listed here throws. Adding a new data element means adding it to
                // one of these groups.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Populates a parameter with required generic data elements for specified Event Type.
        /// </summary>
        /// <param name="eventType">Type of event</param>
        /// <param name="requiredDataElements">The list of required data elements</param>
        /// <returns>Whether required data elements were added to list or not.</returns>
        public bool GetRequiredDataElements(EventType eventType, out List<string> requiredDataElements)
        {
            // Initialise the List
            requiredDataElements = new List<string>();

            // Get the Event Category and find the required data elements
            EventCategory eventCategory = EventType.GetEventCategory(eventType);
            // The packet's event category picks which sub-factory supplies the list. Categories
            // without a case here return false and leave the list empty.
            switch (eventCategory.CategoryCode)
            {
                case EventCategoryCode.ALLOCATION:
                    // Each sub-factory fills the list passed by ref, and its bool result becomes
                    // this method's result.
                    return m_IAllocationEventFactory.GetRequiredDataElements(eventType, ref requiredDataElements);
                case EventCategoryCode.ATTRIBUTE:
                    return m_IAttributeEventFactory.GetRequiredDataElements(eventType, ref requiredDataElements);
                case EventCategoryCode.COMMENT:
                    return m_ICommentsEventFactory.GetRequiredDataElements(eventType, ref requiredDataElements);
                case EventCategoryCode.GRADE:
                    return m_IGradeEventFactory.GetRequiredDataElements(eventType, ref requiredDataElements);
                case EventCategoryCode.MEASURE:
                    return m_IMeasureEventFactory.GetRequiredDataElements(eventType, ref requiredDataElements);
                case EventCategoryCode.NOTIFICATION:
                    return m_INotificationsEventFactory.GetRequiredDataElements(eventType, ref requiredDataElements);
                case EventCategoryCode.POSITION:
                    return m_IPositionEventFactory.GetRequiredDataElements(eventType, ref requiredDataElements);
                case EventCategoryCode.STATUS:
                    return m_IStatusEventFactory.GetRequiredDataElements(eventType, ref requiredDataElements);
                case EventCategoryCode.SYSTEM:
                    return m_ISystemEventFactory.GetRequiredDataElements(eventType, ref requiredDataElements);
                case EventCategoryCode.TARGET:
                    return m_ITargetsEventFactory.GetRequiredDataElements(eventType, ref requiredDataElements);
                case EventCategoryCode.CALIBRATION:
                    return m_ICalibrationEventFactory.GetRequiredDataElements(eventType, ref requiredDataElements);
                case EventCategoryCode.ALARM:
                    return m_IAlarmEventFactory.GetRequiredDataElements(eventType, ref requiredDataElements);
                case EventCategoryCode.SIC:
                    return m_ISICEventFactory.GetRequiredDataElements(eventType, ref requiredDataElements);
                default:
                    return false;
            }
        }

        #endregion public methods & properties

        #region private methods & properties

        /// <summary>
        /// This method will generate the next event id.
        /// </summary>
        /// <returns>The next Event Id</returns>
        private long GetNextEventId()
        {
            // Yields 0 on the first call for a shift key, then 1, 2, ... up to 9999, then wraps
            // back to 0, so the value always fits in four digits. Example: a stored 9998 yields
            // 9999, and a stored 9999 yields 0.
            long eventId;
            try
            {
                // Protect access to the method
                lock (m_nextIdCollectionSync)
                {
                    // The read, remove and re-add must all happen inside the one lock. Two callers
                    // reading the same stored value would otherwise hand out the same event id
                    // within a shift.
                    if (m_currentEventId.ContainsKey(m_hashTableKey))
                    {
                        eventId = (long)m_currentEventId[m_hashTableKey];
                        // The entry is removed and then added again rather than overwritten, so
                        // Add on line 340 does not meet an existing key.
                        m_currentEventId.Remove(m_hashTableKey);
                        // Using >= rather than == also wraps any stored value above 9999 back to
                        // 0, so the sequence re-enters the four-digit range.
                        if (eventId >= MAX_EVENT_SEQ_USED) // messages needs 4 digist event seq
                            eventId = MIN_EVENT_SEQ_USED;
                        else
                            eventId++;
                    }
                    else
                    {
                        // A shift key with no stored entry starts at 0. Each shift therefore has
                        // its own sequence, because the key is the shift id's string form.
                        eventId = MIN_EVENT_SEQ_USED;
                    }

                    // The value stored is the one returned, so the next call continues from it.
                    m_currentEventId.Add(m_hashTableKey, eventId);
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError("Error generating next event id: " + e.Message);
                // The error is traced and then rethrown, so callers still see the failure. No id
                // is returned and the stored value may already have been removed.
                throw e;
            }

            return eventId;
        }

        /// <summary>
        /// This methods will check an event packet and determine if it an appropiate number of required and mandatory data elements 
        /// to be delivered and processed by Reference Data Store or Event Data Store.
        /// </summary>
        /// <param name="ep">Event Packet to check for completness</param>
        /// <param name="missingElements">Missing required data elements</param>
        /// <param name="superfluousElements">Extra data elements present in event packet</param>
        /// <returns>Return true if event packet contains all necessary data elements with no extra.</returns>
        public bool ValidateEventPacketDataElements(EventPacket ep, out List<string> missingElements, out List<string> superfluousElements)
        {
            // define new lists of missing and extra elements
            missingElements = new List<string>();
            superfluousElements = new List<string>();
            try
            {
                // get list of required elements based on event type
                List<string> requiredElements = null;
                // The bool result is ignored. For an unhandled category the required list stays
                // empty, so every supplied element is reported as superfluous.
                GetRequiredDataElements(ep.EventType, out requiredElements);

                // get list of suppled elements
                List<DataElement> suppliedElements = new List<DataElement>(ep.DataElement);

                // iterate thru list of required elements and ensure each is in supplied
                bool found = false;
                foreach (string requiredElement in requiredElements)
                {
                    found = false;
                    foreach (DataElement suppliedElement in suppliedElements)
                    {
                        // Name comparison here is exact and case-sensitive, unlike
                        // GetDataElementDataType.
                        if (suppliedElement.Name == requiredElement) found = true;
                    }

                    if (!found)
                    {
                        // A required name appears once in the missing list no matter how many
                        // times it is absent.
                        missingElements.Add(requiredElement);
                    }
                }

                // iterate thru list of supplied elements and ensure each is in required
                foreach (DataElement suppliedElement in suppliedElements)
                {
                    // Each supplied element is checked on its own. A name that is supplied twice,
                    // if it is not required, appears twice in the superfluous list.
                    if (!requiredElements.Contains(suppliedElement.Name))
                    {
                        superfluousElements.Add(suppliedElement.Name);
                    }
                }
            }
            catch (Exception)
            {
                // Any exception makes the packet invalid. The out lists may hold partial results
                // at that point.
                return false;
            }

            // The packet is valid only when nothing is missing and nothing is extra. Duplicate
            // supplied elements that are required do not make it invalid.
            return ((superfluousElements.Count + missingElements.Count) == 0);
        }
        #endregion private methods & properties
    }
}
