using System;
using System.Collections.Generic;
using System.Collections;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	/// <summary>
	/// Allocation and deallocation events for one parent object, keyed by event hash code and
	/// looked up by time. The parent references are not serialized, so SetParentBusinessModel must
	/// run after construction or deserialization before AddAllocation or any lookup that resolves
	/// objects.
	/// </summary>
	[Serializable]
	public class BusinessModelAllocationData : BusinessModelDataBase
	{	// the main buffer containing allocation EVENTS (allocation and/or deallocation events)
		private EventTimeLookupHashTable m_allocations;
		[NonSerialized]
		private BusinessModel m_parentBusinessModel;
		[NonSerialized]
		private BusinessObject m_parentBusinessObject;
		private bool m_isLightweight;

		public BusinessModelAllocationData()
		{
			m_allocations = new EventTimeLookupHashTable();
		}

		public void SetParentBusinessModel(BusinessModel parentModel, BusinessObject parentObject, bool isLightweight)
		{
			MMDebug.Assert(parentModel != null);
			m_parentBusinessModel = parentModel;
			MMDebug.Assert(parentObject != null);
			m_parentBusinessObject = parentObject;
			m_isLightweight = isLightweight;
		}

		/// <summary>
		/// Obrain an allocation event directly off the disk rather than off a time lookup
		/// which will have equal events for complete overlaps (or for light weight hst files
		/// </summary>
		/// <param name="hashCode"></param>
		public void GetAllocationByEventHashCode(long hashCode, out Allocation allocationEvent)
		{
			allocationEvent = null;

			// A missing hash code leaves the result null; any exception is asserted and also
			// leaves null.
			try
			{
				lock (m_allocations)
				{
					if (m_allocations.ContainsKey(hashCode))
					{
						allocationEvent = m_allocations[hashCode] as Allocation;
					}
				}
			}
			catch (Exception e)
			{
				MMDebug.Assert(false,e.ToString());
			}
		}

		public override void GetProcessedEvents(ref Dictionary<long, long> processedEvents,
																DateTime startDateTime, DateTime endDateTime)
		{
			lock (m_allocations)
			{
			   m_allocations.AppendToProcessedEventsCollection(ref processedEvents, startDateTime, endDateTime);
			}
		}

		public void AddAllocation(Allocation allocation)
		{
			// An allocation to the parent itself, with the same code and type, is logged and
			// dropped; the same code with another type is still stored.
			if (m_parentBusinessObject.Code == allocation.AllocCode && m_parentBusinessObject.Type == allocation.AllocType)
			{
				MMTrace.TraceInformation("Data Error - Circular reference " + allocation.AllocCode);
				return;
			}
			lock (m_allocations)
			{
				//overwrite the existing value if a duplicate found.
				if (m_allocations.ContainsKey(allocation.EventHashCode))
				{
					m_allocations[allocation.EventHashCode] = allocation;
				}
				else
				{
					m_allocations.Add(allocation.EventHashCode, allocation);
				}
				// Trimming runs inside the same lock as the add, so readers never see the
				// untrimmed table.
				if (m_isLightweight)
				{
					m_allocations.RemoveAllButLatest();
				}
			}
		}
		public void AddDeallocation(object deallocation)
		{
		}

		public override bool RemoveEvent(long eventHashCode)
		{
			bool retVal;
			lock (m_allocations)
			{
				retVal = RemoveItemFromHashTable(m_allocations, eventHashCode);
			}
			return retVal;
		}

		/// <summary>
		/// eventDateTime is left untouched when the hash code is absent. The removal goes through
		/// the other overload, which takes the lock again, so the event can change between the two
		/// locks.
		/// </summary>
		public override bool RemoveEvent(long eventHashCode, ref DateTime eventDateTime)
		{
			lock (m_allocations)
			{
				if (m_allocations.ContainsKey(eventHashCode))
				{
					eventDateTime = ((Allocation)(m_allocations[eventHashCode])).EventDateTime;
				}
			}
			return RemoveEvent(eventHashCode);
		}


		public void GetAllocationBusinessObject(DateTime queryTime, ref BusinessObject allocatedObject)
		{
			Allocation allocation = null;
			GetAllocationObject(queryTime, ref allocation);

			allocatedObject = null;
			if (allocation != null)
			{
				IBusinessObject business = null;
				// An empty AllocCode yields null without asking the model.
				if (allocation.AllocCode != ""
					 && m_parentBusinessModel.GetBusinessObject(allocation.AllocType, allocation.AllocCode, ref business))
				{
					allocatedObject = (BusinessObject)business;
				}
			}
		}

		/// <summary>
		/// return the allocation which is currently effective.
		/// </summary>
		/// <param name="eventHashCode"></param>
		/// <param name="allocatedObject"></param>
		public void GetAllocationObject(DateTime queryTime, ref Allocation allocatedObject)
		{
			IBusinessEvent theEvent = null;

			lock (m_allocations)
			{
				// Looking up one millisecond later lets an event stamped exactly at queryTime
				// count as effective; a query at 08:00:00.000 is searched as 08:00:00.001. At
				// DateTime.MaxValue the offset would throw ArgumentOutOfRangeException, so the
				// time is used as is.
				if (queryTime >= DateTime.MaxValue)
				{
					theEvent = m_allocations.GetPreviousElementByTimestamp(queryTime);
				}
				else
				{
					theEvent = m_allocations.GetPreviousElementByTimestamp(queryTime.AddMilliseconds(1));
				}
			}

			allocatedObject = (Allocation)theEvent;
		}

		/// <summary>
		/// return the next allocation where the query date is LESS than the returned allocation datetime
		/// </summary>
		/// <param name="eventHashCode"></param>
		/// <param name="allocatedObject"></param>
		public bool GetNextAllocationObject(DateTime queryTime, out Allocation allocatedObject)
		{
			allocatedObject = null;

			IBusinessEvent theEvent = null;

			lock (m_allocations)
			{
				theEvent = m_allocations.GetNextElementByTimestamp(queryTime);
			}

			if (theEvent == null)
			{
				return false;
			}

			allocatedObject = (Allocation)theEvent;
			return true;
		}

		public void GetAllAllocationObjects(DateTime startTime, DateTime endTime, out List<Allocation> allocatedObjects)
		{
			ArrayList returnValue = new ArrayList();
			allocatedObjects = new List<Allocation>();
			GetAllAllocationObjects(startTime, endTime, ref returnValue);
			foreach (Allocation item in returnValue)
			{
				allocatedObjects.Add(item);
			}
		}

		/// <summary>
		/// Get all allocation objects for time.
		/// </summary>
		/// <param name="startTime">Start of the time interval</param>
		/// <param name="endTime">End of the interval</param>
		/// <param name="allocatedObjects">Returned collection of allocated objects, for the time in question</param>
		public void GetAllAllocationObjects(DateTime startTime, DateTime endTime, ref ArrayList allocatedObjects)
		{
			allocatedObjects = new ArrayList();
			lock (m_allocations)
			{
				foreach(Allocation evt in m_allocations.Values)
				{
					if(evt.EventDateTime>=startTime && evt.EventDateTime <= endTime)
					{
						allocatedObjects.Add(evt);
					}
				}
			}
		}

		/// <summary>
		/// Get the allocated objects based on this object
		///
		/// * almost certainly a really bad way to do this - but there is no way of getting
		/// the allocated objects since we don't need a allocated to object for every dump
		/// </summary>
		/// <param name="queryTime"></param>
		/// <param name="allocationObjects"></param>
		public void GetAllocatedObjects(DateTime queryTime, out List<BusinessObject> allocationObjects)
		{
			// SortedList uses the default comparer, so BusinessObject must be comparable or Add
			// throws InvalidOperationException; ContainsKey matches by that comparison, not by
			// reference.
			allocationObjects = new List<BusinessObject>();
			SortedList<BusinessObject, EventTimeLookupHashTable> allocatedObjectHashTables = new SortedList<BusinessObject, EventTimeLookupHashTable>();

			BusinessObject business = null;
			IBusinessObject businessTemp = null;

			lock(m_allocations)
			{
				foreach(Allocation alloc in m_allocations.Values)
				{
					m_parentBusinessModel.GetBusinessObject(alloc.AllocType, alloc.AllocCode, ref businessTemp);
					business = (BusinessObject)businessTemp;

					if (business != null)
					{
						if (!allocatedObjectHashTables.ContainsKey(business))
						{
							allocatedObjectHashTables.Add(business, new EventTimeLookupHashTable());
						}

						allocatedObjectHashTables[business].Add(alloc.EventHashCode,alloc);
					}
				}

				IBusinessObject primaryAllocation = null;

				// An event naming an object is not enough: the object is kept only if its own
				// primary allocation at queryTime is the parent, matched by code and type.
				foreach(BusinessObject allocated in allocatedObjectHashTables.Keys)
				{
					// if this object is the primary allocated to object
					// and it is allocated to us, then just add it.
					if (allocated.GetPrimaryAllocation(queryTime, ref primaryAllocation)
						&& primaryAllocation.Code == m_parentBusinessObject.Code
						&& ((IBusinessObjectReader)primaryAllocation).Type == m_parentBusinessObject.Type)
					{
						allocationObjects.Add(allocated);
					}
				}
			}
		}

		/// <summary>
		/// Get all the allocate objects between the two times.
		/// </summary>
		/// <param name="startTime"></param>
		/// <param name="endTime"></param>
		/// <param name="allocatedBusinessObjects"></param>
		public void GetAllocatedObjects(DateTime startTime, DateTime endTime, out List<IBusinessObject> allocatedBusinessObjects)
		{
			// sets the value
			allocatedBusinessObjects = new List<IBusinessObject>();

			ArrayList outValue = new ArrayList();
			lock (m_allocations)
			{
				m_allocations.GetElementsWithinTimeRange(startTime, endTime, ref outValue);
			}

			IBusinessObject tempBusinessObject = null;
			Allocation alloc = null;

			// Objects named by events in the range come first, then those allocated to the parent
			// at startTime; List.Contains keeps each object once.
			foreach (IBusinessEvent evt in outValue)
			{
				if (evt is Allocation)
				{
					alloc = evt as Allocation;

					// deliberate timestamp difference so we don't get a EventTimeMismatchException
					if(!alloc.IsDeallocation
						&& m_parentBusinessModel.GetBusinessObject(alloc.AllocType, alloc.AllocCode, ref tempBusinessObject)
						&& !allocatedBusinessObjects.Contains(tempBusinessObject))
						allocatedBusinessObjects.Add(tempBusinessObject);
				}
			}

			List<BusinessObject> list = null;
			GetAllocatedObjects(startTime, out list);

			// if the item returned is currently allocated to us why isn't it in the
			// list of hash tables.
			foreach (BusinessObject item in list)
			{
				// my own code should prevent circular references.
				if (!allocatedBusinessObjects.Contains(item))
				{
					allocatedBusinessObjects.Add(item);
				}
			}
		}



		/// <summary>
		/// Each event's object is paired with its event time, and each object allocated at
		/// startTime is paired with startTime. Duplicates are not removed, so one object can appear
		/// several times.
		/// </summary>
		public void GetAllocatedObjects(DateTime startTime, DateTime endTime, out List<KeyValuePair<IBusinessObject, DateTime>> allocatedBusinessObjects)
		{
			allocatedBusinessObjects = new List<KeyValuePair<IBusinessObject, DateTime>>();
			ArrayList outValue = new ArrayList();
			lock (m_allocations)
			{
				m_allocations.GetElementsWithinTimeRange(startTime, endTime, ref outValue);
			}

			IBusinessObject tempBusinessObject = null;
			Allocation alloc = null;

			foreach (IBusinessEvent evt in outValue)
			{
				if (evt is Allocation)
				{
					alloc = evt as Allocation;
					if (!alloc.IsDeallocation)
					{
						m_parentBusinessModel.GetBusinessObject(alloc.AllocType, alloc.AllocCode, ref tempBusinessObject);
						if (tempBusinessObject != null)
						{
							allocatedBusinessObjects.Add(new KeyValuePair<IBusinessObject, DateTime>(tempBusinessObject, evt.EventDateTime));
						}
					}
				}
			}
			List<BusinessObject> list = null;
			GetAllocatedObjects(startTime, out list);
			// if the item returned is currently allocated to us why isn't it in the
			// list of hash tables.
			foreach (IBusinessObject item in list)
			{
				if (item != null)
				{
					allocatedBusinessObjects.Add(new KeyValuePair<IBusinessObject, DateTime>(item, startTime));
				}
			}
		}


		public override long TrimEvents(DateTime previousProtectedShiftEnd, DateTime startDateTime)
		{
			long removedEvents = 0;

			lock (m_allocations)
			{
				// no events before startDateTime, so no possible last event
				IBusinessEvent locationEventBefore = null;
				IBusinessEvent loadingEventBefore = null;
				Allocation eventBefore = null;

				// query has bounds.
				// get the last events before the current time tine and try add them on to the event list
				if (startDateTime > DateTime.MinValue)
				{
					List<IBusinessEvent> eventsBefore = null;
					m_allocations.GetElementsWithinTimeRange(previousProtectedShiftEnd, startDateTime.AddMilliseconds(-1), out eventsBefore);

					eventsBefore.Sort();
					// Walks back from the end of the sorted list and stops once one location event
					// and one equipment event are held.
					for (int last = eventsBefore.Count - 1; last >= 0; last--)
					{
						eventBefore = eventsBefore[last] as Allocation;

						if (locationEventBefore == null && eventBefore.AllocType == BusinessObjectType.location)
						{
							locationEventBefore = eventBefore;
						}

						if (loadingEventBefore == null && eventBefore.AllocType == BusinessObjectType.haulUnit)
						{
							loadingEventBefore = eventBefore;
						}

						if (locationEventBefore != null && loadingEventBefore != null)
						{
							break;
						}
					}
				}

				removedEvents = m_allocations.TrimEvents(previousProtectedShiftEnd, startDateTime, true);

				// A saved event is put back only if trimming removed it, and the removed count
				// drops by one so it matches the net change.
				if (locationEventBefore != null && !m_allocations.ContainsKey(locationEventBefore.EventHashCode))
				{
					m_allocations.Add(locationEventBefore.EventHashCode, locationEventBefore);
					removedEvents--;
				}
				if (loadingEventBefore != null && !m_allocations.ContainsKey(loadingEventBefore.EventHashCode))
				{
					m_allocations.Add(loadingEventBefore.EventHashCode, loadingEventBefore);
					removedEvents--;
				}
			}
			return removedEvents;
		}


		public EventTimeLookupHashTable Allocs
		{
			get
			{
				EventTimeLookupHashTable returnValue;
				lock (m_allocations)
				{
					// The getter hands out a copy taken under the lock, so callers can enumerate
					// it freely. The setter replaces the table, and later locks use the new
					// instance.
					returnValue = new EventTimeLookupHashTable(m_allocations);
				}
				return returnValue;
			}
			set
			{
			   m_allocations = value;
			}
		}

		internal void ClearAll()
		{
			lock (m_allocations)
			{
				m_allocations.Clear();
			}
		}
	}
}
