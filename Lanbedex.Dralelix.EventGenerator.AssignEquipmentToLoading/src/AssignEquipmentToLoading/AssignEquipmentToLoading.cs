/*
 * Adds implied allocation events on the business model server, using the automated loading
 * configuration read from the business model. A RECORD_EQUIPMENT_POSITION packet for equipment
 * whose primary status matches the configured value picks the nearest operating, loaded truck
 * within the configured radius. That truck gets an allocation to the equipment plus an exclusive
 * LOADING/CYCLE status. A RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT packet carrying that same
 * LOADING/CYCLE pair for an operating haul unit finds a loader within the radius and allocates the
 * truck to it. Initialise must run first, since it fills every field both paths read.
 */
using System;
using System.Data.SqlTypes;
using System.Collections.Generic;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.EventGenerator.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;

namespace Lanbedex.Dralelix.EventGenerator.AssignEquipmentToLoading
{
    /// <summary>
    /// 
    /// DESCRIPTION OF CLASS
    /// ====================
    /// 
    /// This class is an event generator for automatically assigning trucks to surface miners and loading units
    /// according to the automated loading configuration of the business model
    /// 
    /// </summary>
    public class AssignEquipmentToLoading : IEventGenerator
    {
        /// <summary>
        /// Passed as the module identifier on every call LogMessage makes to the general services
        /// manager.
        /// </summary>
        private const string MODULE_ID = "ERT";    // event rules

        /// <summary>
        /// GenerateEvents produces events only when this equals "BUSINESSMODELSERVER". Under any
        /// other host name, or before Initialise (null), nothing is generated.
        /// </summary>
        private string m_applicationId;
        private IEventPacketFactory m_eventPacketFactory;
        private IBusinessModel m_businessModel;
        /// <summary>
        /// Read once in Initialise; this class never re-reads it from the business model
        /// afterwards.
        /// </summary>
        private AssignEquipLoadingConfiguration m_assignConfiguration;
        private IGeneralServicesManager m_generalServicesManager;

        #region IEventGenerator Members

        /// <summary>
        /// Fixed identifier for this generator, independent of configuration.
        /// </summary>
        public string Name
        {
            get { return "AssignEquipmentToLoading"; }
        }        

        /// <summary>
        /// Each branch filters on a different event type, so at most one of them adds events for a
        /// given packet. Any exception from either path is caught here and logged as ERT_0001, so
        /// nothing is thrown to the caller. Packets already added to generatedEvents before the
        /// failure stay in the set.
        /// </summary>
        public void GenerateEvents(EventPacket generateFromEvent, ref EventPacketSet generatedEvents)
        {
            try
            {
                if (m_applicationId == "BUSINESSMODELSERVER")
                {

                    //1. assign truck to surface miner
                    if (m_assignConfiguration.AssignToSurfaceMiner)
                    {
                        AssignTruckToSurfaceMiner(generateFromEvent, ref generatedEvents);
                    }
                    
                    //2. assign truck to loading unit
                    if (m_assignConfiguration.AssignToLoadingUnit)
                    {
                        AssignTruckToLoadingUnit(generateFromEvent, ref generatedEvents);
                    }

                }
            }
            catch (Exception excep)
            {
                // The full exception text goes to both the trace output and the logged message
                // details.
                MMTrace.TraceError("AssignEquipmentToLoading.GenerateEvents :  Error : " + excep.ToString(), TraceCategory.EVENT_GENERATORS_ERROR_MESSAGE);
                //Logging       ERT_0001    Error     NameOfAllocationGenerator       An exception occurred ‘%1’
                LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "ERT_0001", excep.ToString(), "AssignEquipmentToLoading");
                
            }
        }

        /// <summary>
        /// Only stores references and the configuration. Each argument is used later without a null
        /// check, except generalServicesManager, which LogMessage tests.
        /// </summary>
        public void Initialise(IEventPacketFactory eventPacketFactory, IBusinessModel businessModel, string applicationId, IGeneralServicesManager generalServicesManager)
        {
            m_eventPacketFactory = eventPacketFactory;
            m_businessModel = businessModel;
            m_applicationId = applicationId;
            m_generalServicesManager = generalServicesManager;

            // retrieve the configuration settings for rule engine - automated loading
            m_assignConfiguration = businessModel.AutomatedLoadingConfiguration;
        }

        #endregion


        #region GENERATE EVENT LOGIC METHODS - Automated Loading

        /// <summary>
        /// Handles assignment of trucks to a surface miner equipment
        /// </summary>
        /// <param name="packetToGenerateFrom"></param>
        /// <param name="packetSet"></param>
        private void AssignTruckToSurfaceMiner(EventPacket packetToGenerateFrom, ref EventPacketSet packetSet)
        {
            // Only equipment position records can trigger truck-to-miner assignment; other event
            // types fall through silently.
            if (packetToGenerateFrom.EventType.EventTypeCode == EventTypeCode.RECORD_EQUIPMENT_POSITION)
            {
                // Packets more than an hour older than the local clock are ignored. For example,
                // an event at 09:30 processed at 10:45 gives 10:30 > 10:45, false, so it is
                // skipped.
                if (packetToGenerateFrom.EventTime.AddHours(1.0) > System.DateTime.Now)
                {
                    IBusinessObjectReader reader = null;

                    // The equipment named by the packet's primary token is looked up as a haulUnit
                    // object, and every later check runs against that reader.
                    if (m_businessModel.GetBusinessObject(BusinessObjectType.haulUnit, packetToGenerateFrom.PrimaryToken, ref reader))
                    {
                        // validate that the equipment is a surface miner
                        if (SurfaceMinerIsLoadingTrucks(reader, packetToGenerateFrom.EventTime))
                        {
                            // check if logic used => Start continuous load time within configured validateStartLoadTime
                            if (ValidateContinousLoadingCycle(reader, packetToGenerateFrom.EventTime))
                            {
                                IBusinessObjectEquipment truckEquipment = null;

                                // If no truck qualifies, nothing is generated and nothing is
                                // logged.
                                if (FindEligibleTruck(reader, packetToGenerateFrom.EventTime, out truckEquipment))
                                {
                                    GenerateTruckToSurfaceMinerEvents(reader.Code, truckEquipment.Code, packetToGenerateFrom.EventTime, ref packetSet);
                                }
                            }
                            else
                            {
                                //Logging 	ERT_0004 	Error 	NameOfAllocationGenerator 	Failed to retrieve %1 device %2  
                                // get equipment and desc
                                string equipAndDesc = "";
                                // The lookup succeeded on this branch, so the reader is set and
                                // the code and description are included.
                                if (reader != null)
                                    equipAndDesc = reader.Code + " : " + reader.Description;

                                MMTrace.TraceError("AssignEquipmentToLoading.AssignTruckToSurfaceMiner : " + " Failed to retrieve BusinessModel for " + equipAndDesc, TraceCategory.EVENT_GENERATORS_ERROR_MESSAGE);
                                // Logged when the continuous-loading start check fails, with the
                                // object type and primary token as parameters.
                                LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "ERT_0004", "", "AssignEquipmentToLoading", BusinessObjectType.haulUnit.ToString(), packetToGenerateFrom.PrimaryToken);
                            }
                        }
                    }
                    else
                    {
                        //Error in retrieving Business Reader for Surface Miner
                        //Logging 	ERT_0002 	Error 	NameOfAllocationGenerator 	Failed to retrieve %1 %2 
                        // get equipment and desc
                        string equipAndDesc = "";
                        // On a failed lookup the reader may still be null, so the description is
                        // usually empty here.
                        if (reader != null)
                            equipAndDesc = reader.Code + " : " + reader.Description;

                        MMTrace.TraceError("AssignEquipmentToLoading.AssignTruckToSurfaceMiner : " + " Failed to retrieve BusinessModel for " + equipAndDesc, TraceCategory.EVENT_GENERATORS_ERROR_MESSAGE);
                        // Logged when the token cannot be resolved to a haulUnit object.
                        LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "ERT_0002", "", "AssignEquipmentToLoading", BusinessObjectType.haulUnit.ToString(), packetToGenerateFrom.PrimaryToken);
                    }
                }
            }
        }



        /// <summary>
        /// Creates the allocation and loading status events of a truck assigned to a surface miner
        /// </summary>
        /// <param name="surfaceMinerCode"></param>
        /// <param name="truckCode"></param>
        /// <param name="dateTime"></param>
        /// <param name="packetSet"></param>
        private void GenerateTruckToSurfaceMinerEvents(string surfaceMinerCode, string truckCode, System.DateTime dateTime, ref EventPacketSet packetSet)
        {
            // get allocation generator object
            IAllocationEventFactory allocationGenerator = m_eventPacketFactory.Allocation;
            // get status generator object
            IStatusEventFactory statusGenerator = m_eventPacketFactory.Status;

            // create alllocation event
            EventPacket allocPacket = allocationGenerator.CreateAllocationEventEquipmentToEquipment(truckCode, surfaceMinerCode, EventSource.GetEventSource(EventSourceEnum.IMPLIED_SYSTEM), dateTime, null);

            // create status event
            EventPacket statusPacket = statusGenerator.CreateStatusEventRecordExclusiveStatusAgainstEquipment(truckCode, "LOADING", "CYCLE", EventSource.GetEventSource(EventSourceEnum.IMPLIED_SYSTEM), dateTime, null);

            // add events in EventPacketSet
            packetSet.Add(allocPacket);
            // The status pair added here, LOADING with class CYCLE, is exactly what
            // AssignTruckToLoadingUnit looks for. Both packets carry the triggering event's time
            // and the implied-system source, and the allocation is added before the status.
            packetSet.Add(statusPacket);
        }


        /// <summary>
        /// Always passes when ValidateStartTime is off. When it is on, the equipment's last
        /// start-continuous-loading event for dateTime must exist and be recent enough by
        /// IsValidStartTime.
        /// </summary>
        private bool ValidateContinousLoadingCycle(IBusinessObjectReader reader, DateTime dateTime)
        {
            bool isValid = false;
            StartContinuousLoadEvent startLoadEvent = null;

            if (m_assignConfiguration.ValidateStartTime)
            {
                // retrieve the event
                IBusinessObjectEquipment eReader = reader as IBusinessObjectEquipment;                
                // Goes through the IBusinessObjectEquipment view of the reader, because the start
                // event is fetched there.
                eReader.GetLastStartContinuousLoadingEvent(dateTime, out startLoadEvent);
                if ((startLoadEvent != null) && IsValidStartTime(startLoadEvent.EventDateTime, dateTime))
                {
                    isValid = true;
                }
            }
            else
            {
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// The comparison is strict and in minutes. With an interval of 10 and a start at 09:00, an
        /// end at 09:09:30 gives 9.5, which is valid. An end at 09:10 gives 10, which is not. A
        /// start later than the end gives a negative span and also passes.
        /// </summary>
        private bool IsValidStartTime(DateTime startLoadTime, DateTime endLoadTime)
        {
            bool isValid = false;
            if (endLoadTime.Subtract(startLoadTime).TotalMinutes < m_assignConfiguration.ValidateStartTimeInterval)
            {
                isValid = true;
            }

            return isValid;
        }


        /// <summary>
        /// Checks if equipment is surface miner and it's loadingtrucks primary status
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private bool SurfaceMinerIsLoadingTrucks(IBusinessObjectReader reader, DateTime eventTime)
        {
            bool bIsValid = false;
            // check primary status of surface miner
            CodeDescriptionPair primStatus = reader.GetPrimaryStatus(eventTime);
            if ((primStatus != null) && (primStatus.Code == m_assignConfiguration.ValidPrimaryStatus))
            {
                bIsValid = true;
            }

            return bIsValid;
        }

        /// <summary>
        /// Chooses, among all hauling equipment, the truck whose primary status group is OPERATING
        /// and which is carrying a load at eventTime. It must lie strictly inside ValidTruckRadius
        /// of the reader's position and be nearest of all such trucks. Returns false with a null
        /// truck if the truck list or the reader's position is missing.
        /// </summary>
        private bool FindEligibleTruck(IBusinessObjectReader reader, DateTime eventTime, out IBusinessObjectEquipment truckEquipment)
        {
            List<IBusinessObjectEquipment> truckList;
            bool bFoundRecord = false;
            truckEquipment = null;

            //get eligible trucks
            m_businessModel.GetHaulingEquipment(out truckList);

            // call business object reader to get equipment primary status group
            CodeDescriptionPair truckStatus = null;
                        
            IBusinessObjectEquipment tempTruckEquip = null;
            double distance;
            // Any distance that passes the radius check is below radius+1, so the first qualifying
            // truck is always taken. After that, only strictly closer trucks replace it.
            double minimumDistance = m_assignConfiguration.ValidTruckRadius+1; // far away!
            PositionReading surfaceMinerPos = null;
            PositionReading truckPos = null;
            
            // first get the position reading for surface miner
            surfaceMinerPos = reader.GetPosition(m_assignConfiguration.PositionSystem, eventTime);
            if ((truckList != null) && (surfaceMinerPos != null))
            {
                foreach (IBusinessObjectEquipment busReader in truckList)
                {
                    // check if truck is OPERATING and loaded
                    truckStatus = busReader.GetPrimaryStatusGroup(eventTime);                    
                    if ((truckStatus != null) && (truckStatus.Code == "OPERATING"))
                    {
                        if (busReader.IsCarryingLoad(eventTime))
                        {
                            // get position reading
                            truckPos = busReader.GetPosition(m_assignConfiguration.PositionSystem, eventTime);

                            // check: position of loaded trucks close to surface miner
                            distance = surfaceMinerPos.Get2DDistance(truckPos);
                            if (distance < m_assignConfiguration.ValidTruckRadius)
                            {
                                // With a radius of 50, trucks at 30 then 20 end with the one at
                                // 20. A later truck at exactly 20 keeps the earlier one, because
                                // ties do not replace.
                                if (distance < minimumDistance)
                                {
                                    minimumDistance = distance;
                                    tempTruckEquip = busReader;
                                    bFoundRecord = true;
                                }
                            }
                        }
                    }
                }

                if (bFoundRecord)
                {
                    truckEquipment = tempTruckEquip;
                }
            }

            return bFoundRecord;
        }


        /// <summary>
        /// Assignment of trucks to Loading Units
        /// </summary>
        /// <param name="packetToGenerateFrom"></param>
        /// <param name="packetSet"></param>
        private void AssignTruckToLoadingUnit(EventPacket packetToGenerateFrom, ref EventPacketSet packetSet)
        {
            // Only exclusive-status records can trigger truck-to-loader assignment.
            if (packetToGenerateFrom.EventType.EventTypeCode == EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT)
            {
                // Same one-hour age limit as the surface miner path, measured against the local
                // clock.
                if (packetToGenerateFrom.EventTime.AddHours(1.0) > System.DateTime.Now)
                {
                    bool isValid = false;
                    string statusCode = "";
                    string statusClass = "";

                    // check fo status element 
                    if (packetToGenerateFrom.DataElement.Length > 0)
                    {
                        // If a name appears more than once, the last occurrence wins. A missing
                        // element leaves its value as the empty string.
                        foreach (DataElement dataElt in packetToGenerateFrom.DataElement)
                        {
                            if (dataElt.Name == "STATUS")
                            {
                                statusCode = dataElt.ValueText;
                            }
                            if (dataElt.Name == "STATUSCLASS")
                            {
                                statusClass = dataElt.ValueText;
                            }
                        }

                        // Both values must match exactly; any other status or class generates
                        // nothing.
                        isValid = ((statusClass == "CYCLE") && (statusCode == "LOADING"));

                        if (isValid)
                            HandleAssignTruckToLoadingUnit(packetToGenerateFrom, ref packetSet);
                    }
                }
            }
        }


        /// <summary>
        /// Nothing is logged when the token cannot be resolved or the haul unit is not OPERATING.
        /// Only a missing loader logs ERT_0005, with the truck's code.
        /// </summary>
        private bool HandleAssignTruckToLoadingUnit(EventPacket packetToGenerateFrom, ref EventPacketSet packetSet)
        {
            bool success = false;
            //Load the BusinessReader for our truck
            IBusinessObjectReader reader = null;
            if (m_businessModel.GetBusinessObject(BusinessObjectType.haulUnit, packetToGenerateFrom.PrimaryToken, ref reader))
            {
                //Check that we are operating
                CodeDescriptionPair codeDesc = reader.GetPrimaryStatusGroup();
                if ((codeDesc != null) && codeDesc.Code == "OPERATING")
                {
                    //Try to find the equipment we should be allocated to based on the logic for the truck
                    IBusinessObjectEquipment loadingEquipment = null;
                    if (FindLoadingUnit(reader, packetToGenerateFrom.EventTime, out loadingEquipment))
                    {
                        //cretae alloc packets if found
                        CreateAllocationTruckToLoading(reader.Code, loadingEquipment.Code, packetToGenerateFrom.EventTime, ref packetSet);
                    }
                    else
                    {
                        //Logging   ERT_0005  Error   NameOfAllocationGenerator   Failed to find loader for %2 
                        LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "ERT_0005", "", "AssignEquipmentToLoading", BusinessObjectType.haulUnit.ToString(), reader.Code);
                    }
                }
            }

            return success;
        }


        /// <summary>
        /// Emits one allocation packet, truck to loader, stamped with the triggering event's time
        /// and the implied-system source; no status packet goes with it.
        /// </summary>
        private void CreateAllocationTruckToLoading(string truckEquipment, string loadingEquipment, System.DateTime eventTime, ref EventPacketSet packetSet
            )
        {

            // create alllocation event from truck to loader
            EventPacket allocPacket = m_eventPacketFactory.Allocation.
                                        CreateAllocationEventEquipmentToEquipment(truckEquipment, loadingEquipment, 
                                        EventSource.GetEventSource(EventSourceEnum.IMPLIED_SYSTEM), eventTime, null);
          
            // add events in EventPacketSet
            packetSet.Add(allocPacket);
        }



        /// <summary>
        /// Among operating loaders inside ValidTruckRadius, the truck's current primary allocation
        /// wins at once. Otherwise the closest one is chosen.
        /// </summary>
        private bool FindLoadingUnit(IBusinessObjectReader readerObject, DateTime eventTime, out IBusinessObjectEquipment loader)
        {
            bool found = false;
            loader = null;

            try
            {
                PositionReading readerPosition = readerObject.GetPosition(m_assignConfiguration.PositionSystem, eventTime);
                if (readerPosition != null)
                {
                    // first attempt to get allocation for closest loader
                    CodeDescriptionPair currentLoaderAllocation = readerObject.GetPrimaryAllocation(eventTime);

                    List<IBusinessObjectEquipment> loadingList;
                    m_businessModel.GetLoadingEquipment(out loadingList);

                    if (loadingList != null)
                    {
                        IBusinessObjectEquipment tempLoader = null;
                        double distance;
                        // As in FindEligibleTruck, radius+1 lets the first in-radius loader always
                        // be taken.
                        double minimumDistance = m_assignConfiguration.ValidTruckRadius + 1; // far away!
                        CodeDescriptionPair loadingUnitStatus = null;
                        PositionReading loadingUnitPos = null;

                        foreach (IBusinessObjectEquipment busReader in loadingList)
                        {
                            loadingUnitPos = busReader.GetPosition(m_assignConfiguration.PositionSystem, eventTime);
                            loadingUnitStatus = busReader.GetPrimaryStatusGroup(eventTime);

                            if ((loadingUnitPos != null) && (loadingUnitStatus != null) && (loadingUnitStatus.Code == "OPERATING"))
                            {
                                distance = readerPosition.Get2DDistance(loadingUnitPos);
                                if (distance < m_assignConfiguration.ValidTruckRadius)
                                {
                                    if ((currentLoaderAllocation != null) && (currentLoaderAllocation.Code == busReader.Code))
                                    {
                                        tempLoader = busReader;
                                        found = true;
                                        // The loop stops here even if a closer loader was already
                                        // seen.
                                        break;
                                    }
                                    else
                                    {
                                        if (distance < minimumDistance)
                                        {
                                            minimumDistance = distance;
                                            tempLoader = busReader;
                                            found = true;
                                        }
                                    }
                                }
                            }

                        }

                        if (found)
                        {
                            loader = tempLoader;
                        }
                    }
                }

                return (found);
            }
            catch (Exception)
            {
                return (false);
            }
        }


        /// <summary>
        /// Does nothing when no general services manager was supplied. Each parameter is converted
        /// with ToString, but messageDetails is passed through unchanged.
        /// </summary>
        private void LogMessage(ErrorConstants.ErrorSeverityLevel messageSeverity, string messageCode, string messageDetails, params object[] messageParams)
        {
            string[] sParams = null;

            if (m_generalServicesManager != null)
            {
                if (messageParams != null)
                {
                    sParams = new string[messageParams.Length];
                    for (int cnt = 0; cnt < messageParams.Length; cnt++)
                    {
                        // Single quotes become spaces, so a parameter "A'1" is logged as "A 1".
                        sParams[cnt] = messageParams[cnt].ToString().Replace("'", " ");
                    }
                }
                else
                {
                    // A null params array is sent as an empty array rather than null.
                    sParams = new string[0];
                }

                m_generalServicesManager.LogMessage(MODULE_ID, messageSeverity, messageCode, messageDetails, sParams);
            }
        }

        #endregion        



    }
}
