/*
 * Extends the equipment business object with time-based status queries and with building a
 * per-shift transaction dataset. GetCycleStatus first tries to infer a queueing state from the
 * configuration, the positions, the speed, the load and the allocation. When the inference
 * succeeds it raises a change notification; otherwise it falls back to the recorded exclusive
 * status. The attribute getters read the Model, Function, Owner and Capacity values and translate
 * them through code tables, with --?-- as the fallback code. GetDataSet merges allocation, status,
 * operator and material events for a shift in time order, writes transaction rows through
 * ParseEquipmentTransactionBusinessEvent, walks those rows newest first to fill the dependent
 * tables, and can then fill reference tables from the codes collected along the way.
 */
namespace Lanbedex.Dralelix.BusinessObjectModel
{
    using System;
    using System.Data;
    using System.Collections.Generic;
    using CompactFormatter.Attributes;

    using Lanbedex.Dralelix.Common;
    using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
    using Lanbedex.Dralelix.Common.ErrorCodes;

    using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
    using Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas;

    public partial class BusinessObjectEquipment : 
        BusinessObject,
        IBusinessObjectEquipment
    {
        #region Public Methods

        /// <summary>Determines the current cycle status of the machine identified by this business object.</summary>
        /// <param name="queryTime">Date and time that the request is being made for.</param>
        /// <param name="actualEventTime">Date and time that the last event occurred.</param>
        /// <returns>Cycle status code, description etc.</returns>
        public CodeDescriptionPair GetCycleStatus(DateTime queryTime, out DateTime actualEventTime)
        {
            // The out value is set to MinValue first because the queueing branch returns without
            // reading any stored status event, so callers see MinValue as the event time whenever
            // queueing is inferred.
            actualEventTime = DateTime.MinValue;

            // Check this truck to see if it is queuing up automatically
            if (CheckInferredQueueingStatus(queryTime))
            {
                // The empty defaults exist only because the out arguments below must have
                // variables to write into. The conversion fills them with the description and
                // abbreviation for QUEUEING from the CYCLESTATUS code table.
                string strDescription = "";
                string strAbbreviation = "";
                ConvertCodeToDescriptionAbbreviation("CYCLESTATUS", "QUEUEING", out strDescription, out strAbbreviation);

                // Also, send a notification out saying that this loading unit cycle status has changed to queueing
                BusinessModelChangeNotification businessModelChangeNotification = new BusinessModelChangeNotification(BusinessModelDataElement.attributeValue,
                                                                             queryTime,
                                                                             false,
                                                                             false,
                                                                             false,
                                                                             444L);
                // The notification is raised each time the inference succeeds, before the pair is
                // returned. It carries the query time, not the time of any stored event, so
                // repeated queries while a unit keeps queueing each raise one.
                RaiseBusinessObjectChangedEvent(businessModelChangeNotification);

                // The pair is built here rather than read from stored status data, so it reflects
                // conditions at queryTime only and is not recorded by this method.
                return new CodeDescriptionPair("QUEUEING",
                                               strDescription,
                                               strAbbreviation
                                              );
            }

            // When queueing is not inferred, the answer comes from the exclusive status history of
            // the CYCLE group, and that call fills actualEventTime.
            return GetExclusiveStatus("CYCLE", queryTime, out actualEventTime);

        }

        /// <summary>Determines whether the system is to automatically indicate equipment that is in 'queueing' mode.</summary>
        /// <remarks>For standard versions of the system (non-mouth of pit systems) this function returns false.</remarks>
        /// <param name="queryTime">Date and time that the request is for.</param>
        /// <returns></returns>
        bool CheckInferredQueueingStatus(DateTime queryTime)
        {
            // Get the queueing configuraiton for the current business model
            BMAutomatedQueueingConfiguration configuration = m_parentBusinessModel.AutomatedQueueConfiguration;
            // The feature switch is checked first, so no status, position or allocation lookups
            // happen while automated queueing is disabled.
            if (!configuration.AutomatedQueueingEnabled)
            {
                return false;
            }

            // 2) Check the cycle status of this loading unit
            DateTime statusEventTime = DateTime.MinValue;
            // This value is read early because two later checks need it. Positions not newer than
            // this status event are ignored, and a stored QUEUEING or LOADING code blocks the
            // inference.
            CodeDescriptionPair cycleStatus = GetExclusiveStatus("CYCLESTATUS", queryTime, out statusEventTime);

            // 3) Check whether this hauling unit is located in the query area
            PositionReading haulingUnitPosition = GetPosition(configuration.QueueingPositionSystem,
                                                              queryTime); // Active, top priority position system
            // Without a reading from the configured position system there is nothing to compare
            // against the loader, so no queueing is inferred.
            if (haulingUnitPosition == null)
            {
                return false;
            }

            // The position reading must be strictly newer than the last cycle status event. A
            // reading at the same instant or earlier returns false, so the inference only uses
            // movement data that arrived after the status last changed.
            if (haulingUnitPosition.EventTime <= statusEventTime)
            {
                return false;
            }

            // This is the age of the hauling unit's reading relative to the query time, not to the
            // current clock. For example, a reading at 10:00:00 queried at 10:00:45 is 45 seconds
            // old: it passes a threshold of 60 and fails a threshold of 30.
            TimeSpan ageOfPosition = queryTime.Subtract(haulingUnitPosition.EventTime);

            // A reading exactly at the threshold age is still accepted, because only a strictly
            // greater age returns false.
            if (ageOfPosition.TotalSeconds > configuration.HaulingUnitPositionAgeThreshold)
            {
                return false;
            }

            // Only equipment whose primary status group at queryTime is OPERATING can be inferred
            // as queueing.
            if (GetPrimaryStatusGroup(queryTime).Code != "OPERATING")
            {
                return false;
            }

            // Queueing is inferred only while the reported speed is at or below the velocity threshold.
            // Above it this returns false.
            if (GetSpeed(configuration.QueueingPositionSystem, queryTime) > configuration.QueueingVelocityThreshold)
            {
                return false;
            }

            // A unit carrying a load is excluded, as is one whose stored cycle status is already
            // QUEUEING or LOADING. The QUEUEING part keeps the inference from repeating over a
            // queueing status that is already recorded.
            if (IsCarryingLoad(queryTime) || cycleStatus.Code == "QUEUEING" || cycleStatus.Code == "LOADING")
            {
                return false;
            }

            IBusinessObject primaryAllocation = null;
            // GetPrimaryAllocation reports through its return value whether a primary allocation
            // exists at queryTime. Without one there is no loader to queue for.
            if (!GetPrimaryAllocation(queryTime, ref primaryAllocation))
            {
                return false;
            }

            // Only an equipment allocation can be a loader; a person or any other allocated object
            // type ends the check here.
            if (!(primaryAllocation is BusinessObjectEquipment))
            {
                return false;
            }

            // The allocated equipment must have LOADING as its function. IsLoadingUnit reads the
            // Function attribute with DateTime.MaxValue as the query time, not queryTime.
            if (!((BusinessObjectEquipment)primaryAllocation).IsLoadingUnit())
            {
                return false;
            }
            
            // Now, check whether the loading unit that is allocated is also located nearby
            PositionReading loadingUnitPosition = ((IBusinessObjectReader)primaryAllocation).GetPosition(configuration.QueueingPositionSystem,
                                                                                                          queryTime); // Active, top priority position system
            // The loader needs its own reading from the same position system, so that the two
            // positions are comparable in the distance check.
            if (loadingUnitPosition == null)
            {
                return false;
            }

            TimeSpan ageOfLoaderPosition = queryTime.Subtract(loadingUnitPosition.EventTime);

            // The loader has its own age threshold, separate from the hauling unit's, with the
            // same strictly-greater rule and also measured from queryTime.
            if (ageOfLoaderPosition.TotalSeconds > configuration.LoadingUnitPositionAgeThreshold)
            {
                return false;
            }

            // Check the distance between the two pieces of equipment
            if (loadingUnitPosition.Get2DDistance(haulingUnitPosition) > configuration.QueueingRadius)
            {
                // Units exactly QueueingRadius apart still count as nearby. For example, with a
                // radius of 50, a 2D distance of 50 passes and 50.1 fails.
                return false;
            }

            // 4) Inferr queueing equipment
            // If haulingUnitPosition =   loadingUnitPosition
            // and haulingUnitPosition !=  carryingSomething
            // and queueingConfiguration.Enabled == true
            // and deviceStatus.GroupDescription ==  operating

            return true;
        }
        
        /// <summary>
        ///  Queries the primary equipment function of this device.
        /// </summary>
        /// <returns></returns>
        public bool IsLoadingUnit()
        {
            // The Function attribute is looked up with DateTime.MaxValue as the query time. When
            // the attribute is not set, the code stays --?-- and the result is false.
            return GetEquipmentFunction().Code == "LOADING";
        }

        /// <summary>
        /// Queries the primary equipment function of this device.
        /// </summary>
        /// <returns></returns>
        public bool IsHaulingUnit()
        {
            // This is the same lookup as IsLoadingUnit but compared with HAULING, so a unit can
            // satisfy at most one of the two at a time.
            return GetEquipmentFunction().Code == "HAULING";
        }

        #endregion

        #region IBusinessObjectEquipment Members

        /// <summary>
        /// We would expect all of the logic used here to be mirrored in
        /// IBusinessObjectPerson.GetSecondaryCrew()
        /// </summary>
        /// <param name="secondaryOperators"></param>
        /// <returns></returns>
        public override bool GetSecondaryOperators(DateTime queryTime, out List<IBusinessObjectPerson> secondaryOperators)
        {
            // The list is created before any lookup, so callers receive a list even when no
            // secondary operator is found.
            secondaryOperators = new List<IBusinessObjectPerson>();

            // Go through the associations to see which persons are operating us
            List<IBusinessObject> objects = null;
            // Allocated objects can include equipment as well as people, so the loop below keeps
            // only persons.
            GetAllocatedObjects(queryTime, out objects);
  
            // Now go through the associated business objects
            CodeDescriptionPair role = null;
            bool primaryOperatorRole = false;
            IBusinessObjectPerson person = null;

            foreach (IBusinessObject newObject in objects)
            {
                if (newObject is IBusinessObjectPerson)
                {
                    person = (IBusinessObjectPerson)newObject;
                    // Each person's role is evaluated at the same query time. Only the
                    // primary-operator flag decides membership; the role pair itself is not used.
                    person.GetRole(queryTime, out role, out primaryOperatorRole);

                    if (!primaryOperatorRole)
                    {
                        secondaryOperators.Add(person);
                    }
                }
            }

            // The result is true exactly when at least one allocated person holds a non-primary
            // role at queryTime.
            return secondaryOperators.Count > 0;
        }


        /// <summary>
        /// Searches the currently assigned attributes for the model code.
        /// </summary>
        /// <returns></returns>
        public CodeDescriptionPair GetEquipmentModel()
        {
            // This delegates with DateTime.MaxValue as the query time. The parameterless Function,
            // Owner and Factor getters below follow the same pattern.
            return (GetEquipmentModel(DateTime.MaxValue));
        }

        /// <summary>
        /// Searches the currently assigned attributes for the model code.
        /// </summary>
        /// <returns></returns>
        public CodeDescriptionPair GetEquipmentModel(DateTime queryTime)
        {
            // --?-- is the code returned when the Model attribute is not found at queryTime. When
            // the attribute is found, the conversion replaces the whole pair with the
            // EQUIPMENTMODEL code table entry.
            CodeDescriptionPair codeDescriptionPair = new CodeDescriptionPair("--?--", "", "");
            string strModel = "";
            if (GetAttributeValue(queryTime, "Model", out strModel))
            {
                ConvertCodeToDescriptionAbbreviation("EQUIPMENTMODEL", strModel, out codeDescriptionPair);
            }

            return (codeDescriptionPair);
        }

        /// <summary>
        /// Searches the currently assigned attributes for the function code.
        /// </summary>
        /// <returns></returns>
        public CodeDescriptionPair GetEquipmentFunction()
        {
            return (GetEquipmentFunction(DateTime.MaxValue));
        }

        /// <summary>
        /// Searches the currently assigned attributes for the function code.
        /// </summary>
        /// <returns></returns>
        public CodeDescriptionPair GetEquipmentFunction(DateTime queryTime)
        {
            // The default and conversion work as in GetEquipmentModel, using the Function
            // attribute and the EQUIPMENTFUNCTION table; IsLoadingUnit and IsHaulingUnit depend on
            // the resulting code.
            CodeDescriptionPair codeDescriptionPair = new CodeDescriptionPair("--?--", "", "");
            string strFunction = "";
            if (GetAttributeValue(queryTime, "Function", out strFunction))
            {
                ConvertCodeToDescriptionAbbreviation("EQUIPMENTFUNCTION", strFunction, out codeDescriptionPair);
            }

            return (codeDescriptionPair);
        }

        /// <summary>
        /// Searches the currently assigned attributes for the owner code.
        /// </summary>
        /// <returns></returns>
        public CodeDescriptionPair GetEquipmentOwner()
        {
            return (GetEquipmentOwner(DateTime.MaxValue));
        }

        /// <summary>
        /// Searches the currently assigned attributes for the owner code.
        /// </summary>
        /// <returns></returns>
        public CodeDescriptionPair GetEquipmentOwner(DateTime queryTime)
        {
            // The default and conversion work as in GetEquipmentModel, using the Owner attribute
            // and the EQUIPMENTOWNER table.
            CodeDescriptionPair codeDescriptionPair = new CodeDescriptionPair("--?--", "", "");
            string strOwner = "";
            if (GetAttributeValue(queryTime, "Owner", out strOwner))
            {
                ConvertCodeToDescriptionAbbreviation("EQUIPMENTOWNER", strOwner, out codeDescriptionPair);
            }

            return (codeDescriptionPair);
        }

        /// <summary>
        /// Fetch the capacity of this truck.
        /// </summary>
        /// <returns></returns>
        public double GetEquipmentFactor()
        {
            return (GetEquipmentFactor(DateTime.MaxValue));
        }

        /// <summary>
        /// Fetch the capacity of this truck.
        /// </summary>
        /// <returns></returns>
        public double GetEquipmentFactor(DateTime queryTime)
        {
            double dblFactor = 1;
            object obj = null;
            if (GetAttributeValue(queryTime, "Capacity", out obj))
            {
                try
                {
                    dblFactor = Convert.ToDouble(obj);
                }
                catch (Exception)
                {
                    dblFactor = 1;
                }
            }

            return (dblFactor);
        }

        /// <summary>
        /// Queries equipment currently being loaded.
        /// </summary>
        /// <param name="queryObject"></param>
        public void GetEquipmentCurrentlyBeingLoaded(BusinessObjectQueryEquipmentBeingLoaded queryObject)
        {
            IBusinessObjectEquipment equipmentBeingLoaded = null;
            // The query object's own timestamp is used, and a result is set in both cases: the
            // loaded unit's code pair, or a --?-- pair when nothing is being loaded.
            if (GetEquipmentCurrentlyBeingLoaded(queryObject.QueryDateTime, out equipmentBeingLoaded))
            {
                queryObject.SetResult(equipmentBeingLoaded.GetCodeDescriptionPair());
            }
            else
            {
                queryObject.SetResult(new CodeDescriptionPair("--?--", "", ""));
            }
        }

        /// <summary>
        /// Queries a measure on the equipment currently being loaded.
        /// </summary>
        /// <param name="queryObject"></param>
        public void GetMeasureFromEquipmentCurrentlyBeingLoaded(BusinessObjectQueryMeasureOnEquipmentBeingLoaded queryObject)
        {
            // The measure stays 0 when nothing is being loaded, and that 0 is what the query
            // object receives.
            double measure = 0;

            IBusinessObjectEquipment equipmentBeingLoaded = null;
            if (GetEquipmentCurrentlyBeingLoaded(queryObject.QueryDateTime, out equipmentBeingLoaded))
            {
                // The measure is taken from the loaded equipment over the query's start and end
                // times, which are separate from the QueryDateTime used to find that equipment.
                measure = equipmentBeingLoaded.GetMeasure(queryObject.MeasureCode,
                                                          queryObject.StartDateTime,
                                                          queryObject.EndDateTime);
            }

            queryObject.SetResult(measure);
        }

        /// <summary>
        /// Obtains the equipment that is currently being loaded (if any).
        /// </summary>
        /// <param name="equipmentBeingLoaded"></param>
        /// <returns></returns>
        public bool GetEquipmentCurrentlyBeingLoaded(out IBusinessObjectEquipment equipmentBeingLoaded)
        {
            equipmentBeingLoaded = null;

            return (GetEquipmentCurrentlyBeingLoaded(DateTime.MaxValue, out equipmentBeingLoaded));
        }

        /// <summary>
        /// Obtains the equipment that is currently being loaded (if any).
        /// </summary>
        /// <param name="equipmentBeingLoaded"></param>
        /// <returns></returns>
        public bool GetEquipmentCurrentlyBeingLoaded(DateTime queryTime, out IBusinessObjectEquipment equipmentBeingLoaded)
        {
            try
            {
                equipmentBeingLoaded = null;

                List<IBusinessObject> associatedObjects = null;
                GetAllocatedObjects(queryTime, out associatedObjects);
                // A null list from the allocation lookup is treated as having no allocations, so
                // nothing is reported as being loaded.
                if (associatedObjects == null)
                {
                    return (false);
                }

                // Continue with finding all equipment that is associated to this, and is in a loading cycle state.
                List<IBusinessObjectEquipment> temp = new List<IBusinessObjectEquipment>();
                foreach (IBusinessObject obj in associatedObjects)
                {
                    // An allocated object counts only if it is equipment whose cycle status at the
                    // same query time has the code LOADING; people and other objects are skipped.
                    if ((obj is IBusinessObjectEquipment) &&
                        (((IBusinessObjectEquipment)obj).GetCycleStatus(queryTime).Code == "LOADING"))
                    {
                        temp.Add(obj as IBusinessObjectEquipment);
                    }
                }

                // With no match, the out value stays null and false is returned.
                if (temp.Count == 0)
                {
                    return (false);
                }

                // When several allocated units are loading, the first one in allocation-list order
                // is returned and the others are ignored.
                equipmentBeingLoaded = temp[0];

                return (true);
            }
            catch (Exception e)
            {
                // Any failure is traced and asserted, then rethrown unchanged, so callers still
                // receive the original exception.
                MMTrace.TraceError("Error determining equipment that is being loaded: " + e.ToString());
                MMDebug.Assert(false);
                throw;
            }
        }

        /// <summary>
        /// Get the dataset mapped onto the current shift definition.
        /// </summary>
        /// <param name="dataset"></param>
        /// <param name="includeReferenceData"></param>
        public void GetDataSet(BMSchemaEquipmentTransactions dataset, bool includeReferenceData)
        {
            // This uses the object's current shift; if that shift is null, the overload below
            // returns without touching the dataset.
            GetDataSet(this.CurrentShift, dataset, includeReferenceData);    
        }

        /// <summary>
        /// Get the dataset mapped onto the specific shift.
        /// </summary>
        /// <param name="shift"></param>
        /// <param name="dataset"></param>
        /// <param name="includeReferenceData"></param>
        public void GetDataSet(Shift shift, BMSchemaEquipmentTransactions dataset, bool includeReferenceData)
        {
            try
            {
                // With no shift there is no time window, so the dataset is left unchanged.
                if (shift == null)
                {
                    return;
                }

                // This list collects every kind of event that can start a new transaction row, so
                // that a single sort below gives one timeline for the shift.
                List<IBusinessEvent> chronologicalEvents = new List<IBusinessEvent>();

                // Get all primary allocations for this equipment
                List<Allocation> primaryAllocationList = null;
                m_primaryAllocations.GetAllAllocationObjects(shift.ShiftStartDateTime,
                                                             shift.ShiftEndDateTime,
                                                             out primaryAllocationList);
                // These are the primary allocations of this equipment within the shift window.
                // After each Allocation, the loop below re-reads the primary equipment, the
                // operator and the location.
                chronologicalEvents.AddRange(primaryAllocationList.ToArray());

                // Get all status changes for this equipment
                List<StatusChangeEvent> statusChangeList = null;
                m_statusData.GetAllStatusChangeEvents("PRIMARY",
                                                      shift.ShiftStartDateTime,
                                                      shift.ShiftEndDateTime,
                                                      out statusChangeList);
                // Only status changes in the PRIMARY group are merged; each one makes the loop
                // refresh the hauling status.
                chronologicalEvents.AddRange(statusChangeList.ToArray());

                // Get all primary operators for this equipment
                List<Allocation> allocationList = null;
                List<BusinessObject> allocated = null;
                // The registered allocated objects are passed to the parent model, together with
                // this object's Code and Type, to obtain allocation records within the shift
                // window. Only person allocations are kept below.
                GetRegisteredAllocatedObjects(out allocated);
                m_parentBusinessModel.GetPrimaryAllocationObjects(allocated,
                                                                  shift.ShiftStartDateTime,
                                                                  shift.ShiftEndDateTime,
                                                                  Code,
                                                                  Type,
                                                                  out allocationList);
                IBusinessObjectPerson objPerson = null;
                CodeDescriptionPair role = null;
                bool primaryOperator = false;
                foreach (Allocation allocation in allocationList)
                {
                    if (allocation.AllocType == BusinessObjectType.person)
                    {
                        // The person is resolved by code, and the role is taken at the
                        // allocation's own time. Only allocations whose person was a primary
                        // operator at that moment join the timeline, so secondary-crew changes do
                        // not start rows here.
                        m_parentBusinessModel.GetBusinessObject(allocation.AllocCode, ref objPerson);
                        objPerson.GetRole(allocation.EventDateTime, out role, out primaryOperator);

                        if (primaryOperator)
                        {
                            chronologicalEvents.Add(allocation);
                        }
                    }
                }

                List<AttributeValueEvent> materialAttributeList = null;
                m_attributeData.GetAllAttributeEvents("Material",
                                                      shift.ShiftStartDateTime,
                                                      shift.ShiftEndDateTime,
                                                      out materialAttributeList);
                // Material attribute changes join the timeline; each one makes the loop refresh
                // the material code.
                chronologicalEvents.AddRange(materialAttributeList.ToArray());

                // The events' own ordering decides the timeline. The loop below treats each
                // event's time as the end of an interval that began at the previous event, so
                // consecutive list entries are processed as consecutive instants.
                chronologicalEvents.Sort();

                DataTable table               = dataset.Tables["Transaction"];

                // The initial values are taken at shift start, so the first interval, from shift
                // start to the first event, carries the state already in force when the shift
                // began. GetProtectedCode reduces each lookup result to a string code.
                string shiftKey               = shift.GetShiftKey();
                string haulingUnit            = CodeDescriptionPair.GetProtectedCode(GetPrimaryEquipment(shift.ShiftStartDateTime));
                string haulingStatus          = CodeDescriptionPair.GetProtectedCode(GetPrimaryStatus(shift.ShiftStartDateTime));
                string location               = CodeDescriptionPair.GetProtectedCode(GetLocation(shift.ShiftStartDateTime));
                string material               = CodeDescriptionPair.GetProtectedCode(GetMaterial(shift.ShiftStartDateTime));
                string operatorCode           = CodeDescriptionPair.GetProtectedCode(GetPrimaryOperator(shift.ShiftStartDateTime));
                // These values start empty and are passed by reference, so
                // ParseEquipmentTransactionBusinessEvent can change them and carry them from one
                // call to the next.
                string secondaryOperator      = "";
                string secondaryAttribute     = "";
                string moveCode               = "";
                string matCode                = "";
                string cycleCode              = "";

                // This is the start of the first interval; after each event it moves to that
                // event's time.
                DateTime prevEventTime = shift.ShiftStartDateTime;

                // Prepare the collections to store reference information in
                List<string> equipmentList           = new List<string> { Code, haulingUnit };
                // Together with equipmentList, which also holds this object's own Code, these
                // lists are seeded with the shift-start values and collect each code seen during
                // the shift for the reference tables. The measure, cycle state and role lists
                // start empty and are passed to the per-row processing calls below.
                List<string> primaryStatusList       = new List<string> { haulingStatus };
                List<string> locationList            = new List<string> { location };
                List<string> materialList            = new List<string> { material };
                List<string> operatorList            = new List<string> { operatorCode };
                List<string> measureList             = new List<string>();
                List<string> cycleStateList          = new List<string>();
                List<string> roleList                = new List<string>();

                foreach (IBusinessEvent businessEvent in chronologicalEvents)
                {
                    // This call comes before the state is refreshed, so it sees the state that
                    // held from prevEventTime up to this event's time, that is, the interval that
                    // has just ended.
                    ParseEquipmentTransactionBusinessEvent(table,
                                                           shiftKey,
                                                           ref haulingUnit,
                                                           ref operatorCode,
                                                           ref haulingStatus,
                                                           ref material,
                                                           ref location,
                                                           ref secondaryOperator,
                                                           ref secondaryAttribute,
                                                           ref moveCode,
                                                           ref matCode,
                                                           ref cycleCode,
                                                           businessEvent.EventDateTime,
                                                           prevEventTime);

                    // The event time becomes the start of the next interval and is also the time
                    // at which the state is re-read below.
                    prevEventTime = businessEvent.EventDateTime;

                    // Only the state an event type can change is re-read. An Allocation refreshes
                    // the hauling unit, operator and location; an AttributeValueEvent refreshes
                    // the material; a StatusChangeEvent refreshes the primary status.
                    if (businessEvent is Allocation)
                    {
                        haulingUnit = CodeDescriptionPair.GetProtectedCode(GetPrimaryEquipment(prevEventTime));
                        operatorCode = CodeDescriptionPair.GetProtectedCode(GetPrimaryOperator(prevEventTime));
                        location = CodeDescriptionPair.GetProtectedCode(GetLocation(prevEventTime));
                    }

                    if (businessEvent is AttributeValueEvent)
                    {
                        material = CodeDescriptionPair.GetProtectedCode(GetMaterial(prevEventTime));
                    }

                    if (businessEvent is StatusChangeEvent)
                    {
                        haulingStatus = CodeDescriptionPair.GetProtectedCode(GetPrimaryStatus(prevEventTime));
                    }

                    // Prepare for final record
                    if (haulingUnit != "--?--" && !equipmentList.Contains(haulingUnit))
                    {
                        // A hauling unit code of --?-- is not added to the equipment list; the
                        // other lists below have no such exclusion.
                        equipmentList.Add(haulingUnit);
                    }
                    // The Contains checks keep each list free of repeats, so each code appears
                    // once in the reference data. For example, a status that recurs three times in
                    // the shift is added only the first time.
                    if (!primaryStatusList.Contains(haulingStatus))
                    {
                        primaryStatusList.Add(haulingStatus);
                    }
                    if (!locationList.Contains(location))
                    {
                        locationList.Add(location);
                    }
                    if (!materialList.Contains(material))
                    {
                        materialList.Add(material);
                    }
                    if (!operatorList.Contains(operatorCode))
                    {
                        operatorList.Add(operatorCode);
                    }
                }

                // Final record (possibly) 
                ParseEquipmentTransactionBusinessEvent(table,
                                                       shiftKey,
                                                       ref haulingUnit,
                                                       ref operatorCode,
                                                       ref haulingStatus,
                                                       ref material,
                                                       ref location,
                                                       ref secondaryOperator,
                                                       ref secondaryAttribute,
                                                       ref moveCode,
                                                       ref matCode,
                                                       ref cycleCode,
                                                       DateTime.MaxValue,
                                                       prevEventTime);

                // Find all transaction records we have created (ordered by time descending).
                // Using this ordering, for each transaction, set the end time as the start time 
                // of the transaction we have just finished processing.
                DataRow[] rows           = table.Select("", "TransactionEventTime DESC");
                // The call above passes DateTime.MaxValue as its event time, which closes the
                // interval after the last event so that the state at the end of the shift can
                // still produce a row. prevTime is overwritten by the first row, so its initial
                // value is not read.
                DateTime prevTime        = DateTime.MaxValue;
                // The newest transaction ends at shift end, and each older one ends where the next
                // newer one began. For example, rows starting at 06:00, 09:30 and 14:00 in an
                // 06:00 to 18:00 shift give the intervals 14:00 to 18:00, 09:30 to 14:00 and 06:00
                // to 09:30.
                DateTime tranInitiator   = shift.ShiftEndDateTime;

                foreach (DataRow row in rows)
                {
                    // The row's start time and primary operator drive the processing for that row.
                    // From here on, operatorCode holds the row's value rather than the running
                    // state from the loop above.
                    prevTime = Convert.ToDateTime(row["TransactionEventTime"]);
                    operatorCode = row["PrimaryOperator"].ToString();

                    // Populate secondary operator roles with their relevant times
                    ProcessSecondaryOperatorRoleTable(dataset, prevTime, tranInitiator, operatorList, roleList);

                    // Populate attribute table
                    ProcessAttributeTable(dataset, prevTime, tranInitiator);

                    // Populate cycle state table
                    ProcessCycleStateTable(dataset, prevTime, tranInitiator, cycleStateList);

                    // Populate primary operator roles with their relevant times
                    ProcessPrimaryOperatorRoleTable(dataset, operatorCode, prevTime, tranInitiator, roleList);

                    // Populate measure times
                    ProcessMeasureTable(dataset, prevTime, tranInitiator, measureList);

                    // The end marker moves back only after all five tables are processed, so every
                    // table uses the same interval for a given row.
                    tranInitiator = prevTime;
                }
                                                            
                // Reference tables are filled only on request, from the collected code lists. The
                // shift reference row is also added only in this branch.
                if (includeReferenceData)
                {
                    // Sort out the equipment reference information   
                    PopulateEquipmentReferenceDataHierarchy(dataset, equipmentList);

                    // Sort out the primary status reference information   
                    PopulatePrimaryStatusReferenceDataHierarchy(dataset, primaryStatusList);

                    // Sort out the location reference information
                    PopulateLocationReferenceDataHierarchy(dataset, locationList);

                    // Sort out the material reference information
                    PopulateMaterialReferenceDataHierarchy(dataset, materialList);

                    // Sort out the operator reference information
                    PopulateOperatorReferenceDataHierarchy(dataset, operatorList);

                    // Sort out the measure reference information
                    PopulateMeasureReferenceDataHierarchy(dataset, measureList);

                    // Sort out the cycle status reference information
                    PopulateCycleStatusReferenceDataHierarchy(dataset, cycleStateList);

                    // Sort out the operator role reference information
                    // N.B. The primary/secondary roles are the same - the hierarchies overlap.
                    PopulateOperatorRoleReferenceDataHierarchy(dataset, roleList);

                    PopulateShiftReferenceDataHierarchy(dataset, shift);
                }
            }
            catch (Exception e)
            {
                // The exception text is asserted and the exception rethrown, so rows already added
                // to the dataset before the failure stay there.
                MMDebug.Assert (false, e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Create a new row in the status reference table.
        /// </summary>
        /// <param name="dataset"></param>
        /// <param name="statusCodes"></param>
        void PopulatePrimaryStatusReferenceDataHierarchy(BMSchemaEquipmentTransactions dataset, List<string> statusCodes)
        {
            try
            {
                // Each status code gets one row combining its own STATUS entry with the category,
                // type and group codes the parent model assigns to it, each translated through its
                // own code table.
                DataTable table = dataset.Tables["Ref_Status"];

                CodeDescriptionPair status = null;
                CodeDescriptionPair statusCategory = null;
                CodeDescriptionPair statusType = null;
                CodeDescriptionPair statusGroup = null;
                DataRow row = null;

                foreach (string statusCode in statusCodes)
                {
                    ConvertCodeToDescriptionAbbreviation("STATUS",
                                                         statusCode,
                                                         out status);

                    ConvertCodeToDescriptionAbbreviation("STATUSCATEGORY",
                                                         m_parentBusinessModel.GetPrimaryStatusCategory(statusCode),
                                                         out statusCategory);

                    ConvertCodeToDescriptionAbbreviation("STATUSTYPE",
                                                         m_parentBusinessModel.GetPrimaryStatusType(statusCode),
                                                         out statusType);

                    ConvertCodeToDescriptionAbbreviation("STATUSGROUP",
                                                         m_parentBusinessModel.GetPrimaryStatusGroup(statusCode),
                                                         out statusGroup);

                    // A row is written only when the status translation produced a pair. A missing
                    // category, type or group pair leaves those columns unset instead of skipping
                    // the row.
                    if (status != null)
                    {
                        row = table.NewRow();

                        if (statusCategory != null)
                        {
                            row["StatusCategory"]               = statusCategory.Code;
                            row["StatusCategoryDescription"]    = statusCategory.Description;
                        }

                        if (statusType != null)
                        {
                            // Only the type's description is stored; no type code column is
                            // written.
                            row["StatusTypeDescription"]        = statusType.Description;
                        }

                        if (statusGroup != null)
                        {
                            row["StatusGroupCode"]              = statusGroup.Code;
                            row["StatusGroupDescription"]       = statusGroup.Description;
                        }

                        row["StatusCode"]                = status.Code;
                        row["StatusDescription"]         = status.Description;
                        row["StatusAbbreviation"]        = status.Abbreviation;

                        // AddRowToDataTable does not throw on a failed add, so a row the table
                        // rejects is traced and the remaining status codes are still processed.
                        AddRowToDataTable(table, row);
                    }
                }
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged; this block adds no handling of its own, and
                // the same holds for the other populate methods below.
                throw;
            }
        }

        /// <summary>
        /// Create a new row in the operator reference table.
        /// </summary>
        /// <param name="dataset"></param>
        /// <param name="operatorCodes"></param>
        void PopulateOperatorReferenceDataHierarchy(BMSchemaEquipmentTransactions dataset, List<string> operatorCodes)
        {
            try
            {
                // NOTE: we recycle the table here by copying all of the rows
                // from the primary operator table, to the secondary operator
                // table as the relationships are the same.
                DataTable table = dataset.Tables["Ref_Operator"];

                CodeDescriptionPair operatorCdp = null;
                CodeDescriptionPair crew = null;
                IBusinessObjectPerson operatorObj = null;
                DataRow row = null;

                foreach (string op in operatorCodes)
                {
                    // A code that does not resolve to a person in the parent model is skipped
                    // without writing a row.
                    if (m_parentBusinessModel.GetBusinessObject(op, ref operatorObj))
                    {
                        operatorCdp = operatorObj.GetCodeDescriptionPair();
                        crew = operatorObj.GetCrew();

                        if (operatorCdp != null)
                        {
                            row = table.NewRow();

                            // The crew columns are left unset for an operator with no crew.
                            if (crew != null)
                            {
                                row["CrewDescription"]            = crew.Description;
                                row["Crew"]                       = crew.Code;
                            }

                            row["OperatorCode"]                   = operatorCdp.Code;
                            row["OperatorDescription"]            = operatorCdp.Description;
                            row["OperatorAbbreviation"]           = operatorCdp.Abbreviation;
                            AddRowToDataTable(table, row);
                        }
                    }
                }

                // Copy the contents into the secondary operator table.
                CopyDataTableRows(table, dataset.Tables["Ref_SecondaryOperator"]);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Appends a copy of each source row's values to the destination as a new row. The values
        /// are matched by column position, so both tables need compatible column layouts. Rows are
        /// added directly rather than through AddRowToDataTable, so a rejected row here throws to
        /// the caller.
        /// </summary>
        void CopyDataTableRows(DataTable source, DataTable destn)
        {
            foreach (DataRow row in source.Rows)
            {
                destn.Rows.Add(row.ItemArray);
            }
        }

        /// <summary>
        /// Every code in the list produces a row translated through the LOCATION code table. The
        /// list already has no repeated codes, because GetDataSet builds it with Contains checks.
        /// </summary>
        void PopulateLocationReferenceDataHierarchy(BMSchemaEquipmentTransactions dataset, List<string> locationCodes)
        {
            try
            {
                DataTable table = dataset.Tables["Ref_Location"];

                CodeDescriptionPair location = null;
                DataRow row = null;

                foreach (string locationCode in locationCodes)
                {
                    ConvertCodeToDescriptionAbbreviation("LOCATION",
                                                         locationCode,
                                                         out location);

                    row = table.NewRow();

                    row["LocationCode"]                  = location.Code;
                    row["LocationDescription"]           = location.Description;
                    row["LocationAbbreviation"]          = location.Abbreviation;
                    AddRowToDataTable(table, row);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This mirrors the location method, translating each collected material code through the
        /// MATERIAL code table into one row.
        /// </summary>
        void PopulateMaterialReferenceDataHierarchy(BMSchemaEquipmentTransactions dataset, List<string> materialCodes)
        {
            try
            {
                DataTable table = dataset.Tables["Ref_Material"];

                CodeDescriptionPair material = null;
                DataRow row = null;

                foreach (string materialCode in materialCodes)
                {
                    ConvertCodeToDescriptionAbbreviation("MATERIAL",
                                                         materialCode,
                                                         out material);

                    row = table.NewRow();

                    row["MaterialCode"]                  = material.Code;
                    row["MaterialDescription"]           = material.Description;
                    row["MaterialAbbreviation"]          = material.Abbreviation;
                    AddRowToDataTable(table, row);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes a single row for the shift, using the same key that GetDataSet passes for the
        /// transaction rows, with the description and abbreviation in the local machine's current
        /// culture.
        /// </summary>
        void PopulateShiftReferenceDataHierarchy(BMSchemaEquipmentTransactions dataset, Shift shift)
        {
            try
            {
                DataTable table = dataset.Tables["Ref_Shift"];

                DataRow row = null;

                row = table.NewRow();

                row["ShKey"] = shift.GetShiftKey();
                row["ShiftDescription"] = shift.GetShiftDescription(LocalMachineInformation.CurrentCulture);
                row["ShiftAbbreviation"] = shift.GetShiftAbbreviation(LocalMachineInformation.CurrentCulture);
                AddRowToDataTable(table, row);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Every reference row is added through this method. A row the table rejects, for example
        /// one whose key the table already holds if it enforces one, is traced as a duplicate and
        /// skipped, and the caller continues with the next row.
        /// </summary>
        void AddRowToDataTable(DataTable table, DataRow row)
        {
            try
            {
                table.Rows.Add(row);
            }
            catch (Exception)
            {
                MMTrace.TraceError("Duplicate transaction");
            }
        }

        /// <summary>
        /// Create a new row in the role reference table.
        /// </summary>
        /// <param name="dataset"></param>
        /// <param name="roleCodes"></param>
        void PopulateOperatorRoleReferenceDataHierarchy(BMSchemaEquipmentTransactions dataset, List<string> roleCodes)
        {
            try
            {
                // NOTE: we recycle the table here by copying all of the rows
                // from the secondary operator table, to the primary operator
                // table as the relationships are the same.
                DataTable table = dataset.Tables["Ref_SecondaryOperatorRole"];

                CodeDescriptionPair roleCdp = null;
                DataRow row  = null;

                // roleCodes is filled during both the primary and the secondary operator role
                // processing in GetDataSet, so it covers the roles of both kinds of operator.
                foreach (string roleCode in roleCodes)
                {
                    ConvertCodeToDescriptionAbbreviation("OPERATORROLE",
                                                         roleCode,
                                                         out roleCdp);

                    row = table.NewRow();

                    row["RoleCode"]                  = roleCdp.Code;
                    row["RoleDescription"]           = roleCdp.Description;
                    row["RoleAbbreviation"]          = roleCdp.Abbreviation;
                    AddRowToDataTable(table, row);
                }

                // Copy the contents into the primary operator table.
                CopyDataTableRows(table, dataset.Tables["Ref_PrimaryOperatorRole"]);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Each cycle status code gathered while processing transaction rows is translated through
        /// the CYCLESTATUS code table, the same table GetCycleStatus uses for the inferred QUEUEING
        /// description.
        /// </summary>
        void PopulateCycleStatusReferenceDataHierarchy(BMSchemaEquipmentTransactions dataset, List<string> cycleStates)
        {
            try
            {
                DataTable table = dataset.Tables["Ref_CycleStatus"];

                CodeDescriptionPair cycleState = null;
                DataRow row = null;

                foreach (string cycleStatus in cycleStates)
                {
                    ConvertCodeToDescriptionAbbreviation("CYCLESTATUS",
                                                         cycleStatus,
                                                         out cycleState);

                    row = table.NewRow();

                    row["CycleStatusCode"]            = cycleState.Code;
                    row["CycleStatusDescription"]     = cycleState.Description;
                    row["CycleStatusAbbreviation"]    = cycleState.Abbreviation;
                    AddRowToDataTable(table, row);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Each measure code gathered during the per-row processing becomes one row from the
        /// MEASURE code table.
        /// </summary>
        void PopulateMeasureReferenceDataHierarchy(BMSchemaEquipmentTransactions dataset, List<string> measureCodes)
        {
            try
            {
                DataTable table = dataset.Tables["Ref_MeasureCode"];

                CodeDescriptionPair measure = null;
                DataRow row = null;

                foreach (string measureCode in measureCodes)
                {
                    ConvertCodeToDescriptionAbbreviation("MEASURE",
                                                         measureCode,
                                                         out measure);

                    row = table.NewRow();

                    row["MeasureCode"]            = measure.Code;
                    row["MeasureDescription"]     = measure.Description;
                    row["MeasureAbbreviation"]    = measure.Abbreviation;
                    AddRowToDataTable(table, row);
                }

                // The measure rows are then copied into the movement-code table, so both tables
                // list the same codes.
                DataTable movementTable = dataset.Tables["Ref_MovementCode"];
                CopyDataTableRows(table, movementTable);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
