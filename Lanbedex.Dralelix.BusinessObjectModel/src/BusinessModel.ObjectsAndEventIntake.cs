/*
 * Creates location, person and equipment business objects on demand and takes batches of event
 * packets into the model's processing queues. A lookup checks the live collection, then the
 * known-missing codes from FlagTokenAsKnownMissingToken, then cached reference data, and only then
 * builds and wires up the object. ProcessEventPacketBatch drops packets that are already in
 * flight, already processed at that edit or later, or currently processing. It routes the rest
 * into local, network and duplicate queues keyed by event key. GetLocalEventsToProcess drains the
 * local queue in bounded batches and marks those keys as processing, which is the state later
 * batches are filtered against.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Threading;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.ReferenceGroup;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

using Lanbedex.Dralelix.EventProcessors.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.ClientPackageInterface;

using Lanbedex.Dralelix.Common.PlatformIndependent;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public partial class BusinessModel : IBusinessModel, IBusinessModelReader, IBusinessModelAsyncQueryStore, IComparable
    {
        #region Locations
        /// <summary>
        /// Builds a location object, initialises it with the model's shared managers and this model
        /// as owner, and sets its code before reading reference data. Handlers are attached only
        /// after the object is stored and the added notification has fired. When reference data
        /// can't be read it throws. GetBusinessObject catches that and returns false, while the
        /// caller's ref argument already points at the unstored object.
        /// </summary>
        private void InstantiateBusinessObject(string tokenCode, ref IBusinessObjectLocation businessObject)
        {
            // Add new location Business Object - its internal to the BMS, so its ok to check it in.. 
            businessObject = new BusinessObjectLocation();
            ((BusinessObjectLocation)businessObject).InitialiseBusinessObject(m_currentValidationMessages, m_generateMeasureDefintionManager, m_zoneHandler, m_shiftRosterManager, this, m_isLightWeightBusinessModel, tokenCode, m_raiseNotificationsOutOfBusinessModel);
            ((IBusinessObject)businessObject).Code = tokenCode;

            // Only if RefData exists should it be added to the fleet
            if (businessObject.ReadReferenceData(m_referenceDataStore))
            {
                // Check for duplicates before adding
                m_locationBusinessObjects.Add(tokenCode, businessObject);
                // Flags the cached combined view of all business objects as out of date, since a
                // new entry now exists.
                m_allBusinessObjectCacheIsDirty = true;

                // Indicate that a new business object has been created
                if (m_onBusinessObjectAdded != null)
                {
                    m_onBusinessObjectAdded(this, BusinessObjectType.location, businessObject);
                }

                // Subscribe to the event raised when the BO is changed 
                businessObject.OnBusinessObjectChanged += new OnBusinessObjectChangedDelegate(BusinessObjectChanged);

                // Subscribe to the event raised when the BO alarms again  
                businessObject.OnAlarmRaised += new AlarmDelegate(OnBOAlarmRaised);

                businessObject.OnBusinessObjectChangedBulk += new OnBusinessObjectChangedBulkDelegate(BusinessObjectChangedBulk);
            }
            else
            {
                // The message names the token, so the failing code shows up in the exception text
                // that the GetBusinessObject catch block traces.
                throw new Exception("No valid reference data for location token " + tokenCode);
            }
        }
        #endregion

        #region Persons

        /// <summary>
        /// Same steps as the location overload, storing into m_personBusinessObjects and announcing
        /// BusinessObjectType.person.
        /// </summary>
        private void InstantiateBusinessObject(string tokenCode, ref IBusinessObjectPerson businessObject)
        {
            // Add new Person Business Object - its internal to the BMS, so its ok to check it in.. 
            businessObject = new BusinessObjectPerson();
            ((BusinessObjectPerson)businessObject).InitialiseBusinessObject(m_currentValidationMessages, m_generateMeasureDefintionManager, m_zoneHandler, m_shiftRosterManager, this, m_isLightWeightBusinessModel, tokenCode, m_raiseNotificationsOutOfBusinessModel);
            ((IBusinessObject)businessObject).Code = tokenCode;

            // Only if RefData exists should it be added to the fleet
            if (businessObject.ReadReferenceData(m_referenceDataStore))
            {
                // Check for duplicates before adding
                m_personBusinessObjects.Add(tokenCode, businessObject);
                m_allBusinessObjectCacheIsDirty = true;

                // Indicate that a new business object has been created
                if (m_onBusinessObjectAdded != null)
                {
                    m_onBusinessObjectAdded(this, BusinessObjectType.person, businessObject);
                }

                // Subscribe to the event raised when the BO is changed 
                businessObject.OnBusinessObjectChanged += new OnBusinessObjectChangedDelegate(BusinessObjectChanged);
                // Subscribe to the event raised when the BO alarms again  
                businessObject.OnAlarmRaised += new AlarmDelegate(OnBOAlarmRaised);

                businessObject.OnBusinessObjectChangedBulk += new OnBusinessObjectChangedBulkDelegate(BusinessObjectChangedBulk);
            }
            else
            {
                throw new Exception("No valid reference data for person token " + tokenCode);
            }
        }
        #endregion

        #region Token releasing

        // Returns true if the token was not flagged as missing previously (i.e. first time this is getting flagged, move along).
        public bool FlagTokenAsKnownMissingToken(string tokenCode, BusinessObjectType boType)
        {
            // Each supported type has its own missing-code set under its own lock, so flagging a
            // person never waits on equipment. haulUnit records into the equipment set, which the
            // equipment GetBusinessObject consults. Any other type records nothing and returns
            // false, the same answer as for an already flagged code.
            switch (boType)
            {
                case BusinessObjectType.haulUnit:
                    lock (this.m_missingEquipmentCodes)
                    {
                        if (m_missingEquipmentCodes.Contains(tokenCode))
                        {
                            // Already flagged, so the caller is told this is not the first report.
                            return false;
                        }
                        else
                        {
                            m_missingEquipmentCodes.Add(tokenCode);
                            return true;
                        }
                    }
                case BusinessObjectType.location:
                    lock (this.m_missingLocationCodes)
                    {
                        if (m_missingLocationCodes.Contains(tokenCode))
                        {
                            return false;
                        }
                        else
                        {
                            m_missingLocationCodes.Add(tokenCode);
                            return true;
                        }
                    }
                case BusinessObjectType.person:
                    lock (this.m_missingPersonCodes)
                    {
                        if (m_missingPersonCodes.Contains(tokenCode))
                        {
                            return false;
                        }
                        else
                        {
                            m_missingPersonCodes.Add(tokenCode);
                            return true;
                        }
                    }
                default:
                    break;
            }
            return false;
        }

        #endregion


        #region Business Object Accessors

        /// <summary>
        /// Returns the stored equipment object, creating it on first request when the code is not
        /// flagged missing and exists in the EQUIPMENT reference group. The check and the creation
        /// both run under the collection lock, so concurrent calls for the same new code are
        /// serialised. Returns false for a flagged code, an unknown code, or any exception,
        /// including the one raised when reference data can't be read.
        /// </summary>
        public bool GetBusinessObject(string tokenCode, ref IBusinessObjectEquipment businessObject)
        {
            try
            {
                lock (m_equipmentBusinessObjects)
                {
                    if (!m_equipmentBusinessObjects.ContainsKey(tokenCode))
                    {
                        // Codes flagged by FlagTokenAsKnownMissingToken return false here without
                        // a reference data lookup or a repeated warning.
                        if (m_missingEquipmentCodes.Contains(tokenCode))
                        {
                            return false;
                        }

                        // See if an Equipment with the EquipmentKey exists in the reference data
                        IDataToken refDataToken;
                        // The code "Default" skips the reference data check and goes straight to
                        // creation, so it can be instantiated even without an EQUIPMENT token.
                        if (!(this.GetCachedDataTokenGroup("EQUIPMENT").GetTokenObject(tokenCode, out refDataToken))
                            && !(tokenCode == "Default"))
                        {
                            MMTrace.TraceWarning(TraceCategory.BusinessModel, "Equipment " + tokenCode + " does not exist in reference data.");
                            return false;
                        }

                        InstantiateBusinessObject(tokenCode, ref businessObject);
                    }

                    // Reading back from the collection gives the caller the stored instance on
                    // both the existing and the newly created path.
                    businessObject = (IBusinessObjectEquipment)m_equipmentBusinessObjects[tokenCode];
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError("Exception throw in GetBusinessObject: " + ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same lookup order as the equipment overload, against the LOCATION group and without the
        /// "Default" exception.
        /// </summary>
        public bool GetBusinessObject(string tokenCode, ref IBusinessObjectLocation businessObject)
        {
            try
            {
                lock (m_locationBusinessObjects)
                {
                    if (!m_locationBusinessObjects.ContainsKey(tokenCode))
                    {
                        if (m_missingLocationCodes.Contains(tokenCode))
                        {
                            return false;
                        }

                        // See if an Location with the LocationKey exists in the reference data
                        IDataToken refDataToken;
                        if (!(this.GetCachedDataTokenGroup("LOCATION").GetTokenObject(tokenCode, out refDataToken)))
                        {
                            MMTrace.TraceWarning(TraceCategory.BusinessModel, "Location " + tokenCode + " does not exist in reference data.");
                            return false;
                        }

                        InstantiateBusinessObject(tokenCode, ref businessObject);
                    }

                    businessObject = (IBusinessObjectLocation)m_locationBusinessObjects[tokenCode];
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false);
                MMTrace.TraceError("Exception throw in GetBusinessObject: " + ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same lookup order as the location overload, against the PERSON group.
        /// </summary>
        public bool GetBusinessObject(string tokenCode, ref IBusinessObjectPerson businessObject)
        {
            try
            {
                lock (m_personBusinessObjects)
                {
                    if (!m_personBusinessObjects.ContainsKey(tokenCode))
                    {
                        if (m_missingPersonCodes.Contains(tokenCode))
                        {
                            return false;
                        }

                        // See if an Person with the PersonKey exists in the reference data
                        IDataToken refDataToken;
                        if (!(this.GetCachedDataTokenGroup("PERSON").GetTokenObject(tokenCode, out refDataToken)))
                        {
                            MMTrace.TraceWarning(TraceCategory.BusinessModel, "Person " + tokenCode + " does not exist in reference data.");
                            return false;
                        }

                        InstantiateBusinessObject(tokenCode, ref businessObject);
                    }

                    businessObject = (IBusinessObjectPerson)m_personBusinessObjects[tokenCode];
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false);
                MMTrace.TraceError("Exception throw in GetBusinessObject: " + ex.ToString());
                return false;
            }
            return true;
        }

        #endregion

        // true allows packet processing, false stops packet processing
        public bool ValidateEventPacket(EventPacket eventPacket)
        {
            // A deleted packet bypasses the processor groups entirely and always allows
            // processing.
            if (eventPacket.HasBeenDeleted)
            {
                // Deleted event packets only contain an event key, hence no validation is required.
                return true;
            }

            // Other packets are judged by the event processor group manager with this model passed
            // in, and its answer is returned unchanged.
            return (m_eventProcessorGroupManager.ValidateEventPacket(this, eventPacket));
        }

        // Deprecated
        public void ProcessEventPacket(EventPacket eventPacket, out bool referenceDataFound)
        {
            // Pre-set so the out value stays false if ProcessEventPacketInsideSync throws before
            // assigning it.
            referenceDataFound = false;
            try
            {
                // Processed as an unedited event and handed straight to
                // ProcessEventPacketInsideSync, bypassing the batch queues and duplicate filtering
                // used by ProcessEventPacket(EventPacket).
                ProcessEventPacketInsideSync(eventPacket, false, out referenceDataFound);
            }
            catch (Exception eventProcessingError)
            {
                 MMTrace.TraceError("Error in BusinessModel.ProcessEventPacket: " + eventProcessingError.Message);
                 MMDebug.Assert(false);
            }
            return;
        }

        public void ProcessEventPacketInternal(EventPacket eventPacket, bool isEditedEvent)
        {
            bool referenceDataFound = false;
            try
            {
                // Passes the caller's isEditedEvent through, and the reference data flag from the
                // call is discarded.
                ProcessEventPacketInsideSync(eventPacket, isEditedEvent, out referenceDataFound);
            }
            catch (Exception eventProcessingError)
            {
                MMTrace.TraceError("Error in BusinessModel.ProcessEventPacket: " + eventProcessingError.Message);
                MMDebug.Assert(false);
            }
            return;
        }

        public void ProcessEventPacket(EventPacket eventPacket)
        {
            try
            {

                bool referenceDataFound = false;
                // Wraps the single packet in a one-element batch with no rejected events and zero
                // failed validations, so it gets the same filtering and queueing as a batch.
                EventPacketSet eventSet = new EventPacketSet();
                eventSet.Add(eventPacket);

                ProcessEventPacketBatch(eventSet, new EventPacketSet(), 0, out referenceDataFound);
            }
            catch (Exception eventProcessingError)
            {
                MMTrace.TraceError("Error in BusinessModel.ProcessEventPacket: " + eventProcessingError.Message);
                MMDebug.Assert(false);
            }
        }

        /// <summary>
        /// Claims each packet's key in the in-flight map and drops from epSet any packet whose edit
        /// is not newer than the one another batch has already claimed. For example, with key 7 in
        /// flight at EditTimestamp 5, an incoming edit at 5 or earlier is removed, while one at 6
        /// replaces the entry and stays. The ref parameter hands the filtered set back, and that
        /// set is what RemoveFromProcessingPendingQueue later releases.
        /// </summary>
        private void AddToProcessingPendingQueue(ref EventPacketSet epSet)
        {
            lock (m_eventsCurrentlyBeingProcessedIntoBusinessModelQueues)
            {
                // Enumerates a copy so that removals from epSet don't disturb the loop.
                EventPacketSet epSetForEnumeration = new EventPacketSet(epSet);
                bool isBeingProcessed = false;

                foreach (EventPacket ep in epSetForEnumeration)
                {
                    isBeingProcessed = false;
                    if (m_eventsCurrentlyBeingProcessedIntoBusinessModelQueues.ContainsKey(ep.EventKey))
                    {
                        isBeingProcessed = ep.EditTimestamp <=
                            m_eventsCurrentlyBeingProcessedIntoBusinessModelQueues[ep.EventKey].EditTimestamp;
                    }

                    if (isBeingProcessed)
                    {
                        epSet.Remove(ep);
                    }
                    else
                    {
                        // Reached for a new key, or for a newer edit of an in-flight key, whose
                        // older entry is replaced.
                        m_eventsCurrentlyBeingProcessedIntoBusinessModelQueues[ep.EventKey] = ep;
                    }
                }
            }
        }

        /// <summary>
        /// Releases the keys claimed by AddToProcessingPendingQueue, removing by key alone,
        /// whichever packet is stored under it.
        /// </summary>
        private void RemoveFromProcessingPendingQueue(EventPacketSet epSet)
        {
            lock (m_eventsCurrentlyBeingProcessedIntoBusinessModelQueues)
            {
                foreach (EventPacket ep in epSet)
                {
                    if (m_eventsCurrentlyBeingProcessedIntoBusinessModelQueues.ContainsKey(ep.EventKey))
                    {
                        m_eventsCurrentlyBeingProcessedIntoBusinessModelQueues.Remove(ep.EventKey);
                    }
                }
            }

        }

        /// <summary>
        /// Filters epSet in two passes while holding both locks, taken currently-processing first,
        /// then processed. Code holding both should use the same order to avoid deadlock. The first
        /// pass drops packets whose key is recorded as processed at the same or a later edit; a
        /// record at 10 drops incoming edits 9 and 10 but keeps 11. The second pass removes every
        /// packet whose key is currently processing. Only newer edits among these go to
        /// duplicateEvents, so they can be queued rather than lost.
        /// </summary>
        private void RemoveEventsAlreadyInModel(ref EventPacketSet epSet, ref EventPacketSet duplicateEvents)
        {
            MMDebug.Assert(duplicateEvents != null);
            lock (m_eventsCurrentlyBeingProcessed)
            {
                lock (m_processedEventsCollection)
                {

                    EventPacketSet epSetForEnumeration = new EventPacketSet(epSet);

                    foreach (EventPacket ep in epSetForEnumeration)
                    {
                        if (ep.EventKey == 2026453330179537L)
                        {
                            MMTrace.TraceError("Here");
                        }

                        // Packets of unknown event type are exempt from the processed-history
                        // check unless they are deletions.
                        if (ep.EventType.EventTypeCode != EventTypeCode.UNKNOWN || ep.HasBeenDeleted)
                        {
                            if (m_processedEventsCollection.ContainsKey(ep.EventKey) &&
                                m_processedEventsCollection[ep.EventKey] >= ep.EditTimestamp)
                            {
                                epSet.Remove(ep);
                            }
                        }
                    }

                    // A fresh copy is taken so the second pass sees the removals made by the
                    // first.
                    epSetForEnumeration = new EventPacketSet(epSet);

                    foreach (EventPacket ep in epSetForEnumeration)
                    {
                        if (m_eventsCurrentlyBeingProcessed.ContainsKey(ep.EventKey))
                        {
                            // The duplicate event is a newer edit
                            if (m_eventsCurrentlyBeingProcessed[ep.EventKey] < ep.EditTimestamp)
                            {
                                duplicateEvents.Add(ep);
                            }
                            epSet.Remove(ep);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places a batch into the queues; nothing is processed here. referenceDataFound is set
        /// true and not changed afterwards. The finally block releases the in-flight claims even
        /// when queueing fails, so a failed batch doesn't block later edits of the same keys.
        /// </summary>
        public void ProcessEventPacketBatch(EventPacketSet epSet, EventPacketSet epRejectedEvents, Int64 numberOfEventsFailedValidation, out bool referenceDataFound)
        {
            Int64 eventCount = 0;
            Int64 localEventCount = 0;
            referenceDataFound = true;

            try
            {
                // Must run first. It shrinks epSet to the packets this call owns, and both the
                // duplicate filtering and the final release work on that reduced set.
                AddToProcessingPendingQueue(ref epSet);

                EventPacketSet duplicateEvents = new EventPacketSet();
                EventPacketSet processableEvents = new EventPacketSet(epSet);
                RemoveEventsAlreadyInModel(ref processableEvents, ref duplicateEvents);
                if (epSet.Count != processableEvents.Count)
                {
                    // With 10 packets left after the in-flight check, 6 processable and 1
                    // duplicate, the trace reports 1 queued and 3 discarded.
                    MMTrace.TraceInformation(TraceCategory.BusinessModel, "*******Duplicates removed: " + duplicateEvents.Count + " queued, " + (epSet.Count - duplicateEvents.Count - processableEvents.Count) + " discarded*********************");
                }


                List<EventPacket> localEvents = new List<EventPacket>();
                List<EventPacket> networkEvents = new List<EventPacket>();
                List<EventPacket> duplicatesToBePutInQueue = new List<EventPacket>();

                // Sort the events from the batch into local/remote 
                foreach (EventPacket ep in processableEvents)
                {
                    // Packets carrying this model's own client id go to the local queue that
                    // GetLocalEventsToProcess drains; all others go to the general network queue.
                    if (ep.ClientId == this.BMClientId)
                    {
                        localEvents.Add(ep);
                    }
                    else
                    {
                        networkEvents.Add(ep);
                    }
                }

                foreach (EventPacket ep in duplicateEvents)
                {
                    duplicatesToBePutInQueue.Add(ep);
                }

                lock (m_eventProcessingQueueLocalEvents)
                {
                    foreach (EventPacket ep in localEvents)
                    {
                        // A key already waiting in the local queue is not overwritten; the new
                        // packet is sent to the duplicate queue instead.
                        if (m_eventProcessingQueueLocalEvents.ContainsKey(ep.EventKey))
                        {
                            duplicatesToBePutInQueue.Add(ep);
                        }
                        else
                        {
                            m_eventProcessingQueueLocalEvents.Add(ep.EventKey, ep);
                        }
                    }
                    localEventCount = m_eventProcessingQueueLocalEvents.Count;
                    // The size is published with Interlocked.Exchange so readers of the counter
                    // get a whole 64-bit value without taking this lock.
                    Interlocked.Exchange(ref m_localEventQueueSize, localEventCount);
                }

                lock (m_eventProcessingQueue)
                {
                    foreach (EventPacket ep in networkEvents)
                    {
                        if (m_eventProcessingQueue.ContainsKey(ep.EventKey))
                        {
                            duplicatesToBePutInQueue.Add(ep);
                        }
                        else
                        {
                            m_eventProcessingQueue.Add(ep.EventKey, ep);
                        }
                    }
                    eventCount = m_eventProcessingQueue.Count;
                    Interlocked.Exchange(ref m_generalEventQueueSize, eventCount);
                    if (eventCount > 0)
                    {
                        MMTrace.TraceInformation(">>>>>> " + m_eventProcessingQueue.Count + " Queued General Events");
                    }
                }

                if (duplicatesToBePutInQueue.Count > 0)
                {
                    lock (m_duplicateEventPacketQueue)
                    {
                        foreach (EventPacket ep in duplicatesToBePutInQueue)
                        {
                            if (m_duplicateEventPacketQueue.ContainsKey(ep.EventKey))
                            {
                                // The duplicate queue keeps one packet per key, the one with the
                                // latest edit timestamp; an equal or older edit is dropped.
                                if (ep.EditTimestamp > m_duplicateEventPacketQueue[ep.EventKey].EditTimestamp)
                                {
                                    m_duplicateEventPacketQueue[ep.EventKey] = ep;
                                }
                            }
                            else
                            {
                                m_duplicateEventPacketQueue.Add(ep.EventKey, ep);
                            }
                        }
                        if (m_duplicateEventPacketQueue.Count > 0)
                        {
                            MMTrace.TraceInformation(">>>>>> " + m_duplicateEventPacketQueue.Count + " Queued Duplicate Events");
                        }

                        Int64 c = m_duplicateEventPacketQueue.Count;
                        Interlocked.Exchange(ref m_duplicateEventQueueSize, c);
                    }
                }

                // The validation failure count is added even when no rejected packets are
                // supplied.
                Interlocked.Add(ref m_numberOfRejectedEvents, numberOfEventsFailedValidation);

                if (epRejectedEvents.Count > 0)
                {
                    lock (m_rejectedEventKeys)
                    {
                        foreach (EventPacket ep in epRejectedEvents)
                        {
                            // Only the first rejected edit timestamp per key is kept; later
                            // rejections of the same key leave it unchanged.
                            if (!m_rejectedEventKeys.ContainsKey(ep.EventKey))
                            {
                                m_rejectedEventKeys.Add(ep.EventKey, ep.EditTimestamp);
                            }
                        }
                    }
                }
            }
            catch (Exception eventProcessingError)
            {
                MMTrace.TraceError("Error in BusinessModel.ProcessEventPacketBatch: " + eventProcessingError.Message);
                MMDebug.Assert(false);
            }
            finally
            {
                // Releases exactly the keys claimed at the start, since epSet is the set
                // AddToProcessingPendingQueue filtered.
                RemoveFromProcessingPendingQueue(epSet);
            }
        }

        /// <summary>
        /// Drains up to EventProcessBatchSize packets from the local queue and returns true only
        /// when at least one was taken. On an exception it returns false, and events may be null.
        /// </summary>
        public Boolean GetLocalEventsToProcess(out List<EventPacket> events)
        {
            Int64 eventCount = 0;
            events = null;
            try
            {
                lock (m_eventProcessingQueueLocalEvents)
                {
                    if (m_eventProcessingQueueLocalEvents.Count == 0)
                    {
                        events = new List<EventPacket>();
                    }
                    else if (m_eventProcessingQueueLocalEvents.Count <= BusinessModel.EventProcessBatchSize)
                    {
                        // When the whole queue fits in one batch, it is copied and cleared in one
                        // step.
                        events = new List<EventPacket>(m_eventProcessingQueueLocalEvents.Values);
                        m_eventProcessingQueueLocalEvents.Clear();
                    }
                    else
                    {
                        // Otherwise the first EventProcessBatchSize packets in enumeration order
                        // are taken and then removed by key. With a batch size of 100 and 250
                        // queued, 100 are taken and 150 stay.
                        events = new List<EventPacket>();
                        int cnt = 0;
                        foreach (EventPacket ep in m_eventProcessingQueueLocalEvents.Values)
                        {
                            if (cnt >= BusinessModel.EventProcessBatchSize)
                            {
                                break;
                            }
                            events.Add(ep);
                            cnt++;
                        }

                        // Removing in a second loop keeps the queue unchanged while its Values are
                        // being enumerated.
                        foreach (EventPacket ep in events)
                        {
                            m_eventProcessingQueueLocalEvents.Remove(ep.EventKey);
                        }
                    }

                    if (events.Count > 0)
                    {
                        // The local queue lock is still held here, so the lock order is local
                        // queue first, then currently-processing. Each drained key is recorded
                        // with its edit timestamp, which RemoveEventsAlreadyInModel compares
                        // incoming edits against.
                        lock (m_eventsCurrentlyBeingProcessed)
                        {
                            foreach (EventPacket ep in events)
                            {
                                // A key still marked as processing is overwritten with this edit's
                                // timestamp; RemoveEventsAlreadyInModel keeps most such keys out
                                // of the queues.
                                m_eventsCurrentlyBeingProcessed[ep.EventKey] = ep.EditTimestamp;
                            }
                            Int64 c = m_eventsCurrentlyBeingProcessed.Count;
                            Interlocked.Exchange(ref m_currentProcessingEventQueueSize, c);
                            MMTrace.TraceInformation(">>>>>> " + c + " Events Currently Processing");
                        }
                    }

                    eventCount = m_eventProcessingQueueLocalEvents.Count;
                    Interlocked.Exchange(ref m_localEventQueueSize, eventCount);
                }

                // events is never null here, since each branch above assigns a list.
                return (events.Count > 0);
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError(ex.ToString());
            }
            return false;
        }
    }
}
