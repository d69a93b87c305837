/*
 * Part of the equipment business object: it fills transaction and reference datasets from the
 * stored cycle-status, allocation, attribute and measure events, and it trims or deletes its
 * continuous loading, operator qualification and block model notification events while holding a
 * lock on each collection. It also computes tonne-kilometre-per-hour figures from material
 * movement cycles, distance travelled from position data, and mass. CalculateTKPH splits a time
 * range at cycle dump times and passes each segment to CalculateTKPHPerCycle, which adds to the
 * caller's totals for each key. CalculateTKPHAveragePerHour works out a rolling average and stores
 * it in m_currentTKPHValue under m_TKPHSyncObject. GetTKPHAveragePerHour only reads back that
 * stored value, so it reflects the most recent call to CalculateTKPHAveragePerHour.
 */
using System;
using System.Collections.Generic;
using System.Data;

using CompactFormatter.Attributes;

using Lanbedex.Dralelix.Common;

using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	public partial class BusinessObjectEquipment : BusinessObject, IBusinessObjectEquipment
	{
		#region Overloaded/Abstract/Virtual class methods and properties
		/// <summary>
		/// Resolves each equipment code to its business object and writes one Ref_Equipment row per
		/// code, holding the code, description, abbreviation, function and model. A code whose
		/// object returns no code-description pair adds no row.
		/// </summary>
		private void PopulateEquipmentReferenceDataHierarchy(BMSchemaEquipmentTransactions dataset, List<string> equipmentCodes)
		{
			try
			{
				DataTable equipmentTable = dataset.Tables["Ref_Equipment"];
				IBusinessObjectEquipment equipment = null;
				CodeDescriptionPair equipmentCDP = null;
				CodeDescriptionPair modelCDP = null;
				CodeDescriptionPair functionCDP = null;

				DataRow row = null;
				foreach (string equipmentCode in equipmentCodes)
				{
					m_parentBusinessModel.GetBusinessObject(equipmentCode, ref equipment);
					equipmentCDP = equipment.GetCodeDescriptionPair();
					modelCDP = equipment.GetEquipmentModel();
					functionCDP = equipment.GetEquipmentFunction();
					// Function and model columns are set only when those pairs exist, so rows for
					// equipment without them keep the table's defaults for those columns.
					if (equipmentCDP != null)
					{
						row = equipmentTable.NewRow();
						row["EquipmentCode"] = equipmentCDP.Code;
						row["EquipmentDescription"] = equipmentCDP.Description;
						row["EquipmentAbbreviation"] = equipmentCDP.Abbreviation;
						if (functionCDP != null)
						{
							row["FunctionCode"] = functionCDP.Code;
							row["FunctionDescription"] = functionCDP.Description;
						}
						if (modelCDP != null)
						{
							row["Model"] = modelCDP.Code;
							row["ModelDescription"] = modelCDP.Description;
						}
						AddRowToDataTable(equipmentTable, row);
					}
				}
				// This runs once after the loop, so the copy into Ref_PrimaryEquipment sees every
				// row added above.
				CopyDataTableRows(equipmentTable, dataset.Tables["Ref_PrimaryEquipment"]);
			}
			catch (Exception)
			{
				throw;
			}
		}

        /// <summary>
        /// Writes one CycleState row for each "CYCLE" status change event between the transaction
        /// start and end. Every row is stamped with the transaction start time and a zero duration.
        /// Each distinct status code is also appended to the caller's cycleStates list, which
        /// collects codes across calls.
        /// </summary>
        private void ProcessCycleStateTable(DataSet dataset, DateTime transactionStartTime, DateTime transactionEndTime, List<string> cycleStates)
        {
            DataTable table = dataset.Tables["CycleState"];
            List<StatusChangeEvent> statusEvents = null;
            m_statusData.GetAllStatusChangeEvents("CYCLE", transactionStartTime, transactionEndTime, out statusEvents);
            DataRow row = null;
            foreach (StatusChangeEvent sce in statusEvents)
            {
                row = table.NewRow();
                row["TransactionEventTime"] = transactionStartTime;
                row["Equipment"] = this.Code;
                row["StatusEventTime"] = sce.EventDateTime;
                row["CycleStatus"] = sce.StatusCode;
                row["Duration"] = 0.0d;
                AddRowToDataTable(table, row);
                // Contains is a linear scan, so the list stays free of duplicates even when
                // several events share a status.
                if (!cycleStates.Contains(sce.StatusCode))
                {
                    cycleStates.Add(sce.StatusCode);
                }
            }
        }

        /// <summary>
        /// Gathers the allocations of this equipment's registered allocatable objects for the
        /// window and writes a SecondaryOperator row for each person allocation that resolves to a
        /// person with a role. The operator and role codes are appended, without duplicates, to the
        /// caller's lists.
        /// </summary>
        private void ProcessSecondaryOperatorRoleTable(DataSet dataset, DateTime transactionStartTime, DateTime transactionEndTime, List<string> operators, List<string> roles)
        {
            List<Allocation> allocations = null;
            List<BusinessObject> allocatables = null;
            GetRegisteredAllocatedObjects(out allocatables);
            m_parentBusinessModel.GetPrimaryAllocationObjects(allocatables, transactionStartTime, transactionEndTime, this.Code, this.Type, out allocations);
            DataTable table = dataset.Tables["SecondaryOperator"];
            DateTime allocationTime = DateTime.MaxValue;
            CodeDescriptionPair role = null;
            BusinessObjectPerson person = null;
            IBusinessObjectPerson iperson = null;
            DataRow row = null;
            foreach (Allocation a in allocations)
            {
                if ((a.AllocType == BusinessObjectType.person) && (m_parentBusinessModel.GetBusinessObject(a.AllocCode, ref iperson)))
                {
                    person = iperson as BusinessObjectPerson;
                    // Allocations made before the window are treated as starting at its start. For
                    // example, with a window starting at 08:00, an allocation at 07:50 is
                    // recorded, and its role looked up, at 08:00.
                    if (a.EventDateTime < transactionStartTime)
                    {
                        allocationTime = transactionStartTime;
                    }
                    else
                    {
                        allocationTime = a.EventDateTime;
                    }
                    person.GetRole(allocationTime, out role);
                    // A person with no role at that time produces no row and is not added to the
                    // operators list.
                    if (role != null)
                    {
                        row = table.NewRow();
                        row["TransactionEventTime"] = transactionStartTime;
                        row["Equipment"] = this.Code;
                        row["OperatorCode"] = person.Code;
                        row["OperatorRole"] = role.Code;
                        row["AllocationTime"] = allocationTime;
                        // The row is written with an open-ended deallocation time of
                        // DateTime.MaxValue and a zero duration.
                        row["DeallocationTime"] = DateTime.MaxValue;
                        row["Duration"] = 0;
                        AddRowToDataTable(table, row);
                        if (!operators.Contains(person.Code))
                        {
                            operators.Add(person.Code);
                        }
                        if (!roles.Contains(role.Code))
                        {
                            roles.Add(role.Code);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes PrimaryOperatorRole rows from the given operator's own allocations in the window,
        /// recording the role held at each allocation time. If the operator code does not resolve
        /// to a person, the method returns without adding rows or roles.
        /// </summary>
        private void ProcessPrimaryOperatorRoleTable(DataSet dataset, string operatorCode, DateTime transactionStartTime, DateTime transactionEndTime, List<string> roles)
        {
            IBusinessObjectPerson operatorIbo = null;
            if (!m_parentBusinessModel.GetBusinessObject(operatorCode, ref operatorIbo))
            {
                return;
            }
            BusinessObjectPerson op = operatorIbo as BusinessObjectPerson;
            DataTable table = dataset.Tables["PrimaryOperatorRole"];
            List<Allocation> allocationObjects = null;
            op.GetAllAllocationObjects(transactionStartTime, transactionEndTime, out allocationObjects);

            DateTime allocationTime = DateTime.MaxValue;
            CodeDescriptionPair role = null;
            DataRow row = null;
            foreach (Allocation a in allocationObjects)
            {
                // Same clamping as for secondary operators: an allocation made before the window
                // is recorded at the window start.
                if (a.EventDateTime < transactionStartTime)
                {
                    allocationTime = transactionStartTime;
                }
                else
                {
                    allocationTime = a.EventDateTime;
                }
                op.GetRole(allocationTime, out role);
                if (role != null)
                {
                    row = table.NewRow();
                    row["TransactionEventTime"] = transactionStartTime;
                    row["Equipment"] = this.Code;
                    row["PrimaryOperatorRole"] = role.Code;
                    row["RoleTime"] = allocationTime;
                    AddRowToDataTable(table, row);
                    if (!roles.Contains(role.Code))
                    {
                        roles.Add(role.Code);
                    }
                }
            }
        }

        /// <summary>
        /// Copies every attribute event in the window into the Attribute table. The value is stored
        /// only as text through ToString. Unlike the other table builders, it collects no list of
        /// codes for the caller.
        /// </summary>
        private void ProcessAttributeTable(DataSet dataset, DateTime transactionStartTime, DateTime transactionEndTime)
        {
            DataTable table = dataset.Tables["Attribute"];
            List<AttributeValueEvent> attribEvents = null;
            m_attributeData.GetAllAttributeEvents(transactionStartTime, transactionEndTime, out attribEvents);
            DataRow row = null;
            object o = null;
            foreach (AttributeValueEvent ave in attribEvents)
            {
                row = table.NewRow();
                row["TransactionEventTime"] = transactionStartTime;
                row["Equipment"] = this.Code;
                row["AttributeEventTime"] = ave.EventDateTime;
                row["AttributeName"] = ave.AttributeName;
                o = ave.AttributeValue;
                row["AttributeValueText"] = o.ToString();
                AddRowToDataTable(table, row);
            }
        }

        /// <summary>
        /// Copies each measure reading in the window into the Measure table and appends each
        /// distinct measure code to the caller's measureCodes list.
        /// </summary>
        private void ProcessMeasureTable(DataSet dataset, DateTime transactionStartTime, DateTime transactionEndTime, List<string> measureCodes)
        {
            DataTable table = dataset.Tables["Measure"];
            List<MeasureReading> measureEvents = null;
            m_measureData.GetMeasureReadings(transactionStartTime, transactionEndTime, out measureEvents);
            DataRow row = null;
            foreach (MeasureReading me in measureEvents)
            {
                row = table.NewRow();
                row["TransactionEventTime"] = transactionStartTime;
                row["Equipment"] = this.Code;
                row["MeasureEventTime"] = me.EventDateTime;
                row["MeasureCode"] = me.MeasureCode;
                row["MeasureValue"] = me.MeasureValue;
                AddRowToDataTable(table, row);
                if (!measureCodes.Contains(me.MeasureCode))
                {
                    measureCodes.Add(me.MeasureCode);
                }
            }
        }

        /// <summary>
        /// Decides whether a new equipment transaction row is needed. It acts only when eventTime
        /// is strictly later than previousEventTime, and it writes nothing when all five current
        /// values equal the previous transaction's values. Otherwise it writes a row and stores the
        /// current values back through the ref parameters, so the next call compares against them.
        /// For example, if only the primary status changes from one code to another, one row is
        /// written and previousTransactionPrimaryStatusCode becomes the new code.
        /// </summary>
        private void ParseEquipmentTransactionBusinessEvent(
            DataTable transactionTable,
            string shiftKey,
            ref string primaryEquipment,
            ref string primaryOperator,
            ref string primaryStatus,
            ref string material,
            ref string location,
            ref string previousTransactionPrimaryEquipmentCode,
            ref string previousTransactionPrimaryStatusCode,
            ref string previousTransactionPrimaryOperatorCode,
            ref string previousTransactionMaterialCode,
            ref string previousTransactionLocationCode,
            DateTime eventTime, DateTime previousEventTime)
        {
            // Events at the same or an earlier time than the previous one are ignored, so several
            // changes at one instant add no row here.
            if (eventTime > previousEventTime)
            {
                if (primaryEquipment == previousTransactionPrimaryEquipmentCode &&
                    primaryOperator == previousTransactionPrimaryOperatorCode &&
                    primaryStatus == previousTransactionPrimaryStatusCode &&
                    material == previousTransactionMaterialCode &&
                    location == previousTransactionLocationCode)
                {
                    return;
                }
                // The row is stamped with previousEventTime rather than eventTime, so it marks
                // when the recorded combination of values began.
                AddEquipmentTransactionToDataSet(transactionTable, previousEventTime, shiftKey, primaryEquipment,
                    primaryOperator, primaryStatus, material, location);
                previousTransactionPrimaryEquipmentCode = primaryEquipment;
                previousTransactionPrimaryStatusCode = primaryStatus;
                previousTransactionPrimaryOperatorCode = primaryOperator;
                previousTransactionMaterialCode = material;
                previousTransactionLocationCode = location;
            }
        }
  
        /// <summary>
        /// Builds and adds one equipment transaction row. An exception while filling or adding the
        /// row is reported through a debug assertion and not rethrown. The caller's
        /// previous-transaction values are then still updated as though the row had been written.
        /// </summary>
        private void AddEquipmentTransactionToDataSet(DataTable table, DateTime eventTime, string shift, string primaryEquipment, 
            string primaryOperator, string primaryStatus, string material, string location)
        {
            try
            {
                DataRow row = table.NewRow();
                row["TransactionEventTime"] = eventTime;
                row["Equipment"] = this.Code;
                row["PrimaryEquipment"] = primaryEquipment;
                row["PrimaryStatus"] = primaryStatus;
                row["Location"] = location;
                row["PrimaryOperator"] = primaryOperator;
                row["Material"] = material;
                row["ShKey"] = shift;
                AddRowToDataTable(table, row);
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, "Error writing to EQUIPMENT TRANSACTION data set: " + ex.ToString());
            }
        }

        #endregion

        /// <summary>
        /// Fetches cycles from the movement data for the given sources, destinations and loading
        /// equipment, then keeps only those whose measure code matches. Passing the literal "--?--"
        /// keeps every cycle. The TKPH methods pass null for all three lists, and these nulls are
        /// forwarded to GetCycles unchanged. The output list is always newly created, even when
        /// nothing matches.
        /// </summary>
        public void GetMaterialMovementCycles(DateTime startDate, DateTime endDate, string measureCode,
            List<string> sourceCodes, List<string> destinationCodes, List<string> loadingEquipment, out List<MaterialMovementCycle> cycles)
        {
            cycles = new List<MaterialMovementCycle>();
            List<MaterialMovementCycle> tempCycles = null;
            m_movementData.GetCycles(sourceCodes, destinationCodes, loadingEquipment, startDate, endDate, out tempCycles);
            foreach (MaterialMovementCycle cycle in tempCycles)
            {
                if (cycle.MeasureCode == measureCode || measureCode == "--?--")
                {
                    cycles.Add(cycle);
                }
            }
        }

        #region Overided methods
        /// <summary>
        /// Adds the base class's trimmed count to the counts trimmed from the continuous loading,
        /// operator qualification and block model notification collections. Each collection is
        /// locked only while it is being trimmed, so they are never held together.
        /// </summary>
        public override long TrimEvents(DateTime startOfTrimWindow, DateTime endOfTrimeWindowDateTime, int maximumPositionEventsToStore)
        {
            long trimCount = base.TrimEvents(startOfTrimWindow, endOfTrimeWindowDateTime, maximumPositionEventsToStore);
            lock (m_continuousLoadingEvents)
            {
                trimCount += m_continuousLoadingEvents.TrimEvents(startOfTrimWindow, endOfTrimeWindowDateTime);
            }
            lock (m_operatorQualificationViolations)
            {
                trimCount += m_operatorQualificationViolations.TrimEvents(startOfTrimWindow, endOfTrimeWindowDateTime, true);
            }
            lock (m_blockModelNotifications)
            {
                trimCount += m_blockModelNotifications.TrimEvents(startOfTrimWindow, endOfTrimeWindowDateTime, false);
            }
            return trimCount;
        }

        /// <summary>
        /// Looks for the hash in the qualification-violation and block model notification
        /// collections. For each match it removes the event, raises a delete notification stamped
        /// with the event's own time, and records the deletion. The result is then passed to the
        /// two-argument overload, which receives whether either collection held the event.
        /// </summary>
        public override bool DeleteEvent(long eventHashCode)
        {
            bool deleteSuccess = false;
            DateTime changeTime;

            lock (m_operatorQualificationViolations)
            {
                if (m_operatorQualificationViolations.ContainsKey(eventHashCode))
                {
                    changeTime = m_operatorQualificationViolations[eventHashCode].EventDateTime;
                    m_operatorQualificationViolations.Remove(eventHashCode);
                    BusinessModelChangeNotification deleteNotify = new BusinessModelChangeNotification(BusinessModelDataElement.userDefinedBusinessObjectDataElement, changeTime, true, false, false, eventHashCode);
                    RaiseBusinessObjectChangedEvent(deleteNotify);
                    deleteSuccess = true;
                    StoreThatEventWasDeleted(eventHashCode, changeTime);
                }
            }
            DateTime bnTime;
            lock (m_blockModelNotifications)
            {
                if (m_blockModelNotifications.ContainsKey(eventHashCode))
                {
                    bnTime = m_blockModelNotifications[eventHashCode].EventDateTime;
                    m_blockModelNotifications.Remove(eventHashCode);
                    BusinessModelChangeNotification deleteNotify = new BusinessModelChangeNotification(BusinessModelDataElement.userDefinedBusinessObjectDataElement, bnTime, true, false, false, eventHashCode);
                    // Only block model deletions carry the "BlockModelTruckDispatch" notification
                    // type, which lets listeners tell the two kinds of deletion apart.
                    deleteNotify.SetParameter(BusinessModelChangeNotification.ParameterName.notificationType, "BlockModelTruckDispatch");
                    RaiseBusinessObjectChangedEvent(deleteNotify);
                    StoreThatEventWasDeleted(eventHashCode, bnTime);
                    deleteSuccess = true;
                }
            }
            return DeleteEvent(eventHashCode, deleteSuccess);
        }

        /// <summary>
        /// Merges the processed events from the base class and then from the continuous loading
        /// data into the same dictionary.
        /// </summary>
        public override void GetProcessedEvents(ref Dictionary<long, long> processedEvents, DateTime startDateTime, DateTime endDateTime)
        {
            base.GetProcessedEvents(ref processedEvents, startDateTime, endDateTime);
            m_continuousLoadingEvents.GetProcessedEvents(ref processedEvents, startDateTime, endDateTime);
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// The setters on these properties replace the instance that TrimEvents, DeleteEvent and
        /// the lookup methods lock on.
        /// </summary>
        public BMContinuousLoadingData ContLoad
        {
            get { return m_continuousLoadingEvents; }
            set { m_continuousLoadingEvents = value; }
        }

        public EventTimeLookupHashTable OpQual
        {
            get { return m_operatorQualificationViolations; }
            set { m_operatorQualificationViolations = value; }
        }

        public EventTimeLookupHashTable Dispatch
        {
            get { return m_blockModelNotifications; }
            set { m_blockModelNotifications = value; }
        }
        #endregion

        #region Public methods

        public void GetLastStartContinuousLoadingEvent(DateTime queryTime, out StartContinuousLoadEvent previousStartContLoadEvent)
        {
            // The output is set to null first, so a lookup that finds nothing still leaves a
            // defined value.
            previousStartContLoadEvent = null;

            try
            {
                // Lookup failures are traced and then rethrown to the caller.
                lock (m_continuousLoadingEvents)
                {
                    m_continuousLoadingEvents.GetLastStartContinuousLoadingEvent(queryTime, out previousStartContLoadEvent);
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, "Error retrieving last continuous loading event: " + ex.ToString());
                MMTrace.TraceError(TraceCategory.DataPersistence, "Error retrieving last continuous loading event: " + ex.ToString());
                throw;
            }
        }

        public void CheckTKPHAlarm()
        {
        }

        /// <summary>
        /// Retrieve the most recently calculated average TKPH value.
        /// </summary>
        public bool GetTKPHAveragePerHour(DateTime queryTime, out double tkph)
        {
            // Returns the value cached by the last CalculateTKPHAveragePerHour call. queryTime
            // plays no part in it, and the result is 0.0 until a calculation has run.
            tkph = 0.0d;

            try
            {
                lock (m_TKPHSyncObject)
                {
                    tkph = m_currentTKPHValue;
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError(TraceCategory.DataPersistence, "Error gtting current TKPH value");
                return false;
            }

            return true;
        }

        #region Helper methods
        /// <summary>
        /// Returns the configured quantity measure code. It returns an empty string when the
        /// setting is missing or reading it throws.
        /// </summary>
        public string GetTKPHPayoadMeasureCode()
        {
            try
            {
                string measureCode = "";
                if (m_parentBusinessModel.GetBMSettingValue("TKPHSettings", "QuantityMeasureCode", out measureCode))
                {
                    return measureCode;
                }
            }
            catch (Exception)
            {
            }
            return "";
        }

        /// <summary>
        /// Adds per-segment TKPH values into the caller's sorted list, one total per key the caller
        /// has already placed in it. It returns early, leaving the list untouched, when no quantity
        /// measure code is configured. Errors are traced and swallowed, so totals may be only
        /// partly added.
        /// </summary>
        public void CalculateTKPH(DateTime startTime, DateTime endTime, ref SortedList<string, double> tkByMeasureCode)
        {
            try
            {
                string tonneMeasureCode = "";
                if (!m_parentBusinessModel.GetBMSettingValue("TKPHSettings", "QuantityMeasureCode", out tonneMeasureCode))
                {
                    return;
                }
                string positionSystem = "";
                // A missing PositionSystem setting falls back to the literal "MINEGRID".
                if (!m_parentBusinessModel.GetBMSettingValue("TKPHSettings", "PositionSystem", out positionSystem))
                {
                    positionSystem = "MINEGRID";
                }

                List<MaterialMovementCycle> cycles = null;
                GetMaterialMovementCycles(startTime, endTime, tonneMeasureCode, null, null, null, out cycles);
                // Boundaries are the range start, each matching cycle's dump time, then the range
                // end, and each segment starts one second after its previous boundary. For
                // example, with a start of 08:00, dumps at 08:20 and 08:45 and an end of 09:00,
                // the segments are 08:00:01–08:20, 08:20:01–08:45 and 08:45:01–09:00.
                List<DateTime> cycleTimes = new List<DateTime>();
                cycleTimes.Add(startTime);
                foreach (MaterialMovementCycle cycle in cycles)
                {
                    cycleTimes.Add(cycle.DumpTime);
                }
                cycleTimes.Add(endTime);
                for (int i = 1; i < cycleTimes.Count; i++)
                {
                    CalculateTKPHPerCycle(tonneMeasureCode, positionSystem, cycleTimes[i - 1].AddSeconds(1.0d), cycleTimes[i], ref tkByMeasureCode);
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError(TraceCategory.DataPersistence, "Error getting current TKPH value: " + ex.ToString());
                return;
            }
        }

        /// <summary>
        /// Computes one segment's contribution for every key in tkPerMeasCode. The segment is split
        /// at the load time into unladen travel (start to load) and laden travel (load to end).
        /// Only the first cycle found in the segment is used.
        /// </summary>
        private void CalculateTKPHPerCycle(string tonneMeasureCode, string positionSystem, DateTime cycleStart, DateTime cycleEnd, 
            ref SortedList<string, double> tkPerMeasCode)
        {
            try
            {
                double tkph = 0.0d;
                List<MaterialMovementCycle> cycles = null;
                GetMaterialMovementCycles(cycleStart, cycleEnd, tonneMeasureCode, null, null, null, out cycles);
                DateTime loadTime = cycleStart;
                double loadedPayload = 0.0d;
                // With no cycle in the segment, the load time becomes the segment end, so all
                // distance counts as unladen and the payload stays zero.
                if (cycles.Count == 0)
                {
                    loadTime = cycleEnd;
                }
                else
                {
                    MaterialMovementCycle cycle = cycles[0];
                    loadedPayload = cycle.ReportedQuantity;
                    // A cycle with no loads is treated as loaded at the midpoint. For example, a
                    // segment from 08:00 to 08:20 gives a load time of 08:10.
                    if (cycle.Loads.Count == 0)
                    {
                        TimeSpan duration = cycleEnd - cycleStart;
                        loadTime = cycleStart.AddTicks(duration.Ticks / 2);
                    }
                    else
                    {
                        loadTime = cycle.Loads[0].LoadTime;
                    }
                }
                double cycleDistanceUnladen = this.m_positionData.GetDistanceTravelled(cycleStart, loadTime, positionSystem, DistanceConverter.DistanceMeasures.Kilometres);
                double cycleDistanceLaden = this.m_positionData.GetDistanceTravelled(loadTime, cycleEnd, positionSystem, DistanceConverter.DistanceMeasures.Kilometres);
                // The empty mass is read one second after the segment start, and the laden mass
                // adds the cycle's reported quantity. For example, an empty mass of 150 with a
                // payload of 220 gives 370.
                double cycleMass = this.GetTotalMass(cycleStart.AddSeconds(1.0d), tonneMeasureCode);
                double cycleMassLaden = loadedPayload + cycleMass;
                TimeSpan cyDuration = cycleEnd - cycleStart;
                // The keys are copied first because assigning to a SortedList value during
                // enumeration of its Keys would invalidate the enumerator.
                List<string> keys = new List<string>(tkPerMeasCode.Keys);
                foreach (string key in keys)
                {
                    switch (key)
                    {
                        // "TKPH" and "TONKM" use the same calculation. Any other key adds 0.0 and
                        // raises a debug assertion.
                        case "TKPH":
                            tkph = CalculateSimpleTKPH(cycleDistanceUnladen, cycleMass, cycleDistanceLaden, cycleMassLaden, cyDuration);
                            break;
                        case "TONKM":
                            tkph = CalculateSimpleTKPH(cycleDistanceUnladen, cycleMass, cycleDistanceLaden, cycleMassLaden, cyDuration);
                            break;
                        case "MichRealSiteTKPH":
                            tkph = CalculateMichelinRealSiteTKPH(cycleEnd, loadedPayload, cycleDistanceLaden + cycleDistanceUnladen, cyDuration);
                            break;
                        default:
                            tkph = 0.0d;
                            MMDebug.Assert(false, "Unrecognised TKPH measure code.");
                            break;
                    }
                    // Values are added to the running total, so repeated calls across segments
                    // accumulate.
                    if (tkPerMeasCode.ContainsKey(key))
                    {
                        tkPerMeasCode[key] += tkph;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Passes the inputs to TKPHCalculations.CalculatePITRAMTKPH in a different order from this
        /// method's parameters: laden mass, unladen mass, unladen distance, then laden distance.
        /// Keep this order when editing either signature.
        /// </summary>
        private double CalculateSimpleTKPH(double unladenDistanceKms, double unladenMassTonnes, 
            double ladenDistanceKms, double ladenMassTonnes, TimeSpan totalCycleDuration)
        {
            double cycleTKPH = 0.0d;
            try
            {
                cycleTKPH = TKPHCalculations.CalculatePITRAMTKPH(ladenMassTonnes, unladenMassTonnes, unladenDistanceKms, ladenDistanceKms, totalCycleDuration);
            }
            catch(Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                throw;
            }
            return cycleTKPH;
        }

        /// <summary>
        /// Reads the ambient temperature from the parent model at queryTime, defaulting to 20.0
        /// with a traced error when it is missing. The front and rear unladen tyre tonnes are read
        /// from this equipment's own attributes. The caller passes the segment end as queryTime and
        /// the combined laden and unladen distance.
        /// </summary>
        private double CalculateMichelinRealSiteTKPH(DateTime queryTime, double payloadTonnes, double distanceKms, TimeSpan cycleDuration)
        {
            double cycleTKPH = 0.0d;

            double ambientTemp = 0.0d;
            double frontTyreUnladenTonnes = 0.0d;
            double rearTyreUnladenTonnes = 0.0d;
            try
            {
                if (!m_parentBusinessModel.GetAttributeValue(queryTime, "AmbientTemperature", out ambientTemp))
                {
                    MMTrace.TraceError(TraceCategory.DataPersistence, "No ambient temperature defined at " + queryTime.ToShortDateString() + " " + queryTime.ToShortTimeString());
                    ambientTemp = 20.0d;
                }
                GetAttributeValue(queryTime, "FrontTyreUnladenTonnes", out frontTyreUnladenTonnes);
                GetAttributeValue(queryTime, "RearTyreUnladenTonnes", out rearTyreUnladenTonnes);

                cycleTKPH = TKPHCalculations.CalculateRealSiteTKPH(payloadTonnes, distanceKms, cycleDuration, frontTyreUnladenTonnes, rearTyreUnladenTonnes, ambientTemp);
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                throw;
            }
            return cycleTKPH;
        }

        /// <summary>
        /// Computes a rolling average over the timeFrame hours ending at queryTime and caches it.
        /// It returns false when there is no parent model, no quantity measure code is configured,
        /// or an exception occurs. A missing or non-positive AverageTKPHTimeframeHours setting
        /// becomes one hour.
        /// </summary>
        public bool CalculateTKPHAveragePerHour(DateTime queryTime)
        {
            try
            {
                // If no BM publsihed to BMGateway, this object will be null.
                if (m_parentBusinessModel == null)
                {
                    return false;
                }

                // begin
                // Retrieve relevant parameter values
                double timeFrame = 0.0d;
                string tonneMeasureCode = "";
                string positionSystem = "";
                if (!m_parentBusinessModel.GetBMSettingValue("TKPHSettings", "AverageTKPHTimeframeHours", out timeFrame))
                {
                    timeFrame = 1.0d;
                }
                if (!m_parentBusinessModel.GetBMSettingValue("TKPHSettings", "QuantityMeasureCode", out tonneMeasureCode))
                {
                    return false;
                }
                if (!m_parentBusinessModel.GetBMSettingValue("TKPHSettings", "PositionSystem", out positionSystem))
                {
                    positionSystem = "MINEGRID";
                }
                if (timeFrame <= 0)
                {
                    timeFrame = 1.0d;
                }

                DateTime startTime = queryTime.AddHours(-1.0d * timeFrame);
                DateTime endTime = queryTime;
                List<MaterialMovementCycle> cycles = null;
                GetMaterialMovementCycles(startTime, endTime, tonneMeasureCode, null, null, null, out cycles);
                // Boundaries are the window start, then each cycle's load time followed by its
                // dump time, then the window end. Distance is summed over each pair of
                // neighbouring boundaries.
                List<DateTime> cycleTimes = new List<DateTime>();
                cycleTimes.Add(startTime);
                List<MaterialMovementCycle.CycleLoads> loads = null;
                DateTime loadTime = DateTime.MinValue;
                TimeSpan duration = TimeSpan.MinValue;
                foreach (MaterialMovementCycle cycle in cycles)
                {
                    loads = cycle.Loads;
                    // A cycle without loads is treated as loaded midway between its previous dump
                    // and its dump. For example, a previous dump at 08:00 and a dump at 08:30 give
                    // 08:15.
                    if (loads == null || loads.Count == 0) // no loads
                    {
                        duration = cycle.DumpTime - cycle.PreviousDumpTime;
                        loadTime = cycle.PreviousDumpTime.AddTicks(duration.Ticks / 2);
                    }
                    else
                    {
                        loadTime = loads[0].LoadTime;
                    }
                    // A load time at or before the window start is left out, so the first interval
                    // never begins before startTime.
                    if (loadTime > startTime)
                    {
                        cycleTimes.Add(loadTime);
                    }
                    cycleTimes.Add(cycle.DumpTime);
                }
                cycleTimes.Add(endTime);

                double tkh = 0.0d;
                DateTime tkphWindowStartTime = DateTime.MinValue;
                DateTime tkphWindowEndTime = DateTime.MinValue;
                double distance = 0.0d;
                double mass = 0.0d;
                for (int i = 1; i < cycleTimes.Count; i++)
                {
                    tkphWindowStartTime = cycleTimes[i - 1];
                    tkphWindowEndTime = cycleTimes[i];
                    distance = this.m_positionData.GetDistanceTravelled(tkphWindowStartTime, tkphWindowEndTime, positionSystem, DistanceConverter.DistanceMeasures.Kilometres);
                    // Mass is read at queryTime for every interval, so the sum equals total
                    // distance times that one mass. For example, 30 km at 200 t over a two-hour
                    // window gives 6000 / 2 = 3000.
                    mass = this.GetTotalMass(queryTime, tonneMeasureCode);
                    tkh += distance * mass;
                }
                duration = endTime - startTime;
                if (duration.TotalHours > 0)
                {
                    tkh /= duration.TotalHours;
                }
                else
                {
                    tkh = 0.0d;
                }

                //end

                bool changed = false;
                // The value is compared and stored under the lock shared with
                // GetTKPHAveragePerHour. The notification is raised outside the lock, and only
                // when the value actually changed.
                lock (m_TKPHSyncObject)
                {
                    changed = (m_currentTKPHValue != tkh);
                    m_currentTKPHValue = tkh;
                }

                if (changed)
                {
                    //re-use otehr event, don't own our own
                    BusinessModelChangeNotification notification = new BusinessModelChangeNotification(BusinessModelDataElement.measure,
                        queryTime, false, false, false, 444L);
                 
                    RaiseBusinessObjectChangedEvent(notification);
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError(TraceCategory.DataPersistence, "Error reading average TKPH");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the named threshold from the equipment's tyre type attribute. It returns false,
        /// with the threshold left at 0.0, when the read fails or throws.
        /// </summary>
        public bool GetTKPHMaximumThreshold(DateTime queryTime, out double threshold)
        {
            threshold = 0.0d;
            try
            {
                return GetTyreTypeAttribute(queryTime, "MaximumThreshold", out threshold);
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError(TraceCategory.DataPersistence, "Error reading maximum tkph threshold");
            }
            return false;
        }

        /// <summary>
        /// Same as the maximum threshold, but reads the amber alert value.
        /// </summary>
        public bool GetTKPHAmberAlertThreshold(DateTime queryTime, out double threshold)
        {
            threshold = 0.0d;
            try
            {
                return GetTyreTypeAttribute(queryTime, "AmberAlertThreshold", out threshold);
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError(TraceCategory.DataPersistence, "Error reading amber alert tkph threshold");
            }
            return false;
        }

        /// <summary>
        /// Same as the maximum threshold, but reads the red alert value.
        /// </summary>
        public bool GetTKPHRedAlertThreshold(DateTime queryTime, out double threshold)
        {
            threshold = 0.0d;
            try
            {
                return GetTyreTypeAttribute(queryTime, "RedAlertThreshold", out threshold);
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError(TraceCategory.DataPersistence, "Error reading red alert tkph threshold");
            }
            return false;
        }
        #endregion
        #endregion
    }
}
