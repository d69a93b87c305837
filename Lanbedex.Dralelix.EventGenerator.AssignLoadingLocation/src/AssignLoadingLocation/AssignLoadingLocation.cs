/*
 * Turns incoming equipment events into allocation events that place a unit at a mine location. It
 * only does so when the application id is "MDU". Initialise must run first: it stores the event
 * factory, the business model and the logging manager, and it reads the configuration that
 * switches on two independent paths. The fixed-loader path reacts to an exclusive status change
 * whose class is CYCLE and whose status is a configured dig state, and it allocates the unit to
 * the zone containing it. The surface-miner path reacts to the start and end of a continuous
 * loading cycle. On start it allocates the containing zone, and on end it may allocate the zone at
 * the midpoint between the start and end positions. Each new packet is appended to the caller's
 * set, and failures are traced and logged under module code ERT.
 */
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventGenerator.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.EventGenerator.AssignLoadingLocation
{
    public class AssignLoadingLocation : IEventGenerator
    {
        #region Constants
        /// <summary>
        /// Module code passed to the general services manager with every logged message; the
        /// message codes ERT_0001 to ERT_0003 carry the same prefix.
        /// </summary>
        private const string MODULE_ID = "ERT";
        #endregion // Constants

        #region Member Variables
        /// <summary>
        /// Compared with "MDU" in GenerateEvents; until Initialise sets it the value is null, so
        /// GenerateEvents produces nothing.
        /// </summary>
        private string m_applicationId;
        private IEventPacketFactory m_eventPacketFactory;
        private IBusinessModel m_businessModel;
        /// <summary>
        /// Built once in Initialise from business-model settings and not reread afterwards, so
        /// setting changes need a new Initialise call.
        /// </summary>
        private AssignLoadingLocationConfiguration m_assignConfiguration;
        /// <summary>
        /// Statuses that count as digging for fixed loaders; List.Contains uses ordinal string
        /// equality, so matching is exact and case-sensitive.
        /// </summary>
        private List<string> m_digStates;

        // General Services
        private IGeneralServicesManager m_generalServicesManager;
        #endregion // Member Variables

        #region Attributes
        /// <summary>
        /// Returns the same name used as the settings section for configuration and as a parameter
        /// in logged messages.
        /// </summary>
        public string Name
        {
            get { return AssignLoadingLocationConfiguration.EVENT_GENERATOR_NAME; }
        }
        #endregion // Attributes

        #region IEventGenerator General Methods
        /// <summary>
        /// Both switches are checked separately, so one packet can go down both paths, though each
        /// path filters on different event type codes. Any exception is traced, logged as critical
        /// ERT_0001 and swallowed, so the caller keeps whatever packets were added before the
        /// failure.
        /// </summary>
        public void GenerateEvents(EventPacket packetToGenerateFrom, ref EventPacketSet generatedEvents)
        {
            try
            {
                if (m_applicationId == "MDU")
                {
                    if (m_assignConfiguration.GenerateFixedLoaderEvents)
                    {
                        GenerateFixedLoaderEvents(packetToGenerateFrom, ref generatedEvents);
                    }

                    if (m_assignConfiguration.GenerateSurfaceMinerEvents)
                    {
                        GenerateSurfaceMinerEvents(packetToGenerateFrom, ref generatedEvents);
                    }
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("AssignLoadingLocation.GenerateEvents :  Error : " + ex.ToString(), 
                    TraceCategory.LOGIC);
                this.LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "ERT_0001", 
                    ex.ToString(), AssignLoadingLocationConfiguration.EVENT_GENERATOR_NAME);
            }
        }

        /// <summary>
        /// Must be called before GenerateEvents; the configuration is read here from the same
        /// business model that later serves the equipment lookups.
        /// </summary>
        public void Initialise(IEventPacketFactory eventPacketFactory,
           IBusinessModel businessModel,
           string applicationId, 
           IGeneralServicesManager generalServicesManager)
        {
            m_eventPacketFactory = eventPacketFactory;

            m_businessModel = businessModel;

            m_applicationId = applicationId;

            // general services manager
            m_generalServicesManager = generalServicesManager;

            // Read configuration from business model
            m_assignConfiguration = new AssignLoadingLocationConfiguration(businessModel);

            // A list holding the configured dig states, used for Contains lookups; with no setting
            // it is empty and the fixed-loader path never allocates.
            m_digStates = new List<string>(m_assignConfiguration.DigStates);
        }


        #endregion // IEventGenerator General Methods

        #region Private Methods
        /// <summary>
        /// Check for Switch on (start moving with load) or Switch off
        /// </summary>
        /// <param name="PacketToGenerateFrom"></param>
        /// <param name="GeneratedEvents"></param>
        private void GenerateSurfaceMinerEvents(EventPacket packetToGenerateFrom, ref EventPacketSet generatedEvents)
        {
            // Packets stamped more than one hour before the local clock are ignored; for example,
            // an event at 08:00 is skipped once DateTime.Now passes 09:00.
            if (packetToGenerateFrom.EventTime.AddHours(1) < DateTime.Now)
            {
                return;
            }

            // A continuous loading cycle start or end is handled; any other code is ignored.
            if (packetToGenerateFrom.EventType.EventTypeCode == EventTypeCode.RECORD_START_CONTINUOUS_LOADING_CYCLE)
            {
               GenerateStartLoadCycleEvents(packetToGenerateFrom, ref generatedEvents);
                
                return;
            }
            
            if (packetToGenerateFrom.EventType.EventTypeCode == EventTypeCode.RECORD_END_CONTINUOUS_LOADING_CYCLE)
            {
                GenerateEndLoadCycleEvents(packetToGenerateFrom, ref generatedEvents);                
            }
        }

        /// <summary>
        /// Allocate surface miner to a location when it starts dig cycle (accelerates)
        /// </summary>
        /// <param name="packetToGenerateFrom"></param>
        /// <param name="generatedEvents"></param>
        private void GenerateEndLoadCycleEvents(EventPacket packetToGenerateFrom, ref EventPacketSet generatedEvents)
        {
            // End of cycle produces nothing unless the unit is OPERATING, a containing zone is
            // found, and its recorded location differs from that zone. The allocation then goes to
            // the midpoint location, but only if that differs from the recorded one. For example,
            // recorded location A, current zone B and midpoint in C give an allocation to C, while
            // a midpoint in A gives none.
            IBusinessObjectReader reader = null;

            if (m_businessModel.GetBusinessObject(BusinessObjectType.haulUnit, packetToGenerateFrom.PrimaryToken, ref reader))
            {
                CodeDescriptionPair pair = reader.GetPrimaryStatusGroup(packetToGenerateFrom.EventTime);

                // The status group is read at the event time, so a unit that is not OPERATING then
                // gets no allocation.
                if ((pair != null) && (pair.Code == "OPERATING"))
                {
                    CodeDescriptionPair currentZone;
                    if (CanGetLocationFromCurrentPosition(reader, out currentZone, packetToGenerateFrom.EventTime))
                    {
                        CodeDescriptionPair locationPair = reader.GetLocation(packetToGenerateFrom.EventTime);

                        // When the recorded location already equals the zone now containing the
                        // unit, no allocation is made.
                        if ((locationPair != null) && (locationPair.Code != currentZone.Code))
                        {
                            CodeDescriptionPair midpointLocationPair = null;
                            if (DetermineLoadingMidpointLocation(reader, packetToGenerateFrom, out midpointLocationPair))
                            {
                                if (midpointLocationPair.Code != locationPair.Code)
                                {
                                    CreateAssignSurfaceMinerLocationEvents(reader.Code,
                                        midpointLocationPair.Code, packetToGenerateFrom.EventTime,
                                        ref generatedEvents);
                                }
                            }
                            else
                            {
                                string reference = string.Empty;

                                if (reader != null)
                                    reference = reader.Code + " : " + reader.Description;

                                MMTrace.TraceError("AssignTruckDestination.AssignDestinationBySourceLocation : " +
                                    " Failed to retrieve BusinessModel for " + reference, TraceCategory.LOGIC);
                                // A failure to find a midpoint or fallback location is logged as
                                // ERT_0003, separate from the unit lookup failure ERT_0002.
                                this.LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "ERT_0003", "",
                                    AssignLoadingLocationConfiguration.EVENT_GENERATOR_NAME,
                                    BusinessObjectType.haulUnit.ToString(),
                                    packetToGenerateFrom.PrimaryToken);
                            }
                        }

                    }

                }
            }
            else
            {
                string reference = string.Empty;

                if (packetToGenerateFrom != null)
                    reference = packetToGenerateFrom.PrimaryToken;

                MMTrace.TraceError("AssignTruckDestination.AssignDestinationBySourceLocation : " +
                  " Failed to retrieve BusinessModel for " + reference, TraceCategory.LOGIC);
                // The haul unit could not be found by the packet's primary token; the token is
                // passed as a log parameter.
                this.LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "ERT_0002", "",
                    AssignLoadingLocationConfiguration.EVENT_GENERATOR_NAME,
                    BusinessObjectType.haulUnit.ToString(),
                    packetToGenerateFrom.PrimaryToken);
            }
        }

        // We need to normalise the equipment positions based on the 
        // Start Cycle and End Cycle Positions.
        // We need to do this because there is no limit to what the Miner can do when it performs its
        // sweeping motion, but we want it to end up within the dig location.
        private bool DetermineLoadingMidpointLocation(IBusinessObjectReader reader,
            EventPacket packetToGenerateFrom,
            out CodeDescriptionPair midpointLocation)
        {
            // Returns true with the zone containing the midpoint of the start and end positions
            // when a recent start event exists. Otherwise it falls back to the recorded location
            // at the end time and returns false only if that is null.
            bool locationFound = false;
            StartContinuousLoadEvent startEvent = null;
            midpointLocation = null;

            IBusinessObjectEquipment equipment = reader as IBusinessObjectEquipment;

            // Find the last Start Continuous Load event
            equipment.GetLastStartContinuousLoadingEvent(packetToGenerateFrom.EventTime, out startEvent);

            // Must make sure the Start Cycle is within the permitted range
            if((startEvent != null) && IsValidStartTime(startEvent.EventDateTime, packetToGenerateFrom.EventTime))
            {
                // We are using the Midpoint.
                PositionReading startReading = equipment.GetPosition( m_assignConfiguration.PositionSystem, startEvent.EventDateTime);
                // Both readings use the configured position system, MINEGRID by default, so the
                // midpoint is taken within one coordinate frame.
                PositionReading endReading = equipment.GetPosition(m_assignConfiguration.PositionSystem, packetToGenerateFrom.EventTime);

                PositionReading mid = GetPositionMidPoint(startReading, endReading);
                // This overload takes a computed position rather than a time, so the zone is
                // looked up for the midpoint itself.
                locationFound = reader.GetLocationFromContainingZone(mid, out midpointLocation);
            }
            else // Otherwise revert to the zone at the time of the event
            {
                // No usable start event, or one too old for the interval, so the recorded location
                // at the end time is used instead of a midpoint.
                midpointLocation = reader.GetLocation(packetToGenerateFrom.EventTime);

                if (midpointLocation != null)
                {
                    locationFound = true;
                }
            }

            return locationFound;
        }

        /// <summary>
        /// Each coordinate is the mean of start and end; for example, start (100, 200, 10) and end
        /// (140, 260, 20) give (120, 230, 15).
        /// </summary>
        private PositionReading GetPositionMidPoint(PositionReading startReading, PositionReading endReading)
        {
            PositionReading midPoint = new PositionReading();

            midPoint.XPosition = (startReading.XPosition + endReading.XPosition) * 0.5;
            midPoint.YPosition = (startReading.YPosition + endReading.YPosition) * 0.5;
            midPoint.ZPosition = (startReading.ZPosition + endReading.ZPosition) * 0.5;

            return midPoint;
        }

        /// <summary>
        /// Allocate surface miner to a location when it starts dig cycle (accelerates)
        /// </summary>
        /// <param name="packetToGenerateFrom"></param>
        /// <param name="generatedEvents"></param>
        private void GenerateStartLoadCycleEvents(EventPacket packetToGenerateFrom, ref EventPacketSet generatedEvents)
        {
            // Start of cycle: an OPERATING unit is allocated straight to the zone containing it at
            // the event time. There is no comparison with its recorded location, so repeated
            // starts in one zone produce repeated allocations.
            IBusinessObjectReader reader = null;

            if (m_businessModel.GetBusinessObject(BusinessObjectType.haulUnit, packetToGenerateFrom.PrimaryToken, ref reader))
            {
                CodeDescriptionPair pair = reader.GetPrimaryStatusGroup(packetToGenerateFrom.EventTime);

                if ((pair != null) && (pair.Code == "OPERATING"))
                {
                    CodeDescriptionPair locationPair;
                    if (CanGetLocationFromCurrentPosition(reader, out locationPair, packetToGenerateFrom.EventTime))
                    {
                        CreateAssignSurfaceMinerLocationEvents(reader.Code,
                            locationPair.Code, packetToGenerateFrom.EventTime,
                            ref generatedEvents);
                    }

                }
            }
            else
            {
                string reference = string.Empty;

                if (packetToGenerateFrom != null)
                    reference = packetToGenerateFrom.PrimaryToken;

                MMTrace.TraceError("AssignTruckDestination.AssignDestinationBySourceLocation : " +
                  " Failed to retrieve BusinessModel for " + reference, TraceCategory.LOGIC);
                this.LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "ERT_0002", "",
                    AssignLoadingLocationConfiguration.EVENT_GENERATOR_NAME,
                    BusinessObjectType.haulUnit.ToString(),
                    packetToGenerateFrom.PrimaryToken);
            }
        }

        /// <summary>
        /// Builds one equipment-to-location allocation packet with PIT as the source and the source
        /// event's time as its time, then appends it to the caller's set.
        /// </summary>
        private void CreateAssignSurfaceMinerLocationEvents(
            string equipmentCode,
            string locationCode,
            DateTime eventTime,
            ref EventPacketSet packetSet)
        {
            IAllocationEventFactory factory = m_eventPacketFactory.Allocation;
            EventPacket newEventPacket = null;

            newEventPacket = factory.CreateAllocationEventEquipmentToLocation(
                equipmentCode,
                locationCode,
                EventSource.GetEventSource(EventSourceEnum.PIT),
                eventTime,
                null);

            packetSet.Add(newEventPacket);
        }

        /// <summary>
        /// Check for load up and move command and generate message to allocate loader to a location
        /// </summary>
        /// <param name="PacketToGenerateFrom"></param>
        /// <param name="GeneratedEvents"></param>
        private void GenerateFixedLoaderEvents(EventPacket packetToGenerateFrom, ref EventPacketSet generatedEvents)
        {
            // Only an exclusive status change is looked at, and only CYCLE-class statuses listed
            // in DigStates trigger an allocation.
            if (packetToGenerateFrom.EventType.EventTypeCode == EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT)
            {
                // Mirror of the surface-miner age check: only events less than one hour older than
                // DateTime.Now are handled.
                if (packetToGenerateFrom.EventTime.AddHours(1) > DateTime.Now)
                {
                    string value = string.Empty;
                    string groupValue = string.Empty;

                    // Both the STATUS and STATUSCLASS data elements must be present; a packet
                    // missing either is ignored without logging.
                    if (packetToGenerateFrom.GetDataElementValue("STATUS", ref value)
                        && packetToGenerateFrom.GetDataElementValue("STATUSCLASS", ref groupValue))
                    {
                        // For example, STATUSCLASS CYCLE with a status listed in DigStates passes,
                        // while the same status under any other class does not.
                        if ((groupValue == "CYCLE") && (m_digStates.Contains(value)))
                        {
                            IBusinessObjectReader reader = null;

                            if (m_businessModel.GetBusinessObject(BusinessObjectType.haulUnit, packetToGenerateFrom.PrimaryToken, ref reader))
                            {
                                CodeDescriptionPair locationPair;
                                // Unlike the surface-miner paths, the primary status group is not
                                // checked before allocating a fixed loader.
                                if (CanGetLocationFromCurrentPosition(reader, out locationPair, packetToGenerateFrom.EventTime))
                                {
                                    CreateAssignLoaderToLocationEvents(reader,
                                        locationPair, packetToGenerateFrom.EventTime,
                                        ref generatedEvents);
                                }
                            }
                            else
                            {
                                string reference = string.Empty;

                                if (packetToGenerateFrom != null)
                                    reference = packetToGenerateFrom.PrimaryToken;

                                MMTrace.TraceError("AssignTruckDestination.AssignDestinationBySourceLocation : " +
                                  " Failed to retrieve BusinessModel for " + reference, TraceCategory.LOGIC);
                                this.LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "ERT_0002", "",
                                    AssignLoadingLocationConfiguration.EVENT_GENERATOR_NAME,
                                    BusinessObjectType.haulUnit.ToString(),
                                    packetToGenerateFrom.PrimaryToken);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Produces the same kind of packet as CreateAssignSurfaceMinerLocationEvents, taking its
        /// codes from the reader and the location pair.
        /// </summary>
        private void CreateAssignLoaderToLocationEvents(
            IBusinessObjectReader reader,
            CodeDescriptionPair locationPair,
            DateTime eventTime,
            ref EventPacketSet generatedEvents)
        {
            IAllocationEventFactory factory = m_eventPacketFactory.Allocation;
            EventPacket newEventPacket = null;

            newEventPacket = factory.CreateAllocationEventEquipmentToLocation(
                reader.Code,
                locationPair.Code,
                EventSource.GetEventSource(EventSourceEnum.PIT),
                eventTime,
                null);

            generatedEvents.Add(newEventPacket);
        }

        /// <summary>
        /// Wraps the time-based containing-zone lookup; locationPair is set only when the lookup
        /// reports success and stays null otherwise.
        /// </summary>
        private bool CanGetLocationFromCurrentPosition(IBusinessObjectReader reader, 
            out CodeDescriptionPair locationPair,
            DateTime eventTime)
        {
            CodeDescriptionPair location = null;
            bool locationFound = false;
            locationPair = null;

            locationFound = reader.GetLocationFromContainingZone(eventTime, out location);
            if (locationFound)
            {
                locationPair = location;
            }

            return locationFound;
        }

        /// <summary>
        /// True when the start lies less than ValidStartEndCycleInterval minutes before the end.
        /// With the default 15, a start at 10:00 passes for an end at 10:14 and fails for an end at
        /// 10:15. A start after the end gives a negative span and also passes.
        /// </summary>
        private bool IsValidStartTime(DateTime startLoadTime, DateTime endLoadTime)
        {
            bool result = false;
            if (endLoadTime.Subtract(startLoadTime).TotalMinutes < m_assignConfiguration.ValidStartEndCycleInterval)
            {
                result = true;
            }
            return result;
        }
        #endregion //Private Methods

        #region Logging Methods
        /// <summary>
        /// Does nothing when no general services manager was supplied. Each parameter is converted
        /// with ToString and has its single quotes replaced by spaces; a null params array is sent
        /// on as an empty one.
        /// </summary>
        private void LogMessage(ErrorConstants.ErrorSeverityLevel messageSeverity,
            string messageCode, string messageDetails, params object[] messageParams)
        {
            string[] paramArray = null;

            if (m_generalServicesManager != null)
            {
                if (messageParams != null)
                {
                    paramArray = new string[messageParams.Length];

                    for (int i = 0; i < messageParams.Length; i++)
                    {
                        paramArray[i] = messageParams[i].ToString().Replace("'", " ");
                    }
                }
                else
                    paramArray = new string[] {};

                m_generalServicesManager.LogMessage(MODULE_ID, messageSeverity,
                    messageCode, messageDetails, paramArray);
            }
        }

        #endregion // Logging Methods
    }
}
