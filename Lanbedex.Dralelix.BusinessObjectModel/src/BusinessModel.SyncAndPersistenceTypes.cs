/*
 * Hands out queued sync requests and answers them with snapshots of real-time state. It also
 * supplies historic change notifications, supported attributes and properties, and the
 * serializable header and detail types used for persistence. A sync pass takes a batch from the
 * request queue. Each request then goes through ProcessSyncRequest into AddRealTimeStateToResult,
 * which gathers shift-change events and the real-time state of the equipment's related objects and
 * reports whether anything changed since the requester's last request. The request queue, the
 * attribute table and the equipment table are each guarded by locking that collection object. The
 * sync methods trace errors and return false, GetSupportedProperties swallows them, and the
 * notification and attribute-reading methods trace them and rethrow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public partial class BusinessModel : IBusinessModel, IBusinessModelReader, IBusinessModelAsyncQueryStore, IComparable
    {
        /// <summary>
        /// These lock objects are static, so there is one of each per process, shared by every
        /// BusinessModel instance rather than held per model.
        /// </summary>
        [NonSerialized]
        private static object m_asyncTimerLock = new object();
        [NonSerialized]
        private static object m_asyncCollectionAccessLock = new object();
        [NonSerialized]
        private static object m_asyncEnquiryCollectionAccessLock = new object();
        [NonSerialized]
        private static object m_businessModelQuerySync = new object();
        [NonSerialized]
        private static object m_getBusinessObjectLock = new object();

        /// <summary>
        /// Moves up to maxToReturn requests from the front of the queue into a new list, and
        /// returns true only if at least one was taken. For example, with 7 queued and maxToReturn
        /// 5, the first 5 are returned and 2 stay; with 3 queued, all 3 are returned and the queue
        /// empties. A negative maxToReturn with a non-empty queue makes GetRange throw, which is
        /// traced and returns false with the queue untouched.
        /// </summary>
        public bool GetSyncRequestsToProcess(int maxToReturn, out List<BMSyncRequest> requestsToProcess)
        {
            requestsToProcess = new List<BMSyncRequest>();
            try
            {
                lock (m_requestQueue)
                {
                    if (m_requestQueue.Count > 0)
                    {
                        if (m_requestQueue.Count < maxToReturn)
                            maxToReturn = m_requestQueue.Count;
                        // GetRange returns a shallow copy, so removing the same range from the
                        // queue next does not empty the returned list. Both steps sit inside one
                        // lock, so another caller locking the queue cannot take the same requests.
                        requestsToProcess = m_requestQueue.GetRange(0, maxToReturn);
                        m_requestQueue.RemoveRange(0, maxToReturn);
                    }
                }
                if (requestsToProcess.Count == 0)
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, "Error getting Sync requests to process: " + ex.ToString());
                MMTrace.TraceError(TraceCategory.Client, "Error getting Sync requests to process: " + (object)ex, new object[0]);
                return false;
            }
        }

        /// <summary>
        /// Always forces an update and passes DateTime.MinValue as the last request time, so any
        /// related object whose last update is at or after MinValue counts as changed. A null
        /// request is traced and returns false with a null result.
        /// </summary>
        public bool ProcessSyncRequest(BMSyncRequest request, out BMSyncResult result)
        {
            result = null;
            try
            {
                BusinessObjectId requestingBusinessObject = request.RequestingBusinessObject;
                return this.AddRealTimeStateToResult(true, request.ClientID, requestingBusinessObject.Code, DateTime.MinValue, out result);
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, "Error Processing Sync request: " + ex.ToString());
                MMTrace.TraceError(TraceCategory.Client, "Error Processing Sync request: " + ex.ToString(), new object[0]);
                return false;
            }
        }

        /// <summary>
        /// Here "forced" means only the MinValue last-request time; the forceUpdate flag that
        /// reaches GetRealTimeState is still false.
        /// </summary>
        public bool ProcessSyncRequest(ClientId requestingClient, string equipmentCode, out BMSyncResult result)
        {
            MMTrace.TraceInformation("BSYNC: Processing FORCED request for " + equipmentCode);
            return this.ProcessSyncRequest(requestingClient, equipmentCode, DateTime.MinValue, out result);
        }

        /// <summary>
        /// Traces the request, then builds the snapshot through AddRealTimeStateToResult, which
        /// assigns the out result. Failures are traced and return false.
        /// </summary>
        public bool ProcessSyncRequest(ClientId requestingClient, string equipmentCode, DateTime timeOfLastRequest, out BMSyncResult result)
        {
            result = null;
            bool add = false;
            try
            {
                MMTrace.TraceInformation("BSYNC: Processing request for " + equipmentCode);
                Shift currentShift;
                this.GetCurrentShift(out currentShift);
                result = new BMSyncResult(DateTime.Now, currentShift);
                add = this.AddRealTimeStateToResult(false, requestingClient, equipmentCode, timeOfLastRequest, out result);
                add = true;
                if (add)
                    MMTrace.TraceInformation("BSYNC: New sync packet created for " + equipmentCode);
                else
                    MMTrace.TraceInformation("BSYNC: No sync packet for " + equipmentCode);
                return add;
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, "Error Processing Sync request: " + ex.ToString());
                MMTrace.TraceError(TraceCategory.Client, "Error Processing Sync request: " + ex.ToString(), new object[0]);
                return false;
            }
        }

        /// <summary>
        /// Builds a fresh result stamped with the current time and the current shift, adds that
        /// shift's start and end events, then adds the real-time state of every object related to
        /// the equipment. It returns whether any of that changed since timeOfLastRequest. Unknown
        /// equipment leaves only the shift events and returns false.
        /// </summary>
        private bool AddRealTimeStateToResult(bool forceUpdate, ClientId requestingCLientId, string equipCode, DateTime timeOfLastRequest, out BMSyncResult result)
        {
            bool add = false;
            Shift shift;
            this.GetCurrentShift(out shift);
            result = new BMSyncResult(DateTime.Now, shift);
            // With no current shift, the code falls back to the last shift ended before now on the
            // current roster, so the requester still gets that shift's change events. If no such
            // shift is found, the events are skipped.
            if (this.CurrentShift == null)
                this.m_shiftRosterManager.GetLastEndedShift(DateTime.Now, this.CurrentShiftRosterCode, out shift);
            if (shift != null)
            {
                List<ShiftStartBusinessEvent> forEventsStartingIn;
                List<ShiftEndBusinessEvent> forEventsEndingIn;
                this.m_shiftRosterManager.GetAllShiftChangeEvents(shift.ShiftStartDateTime, shift.ShiftEndDateTime, out forEventsStartingIn, out forEventsEndingIn);
                foreach (ShiftStartBusinessEvent shiftStartEvent in forEventsStartingIn)
                    result.AddShiftStartEvent(shiftStartEvent);
                foreach (ShiftEndBusinessEvent shiftEndEvent in forEventsEndingIn)
                    result.AddShiftEndEvent(shiftEndEvent);
            }
            IBusinessObjectEquipment boEquip = null;
            if (this.GetBusinessObject(equipCode, ref boEquip))
            {
                List<IBusinessObject> relatedObjects;
                boEquip.GetRelatedObjects(out relatedObjects);
                bool stateIsDirty = false;
                foreach (IBusinessObject relatedObject in relatedObjects)
                {
                    BusinessModelRealTimeSyncTransport realTimeState = relatedObject.GetRealTimeState(relatedObject.Code == equipCode, forceUpdate, requestingCLientId);
                    if (relatedObject.Code == equipCode)
                    {
                        // The dirty flag is read and then cleared on the equipment, so a later
                        // request reports it dirty only if the state changes again. Once set,
                        // stateIsDirty stays true for the remaining related objects in the loop.
                        stateIsDirty = realTimeState.RealMobileStateIsDirty;
                        ((BusinessObject)boEquip).SetRealMobileStateDirtyFlag(false);
                    }
                    // For example, with the last request at 10:00, an object updated at 10:05 sets
                    // add. An object updated at 09:59, with a clean equipment state, is still
                    // added to the result but leaves add false.
                    if (timeOfLastRequest <= realTimeState.DateLastUpdated || stateIsDirty)
                        add = true;
                    result.AddStateToResult(realTimeState);
                }
            }
            return add;
        }

        /// <summary>
        /// Clears allocations on every object whose code and type pair is absent from the list, so
        /// an empty list clears them all. Matching uses List.Contains, so BusinessObjectId's
        /// equality decides what counts as present.
        /// </summary>
        public void ClearOutObsoleteAllocations(List<BusinessObjectId> relevantBusinessObjects)
        {
            foreach (IBusinessObject businessObject in this.AllBusinessObjects)
            {
                BusinessObjectId businessObjectId = new BusinessObjectId(businessObject.Code, businessObject.Type);
                if (!relevantBusinessObjects.Contains(businessObjectId))
                    ((BusinessObject)businessObject).ClearAllAllocations();
            }
        }

        /// <summary>
        /// Looks the object up by type and code and delegates to it; an unknown object yields an
        /// empty list. Errors are traced and rethrown.
        /// </summary>
        public void GetHistoricChangeNotifications(BusinessObjectType boType, string tokenCode, DateTime startDateTime, DateTime endDateTime, BusinessModelDataElement requiredElements, out List<BusinessModelChangeNotification> notifications)
        {
            notifications = new List<BusinessModelChangeNotification>();
            try
            {
                IBusinessObject boOut = null;
                if (!this.GetBusinessObject(boType, tokenCode, ref boOut))
                    return;
                (boOut as BusinessObject).GetHistoricChangeNotifications(startDateTime, endDateTime, requiredElements, out notifications);
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError(TraceCategory.Client, "Error obtaining historic change notifications: " + ex.ToString(), new object[0]);
                throw;
            }
        }

        /// <summary>
        /// Concatenates every object's notifications in AllBusinessObjects order, and each
        /// per-object call replaces objectNotifications with its own list. One failing object
        /// aborts the whole call; the inner call traces the failure and it is traced again here
        /// before rethrowing.
        /// </summary>
        public void GetHistoricChangeNotifications(DateTime startDateTime, DateTime endDateTime, BusinessModelDataElement requiredElements, out List<BusinessModelChangeNotification> notifications)
        {
            notifications = new List<BusinessModelChangeNotification>();
            try
            {
                List<BusinessModelChangeNotification> objectNotifications = new List<BusinessModelChangeNotification>();
                foreach (IBusinessObject allBusinessObject in this.AllBusinessObjects)
                {
                    this.GetHistoricChangeNotifications(allBusinessObject.Type, allBusinessObject.Code, startDateTime, endDateTime, requiredElements, out objectNotifications);
                    notifications.AddRange((IEnumerable<BusinessModelChangeNotification>)objectNotifications);
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError(TraceCategory.Client, "Error obtaining historic change notifications: " + ex.ToString(), new object[0]);
                throw;
            }
        }

        /// <summary>
        /// Returns a copy taken under the table's lock, so callers can enumerate or change it
        /// without holding the lock.
        /// </summary>
        public void GetSupportedAttributes(out Dictionary<string, Type> supportedAttributes)
        {
            lock (this.m_supportedSystemAttributes)
                supportedAttributes = new Dictionary<string, Type>((IDictionary<string, Type>)this.m_supportedSystemAttributes);
        }

        /// <summary>
        /// Only the haulUnit type has properties; any other type returns an empty list. The result
        /// is the union over all equipment objects with duplicates removed by List.Contains, so
        /// IBMProperty equality decides what counts as a duplicate. Exceptions are swallowed, and
        /// the caller gets whatever was gathered before the failure.
        /// </summary>
        public void GetSupportedProperties(BusinessObjectType tokenType, out List<IBMProperty> properties)
        {
            properties = new List<IBMProperty>();
            try
            {
                List<IBMProperty> supportedProperties = null;
                if (tokenType != BusinessObjectType.haulUnit)
                    return;
                lock (this.m_equipmentBusinessObjects)
                {
                    foreach (IBusinessObject equipmentBusinessObject in (IEnumerable<IBusinessObject>)this.m_equipmentBusinessObjects.Values)
                    {
                        equipmentBusinessObject.Properties.GetSupportedProperties(out supportedProperties);
                        foreach (IBMProperty bmProperty in supportedProperties)
                        {
                            if (!properties.Contains(bmProperty))
                                properties.Add(bmProperty);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds the supported attribute table from scratch with one entry, AmbientTemperature
        /// typed as double. Clearing first keeps a repeat call from adding the same key twice.
        /// Errors are traced, asserted and rethrown.
        /// </summary>
        public void ReadSupportedAttributes(long majorReferenceVersion)
        {
            try
            {
                lock (this.m_supportedSystemAttributes)
                {
                    this.m_supportedSystemAttributes.Clear();
                    this.m_supportedSystemAttributes.Add("AmbientTemperature", typeof(double));
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(TraceCategory.Client, "Error reading attribute definitions: " + ex.ToString(), new object[0]);
                MMDebug.Assert(false);
                throw;
            }
        }

        public class RefGroupDetails
        {
            public string RefGroupName;
            public string RefGroupType;
            public long RefGroupMajorVersion;
        }

        /// <summary>
        /// Serializable top-level persistence record. It holds the file-set number, the count of
        /// business object files, the last-touched time, and the shift roster, haul distance,
        /// attribute and rejected event key data.
        /// </summary>
        [Serializable]
        public class BMSerialHeader
        {
            private BMShiftRosterManager m_shiftRosterManager;
            private DateTime m_lastTouchedDate = DateTime.MinValue;
            private BMHaulDistanceData m_haulDistanceData;
            private BusinessModelAttributeData m_attributeData;
            private Dictionary<long, long> m_rejectedEventKeys;
            private int m_numberOfBusinessObjectFiles;
            private long m_fileSet;

            public long FileSet
            {
                get
                {
                    return this.m_fileSet;
                }
                set
                {
                    this.m_fileSet = value;
                }
            }

            public int NumberOfBusinessObjectFiles
            {
                get
                {
                    return this.m_numberOfBusinessObjectFiles;
                }
                set
                {
                    this.m_numberOfBusinessObjectFiles = value;
                }
            }

            public DateTime LastTouchedDate
            {
                get
                {
                    return this.m_lastTouchedDate;
                }
                set
                {
                    this.m_lastTouchedDate = value;
                }
            }

            /// <summary>
            /// Created on first read when null, so this getter never returns null; the same holds
            /// for the three getters below.
            /// </summary>
            public BMShiftRosterManager ShiftRosterManager
            {
                get
                {
                    if (this.m_shiftRosterManager == null)
                        this.m_shiftRosterManager = new BMShiftRosterManager();
                    return this.m_shiftRosterManager;
                }
                set
                {
                    this.m_shiftRosterManager = value;
                }
            }

            public BMHaulDistanceData HaulDistanceManager
            {
                get
                {
                    if (this.m_haulDistanceData == null)
                        this.m_haulDistanceData = new BMHaulDistanceData();
                    return this.m_haulDistanceData;
                }
                set
                {
                    this.m_haulDistanceData = value;
                }
            }

            public BusinessModelAttributeData SystemLevelAttributes
            {
                get
                {
                    if (this.m_attributeData == null)
                        this.m_attributeData = new BusinessModelAttributeData();
                    return this.m_attributeData;
                }
                set
                {
                    this.m_attributeData = value;
                }
            }

            public Dictionary<long, long> RejectedEventKeys
            {
                get
                {
                    if (this.m_rejectedEventKeys == null)
                        this.m_rejectedEventKeys = new Dictionary<long, long>();
                    return this.m_rejectedEventKeys;
                }
                set
                {
                    this.m_rejectedEventKeys = value;
                }
            }

            /// <summary>
            /// Writes this header with BinaryFormatter, either through an in-memory buffer handed
            /// to FileCompression or straight to the path, replacing any existing file. Any
            /// exception is swallowed, so the caller gets no sign that the write failed.
            /// </summary>
            public void SerialiseOut(string headerFilePath, bool compressFile)
            {
                try
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    binaryFormatter.TypeFormat = FormatterTypeStyle.TypesWhenNeeded;
                    // The Simple assembly style records assembly names without version details, so
                    // a reader built against a different assembly version can still resolve the
                    // types.
                    binaryFormatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
                    if (compressFile)
                    {
                        MemoryStream outputStream = new MemoryStream();
                        binaryFormatter.Serialize((Stream)outputStream, (object)this);
                        FileCompression.CompressStreamToFile(outputStream, headerFilePath);
                    }
                    else
                    {
                        FileStream fileStream = new FileStream(headerFilePath, FileMode.Create);
                        StreamWriter streamWriter = new StreamWriter((Stream)fileStream);
                        binaryFormatter.Serialize((Stream)fileStream, (object)this);
                        streamWriter.Close();
                        streamWriter.Dispose();
                        fileStream.Close();
                        fileStream.Dispose();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Serializable record carrying a FileSet number and an array of business object
        /// serialization records. Its SerialiseOut works the same way as the header's, including
        /// swallowing errors.
        /// </summary>
        [Serializable]
        public class BMSerialDetail
        {
            private long m_fileSet;
            private BusinessObject.BOSerCon[] m_businessObjects;

            public long FileSet
            {
                get
                {
                    return this.m_fileSet;
                }
                set
                {
                    this.m_fileSet = value;
                }
            }

            public BusinessObject.BOSerCon[] BusinessObjects
            {
                get
                {
                    return this.m_businessObjects;
                }
                set
                {
                    this.m_businessObjects = value;
                }
            }

            public void SerialiseOut(string headerFilePath, bool compressFile)
            {
                try
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    binaryFormatter.TypeFormat = FormatterTypeStyle.TypesWhenNeeded;
                    binaryFormatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
                    if (compressFile)
                    {
                        MemoryStream outputStream = new MemoryStream();
                        binaryFormatter.Serialize((Stream)outputStream, (object)this);
                        FileCompression.CompressStreamToFile(outputStream, headerFilePath);
                    }
                    else
                    {
                        FileStream fileStream = new FileStream(headerFilePath, FileMode.Create);
                        StreamWriter streamWriter = new StreamWriter((Stream)fileStream);
                        binaryFormatter.Serialize((Stream)fileStream, (object)this);
                        streamWriter.Close();
                        streamWriter.Dispose();
                        fileStream.Close();
                        fileStream.Dispose();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
