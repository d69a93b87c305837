/*
 * Builds event packets that record or remove a status against equipment, a location or a person,
 * and packets that mark the start and end of a continuous loading cycle. Each Create method picks
 * an event type code and wraps the status and its category as STATUS and STATUSCLASS data
 * elements; loading cycles carry none. It hands them, with an entity type of EQUIPMENT, LOCATION
 * or PERSON, to EventPacketCreator.CreateEventPacket together with the manager and delegate saved
 * by Initialise. The Primary, Cycle and Repair methods only fix the category.
 * GetRequiredDataElements reports the same element names per code.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System;
using System.Collections.Generic;

using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.EventPacketFactory
{
    public class StatusEventFactory : IStatusEventFactory
    {
        /// <summary>
        /// Passed into every CreateEventPacket call; it stays null until Initialise has run.
        /// </summary>
        IGeneralServicesManager m_IGeneralServicesManager;
        /// <summary>
        /// Event-id delegate, forwarded unchanged to EventPacketCreator with each packet built
        /// here.
        /// </summary>
        EventIdDelegate m_GetNextEventId;
        String m_shiftId;

        #region IEventFactoryManager interface

        #region public methods

        /// <summary>
        /// Must be called before any Create method, because every one forwards the manager and
        /// delegate stored here and would otherwise forward null. A later call simply replaces all
        /// three values.
        /// </summary>
        public void Initialise
        (
            IGeneralServicesManager IgeneralServicesManager,
            string shiftId,
            EventIdDelegate getNextEventIdDelegate
        )
        {
            m_IGeneralServicesManager = IgeneralServicesManager;
            m_shiftId = shiftId;
            m_GetNextEventId = getNextEventIdDelegate;
        }

        //////////

        public EventPacket CreateStatusEventRecordExclusiveStatusAgainstEquipment
        (
            string equipment,
            string status,
            string statusCategory,
            string eventSource,
            DateTime eventTime,
            PositionReading pr
        )
        {
            // Stays null only if CreateEventPacket returns null; on an exception nothing is
            // returned, because the catch rethrows.
            EventPacket ep = null;

            try
            {

                // Exclusive status against equipment. The STATUS and STATUSCLASS pair built next
                // is the same in all nine status methods; only this code and the entity type
                // change between them.
                int eventTypeCode = (int)EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT;

                // define the data elements for the event packet
                DataElement[] dataElements = new DataElement[]
                {
                    new DataElement( "STATUS", status ),
                    new DataElement( "STATUSCLASS", statusCategory ),
                };

                // The equipment name becomes the entity, typed EQUIPMENT; eventSource, eventTime
                // and pr are passed through exactly as the caller gave them.
                ep = EventPacketCreator.CreateEventPacket
                (
                    equipment,
                    eventTypeCode,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                );
            }
            catch (Exception ex)
            {
                // Logs the full exception text with a message naming the operation, then rethrows,
                // so the caller still sees the failure.
                MMTrace.TraceError("Creating change equipment status (exclusive) event: " + ex.ToString());
                throw ex;
            }

            return ep;
        }

        //////////

        public EventPacket CreateStatusEventRecordPrimaryStatusAgainstEquipment
        (
            string equipment,
            string status,
            string eventSource,
            DateTime eventTime,
            PositionReading pr
        )
        {
            // Fixes the category to PRIMARY. Calling this with status S on equipment E produces
            // the same packet as calling the exclusive equipment method with E, S and category
            // PRIMARY.
            return CreateStatusEventRecordExclusiveStatusAgainstEquipment
                                            (equipment,
                                             status,
                                             "PRIMARY",
                                             eventSource,
                                             eventTime,
                                             pr);
        }

        //////////

        public EventPacket CreateStatusEventRecordCycleStatusAgainstEquipment
        (
            string equipment,
            string status,
            string eventSource,
            DateTime eventTime,
            PositionReading pr
        )
        {
            // Same delegation with category CYCLE. The packet code stays
            // RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT, so only STATUSCLASS distinguishes it from
            // a primary status.
            return CreateStatusEventRecordExclusiveStatusAgainstEquipment
                                            (equipment,
                                             status,
                                             "CYCLE",
                                             eventSource,
                                             eventTime,
                                             pr);
        }

        //////////

        public EventPacket CreateStatusEventRecordRepairStatusAgainstEquipment
        (
            string equipment,
            string status,
            string eventSource,
            DateTime eventTime,
            PositionReading pr
        )
        {
            // Same delegation with category REPAIR; this class has no such wrappers for locations
            // or persons, which must pass their category explicitly.
            return CreateStatusEventRecordExclusiveStatusAgainstEquipment
                                            (equipment,
                                             status,
                                             "REPAIR",
                                             eventSource,
                                             eventTime,
                                             pr);
        }

        //////////

        public EventPacket CreateStatusEventRecordExclusiveStatusAgainstLocation
        (
            string location,
            string status,
            string statusCategory,
            string eventSource,
            DateTime eventTime,
            PositionReading pr
        )
        {
            // Stays null only if the creator returns null; exceptions are rethrown below.
            EventPacket ep = null;

            try
            {

                // Exclusive status against a location: the same elements as the equipment form,
                // with a different code.
                int eventTypeCode = (int)EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_LOCATION;

                // define the data elements for the event packet
                DataElement[] dataElements = new DataElement[]
                {
                    new DataElement( "STATUS", status ),
                    new DataElement( "STATUSCLASS", statusCategory ),
                };

                // The location name is the entity, typed LOCATION.
                ep = EventPacketCreator.CreateEventPacket
                (
                    location,
                    eventTypeCode,
                    eventSource,
                    "LOCATION",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                );
            }
            catch (Exception ex)
            {
                // Logged and rethrown, as in the equipment method.
                MMTrace.TraceError("Creating change location status (exclusive) event: " + ex.ToString());
                throw ex;
            }

            return ep;
        }

        //////////

        public EventPacket CreateStatusEventRecordExclusiveStatusAgainstPerson
        (
            string person,
            string status,
            string statusCategory,
            string eventSource,
            DateTime eventTime,
            PositionReading pr
        )
        {
            EventPacket ep = null;

            try
            {

                // Exclusive status against a person; the person value is the entity, typed PERSON.
                int eventTypeCode = (int)EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_PERSON;

                // define the data elements for the event packet
                DataElement[] dataElements = new DataElement[]
                {
                    new DataElement( "STATUS", status ),
                    new DataElement( "STATUSCLASS", statusCategory ),
                };

                ep = EventPacketCreator.CreateEventPacket
                (
                    person,
                    eventTypeCode,
                    eventSource,
                    "PERSON",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                );
            }
            catch (Exception ex)
            {
                // Logged and rethrown, so no packet reaches the caller on failure.
                MMTrace.TraceError("Creating change person status (exclusive) event: " + ex.ToString());
                throw ex;
            }

            return ep;
        }

        //////////

        public EventPacket CreateStatusEventRecordNonExclusiveStatusAgainstEquipment
        (
            string equipment,
            string status,
            string statusCategory,
            string eventSource,
            DateTime eventTime,
            string comment,
            PositionReading pr
        )
        {
            EventPacket ep = null;

            try
            {

                // Non-exclusive code for equipment. The element pair matches the exclusive form,
                // so the event code alone tells the two apart.
                int eventTypeCode = (int)EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_EQUIPMENT;

                // define the data elements for the event packet
                DataElement[] dataElements = new DataElement[]
                    {
                        new DataElement( "STATUS", status ),
                        new DataElement( "STATUSCLASS", statusCategory ),
                    };

                // Entity typed EQUIPMENT, as in the exclusive form.
                ep = EventPacketCreator.CreateEventPacket
                (
                    equipment,
                    eventTypeCode,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                );
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating change equipment status (non-exclusive) event: " + ex.ToString());
                throw ex;
            }

            return ep;
        }

        //////////

        public EventPacket CreateStatusEventRecordNonExclusiveStatusAgainstLocation
        (
            string location,
            string status,
            string statusCategory,
            string eventSource,
            DateTime eventTime,
            PositionReading pr
        )
        {
            EventPacket ep = null;

            try
            {

                // Non-exclusive status against a location, carrying the same STATUS and
                // STATUSCLASS pair.
                int eventTypeCode = (int)EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_LOCATION;

                // define the data elements for the event packet
                DataElement[] dataElements = new DataElement[]
                {
                    new DataElement( "STATUS", status ),
                    new DataElement( "STATUSCLASS", statusCategory ),
                };

                // The location name is passed as the entity, typed LOCATION, with the caller's
                // eventSource.
                ep = EventPacketCreator.CreateEventPacket
                (
                    location,
                    eventTypeCode,
                    eventSource,
                    "LOCATION",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                );
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating change location status (non-exclusive) event: " + ex.ToString());
                throw ex;
            }

            return ep;
        }

        //////////

        public EventPacket CreateStatusEventRecordNonExclusiveStatusAgainstPerson
        (
            string person,
            string status,
            string statusCategory,
            string eventSource,
            DateTime eventTime,
            PositionReading pr
        )
        {
            EventPacket ep = null;

            try
            {

                // Non-exclusive status against a person, with the entity typed PERSON below.
                int eventTypeCode = (int)EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_PERSON;

                // define the data elements for the event packet
                DataElement[] dataElements = new DataElement[]
                {
                    new DataElement( "STATUS", status ),
                    new DataElement( "STATUSCLASS", statusCategory ),
                };

                // The person is passed as the entity, typed PERSON.
                ep = EventPacketCreator.CreateEventPacket
                (
                    person,
                    eventTypeCode,
                    eventSource,
                    "PERSON",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                );
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating change person status (non-exclusive) event: " + ex.ToString());
                throw ex;
            }

            return ep;
        }

        //////////

        public EventPacket CreateStatusEventRemoveNonExclusiveStatusFromEquipment
        (
            string equipment,
            string status,
            string statusCategory,
            string eventSource,
            DateTime eventTime,
            PositionReading pr
        )
        {
            EventPacket ep = null;

            try
            {

                // Removal carries the same STATUS and STATUSCLASS pair as recording; the REMOVE
                // code is what separates it from RECORD_NONEXCLUSIVE_STATUS_AGAINST_EQUIPMENT.
                int eventTypeCode = (int)EventTypeCode.REMOVE_NONEXCLUSIVE_STATUS_FROM_EQUIPMENT;

                // define the data elements for the event packet
                DataElement[] dataElements = new DataElement[]
                {
                    new DataElement( "STATUS", status ),
                    new DataElement( "STATUSCLASS", statusCategory ),
                };

                // Entity typed EQUIPMENT, as for the matching record method.
                ep = EventPacketCreator.CreateEventPacket
                (
                    equipment,
                    eventTypeCode,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                );
            }
            catch (Exception ex)
            {
                // Logged with a removal message and rethrown.
                MMTrace.TraceError("Removing change equipment status (non-exclusive) event: " + ex.ToString());
                throw ex;
            }

            return ep;
        }

        //////////

        public EventPacket CreateStatusEventRemoveNonExclusiveStatusFromLocation
        (
            string location,
            string status,
            string statusCategory,
            string eventSource,
            DateTime eventTime,
            PositionReading pr
        )
        {
            EventPacket ep = null;

            try
            {

                // Removal from a location, carrying the same element pair.
                int eventTypeCode = (int)EventTypeCode.REMOVE_NONEXCLUSIVE_STATUS_FROM_LOCATION;

                // define the data elements for the event packet
                DataElement[] dataElements = new DataElement[]
                {
                    new DataElement( "STATUS", status ),
                    new DataElement( "STATUSCLASS", statusCategory ),
                };

                // Entity typed LOCATION, as for the matching record method.
                ep = EventPacketCreator.CreateEventPacket
                (
                    location,
                    eventTypeCode,
                    eventSource,
                    "LOCATION",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                );
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Removing change location status (non-exclusive) event: " + ex.ToString());
                throw ex;
            }

            return ep;
        }

        //////////

        public EventPacket CreateStatusEventRemoveNonExclusiveStatusFromPerson
        (
            string person,
            string status,
            string statusCategory,
            string eventSource,
            DateTime eventTime,
            PositionReading pr
        )
        {
            EventPacket ep = null;

            try
            {

                // Removal from a person, carrying the same element pair; the entity is typed
                // PERSON.
                int eventTypeCode = (int)EventTypeCode.REMOVE_NONEXCLUSIVE_STATUS_FROM_PERSON;

                // define the data elements for the event packet
                DataElement[] dataElements = new DataElement[]
                {
                    new DataElement( "STATUS", status ),
                    new DataElement( "STATUSCLASS", statusCategory ),
                };

                ep = EventPacketCreator.CreateEventPacket
                (
                    person,
                    eventTypeCode,
                    eventSource,
                    "PERSON",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                );
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Removing change Person status (non-exclusive) event: " + ex.ToString());
                throw ex;
            }

            return ep;
        }

        /// <summary>
        /// Marks the start of a continuous loading cycle for a loading unit; unlike the status
        /// methods, it carries no status data.
        /// </summary>
        public EventPacket CreateStartContinuousLoadingCycleEvent
        (
            string loadingUnit,
            string eventSource,
            DateTime eventTime,
            PositionReading pr
        )
        {
            // Stays null only if the creator returns null; exceptions are rethrown below.
            EventPacket ep = null;
            try
            {
                // Paired with RECORD_END_CONTINUOUS_LOADING_CYCLE below; the two packets differ
                // only in this code.
                int eventTypeCode = (int)EventTypeCode.RECORD_START_CONTINUOUS_LOADING_CYCLE;

                //Define the other event particulars (if it we have any)
                DataElement[] extraDataElements = new DataElement[]{};

                // An empty element array, not null, is passed; the loading unit is the entity,
                // typed EQUIPMENT.
                ep = EventPacketCreator.CreateEventPacket
                (
                    loadingUnit,
                    eventTypeCode,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    extraDataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                );
            }
            catch (Exception ex)
            {
                // Logs and rethrows, so a failed start marker surfaces to the caller.
                MMTrace.TraceError("Error creating START CONTINUOUS LOADING event: " + ex.ToString());
                throw;
            }

            return ep;
        }

        /// <summary>
        /// Mirror of the start method using the end-of-cycle code, with the same inputs and the
        /// same empty element array.
        /// </summary>
        public EventPacket CreateEndContinuousLoadingCycleEvent
        (
            string loadingUnit,
            string eventSource,
            DateTime eventTime,
            PositionReading pr
        )
        {
            EventPacket ep = null;
            try
            {
                int eventTypeCode = (int)EventTypeCode.RECORD_END_CONTINUOUS_LOADING_CYCLE;

                //Define the other event particulars (if it we have any)
                DataElement[] extraDataElements = new DataElement[] { };

                ep = EventPacketCreator.CreateEventPacket
                (
                    loadingUnit,
                    eventTypeCode,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    extraDataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                );
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Error creating END CONTINUOUS LOADING event: " + ex.ToString());
                throw;
            }

            return ep;
        }

        /// <summary>
        /// Retrieve set of required data elements for the specific event type
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="requiredDataElements"></param>
        /// <returns></returns>
        public bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements)
        {
            // A null list is only reached by the nine status cases, which throw
            // NullReferenceException at the first Add; the loading-cycle codes and unknown codes
            // return without touching it. Names are appended, so a reused list gains duplicates.
            switch ((EventTypeCode)eventType.EventTypeCode)
            {
                // Every status code requires STATUSCLASS then STATUS, the reverse of the order in
                // which the Create methods build them.
                case EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT:
                    requiredDataElements.Add("STATUSCLASS");
                    requiredDataElements.Add("STATUS");
                    break;

                // Location form: the same two names as equipment.
                case EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_LOCATION:
                    requiredDataElements.Add("STATUSCLASS");
                    requiredDataElements.Add("STATUS");
                    break;

                // Person form: the same two names.
                case EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_PERSON:
                    requiredDataElements.Add("STATUSCLASS");
                    requiredDataElements.Add("STATUS");
                    break;

                // Non-exclusive codes require the same pair as the exclusive ones.
                case EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_EQUIPMENT:
                    requiredDataElements.Add("STATUSCLASS");
                    requiredDataElements.Add("STATUS");
                    break;

                // Non-exclusive location: STATUSCLASS and STATUS.
                case EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_LOCATION:
                    requiredDataElements.Add("STATUSCLASS");
                    requiredDataElements.Add("STATUS");
                    break;

                // Non-exclusive person: the same pair.
                case EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_PERSON:
                    requiredDataElements.Add("STATUSCLASS");
                    requiredDataElements.Add("STATUS");
                    break;

                // Removal codes also require STATUSCLASS and STATUS, matching the elements their
                // Create methods write.
                case EventTypeCode.REMOVE_NONEXCLUSIVE_STATUS_FROM_EQUIPMENT:
                    requiredDataElements.Add("STATUSCLASS");
                    requiredDataElements.Add("STATUS");
                    break;

                // Removal from a location or a person requires the same pair.
                case EventTypeCode.REMOVE_NONEXCLUSIVE_STATUS_FROM_LOCATION:
                    requiredDataElements.Add("STATUSCLASS");
                    requiredDataElements.Add("STATUS");
                    break;

                case EventTypeCode.REMOVE_NONEXCLUSIVE_STATUS_FROM_PERSON:
                    requiredDataElements.Add("STATUSCLASS");
                    requiredDataElements.Add("STATUS");
                    break;

                // Loading-cycle codes require no names, matching the empty arrays built by their
                // Create methods, yet they still return true to show the code is known.
                case EventTypeCode.RECORD_START_CONTINUOUS_LOADING_CYCLE:
                    break;

                // End marker: nothing is required, as for the start marker.
                case EventTypeCode.RECORD_END_CONTINUOUS_LOADING_CYCLE:
                    break;

                // Any other code, such as a notification code, returns false and leaves the list
                // as it was.
                default:
                    return false;
            }
            // True means the code belongs to this factory, even when no names were added.
            return true;
        }

        #endregion
        #endregion

    }
}
