/*
 * Builds time-keyed traces for an equipment object: which units are allocated to it, and a measure
 * per operating hour. It also records and queries truck dispatch notifications, lists queued
 * trucks in waiting order, finds the next haul event, exchanges real-time state, and fills or
 * restores a serialisation container. Each trace method builds a list of event times: the start,
 * then the distinct times from allocations, readings or dumps, then the end. It computes one value
 * per time, keyed by that time. Block model notifications live in m_blockModelNotifications, which
 * is locked on add and query and is the same field stored in and restored from the container.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;

using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	public partial class BusinessObjectEquipment : BusinessObject, IBusinessObjectEquipment
	{

		/// <summary>
		/// Constant names grouped under one settings module name and its entry keys.
		/// </summary>
		internal class TKPHSettings
		{
			public const string TKPH_MODULE_NAME = "TKPHSettings";
			public const string CALCULATIONHOURS = "AverageTKPHTimeframeHours";

			public const string MEASURECODE = "QuantityMeasureCode";
			public const string POSITIONSYSTEM = "PositionSystem";
		}


		#region Public Methods

		/// <summary>
		/// Each key is an event time: startDateTime, each distinct haul unit allocation time in the
		/// window, then endDateTime. Its value is the code/description pairs of the equipment
		/// allocated to this object at that moment.
		/// </summary>
		public void GetAllocatedSecondaryOperatingEquipmentTrace(DateTime startDateTime, DateTime endDateTime, out Dictionary<DateTime, List<CodeDescriptionPair>> allocatedUnitTrace)
		{
			allocatedUnitTrace = new Dictionary<DateTime, List<CodeDescriptionPair>>();

			try
			{
				List<Allocation> allocations = null;
				List<BusinessObject> registeredObjects = null;

				// The registered objects are passed to the parent model, which returns the
				// allocations within the window for this object's Code and Type.
				GetRegisteredAllocatedObjects(out registeredObjects);

				m_parentBusinessModel.GetPrimaryAllocationObjects(registeredObjects, startDateTime, endDateTime, Code, Type, out allocations);

				//fill a list of date time events to examine
				List<DateTime> eventDateTimes = new List<DateTime>();
				eventDateTimes.Add(startDateTime);

				foreach (Allocation a in allocations)
				{
					// Only haulUnit allocations add times. For example, allocations at 08:00
					// (haulUnit) and 08:30 (another type) add only 08:00.
					if (false == eventDateTimes.Contains(a.EventDateTime) && a.AllocType == BusinessObjectType.haulUnit)
						eventDateTimes.Add(a.EventDateTime);
				}

				// The end time is added only if it is not already in the list, since the event
				// times become keys of allocatedUnitTrace.
				if (false == eventDateTimes.Contains(endDateTime))
					eventDateTimes.Add(endDateTime);

				List<IBusinessObjectEquipment> allocatedEquipment = null;

				foreach (DateTime dateTime in eventDateTimes)
				{
					GetAllocatedEquipment(dateTime, out allocatedEquipment);

					List<CodeDescriptionPair> preparedAllocatedUnits = new List<CodeDescriptionPair>();

					foreach (IBusinessObjectEquipment bo in allocatedEquipment)
						preparedAllocatedUnits.Add(bo.GetCodeDescriptionPair());

					// Dictionary.Add throws on a repeated key, so the Contains checks above are
					// what keep this from failing.
					allocatedUnitTrace.Add(dateTime, preparedAllocatedUnits);
				}

			}
			catch (Exception ex)
			{
				// The assert flags the failure in debug runs, and the rethrow still passes it to
				// the caller.
				MMDebug.Assert(false, ex.ToString());
				throw;
			}

		}

		/// <summary>
		/// Covers the current shift's full span. With no current shift, the dictionary comes back
		/// empty.
		/// </summary>
		public void GetMeasurePerOperatingHourTrace(string measureCode, out Dictionary<DateTime, double> rateTrace)
		{
			rateTrace = new Dictionary<DateTime, double>();

			Shift currentShift = base.CurrentShift;

			if (currentShift != null)
				GetMeasurePerOperatingHourTrace(currentShift.ShiftStartDateTime, currentShift.ShiftEndDateTime, measureCode, out rateTrace);
		}


		/// <summary>
		/// At each event time, the rate is the measure accumulated from the shift start to that
		/// time, divided by the operating hours over the same span. Both count from the shift
		/// start, not from startDateTime, so each point is a running average since the shift began.
		/// </summary>
		public void GetMeasurePerOperatingHourTrace(DateTime startDateTime, DateTime endDateTime, string measureCode, out Dictionary<DateTime, double> rateTrace)
		{
			rateTrace = new Dictionary<DateTime, double>();

			try
			{
				double measure = 0;
				double operatingTimeHours = 0;
				TimeSpan ts = TimeSpan.MinValue;
				double rate = 0;
				Shift currentShift = base.CurrentShift;

				// With no shift there is no base time, so the empty dictionary is returned before
				// any data is read.
				if (currentShift == null)
					return;

				//fill a list of date time events to examine
				List<DateTime> eventDateTimes = new List<DateTime>();
				eventDateTimes.Add(startDateTime);
				List<MeasureReading> reading = null;

				m_measureData.GetMeasureReadings(measureCode, startDateTime, endDateTime, out reading);

				foreach (MeasureReading r in reading)
				{
					if (false == eventDateTimes.Contains(r.EventDateTime))
						eventDateTimes.Add(r.EventDateTime);
				}

				List<MovementDumped> dumpedEvents = null;
				m_movementData.GetDumpEvents(startDateTime, endDateTime, out dumpedEvents);

				foreach (MovementDumped m in dumpedEvents)
				{
					// Dump events add a time only when they carry the requested measure code, so
					// dumps of other quantities don't split the trace.
					if (false == eventDateTimes.Contains(m.EventDateTime) && m.MeasureCode == measureCode)
						eventDateTimes.Add(m.EventDateTime);
				}

				// The end time is added last, only if it is not already in the list, since the
				// event times become keys of rateTrace.
				if (false == eventDateTimes.Contains(endDateTime))
					eventDateTimes.Add(endDateTime);

				foreach (DateTime dateTime in eventDateTimes)
				{
					measure = GetMeasure(measureCode, currentShift.ShiftStartDateTime, dateTime);
					ts = GetOperatingTime(currentShift.ShiftStartDateTime, dateTime);
					// For example, if operating time is 1 h 30 min, that is 5400 s / 3600 = 1.5 h,
					// and a measure of 1200 gives a rate of 800.
					operatingTimeHours = ts.TotalSeconds / 3600;

					// At the shift start, or with no operating time yet, the hours are zero. The
					// rate is then set to 0 instead of dividing by zero.
					if (operatingTimeHours <= 0)
						rate = 0;
					else
						rate = (measure / operatingTimeHours);

					rateTrace.Add(dateTime, rate);
				}

			}
			catch (Exception ex)
			{
				MMDebug.Assert(false, ex.ToString());
				throw;
			}
		}



		#endregion


		#region Truck Dispatching

		/// <summary>
		/// Stores the notification under its EventHashCode, then raises a change event so listeners
		/// learn a dispatch was recorded. The lock matches the one used when querying the same
		/// store.
		/// </summary>
		public void AddTruckDispatchNotification(BlockModelDispatchNotification notification)
		{
			try
			{
				//ensure unique file event time for each notification recorded.
				lock (m_blockModelNotifications)
				{
					m_blockModelNotifications.Add(notification.EventHashCode, notification);
				}

				BusinessModelChangeNotification notificationEvent = new BusinessModelChangeNotification(BusinessModelDataElement.userDefinedBusinessObjectDataElement,
																										 notification.EventDateTime, false,
																										 notification.IsEditedEvent,
																										 notification.IsLocallyGeneratedEvent,
																										 notification.EventHashCode);
				// This tag lets receivers tell this change apart from other user-defined business
				// object changes.
				notificationEvent.SetParameter(BusinessModelChangeNotification.ParameterName.notificationType,
												"BlockModelTruckDispatch");

				RaiseBusinessObjectChangedEvent(notificationEvent);

			}
			catch (Exception ex)
			{
				MMTrace.TraceError("Error recording truck dispatch notification: " + ex.ToString());
				MMDebug.Assert(false, ex.ToString());
				throw;
			}

		}

		/// <summary>
		/// With no current shift, an empty list is returned rather than null.
		/// </summary>
		public void GetTruckDispatchNotifications(out List<BlockModelDispatchNotification> notifications)
		{
			notifications = null;

			try
			{
				Shift currentShift = base.CurrentShift;

				if (currentShift == null)
				{
					notifications = new List<BlockModelDispatchNotification>();
					return;
				}

				GetTruckDispatchNotifications(currentShift.ShiftStartDateTime, currentShift.ShiftEndDateTime, out notifications);
			}
			catch (Exception ex)
			{
				MMTrace.TraceError("Error obtaining truck dispatch notifications: " + ex.ToString());
				MMDebug.Assert(false, ex.ToString());
				throw;
			}
		}


		public void GetTruckDispatchNotifications(DateTime startTime, DateTime endTime, out List<BlockModelDispatchNotification> notifications)
		{
			notifications = new List<BlockModelDispatchNotification>();

			try
			{
				lock (m_blockModelNotifications)
				{
					List<IBusinessEvent> preparedNotifications = null;

					// Reading the range happens inside the lock, so an add running at the same
					// time can't change the store mid-query.
					m_blockModelNotifications.GetElementsWithinTimeRange(startTime, endTime, out preparedNotifications);

					foreach (IBusinessEvent notification in preparedNotifications)
						notifications.Add(notification as BlockModelDispatchNotification);
				}

			}
			catch (Exception ex)
			{
				MMTrace.TraceError("Error obtaining truck dispatch notifications: " + ex.ToString());
				MMDebug.Assert(false, ex.ToString());
				throw;
			}

		}

		/// <summary>
		/// Adapts the query object to the typed overload: it fetches the ordered truck list at the
		/// query time and stores it as an ArrayList result.
		/// </summary>
		protected override void GetQueuedTrucks(BusinessObjectQueryQueuedTrucks queryObject)
		{
			try
			{
				List<CodeDescriptionPair> trucks = null;

				GetQueuedTrucks(queryObject.QueryDateTime, out trucks);

				ArrayList queuedTrucks = new ArrayList(trucks);

				queryObject.SetResult(queuedTrucks);
			}
			catch (Exception ex)
			{
				MMTrace.TraceError("Error obtaining queued trucks: " + ex.ToString());
				MMDebug.Assert(false, ex.ToString());
				throw;
			}

		}

		/// <summary>
		/// Returns the allocated equipment whose cycle status at queryTime has code "QUEUEING".
		/// They are ordered by when that status began, so the longest-waiting truck comes first.
		/// </summary>
		public void GetQueuedTrucks(DateTime queryTime, out List<CodeDescriptionPair> trucks)
		{
			trucks = new List<CodeDescriptionPair>();
			List<KeyValuePair<CodeDescriptionPair, DateTime>> adjustedTruckOrderList

				= new List<KeyValuePair<CodeDescriptionPair, DateTime>>();

			try
			{
				List<IBusinessObject> objectsAllocated = null;

				this.GetAllocatedObjects(queryTime, out objectsAllocated);

				DateTime truckCycleStatusStartTime = DateTime.MinValue;
				int index = 0;

				// If no allocation list is returned, trucks stays an empty list.
				if (objectsAllocated != null)
				{
					foreach (IBusinessObject bo in objectsAllocated)
					{
						if (bo is IBusinessObjectEquipment)
						{
							CodeDescriptionPair status = ((IBusinessObjectEquipment)bo).GetCycleStatus(queryTime, out truckCycleStatusStartTime);

							if (status.Code == "QUEUEING")
							{
								//Sort the list by time, with the truck queued for the longest as the first element. 
								//Do an insertion sort as the number of trucks is likely small.
								//Trucks are added to the sorted list in order of ascending cycle start time.


								for (index = 0; index < adjustedTruckOrderList.Count; index++)
								{
									// The strict comparison places a new truck after any truck
									// with an equal start time. For example, given [07:50, 08:10],
									// a truck at 08:00 breaks at index 1 and goes between them,
									// while a second 08:10 truck goes last.
									if (adjustedTruckOrderList[index].Value > truckCycleStatusStartTime)
										break;
								}

								adjustedTruckOrderList.Insert(index, new KeyValuePair<CodeDescriptionPair, DateTime>(bo.GetCodeDescriptionPair(), truckCycleStatusStartTime));

							}
						}
					}

					foreach (KeyValuePair<CodeDescriptionPair, DateTime> kvp in adjustedTruckOrderList)
						trucks.Add(kvp.Key);

				}
			}
			catch (Exception ex)
			{
				MMTrace.TraceError("Error obtaining queued trucks: " + ex.ToString());
				MMDebug.Assert(false, ex.ToString());
				throw;
			}

		}

		/// <summary>
		/// Returns true with the time of the first "HAULING" status of type "CYCLE" at or after
		/// queryTime, taking the first match in the order returned. Otherwise it returns false and
		/// leaves haulEventTime at MinValue.
		/// </summary>
		public bool GetTimeOfNextHaulCycleEvent(DateTime queryTime, out DateTime haulEventTime)
		{
			haulEventTime = DateTime.MinValue;

			try
			{
				List<StatusChangeEvent> statusChangeEvents = null;

				m_statusData.GetAllStatusChangeEvents("CYCLE", queryTime, DateTime.MaxValue, out statusChangeEvents);

				foreach (StatusChangeEvent evt in statusChangeEvents)
				{
					if (evt.StatusCode == "HAULING" &&
						evt.EventDateTime >= queryTime)
					{
						haulEventTime = evt.EventDateTime;
						break;
					}

				}
			}
			catch (Exception ex)
			{
				// Errors are traced and asserted but not rethrown, so the method then returns
				// false unless a time was already found.
				MMTrace.TraceError("Error next haul time: " + ex.ToString());
				MMDebug.Assert(false, ex.ToString());
			}


			// MinValue is the "not found" value, so any real event time gives true.
			return haulEventTime > DateTime.MinValue;
		}

		#endregion


		public double GetDistanceTravelled(DateTime startDateTime, DateTime endDateTime, DistanceConverter.DistanceMeasures units)
		{
			try
			{
				// Distance comes from position data in the "MINEGRID" system, expressed in the
				// requested units.
				return m_positionData.GetDistanceTravelled(startDateTime, endDateTime, "MINEGRID", units);
			}
			catch (Exception)
			{
				throw;
			}
		}

		public void GetMovementsDumped(DateTime startTime, DateTime endTime, out List<MovementDumped> dumps)
		{
			dumps = new List<MovementDumped>();

			try
			{
				// Unlike most methods here, a failure is only traced and asserted, and is not
				// rethrown to the caller.
				m_movementData.GetDumpEvents(startTime, endTime, out dumps);
			}
			catch (Exception e)
			{
				string errMsg = string.Format("BusinessObjectEquipment.GetMovementsDumped(): error getting dumped events. {0}: {1}", e.GetType(), e.ToString());
				MMTrace.TraceError(errMsg, TraceCategory.Business);

				MMDebug.Assert(false, errMsg);
			}

		}


		# region Real-time equipment updates

		/// <summary>
		/// Before base state is set, the latest start and end continuous loading events are copied
		/// into the real-time server state, along with every movement dumped in the current shift.
		/// Each part is skipped when its source is null or there is no shift.
		/// </summary>
		public override void SetRealTimeState(BusinessObjectType objectType)
		{
			if (m_continuousLoadingEvents != null)
			{
				StartContinuousLoadEvent startEvent;
				m_continuousLoadingEvents.GetLastStartContinuousLoadingEvent(DateTime.MaxValue, out startEvent);

				EndContinuousLoadEvent endEvent;
				m_continuousLoadingEvents.GetLastEndContinuousLoadingEvent(DateTime.MaxValue, out endEvent);

				m_realTimeServerState.AddStartContinuousLoadingEvent(startEvent);
				m_realTimeServerState.AddEndContinuousLoadingEvent(endEvent);
			}

			//Synchronise total movements data.
			if (CurrentShift != null && m_movementData != null)
			{
				List<MovementDumped> movementsDumped = null;

				m_movementData.GetAllMovementsDumpedForThisShift(CurrentShift.ShiftStartDateTime, CurrentShift.ShiftEndDateTime, out movementsDumped);

				foreach (MovementDumped movement in movementsDumped)
					m_realTimeServerState.AddMovementDumped(movement);
			}

			base.SetRealTimeState(objectType);
		}


		/// <summary>
		/// The reverse of SetRealTimeState: it applies the incoming load events only when they are
		/// present, then the shift's movement totals, then the base state.
		/// </summary>
		public override void SubmitRealTimeStatus(Shift currentShift, BusinessModelRealTimeSyncTransport realTimeState)
		{
			if (realTimeState.StartLoadEvent != null)
				AddStartContinousLoadingCycleEvent(realTimeState.StartLoadEvent);

			if (realTimeState.EndLoadEvent != null)
				AddEndContinousLoadingCycleEvent(realTimeState.EndLoadEvent);

			//The total movements for the shift
			m_movementData.SubmitRTTotalMovementsForShift(currentShift, realTimeState.TotalMovementsDumped,
														  realTimeState.LastMovementDumpedEventTimeFromCallingClient,
														  realTimeState.TotalMovementsLoaded);

			base.SubmitRealTimeStatus(currentShift, realTimeState);
		}


		#endregion

		#region Business Object Persistance

		/// <summary>
		/// Extends the base container with the three event stores that this class adds.
		/// </summary>
		[Serializable]
		public class BOSerConEq : BusinessObject.BOSerCon
		{
			#region properties

			public BMContinuousLoadingData ContinuousLoadingEvents;
			public EventTimeLookupHashTable OperatorQualificationViolations;
			public EventTimeLookupHashTable BlockModelNotifications;

			#endregion properties
		}

		public override BusinessObject.BOSerCon GetSerialisationContainer()
		{
			// The derived container is created here so the cast in PopulateSerialisationContainer
			// succeeds.
			BOSerConEq ser = new BusinessObjectEquipment.BOSerConEq();
			PopulateSerialisationContainer(ser);
			return ser;
		}

		protected override void PopulateSerialisationContainer(BusinessObject.BOSerCon container)
		{
			// The container must be a BOSerConEq. Otherwise conEq is null and the assignments
			// below throw.
			BOSerConEq conEq = container as BOSerConEq;

			conEq.TokenType = BusinessObjectType.haulUnit;
			conEq.BlockModelNotifications = m_blockModelNotifications;
			conEq.ContinuousLoadingEvents = m_continuousLoadingEvents;
			conEq.OperatorQualificationViolations = m_operatorQualificationViolations;

			// The base fills the inherited fields after this class's own ones.
			base.PopulateSerialisationContainer(container);
		}

		/// <summary>
		/// The reverse of PopulateSerialisationContainer: it reads the three stores back from the
		/// container into fields, then lets the base restore its part.
		/// </summary>
		public override void SerialiseBusinessObject(BusinessObject.BOSerCon container)
		{
			BOSerConEq conEq = container as BOSerConEq;

			m_operatorQualificationViolations = conEq.OperatorQualificationViolations;
			m_continuousLoadingEvents = conEq.ContinuousLoadingEvents;
			m_blockModelNotifications = conEq.BlockModelNotifications;
			base.SerialiseBusinessObject(container);
		}

		#endregion

	}
}
