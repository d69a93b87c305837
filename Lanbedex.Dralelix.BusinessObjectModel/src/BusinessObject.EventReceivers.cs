/*
 * Receives the events that change one business object, such as allocations, measure readings and
 * calibrations, positions, status changes and attribute values. Each receiver follows the same
 * pattern: store the event in its own data collection under a lock on that collection, raise a
 * BusinessModelChangeNotification to listeners, then pass the event on to the real-time server
 * state. Position readings also drive zone checks. The last two grid positions are turned into
 * ZoneStatus snapshots, and an alarm event packet is submitted to the parent model for each
 * exclusion that the latest snapshot has and the previous one lacks. The file also records deleted
 * event hash codes and lists the attribute definitions from the object's reference group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CompactFormatter.Attributes;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.EventProcessors.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;


namespace Lanbedex.Dralelix.BusinessObjectModel
{
	#region class BusinessObject
	/// <summary>
	/// (Abstract) BusinessObject class
	/// </summary>
	public abstract partial class BusinessObject : IBusinessObject, IBusinessObjectReader, IComparable
	{
		#region Event Receivers
		#region DestinationAllocation
		/// <summary>
		/// AddDestinationAllocation
		/// </summary>
		/// <param name="allocation"></param>
		public void AddDestinationAllocationEvent(Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Allocation allocation)
		{
			// The allocation store is locked only while it is changed. The notification and the
			// real-time update that follow run outside the lock, so listeners that read the
			// allocations do not run while the lock is held.
			lock (m_destinationAllocations)
				m_destinationAllocations.AddAllocation(allocation);


			// Every notification in this file carries the data element that changed, the event
			// time, a false flag, the edited and locally-generated flags, and the event hash code,
			// which links listeners back to the source event.
			BusinessModelChangeNotification businessModelChangeNotification = new BusinessModelChangeNotification(BusinessModelDataElement.destinationAllocation, allocation.EventDateTime, 
				false, 
				allocation.IsEditedEvent, 
				allocation.IsLocallyGeneratedEvent, 
				allocation.EventHashCode);
			// Listeners are told only after the allocation is stored, so a handler that queries
			// this object sees the new allocation.
			RaiseBusinessObjectChangedEvent(businessModelChangeNotification);

			// Add to data for the rts server
			m_realTimeServerState.AddDestinationAllocationEvent(allocation);
		}
		#region RegisterObjectAllocatedToMe
		/// <summary>
		/// RegisterObjectAllocatedToMe - called when an event occurs that allocates some other 
		/// object to this object. This clalback is also called (from parent business objects)
		/// when their managed object is destroyed.
		/// </summary>
		/// <param name="bo"></param>
		void RegisterObjectAllocatedToMe(BusinessObject bo)
		{
			// Several allocation events can register against the same object at once, so the check
			// and the add are done under one lock.
			lock (m_businessObjectsAllocatedToMe)
			{
				// Registering the same object twice leaves a single entry, so this overload can be
				// called again for an object that is already listed.
				if (!m_businessObjectsAllocatedToMe.Contains(bo))
					m_businessObjectsAllocatedToMe.Add(bo);
			}
		}
		/// <summary>
		/// RegisterObjectAllocatedToMe
		/// </summary>
		/// <param name="bo"></param>
		/// <param name="allocation"></param>
		/// <param name="nextAllocationTime"></param>
		void RegisterObjectAllocatedToMe(BusinessObject bo, Allocation allocation, DateTime nextAllocationTime)
		{
			// The allocated object is recorded before any notification is raised, so listeners can
			// already find it among this object's allocated objects.
			RegisterObjectAllocatedToMe(bo);

			// Callers must pass an allocation event here. Deallocations go to
			// RegisterObjectDeallocatedFromMe instead.
			MMDebug.Assert(allocation.IsDeallocation == false);

			// For a haul unit this block and the next one both run, so two notifications are
			// raised: equipmentAllocatedToMe, then primaryAllocation. Other allocation types raise
			// nothing here.
			if (allocation.AllocType == BusinessObjectType.haulUnit)
			{
				BusinessModelChangeNotification businessModelChangeNotification = new BusinessModelChangeNotification(BusinessModelDataElement.equipmentAllocatedToMe,
					allocation.EventDateTime, false, allocation.IsEditedEvent, allocation.IsLocallyGeneratedEvent, allocation.EventHashCode);
				// queryEndWindowTime set to nextAllocationTime tells listeners how far forward the
				// allocation holds, up to the next allocation change.
				businessModelChangeNotification.SetParameter(BusinessModelChangeNotification.ParameterName.queryEndWindowTime, nextAllocationTime);
				RaiseBusinessObjectChangedEvent(businessModelChangeNotification);

				// A new haul unit can change who counts as primary operator, so the
				// no-primary-operator alarm is checked again, keyed to this event's hash code and
				// time.
				CheckForNoPrimaryOperatorAlarm(allocation.EventHashCode, allocation.EventDateTime);
			}

			if (allocation.AllocType == BusinessObjectType.haulUnit)
			{
				BusinessModelChangeNotification businessModelChangeNotification = new BusinessModelChangeNotification(BusinessModelDataElement.primaryAllocation, allocation.EventDateTime, false, allocation.IsEditedEvent, allocation.IsLocallyGeneratedEvent, allocation.EventHashCode);
				businessModelChangeNotification.SetParameter(BusinessModelChangeNotification.ParameterName.queryEndWindowTime, nextAllocationTime);
				RaiseBusinessObjectChangedEvent(businessModelChangeNotification);
			}
		}
		#endregion
		#region RegisterObjectDeallocatedFromMe
		/// <summary>
		/// RegisterObjectDeallocatedFromMe
		/// </summary>
		/// <param name="allocation"></param>
		/// <param name="nextAllocationTime"></param>
		protected void RegisterObjectDeallocatedFromMe(Allocation allocation, DateTime nextAllocationTime)
		{
			// This overload is only for deallocation events, the mirror of the allocation overload
			// above.
			MMDebug.Assert(allocation.IsDeallocation);

			// A haul-unit deallocation raises the same equipmentAllocatedToMe element as an
			// allocation does, with the window ending at nextAllocationTime, and the method then
			// returns.
			if (allocation.AllocType == BusinessObjectType.haulUnit)
			{
				BusinessModelChangeNotification businessModelChangeNotification = new BusinessModelChangeNotification(
					BusinessModelDataElement.equipmentAllocatedToMe,
					allocation.EventDateTime,
					false,
					allocation.IsEditedEvent,
					allocation.IsLocallyGeneratedEvent,
					allocation.EventHashCode);
				businessModelChangeNotification.SetParameter(BusinessModelChangeNotification.ParameterName.queryEndWindowTime, nextAllocationTime);
				RaiseBusinessObjectChangedEvent(businessModelChangeNotification);
				return;
			}

			if (allocation.AllocType == BusinessObjectType.haulUnit)
			{
				BusinessModelChangeNotification businessModelChangeNotification = new BusinessModelChangeNotification(BusinessModelDataElement.primaryAllocation,
					allocation.EventDateTime, false, allocation.IsEditedEvent, allocation.IsLocallyGeneratedEvent, allocation.EventHashCode);
				businessModelChangeNotification.SetParameter(BusinessModelChangeNotification.ParameterName.queryEndWindowTime, nextAllocationTime);
				RaiseBusinessObjectChangedEvent(businessModelChangeNotification);
			}
		}
		#endregion
		#endregion
		#region Measure
		/// <summary>
		/// AddCalibration
		/// </summary>
		/// <param name="calibration"></param>
		public void AddMeasureCalibration(MeasureCalibration calibration)
		{
			// Calibrations go into the same measure store as readings, under the same lock.
			lock (m_measureData)
				m_measureData.AddCalibration(calibration);

			BusinessModelChangeNotification bm = new BusinessModelChangeNotification(BusinessModelDataElement.measure, calibration.EventDateTime, false, calibration.IsEditedEvent, calibration.IsLocallyGeneratedEvent, calibration.EventHashCode);
			// Listeners receive the measure code, so they can tell which measure changed without
			// rereading all the measure data.
			bm.SetParameter(BusinessModelChangeNotification.ParameterName.measureCode, calibration.MeasureCode);
			RaiseBusinessObjectChangedEvent(bm);

			// Add to data for the real time server
			m_realTimeServerState.AddMeasureCalibration(calibration);
		}
		/// <summary>
		/// AddMeasure - ensure all business objects have latest measure reference data. Notify business object changed event.
		/// </summary>
		/// <param name="measure"></param>
		public void AddMeasure(MeasureReading measure)
		{
			// Unlike calibrations, readings reach the real-time server state only when a current
			// shift exists and the reading time lies strictly between the shift's start and end. A
			// reading stamped exactly at the shift start is stored and notified but not passed on.
			lock (m_measureData)
				m_measureData.AddMeasure(measure);

			BusinessModelChangeNotification bm = new BusinessModelChangeNotification(BusinessModelDataElement.measure, measure.EventDateTime, false, measure.IsEditedEvent, measure.IsLocallyGeneratedEvent, measure.EventHashCode);
			bm.SetParameter(BusinessModelChangeNotification.ParameterName.measureCode, measure.MeasureCode);
			RaiseBusinessObjectChangedEvent(bm);

			// Notify the business model real-time data 
			if (CurrentShift != null)
				if ((CurrentShift.ShiftStartDateTime < measure.EventDateTime) && (measure.EventDateTime < CurrentShift.ShiftEndDateTime))
					m_realTimeServerState.AddMeasure(measure);
		}
		#endregion

		#region PositionReading
		/// <summary>
		/// AddPosition
		/// </summary>
		/// <param name="position"></param>
		public virtual void AddPositionReading(PositionReading position, long editTimestamp, ClientId client)
		{
			try
			{
				// Readings from the "NotApplicable" position system are ignored entirely: not
				// stored, not notified and not zone-checked.
				if (position.PositionSystem == "NotApplicable") return;

				// The edit timestamp and client are passed to the position store along with the
				// reading.
				lock (m_positionData)
					m_positionData.AddPositionReading(position, editTimestamp, client);

				// The real-time server state receives the reading before listeners are notified,
				// unlike the other receivers here.
				m_realTimeServerState.AddPositionReading(position);

				// The event time comes from EventTime, and the locally-generated flag is always
				// false here, even for local readings.
				BusinessModelChangeNotification bm = new BusinessModelChangeNotification(BusinessModelDataElement.position, position.EventTime, false, position.IsEditedEvent, false, position.EventHashCode);

				RaiseBusinessObjectChangedEvent(bm);

				// Check to see if position is now at a destination or inside a restricted zone
				if ((!m_parentBusinessModel.BatchUpdateMode) && (position.IsLocallyGeneratedEvent))
				{
					// Zone alarms are checked only for readings less than five minutes old by
					// local clock time. For example, a reading stamped 10:00 is checked when it
					// arrives at 10:04 but not at 10:06. Batch updates and readings that were not
					// generated locally skip the check.
					if (position.EventTime.AddMinutes(5.0) > DateTime.Now)
						CheckZoneEntryStatus(position.EventTime, position.EventHashCode);
				}
			}
			catch (Exception e)
			{
				// Any failure, including one rethrown by CheckZoneEntryStatus, is traced and
				// swallowed here, so a bad position never stops the caller.
				MMTrace.TraceError(e.ToString());
			}
		}
		/// <summary>
		/// This method looks al the current location and the previous location of a piece of equip to see if entry has been made to one of the key zones
		/// </summary>
		/// <param name="eventDateTime"></param>
		/// <param name="sourceEventKey"></param>
		private void CheckZoneEntryStatus(DateTime eventDateTime, long sourceEventKey)
		{
			try
			{
				//  Get last two positions of the box;
				ArrayList recentPositions = null;
				// At most two "MINEGRID" positions up to the event time are fetched. The code
				// treats the last entry as the most recent one.
				lock (m_positionData)
					m_positionData.GetPositions("MINEGRID", DateTime.MinValue, eventDateTime, 2, out recentPositions);
				// With no grid positions yet there is nothing to compare, so no notification or
				// alarm is produced.
				if (recentPositions.Count == 0)
				{
					return;
				}
				ZoneStatus recentZoneStatus = null;
				// The most recent position is evaluated at the event time being processed, while
				// the previous one below is evaluated at its own event time.
				PositionReading recentPosition = (PositionReading)recentPositions[recentPositions.Count - 1];
				GetZoneStatus(eventDateTime, recentPosition, out recentZoneStatus);

				ZoneStatus previousZoneStatus = null;
				// With only one position, previousZoneStatus stays null. Each alarm check treats
				// null as "entered everything now", so every current exclusion raises an alarm.
				if (recentPositions.Count != 1)
				{
					PositionReading previousPosition = (PositionReading)recentPositions[recentPositions.Count - 2];
					GetZoneStatus(previousPosition.EventTime, previousPosition, out previousZoneStatus);
				}

				// Did we transit TO a new zone .. build a change status notification?
				if (previousZoneStatus != null || recentZoneStatus.CurrentlyContainedZones.Count > 0) // Something we need to know about for restricted/destination zones
				{
					// A zone-status notification is raised in two cases: this is the first
					// position and it lies inside at least one zone, or the previous status
					// differs from the recent one according to IsZoneStatusEqual.
					if (previousZoneStatus == null)// first position
					{
						BusinessModelChangeNotification bmz1 = new BusinessModelChangeNotification(BusinessModelDataElement.zoneStatus, eventDateTime, false, false, false, 999);
						RaiseBusinessObjectChangedEvent(bmz1);
					}
					else if (!previousZoneStatus.IsZoneStatusEqual(recentZoneStatus))
					{
						BusinessModelChangeNotification bmz2 = new BusinessModelChangeNotification(BusinessModelDataElement.zoneStatus, eventDateTime, false, false, false, 999);
						RaiseBusinessObjectChangedEvent(bmz2);
					}
				}
				// The alarm checks run whether or not a notification was raised, because each one
				// compares the previous and current exclusion lists itself.
				CheckEquipmentMaterialZoneAlarm(recentZoneStatus, previousZoneStatus, sourceEventKey, eventDateTime);
				CheckEquipmentDestinationZoneAlarm(recentZoneStatus, previousZoneStatus, sourceEventKey, eventDateTime);
				CheckEquipmentExclusionZoneAlarm(recentZoneStatus, previousZoneStatus, sourceEventKey, eventDateTime);
				CheckMissedDumpEventAlarm(recentZoneStatus, sourceEventKey, eventDateTime);
			}
			catch (Exception e)
			{
				// The error is asserted and traced, then rethrown to AddPositionReading, which
				// logs it again and swallows it.
				MMDebug.Assert(false, e.ToString());
				MMTrace.TraceError(TraceCategory.Application, "Error checking zone entry details: " + e.ToString());
				throw e;
			}
		}
		private void CheckEquipmentMaterialZoneAlarm(ZoneStatus currentZoneStatus, ZoneStatus previousZoneStatus,
			long sourceEventKey, DateTime sourceEventTime)
		{
			EventPacket evPkt = null;
			string alarmId = "";
			bool createAlarm = false;
			// An alarm is raised only for exclusions that are new since the previous position. For
			// example, if the previous list was {A} and the current one is {A, B}, only B raises
			// an alarm, so staying in a zone does not raise it again.
			foreach (string material in currentZoneStatus.MaterialExclusionAlarms)
			{
				if (previousZoneStatus == null)
					createAlarm = true;
				else if (previousZoneStatus.MaterialExclusionAlarms.Contains(material))
					createAlarm = false;
				else
					createAlarm = true;

				if (createAlarm)
				{
					// The alarm id is built from the source event key and the material, so the
					// same position and zone pair always gives the same id.
					alarmId = BMAlarmMaterialZoneEntry.ConstructAlarmId(sourceEventKey, material);
					evPkt = m_parentBusinessModel.EventPacketFactory.Alarm.CreateEquipmentMaterialZoneViolationAlarm(Code, material,
						GetMaterial().Code, sourceEventTime, sourceEventKey, alarmId, "BM", null);
					m_parentBusinessModel.SubmitEventPacket(evPkt);
				}
			}
		}
		private void CheckEquipmentDestinationZoneAlarm(ZoneStatus currentZoneStatus, ZoneStatus previousZoneStatus,
			long sourceEventKey, DateTime sourceEventTime)
		{
			EventPacket evPkt = null;
			string alarmId = "";
			bool createAlarm = false;
			// Destination exclusions follow the same new-since-previous rule. The alarm also
			// carries the description of the destination assigned at the event time.
			foreach (string dest in currentZoneStatus.DestinationExclusionAlarms)
			{
				if (previousZoneStatus == null)
					createAlarm = true;
				else if (previousZoneStatus.DestinationExclusionAlarms.Contains(dest))
					createAlarm = false;
				else
					createAlarm = true;

				if (createAlarm)
				{
					alarmId = BMAlarmDestinationZoneEntry.ConstructAlarmId(sourceEventKey, dest);
					evPkt = m_parentBusinessModel.EventPacketFactory.Alarm.CreateEquipmentDestinationZoneViolationAlarm(Code, dest,
						GetAssignedDestination(sourceEventTime).Description, sourceEventTime, sourceEventKey, alarmId, "BM", null);
					m_parentBusinessModel.SubmitEventPacket(evPkt);
				}
			}
		}
		private void CheckEquipmentExclusionZoneAlarm(ZoneStatus currentZoneStatus, ZoneStatus previousZoneStatus,
			long sourceEventKey, DateTime sourceEventTime)
		{
			EventPacket evPkt = null;
			string alarmId = "";
			bool createAlarm = false;
			// Equipment exclusions follow the same rule, but the alarm names only the equipment
			// and the zone.
			foreach (string zone in currentZoneStatus.EquipmentExclusionAlarms)
			{
				if (previousZoneStatus == null)
					createAlarm = true;
				else if (previousZoneStatus.EquipmentExclusionAlarms.Contains(zone))
					createAlarm = false;
				else
					createAlarm = true;

				// Did we transit TO a new zone ..
				if (createAlarm)
				{
					alarmId = BMAlarmExcludedEquipmentZoneEntry.ConstructAlarmId(sourceEventKey, zone);
					evPkt = m_parentBusinessModel.EventPacketFactory.Alarm.CreateEquipmentExclusionZoneViolationAlarm(Code, zone, sourceEventTime, sourceEventKey, alarmId, "BM", null);
					m_parentBusinessModel.SubmitEventPacket(evPkt);
				}
			}
		}
		private void CheckMissedDumpEventAlarm(ZoneStatus currentZoneStatus,
			long sourceEventKey, DateTime sourceEventTime)
		{
			EventPacket evPkt = null;
			string alarmId = "";

			// If this is not a truck, then the lines below will fail...
			IBusinessObjectEquipment thisTruck = this as IBusinessObjectEquipment;
			// Missed-dump alarms apply only to objects that implement IBusinessObjectEquipment,
			// since load state comes from that interface.
			if (thisTruck == null)
				return;

			// If the truck is not carrying load then exit
			if (thisTruck.IsCarryingLoad(sourceEventTime) == false)
				return;
			// If the truck did not just leave a zone then exit
			if (currentZoneStatus.DeltaZonesJustLeft.Count == 0)
				return;

			// If we dont have any zones defined in our ref data, then dont do any further work.
			IDataTokenReferenceGroup zoneReferenceGroup = m_parentBusinessModel.GetCachedDataTokenGroup("ZONE");
			// Without cached "ZONE" reference data, the check is skipped with an information trace
			// rather than an error.
			if (zoneReferenceGroup == null)
			{
				MMTrace.TraceInformation("Unable to check for missed dumps as no zone reference data has been defined");
				return;
			}

			// Now check to see if the zones just left have destination assignments that are not allocated this truck
			string location = "";
			CodeDescriptionPair destDesc = null;
			// Each zone just left that has an assigned dump location produces one missed-dump
			// alarm. Zones with no assigned location are passed over.
			foreach (string zoneJustLeft in currentZoneStatus.DeltaZonesJustLeft)
			{
				if (m_zoneManager.GetAssignedDumpLocation(zoneJustLeft, out location))
				{
					ConvertCodeToDescriptionAbbreviation("LOCATION", location, out destDesc);
					MMDebug.Assert(destDesc != null);
					alarmId = BMAlarmMaterialZoneEntry.ConstructAlarmId(sourceEventKey, zoneJustLeft);
					evPkt = m_parentBusinessModel.EventPacketFactory.Alarm.CreateEquipmentMissedDumpEventAlarm(Code, zoneJustLeft,
						GetMaterial().Code, sourceEventTime, sourceEventKey, alarmId, "BM", null);
					m_parentBusinessModel.SubmitEventPacket(evPkt);
				}
			}
		}
		private void GetZoneStatus(DateTime queryTime, PositionReading position, out ZoneStatus zoneStatus)
		{
			// The snapshot is stamped with the position's own time, not queryTime.
			zoneStatus = new ZoneStatus(position.EventTime);

			// Get all zones that we are in
			List<string> zonesCurrentlyInside = null;

			// The containing zones come from the position's X and Y through the zone manager. This
			// list becomes CurrentlyContainedZones as it is.
			m_zoneManager.GetContainingZones(position.XPosition, position.YPosition, out zonesCurrentlyInside);
			zoneStatus.CurrentlyContainedZones = zonesCurrentlyInside;

			// Now go through and check zone types against key data (only need this for exclusion zones)
			List<string> exclusionZoneAlarms = new List<string>();
			List<string> materialExclusionZoneAlarms = new List<string>();
			List<string> destinationExclusionZoneAlarms = new List<string>();

			string material = "";
			// The Material attribute is read first, then replaced by GetMaterial at the same time
			// when that returns a value, so a carried load's material takes precedence.
			GetAttributeValue(queryTime, "Material", out material);
			// Now get the updated version e.g. if we carry a load, then get the latest
			CodeDescriptionPair materialCodeDesc = GetMaterial(queryTime);
			if (materialCodeDesc != null)
				material = materialCodeDesc.Code;

			bool isCarryingLoad = false;
			string DestinationInZoneDescription = "";
			// Only BusinessObjectEquipment instances report load and assigned destination. For
			// other objects, load stays false, so no material or destination exclusions are ever
			// found for them.
			if (this is BusinessObjectEquipment)
			{
				isCarryingLoad = ((BusinessObjectEquipment)this).IsCarryingLoad(queryTime);
				CodeDescriptionPair DestinationInZone = ((BusinessObjectEquipment)this).GetAssignedDestination(queryTime);
				DestinationInZoneDescription = DestinationInZone.Code;
			}


			// Each contained zone is tested on its own. For example, if the object is in Z1 and
			// Z2, is not carrying a load, and only Z2 disallows this equipment, the result is
			// EquipmentExclusionAlarms = {Z2} and the other two lists empty.
			foreach (string containedZone in zonesCurrentlyInside)
			{
				// EQUIPMENT
				bool equipmentCompatibleWithThisZone = m_zoneManager.IsEquipmentAllowedInZone(Code, containedZone);
				if (!equipmentCompatibleWithThisZone)
				{
					exclusionZoneAlarms.Add(containedZone);
				}

				// Material and destination limits are checked only while a load is carried. An
				// empty truck can enter a material-restricted zone without an alarm.
				if (isCarryingLoad)
				{
					// MATERIAL

					bool materialCompatibleWithThisZone = m_zoneManager.IsMaterialAllowedInZone(material, containedZone);
					if (!materialCompatibleWithThisZone)
					{
						materialExclusionZoneAlarms.Add(containedZone);
					}
					// DESTINATION
					bool destCompatibleWithThisZone = m_zoneManager.IsAssignedDestinationAllowedInZone(DestinationInZoneDescription, containedZone);
					if (!destCompatibleWithThisZone)
					{
						destinationExclusionZoneAlarms.Add(containedZone);
					}
				}
			}
			// The three lists are always assigned, possibly empty, so callers can loop over them
			// without null checks.
			zoneStatus.EquipmentExclusionAlarms = exclusionZoneAlarms;
			zoneStatus.MaterialExclusionAlarms = materialExclusionZoneAlarms;
			zoneStatus.DestinationExclusionAlarms = destinationExclusionZoneAlarms;
		}

		#endregion

		#region AddStatus
		/// <summary>
		/// StatusChange
		/// </summary>
		/// <param name="status"></param>
		public void AddStatusChange(StatusChangeEvent status)
		{
			try
			{
				if (Code == "80 Mile")
				{
					MMTrace.TraceError("Here");
				}
				// The status store is locked only while it is being added to. The notification,
				// the alarm check and the parent notification all run afterwards, outside the
				// lock.
				lock (m_statusData)
					m_statusData.AddStatusChangeEvent(status);

				BusinessModelChangeNotification bm = new BusinessModelChangeNotification(BusinessModelDataElement.status, status.EventDateTime, false, status.IsEditedEvent, status.IsLocallyGeneratedEvent, status.EventHashCode);
				bm.SetParameter(BusinessModelChangeNotification.ParameterName.statusCategory, status.StatusCategory);
				RaiseBusinessObjectChangedEvent(bm);

				// Only a PRIMARY status change can affect the no-primary-operator alarm, so other
				// categories skip that check.
				if (status.StatusCategory == "PRIMARY")
					CheckForNoPrimaryOperatorAlarm(status.EventHashCode, status.EventDateTime);

				// The parent object is told about the status change with the same flags and hash
				// code, so its listeners can link back to this event.
				NotifyParentObjectThatStatusHasChanged(status.StatusCategory, status.EventDateTime, false, status.IsEditedEvent, status.IsLocallyGeneratedEvent, status.EventHashCode);

				// Add to data for the real time server
				m_realTimeServerState.AddStatusChangeEvent(status.StatusCategory, status);
			}
			catch (Exception e)
			{
				MMDebug.Assert(false, e.ToString());
				// A bare throw rethrows the caller's original exception after the debug assert.
				throw;
			}
		}
		#endregion
		#region Attribute Received

		/// <summary>
		/// AddAttributeValueChange
		/// </summary>
		/// <param name="attributeEvent"></param>
		public void AddAttributeValueChange(AttributeValueEvent attributeEvent)
		{
			// Every attribute event is stored, including "CPUTemperature".
			lock (m_attributeData)
				m_attributeData.AddAttributeValueEvent(attributeEvent);

			// "CPUTemperature" changes are stored but raise no notification and are not sent to
			// the real-time server state.
			if (attributeEvent.AttributeName != "CPUTemperature")
			{
				BusinessModelChangeNotification bm = new BusinessModelChangeNotification(BusinessModelDataElement.attributeValue, attributeEvent.EventDateTime, false, attributeEvent.IsEditedEvent, attributeEvent.IsLocallyGeneratedEvent, attributeEvent.EventHashCode);
				bm.SetParameter(BusinessModelChangeNotification.ParameterName.attributeName, attributeEvent.AttributeName);
				RaiseBusinessObjectChangedEvent(bm);
			}

			// A material change is passed on to every object allocated to this one at the event
			// time, so those objects can update their own material-dependent state.
			if (attributeEvent.AttributeName == "Material")
			{
				List<IBusinessObject> allocObjects = null;
				// The allocated objects are cast to BusinessObject, so each one must be an
				// instance of this class to receive the call.
				GetAllocatedObjects(attributeEvent.EventDateTime, out allocObjects);
				foreach (IBusinessObject allocatedObject in allocObjects)
					((BusinessObject)allocatedObject).NotifyThatMaterialTypeHasChanged(attributeEvent.EventDateTime,
						false , attributeEvent.IsEditedEvent, attributeEvent.IsLocallyGeneratedEvent,attributeEvent.EventHashCode);
			}
			// Add to data for the real time server

			if (attributeEvent.AttributeName != "CPUTemperature")
				m_realTimeServerState.AddAttributeValueChange(attributeEvent.AttributeName, attributeEvent);

		}
		#endregion

		#endregion
        #region StoreThatEventWasDeleted
        /// <summary>
        /// StoreThatEventWasDeleted
        /// </summary>
        /// <param name="eventHashCode"></param>
        /// <param name="dt"></param>
        protected void StoreThatEventWasDeleted(long eventHashCode, DateTime dt)
        {
            try
            {
                lock (m_eventsDeleted)
                {
                    // When the same hash code arrives again, the first deletion time is kept and
                    // the later one is ignored.
                    if (m_eventsDeleted.ContainsKey(eventHashCode) == false)
                        m_eventsDeleted.Add(eventHashCode, dt);
                }
            }
            catch (Exception e)
            {
                // Failures are asserted in debug builds but otherwise swallowed, so recording a
                // deletion never stops the caller.
                MMDebug.Assert(false, e.ToString());
            }
        }
        #endregion
		#region GetSupportedAttributeDefinitions
		/// <summary>
		/// GetSupportedAttributeDefinitions
		/// </summary>
		/// <param name="attributeDefinitions"></param>
		public void GetSupportedAttributeDefinitions(bool dynamicAttributesOnly, out List<DataTokenAttributeDefinition> attributeDefinitions)
		{
			// The out parameter is set before the try, so it has a value on every path. After a
			// failure, the caller gets whatever the list holds at that point, which may be empty
			// or partly filled.
			attributeDefinitions = null;
			try
			{
				attributeDefinitions = new List<DataTokenAttributeDefinition>();
				IDataTokenReferenceGroup dtRefGroup = ThisDataTokenGroup;
				MMDebug.Assert(dtRefGroup != null);
				List<DataTokenAttributeDefinition> attributeList = null;
				dtRefGroup.GetAllAttributeDefinitions(out attributeList);

				// When only dynamic attributes are requested, the definitions are filtered by
				// IsDynamicAttribute. Otherwise the full list from the reference group is copied.
				if (dynamicAttributesOnly)
				{
					foreach (DataTokenAttributeDefinition atDef in attributeList)
					{
						if (atDef.IsDynamicAttribute)
							attributeDefinitions.Add(atDef);
					}
				}
				else
					attributeDefinitions.AddRange(attributeList);
			}
			catch (Exception e)
			{
				string errMsg = "Error retrieving attribute definitions: " + e.ToString();
				MMTrace.TraceError(TraceCategory.Application, errMsg);
				// Errors are traced and asserted but not rethrown, so callers should expect a
				// possibly empty list rather than an exception.
				MMDebug.Assert(false, errMsg);
			}
		}
		#endregion
	}
	#endregion
}
