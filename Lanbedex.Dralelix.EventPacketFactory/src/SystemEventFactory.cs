/*
 * Builds system-level event packets: a default packet with no data elements, shift start and end
 * events, and a haul-distance calibration event. It also reports the element names required by the
 * calibration and shift types. Initialise stores the services manager and event-id delegate, and
 * each create method passes them to EventPacketCreator.CreateEventPacket along with its token
 * code, type, group string and DataElement array. Failures are traced through MMTrace.TraceError
 * and rethrown.
 */
using Lanbedex.Dralelix.Common;
using static Lanbedex.Dralelix.Common.DistanceConverter;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.EventPacketFactory
{
    public class SystemEventFactory : ISystemEventFactory
    {
        private IGeneralServicesManager m_IGeneralServicesManager;
        private string m_shiftId;
        private EventIdDelegate m_GetNextEventId;

        /// <summary>
        /// Must be called before any create method, because the manager and delegate fields start
        /// null and are forwarded as they stand.
        /// </summary>
        public void Initialise(IGeneralServicesManager IgeneralServicesManager, String shiftId, EventIdDelegate getNextEventIdDelegate)
        {
            m_IGeneralServicesManager = IgeneralServicesManager;
            m_shiftId = shiftId;
            m_GetNextEventId = getNextEventIdDelegate;
        }

        /// <summary>
        /// The caller chooses the token reference group and event type, and the packet gets an
        /// empty element array. This method passes eventType.EventTypeId instead of a cast
        /// EventTypeCode constant, so a null eventType throws inside the try block and is traced
        /// before reaching the packet creator.
        /// </summary>
        public EventPacket CreateDefaultEventPacket(
            String tokenCode, 
            string tokenReferenceGroup, 
            EventType eventType,
            string eventSource,
            DateTime eventTime,
            PositionReading pr)
        {
            EventPacket result = null;
            try
            {
                DataElement[] dataElements = new DataElement[0];
                result = EventPacketCreator.CreateEventPacket(
                    tokenCode,
                    eventType.EventTypeId,
                    eventSource,
                    tokenReferenceGroup,
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);           
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(
                        "Creating default event packet. " + ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// The roster code becomes the token through Char.ToString (for example, roster 'B' gives
        /// token "B") and is also stored as SHIFTROSTER. The position reading is passed as null and
        /// the group is SYSTEM.
        /// </summary>
        public EventPacket CreateSystemShiftStartEvent(string eventSource, DateTime eventTime, Char rosterCode, int shiftNumber, string crewCode)
        {
            EventPacket result = null;
            try
            {
                const int eventType = (int)EventTypeCode.SHIFT_START;
                DataElement[] dataElements = new DataElement[3];
                dataElements[0] = new DataElement("SHIFTNUMBER", shiftNumber);
                dataElements[1] = new DataElement("SHIFTROSTER", rosterCode);
                dataElements[2] = new DataElement("CREW", crewCode);

                result = EventPacketCreator.CreateEventPacket(
                    rosterCode.ToString(),
                    eventType,
                    eventSource,
                    "SYSTEM",
                    eventTime,
                    null,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating shift start event. " + ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Same as the start event but without CREW. GetRequiredDataElements lists SHIFTROSTER
        /// before SHIFTNUMBER for this type, the reverse of the order written here, so the required
        /// list gives names only, not array positions.
        /// </summary>
        public EventPacket CreateSystemShiftEndEvent(string eventSource, DateTime eventTime, Char rosterCode, int shiftNumber)
        {
            EventPacket result = null;
            try
            {
                const int eventType = (int)EventTypeCode.SHIFT_END;
                DataElement[] dataElements = new DataElement[2];
                dataElements[0] = new DataElement("SHIFTNUMBER", shiftNumber);
                dataElements[1] = new DataElement("SHIFTROSTER", rosterCode);

                result = EventPacketCreator.CreateEventPacket(
                    rosterCode.ToString(),
                    eventType,
                    eventSource,
                    "SYSTEM",
                    eventTime,
                    null,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating shift end event. " + ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// sourceLocation is used twice, as the token code and as the LOCATION element.
        /// DISTANCEUNIT stores the enum member name from ToString rather than its numeric value,
        /// and MEASUREVALUE keeps distance unconverted in that unit.
        /// </summary>
        public EventPacket CreateCalibrateHaulDistanceEvent(String sourceLocation, String destnLocation, DateTime eventTime, DistanceMeasures distanceMeasure, Double distance, string eventSource, PositionReading pr)
        {
            EventPacket result = null;
            try
            {
                const int eventType = (int)EventTypeCode.SYSTEM_CALIBRATE_HAUL_DISTANCE;
                DataElement[] dataElements = new DataElement[4];
                dataElements[0] = new DataElement("LOCATION", sourceLocation);
                dataElements[1] = new DataElement("DESTINATION", destnLocation);
                dataElements[2] = new DataElement("DISTANCEUNIT", distanceMeasure.ToString());
                dataElements[3] = new DataElement("MEASUREVALUE", distance);

                result = EventPacketCreator.CreateEventPacket(
                    sourceLocation,
                    eventType,
                    eventSource,
                    "SYSTEM",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating calibrate haul distance event: " + ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Appends the names for the three listed types and returns true; otherwise it returns
        /// false and leaves the list untouched. The list is never cleared. Example: SHIFT_START
        /// adds SHIFTNUMBER, SHIFTROSTER and CREW.
        /// </summary>
        public bool GetRequiredDataElements(EventType eventType, ref List<String> requiredDataElements)
        {
            switch (eventType.EventTypeCode)
            {
                case EventTypeCode.SYSTEM_CALIBRATE_HAUL_DISTANCE:
                    {
                        requiredDataElements.Add("LOCATION");
                        requiredDataElements.Add("DESTINATION");
                        requiredDataElements.Add("DISTANCEUNIT");
                        requiredDataElements.Add("MEASUREVALUE");
                        break;
                    }
                case EventTypeCode.SHIFT_START:
                    {
                        requiredDataElements.Add("SHIFTNUMBER");
                        requiredDataElements.Add("SHIFTROSTER");
                        requiredDataElements.Add("CREW");
                        break;
                    }
                case EventTypeCode.SHIFT_END:
                    {
                        requiredDataElements.Add("SHIFTROSTER");
                        requiredDataElements.Add("SHIFTNUMBER");
                        break;
                    }
                default: return false;
            }

            return true;
        }
    }
}
