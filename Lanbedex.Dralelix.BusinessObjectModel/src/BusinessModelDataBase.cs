/*
 * Abstract serializable base for business model data whose events are keyed by a long hash code.
 * Subclasses supply querying of processed events in a time range, removal and trimming. The
 * protected helpers give those implementations a shared way to store and drop entries in an
 * EventTimeLookupHashTable.
 */
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    [Serializable]
    public abstract class BusinessModelDataBase : IBusinessModelCleanup
    {
        public abstract void GetProcessedEvents(ref Dictionary<long, long> processedEvents, DateTime startDateTime, DateTime endDateTime);

        public abstract bool RemoveEvent(long eventHashCode);

        public abstract bool RemoveEvent(long eventHashCode, ref DateTime eventDateTime);

        public abstract long TrimEvents(DateTime previousProtectedShiftEnd, DateTime trimDateTime);

        /// <summary>
        /// An existing key has its item replaced and a new key is added, so a repeated hash leaves
        /// one entry holding the latest item.
        /// </summary>
        protected void AddItemToHashTable(EventTimeLookupHashTable collection, long eventHashCode, IBusinessEvent item)
        {
            if (collection.ContainsKey(eventHashCode))
            {
                collection[eventHashCode] = item;
            }
            else
            {
                collection.Add(eventHashCode, item);
            }
        }

        protected bool RemoveItemFromHashTable(EventTimeLookupHashTable collection, long eventHashCode)
        {
            // The key's presence is read before Remove, so the result tells whether anything was
            // there to remove.
            bool containsKey = collection.ContainsKey(eventHashCode);

            collection.Remove(eventHashCode);

            return containsKey;
        }
    }
}
