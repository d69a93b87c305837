/*
 * Gives the business model its event bookkeeping, binary wire formats and load-driven state
 * machine. GetProcessedEvents merges the processed collection with every pending, in-flight and
 * rejected event map into one key table. The Serialize and DeSerialize pairs write and read a
 * formatter-serialised header object, then a type value or presence flags, then the inner object's
 * own internal data, so each pair must keep the same order. The pulse callback reads interlocked
 * queue counters, switches between real-time and batch states under a reader-writer lock, and
 * makes business objects flush held-back notifications when batch mode ends. New equipment objects
 * are stored, announced and hooked so their change and alarm events reach model-level listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using System.IO;
using System.Xml.Serialization;
using System.Threading;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization;

using Lanbedex.Dralelix.EventProcessors.Interfaces;

using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.Common.ErrorCodes;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public partial class BusinessModel : IBusinessModel
    {
        #region IBusinessModelReader Members
        /// <summary>
        /// Builds a table of every event key the model already holds, so a caller can tell which
        /// keys need not be sent again. It copies the processed collection, then adds keys from the
        /// general, position, local and duplicate queues (value is the packet's EditTimestamp), and
        /// then the in-flight and rejected maps (value is their stored long). A key found earlier
        /// keeps its first value; for example, a key in both the processed collection and the
        /// general queue keeps the processed collection's value. Each source is locked only while
        /// it is read.
        /// </summary>
        public void GetProcessedEvents(out System.Collections.Hashtable processedHashCodes)
        {
            // Runs before the copy so the copy below works on the collection as it stands after
            // reconstruction.
            ReconstructProcessedEventsCollection();

            // Use explicit hashcode for keys
            lock (m_processedEventsCollection)
            {
                // The copy is made under the lock, so the additions below go into the caller's new
                // table and never into the shared collection.
                processedHashCodes = new System.Collections.Hashtable(m_processedEventsCollection);
            }

            lock (m_eventProcessingQueue)
            {
                foreach (KeyValuePair<long, EventPacket> p in m_eventProcessingQueue)
                {
                    if (!processedHashCodes.ContainsKey(p.Key))
                    {
                        processedHashCodes.Add(p.Key, p.Value.EditTimestamp);
                    }
                    else
                    {
                        // The general queue is the only source that traces a key it also found in
                        // the processed collection; the later sources skip repeated keys without
                        // tracing.
                        MMTrace.TraceInformation("Event in bm and processing queue");
                    }
                }
            }

            lock (m_eventProcessingQueuePositionEvents)
            {
                foreach (KeyValuePair<long, EventPacket> p in m_eventProcessingQueuePositionEvents)
                {
                    if (!processedHashCodes.ContainsKey(p.Key))
                    {
                        processedHashCodes.Add(p.Key, p.Value.EditTimestamp);
                    }
                }
            }

            lock (m_eventProcessingQueueLocalEvents)
            {
                foreach (KeyValuePair<long, EventPacket> p in m_eventProcessingQueueLocalEvents)
                {
                    if (!processedHashCodes.ContainsKey(p.Key))
                    {
                        processedHashCodes.Add(p.Key, p.Value.EditTimestamp);
                    }
                }
            }

            lock (m_duplicateEventPacketQueue)
            {
                foreach (KeyValuePair<long, EventPacket> p in m_duplicateEventPacketQueue)
                {
                    if (!processedHashCodes.ContainsKey(p.Key))
                    {
                        processedHashCodes.Add(p.Key, p.Value.EditTimestamp);
                    }
                }
            }

            // The in-flight and rejected maps hold a long rather than an EventPacket, so their
            // stored value is copied into the table unchanged.
            lock (m_eventsCurrentlyBeingProcessed)
            {
                foreach (KeyValuePair<long, long> p in m_eventsCurrentlyBeingProcessed)
                {
                    if (!processedHashCodes.ContainsKey(p.Key))
                    {
                        processedHashCodes.Add(p.Key, p.Value);
                    }
                }
            }

            lock (m_rejectedEventKeys)
            {
                foreach (KeyValuePair<long, long> p in m_rejectedEventKeys)
                {
                    if (!processedHashCodes.ContainsKey(p.Key))
                    {
                        processedHashCodes.Add(p.Key, p.Value);
                    }
                }
            }

            if(processedHashCodes.ContainsKey(10503882605804423))
            {
                MMTrace.TraceError("Test");
            }

        }

        /// <summary>
        /// Returns 0 while the processed collection has not been created. It counts only that
        /// collection, unlike GetProcessedEvents, which also adds queued, in-flight and rejected
        /// keys.
        /// </summary>
        public long GetNumberOfProcessedEvents()
        {
            if (null == m_processedEventsCollection)
            {
                return 0;
            }
            return m_processedEventsCollection.Count;
        }

        #endregion

        #region IAsyncBusinessModelReader Members

        public BusinessModelAsyncQueryPacket
            CreateBusinessModelAsyncQueryPacket(IAsyncBusinessModelQuery asyncQuery)
        {
            return null;
        }

        /// <summary>
        /// Reads the layout written by SerializeBusinessModelSynchronisationRequest: the sync
        /// object, a bool, the request's internal data when that bool is true, a second bool, and
        /// the result's internal data when that bool is true. A false flag leaves that property
        /// null. Any failure is traced, asserted in debug builds and thrown again to the caller.
        /// </summary>
        public IAsyncBusinessModelSynchronisation
            DeSerializeBusinessModelSynchronisationRequest(byte[] bytes)
        {
            try
            {
                // A fresh formatter with the same TypeFormat setting as the writer is needed,
                // because the reader must expect the same amount of type information in the
                // stream.
                IFormatter myFormatter = GetSerialisationFormatter();
                MemoryStream ms = new MemoryStream(bytes);

                // deserialise the IAsyncBusinessModelSynchronisation
                IAsyncBusinessModelSynchronisation syncObject =
                    (IAsyncBusinessModelSynchronisation)myFormatter.Deserialize(ms);

                // deserialise the sync request if present
                bool hasSyncRequest = (bool)myFormatter.Deserialize(ms);
                BMSyncRequest syncRequest = null;
                if (hasSyncRequest)
                {
                    syncRequest = new BMSyncRequest();
                    // The flag has to be read first, because the stream holds request data only
                    // when the writer found a request to write.
                    syncRequest.DeserialiseInternalData(myFormatter, ms);
                }
                syncObject.SyncRequest = syncRequest;

                // deserialise the sync result if present
                bool hasSyncResult = (bool)myFormatter.Deserialize(ms);
                BMSyncResult syncResult = null;
                if (hasSyncResult)
                {
                    syncResult = new BMSyncResult();
                    syncResult.DeserialiseInternalData(myFormatter, ms);
                }
                syncObject.SyncResult = syncResult;

                return syncObject;
            }
            catch (System.Exception mme)
            {
                string err =
                    String.Format(
                        "BusinessModel.DeSerializeBusinessModelSynchronisationRequest: couldn't deserialize BM sync object. {0}",
                        mme);

                MMTrace.TraceError(TraceCategory.Exception, err);
                MMDebug.Assert(false, err);

                throw mme;
            }
        }

        /// <summary>
        /// Writes the sync object, then, for the request and then the result, a presence flag
        /// followed by that part's internal data when the flag is true. For example, with a request
        /// set and a null result the stream holds the object, true, the request data and false.
        /// DeSerializeBusinessModelSynchronisationRequest relies on exactly this order.
        /// </summary>
        public byte[] 
            SerializeBusinessModelSynchronisationRequest(IAsyncBusinessModelSynchronisation asyncObject)
        {
            try
            {
                IFormatter myFormatter = GetSerialisationFormatter();
                MemoryStream ms = new MemoryStream();

                // serialise basic sync object
                myFormatter.Serialize(ms, asyncObject);

                // serialise the sync request, if there is one
                bool hasSyncRequest = null != asyncObject.SyncRequest;
                myFormatter.Serialize(ms, hasSyncRequest);
                if (hasSyncRequest)
                {
                    asyncObject.SyncRequest.SerialiseInternalData(myFormatter, ms);
                }

                // serialise the sync result, if there is one
                bool hasSyncResult = null != asyncObject.SyncResult;
                myFormatter.Serialize(ms, hasSyncResult);
                if (hasSyncResult)
                {
                    asyncObject.SyncResult.SerialiseInternalData(myFormatter, ms);
                }

                // ToArray returns only the bytes written, not the stream buffer's spare capacity.
                return ms.ToArray();
            }
            catch (System.Exception mme)
            {
                string err =
                    String.Format(
                        "BusinessModel.SerializeBusinessModelSynchronisationRequest: couldn't serialise BM sync object. {0}",
                        mme);

                MMTrace.TraceError(TraceCategory.Exception, err);
                MMDebug.Assert(false, err);

                throw mme;
            }
        }

        /// <summary>
        /// Layout: the query header object, then the inner query's QueryType, then the inner
        /// query's internal data. The QueryType is written ahead of the data so the reader can
        /// create the right query class before reading into it. A null QueryObject throws, and the
        /// exception is asserted, traced and thrown again.
        /// </summary>
        public byte[] SerializeAsyncBusinessModelQuery(IAsyncBusinessModelQuery asyncQuery)
        {
            try
            {
                IFormatter myFormatter = GetSerialisationFormatter();
                MemoryStream ms = new MemoryStream();

                myFormatter.Serialize(ms, asyncQuery);
                myFormatter.Serialize(ms, asyncQuery.QueryObject.QueryType);
                asyncQuery.QueryObject.SerialiseInternalData(myFormatter, ms);

                byte[] bytes = ms.ToArray();

                return bytes;
            }
            catch (System.Exception mme)
            {
                MMDebug.Assert(false, mme.ToString());
                MMTrace.TraceError("SerializeAsyncBusinessModelQuery: " + mme.ToString());
                throw mme;
            }
        }

        /// <summary>
        /// Uses the same three-part layout as SerializeAsyncBusinessModelQuery, with
        /// BusinessModelEnquiryType as the middle value.
        /// </summary>
        public byte[] SerializeAsyncBusinessModelEnquiry(IAsyncBusinessModelEnquiry asyncEnquiry)
        {
            try
            {
                IFormatter myFormatter = GetSerialisationFormatter();
                MemoryStream ms = new MemoryStream();

                myFormatter.Serialize(ms, asyncEnquiry);
                myFormatter.Serialize(ms, asyncEnquiry.EnquiryObject.BusinessModelEnquiryType);
                asyncEnquiry.EnquiryObject.SerialiseInternalData(myFormatter, ms);

                byte[] bytes = ms.ToArray();

                return bytes;
            }
            catch (System.Exception mme)
            {
                MMDebug.Assert(false, mme.ToString());
                MMTrace.TraceError("SerializeAsyncBusinessModelEnquiry: " + mme.ToString());
                throw mme;
            }
        }

        /// <summary>
        /// Reads the header and the query type, then picks a factory: a businessModelQuery header
        /// uses the model-level CreateQueryObject, any other uses the overload taking the header's
        /// token code and object type. The chosen query reads its own internal data and is attached
        /// to the header. Unlike the sync-request methods, failures are not thrown: the result is
        /// null on any exception or when no query object could be created.
        /// </summary>
        public IAsyncBusinessModelQuery DeSerializeAsyncBusinessModelQuery(byte[] bytes)
        {
            try
            {
                IFormatter myFormatter = GetSerialisationFormatter();

                MemoryStream
                    ms = new MemoryStream(bytes);

                IAsyncBusinessModelQuery asyncQuery =
                    (IAsyncBusinessModelQuery)myFormatter.Deserialize(ms);

                BusinessObjectQueryType
                    asyncQueryType = (BusinessObjectQueryType)myFormatter.Deserialize(ms);

                BusinessObjectQuery query = null;

                if (asyncQuery.AsyncQueryType == AsyncQueryType.businessModelQuery)
                {
                    query = CreateQueryObject(asyncQueryType);
                }
                else
                {
                    query = CreateQueryObject(asyncQuery.ObjectTokenCode, asyncQuery.ObjectType, asyncQueryType);
                }

                if (null != query)
                {
                    // This must follow the two Deserialize calls, since the stream position is
                    // then at the start of the query's internal data.
                    query.DeSerialiseInternalData(myFormatter, ms);
                    asyncQuery.QueryObject = query;
                    return asyncQuery;
                }
            }
            catch (System.Exception mme)
            {
                MMDebug.Assert(false, mme.ToString());
                MMTrace.TraceError("DeSerializeAsyncBusinessModelQuery: " + mme.ToString());
            }
            return null;
        }

        /// <summary>
        /// Reads the header and the enquiry type value, then reads the remaining internal data into
        /// a new BusinessModelEnquiry, whatever type value was read. Reading the type value moves
        /// the stream past it. Any exception is asserted and traced, and null is returned.
        /// </summary>
        public IAsyncBusinessModelEnquiry DeSerializeAsyncBusinessModelEnquiry(byte[] bytes)
        {
            try
            {
                IFormatter myFormatter = GetSerialisationFormatter();

                MemoryStream ms = new MemoryStream(bytes);

                IAsyncBusinessModelEnquiry asyncEnquiry =
                    (IAsyncBusinessModelEnquiry)myFormatter.Deserialize(ms);

                EnquiryType enquiryType = (EnquiryType)myFormatter.Deserialize(ms);

                BusinessModelEnquiry enquiry = new BusinessModelEnquiry();

                enquiry.DeSerialiseInternalData(myFormatter, ms);

                asyncEnquiry.EnquiryObject = enquiry;
                return asyncEnquiry;
            }
            catch (System.Exception mme)
            {
                MMDebug.Assert(false, mme.ToString());
                MMTrace.TraceError("DeSerializeAsyncBusinessModelEnquiry: " + mme.ToString());
            }
            return null;
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// create and return the formatter used for business model serialisation
        /// </summary>
        /// <returns></returns>
        private IFormatter GetSerialisationFormatter()
        {
            // A new BinaryFormatter is built on each call. TypesWhenNeeded writes type information
            // only where the declared type does not already fix it, so any reader of these bytes
            // must use the same setting.
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.TypeFormat = FormatterTypeStyle.TypesWhenNeeded;
                return formatter;
            }
            catch (Exception e)
            {
                MMTrace.TraceError(e.ToString(), TraceCategory.Exception);
                throw;
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Collects the pending query objects and submits them
        /// </summary>
        /// <param name="state"></param>
        private void OnAsyncTimerFired(object state)
        {
            // TryEnter returns at once when an earlier tick still holds the lock, so timer
            // callbacks never overlap or wait behind each other; that tick is skipped.
            if (Monitor.TryEnter(m_asyncTimerLock))
            {
                try
                {
                    MMDebug.Assert(!m_isLightWeightBusinessModel);

                    // get an array of the query objects for processing
                    ArrayList queryObjects = null;

                    // Fills queryObjects with the async queries still in the unProcessed state.
                    GetAsyncQueryObjects(AsyncQueryProcessState.unProcessed,
                                         ASYNC_TIMER_INTERVAL, ref queryObjects);

                    // then process them all
                    ProcessAsyncQueryObjects(queryObjects);
                }
                finally
                {
                    Monitor.Exit(m_asyncTimerLock);
                }
            }
        }

        /// <summary>
        /// Re-evaluates the model state first, then calls each pulse subscriber in turn on this
        /// thread. An exception from one subscriber stops the later ones and leaves the callback.
        /// </summary>
        private void OnPulse(object state)
        {
            CheckBusinessModelState();
            if (m_onBMPulse != null)
            {
                foreach (Delegate d in m_onBMPulse.GetInvocationList())
                {
                    EventVoidDelegate foo = (EventVoidDelegate)d;
                    foo();
                }
            }
        }

        /// <summary>
        /// Dispatches BM material queries
        /// </summary>
        private void QueryCacheMaterial()
        {
            // For each equipment object, builds a material query and submits it asynchronously
            // under the token "<code>-cache_material" with object type haulUnit. For example,
            // equipment with code TRK01 is submitted as TRK01-cache_material. An exception ends
            // the loop and is only traced, so equipment after the failing one is not queried.
            try
            {
                BusinessObjectQuery materialQuery = null;
                string tokenCode = "";

                foreach (IBusinessObjectEquipment equipment in EquipmentBusinessObjects)
                {
                    materialQuery = equipment.CreateQueryObject(BusinessObjectQueryType.material);
                    string queryToken = equipment.Code + "-cache_material";
                    tokenCode = equipment.Code;
                    SubmitQueryAsync(queryToken, tokenCode, BusinessObjectType.haulUnit, materialQuery);
                }
            }
            catch (System.Exception mme)
            {
                MMTrace.TraceError("Error querying cached material " + mme.ToString());
            }
        }

        /// <summary>
        /// work through the query objects submitting them to the BM for processing.
        /// These queries are non-blocking, so we're calling asynch functions in the BM
        /// </summary>
        /// <param name="queryObjects"></param>
        private void ProcessAsyncQueryObjects(ArrayList queryObjects)
        {
            // Submits each query synchronously: an AsyncBusinessObjectQuery goes to the
            // object-level SubmitQuery with its token code and object type, and any other goes to
            // the model-level SubmitQuery. Each query is then passed with its submission time and
            // identifier to the result listener, and marked processed. If a submit or the listener
            // throws, that query and the ones after it keep their earlier state and the exception
            // is thrown again. queryObjects must not be null, since foreach over null throws.
            try
            {
                BusinessObjectQuery query = null;
                AsyncBusinessObjectQuery bocateQueryObj;

                foreach (IAsyncBusinessModelQuery asyncQueryObj in queryObjects)
                {
                    query = asyncQueryObj.QueryObject;

                    // use async query if required
                    if (asyncQueryObj is AsyncBusinessObjectQuery)
                    {
                        bocateQueryObj = (AsyncBusinessObjectQuery)asyncQueryObj;

                        SubmitQuery(bocateQueryObj.ObjectTokenCode,
                                    bocateQueryObj.ObjectType,
                                    query);
                    }
                    else
                    {
                        SubmitQuery(query);
                    }

                    if (null != m_onQueryResultReturned)
                    {
                        m_onQueryResultReturned(asyncQueryObj.SubmissionTime,
                            asyncQueryObj.QueryIdentifier, query);
                    }

                    MMTrace.TraceInformation("BMQuery: ProcessAsyncQueryObjects called for "
                        + asyncQueryObj.QueryIdentifier.ToString());

                    // The state is looked up by the async query object's hash code.
                    SetAsyncQueryObjectsProcessState(asyncQueryObj.GetHashCode(), AsyncQueryProcessState.processed);
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError("Error processing query objects: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Forwards the message to the log listener, tagged with MODULE_ID; with no listener the
        /// message is dropped.
        /// </summary>
        private void LogMessage(string messageCode,
            string messageDetails,
            ErrorConstants.ErrorSeverityLevel severity,
            params string[] messageParams)
        {
            if (null != m_onLogMessage)
            {
                m_onLogMessage(this, MODULE_ID, messageCode,
                    messageDetails, severity, messageParams);
            }
        }
        #endregion
        #region IBusinessModel Members

        /// <summary>
        /// The non-null check is a debug assertion only; it does not stop a null from being
        /// returned.
        /// </summary>
        public ClientId BMClientId
        {
            get
            {
                // should always be set
                MMDebug.Assert(null != m_localClientId);
                return m_localClientId;
            }
        }

        /// <summary>
        /// Delegates to the IBusinessObject overload and writes the ref argument only when an
        /// object was found, so on a miss the caller's value is left unchanged.
        /// </summary>
        public bool GetBusinessObject(BusinessObjectType classification, string tokenCode,
            ref IBusinessObjectReader businessObject)
        {
            IBusinessObject bo = null;

            bool found = GetBusinessObject(classification, tokenCode, ref bo);

            if (found)
            {
                businessObject = bo;
            }

            return found;
        }

        /// <summary>
        /// Dispatches on classification to the typed lookup for haulUnit, location or person and
        /// copies its result into businessObject. The return value is whether businessObject is
        /// non-null after the switch. Exceptions from the lookups are asserted, traced and turned
        /// into false.
        /// </summary>
        public bool GetBusinessObject(BusinessObjectType classification, string tokenCode,
            ref IBusinessObject businessObject)
        {
            try
            {
                switch (classification)
                {
                    case BusinessObjectType.haulUnit:

                        IBusinessObjectEquipment equipment = null;
                        GetBusinessObject(tokenCode, ref equipment);
                        businessObject = equipment;

                        break;

                    case BusinessObjectType.location:

                        IBusinessObjectLocation location = null;
                        GetBusinessObject(tokenCode, ref location);
                        businessObject = location;

                        break;

                    case BusinessObjectType.person:

                        IBusinessObjectPerson person = null;
                        GetBusinessObject(tokenCode, ref person);
                        businessObject = person;

                        break;

                    default:
                        MMDebug.Assert(false,
                            "Unsupported business object classification passed into business model");
                        MMTrace.TraceError("Unsupported business object classification passed into business model");
                        break;
                }
            }
            catch (System.Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError("Exception throw in GetBusinessObject: " + ex.ToString());
                return false;
            }

            return businessObject != null;
        }

        /// <summary>
        /// The enquiry covers a zero-length window, with start and end both set to enquiryTime. The
        /// token code joins the enquiry ticks and the current ticks as text; for example, 100 and
        /// 250 give "100250". Failures are logged as BUS_0020 at Critical severity and thrown
        /// again.
        /// </summary>
        public void RequestPlannedPersonalAllocation(DateTime enquiryTime)
        {
            try
            {
                DateTime startTime = enquiryTime;
                DateTime endTime = enquiryTime;
                BusinessModelEnquiry asyncEnquiry = BusinessModelEnquiry.EnquiryFactory().CreateRequestPlannedPersonnelAllocationEnquiry(startTime, endTime);

                string tokenCode = enquiryTime.Ticks.ToString() + System.DateTime.Now.Ticks.ToString();

                this.SubmitEnquiryAsync(tokenCode, asyncEnquiry);

            }
            catch (System.Exception mme)
            {
                MMDebug.Assert(false, mme.ToString());
                MMTrace.TraceError("Exception throw in GetBusinessObject: " + mme.Message);
                this.LogMessage("BUS_0020", mme.ToString(), ErrorConstants.ErrorSeverityLevel.Critical);
                throw;
            }
        }

        /// <summary>
        /// Returns the state field as read, without taking m_changeStateLock; the
        /// processingRealTime default is used only if that read throws.
        /// </summary>
        public BusinessModelState GetCurrentBusinessModelState()
        {
            BusinessModelState state = BusinessModelState.processingRealTime;

            try
            {
                state = this.m_currentModelState;
            }
            catch (System.Exception)
            {

            }

            return state;

        }

        /// <summary>
        /// Adds four counters, each read atomically on its own; for example, 5 in flight, 2
        /// duplicate, 100 general and 40 position give 147. Returns 0 if any read throws.
        /// </summary>
        public long GetTotalPendingEventsCount()
        {
            try
            {
                long localQueueSize = Interlocked.Read(ref m_currentProcessingEventQueueSize);
                long generalQueueSize = Interlocked.Read(ref m_generalEventQueueSize);
                long positionQueueSize = Interlocked.Read(ref m_positionEventQueueSize);
                long duplicateQueueSize = Interlocked.Read(ref m_duplicateEventQueueSize);
                return localQueueSize + duplicateQueueSize + generalQueueSize + positionQueueSize;
            }
            catch (System.Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Each out value is a separate atomic read, so the six values may come from slightly
        /// different moments.
        /// </summary>
        public void GetQueueSizes(out long sizeOfGeneralQueue, out long sizeOfPositionQueue,
            out long sizeOfDuplicateQueue, out long eventsInModel,
            out long eventsCurrentlyBeingProcessed, out long sizeOfRejectedQueue)
        {
            eventsCurrentlyBeingProcessed = Interlocked.Read(ref m_currentProcessingEventQueueSize);
            sizeOfGeneralQueue = Interlocked.Read(ref m_generalEventQueueSize);
            sizeOfPositionQueue = Interlocked.Read(ref m_positionEventQueueSize);
            eventsInModel = Interlocked.Read(ref m_numberOfEventsInModel);
            sizeOfDuplicateQueue = Interlocked.Read(ref m_duplicateEventQueueSize);
            sizeOfRejectedQueue = Interlocked.Read(ref m_numberOfRejectedEvents);
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Picks the model state from the queue counters. If general plus in-flight events exceed
        /// 1000, the model enters processingBatchOfEvents. If position plus in-flight events exceed
        /// 1000, it enters processingBatchOfPositionEvents. Otherwise it returns to real time. For
        /// example, general 600, position 950 and in-flight 100 give 700 and 1050, so the model
        /// enters position batch mode. Leaving any state other than real time or initialising sets
        /// the flag that flushes held-back notifications.
        /// </summary>
        private void CheckBusinessModelState()
        {
            long localQueueSize = Interlocked.Read(ref m_localEventQueueSize);
            long generalQueueSize = Interlocked.Read(ref m_generalEventQueueSize);
            long positionQueueSize = Interlocked.Read(ref m_positionEventQueueSize);
            long currentProcessingEventQueueSize = Interlocked.Read(ref m_currentProcessingEventQueueSize);

            bool haveStateChangedInModel = false;

            // If disconnected then don't check
            BusinessModelState currentState = this.GetCurrentBusinessModelState();

            // Once the model is closing down, no state change or notification flush happens.
            if (currentState == BusinessModelState.closingDown)
            {
                return;
            }

            if (generalQueueSize + currentProcessingEventQueueSize > 1000)
            {
                SetCurrentBusinessModelState(BusinessModelState.processingBatchOfEvents);

                // The timestamp is set only when batch mode is actually entered. If batch mode
                // began at time t and a pulse at t+601 s still sees the backlog, the model drops
                // to real time and flushes. The next pulse re-enters batch mode with a new
                // timestamp.
                if (m_lastEnteredBatchProcessingDateTime.AddSeconds(600)
                    < DateTime.Now)
                {
                    SetCurrentBusinessModelState(BusinessModelState.processingRealTime);
                    haveStateChangedInModel = true;
                }

            }
            else if (positionQueueSize + currentProcessingEventQueueSize > 1000)
            {
                SetCurrentBusinessModelState(BusinessModelState.processingBatchOfPositionEvents);
            }
            else
            {
                switch (currentState)
                {
                    case BusinessModelState.processingRealTime:
                        break;

                    case BusinessModelState.initialising:
                        break;
                    default:
                        haveStateChangedInModel = true;
                        break;
                }
                SetCurrentBusinessModelState(BusinessModelState.processingRealTime);
            }

            // Each business object raises the notifications it held back during batching. The cast
            // means any IBusinessObject that is not a BusinessObject throws; the exception is
            // caught and traced, and the remaining objects are skipped.
            if (haveStateChangedInModel)
            {
                try
                {
                    // Ask each object to raise their pending notifications
                    foreach (IBusinessObject businessObject in this.AllBusinessObjects)
                    {
                        ((BusinessObject)businessObject).RaiseQueuedNotifications();
                    }
                }
                catch (System.Exception mme)
                {
                    MMDebug.Assert(false);
                    MMTrace.TraceError(TraceCategory.Exception,
                            "Error sending batched business model notifications: " + mme.ToString());
                }
            }
        }

        /// <summary>
        /// Discards the held-back notifications of every business object. An exception stops the
        /// loop and is only asserted, not traced.
        /// </summary>
        public void ClearQueuedNotifications()
        {
            try
            {
                foreach (IBusinessObject businessObject in this.AllBusinessObjects)
                {
                    ((BusinessObject)businessObject).ClearNotificationQueue();
                }
            }
            catch (System.Exception mme)
            {
                MMDebug.Assert(false, mme.ToString());
            }
        }

        /// <summary>
        /// Like ClearQueuedNotifications, but passes the start and end times to each object, which
        /// decides what to discard.
        /// </summary>
        public void ClearNotificationQueue(DateTime startTime, DateTime endTime)
        {
            try
            {
                foreach (IBusinessObject businessObject in this.AllBusinessObjects)
                {
                    ((BusinessObject)businessObject).ClearNotificationQueue(startTime, endTime);
                }
            }
            catch (Exception mme)
            {
                MMDebug.Assert(false, mme.ToString());
            }
        }

        /// <summary>
        /// Compares the requested state under a reader lock, and only when it differs takes the
        /// writer lock to store it. Entering processingBatchOfEvents also stamps the time that
        /// CheckBusinessModelState's 600-second limit is measured from. Lock waits time out after
        /// 60000 ms, and the timeout exception, like any other, is asserted and then swallowed, so
        /// the caller is never told the state was not set.
        /// </summary>
        public void SetCurrentBusinessModelState(BusinessModelState state)
        {
            bool stateHasChanged = false;
            bool currentStateIsDifferentToRequestedState = false;

            try
            {
                m_changeStateLock.AcquireReaderLock(60000);
                currentStateIsDifferentToRequestedState = !(m_currentModelState == state);
                m_changeStateLock.ReleaseReaderLock();

                if (currentStateIsDifferentToRequestedState)
                {
                    m_changeStateLock.AcquireWriterLock(60000);
                    if (state == BusinessModelState.processingBatchOfEvents)
                    {
                        m_lastEnteredBatchProcessingDateTime = DateTime.Now;
                    }
                    m_currentModelState = state;
                    stateHasChanged = true;
                    m_changeStateLock.ReleaseWriterLock();
                }

                // Notify external listeners
                if (stateHasChanged && m_onBusinessModelStateChange != null)
                {
                    // msut notify async. this runs in the same thread that we're procesing incoming events from,
                    // and we don't want to back up the event pipe
                    foreach (Delegate d in
                        m_onBusinessModelStateChange.GetInvocationList())
                    {
                        BusinessModelStateChangeDelegate foo = (BusinessModelStateChangeDelegate)d;
                        // BeginInvoke runs each handler on a thread-pool thread, so a slow
                        // listener cannot hold up the event-processing thread. EndInvoke is never
                        // called, so results and exceptions from handlers are not observed here.
                        foo.BeginInvoke(m_currentModelState, null, null);
                    }
                }
            }
            catch
            {
                MMDebug.Assert(false);
                // suck up exceptions
            }
        }

        /// <summary>
        /// Creates and initialises an equipment object with the model's shared services and sets
        /// its Code. Only when its reference data loads is it stored under tokenCode, marked in the
        /// all-objects cache, announced and wired for change and alarm forwarding. Otherwise an
        /// exception is thrown, and the caller's ref is left pointing at the unstored instance.
        /// </summary>
        private void InstantiateBusinessObject(string tokenCode, ref IBusinessObjectEquipment businessObject)
        {
            // create and initialise a new instance
            businessObject = new BusinessObjectEquipment();
            ((BusinessObjectEquipment)businessObject).InitialiseBusinessObject(
                m_currentValidationMessages,
                m_generateMeasureDefintionManager,
                m_zoneHandler,
                this.m_shiftRosterManager,
                this,
                m_isLightWeightBusinessModel,
                tokenCode,
                m_raiseNotificationsOutOfBusinessModel);

            businessObject.Code = tokenCode;

            // try to read the reference data
            if (businessObject.ReadReferenceData(m_referenceDataStore))
            {
                // was successful, so add to our collection
                m_equipmentBusinessObjects.Add(tokenCode, businessObject);

                // flag cache as dirty
                m_allBusinessObjectCacheIsDirty = true;

                // notify listeners: new business object created in system
                if (m_onBusinessObjectAdded != null)
                {
                    // Listeners are told about the new object before the forwarding handlers below
                    // are attached, so changes the object raises during this callback are not
                    // forwarded.
                    m_onBusinessObjectAdded(this, BusinessObjectType.haulUnit, businessObject);
                }

                // register for forwarding of bo change notications
                businessObject.OnBusinessObjectChanged +=
                    new OnBusinessObjectChangedDelegate(BusinessObjectChanged);
                businessObject.OnAlarmRaised += new AlarmDelegate(OnBOAlarmRaised);
                businessObject.OnBusinessObjectChangedBulk += 
                    new OnBusinessObjectChangedBulkDelegate(BusinessObjectChangedBulk);
            }
            else
            {
                throw new System.Exception("No valid reference data for equipment token " + tokenCode);
            }
        }

        /// <summary>
        /// Forwards an object's alarm to model-level alarm listeners; with none attached the alarm
        /// is dropped.
        /// </summary>
        private void OnBOAlarmRaised(IBusinessObjectReader sender, IBMAlarm alarm)
        {
            if (null != m_onAlarmRaised)
            {
                m_onAlarmRaised(sender, alarm);
            }
        }

        /// <summary>
        /// Forwards a single-object change notification to model-level listeners; with none
        /// attached it is dropped.
        /// </summary>
        private void BusinessObjectChanged(IBusinessObjectReader sender,
            BusinessModelChangeNotification changeNotification)
        {
            // forward on to any BM listeners
            if (null != m_onBusinessObjectChanged)
            {
                m_onBusinessObjectChanged(sender, changeNotification);
            }
        }

        /// <summary>
        /// Forwards the bulk notification when a listener is attached. CheckCacheDirtyState runs
        /// whether or not a listener is attached.
        /// </summary>
        private void BusinessObjectChangedBulk(IBusinessObjectReader sender,
            BusinessModelBulkChangeNotification changeNotification)
        {
            // forward on to any BM listeners
            if (null != m_onBusinessObjectChangedBulk)
            {
                m_onBusinessObjectChangedBulk(sender, changeNotification);
            }

            // occassionally if multiple inits occur for the same bus obj,
            // we can miss a change to the lbr hierarchy being raised. this forces
            // a check for status against the store.
            CheckCacheDirtyState(changeNotification);
        }

        #endregion
    }
}
