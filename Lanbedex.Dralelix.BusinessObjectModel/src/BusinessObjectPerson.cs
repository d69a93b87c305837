using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Data.Odbc;
using CompactFormatter;
using CompactFormatter.Attributes;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces; 
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    [System.Serializable()]
    [CompactFormatter.Attributes.SerializableAttribute()]
    public class BusinessObjectPerson : BusinessObject, IBusinessObjectPerson
    {
        [System.Serializable()]
        public class BOSerConPer : BusinessObject.BOSerCon
        {
            public BusinessModelOperatorRoleData RoleEvents;

            public BOSerConPer() { }
        }

        public const String NO_ROLE_CODE = @"--?--";

        [System.NonSerialized]
        private BusinessModelOperatorRoleData m_roleEvents;

        /// <summary>
        /// Default constructor
        /// </summary>
        public BusinessObjectPerson()
        {
            m_roleEvents = new BusinessModelOperatorRoleData();

        }

        #region BusinessObject member methods

        public override void InitialiseBusinessObject(BusinessModelValidationMessageManager validationMessageManager, BMGenerateMeasures generatedMeasureManager, BMZoneManager zoneManager, BMShiftRosterManager shiftRosterManager, BusinessModel bm, bool isLightweight, string tokenCode, bool raiseNotifications)
        {
            m_roleEvents.Initialise(isLightweight);
            base.InitialiseBusinessObject(validationMessageManager, generatedMeasureManager, zoneManager, shiftRosterManager, bm, isLightweight, tokenCode, raiseNotifications);
        }

        public override bool ReadReferenceData(IReferenceDataStore refDataStore)
        {
            if (!CreateObjectFromReferenceData(refDataStore, "PERSON"))
            {
                m_displayName = Code + " Desc";
            }

            return base.ReadReferenceData(refDataStore);
        }

        protected override IDataTokenReferenceGroup ThisDataTokenGroup
        {
            get
            {
                return m_parentBusinessModel.GetCachedDataTokenGroup("PERSON");
            }
        }

        public override long TrimEvents(DateTime startOfTrimWindow, DateTime endOfTrimeWindowDateTime, int maximumPositionEventsToStore)
        {
            return base.TrimEvents(startOfTrimWindow, endOfTrimeWindowDateTime, maximumPositionEventsToStore) + m_roleEvents.TrimEvents(startOfTrimWindow, endOfTrimeWindowDateTime);
        }

        public override void GetProcessedEvents(ref Dictionary<Int64, Int64> processedEvents, DateTime startDateTime, DateTime endDateTime)
        {
            base.GetProcessedEvents(ref processedEvents, startDateTime, endDateTime);
            m_roleEvents.GetProcessedEvents(ref processedEvents, startDateTime, endDateTime);
        }
        /// <summary>
        /// A list of the event types supported by this object
        /// </summary>
        public override void GetSupportedEventTypes(out List<EventTypeCode> eventTypeCodes)
        {
            eventTypeCodes = new List<EventTypeCode>();

            //all measures supported
            eventTypeCodes.Add(EventTypeCode.RECORD_SUMMED_MEASURE_AGAINST_PERSON);
            eventTypeCodes.Add(EventTypeCode.RECORD_SUMMED_MEASURE_AGAINST_PERSON);
            eventTypeCodes.Add(EventTypeCode.RECORD_SMU_MEASURE_AGAINST_PERSON);
            eventTypeCodes.Add(EventTypeCode.RECORD_SUMMED_MEASURE_AGAINST_PERSON);
            eventTypeCodes.Add(EventTypeCode.RECORD_SUMMED_MEASURE_AGAINST_PERSON);
            eventTypeCodes.Add(EventTypeCode.RECORD_SUMMED_MEASURE_AGAINST_PERSON);
            eventTypeCodes.Add(EventTypeCode.RECORD_SUMMED_MEASURE_AGAINST_PERSON);

            //position events
            eventTypeCodes.Add(EventTypeCode.RECORD_PERSON_POSITION);
            eventTypeCodes.Add(EventTypeCode.RECORD_PERSON_POSITION);
            eventTypeCodes.Add(EventTypeCode.RECORD_PERSON_POSITION);
            eventTypeCodes.Add(EventTypeCode.RECORD_PERSON_POSITION);

            //operator status
            eventTypeCodes.Add(EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_PERSON);
            eventTypeCodes.Add(EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_PERSON);
            eventTypeCodes.Add(EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_PERSON);
            eventTypeCodes.Add(EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_PERSON);
            eventTypeCodes.Add(EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_PERSON);
            eventTypeCodes.Add(EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_PERSON);

            //operator role
            eventTypeCodes.Add(EventTypeCode.CHANGE_ROLE_PERSON_ALLOCATED_TO_EQUIPMENT);

            //shift events (also SMU reaings)
            eventTypeCodes.Add(EventTypeCode.SHIFT_START);
            eventTypeCodes.Add(EventTypeCode.SHIFT_END);

            //positions and allocwtions
            eventTypeCodes.Add(EventTypeCode.ALLOCATE_PRIMARY_OPERATOR_TO_EQUIPMENT);
            eventTypeCodes.Add(EventTypeCode.ALLOCATE_PRIMARY_OPERATOR_TO_EQUIPMENT);
            eventTypeCodes.Add(EventTypeCode.ALLOCATE_PRIMARY_OPERATOR_TO_EQUIPMENT);
            eventTypeCodes.Add(EventTypeCode.ALLOCATE_PRIMARY_OPERATOR_TO_EQUIPMENT);
            eventTypeCodes.Add(EventTypeCode.ALLOCATE_PRIMARY_OPERATOR_TO_EQUIPMENT);
            eventTypeCodes.Add(EventTypeCode.ALLOCATE_PRIMARY_OPERATOR_TO_EQUIPMENT);
            eventTypeCodes.Add(EventTypeCode.ALLOCATE_PERSON_TO_LOCATION);
            eventTypeCodes.Add(EventTypeCode.ALLOCATE_PERSON_TO_LOCATION);
            eventTypeCodes.Add(EventTypeCode.ALLOCATE_PERSON_TO_LOCATION);
            eventTypeCodes.Add(EventTypeCode.ALLOCATE_PERSON_TO_LOCATION);
            eventTypeCodes.Add(EventTypeCode.ALLOCATE_PERSON_TO_LOCATION);
            eventTypeCodes.Add(EventTypeCode.ALLOCATE_PERSON_TO_LOCATION);
        }

        public override BusinessObjectType Type
        {
            get
            {
                return BusinessObjectType.person;
            }
        }

        public override String TokenReferenceGroup
        {
            get
            {
                return "PERSON";
            }
        }

        #endregion

        #region Equip-specific methods/properties
        /// <summary>
        /// Adds an operator role event to this object's role event list
        /// </summary>
        public void AddRoleEvent(OperatorRoleEvent roleEvent)
        {
            AddRoleEvent(roleEvent, true);
        }

        /// <summary>
        /// Adds an operator role event to this object's role event list
        /// </summary>
        public void AddRoleEvent(OperatorRoleEvent roleEvent, Boolean raiseNotification)
        {
            lock (m_roleEvents)
            {
                m_roleEvents.AddOperatorRoleEvent(roleEvent);
                m_realTimeServerState.AddOperatorRoleEvent(roleEvent);
            }

            //notify any observers
            if (raiseNotification)
            {
                BusinessModelChangeNotification notification = new BusinessModelChangeNotification(BusinessModelDataElement.peopleAllocatedToMe, roleEvent.EventDateTime, false, roleEvent.IsEditedEvent, roleEvent.IsLocallyGeneratedEvent, roleEvent.EventHashCode);
                RaiseBusinessObjectChangedEvent(notification);
            }
        }

        /// <summary>
        /// Gets the operator's role
        /// </summary>
        public void GetRole(out CodeDescriptionPair role)
        {
            role = null;
            GetRole(DateTime.MaxValue, out role);
        }

        /// <summary>
        /// Retrieves the Code/Desc pair representing the Operator's Role. First checks the primary Location allocation
        /// </summary>
        /// <param name="queryTime">The time to get the operator's role</param>
        /// <param name="role">The Code/Desc pair representing the operator's role</param>
        public void GetRole(DateTime queryTime, out CodeDescriptionPair role)
        {
            role = null;
            String operatorRole = @"";
            GetOperatorRole(queryTime, ref operatorRole);

            if (operatorRole != @"")
            {
                String desc = @"";
                String abbrev = @"";

                if (operatorRole == NO_ROLE_CODE)
                {
                    desc = @"--None--";
                    abbrev = @"--None--";
                }
                else
                {
                    m_parentBusinessModel.ConvertCodeToDescriptionAbbreviation("OPERATORROLE", operatorRole, out desc, out abbrev);
                }

                role = new CodeDescriptionPair(operatorRole, desc, abbrev);
            }
        }

        /// <summary>
        /// Retrieves the Code/Desc pair representing the Location Operator's Role if attached to a Location
        /// </summary>
        /// <param name="queryTime">The time to get the equipment operator's role</param>
        /// <param name="role">The Code/Desc pair representing the equipment operator's role</param>
        public void GetLocationRole(DateTime queryTime, out CodeDescriptionPair role)
        {
            role = CodeDescriptionPair.NullCDP;
            String operatorRole = @"";

            try
            {
                //ensure we are on a work location 
                IBusinessObject primaryLocation = null;
                Boolean retVal = GetPrimaryAllocation(queryTime, ref primaryLocation);

                //ensure valid
                if (!retVal) return;

                //ensure this person is not allocated to an equipment. 
                if (!(primaryLocation is BusinessObjectLocation)) 
                {
                    return;
                }

                //carry on
                GetOperatorRole(queryTime, ref operatorRole);

                if (operatorRole != @"")
                {
                    String desc = @"";
                    String abbrev = @"";

                    if (operatorRole == NO_ROLE_CODE)
                    {
                        desc = @"";
                        abbrev = @"";
                    }
                    else
                    {
                        m_parentBusinessModel.ConvertCodeToDescriptionAbbreviation("OPERATORROLE", operatorRole, out desc, out abbrev);
                        role = new CodeDescriptionPair(operatorRole, desc, abbrev);
                    }
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError("Exception in BusinessObjectPerson.GetLocationRole: " + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Retrieves the Code/Desc pair representing the Equipment Operator's Role if currently attached to an Equipment with a primary role
        /// </summary>
        /// <param name="queryTime">The time to get the equipment operator's role</param>
        /// <param name="role">The Code/Desc pair representing the equipment operator's role</param>
        public void GetPrimaryEquipmentRole(DateTime queryTime, out CodeDescriptionPair role)
        {
            role = CodeDescriptionPair.NullCDP;
            String operatorRole = @"";

            try
            {
                //get the primary allocation
                IBusinessObject primaryAllocation = null;
                Boolean retVal = GetPrimaryAllocation(queryTime, ref primaryAllocation);

                //ensure valid
                if (!retVal) return;

                //ensure this person is allocated to an equipment. 
                if (!(primaryAllocation is BusinessObjectEquipment))
                {
                    return;
                }

                //carry on
                GetOperatorRole(queryTime, ref operatorRole);

                if (operatorRole != @"")
                {
                    //ensure a valid primary role

                    String desc = @"";
                    String abbrev = @"";

                    if ((operatorRole != NO_ROLE_CODE) && (m_validEquipmentPrimaryRoles.ContainsKey(operatorRole)))
                    {
                        m_parentBusinessModel.ConvertCodeToDescriptionAbbreviation("OPERATORROLE", operatorRole, out desc, out abbrev);
                        role = new CodeDescriptionPair(operatorRole, desc, abbrev);
                    }
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError("Exception in BusinessObjectPerson.GetPrimaryEquipmentRole: " + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Retrieves the Code/Desc pair representing the Equipment Operator's Secondary Role if currently attached to an Equipment with a secondary role
        /// </summary>
        /// <param name="queryTime">The time to get the equipment operator's role</param>
        /// <param name="role">The Code/Desc pair representing the equipment operator's role</param>
        public void GetSecondaryEquipmentRole(DateTime queryTime, out CodeDescriptionPair role)
        {
            role = CodeDescriptionPair.NullCDP;
            String operatorRole = @"";

            try
            {
                //get the primary allocation
                IBusinessObject primaryAllocation = null;
                
                Boolean retVal = GetPrimaryAllocation(queryTime, ref primaryAllocation);

                //ensure valid
                if (!retVal) return;

                //ensure this person is allocated to an equipment. 
                if (!(primaryAllocation is BusinessObjectEquipment))
                {
                    return;
                }

                //carry on
                GetOperatorRole(queryTime, ref operatorRole);

                if (operatorRole != @"")
                {
                    //ensure a valid secondary role

                    String desc = @"";
                    String abbrev = @"";

                    if ((operatorRole != NO_ROLE_CODE) && (m_validEquipmentSecondaryRoles.ContainsKey(operatorRole)))
                    {
                        m_parentBusinessModel.ConvertCodeToDescriptionAbbreviation("OPERATORROLE", operatorRole, out desc, out abbrev);
                        role = new CodeDescriptionPair(operatorRole, desc, abbrev);
                    }
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError("Exception in BusinessObjectPerson.GetSecondaryEquipmentRole: " + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Gets the role for the operator, and whether that role is primary or secondary, when operating the equipment. Only valid if the operator is currently allocated to an equipment
        /// </summary>
        /// <param name="queryTime">The query time</param>
        /// <param name="role">The operator's role</param>
        /// <param name="isPrimaryRole">Whether the operator is primary/secondary operator for this Equipment</param>
        public void GetRole(DateTime queryTime, out CodeDescriptionPair role, out Boolean isPrimaryRole)
        {
            role = null;
            isPrimaryRole = false;
            GetRole(queryTime, out role);
            if (role == null)
            {
                return;
            }

            isPrimaryRole = m_validEquipmentPrimaryRoles.ContainsKey(role.Code);
        }
        #endregion

        #region Public and internal member variables

        /// <summary>
        /// Gets the operator's role. Returns Null if not found
        /// </summary>
        /// <param name="queryTime">The time to query at</param>
        /// <param name="roleName">The Operator's Role Code</param>
        protected override void GetOperatorRole(DateTime queryTime, ref String roleName)
        {
            CodeDescriptionPair location = GetPrimaryAllocation(queryTime);
            if ((location != null) && (location.Code != NO_ROLE_CODE))
            {
                m_roleEvents.GetRole(queryTime, ref roleName);
            }
            else
            {
                roleName = NO_ROLE_CODE;
            }
        }

        public BusinessModelOperatorRoleData OpRoles
        {
            get
            {
                return m_roleEvents; ;
            }
            set
            {
                m_roleEvents = value;
            }
        }
        #endregion

        #region Crew and employer methods
        /// <summary>
        /// Retrieves the Code/Name pair representing the Crew at up till now
        /// </summary>
        /// <returns>The Code/Name pair representing the Crew at up till now</returns>
        public CodeDescriptionPair GetCrew()
        {
            return GetCrew(System.DateTime.MaxValue);
        }

        /// <summary>
        /// Retrieves the Code/Name pair representing the Crew
        /// </summary>
        /// <param name="gmtQueryTime">The time to get the Crew</param>
        /// <returns>The Code/Name pair representing the Crew</returns>
        public CodeDescriptionPair GetCrew(DateTime queryTime)
        {
            CodeDescriptionPair description = null;
            String code = @"";
            if (GetAttributeValue(queryTime, "Crew", out code))
            {
                ConvertCodeToDescriptionAbbreviation("CREW", code, out description);
            }
            return description;
        }

        /// <summary>
        /// Retrieves the Code/Name pair representing the Employer at the current time
        /// </summary>
        /// <returns>The Code/Name pair representing the Employer at the current time</returns>
        public CodeDescriptionPair GetEmployer()
        {
            return GetEmployer(System.DateTime.MaxValue);
        }

        /// <summary>
        /// Retrieves the Code/Name pair representing the Employer
        /// </summary>
        /// <param name="gmtQueryTime">The time to query for the Employer</param>
        /// <returns>The Employer as a code description pair</returns>
        public CodeDescriptionPair GetEmployer(DateTime queryTime)
        {
            CodeDescriptionPair description = null;
            String code = @"";
            if (GetAttributeValue(queryTime, "Employer", out code))
            {
                ConvertCodeToDescriptionAbbreviation("EMPLOYER", code, out description);
            }
            return description;
        }
        #endregion

        #region Attributes

        protected override void SetupAttributesFromReferenceDataHierarchy()
        {
            IDataToken token = null;
            base.SetupAttributesFromReferenceDataHierarchy();
            
            //set up any employer attributes 
            CodeDescriptionPair employer = GetEmployer();
            if (employer != null && m_parentBusinessModel.GetTokenFromDataTokenGroup("EMPLOYER", employer.Code, out token))
            {
                m_parentBusinessModel.ReadAttributesFromDataToken(token, m_attributeData);
            }

            CodeDescriptionPair crew = GetCrew();
            if (crew != null && m_parentBusinessModel.GetTokenFromDataTokenGroup("CREW", crew.Code, out token))
            {
                m_parentBusinessModel.ReadAttributesFromDataToken(token, m_attributeData);
            }
        }
        #endregion

        public override TimeSpan GetOperatingTime(DateTime startDateTime, DateTime endDateTime)
        {
            ArrayList dataList;
            TimeSpan totalTimeOperating, deltaTime;
            Allocation prevAllocation;
            try
            {
                dataList = new ArrayList();
                m_primaryAllocations.GetAllAllocationObjects(startDateTime, endDateTime, ref dataList);

                if (dataList.Count == 0)
                {
                    //nothing in datalist..
                    return new TimeSpan(0);
                }

                totalTimeOperating = new TimeSpan(0);
                deltaTime = new TimeSpan();
                //add the pre-existing current location
                prevAllocation = (Allocation)dataList[0];

                foreach (Allocation allocation in dataList)
                {
                    //don't add time unless we're after the starttime
                    if (allocation.EventDateTime >= startDateTime && !prevAllocation.IsDeallocation)
                    {
                        deltaTime = allocation.EventDateTime - prevAllocation.EventDateTime;
                        totalTimeOperating += deltaTime;
                    }

                    prevAllocation = allocation;
                }

                //the end of the query window doesn't have to match an allocation event
                //so make sure the time between the last event in the data set and the end of the query window
                //are accounted for
                //the data typically used to calculate utilisation is produced like this [i.e. on a 7am to 7am shift period for utilisation report and excel export]
                //get all allocation objects for shift period
                //get latest allocation object for previous shift period
                //start building totals using the previous latest allocation object - we might not get a start event allocation because 
                //the operator is in the same place from the previous shift

                //carry on with last event
                if (prevAllocation.EventDateTime > startDateTime && !prevAllocation.IsDeallocation)
                {
                    deltaTime = endDateTime - prevAllocation.EventDateTime;
                    totalTimeOperating += deltaTime;
                }

                return totalTimeOperating;
            }
            catch (Exception ex)
            {
                string message = @"Error getting operating hours: " + ex.ToString();
                MMDebug.Assert(false, message);
                MMTrace.TraceError(TraceCategory.TRACE_CATEGORY_REFERENCE_DATA_STORE_ENGINE, message);
                throw;
            }
        }


        /// <summary>
        /// Gets all operator measure transactions for this object, regardess of the allocation
        /// </summary>
        /// <param name="shift">The shift (if null, no measure transactions are returned)</param>
        /// <param name="measureTransactions">The returned measure transactions</param>
        public void GetPersonMeasureTransactions(Shift shift, out List<PersonMeasureTransaction> measureTransactions)
        {
            measureTransactions = null;

            if (shift == null)
            {
                //return empty list
                measureTransactions = new List<PersonMeasureTransaction>();
                return;
            }
            GetPersonMeasureTransactions(shift.ShiftStartDateTime, shift.ShiftEndDateTime, out measureTransactions);
        }

        /// <summary>
        /// Gets all operator measure transactions for this object, ordered by measure date regardless of allocation
        /// </summary>
        /// <param name="ServerStartdate">The server query start date</param>
        /// <param name="ServerEnddate">The server query end date</param>
        /// <param name="measureTransactions">The measure transactions</param>
        public override void GetPersonMeasureTransactions(DateTime startDate, DateTime endDate, out List<PersonMeasureTransaction> measureTransactions)
        {
            measureTransactions = new List<PersonMeasureTransaction>();

            try
            {
                DateTime eventDateTime = DateTime.MinValue;
                PersonMeasureTransaction measureTransaction = null;

                lock (m_measureData)
                {
                    ArrayList measureReadings = m_measureData.GetMeasureReadingArray();

                    foreach (MeasureReading measure in measureReadings)
                    {
                        eventDateTime = measure.EventDateTime;
                        if (eventDateTime >= startDate && eventDateTime <= endDate)
                        {
                            measureTransaction = new PersonMeasureTransaction();
                            measureTransaction.OriginatingBusinessObject = this.Code;
                            measureTransaction.ShKey = GetShiftKey(eventDateTime);
                            measureTransaction.EventDateTime = eventDateTime;
                            measureTransaction.Person = this.Code;
                            measureTransaction.MeasureCode = measure.MeasureCode;
                            measureTransaction.MeasureValue = measure.MeasureValue;

                            measureTransactions.Add(measureTransaction);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false);
                MMTrace.TraceError("Error querying measure transactions for object " + this.Code + ": " + ex.ToString());
                throw ex;
            }
        }

        protected override void GetPersonAlloctnTransactions(BusinessObjectQueryPersonTransactions queryObject)
        {
            try
            {
                List<PersonTransaction> alloctnMeasureTransactions = new List<PersonTransaction>();
                List<IBusinessEvent> eventTimes = new List<IBusinessEvent>();

                // Get all possible event times
                PersonTransactionGetPossibleEventTimes(queryObject, eventTimes);

                // Iterate through event times and construct rows
                PersonTransactionsConstructAlloctnRecords(alloctnMeasureTransactions, eventTimes);

                // Process measures list, adding them to existing allocation transaction records
                PersonTransaction parentTransaction = null;
                PersonMeasureTransactionProcessMeasures(queryObject, alloctnMeasureTransactions, ref parentTransaction);

                queryObject.SetResult(new ArrayList(alloctnMeasureTransactions));
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false);
                MMTrace.TraceError("Error querying measure transactions for object " + this.Code + ": " + ex.ToString());
                throw;
            }           
        }

        private void PersonMeasureTransactionProcessMeasures(BusinessObjectQueryPersonTransactions queryObject, List<PersonTransaction> personTransactions, ref PersonTransaction parentTransaction)
        {
            MeasureTransaction measureTransaction = null;

            List<string> measures = new List<string>();
            List<BMMeasureDefinition> validMeasures = null;
            GetValidMeasureDefinitions(out validMeasures);
            foreach (BMMeasureDefinition measureDef in validMeasures)
            {
                if (measureDef.MeasureType == "Q")
                    measures.Add(measureDef.MeasureCode.Code);
            }


            // Note: at the moment i am doing a resource intensive iteration to find which person transaction
            //       a measure reading will fit into.
#if !MONO    

            lock (m_measureData)
            {
                ArrayList measureReadings = m_measureData.GetMeasureReadingArray();

                DateTime measureDateTime = DateTime.MinValue;
                SerializableDictionary<DateTime, SMUMeasure> SMUReadings = new SerializableDictionary<DateTime, SMUMeasure>();
                double smuValue = 0.0;
                foreach (MeasureReading measure in measureReadings)
                {
                    measureDateTime = measure.EventDateTime;
                    if (measureDateTime >= queryObject.StartDateTime && measureDateTime <= queryObject.EndDateTime)
                    {
                        parentTransaction = null;

                        foreach (PersonTransaction tran in personTransactions)
                        {
                            if (tran.AllocationEventDateTime > measure.EventDateTime)
                            {
                                break;
                            }

                            parentTransaction = tran;
                        }

                        if (parentTransaction != null)
                        {
                            // Add only if time matches query time
                            if (measure.EventDateTime >= queryObject.StartDateTime && measure.EventDateTime <= queryObject.EndDateTime)
                            {
                                measureTransaction = new MeasureTransaction(measure.MeasureCode, measure.MeasureValue, measure.EventDateTime, null);
                                parentTransaction.MeasureTransactions.Add(measureTransaction);
                            }

                            // Always process SMU readings regardless of time, as these can be anywhere in shift, outside of bounds of allocation transaction record
                            if (measures.Contains(measure.MeasureCode))
                            {
                                smuValue = m_measureData.GetAbsoluteReading(measure);
                                SMUReadings[measure.EventDateTime] = new SMUMeasure(measure.EventDateTime, measure.MeasureCode, measure.MeasureValue, smuValue);
                            }
                            parentTransaction.SMUReadings = SMUReadings;
                        }
                    }
                }
            }
#endif
        }


        private void PersonTransactionsConstructAlloctnRecords(List<PersonTransaction> alloctnMeasureTransactions, List<IBusinessEvent> eventTimes)
        {
            PersonTransaction recordToAdd = new PersonTransaction();
            DateTime eventTime = DateTime.MinValue;
            PersonTransaction prevRecordAdded = null;

            foreach (IBusinessEvent businessEvent in eventTimes)
            {
                eventTime = businessEvent.EventDateTime;

#if !MONO
                if (recordToAdd.AllocationEventDateTime != eventTime)
                {
                    ConstructAlloctnTransactionObject(businessEvent, out prevRecordAdded);

                    if (prevRecordAdded.ShKey != recordToAdd.ShKey ||
                        prevRecordAdded.Equipment != recordToAdd.Equipment ||
                        prevRecordAdded.Location != recordToAdd.Location ||
                        prevRecordAdded.PersonRole != recordToAdd.PersonRole)
                    {
                        if (recordToAdd.DeallocationEventDateTime == DateTime.MaxValue && recordToAdd.AllocationEventDateTime != DateTime.MinValue)
                        {
                            recordToAdd.DeallocationEventDateTime = prevRecordAdded.AllocationEventDateTime;
                        }

                        alloctnMeasureTransactions.Add(prevRecordAdded);
                        recordToAdd = prevRecordAdded;
                    }
                }
#endif

            }
        }

        private void ConstructAlloctnTransactionObject(IBusinessEvent businessEvent, out PersonTransaction alloctnRecord)
        {
            String shKey = "";
            String prsnRole = "";
            String location = NO_ROLE_CODE;
            String equipment = NO_ROLE_CODE;
            DateTime eventDateTime = businessEvent.EventDateTime;

            shKey = GetShiftKey(eventDateTime);

            CodeDescriptionPair roleCode = null;
            GetRole(eventDateTime, out roleCode);
            if (roleCode == null) roleCode = CodeDescriptionPair.NullCDP;
            prsnRole = roleCode.Code;

            // Get the location or equipment
            IBusinessObject alloctn = null;
            GetPrimaryAllocation(eventDateTime, ref alloctn);
            if (alloctn is IBusinessObjectLocation) location = alloctn.Code;
            if (alloctn is IBusinessObjectEquipment) equipment = alloctn.Code;

            alloctnRecord = new PersonTransaction(eventDateTime, this.Code, shKey, equipment, location, prsnRole);
        }

        private void PersonTransactionGetPossibleEventTimes(BusinessObjectQueryPersonTransactions queryObject, List<IBusinessEvent> eventTimes)
        {
            try
            {
                List<Allocation> primaryAllocations = null;  // Primary locations retrieved
                List<Allocation> secondaryAllocations = null; // Secondary locations to locations

                m_primaryAllocations.GetAllAllocationObjects(queryObject.StartDateTime, queryObject.EndDateTime, out primaryAllocations);

                DateTime currentDateTime = queryObject.StartDateTime;
                
                // Add all secondary allocations
                IBusinessObject bo = null;
                BusinessObject equipmentObj = null;
                foreach (Allocation primary in primaryAllocations)
                {
                    if (m_parentBusinessModel.GetBusinessObject(primary.AllocType, primary.AllocCode, ref bo))
                    {
                        equipmentObj = bo as BusinessObject;

                        equipmentObj.GetPrimaryAllocations(currentDateTime, primary.EventDateTime, out secondaryAllocations);

                        foreach (Allocation secondary in secondaryAllocations)
                        {
                            eventTimes.Add(secondary);
                        }
                    }

                    eventTimes.Add(primary);
                    currentDateTime = primary.EventDateTime;
                }


                // Get all role events
                List<OperatorRoleEvent> roleEvents = null;
                m_roleEvents.GetAllRoleEvents(queryObject.StartDateTime, queryObject.EndDateTime, out roleEvents);

                foreach (OperatorRoleEvent role in roleEvents)
                {
                    eventTimes.Add(role);
                }


                // Add shift start and end times
                List<ShiftStartBusinessEvent> shiftStarts = null;
                List<ShiftEndBusinessEvent> shiftEnds = null;
                m_parentBusinessModel.GetShiftEvents(queryObject.StartDateTime, queryObject.EndDateTime, out shiftStarts, out shiftEnds);
                foreach (ShiftStartBusinessEvent start in shiftStarts)
                {
                    eventTimes.Add(start);
                }

                foreach (ShiftEndBusinessEvent end in shiftEnds)
                {
                    eventTimes.Add(end);
                }
                eventTimes.Sort();

                // Insert previous event
                if (eventTimes.Count > 0)
                {
                    IBusinessEvent previousEvent = GetPreviousPersonTransactionEvent(eventTimes[0]);
                    eventTimes.Insert(0, previousEvent);
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                throw;
            }
        }

        private IBusinessEvent GetPreviousPersonTransactionEvent(IBusinessEvent queryBusinessEvent)
        {
            
            IBusinessEvent retval;
            try
            {
                IBusinessEvent prevEvent = new Allocation(DateTime.MinValue, false, 0, false, "", BusinessObjectType.unknownType, false, 0, m_parentBusinessModel.BMClientId);
                
                Allocation currentEvent = null;
                m_primaryAllocations.GetAllocationObject(queryBusinessEvent.EventDateTime, ref currentEvent);
                if (currentEvent != null)
                {
                    prevEvent = currentEvent;
                }

                List<OperatorRoleEvent> roleEvents = null;
                m_roleEvents.GetAllRoleEvents(prevEvent.EventDateTime, queryBusinessEvent.EventDateTime, out roleEvents);
                if (roleEvents.Count > 0)
                {
                    foreach (OperatorRoleEvent roleEvent in roleEvents)
                    {
                        if (roleEvent.EventDateTime > prevEvent.EventDateTime)
                        {
                            prevEvent = roleEvents[roleEvents.Count - 1];
                        }
                    }
                }

                List<ShiftStartBusinessEvent> shiftStarts = null;
                List<ShiftEndBusinessEvent> shiftEnds = null;
                m_parentBusinessModel.GetShiftEvents(prevEvent.EventDateTime, queryBusinessEvent.EventDateTime, out shiftStarts, out shiftEnds);

                foreach (ShiftStartBusinessEvent shiftStart in shiftStarts)
                {
                    if (shiftStart.EventDateTime > prevEvent.EventDateTime)
                    {
                        prevEvent = shiftStart;
                    }
                }

                foreach (ShiftEndBusinessEvent shiftEnd in shiftEnds)
                {
                    if (shiftEnd.EventDateTime > prevEvent.EventDateTime)
                    {
                        prevEvent = shiftEnd;
                    }
                }

                if (prevEvent.EventDateTime == DateTime.MinValue)
                {
                    prevEvent = queryBusinessEvent;
                }

                retval = prevEvent;
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                throw;
            }

            return retval;
        }

        public override void SetRealTimeState(BusinessObjectType objectType)
        {
            OperatorRoleEvent lastRoleEvent;
            m_roleEvents.GetLatestRoleEvent(out lastRoleEvent);

            if (lastRoleEvent != null)
            {
                m_realTimeServerState.AddOperatorRoleEvent(lastRoleEvent);
            }
            
            base.SetRealTimeState(objectType);
        }

        public override bool GetPrimaryAllocation(DateTime queryTime, ref IBusinessObject allocationObject)
        {
            return base.GetPrimaryAllocation(queryTime, ref allocationObject);
        }

        public override void SubmitRealTimeStatus(Shift currentShift, BusinessModelRealTimeSyncTransport realTimeState)
        {
            if (realTimeState.OperatorRole != null)
            {
                AddRoleEvent(realTimeState.OperatorRole);
            }
            base.SubmitRealTimeStatus(currentShift, realTimeState);
        }

        #region "Serialisation/deserialisation"
        protected override void PopulateSerialisationContainer(BOSerCon container)
        {
            base.PopulateSerialisationContainer(container);
            BOSerConPer serPer = container as BOSerConPer;
            serPer.RoleEvents = m_roleEvents;

            //Set the done type
            container.TokenType = BusinessObjectType.person;
        }

        public override BOSerCon GetSerialisationContainer()
        {
            BOSerConPer serCon = new BOSerConPer();
            PopulateSerialisationContainer(serCon);
            return serCon;
        }

        public override void SerialiseBusinessObject(BOSerCon container)
        {
            BOSerConPer serCon = container as BOSerConPer;
            m_roleEvents = serCon.RoleEvents;
            base.SerialiseBusinessObject(container);
        }
        #endregion
    }
}
