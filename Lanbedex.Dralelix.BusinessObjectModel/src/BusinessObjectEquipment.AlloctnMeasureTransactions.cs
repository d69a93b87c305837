/*
 * Builds the list of allocation-measure transactions for one piece of equipment over a query
 * window and attaches its measures to it. One method turns business events into allocation
 * transactions, drops consecutive duplicates and fills an unknown destination on the first one
 * from earlier events. The two processing methods walk such a list in ascending EventDateTime
 * order and attach each measure reading or dump event to the last transaction at or before its
 * time. Dump events can split a transaction when the destination changes, and they carry cycle
 * state times, status changes and tonne-kilometre figures. The processing methods lock their data
 * store while reading, each method traces and rethrows any exception, and the ref argument is left
 * holding the last parent matched.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using System.Windows;
using CompactFormatter.Attributes;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	public partial class BusinessObjectEquipment : BusinessObject, Lanbedex.Dralelix.BusinessObjectModel.Interfaces.IBusinessObjectEquipment
	{
	/// <summary>
	/// Attaches measure readings in the query window to their allocation transaction: SMU-type
	/// readings go into SMUReadings with their absolute value, and all other readings become plain
	/// measure transactions.
	/// </summary>
	private void AlloctnMeasureTransactionProcessMeasures(BusinessObjectQueryAlloctnMeasureTransactions queryObject, List<AlloctnMeasureTransaction> alloctnMeasureTransactions, ref AlloctnMeasureTransaction parentTransaction)
	{
		try
		{
			MeasureTransaction measureTransaction = null;
			// Codes of measure definitions whose MeasureType is "SMU"; readings with these codes
			// are stored as SMU readings instead of measure transactions.
			List<string> smuMeasureCodes = new List<string>();
			List<BMMeasureDefinition> measureDefs = null;
			GetValidMeasureDefinitions(out measureDefs);
			foreach (BMMeasureDefinition measureDef in measureDefs)
			{
				if (measureDef.MeasureType == "SMU")
				{
					smuMeasureCodes.Add(measureDef.MeasureCode.Code);
				}
			}
			// Held for the whole loop so GetAbsoluteReading sees the same readings that are being
			// iterated.
			lock (m_measureData)
			{
				// add any measures that don't have a material association (ie. measures other than tonnes or count - tonne kilo metres, SMU, fuel, etc)
				ArrayList measureReadings = m_measureData.GetMeasureReadingArray();
				List<SMUMeasure> smuMeasures = new List<SMUMeasure>();
				double smuMeasureAbsoluteValue = 0.0;
				foreach (MeasureReading measureReading in measureReadings)
				{
					// Cleared for each reading, so it holds at most the one SMU entry for the
					// current reading when it is appended below.
					smuMeasures.Clear();
					// ignore measures that occurred outside our required timeframe
					if ((measureReading as IBusinessEvent).EventDateTime < queryObject.StartDateTime | (measureReading as IBusinessEvent).EventDateTime > queryObject.EndDateTime) continue;
					// find the material state transaction that refers to this measure reading
					parentTransaction = null;
					// Picks the last transaction whose time is not after the reading; the early
					// break relies on the list being in ascending time order. Example:
					// transactions at 08:00, 09:00 and 10:00 with a reading at 09:30 give the
					// 09:00 transaction.
					foreach (AlloctnMeasureTransaction alloctnTransaction in alloctnMeasureTransactions)
					{
						if (alloctnTransaction.EventDateTime > (measureReading as IBusinessEvent).EventDateTime) break;
						parentTransaction = alloctnTransaction;
					}
					// Readings that come before the first transaction have no parent and are
					// dropped.
					if (parentTransaction == null) continue;
					// log the transaction as a measure of 'smu'
					if (smuMeasureCodes.Contains(measureReading.MeasureCode))
					{
						smuMeasureAbsoluteValue = m_measureData.GetAbsoluteReading(measureReading);
						smuMeasures.Add(new SMUMeasure((measureReading as IBusinessEvent).EventDateTime, measureReading.MeasureCode, measureReading.MeasureValue, smuMeasureAbsoluteValue));
					}
					else if ((measureReading as IBusinessEvent).EventDateTime >= queryObject.StartDateTime & (measureReading as IBusinessEvent).EventDateTime <= queryObject.EndDateTime)
					{
						// Plain readings carry no position reading, unlike dump measures.
						measureTransaction = new MeasureTransaction(measureReading.MeasureCode, measureReading.MeasureValue, (measureReading as IBusinessEvent).EventDateTime, null);
						parentTransaction.MeasureTransactions.Add(measureTransaction);
					}

					// SMUReadings is created on first use and appended to afterwards; for a
					// non-SMU reading the copied list is empty and changes nothing.
					if (parentTransaction.SMUReadings == null)
					{
						parentTransaction.SMUReadings = new List<SMUMeasure>(smuMeasures);
					}
					else
					{
						parentTransaction.SMUReadings.AddRange(new List<SMUMeasure>(smuMeasures));
					}
				}
			}
		}
		catch (Exception e)
		{
			// Failures are traced with the object code and rethrown, so the caller still sees the
			// exception.
			MMDebug.Assert(false);
			MMTrace.TraceError("PROCESSMEASURES - Error querying measure transactions for object " + Code + ": " + e.ToString());
			throw;
		}
	}
	/// <summary>
	/// Attaches dump events in the query window to their allocation transactions, splitting a
	/// transaction when its destination disagrees with a dump. Each dump is recorded with its cycle
	/// state times, status changes and tonne-kilometre measures.
	/// </summary>
	private void AlloctnMeasureTransactionsProcessMovements(BusinessObjectQueryAlloctnMeasureTransactions queryObject, List<AlloctnMeasureTransaction> alloctnMeasureTransactions, ref AlloctnMeasureTransaction parentTransaction)
	{
		try
		{
			List<CodeDescriptionPair> tkmMeasures = null;
			// Tonne-kilometre measure codes; when any are defined, each dump also gets one
			// calculated measure per code.
			m_parentBusinessModel.GetDefinedTonneKilometreMeasureCodes(out tkmMeasures);
			MeasureTransaction measureTransaction = null;
			List<MovementDumped> dumpsLoadedByMe = new List<MovementDumped>();
			List<MovementDumped> allDumpEvents = new List<MovementDumped>();
			lock (m_movementData)
			{
				m_movementData.GetDumpsLoadedByMe(queryObject.StartDateTime, queryObject.EndDateTime, out dumpsLoadedByMe);
				m_movementData.GetDumpEvents(queryObject.StartDateTime, queryObject.EndDateTime, out allDumpEvents);
				List<long> allDumpEventHashCodes = new List<long>();
				// Orders all dumps by MovementDumped's default comparison; SortedList.Add throws
				// if two events compare equal.
				SortedList<MovementDumped, bool> dumpsInDateRO = new SortedList<MovementDumped, bool>();// if the flag (value) is true then the transaction happened on this unit
				foreach (MovementDumped md in allDumpEvents)
				{
					// Event hash codes of this unit's own dumps, used to avoid listing a dump
					// twice when it is also one this unit loaded.
					if (!allDumpEventHashCodes.Contains(md.EventHashCode))
						allDumpEventHashCodes.Add(md.EventHashCode);
					dumpsInDateRO.Add(md, true);
				}
				// Dumps this unit loaded that are not among its own dump events are tracked with a
				// false flag, meaning another unit performed them.
				foreach (MovementDumped md in dumpsLoadedByMe)
				{
					if (!allDumpEventHashCodes.Contains(md.EventHashCode))
						dumpsInDateRO.Add(md, false);
				}
				DateTime fisrtDumpEventTime = queryObject.StartDateTime;
				// Skipping MinValue avoids the out-of-range error that AddMilliseconds(-1) would
				// raise on DateTime.MinValue.
				if (fisrtDumpEventTime > DateTime.MinValue)
					fisrtDumpEventTime = fisrtDumpEventTime.AddMilliseconds(-1.0);// this is a work around for when prior event and start event time are the same, I don't believe it would lead to incorrect honouring of start date criteria
				// Time of the last dump before the window, used as the cycle start for the first
				// dump of each material.
				DateTime previousDumpEventTime = m_movementData.GetPriorDumpEventTime(fisrtDumpEventTime);
				// Last processed dump time per material measure code; a later dump of the same
				// material starts its cycle there.
				Dictionary<string, DateTime> dictPreviousDumpOfThisMaterial = new Dictionary<string, DateTime>();
				List<StatusChangeEvent> statusChangeEvents = null;
				string measureCode = "";
				MovementDumped movementDumped = null;
				bool measurePerformedByThisObject = false;

				foreach (KeyValuePair<MovementDumped, bool> mdKVP in dumpsInDateRO)
				{
					movementDumped = mdKVP.Key;
					measurePerformedByThisObject = mdKVP.Value;
					// ignore transactions that occurred outside our required timeframe
					if ((movementDumped as IBusinessEvent).EventDateTime < queryObject.StartDateTime | (movementDumped as IBusinessEvent).EventDateTime > queryObject.EndDateTime) continue;

					// find the material state transaction that refers to this movement event
					parentTransaction = null;
					// Same parent lookup as for measure readings: the last transaction not after
					// the dump, assuming ascending order.
					foreach (AlloctnMeasureTransaction alloctnTransaction in alloctnMeasureTransactions)
					{
						if (alloctnTransaction.EventDateTime > (movementDumped as IBusinessEvent).EventDateTime) break;
						parentTransaction = alloctnTransaction;
					}
					if (parentTransaction == null) continue;

					// check the material state destination is set correctly
					measureCode = movementDumped.DestinationObject.Code;
					if (parentTransaction.Destination != measureCode)
					{
						// "--?--" marks a transaction whose destination is not yet known, so the
						// first dump fills it in.
						if (parentTransaction.Destination == "--?--")
						{
							// extend the material state transaction that contained this measure
							parentTransaction.Destination = measureCode;
						}
						else
						{
							// the current dump of this material was to a different destination, we need to create a new material state transaction that has the correct destination
							AlloctnMeasureTransaction alloctnTransactionNew = new AlloctnMeasureTransaction((movementDumped as IBusinessEvent).EventDateTime, Code, parentTransaction.ShKey, parentTransaction.Source, measureCode, parentTransaction.AssignedDestination, parentTransaction.Material, parentTransaction.PrimaryState, parentTransaction.PrimaryEquipment, parentTransaction.PrimaryOperator);
							// Inserting right after the parent keeps the list in time order,
							// because the next entry is already later than this dump; later dumps
							// then find the new transaction as their parent.
							int newIndex = alloctnMeasureTransactions.IndexOf(parentTransaction) + 1;
							alloctnMeasureTransactions.Insert(newIndex, alloctnTransactionNew);
							parentTransaction = alloctnTransactionNew;
						}
					}

					// create the dump transaction
					PositionReading positionReading = GetPosition("MINEGRID", (movementDumped as IBusinessEvent).EventDateTime);
					// A position is kept only if it was recorded for this same dump event, matched
					// by event hash code.
					if (positionReading != null && positionReading.EventHashCode != (movementDumped as IBusinessEvent).EventHashCode) positionReading = null;

					// Example: material A dumped at 10:00 and again at 10:40 gives the second dump
					// a cycle start of 10:00, while the first uses the prior dump time from before
					// the window.
					DateTime cycleStartTime = previousDumpEventTime;
					if (dictPreviousDumpOfThisMaterial.ContainsKey(movementDumped.MeasureCode))
					{
						cycleStartTime = dictPreviousDumpOfThisMaterial[movementDumped.MeasureCode];
					}
					measureTransaction = new MeasureTransaction(movementDumped.MeasureCode, movementDumped.Quantity, (movementDumped as IBusinessEvent).EventDateTime, positionReading);
					measureTransaction.MeasurePerformedByThisUnit = measurePerformedByThisObject;

					// get status changes
					SerializableDictionary<DateTime, string> dictStatChanges = new SerializableDictionary<DateTime, string>();
					statusChangeEvents = new List<StatusChangeEvent>();
					// Own dumps read this unit's CYCLE status changes over the cycle. Dumps by
					// another unit read that haul unit's changes from its previous dump, and the
					// list stays empty if the unit is not found.
					if (measurePerformedByThisObject)
					{
						m_statusData.GetAllStatusChangeEvents("CYCLE", cycleStartTime, (movementDumped as IBusinessEvent).EventDateTime, out statusChangeEvents);
					}
					else
					{
						IBusinessObjectEquipment assocUnit = null;
						BusinessObjectEquipment assocUnitMV = null;
						if (m_parentBusinessModel.GetBusinessObject(movementDumped.HaulUnit.Code, ref assocUnit))
						{
							assocUnitMV = assocUnit as BusinessObjectEquipment;
							DateTime assocPriorDumpEvent = DateTime.MinValue;

							// Stepping back one millisecond finds the haul unit's dump before this
							// one rather than this dump itself.
							assocPriorDumpEvent = assocUnitMV.m_movementData.GetPriorDumpEventTime(movementDumped.EventDateTime.AddMilliseconds(-1));

							assocUnitMV.m_statusData.GetAllStatusChangeEvents("CYCLE", assocPriorDumpEvent, (movementDumped as IBusinessEvent).EventDateTime, out statusChangeEvents);
						}
					}
					// Sorting means a later event at the same time overwrites an earlier one in
					// dictStatChanges, and it lets the state search below take the earliest match.
					statusChangeEvents.Sort();

					foreach (StatusChangeEvent sce in statusChangeEvents)
					{
						if (dictStatChanges.ContainsKey(sce.EventDateTime))
						{
							dictStatChanges[sce.EventDateTime] = sce.StatusCode;
						}
						else
						{
							dictStatChanges.Add(sce.EventDateTime, sce.StatusCode);
						}
					}
					// Every stage time defaults to the dump time and PreviousDumpTime to the cycle
					// start, so states with no status change collapse onto the dump.
					StandardCycleStateChangeTimes standardCycleStateChangeTimes = new StandardCycleStateChangeTimes();

					standardCycleStateChangeTimes.PreviousDumpTime = cycleStartTime;
					standardCycleStateChangeTimes.QueueTime = (movementDumped as IBusinessEvent).EventDateTime;
					standardCycleStateChangeTimes.LoadTime = (movementDumped as IBusinessEvent).EventDateTime;
					standardCycleStateChangeTimes.HaulTime = (movementDumped as IBusinessEvent).EventDateTime;
					standardCycleStateChangeTimes.QueueAtDumpTime = (movementDumped as IBusinessEvent).EventDateTime;

					string stateCode = "";
					DateTime previousStateChangeTime = cycleStartTime;
					List<string> stateCodes = new List<string>(new string[] { "QUEUEING", "LOADING", "HAULING", "QUEUE_AT_DUMP" });
					// States are searched in cycle order, and each search starts at the time of
					// the last state found, so a later stage cannot be matched before an earlier
					// one.
					for (int i = 0; i < 4; i++)
					{
						stateCode = stateCodes[i];
						foreach (StatusChangeEvent sce in statusChangeEvents)
						{
							// Only the first matching event at or after the previous state change
							// is used; the break at the end of this block stops the search for
							// this state.
							if (sce.EventDateTime >= previousStateChangeTime && sce.StatusCode == stateCode)
							{
								PositionReading statePositionReading = GetPosition("MINEGRID", sce.EventDateTime);
								if (statePositionReading != null && statePositionReading.EventHashCode != (sce as IBusinessEvent).EventHashCode) statePositionReading = null;
								previousStateChangeTime = sce.EventDateTime;
								switch (stateCode)
								{
									case "QUEUEING":
										standardCycleStateChangeTimes.QueuePosition = statePositionReading;
										standardCycleStateChangeTimes.QueueTime = sce.EventDateTime;
										break;
									case "LOADING":
										standardCycleStateChangeTimes.LoadPosition = statePositionReading;
										standardCycleStateChangeTimes.LoadTime = sce.EventDateTime;
										// Earlier stages are pulled back so they never follow a
										// later one. Example: no QUEUEING event leaves QueueTime
										// at the 10:30 dump time, then LOADING at 10:05 sets
										// LoadTime and also QueueTime to 10:05.
										if (standardCycleStateChangeTimes.QueueTime > sce.EventDateTime)
											standardCycleStateChangeTimes.QueueTime = sce.EventDateTime;
										break;
									case "HAULING":
										standardCycleStateChangeTimes.HaulPosition = statePositionReading;
										standardCycleStateChangeTimes.HaulTime = sce.EventDateTime;
										if (standardCycleStateChangeTimes.QueueTime > sce.EventDateTime)
											standardCycleStateChangeTimes.QueueTime = sce.EventDateTime;
										if (standardCycleStateChangeTimes.LoadTime > sce.EventDateTime)
											standardCycleStateChangeTimes.LoadTime = sce.EventDateTime;
										break;
									case "QUEUE_AT_DUMP":
										standardCycleStateChangeTimes.QueueAtDumpPosition = statePositionReading;
										standardCycleStateChangeTimes.QueueAtDumpTime = sce.EventDateTime;
										if (standardCycleStateChangeTimes.QueueTime > sce.EventDateTime)
											standardCycleStateChangeTimes.QueueTime = sce.EventDateTime;
										if (standardCycleStateChangeTimes.LoadTime > sce.EventDateTime)
											standardCycleStateChangeTimes.LoadTime = sce.EventDateTime;
										if (standardCycleStateChangeTimes.HaulTime > sce.EventDateTime)
											standardCycleStateChangeTimes.HaulTime = sce.EventDateTime;
										break;
								}
								break;
							}
						}
					}

					// Hauling units store the cycle on the main fields; loaders store it on the
					// loader fields and record which haul unit took the load, and the unused pair
					// is nulled.
					if (this.IsHaulingUnit())
					{
						measureTransaction.CycleStatusChanges = dictStatChanges;
						measureTransaction.StandardCycleStates = standardCycleStateChangeTimes;
						measureTransaction.LoaderCycleStatusChanges = null;
						measureTransaction.LoaderStandardCycleStates = null;
					}
					else
					{
						measureTransaction.HaulingUnit = movementDumped.HaulUnit.Code;
						measureTransaction.LoaderCycleStatusChanges = dictStatChanges;
						measureTransaction.LoaderStandardCycleStates = standardCycleStateChangeTimes;
						measureTransaction.CycleStatusChanges = null;
						measureTransaction.StandardCycleStates = null;
					}

					MeasureTransaction mt = null;
					// Every defined code starts at 0.0 and CalculateTKPH fills the values over the
					// cycle window; SortedList.Add throws if a code appears twice.
					if (tkmMeasures.Count > 0)
					{
						SortedList<string, double> calcedTKMs = new SortedList<string, double>();
						foreach (CodeDescriptionPair cdp in tkmMeasures)
						{
							calcedTKMs.Add(cdp.Code, 0.0);
						}
						CalculateTKPH(cycleStartTime, (movementDumped as IBusinessEvent).EventDateTime, ref calcedTKMs);
						foreach (KeyValuePair<string, double> kvp in calcedTKMs)
						{
							mt = new MeasureTransaction(kvp.Key, kvp.Value, (movementDumped as IBusinessEvent).EventDateTime, positionReading);

							parentTransaction.MeasureTransactions.Add(mt);
						}
					}
					// The dump measure is added after its tonne-kilometre measures.
					parentTransaction.MeasureTransactions.Add(measureTransaction);

					// Records this dump as the last one of its material, so the next dump of that
					// material starts its cycle here.
					if (dictPreviousDumpOfThisMaterial.ContainsKey(movementDumped.MeasureCode))
					{
						dictPreviousDumpOfThisMaterial[movementDumped.MeasureCode] = (movementDumped as IBusinessEvent).EventDateTime;
					}
					else
					{
						dictPreviousDumpOfThisMaterial.Add(movementDumped.MeasureCode, (movementDumped as IBusinessEvent).EventDateTime);
					}
				}


			}
		}
		catch (Exception e)
		{
			MMDebug.Assert(false);
			MMTrace.TraceError("PROCESSMOVEMENTS Error querying measure transactions for object " + Code + ": " + e.ToString());
			throw;
		}
	}
	/// <summary>
	/// Turns time-ordered business events into allocation transactions, skipping events at the same
	/// time as the previous one and omitting transactions identical to the previous one. It also
	/// back-fills an unknown destination on the first transaction built.
	/// </summary>
	private void AlloctnMeasureTransactionsConstructAlloctnRecords(List<AlloctnMeasureTransaction> alloctnMeasureTransactions, List<IBusinessEvent> eventTimes)
	{
		// Holds the previously built transaction; at first it is a default instance that all
		// comparisons are made against.
		AlloctnMeasureTransaction emptyTransaction = new AlloctnMeasureTransaction();
		DateTime eventTime = DateTime.MinValue;
		AlloctnMeasureTransaction alloctnTransaction = null;
		try
		{
			bool previousTransactionNotFound = true;
			foreach (IBusinessEvent businessEvent in eventTimes)
			{
				eventTime = businessEvent.EventDateTime;
				// An event at the same time as the previous one is skipped without building a
				// transaction.
				if (emptyTransaction.EventDateTime == eventTime) continue;

				ConstructAlloctnTransactionObject(businessEvent, out alloctnTransaction);

				// fix up "--?--" for first tranaction of the day
				if (alloctnTransaction.Destination == "--?--")
				{
					// Only the first built transaction looks back before its own time; later ones
					// keep "--?--" unless a dump fills it in later.
					if (previousTransactionNotFound)
					{
						MovementDumped md = m_movementData.GetLastDumpEvent(eventTime);
						if (md != null)
						{
							List<IBusinessEvent> possibleEvents = new List<IBusinessEvent>();
							// Gathers events in the window from the last dump before this event up
							// to the event itself.
							AlloctnMeasureTransactionGetPossibleEventTimes(md.EventDateTime, eventTime, possibleEvents);
							possibleEvents.Sort();
							// Newest first, so the nearest earlier transaction with a known
							// destination wins.
							possibleEvents.Reverse();
							AlloctnMeasureTransaction previousTransaction = null;

							foreach (IBusinessEvent possibleEvent in possibleEvents)
							{
								// Events at or after the current event are not earlier states and
								// are skipped.
								if (possibleEvent.EventDateTime >= eventTime) continue;
								ConstructAlloctnTransactionObject(possibleEvent, out previousTransaction);
								if (previousTransaction != null &&
									alloctnTransaction.ShKey == previousTransaction.ShKey &&
									alloctnTransaction.Source == previousTransaction.Source &&
									alloctnTransaction.Material == previousTransaction.Material &&
									alloctnTransaction.PrimaryState == previousTransaction.PrimaryState &&
									alloctnTransaction.PrimaryEquipment == previousTransaction.PrimaryEquipment &&
									alloctnTransaction.PrimaryOperator == previousTransaction.PrimaryOperator &&
									alloctnTransaction.AssignedDestination == previousTransaction.AssignedDestination)
								{
									// A match that also has "--?--" gives nothing to copy, so the
									// search goes on to older events; any difference in the key
									// fields stops it.
									if (previousTransaction.Destination != "--?--")
									{
										alloctnTransaction.Destination = previousTransaction.Destination;
										break;
									}
								}
								else
								{
									// all properties that influence the alloctn record need to be the same
									break;
								}
							}
						}
					}
				}

				// Set after the first event whether or not a destination was found, so only one
				// lookback ever runs.
				previousTransactionNotFound = false;

				// don't include this transaction in the list if it is identical to the prior transaction in this unit's cycle
				if (alloctnTransaction.ShKey == emptyTransaction.ShKey &&
					alloctnTransaction.Source == emptyTransaction.Source &&
					alloctnTransaction.Destination == emptyTransaction.Destination &&
					alloctnTransaction.Material == emptyTransaction.Material &&
					alloctnTransaction.PrimaryState == emptyTransaction.PrimaryState &&
					alloctnTransaction.PrimaryEquipment == emptyTransaction.PrimaryEquipment &&
					alloctnTransaction.PrimaryOperator == emptyTransaction.PrimaryOperator &&
					alloctnTransaction.AssignedDestination == emptyTransaction.AssignedDestination)
				{
				}
				else
				{
					// Only transactions that differ from the previous one in at least one key
					// field are added, so a run of identical states is kept once, at the time of
					// its first event.
					alloctnMeasureTransactions.Add(alloctnTransaction);
				}
				// The comparison base moves on even when nothing was added, so it always holds the
				// state built from the last event that was not skipped.
				emptyTransaction = alloctnTransaction;
			}
		}
		catch (Exception e)
		{
			MMDebug.Assert(false);
			MMTrace.TraceError("CONSTRUCTALLOCTN Error querying measure transactions for object " + Code + ": " + e.ToString());
			throw;
		}
	}
}
}
