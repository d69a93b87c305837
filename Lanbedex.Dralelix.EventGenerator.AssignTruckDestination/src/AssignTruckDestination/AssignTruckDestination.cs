namespace Lanbedex.Dralelix.EventGenerator.AssignTruckDestination
{
    using System;

    using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
    using Lanbedex.Dralelix.Common;
    using Lanbedex.Dralelix.Common.ErrorCodes;
    using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
    using Lanbedex.Dralelix.EventGenerator.Interfaces;
    using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
    using Lanbedex.Dralelix.GeneralServices.Interfaces;

    /// <summary>
    /// Provides inferred logic used throughout Dralelix.  If an individual does not need to understand the specific logic used to assess / generate a piece of information, it should be provided in the event feed by an Inference.
    /// </summary>
    public class AssignTruckDestination : IEventGenerator
    {
        private const string MODULE_ID = "ERT";

        private string m_applicationId;
        private IEventPacketFactory m_eventPacketFactory;
        private IBusinessModel m_businessModel;
        private AssignTruckDestinationConfiguration m_assignConfiguration;
        private IGeneralServicesManager m_generalServicesManager;

        #region IEventGenerator Implementation

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get { return "AssignTruckDestination"; }
        }

        /// <summary>
        /// Generates the events.
        /// </summary>
        /// <param name="packetToGenerateFrom">The packet to generate from.</param>
        /// <param name="generatedEvents">The generated events.</param>
        public void GenerateEvents(EventPacket packetToGenerateFrom, ref EventPacketSet generatedEvents)
        {
            // Only packets whose event time is less than one hour before the local clock are
            // processed. For example, an event at 09:10 is handled until 10:10 local time and
            // ignored after that. EventTime is assumed to be in the same local time as
            // DateTime.Now.
            if (packetToGenerateFrom.EventTime.AddHours(1) > DateTime.Now)
            {
                this.AssignDestinationBySourceLocation(packetToGenerateFrom, ref generatedEvents);

                this.AssignTruckMaterialOnLoad(packetToGenerateFrom, ref generatedEvents);

                // This method has an empty body, so calling it adds no events.
                this.SubmitAssignDestinationBusinessModelEnquiry(packetToGenerateFrom, ref generatedEvents);
            }
        }

        /// <summary>
        /// Assigns the truck material on load.
        /// </summary>
        /// <param name="packetToGenerateFrom">The packet to generate from.</param>
        /// <param name="generatedEvents">The generated events.</param>
        private void AssignTruckMaterialOnLoad(EventPacket packetToGenerateFrom, ref EventPacketSet generatedEvents)
        {
            // Every failure is caught and logged as ERT_0001 so that one bad packet cannot stop
            // the event stream.
            try
            {
                // only interested in Cycle events
                if (packetToGenerateFrom.EventType.EventTypeCode != EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT)
                {
                    return;
                }

                // grab the status
                string status = "";
                string statusclass = "";
                // Both data elements must be present; a packet missing either one produces no
                // event.
                if (!packetToGenerateFrom.GetDataElementValue("STATUS", ref status)
                    || !packetToGenerateFrom.GetDataElementValue("STATUSCLASS", ref statusclass))
                {
                    return;
                }

                // Must be cycle state
                if (statusclass != "CYCLE")
                {
                    return;
                }

                // only loading or hauling
                if (!(status == "LOADING" || status == "HAULING"))
                {
                    return;
                }

                // grab the truck
                IBusinessObjectEquipment equipment = null;

                if (!m_businessModel.GetBusinessObject(packetToGenerateFrom.PrimaryToken, ref equipment))
                {
                    return;
                }

                // grab the material of the truck
                var material = equipment.GetMaterial();
                if (null == material)
                {
                    return;
                }

                // assign material to truck
                EventPacket attribPacket = this.m_eventPacketFactory.Attribute.CreateAttributeEventRecordAttributeAgainstEquipment(equipment.Code, "Material", material.Code, EventSource.GetEventSource(EventSourceEnum.ReplayMode), packetToGenerateFrom.EventTime, null);
                generatedEvents.Add(attribPacket);
            }
            catch (Exception e)
            {
                // The trace text names AssignDestinationBySourceLocation although the error comes
                // from this method.
                MMTrace.TraceError(string.Concat("AssignTruckDestination.AssignDestinationBySourceLocation :  Error : ", e.ToString()), TraceCategory.Application);
                LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "ERT_0001", e.ToString(), AssignTruckDestinationConfiguration.EVENT_GENERATOR_NAME);
            }
        }
        /// <summary>
        /// Initialises the specified event packet factory.
        /// </summary>
        /// <param name="eventPacketFactory">The event packet factory.</param>
        /// <param name="businessModel">The business model.</param>
        /// <param name="applicationId">The application id.</param>
        /// <param name="generalServicesManager">The general services manager.</param>
        public void Initialise(IEventPacketFactory eventPacketFactory, IBusinessModel businessModel, string applicationId, IGeneralServicesManager generalServicesManager)
        {
            this.m_eventPacketFactory = eventPacketFactory;
            this.m_businessModel = businessModel;
            this.m_applicationId = applicationId;
            this.m_assignConfiguration = new AssignTruckDestinationConfiguration(businessModel);
            this.m_generalServicesManager = generalServicesManager;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Assigns the destination by source location.
        /// </summary>
        /// <param name="packetToGenerateFrom">The packet to generate from.</param>
        /// <param name="generatedEvents">The generated events.</param>
        private void AssignDestinationBySourceLocation(EventPacket packetToGenerateFrom, ref EventPacketSet generatedEvents)
        {
            try
            {
                // only check cycle status events
                if (packetToGenerateFrom.EventType.EventTypeCode == EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT)
                {
                    string status = "";
                    string statusClss = "";
                    // STATUS and STATUSCLASS are both compared after ToUpper, so case differences
                    // in the packet or the configuration do not matter. A null CycleStatus would
                    // throw here and be logged as ERT_0001.
                    if (packetToGenerateFrom.GetDataElementValue("STATUS", ref status)
                        && packetToGenerateFrom.GetDataElementValue("STATUSCLASS", ref statusClss)
                        && statusClss.ToUpper() == "CYCLE".ToUpper()
                        && status.ToUpper() == this.m_assignConfiguration.CycleStatus.ToUpper())
                    {
                        // Get the Business Object representing the truck
                        IBusinessObjectReader boEquipment = null;
                        if (this.m_businessModel.GetBusinessObject(BusinessObjectType.haulUnit, packetToGenerateFrom.PrimaryToken, ref boEquipment))
                        {
                            // Get the assigned load location
                            IBusinessObjectEquipment truck = boEquipment as IBusinessObjectEquipment;
                            IBusinessObjectLocation boLocation = null;
                            // The assignment and the attribute are both resolved at the event
                            // time, not the current time, so replayed events use the state that
                            // held when the event happened.
                            if (truck.GetAssignedLocation(packetToGenerateFrom.EventTime, ref boLocation))
                            {
                                string locationCode = "";
                                // Assignment location given Load Location assigned
                                if (boLocation.GetAttributeValue(packetToGenerateFrom.EventTime, this.m_assignConfiguration.AttributeName, out locationCode))
                                {
                                    // Check to see if destination is a known location, if so, create the event against the truck
                                    if (this.m_businessModel.IsKnownLocation(locationCode))
                                    {
                                        CreateAssignTruckDestination(packetToGenerateFrom.PrimaryToken, locationCode, packetToGenerateFrom.EventTime, ref generatedEvents);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // record message that we did not have the expected information
                            string equipmentCode = "";
                            // packetToGenerateFrom cannot be null at this point because it has
                            // already been dereferenced, so this check always passes.
                            if (null != packetToGenerateFrom)
                            {
                                equipmentCode = packetToGenerateFrom.PrimaryToken;
                            }
                            MMTrace.TraceError("AssignTruckDestination.AssignDestinationBySourceLocation : " + " Failed to retrieve BusinessObject for " + equipmentCode, TraceCategory.Application);
                            // The generator name, object type and token fill the message
                            // parameters for ERT_0002; the details string is empty.
                            LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "ERT_0002", "",
                                AssignTruckDestinationConfiguration.EVENT_GENERATOR_NAME, BusinessObjectType.haulUnit.ToString(), packetToGenerateFrom.PrimaryToken);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError(string.Concat("AssignTruckDestination.AssignDestinationBySourceLocation :  Error : ", e.ToString()), TraceCategory.Application);
                LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "ERT_0001", e.ToString(), AssignTruckDestinationConfiguration.EVENT_GENERATOR_NAME);
            }
        }

        /// <summary>
        /// Creates the assign truck destination.
        /// </summary>
        /// <param name="equipmentCode">The equipment code.</param>
        /// <param name="locationCode">The location code.</param>
        /// <param name="eventTime">The event time.</param>
        /// <param name="generatedEvents">The generated events.</param>
        private void CreateAssignTruckDestination(string equipmentCode, string locationCode, DateTime eventTime, ref EventPacketSet generatedEvents)
        {
            // Create the event to assign truck to destination
            IAllocationEventFactory allocFactory = this.m_eventPacketFactory.Allocation;
            // The event is stamped with the source packet's time, and its source is set to
            // ReplayMode in the same way as the material attribute event.
            EventPacket allocEvent = allocFactory.CreateAllocationEventAssignEquipmentToDestination(equipmentCode, locationCode, EventSource.GetEventSource(EventSourceEnum.ReplayMode), eventTime, null);
            generatedEvents.Add(allocEvent);
        }

        /// <summary>
        /// Logs the message.
        /// </summary>
        /// <param name="messageSeverity">The message severity.</param>
        /// <param name="messageCode">The message code.</param>
        /// <param name="messageDetails">The message details.</param>
        /// <param name="messageParams">The message params.</param>
        private void LogMessage(ErrorConstants.ErrorSeverityLevel messageSeverity, string messageCode, string messageDetails, params object[] messageParams)
        {
            // Guard
            if (null == m_generalServicesManager)
            {
                return;
            }

            string[] genericParams = null;
            if (null != messageParams)
            {
                genericParams = new string[messageParams.Length];

                for (int i = 0; i < messageParams.Length; ++i)
                {
                    // make sure any existing token markers are replaced so we wont get crashes
                    genericParams[i] = messageParams[i].ToString().Replace("'", " ");
                }
            }
            else
            {
                // A non-null empty array is always passed, so the logging service never receives a
                // null parameter list.
                genericParams = new string[0];
            }

            this.m_generalServicesManager.LogMessage(AssignTruckDestination.MODULE_ID, messageSeverity, messageCode, messageDetails, genericParams);
        }


        private void SubmitAssignDestinationBusinessModelEnquiry(EventPacket packetToGenerateFrom, ref EventPacketSet generatedEvents)
        {
        }

        #endregion
    }
}
