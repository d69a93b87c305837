using System;
using System.Collections;
using System.Collections.Generic;
using CompactFormatter.Attributes;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;


namespace Lanbedex.Dralelix.BusinessObjectModel
{
	#region BusinessObjectEquipment

	// --------------------------------------------------------------------------------------
	// BusinessObjectEquipment - partial class
	// --------------------------------------------------------------------------------------
	[System.Serializable]
	[CompactFormatter.Attributes.SerializableAttribute]
	public partial class BusinessObjectEquipment : BusinessObject, IBusinessObjectEquipment
	{
		#region Private Data Fields
		/// <summary>
		/// These fields are NonSerialized, so they exist only after construction; they are not
		/// restored when the object is deserialised.
		/// </summary>
		[NonSerialized]
		private BMContinuousLoadingData m_continuousLoadingEvents;
		[NonSerialized]
		private EventTimeLookupHashTable m_operatorQualificationViolations;
		[NonSerialized]
		private EventTimeLookupHashTable m_blockModelNotifications;

		[NonSerialized]
		private object m_TKPHSyncObject = new object();
		[NonSerialized]
		private double m_currentTKPHValue;
		#endregion

		#region Construction and Destruction
		public BusinessObjectEquipment()
			: base()
		{
			m_blockModelNotifications = new EventTimeLookupHashTable();
			m_operatorQualificationViolations = new EventTimeLookupHashTable();
			m_continuousLoadingEvents = new BMContinuousLoadingData();
			// double.MinValue marks that no TKPH value has been set yet.
			m_currentTKPHValue = double.MinValue;
		}
		#endregion

		#region IBusinessObject Implementation
		public override void InitialiseBusinessObject(BusinessModelValidationMessageManager validationMessageManager, BMGenerateMeasures generatedMeasureManager, BMZoneManager zoneManager, BMShiftRosterManager shiftRosterManager, BusinessModel bm, bool isLightweight, string tokenCode, bool raiseNotifications)
		{
			// Continuous loading data is initialised before the base class, because base
			// initialisation may already use it.
			m_continuousLoadingEvents.Initialise(isLightweight);
			base.InitialiseBusinessObject(validationMessageManager, generatedMeasureManager, zoneManager, shiftRosterManager, bm, isLightweight, tokenCode, raiseNotifications);
		}


		protected override IDataTokenReferenceGroup ThisDataTokenGroup
		{
			get { return m_parentBusinessModel.GetCachedDataTokenGroup("EQUIPMENT"); }
		}

		public override bool ReadReferenceData(IReferenceDataStore refDataStore)
		{
			try
			{
				// When there is no reference data, the description and abbreviation fall back to
				// "<Code> Desc".
				if (!CreateObjectFromReferenceData(refDataStore, "EQUIPMENT"))
				{
					m_displayName = Code + " Desc";
					m_abbreviation = m_displayName;
				}
    
				return base.ReadReferenceData(refDataStore);
			}
			catch( Exception ex )
			{
				// The error is traced and false is returned rather than thrown, so callers must
				// check the result.
				MMTrace.TraceError("Error loading reference data: " + ex.ToString());
			}

			return false;
		}


		protected override void SetupAttributesFromReferenceDataHierarchy()
		{
			IDataToken token = null;

			// Base attributes are read first, and then model, function and owner attributes are
			// read in that order on top of them, so a later token can overwrite values from an
			// earlier one.
			base.SetupAttributesFromReferenceDataHierarchy();

			// Read in attributes from Haul Equipment Model token
			CodeDescriptionPair equipmentModel = GetEquipmentModel();

			// The same token variable is reused; each lookup's result is used only when it returns
			// true.
			if (m_parentBusinessModel.GetTokenFromDataTokenGroup("EQUIPMENTMODEL", equipmentModel.Code, out token))
			{
				m_parentBusinessModel.ReadAttributesFromDataToken(token, m_attributeData);
			}


			// Read in attributes from Equipment Function token
			CodeDescriptionPair equipmentFunction = GetEquipmentFunction();

			if (m_parentBusinessModel.GetTokenFromDataTokenGroup("EQUIPMENTFUNCTION", equipmentFunction.Code, out token))
			{
				m_parentBusinessModel.ReadAttributesFromDataToken(token, m_attributeData);
			}


			// Read in attributes from Equipment Owner token
			CodeDescriptionPair equipmentOwner = GetEquipmentOwner();

			if (m_parentBusinessModel.GetTokenFromDataTokenGroup("EQUIPMENTOWNER", equipmentOwner.Code, out token))
			{
				m_parentBusinessModel.ReadAttributesFromDataToken(token, m_attributeData);
			}
		}


		public override BusinessObjectType Type
		{
			get { return BusinessObjectType.haulUnit; }
		}


		public override string TokenReferenceGroup
		{
			get
			{
				return "EQUIPMENT";
			}
		}

		//
		// Functions to register newly generated messages
		//
		public void LogOperatorQualificationViolation(long eventHashCode, string personCode, string roleCode, DateTime eventTime, bool overrideWasAllowed, 
			long editTimestamp)
		{
			try
			{
				// Create the message
				BMOperatorQualificationViolation opQualMsg = new BMOperatorQualificationViolation(eventTime, Code, personCode, roleCode, overrideWasAllowed, eventHashCode, editTimestamp, m_parentBusinessModel.BMClientId);

				// A repeat eventHashCode replaces the earlier violation, so edited events
				// overwrite their originals.
				lock(m_operatorQualificationViolations)
				{
					if (m_operatorQualificationViolations.ContainsKey(eventHashCode))
					{
						m_operatorQualificationViolations[eventHashCode] = opQualMsg;
					}
					else
					{
						m_operatorQualificationViolations.Add(eventHashCode, opQualMsg);
					}
	
					BusinessModelChangeNotification notifier = new BusinessModelChangeNotification(BusinessModelDataElement.userDefinedBusinessObjectDataElement, eventTime, false, false, false, eventHashCode);
					// The notification is raised while the violations lock is still held, so
					// handlers run under it.
					RaiseBusinessObjectChangedEvent(notifier);
				}

			}
			catch ( Exception exception )
			{
				MMDebug.Assert(false, exception.ToString());
				throw;
			}
		}

		public void AddMaterialMovementDumpedByMe(MovementDumped movement)
		{
			try
			{
				// MovementDataManager is the lock object shared by dumps, loads and quantity
				// updates, so they never interleave.
				lock(MovementDataManager)
				{
					MovementDataManager.AddMovementDumpedByHaulUnit(movement);

					List<MovementLoaded> loadEvents = null;
					// Looks 1 ms before the dump so the load being carried is found, not a state
					// that includes this dump. Example: a dump at 10:00:00.000 queries the load at
					// 09:59:59.999.
					DateTime queryDelta = movement.EventDateTime.AddMilliseconds(-1);
					MovementDataManager.GetCurrentLoad(queryDelta, movement.MeasureCode, out loadEvents);

					// if we are able to deterimine the starting time of the load the truck was transporting,
					// (as opposed to the the time of the loading event)
					// then use that time for updating the material movement tree
					DateTime treeUpdateTime = movement.EventDateTime;
					if (loadEvents != null && loadEvents.Count > 0)
					{
						// The first load event's time is used as the start of the carried load, so
						// the tree is updated at load time, not dump time.
						treeUpdateTime = loadEvents[0].EventDateTime;
					}

					// update the movements tree of the currently allocated what-ever-it-is
					// with the quantity
					IBusinessObject allocatedObject = null;
					GetPrimaryAllocation(treeUpdateTime, ref allocatedObject);
					if (allocatedObject != null)
					{
						((BusinessObject)allocatedObject).NotifyThatMaterialMovementsTreeHasChanged(treeUpdateTime, 
							false, 
							movement.IsEditedEvent, 
							movement.IsLocallyGeneratedEvent, 
							movement.EventHashCode
							);
					}
				}

				// Raised outside the MovementDataManager lock, after the dump is stored and the
				// allocated object is notified.
				BusinessModelChangeNotification notif = new BusinessModelChangeNotification(BusinessModelDataElement.materialMovement, movement.EventDateTime, false, movement.IsEditedEvent, movement.IsLocallyGeneratedEvent, movement.EventHashCode);
				notif.SetParameter(BusinessModelChangeNotification.ParameterName.measureCode, movement.MeasureCode);
				RaiseBusinessObjectChangedEvent(notif);

				m_realTimeServerState.AddMovementDumped(movement);
			}
			// we still need to continue to next branch, regardless of the exception, so catch, trace and rethrow
			catch (Exception ex)
			{
				MMTrace.TraceError(TraceCategory.FDCLOAnalysis, "Error while processing material movement dumped event: " + ex.ToString());
				throw;
			}
		}

		public void AddMaterialMovementLoadedOntoMe(MovementLoaded movement)
		{
			lock(MovementDataManager)
			{
				MovementDataManager.AddMovementLoadedOnToHaulUnit(movement);
			}

			// Loads and quantity updates raise the same MovementDumped notification element as
			// dumps.
			BusinessModelChangeNotification notif = new BusinessModelChangeNotification(BusinessModelDataElement.materialMovement, movement.EventDateTime, false, movement.IsEditedEvent, movement.IsLocallyGeneratedEvent, movement.EventHashCode);
			RaiseBusinessObjectChangedEvent(notif);
		}

		public void AddStartContinousLoadingCycleEvent(StartContinuousLoadEvent startLoading)
		{
			try
			{
				lock(m_continuousLoadingEvents)
				{
					m_continuousLoadingEvents.AddStartContinuousLoadingEvent(startLoading);
				}

				// The real-time server state is updated outside the lock and only after the local
				// store succeeded, because an exception skips it.
				m_realTimeServerState.AddStartContinuousLoadingEvent(startLoading);
			}
			catch ( Exception ex )
			{
				MMDebug.Assert(false);

				MMTrace.TraceError("Error logging START CONTINUOUS LOADING event for object " + Code + ": " + ex.ToString());
				throw;
			}
		}

		public void AddEndContinousLoadingCycleEvent(EndContinuousLoadEvent endLoading)
		{
			try
			{
				lock(m_continuousLoadingEvents)
				{
					m_continuousLoadingEvents.AddEndContinuousLoadingEvent(endLoading);
				}

				m_realTimeServerState.AddEndContinuousLoadingEvent(endLoading);
			}
			catch ( Exception ex)
			{
				MMDebug.Assert(false);

				MMTrace.TraceError("Error logging END CONTINUOUS LOADING event for object " + Code + ": " + ex.ToString());
				// Rethrowing with "throw ex" resets the stack trace, unlike the plain "throw" used
				// in the start-event handler.
				throw ex;
			}
		}

		public void SetCurrentMovementQuantity(MeasureReading quantity)
		{
			lock(MovementDataManager)
			{
				MovementDataManager.SetCurrentMovementQuantity(quantity);
			}

			BusinessModelChangeNotification notif = new BusinessModelChangeNotification(BusinessModelDataElement.materialMovement, quantity.EventDateTime, false, quantity.IsEditedEvent, quantity.IsLocallyGeneratedEvent, quantity.EventHashCode);
			RaiseBusinessObjectChangedEvent(notif);
		}

		#endregion

		#region IBusinessObjectReader Implementation

		public void GetEquipmentMeasureTransactions(Shift shift, out List<EquipmentMeasureTransaction> measureTransactions)
		{
			measureTransactions = null;

			// A null shift gives an empty list rather than null.
			if( shift == null )
			{
				measureTransactions = new List<EquipmentMeasureTransaction>();
				return;
			}

			GetEquipmentMeasureTransactions(shift.ShiftStartDateTime, shift.ShiftEndDateTime, out measureTransactions);
		}

		public void GetEquipmentMeasureTransactions(DateTime startDate, DateTime endDate, out List<EquipmentMeasureTransaction> measureTransactions)
		{
			// Do this to get around the accidental CVS source control merge that occurred
			// You need both these versions of the call... I'm pretty sure that the 4 arg
			// version is whats need everywhere but the code's not baselined so I can't tell
			// where might use the three argument version.
			//
			measureTransactions = null;
			GetEquipmentMeasureTransactions(startDate, endDate, out measureTransactions, true);
		}


		public void GetEquipmentMeasureTransactions(DateTime startDate, DateTime endDate, out List<EquipmentMeasureTransaction> measureTransactions, bool calculateShiftKey)
		{
			// The list is created before the try block, so callers get a non-null list even for an
			// empty range.
			measureTransactions = new List<EquipmentMeasureTransaction>();

			try
			{
				DateTime measureReadingTime = DateTime.MinValue;
				EquipmentMeasureTransaction measureRecord = null;
				IBusinessObjectLocation source = null;
				IBusinessObject currentAllocatedOccupant = null;
				IBusinessObjectPerson primaryOperator = null;
				SerializableDictionary<DateTime, string> cycleStatusHistory;


				lock(m_measureData)
				{
					// The list is inherently ordered by time
					// so we can exploit this fact to make the loop neater below
					//
					ArrayList measureReadingArray = m_measureData.GetMeasureReadingArray();

					foreach (MeasureReading measureReading in measureReadingArray)
					{
						measureReadingTime = measureReading.EventDateTime;


						// find the first shift measureArray index haven't examined yet
						// just skip over all measure reading before that event *in this shift*
						if (measureReadingTime >= startDate)
						{
							// don't process any measure reading from *after* this shift
							//
							if( measureReadingTime <= endDate )
							{
								// Construct the SWE object for this measure reading
								//
								// Optionally skip obtaining the "shift key" for every measure reading,
								// as it is the same for every shift-worth of measure reads.
								measureRecord = new EquipmentMeasureTransaction();
								measureRecord.OriginatingBusinessObject = Code;
								if (calculateShiftKey)
								{
									measureRecord.ShKey = GetShiftKey(measureReadingTime);
								}
								else
								{
									// Placeholder key used when the caller skips the per-reading
									// shift key lookup.
									measureRecord.ShKey = "0000000000";
								}
								measureRecord.EventDateTime = measureReadingTime;
								measureRecord.Equipment = Code;
								measureRecord.MeasureCode = measureReading.MeasureCode;
								measureRecord.MeasureValue = measureReading.MeasureValue;
								measureRecord.Destination = "--?--";
								measureRecord.Source = "--?--";

								GetAssignedLocation(measureReadingTime, ref source);
								if (source != null)
								{
									measureRecord.Source = source.Code;
								}

								// GetPrimaryStatus is dereferenced without a null test.
								measureRecord.PrimaryState = GetPrimaryStatus(measureReadingTime).Code;


								measureRecord.PrimaryEquipment = "--?--";
								GetPrimaryAllocation(measureReadingTime, ref currentAllocatedOccupant);
								if (currentAllocatedOccupant is IBusinessObjectEquipment)
								{
									measureRecord.PrimaryEquipment = currentAllocatedOccupant.Code;
								}

								measureRecord.PrimaryOperator = "--?--";
								if (GetPrimaryOperator(measureReadingTime, ref primaryOperator))
								{
									measureRecord.PrimaryOperator = primaryOperator.Code;
								}

								// Plain measure readings carry no cycle status history; only
								// dumped-movement records get one.
								cycleStatusHistory = null;
								measureRecord.CycleStatusChanges = cycleStatusHistory;

								// Add it to the output list
								//
								measureTransactions.Add(measureRecord);
							}
						}
					}
				}



				lock(m_movementData)
				{
					// The list is inherently ordered by time
					// so we can exploit this fact to make the loop neater below
					//
					ArrayList movementRecordArray = m_movementData.GetMovementsDumpedArray();
					// Each dumped movement's cycle history runs from the previous in-range dump
					// (or startDate for the first) up to this dump. Example: dumps at 07:10 and
					// 07:40 in a shift starting 06:00 get 06:00-07:10 and 07:10-07:40.
					DateTime dataRecordTime = startDate;
					List<StatusChangeEvent> cycleStatusChanges = null;

					foreach (MovementDumped movementRecord in movementRecordArray)
					{

						measureReadingTime = movementRecord.EventDateTime;


						// find the first shift measureArray index haven't examined yet
						// just skip over all measure reading before that event *in this shift*
						if (measureReadingTime >= startDate)
						{
							// don't process any measure reading from *after* this shift
							//
							if( measureReadingTime <= endDate )
							{
								// Construct the SWE object for this measure reading
								//
								measureRecord = new EquipmentMeasureTransaction();
								measureRecord.OriginatingBusinessObject = Code;
								// Dumped-movement records always compute the shift key, whatever
								// calculateShiftKey says.
								measureRecord.ShKey = GetShiftKey(measureReadingTime);
								measureRecord.EventDateTime = measureReadingTime;
								measureRecord.Equipment = Code;
								measureRecord.MeasureCode = movementRecord.MeasureCode;
								measureRecord.MeasureValue = movementRecord.Quantity;
								// DestinationObject is dereferenced without a null test, so a dump
								// with no destination throws here and fails the whole query.
								measureRecord.Destination = movementRecord.DestinationObject.Code;
								measureRecord.Source = "--?--";

								GetAssignedLocation(measureReadingTime, ref source);
								if (source != null)
								{
									measureRecord.Source = source.Code;
								}

								measureRecord.PrimaryState = GetPrimaryStatus(measureReadingTime).Code;


								measureRecord.PrimaryEquipment = "--?--";
								GetPrimaryAllocation(measureReadingTime, ref currentAllocatedOccupant);
								if (currentAllocatedOccupant is IBusinessObjectEquipment)
								{
									measureRecord.PrimaryEquipment = currentAllocatedOccupant.Code;
								}

								measureRecord.PrimaryOperator = "--?--";
								if (GetPrimaryOperator(measureReadingTime, ref primaryOperator))
								{
									measureRecord.PrimaryOperator = primaryOperator.Code;
								}




								// add the history of status change events over this result transaction interval
								//
								cycleStatusHistory = new SerializableDictionary<DateTime, string>();

								// look for changes in the cycle category status
								//
								m_statusData.GetAllStatusChangeEvents("CYCLE", dataRecordTime, measureReadingTime, out cycleStatusChanges);
								// The history is sorted, and where two changes share a timestamp
								// the later one in sort order wins in the dictionary.
								cycleStatusChanges.Sort();

								foreach (StatusChangeEvent changeEvent in cycleStatusChanges)
								{
									if( cycleStatusHistory.ContainsKey(changeEvent.EventDateTime) )
									{
										cycleStatusHistory[changeEvent.EventDateTime] = changeEvent.StatusCode;
									}
									else
									{
										cycleStatusHistory.Add(changeEvent.EventDateTime, changeEvent.StatusCode);
									}
								}


								// Attach the history to the record
								//
								measureRecord.CycleStatusChanges = cycleStatusHistory;



								// Add it to the output list
								//
								measureTransactions.Add(measureRecord);

								// Only in-range dumps move the window start, so events before
								// startDate never shorten the first window.
								dataRecordTime = measureReadingTime;
							}
						}
					}

				} // lock( m_movementData )

			}
			catch( Exception queryException)
			{
				MMDebug.Assert(false);

				MMTrace.TraceError("Error querying measure transactions for object " + Code + ": " + queryException.ToString());
				throw queryException;
			}
		}


		protected override void GetEquipmentMeasureTransactions(BusinessObjectQueryEquipmentMeasureTransactions queryObject)
		{
			try
			{
				List<EquipmentMeasureTransaction> measureTransactions = null;

				GetEquipmentMeasureTransactions(queryObject.StartDateTime, queryObject.EndDateTime, out measureTransactions);

				// Make the queryObject result compatible (yuck)
				ArrayList measureTransactionsResult = new ArrayList(measureTransactions);
				queryObject.SetResult(measureTransactionsResult);
			}
			catch( Exception queryException )
			{
				MMDebug.Assert(false);

				MMTrace.TraceError("Error querying measure transactions for object " + Code + ": " + queryException.ToString());
				throw;
			}
		}



		private void ConstructAlloctnTransactionObject(IBusinessEvent businessEvent, out AlloctnMeasureTransaction alloctnRecord)
		{
			CodeDescriptionPair cdpLookup = null;

			// Construct the SWE object for this alloctnob ausn record
			//

			string shiftKey = "";
			string primaryState = "";
			string destination = "";
			string primaryOperator = "";
			string primaryEquipment = "";
			string source = "";
			string measure = "";
			string material = "";
			// Allocation state uses the exclusive PRIMARY status category.
			string exclusiveStatusCategory = "PRIMARY"; //Hardcoded for now


			DateTime eventDateTime = businessEvent.EventDateTime;

			shiftKey = GetShiftKey(eventDateTime);
			DateTime exclStatusChangeTime = DateTime.MinValue;
			primaryState = GetExclusiveStatus(exclusiveStatusCategory, eventDateTime, out exclStatusChangeTime).Code;
			// GetAssignedDestination and GetPrimaryOperator results are dereferenced directly,
			// unlike the equipment, location and material lookups, which fall back to "--?--".
			destination = GetAssignedDestination(eventDateTime).Code;

			primaryOperator = GetPrimaryOperator(eventDateTime).Code;
			cdpLookup = GetPrimaryEquipment(eventDateTime);
			if (cdpLookup == null)
			{
				primaryEquipment = "--?--";
			}
			else
			{
				primaryEquipment = cdpLookup.Code;
			}

			cdpLookup = GetLocation(eventDateTime);
			if (cdpLookup == null)
			{
				source = "--?--";
			}
			else
			{
				source = cdpLookup.Code;
			}

			cdpLookup = GetMaterial(eventDateTime);
			if (cdpLookup == null)
			{
				material = "--?--";
			}
			else
			{
				material = cdpLookup.Code;
			}


			// Allocation records never carry a measure code of their own; measures are attached
			// later as MeasureTransactions.
			measure = "--?--";

			alloctnRecord = new AlloctnMeasureTransaction(
												  eventDateTime, 
												  Code,
												  shiftKey,
												  source, 
												  measure, 
												  destination,
												  material, 
												  primaryState, 
												  primaryEquipment, 
												  primaryOperator);
	
		}

		protected override void GetAlloctnMeasureTransactions(BusinessObjectQueryAlloctnMeasureTransactions queryObject)
		{
			try
			{
				List<AlloctnMeasureTransaction> alloctnRecords = new List<AlloctnMeasureTransaction>();
				List<IBusinessEvent> possibleEvents = new List<IBusinessEvent>();

				AlloctnMeasureTransactionGetPossibleEventTimes(queryObject.StartDateTime, queryObject.EndDateTime, possibleEvents);
				AlloctnMeasureTransactionsConstructAlloctnRecords(alloctnRecords, possibleEvents);

				AlloctnMeasureTransaction lastSeenRecordAndStateCache = null;
				// Movements are processed before measures, and both share
				// lastSeenRecordAndStateCache, so the order of these two calls matters.
				AlloctnMeasureTransactionsProcessMovements(queryObject, alloctnRecords, ref lastSeenRecordAndStateCache);
				AlloctnMeasureTransactionProcessMeasures(queryObject, alloctnRecords, ref lastSeenRecordAndStateCache);

				//
				// Repairs
				//		

				// Add the repair status changes interval - start at the end
				// and work backwards, maintaining the stack of repair status change events that this SWE
				// is responsible for.
				DateTime higherBound = queryObject.EndDateTime;

				AlloctnMeasureTransaction alloctnRecord = null;
				List<StatusChangeEvent> repairStatusChanges = null;


				// Walks backwards so each record's repair history covers only its own interval,
				// from its event time up to the next record's time (or the query end for the last
				// one). Example: records at 06:00 and 09:00 with query end 12:00 get 06:00-09:00
				// and 09:00-12:00.
				for (int j = (alloctnRecords.Count - 1); j >= 0; j--)
				{
					alloctnRecord = alloctnRecords[j];


					// add the status history to the record
					SerializableDictionary<DateTime, string> repairStatusHistory = new SerializableDictionary<DateTime, string>();

					m_statusData.GetAllStatusChangeEvents("REPAIR", alloctnRecord.EventDateTime, higherBound, out repairStatusChanges);
					repairStatusChanges.Sort();


					// Attach the history to the record
					foreach (StatusChangeEvent changeEvent in repairStatusChanges)
					{
						if( repairStatusHistory.ContainsKey(changeEvent.EventDateTime) )
						{
							repairStatusHistory[changeEvent.EventDateTime] = changeEvent.StatusCode;
						}
						else
						{
							repairStatusHistory.Add(changeEvent.EventDateTime, changeEvent.StatusCode);
						}
					}

					alloctnRecord.RepairStatusChanges = repairStatusHistory;

					// The next, earlier record stops at this record's start.
					higherBound = alloctnRecord.EventDateTime;
				}




				//
				// Now merge back together alloctn records.
				// 

				List<AlloctnMeasureTransaction> alloctnRecordsMerged = new List<AlloctnMeasureTransaction>();

				AlloctnMeasureTransaction candidateRecord = null;
				bool mergeComplete = false;

				// Folds each record into the previous kept record when every field but Destination
				// matches and at least one side's Destination is "--?--"; otherwise the record is
				// kept as-is. Records must already be in time order, so only neighbours merge.
				for (int i = 0; i < alloctnRecords.Count; i++)
				{
					mergeComplete = true;
					AlloctnMeasureTransaction currentRecord = alloctnRecords[i];

					if (candidateRecord != null)
					{
						if ((candidateRecord.Equipment == currentRecord.Equipment) &&
							(candidateRecord.Material == currentRecord.Material) &&
							(candidateRecord.PrimaryEquipment == currentRecord.PrimaryEquipment) &&
							(candidateRecord.PrimaryOperator == currentRecord.PrimaryOperator) &&
							(candidateRecord.PrimaryState == currentRecord.PrimaryState) &&
							(candidateRecord.ShKey == currentRecord.ShKey) &&
							(candidateRecord.Source == currentRecord.Source)
							)
						{
							// a matching record with an unknown destination is merged into the prior one
							if ((candidateRecord.Destination == "--?--") ||
								(currentRecord.Destination == "--?--"))
							{
								mergeComplete = false;
							}
						}

						if (mergeComplete)
						{
							// Copy the current record over as-is
							alloctnRecordsMerged.Add(currentRecord);
						}
						else
						{
							// merge this unknown destination transaction
							// into the prior one

							// copy over any "?" destination data
							if (currentRecord.Destination != "--?--")
							{
								candidateRecord.Destination = currentRecord.Destination;
							}

							// Update the list of PMMs
							foreach (MeasureTransaction pmm in currentRecord.MeasureTransactions)
							{
								candidateRecord.MeasureTransactions.Add(pmm);
							}

							foreach(KeyValuePair<DateTime, string> historyPair in currentRecord.RepairStatusChanges)
							{
								// Dictionary.Add throws if the merged record already holds a
								// repair status change at the same time.
								candidateRecord.RepairStatusChanges.Add(historyPair.Key, historyPair.Value);
							}



							// Update the array 
							alloctnRecordsMerged[alloctnRecordsMerged.Count - 1] = candidateRecord;

						}


						// top of loop
						candidateRecord = alloctnRecordsMerged[(alloctnRecordsMerged.Count - 1)];


					}
					else
					{
						candidateRecord = currentRecord;
						alloctnRecordsMerged.Add(candidateRecord);
					}
				}

				// set the query results
				queryObject.SetResult( new ArrayList(alloctnRecordsMerged) );
			}
			catch( Exception queryException )
			{
				MMDebug.Assert(false);
				MMTrace.TraceError("Error querying measure transactions for object " + Code + ": " + queryException.ToString());
				throw;
			}
		}
		#endregion
	}
	#endregion
}
