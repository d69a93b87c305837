/*
 * Moves incoming event packets through a pipeline shared by several threads: general and position
 * queues are drained in batches, packets whose key is still busy wait in a duplicate queue, and
 * keys are tracked as in flight until MarkEventsAsProcessed records their timestamps as in the
 * model. RemoveSuperceededEvents compares new packets against those recorded timestamps and
 * removes an older copy from every business object and from the shift roster before the new one is
 * reprocessed. Removing a shift event tells every business object that the shift changed. The
 * model can also be saved as one header file plus numbered detail files, and loaded back on
 * parallel threads that each read a range of detail files.
 */
using System;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using System.Collections.Generic;
using CompactFormatter;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Threading;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public partial class BusinessModel : IBusinessModel, IBusinessModelReader, IBusinessModelAsyncQueryStore, IComparable
    {
        /// <summary>
        /// Takes the next batch from the general queue and registers each key as in flight, so
        /// GetEventsToProcessFromDuplicateQueue can see it is busy. Returns true only when at least
        /// one packet was taken. On an exception it returns false and events stays null. For
        /// example, with a batch size of 100 and 250 queued, 100 are returned and 150 remain.
        /// </summary>
        public bool GetGeneralEventsToProcess(out List<EventPacket> events)
        {
            long queuesize = 0;
            events = null;

            try
            {
                // The queue lock is held while the in-flight lock is taken, so this method takes
                // the two locks in that order.
                lock (m_eventProcessingQueue)
                {
                    // If we don't have any events then return an empty list.
                    // If we have less than the batch size, then return all.
                    if (m_eventProcessingQueue.Count == 0)
                    {
                        events = new List<EventPacket>();
                    }
                    else if (m_eventProcessingQueue.Count <= EventProcessBatchSize)
                    {
                        // Everything fits in one batch, so the whole queue is copied and cleared
                        // in one step instead of removing keys one at a time.
                        events = new List<EventPacket>(m_eventProcessingQueue.Values);
                        m_eventProcessingQueue.Clear();
                    }
                    else // Otherwise return the batch size.
                    {
                        events = new List<EventPacket>();
                        int counter = 0;
                        // Packets are gathered first and removed in a second loop because a
                        // dictionary cannot be changed while it is being enumerated.
                        foreach (EventPacket ep in m_eventProcessingQueue.Values)
                        {
                            if (counter >= EventProcessBatchSize)
                                break;

                            events.Add(ep);
                            counter++;
                        }

                        foreach (EventPacket ep in events)
                        {
                            m_eventProcessingQueue.Remove(ep.EventKey);
                        }
                    }

                    if (events.Count > 0)
                    {
                        lock (m_eventsCurrentlyBeingProcessed)
                        {
                            foreach (EventPacket ep in events)
                            {
                                // If a key is already in flight, the timestamp recorded first is
                                // kept and the newer packet's timestamp is dropped. The position
                                // method instead keeps the larger timestamp.
                                if (!m_eventsCurrentlyBeingProcessed.ContainsKey(ep.EventKey))
                                {
                                    m_eventsCurrentlyBeingProcessed.Add(ep.EventKey, ep.EditTimestamp);
                                }
                                else
                                {
                                    MMTrace.TraceWarning("Duplicate key (" +
                                        ep.EventKey +
                                        ") was not added to events currently being processed.");
                                }
                            }

                            queuesize = m_eventsCurrentlyBeingProcessed.Count;
                            // The counters are published with Interlocked so other threads can
                            // read the sizes without taking these locks.
                            System.Threading.Interlocked.Exchange(ref m_currentProcessingEventQueueSize, queuesize);
                            MMTrace.TraceInformation(">>>>>> " + queuesize.ToString() + " Events Currently Processing");
                        }
                    }

                    if (m_eventProcessingQueue.Count > 0)
                    {
                        MMTrace.TraceInformation(">>>>>> " + m_eventProcessingQueue.Count.ToString() + " Queued General Events");
                    }

                    queuesize = m_eventProcessingQueue.Count;
                    System.Threading.Interlocked.Exchange(ref m_generalEventQueueSize, queuesize);
                }

                return (events.Count > 0);
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, e.ToString());
                MMTrace.TraceError(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Same batching as GetGeneralEventsToProcess but for the position queue. The one
        /// difference is the handling of a key that is already in flight: its recorded timestamp is
        /// raised to the newer packet's value and never lowered.
        /// </summary>
        public bool GetPositionEventsToProcess(out List<EventPacket> events)
        {
            long queuesize = 0;
            events = null;

            try
            {
                lock (m_eventProcessingQueuePositionEvents)
                {
                    // If we don't have any events then return an empty list.
                    // If we have less than the batch size, then return all.
                    if (m_eventProcessingQueuePositionEvents.Count == 0)
                    {
                        events = new List<EventPacket>();
                    }
                    else if (m_eventProcessingQueuePositionEvents.Count <= EventProcessBatchSize)
                    {
                        events = new List<EventPacket>(m_eventProcessingQueuePositionEvents.Values);
                        m_eventProcessingQueuePositionEvents.Clear();
                    }
                    else // Otherwise return the batch size.
                    {
                        events = new List<EventPacket>();
                        foreach (EventPacket ep in m_eventProcessingQueuePositionEvents.Values)
                        {
                            // The count is checked after each add, so the loop stops with exactly
                            // EventProcessBatchSize packets.
                            events.Add(ep);
                            if (events.Count >= EventProcessBatchSize)
                                break;                            
                        }

                        foreach (EventPacket ep in events)
                        {
                            m_eventProcessingQueuePositionEvents.Remove(ep.EventKey);
                        }
                    }

                    if (events.Count > 0)
                    {
                        lock (m_eventsCurrentlyBeingProcessed)
                        {
                            foreach (EventPacket ep in events)
                            {
                                if (m_eventsCurrentlyBeingProcessed.ContainsKey(ep.EventKey))
                                {
                                    // A later edit of an in-flight key moves the recorded
                                    // timestamp forward. For example, a recorded 100 and an
                                    // incoming 120 give 120, while an incoming 90 leaves 100.
                                    if (m_eventsCurrentlyBeingProcessed[ep.EventKey] < ep.EditTimestamp)
                                    {
                                        m_eventsCurrentlyBeingProcessed[ep.EventKey] = ep.EditTimestamp;
                                    }
                                }
                                else
                                {
                                    m_eventsCurrentlyBeingProcessed.Add(ep.EventKey, ep.EditTimestamp);
                                }
                            }

                            queuesize = m_eventsCurrentlyBeingProcessed.Count;
                            System.Threading.Interlocked.Exchange(ref m_currentProcessingEventQueueSize, queuesize);
                            MMTrace.TraceInformation(">>>>>> " + queuesize.ToString() + " Events Currently Processing");
                        }
                    }

                    if (m_eventProcessingQueuePositionEvents.Count > 0)
                    {
                        MMTrace.TraceInformation(">>>>>> " + m_eventProcessingQueuePositionEvents.Count.ToString() + " Queued Position Events");
                    }

                    queuesize = m_eventProcessingQueuePositionEvents.Count;
                    System.Threading.Interlocked.Exchange(ref m_positionEventQueueSize, queuesize);
                }

                return (events.Count > 0);
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, e.ToString());
                MMTrace.TraceError(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Releases packets held back in the duplicate queue whose keys are no longer queued or in
        /// flight. Packets whose key is still busy are put back to wait for a later call. For
        /// example, if keys A and B are taken and A is still in flight, A returns to the duplicate
        /// queue and events holds only B. Returns false when nothing is released or on an
        /// exception.
        /// </summary>
        public bool GetEventsToProcessFromDuplicateQueue(out List<EventPacket> events)
        {
            events = null;

            try
            {
                Dictionary<long, EventPacket> tmp = new Dictionary<long, EventPacket>();

                // Packets are removed from the duplicate queue here and re-added below only if
                // still busy. The locks are taken one after another, so a key's state can change
                // between these checks.
                lock (m_duplicateEventPacketQueue)
                {
                    foreach (EventPacket ep in m_duplicateEventPacketQueue.Values)
                    {
                        tmp.Add(ep.EventKey, ep);
                        // Taking stops once the temporary set has passed the batch size.
                        if (tmp.Count > EventProcessBatchSize)
                            break;
                    }

                    foreach (long key in tmp.Keys)
                    {
                        m_duplicateEventPacketQueue.Remove(key);
                    }
                }

                Dictionary<long, EventPacket> tmpProcessingQueueEvents = new Dictionary<long, EventPacket>();

                lock (m_eventProcessingQueue)
                {
                    foreach (EventPacket ep in tmp.Values)
                    {
                        if (m_eventProcessingQueue.ContainsKey(ep.EventKey))
                            tmpProcessingQueueEvents.Add(ep.EventKey, ep);
                    }
                }

                lock (m_eventProcessingQueuePositionEvents)
                {
                    foreach (EventPacket ep in tmp.Values)
                    {
                        if (m_eventProcessingQueuePositionEvents.ContainsKey(ep.EventKey))
                            tmpProcessingQueueEvents.Add(ep.EventKey, ep);
                    }
                }

                // A key that is in a queue and also in flight is added only once, because adding a
                // key twice to the dictionary would throw.
                lock (m_eventsCurrentlyBeingProcessed)
                {
                    foreach (EventPacket ep in tmp.Values)
                    {
                        if (m_eventsCurrentlyBeingProcessed.ContainsKey(ep.EventKey))
                            if (!tmpProcessingQueueEvents.ContainsKey(ep.EventKey))
                                tmpProcessingQueueEvents.Add(ep.EventKey, ep);
                    }
                }

                lock (m_duplicateEventPacketQueue)
                {
                    foreach (EventPacket ep in tmpProcessingQueueEvents.Values)
                    {
                        // While the lock was released, another packet with the same key may have
                        // entered the duplicate queue. The one with the later EditTimestamp is
                        // kept.
                        if (m_duplicateEventPacketQueue.ContainsKey(ep.EventKey))
                        {
                            if (ep.EditTimestamp > m_duplicateEventPacketQueue[ep.EventKey].EditTimestamp)
                                m_duplicateEventPacketQueue[ep.EventKey] = ep;
                        }
                        else
                        {
                            m_duplicateEventPacketQueue.Add(ep.EventKey, ep);
                        }
                        // Busy packets are dropped from the result, so tmp ends up holding only
                        // the keys that are free to process now.
                        tmp.Remove(ep.EventKey);

                    }

                    long queuesize = m_duplicateEventPacketQueue.Count;
                    System.Threading.Interlocked.Exchange(ref m_duplicateEventQueueSize, queuesize);
                }

                events = new List<EventPacket>(tmp.Values);

                return (events.Count > 0) ;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Sorts incoming packets against the timestamps recorded by MarkEventsAsProcessed. A
        /// packet whose key was already processed is treated as edited if it is newer or flagged
        /// deleted. In that case the old copy is removed from the model, and the packet stays in
        /// eventsToAdd and goes into editedEvents. Otherwise it goes into oldEvents and is taken
        /// out of eventsToAdd. Packets with keys never processed stay in eventsToAdd and appear in
        /// neither output list.
        /// </summary>
        public void RemoveSuperceededEvents(ref List<EventPacket> eventsToAdd, out List<EventPacket> editedEvents, out List<EventPacket> oldEvents)
        {
            editedEvents = new List<EventPacket>();
            oldEvents = new List<EventPacket>();

            try
            {
                lock (m_processedEventsCollection)
                {
                    foreach (EventPacket ep in eventsToAdd)
                    {
                        if (m_processedEventsCollection.ContainsKey(ep.EventKey))
                        {
                            long lastEditTS = m_processedEventsCollection[ep.EventKey];

                            // An equal timestamp counts as old. For example, a recorded 100 with
                            // an incoming 120 is edited, while an incoming 100 is old unless
                            // HasBeenDeleted is set.
                            if (lastEditTS < ep.EditTimestamp
                                || ep.HasBeenDeleted)
                            {
                                // DeleteEventFromModel runs while the processed-events lock is
                                // held, so it takes the business object and roster locks inside
                                // this one.
                                DeleteEventFromModel(ep.EventKey);
                                editedEvents.Add(ep);
                            }
                            else
                            {
                                oldEvents.Add(ep);
                            }
                        }
                    }
                }

                // Removal happens after the loop because eventsToAdd is being enumerated above. If
                // an exception is thrown, only the packets gathered so far are removed.
                foreach (EventPacket ep in oldEvents)
                {
                    eventsToAdd.Remove(ep);
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError("Error in RemoveSuperceeded events: " + ex.ToString());
            }
        }

        /// <summary>
        /// Finishes a batch. Each key's last processed timestamp is recorded, and then the key is
        /// released from the in-flight set so the duplicate queue can let its waiting packets
        /// through.
        /// </summary>
        public void MarkEventsAsProcessed(List<EventPacket> epSet)
        {
            long queueSize = 0;

            lock (m_processedEventsCollection)
            {
                foreach (EventPacket ep in epSet)
                {
                    if (m_processedEventsCollection.ContainsKey(ep.EventKey))
                    {
                        // The timestamp is overwritten with the packet's value, whether or not
                        // that value is larger than the one already stored.
                        m_processedEventsCollection[ep.EventKey] = ep.EditTimestamp;
                    }
                    else
                    {
                        m_processedEventsCollection.Add(ep.EventKey, ep.EditTimestamp);
                    }
                }

                queueSize = m_processedEventsCollection.Count;
            }

            System.Threading.Interlocked.Exchange(ref m_numberOfEventsInModel, queueSize);
            MMTrace.TraceInformation(">>>>>>>>>>>> " + m_processedEventsCollection.Count.ToString() + " events in the model");


            queueSize = 0;

            lock (m_eventsCurrentlyBeingProcessed)
            {
                foreach (EventPacket ep in epSet)
                {
                    // Keys not in the in-flight set are ignored by Remove, so marking a packet
                    // that was never taken from a queue does not throw.
                    m_eventsCurrentlyBeingProcessed.Remove(ep.EventKey);
                }

                queueSize = m_eventsCurrentlyBeingProcessed.Count;
            }

            System.Threading.Interlocked.Exchange(ref m_currentProcessingEventQueueSize, queueSize);
            MMTrace.TraceInformation(">>>>>> " + queueSize.ToString() + " Events Currently Processing");
        }

        /// <summary>
        /// Hands one packet to the event processor groups. If they report zero allocations ready,
        /// the key is recorded as rejected. Errors are traced and asserted but not rethrown.
        /// </summary>
        private void ProcessEventPacketInsideSync(
            EventPacket eventPacket,
            bool isEditedEvent,
            out bool referenceDataFound)
        {
            referenceDataFound = true;
            int numberOfAllocationsReady = 0;

            try
            {
                m_eventProcessorGroupManager.ProcessEventPacket(this, eventPacket, isEditedEvent, ref numberOfAllocationsReady);

                if (numberOfAllocationsReady == 0)
                {
                    lock (m_rejectedEventKeys)
                    {
                        // Only the first rejection of a key is stored, so a later rejected edit
                        // does not update its timestamp.
                        if (!m_rejectedEventKeys.ContainsKey(eventPacket.EventKey))
                        {
                            m_rejectedEventKeys.Add(eventPacket.EventKey, eventPacket.EditTimestamp);
                        }
                    }
                }

                // Event processing is completed.
            }
            catch (Exception e)
            {
                MMTrace.TraceError("Error in BusinessModel.ProcessEventPacket: " + e.Message);
                MMDebug.Assert(false);
            }
        }

        /// <summary>
        /// Throws a plain Exception when CanAcceptEvents is false, so callers stop before touching
        /// the model.
        /// </summary>
        private void CheckObjectCanAcceptEvents()
        {
            if (!this.CanAcceptEvents)
            {
                throw new Exception("Business Object Model instance not ready to accept events.");
            }
        }

        /// <summary>
        /// Removes every trace of one event key from the model. The person, equipment and location
        /// objects are first copied out under their own locks. DeleteEvent is then called on the
        /// copies with no collection lock held. Every stored object must be a BusinessObject, or
        /// the cast in the loop throws.
        /// </summary>
        private void DeleteEventFromModel(long eventHashCode)
        {
            // Go through all BOs of the Model and mark all BOEvents as deleted:
            List<IBusinessObject> allBOs = new List<IBusinessObject>();

            lock (m_personBusinessObjects)
            {
                allBOs.AddRange(m_personBusinessObjects.Values);
            }
            lock (m_equipmentBusinessObjects)
            {
                allBOs.AddRange(m_equipmentBusinessObjects.Values);
            }
            lock (m_locationBusinessObjects)
            {
                allBOs.AddRange(m_locationBusinessObjects.Values);
            }

            foreach (BusinessObject bo in allBOs)
            {
                bo.DeleteEvent(eventHashCode);
            }

            // Go through the ShiftRosterManager and remove the event:
            lock (m_shiftRosterManager)
            {
                IBusinessEvent ie = null;

                // The shift roster lock stays held for the whole block, including the notification
                // to business objects, which takes each collection lock in turn.
                if (m_shiftRosterManager.GetEventByHashCode(eventHashCode, out ie))
                {
                    // 'P' is used as the roster code when the removed event is neither a shift
                    // start nor a shift end.
                    char rosterCode = 'P';

                    if (ie is ShiftStartBusinessEvent)
                    {
                        rosterCode = (ie as ShiftStartBusinessEvent).ShiftRosterCode;
                    }
                    else if (ie is ShiftEndBusinessEvent)
                    {
                        rosterCode = (ie as ShiftEndBusinessEvent).ShiftRosterCode;
                    }

                    if (m_shiftRosterManager.RemoveEvent(eventHashCode))
                    {
                        // we've removed a shift. need to notify that we've had a change in shift..
                        NotifyBusinessObjectsThatShiftHasChanged(ie.EventDateTime, rosterCode, true, ie.IsEditedEvent, ie.IsLocallyGeneratedEvent);

                        if (m_onShiftInformationChanged != null)
                        {
                            // Each handler is started with BeginInvoke and not waited for, so a
                            // slow handler does not hold the roster lock.
                            foreach (Delegate d in m_onShiftInformationChanged.GetInvocationList())
                            {
                                EventVoidDelegate evd = (EventVoidDelegate)d;
                                evd.BeginInvoke(null, null);
                            }
                        }
                    }
                }
            }
        }

        private void CheckForShiftChange()
        {
        }

        /// <summary>
        /// Looks up the shift that contains eventTime on the current roster code. Returns ten zeros
        /// when no shift is found and an empty string if the lookup throws. Callers can tell those
        /// two cases apart by the value returned.
        /// </summary>
        public string GetShiftKey(DateTime eventTime)
        {
            try
            {
                Shift foundShift = null;
                m_shiftRosterManager.GetShift(eventTime, this.CurrentShiftRosterCode, out foundShift);

                if (foundShift == null)
                    return "0000000000";

                return foundShift.GetShiftKey();
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, e.ToString());
            }
            return "";
        }

        /// <summary>
        /// The shift key is worked out once and passed to every object. Equipment is notified
        /// first, then locations, then people, each under its own collection lock.
        /// </summary>
        public void NotifyBusinessObjectsThatShiftHasChanged(DateTime eventTime, char roster, bool eventWasDeleted, bool eventWasEdited, bool isLocallyGeneratedEvent)
        {
            string shiftKey = this.GetShiftKey(eventTime);

            lock (m_equipmentBusinessObjects)
            {
                foreach (IBusinessObject item in m_equipmentBusinessObjects.Values)
                {
                    item.NotifyShiftHasChanged(roster, eventTime, eventWasDeleted, eventWasEdited, isLocallyGeneratedEvent, shiftKey);
                }
            }

            lock (m_locationBusinessObjects)
            {
                foreach (IBusinessObject item in m_locationBusinessObjects.Values)
                {
                    item.NotifyShiftHasChanged(roster, eventTime, eventWasDeleted, eventWasEdited, isLocallyGeneratedEvent, shiftKey);
                }
            }

            lock (m_personBusinessObjects)
            {
                foreach (IBusinessObject item in m_personBusinessObjects.Values)
                {
                    item.NotifyShiftHasChanged(roster, eventTime, eventWasDeleted, eventWasEdited, isLocallyGeneratedEvent, shiftKey);
                }
            }
        }

        /// <summary>
        /// Saves the model as a header file at outputFilePath and detail files named outputFilePath
        /// + ".Detail" + index. Business objects are split into at most
        /// MaxAllowedSerialisationThreads groups. For example, 10 objects and 4 threads give groups
        /// of ceil(10/4) = 3 and ceil(10/3) = 4 files, holding 3, 3, 3 and 1 objects. Errors are
        /// traced with the message only.
        /// </summary>
        [System.Xml.Serialization.XmlInclude(typeof(Lanbedex.Dralelix.BusinessObjectModel.Interfaces.PositionReadingEvent))]
        public void SerialiseModelOut(string outputFilePath, bool compressFile)
        {
            
            MMTrace.TraceInformation("BMSerial: Start serialisation out at: " + DateTime.Now.ToLongTimeString());
            try
            {
                // The same tick value is stamped on the header and on every detail, which ties one
                // saved set of files together.
                long fileset =  DateTime.Now.Ticks;
                BMSerialHeader bmsh = new BMSerialHeader();
                bmsh.FileSet = fileset;
                bmsh.HaulDistanceManager = m_haulDistanceManager;
                bmsh.LastTouchedDate = m_lastTouchedDate;
                bmsh.RejectedEventKeys = m_rejectedEventKeys;
                bmsh.ShiftRosterManager = m_shiftRosterManager;
                bmsh.SystemLevelAttributes = m_systemLevelAttributes;

                

                int totalBOs = AllBusinessObjects.Count;
                int numObjectsPerCollection = (int) Math.Ceiling((double)totalBOs / (double) MaxAllowedSerialisationThreads);
                bmsh.NumberOfBusinessObjectFiles = (int)Math.Ceiling((double)totalBOs / (double)numObjectsPerCollection);

                List<BMSerialDetail> bmsDetailList = new List<BMSerialDetail>();


                BMSerialDetail detail = null;
                BusinessObject.BOSerCon cont = null;
                int fileCounter = 0;
                int arraySize = 0;
                int arrayCounter = 0;
                for (int i = 0; i < totalBOs; i++)
                {
                    // A new detail starts every numObjectsPerCollection objects. Its array is
                    // sized to a full group or to the objects left, so the last group in the
                    // example above gets size 10 - 9 = 1.
                    if (i % numObjectsPerCollection == 0)
                    {
                        fileCounter++;
                        detail = new BMSerialDetail();
                        detail.FileSet = fileset;
                        bmsDetailList.Add(detail);

                        if (((totalBOs - i) > numObjectsPerCollection))
                        {
                            arraySize = numObjectsPerCollection;
                        }
                        else
                        {
                            arraySize = totalBOs - i;
                        }

                        detail.BusinessObjects = new BusinessObject.BOSerCon[arraySize];
                        arrayCounter = 0;
                    }

                    cont = ((BusinessObject)AllBusinessObjects[i]).GetSerialisationContainer();
                    detail.BusinessObjects[arrayCounter] = cont;
                    arrayCounter++;
                }

                // The header is written before the details. If an exception stops a later detail
                // from being written, a header naming more detail files than exist is left behind.
                bmsh.SerialiseOut(outputFilePath, compressFile);

                for (int i = 0; i < bmsDetailList.Count; i++)
                {
                    bmsDetailList[i].SerialiseOut(outputFilePath + ".Detail" + i, compressFile);
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError("Error serialising the business model: " + e.Message);
                MMDebug.Assert(false);
            }
        }

        /// <summary>
        /// Loads a model saved by SerialiseModelOut. Header state replaces the haul distance, last
        /// touched date, rejected keys, shift roster and system attributes before the business
        /// objects are read. Returns false if the file is missing, the header cannot be read, the
        /// object load fails, or an exception is thrown.
        /// </summary>
        public bool SerialiseModelIn(string serialisationPath, bool compressFile)
        {
            // This is a hack to stop the event editor from blowing up.
            if (m_applicationID == "EVENTEDITOR")
            {
                return true;
            }

            bool result = false;
            try
            {
                MMTrace.TraceInformation("BMSerial: Start serialisation in at: " + DateTime.Now.ToLongTimeString());

                if (File.Exists(serialisationPath))
                {
                    BMSerialHeader detail2 = null;

                    if (SerialiseHeaderIn(serialisationPath, compressFile, out detail2))
                    {
                        m_haulDistanceManager = detail2.HaulDistanceManager;
                        m_lastTouchedDate = detail2.LastTouchedDate;
                        m_rejectedEventKeys = detail2.RejectedEventKeys;
                        m_shiftRosterManager = detail2.ShiftRosterManager;
                        m_systemLevelAttributes = detail2.SystemLevelAttributes;

                        result = SerialiseBusinessObjectsIn(detail2, serialisationPath, compressFile);
                    }
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError("BMSerial: Error serialising the business model: " + e.Message);
                MMDebug.Assert(false);
            }
            return result;
        }

        /// <summary>
        /// Reads only the header, returning false with header null on any exception. With Simple
        /// assembly format, BinaryFormatter matches types by assembly name without the version, and
        /// TypesWhenNeeded writes type names only where the formatter requires them. A compressed
        /// file is decompressed fully into memory before deserialising.
        /// </summary>
        public bool SerialiseHeaderIn(string filePath, bool compressFile, out BMSerialHeader header)
        {
            header = null;

            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.TypeFormat = System.Runtime.Serialization.Formatters.FormatterTypeStyle.TypesWhenNeeded;
                bf.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;

                if (compressFile)
                {
                    MemoryStream fs1 = new MemoryStream();
                    // The MemoryStream made above is replaced by the stream returned through the
                    // out parameter.
                    FileCompression.DecompressFileToStream(filePath, out fs1);
                    header = (BMSerialHeader)bf.Deserialize(fs1);
                    fs1.Close();
                    fs1.Dispose();
                    fs1.Close();
                    fs1.Dispose();
                }
                else
                {
                    FileStream fs = new FileStream(filePath, FileMode.Open);

                    header = (BMSerialHeader)bf.Deserialize(fs);

                    fs.Close();
                    fs.Dispose();
                }

                // The "End" trace is written once the header has been read, before any business
                // object files are loaded.
                MMTrace.TraceInformation("BMSerial: End serialisation in at: " + DateTime.Now.ToLongTimeString());
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts one foreground thread per range of detail files and joins every thread before
        /// returning, so the caller sees a fully loaded model. Returns true unless starting or
        /// joining the threads throws.
        /// </summary>
        private bool SerialiseBusinessObjectsIn(BMSerialHeader serialiserContainer, string filePath, bool compressFile)
        {
            int totalNumberOfBusinessObjectFiles = serialiserContainer.NumberOfBusinessObjectFiles;
            // For example, 10 files and 4 threads give ceil(10/4) = 3 files per thread, so the
            // ranges are 0-2, 3-5, 6-8 and 9-11. The last range runs past the highest file index,
            // 9.
            int numFilesPerThread = (int) Math.Ceiling((double) totalNumberOfBusinessObjectFiles / MaxAllowedSerialisationThreads);

            try
            {
                List<Thread> threads = new List<Thread>();

                MMTrace.TraceInformation(TraceCategory.Information, "BMSerial: Creating serialisation threads" );

                int fileCounter = 0;

                for (int i = 0; i < MaxAllowedSerialisationThreads; i++)
                {
                    int rangeStart = fileCounter;
                    int rangeEnd = fileCounter + numFilesPerThread-1;
                    fileCounter += numFilesPerThread;

                    // The path prefix matches the names SerialiseModelOut writes, which put the
                    // file index after ".Detail".
                    BMSerialisationThread bmst = new BMSerialisationThread(rangeStart, rangeEnd, filePath + ".Detail", compressFile, this);
                    ThreadStart ts = new ThreadStart(bmst.Run);
                    Thread t = new Thread(ts);
                    t.Name = "BMSerialiser" + i.ToString();
                    t.Priority = ThreadPriority.AboveNormal;
                    t.IsBackground = false;
                    threads.Add(t);
                    t.Start();

                    MMTrace.TraceInformation(TraceCategory.Information, "BMSerial: Launched thread " + t.Name + " to process serialisation range: " + rangeStart + " to " + rangeEnd);

                    // Fewer threads are started when the ranges already cover every file. For
                    // example, 2 files and 4 threads give one file per thread and stop after two
                    // threads.
                    if (fileCounter >= totalNumberOfBusinessObjectFiles)
                    {
                        break;
                    }
                }

                foreach (Thread t in threads)
                {
                    // Join waits for each thread in turn, so the total wait is set by the slowest
                    // thread.
                    t.Join();
                }

                MMTrace.TraceInformation(TraceCategory.Information, "BMSerial: Serialisation complete.");
            }
            catch (Exception e)
            {
                MMTrace.TraceError("BMSerial: Error loading serialised business objects: " + e.ToString());
                MMDebug.Assert(false, e.ToString());
                return false;
            }
            return true;
        }
    }
}
