/*
 * Handles the query side of the business model. It initialises each business object, subscribes
 * the model to its events and rebuilds the shared processed-events collection. Queries are
 * answered by passing one query object to each business object in turn and combining the
 * per-object results into a total, a joined list or a merged set of attribute change events.
 * Asynchronous queries and enquiries sit in two stores keyed by hash code, each under its own
 * lock: submitters add entries, and a consumer polls for unprocessed ones and marks them
 * processed. The remaining methods return new lists of business objects, taken either from the
 * model's loaded collections or from the token codes of a cached reference group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    #region Serialisation Types
    public partial class BusinessModel : IBusinessModel, Lanbedex.Dralelix.BusinessObjectModel.Interfaces.IBusinessModelReader, Lanbedex.Dralelix.BusinessObjectModel.Interfaces.IBusinessModelAsyncQueryStore, IComparable
    {
        /// <summary>
        /// Rebuilds the processed-events collection from scratch. It is cleared, then each business
        /// object and finally the shift roster manager add their events over the widest time range,
        /// DateTime.MinValue to DateTime.MaxValue. The collection is its own lock, so other code
        /// that locks the same collection cannot see it part-way through the rebuild.
        /// </summary>
        public void ReconstructProcessedEventsCollection()
        {
            lock (m_processedEventsCollection)
            {
                MMTrace.TraceInformation("ALEX: Pre Reconstruct: " + m_processedEventsCollection.Count.ToString());
                m_processedEventsCollection.Clear();

                foreach (IBusinessObject bo in this.AllBusinessObjects)
                {
                    // The cast assumes every entry of AllBusinessObjects is a concrete
                    // BusinessObject. Any other implementation throws InvalidCastException and
                    // leaves the collection only partly refilled.
                    BusinessObject busObj = (BusinessObject)bo;
                    busObj.GetProcessedEvents(ref m_processedEventsCollection, DateTime.MinValue, DateTime.MaxValue);
                }

                m_shiftRosterManager.GetProcessedEvents(ref m_processedEventsCollection, DateTime.MinValue, DateTime.MaxValue);
                MMTrace.TraceInformation("ALEX: Post Reconstruct: " + m_processedEventsCollection.Count.ToString());
            }
        }
        /// <summary>
        /// Initialises each business object with the model's shared validation messages, managers
        /// and flags, and subscribes the model to its change, bulk-change and alarm events. It then
        /// runs the reference-data refresh and removal steps and rebuilds processed events last, so
        /// the rebuild sees AllBusinessObjects as those two calls leave it. Each call adds the
        /// three handlers again, so running this twice on the same objects would deliver every
        /// event to the model twice.
        /// </summary>
        public void InitialiseBusinessObjects()
        {
            BusinessObject busObj = null;

            foreach (IBusinessObject bo in this.AllBusinessObjects)
            {
                busObj = (BusinessObject)bo;
                busObj.InitialiseBusinessObject(m_currentValidationMessages, 
                                                m_generateMeasureDefintionManager, 
                                                m_zoneHandler, 
                                                m_shiftRosterManager,
                                                this,
                                                m_isLightWeightBusinessModel, bo.Code, m_raiseNotificationsOutOfBusinessModel);
                busObj.OnBusinessObjectChanged += new OnBusinessObjectChangedDelegate(BusinessObjectChanged);
                busObj.OnBusinessObjectChangedBulk += new OnBusinessObjectChangedBulkDelegate(BusinessObjectChangedBulk);
                busObj.OnAlarmRaised += new Lanbedex.Dralelix.BusinessObjectModel.Interfaces.AlarmDelegate(OnBOAlarmRaised);
            }
            RefreshLoadedBusinessObjectsReferenceData();
            RemoveObjectsNotInReferenceData();
            ReconstructProcessedEventsCollection();
        }

        /// <summary>
        /// Runs a query against one business object found by type and token code, and the object
        /// writes its result into the query. The flag returned by GetBusinessObject is not checked
        /// before busObj is used, so callers should pass a code that resolves to an object.
        /// </summary>
        public void SubmitQuery(string tokenCode, BusinessObjectType businessObjectType,
            BusinessObjectQuery query)
        {
            IBusinessObject busObj = null;
            GetBusinessObject(businessObjectType, tokenCode, ref busObj);

            busObj.SubmitQuery(query);
        }

        /// <summary>
        /// Dispatches a queued asynchronous query. Model-level queries go to the model-wide
        /// overload; every other type is routed by its token code and object type. The assertion
        /// fires only in debug builds, so in release any non-model type takes the object-level
        /// path.
        /// </summary>
        public void SubmitQuery(IAsyncBusinessModelQuery asyncQuery)
        {
            if (asyncQuery.AsyncQueryType == AsyncQueryType.businessModelQuery)
            {
                this.SubmitQuery(asyncQuery.QueryObject);
            }
            else
            {
                MMDebug.Assert(asyncQuery.AsyncQueryType == AsyncQueryType.businessObjectQuery);
                this.SubmitQuery(asyncQuery.ObjectTokenCode, asyncQuery.ObjectType, asyncQuery.QueryObject);
            }
        }
        

        // Business Model Level query - once that gets passed down to the individual objects
        public void SubmitQuery(BusinessObjectQuery queryObject)
        {
            // Each branch stores its answer on the query object through SetResult, so the caller
            // reads the result from the same object it passed in. An exception is logged as
            // BUS_0007 and rethrown with a bare throw, which keeps the original stack trace.
            try
            {

                // this is just handled by the business model until we are sure we want
                // to push this processing down into each business object
                if ((queryObject.QueryType == BusinessObjectQueryType.totalMaterialMovementsDumped) || (queryObject.QueryType == BusinessObjectQueryType.totalSummedMeasure))
                {
                    // Model-level totals never add parent-object data (each object is summed), whatever the
                    // caller set.
                    queryObject.SetParameter(BusinessObjectQueryParameters.includeDataFromParentObjects, false);
                    // The overload below adds each object's value onto result instead of assigning
                    // it, so result must start at zero. For example, per-object totals of 2.5, 0
                    // and 4 give 6.5.
                    double result = 0;

                    this.ProcessBusinessModelQuery(queryObject, ref result);

                    MMTrace.TraceInformation("BMQuery - result = " + result.ToString("0.00") + " start time " +
                        queryObject.StartDateTime.ToLongTimeString());
                    queryObject.SetResult(result);
                }
                // just handled by business model until we are sure we want to push this 
                // processing down into the buisness objects
                else if ((queryObject.QueryType == BusinessObjectQueryType.equipmentMeasureTransactions)
                || (queryObject.QueryType == BusinessObjectQueryType.locationMeasureTransactions)
                || (queryObject.QueryType == BusinessObjectQueryType.personMeasureTransactions)
                || (queryObject.QueryType == BusinessObjectQueryType.locationStatusTransactions))
                {
                    // Per-object transaction lists are joined in the order of AllBusinessObjects;
                    // no sorting or de-duplication is done here.
                    ArrayList resultList = new ArrayList();

                    this.ProcessBusinessModelQuery(queryObject, ref resultList);
                    queryObject.SetResult(resultList);
                }
                else if (queryObject.QueryType == BusinessObjectQueryType.numberOfEvents)
                {
                    // Answered by the model itself; no business object is queried for this type.
                    long numRecords = this.GetNumberOfProcessedEvents();
                    queryObject.SetResult(numRecords);
                }
                else if (queryObject.QueryType == BusinessObjectQueryType.attributeChangeEvents)
                {
                    AttributeChangeEvents result = new AttributeChangeEvents();
                    this.ProcessBusinessModelQuery(queryObject, ref result);

                    queryObject.SetResult(result);
                }
                else
                {
                    // Reaching this branch asserts in debug builds. In release the type is traced
                    // and logged as BUS_0006, and the query returns with no result set and no
                    // exception.
                    MMDebug.Assert(false);
                    MMTrace.TraceError("Unsupported queryType: " + queryObject.QueryType.ToString());
                    this.LogMessage("BUS_0006", "", ErrorConstants.ErrorSeverityLevel.Critical, queryObject.QueryType.ToString());
                }
            }
            catch (Exception exc)
            {
                MMTrace.TraceError("Exception called in BusinessModel::SubmitQuery: " + exc.Message);
                MMDebug.Assert(false);
                this.LogMessage("BUS_0007", exc.ToString(), ErrorConstants.ErrorSeverityLevel.Critical,
                                queryObject.QueryType.ToString());
                throw;
            }
        }


        /// <summary>
        /// Has two paths. A dumped-movements query limited to the current shift is answered from
        /// the current-shift movements cache by measure code, without asking any business object.
        /// Any other query is submitted to each object in turn and the per-object results are
        /// summed into result.
        /// </summary>
        private void ProcessBusinessModelQuery(BusinessObjectQuery queryObject, 
            ref double result)
        {
            double resultCurrent = 0;
            
            // use special optimised query for this query type
            if ((queryObject as BusinessObjectQueryTotalMaterialMovementDumped) != null && queryObject.UseCurrentShiftTimeRange)
            {
                string measureCode = ((BusinessObjectQueryTotalMaterialMovementDumped)queryObject).MeasureCode;
                // The cache writes result through an out argument, so on this path the caller's
                // starting value is replaced rather than added to.
                m_currentShiftMovementsCache.GetTotal(measureCode, out result);
            }
            else
            {

                // sum query results for all objects
                foreach (IBusinessObject busObj in this.AllBusinessObjects)
                {
                    // The same query object is reused for every business object, so its result
                    // must be read straight after each SubmitQuery. Moving GetResult after the
                    // loop would read only the last object's value.
                    busObj.SubmitQuery(queryObject);

                    queryObject.GetResult(ref resultCurrent);
                    result += resultCurrent;
                }
            }
        }

        /// <summary>
        /// Sums each business object's own current-shift total for the measure code by asking every
        /// object directly, without the current-shift movements cache used by
        /// ProcessBusinessModelQuery.
        /// </summary>
        public double GetTotalMovementsForCurrentShift(string measureCode)
        {
            double result = 0;
            foreach (IBusinessObject bo in this.AllBusinessObjects)
            {
                BusinessObject busObj = (BusinessObject)bo;
                result += busObj.GetTotalMovementsForCurrentShift(measureCode);
            }
            return result;
        }

        /// <summary>
        /// Collects material movement cycles from each equipment business object for the time
        /// window and the source, destination and loading-unit filters. The cycles are joined in
        /// enumeration order.
        /// </summary>
        public void GetCycles(string measureCode,
                                       DateTime startTime,
                                       DateTime endTime,
                                       List<string> sourceCodes,
                                       List<string> destnCodes,
                                       List<string> loadingUnits,
                                       out List<MaterialMovementCycle> cycles)
        {
            // cycles is assigned before the try, so the out parameter has a value on every path.
            cycles = null;
            try
            {
                cycles = new List<MaterialMovementCycle>();
                List<MaterialMovementCycle> cyclesPerObject = null;

                // enumerate plants, shovels, trucks
                foreach (BusinessObjectEquipment bo in this.EquipmentBusinessObjects)
                {
                    bo.GetMaterialMovementCycles(startTime, endTime, measureCode, sourceCodes, destnCodes, loadingUnits, out cyclesPerObject);
                    // If an object returns null for its cycles, AddRange throws
                    // ArgumentNullException, and the catch below turns that into an early return.
                    cycles.AddRange(cyclesPerObject);
                }
            }
            catch (Exception exc)
            {
                // A failure in any object asserts in debug builds, stops the loop and returns
                // without rethrowing. cycles then holds only what the earlier objects added.
                MMDebug.Assert(false, exc.ToString());
                return;
            }
        }


        /// <summary>
        /// Merges attribute change events from a set of business objects into a fresh result. The
        /// objects come from the query's BusinessObjectsToQuery, where a null or empty list means
        /// every business object in the model. For each object the query is run, its attribute
        /// definitions are read, and every event for each definition is copied into result along
        /// with the object and the definition's key and value.
        /// </summary>
        private void ProcessBusinessModelQuery(BusinessObjectQuery queryObject, 
            ref AttributeChangeEvents result)
        {
            result = new AttributeChangeEvents();
            BusinessObjectQueryAttributeChangeEvents bmQuery = queryObject as BusinessObjectQueryAttributeChangeEvents;
            // In release builds a query of another type leaves bmQuery null, and the next line
            // then throws NullReferenceException, which SubmitQuery logs and rethrows.
            MMDebug.Assert(bmQuery != null);
            AttributeChangeEvents resultCurrent = new AttributeChangeEvents();
            List<IBusinessObjectReader> objectsToQuery = bmQuery.BusinessObjectsToQuery;
            
            if (objectsToQuery == null || objectsToQuery.Count == 0)
            {
                // When the list is null a new local list is built. When it is empty, the model's
                // objects are added to the list the query returned.
                if (objectsToQuery == null)
                {
                    objectsToQuery = new List<IBusinessObjectReader>();
                }

                foreach (IBusinessObject bo in this.AllBusinessObjects)
                {
                    objectsToQuery.Add(bo);
                }
            }

            // need the set of attributes for each game object type from the query result - create a cache
            // so that we dont have to keep querying for the definitions for each object.
            Dictionary<string, int> attributeDefinitionsPerObject = new Dictionary<string,int>();
            // Filled by each out call below, so no events carry over from one definition to the
            // next.
            List<AttributeValueEvent> attributeEvents = null;

            // for each business object of Type params
            foreach (IBusinessObjectReader busObj in objectsToQuery)
            {
                // The shared query object holds the current object's result, so GetResult must
                // follow this submit before the next object runs. attributeDefinitionsPerObject is
                // an out argument, so the dictionary created above is replaced by whatever each
                // call returns.
                busObj.SubmitQuery(queryObject);

                // get the query result for this game object
                queryObject.GetResult(out resultCurrent);

                // need the set of attributes for each game object type - only need to do this once
                // per type not once for every object, hence caching the results.
                resultCurrent.GetAttributeDefinitions(busObj, out attributeDefinitionsPerObject);

                // for each attribute definition defined by the game object query, enum all attribute events
                // any going are added to the  query result
                foreach (KeyValuePair<string, int> kvp in attributeDefinitionsPerObject)
                {
                    // Each call replaces attributeEvents with the events for this object and
                    // definition before they are added to the merged result.
                    resultCurrent.GetAttributeChangeEvents(busObj, kvp.Key, kvp.Value, out attributeEvents);
                    foreach (AttributeValueEvent ave in attributeEvents)
                    {
                        result.AddAttributeChangeEvent(busObj, kvp.Key, kvp.Value, ave);
                    }
                }
            }
        }

        /// <summary>
        /// Joins the list results of every business object into a new ArrayList. An object whose
        /// result comes back null is skipped, so a model with no objects gives an empty list rather
        /// than null.
        /// </summary>
        private void ProcessBusinessModelQuery(BusinessObjectQuery queryObject, ref ArrayList result)
        {
            ArrayList resultPerBusinessObject = new ArrayList();

            result = new ArrayList();

            // sum query results for all objects
            foreach (IBusinessObject busObj in this.AllBusinessObjects)
            {
                busObj.SubmitQuery(queryObject);

                // resultPerBusinessObject is passed by ref, so GetResult may replace it or set it
                // to null, which the check below covers.
                queryObject.GetResult(ref resultPerBusinessObject);
                if (resultPerBusinessObject != null)
                {
                    result.AddRange(resultPerBusinessObject);
                }
            }
        }

        // Factory Creation of query objects
        public BusinessObjectQuery CreateQueryObject(string tokenCode, BusinessObjectType businessObjectType, BusinessObjectQueryType queryType)
        {
            // Returns null when no object of that type has the token code. Otherwise the found
            // object builds the query, so that object chooses the concrete query type.
            IBusinessObject busObj = null;
            if (this.GetBusinessObject(businessObjectType, tokenCode, ref busObj))
            {
                return busObj.CreateQueryObject(queryType);
            }

            return null;
        }

        // Factory Creation of query objects for all objects in business model
        public BusinessObjectQuery CreateQueryObject(BusinessObjectQueryType queryType)
        {
            // Builds a model-level query for the given type. Each type accepted here is also
            // handled by SubmitQuery(BusinessObjectQuery), so a query from this factory can be
            // passed straight there. Any other type asserts in debug builds and throws
            // InvalidBusinessObjectQueryType.
            BusinessObjectQuery queryObject = null;

            switch (queryType)
            {
                case BusinessObjectQueryType.totalSummedMeasure:
                    queryObject = new BusinessObjectQueryTotalMeasure();
                    break;
                case BusinessObjectQueryType.totalMaterialMovementsDumped:
                    queryObject = new BusinessObjectQueryTotalMaterialMovementDumped();
                    break;
                case BusinessObjectQueryType.equipmentMeasureTransactions:
                    queryObject = new BusinessObjectQueryEquipmentMeasureTransactions();
                    break;
                case BusinessObjectQueryType.numberOfEvents:
                    queryObject = new BusinessObjectQueryNumberOfEvents();
                    break;
                case BusinessObjectQueryType.attributeChangeEvents:
                    queryObject = new BusinessObjectQueryAttributeChangeEvents();
                    break;
                case BusinessObjectQueryType.locationMeasureTransactions:
                    queryObject = new BusinessObjectQueryLocationMeasureTransactions();
                    break;
                case BusinessObjectQueryType.locationStatusTransactions:
                    queryObject = new BusinessObjectQueryLocationStatusTransactions();
                    break;
                case BusinessObjectQueryType.personMeasureTransactions:
                    queryObject = new BusinessObjectQueryPersonTransactions();
                    break;

                default:
                    MMDebug.Assert(false);
                    throw new InvalidBusinessObjectQueryType();
            }

            return queryObject;
        }

        /// <summary>
        /// Queues a model-level query stamped with the current time. Under the query lock, a
        /// pending entry whose identifier has the same string form as queryIdTag is removed first,
        /// so resubmitting under a tag replaces the earlier query. For example, two submits tagged
        /// "A" leave only the second pending. A null queryIdTag fails at its ToString call.
        /// </summary>
        public void SubmitQueryAsync(object queryIdTag, BusinessObjectQuery query)
        {
            AsyncBusinessModelQuery asyncQuery = new AsyncBusinessModelQuery(DateTime.Now, queryIdTag, query);

            lock (m_asyncCollectionAccessLock)
            {
                foreach (IAsyncBusinessModelQuery iAsyncQuery in m_pendingAsynchronousQueries.Values)
                {
                    if (iAsyncQuery.QueryIdentifier.ToString() == queryIdTag.ToString()
                        && m_pendingAsynchronousQueries.ContainsKey(iAsyncQuery.GetHashCode()))
                    {
                        m_pendingAsynchronousQueries.Remove(iAsyncQuery.GetHashCode());
                        // Leaving the loop right after Remove means at most one matching entry is
                        // dropped, and the collection is not enumerated again after it has
                        // changed.
                        break;
                    }
                }

                MMDebug.Assert(!m_pendingAsynchronousQueries.ContainsKey(asyncQuery.GetHashCode()));
                // In release builds, a second wrapper with the same hash code overwrites the
                // stored one instead of failing; only the debug assertion above reports the clash.
                if (m_pendingAsynchronousQueries.ContainsKey(asyncQuery.GetHashCode()))
                {
                    m_pendingAsynchronousQueries[asyncQuery.GetHashCode()] = asyncQuery;
                }
                else
                {
                    m_pendingAsynchronousQueries.Add(asyncQuery.GetHashCode(), asyncQuery);
                }
            }
        }

        /// <summary>
        /// Queues an enquiry in its own store under its own lock, keyed by the wrapper's hash code.
        /// Earlier enquiries with the same tag are not removed, so several enquiries with one tag
        /// can be pending at once. Only a hash-code clash overwrites an entry.
        /// </summary>
        public void SubmitEnquiryAsync(object enquiryIdTag, BusinessModelEnquiry enquiry)
        {
            AsyncBusinessModelEnquiry asyncEnquiry = new AsyncBusinessModelEnquiry(DateTime.Now, enquiryIdTag, enquiry);

            lock (m_asyncEnquiryCollectionAccessLock)
            {
                MMDebug.Assert(!m_pendingAsynchronousEnquiries.ContainsKey(asyncEnquiry.GetHashCode()));
                if (m_pendingAsynchronousEnquiries.ContainsKey(asyncEnquiry.GetHashCode()))
                {
                    m_pendingAsynchronousEnquiries[asyncEnquiry.GetHashCode()] = asyncEnquiry;
                }
                else
                {
                    m_pendingAsynchronousEnquiries.Add(asyncEnquiry.GetHashCode(), asyncEnquiry);
                }
            }
        }

        /// <summary>
        /// Queues an object-level query that is later routed by type and token code. An earlier
        /// pending query with the same tag string is removed first, as in the model-level overload.
        /// Here the new entry goes in through Add, with no overwrite branch for a key already
        /// present.
        /// </summary>
        public void SubmitQueryAsync(object queryIdTag, string tokenCode, 
            BusinessObjectType businessObjectType, BusinessObjectQuery query)
        {
            AsyncBusinessObjectQuery asyncQuery = new AsyncBusinessObjectQuery(businessObjectType, tokenCode, DateTime.Now, queryIdTag, query);

            lock (m_asyncCollectionAccessLock)
            {
                foreach (IAsyncBusinessModelQuery iAsyncQuery in m_pendingAsynchronousQueries.Values)
                {
                    if (iAsyncQuery.QueryIdentifier.ToString() == queryIdTag.ToString()
                        && m_pendingAsynchronousQueries.ContainsKey(iAsyncQuery.GetHashCode()))
                    {
                        m_pendingAsynchronousQueries.Remove(iAsyncQuery.GetHashCode());
                        break;
                    }
                }

                MMDebug.Assert(!m_pendingAsynchronousQueries.ContainsKey(asyncQuery.GetHashCode()));
                m_pendingAsynchronousQueries.Add(asyncQuery.GetHashCode(), asyncQuery);
            }
        }

        /// <summary>
        /// Hands out up to maxNumberReturned queries in the given state and returns how many were
        /// found. When unProcessed is requested, the matches are marked pending and then removed
        /// from the store through SetAsyncQueryObjectsProcessState, so each unprocessed query is
        /// handed out once. Queries requested in any other state are returned but left in place.
        /// </summary>
        public int GetAsyncQueryObjects(AsyncQueryProcessState processState, int maxNumberReturned, ref ArrayList queryObjects)
        {
            int hashCodeSet = 0;
            queryObjects = new ArrayList();

            lock (m_asyncCollectionAccessLock)
            {
                foreach (IAsyncBusinessModelQuery query in m_pendingAsynchronousQueries.Values)
                {
                    if (query.CurrentProcessState == processState)
                    {
                        if (query.CurrentProcessState == AsyncQueryProcessState.unProcessed)
                        {
                            query.CurrentProcessState = AsyncQueryProcessState.pending;
                        }

                        queryObjects.Add(query);

                        // The limit is checked after adding, so a limit of zero or less still
                        // returns one query when any match. With a limit of 2 and five matches,
                        // two are returned.
                        if (queryObjects.Count >= maxNumberReturned)
                        {
                            break;
                        }
                    }
                }

                // Removal happens in a second loop over the separate result list, so the store is
                // not changed while its Values are being enumerated.
                // SetAsyncQueryObjectsProcessState takes the same lock again, which works because
                // the C# lock statement is re-entrant on the same thread.
                if (processState == AsyncQueryProcessState.unProcessed)
                {
                    foreach (IAsyncBusinessModelQuery query in queryObjects)
                    {
                        SetAsyncQueryObjectsProcessState(query.GetHashCode(), AsyncQueryProcessState.processed);
                    }
                }

                if (queryObjects.Count > 0)
                {
                    // Only the seconds part of the current time is traced.
                    MMTrace.TraceInformation("Found " + queryObjects.Count.ToString()
                        + " query objects: " + System.DateTime.Now.Second.ToString());
                }

                hashCodeSet = queryObjects.Count;
            }
            return hashCodeSet;
        }
    

        /// <summary>
        /// Uses the same selection as GetAsyncQueryObjects, including the limit checked after
        /// adding, on the enquiry store under its own lock. Enquiries handed out are only marked
        /// pending and stay in the store until SetAsyncEnquiryObjectsProcessState is called with
        /// processed.
        /// </summary>
        public int GetAsyncEnquiryObjects(AsyncQueryProcessState processState, 
            int maxNumberReturned, ref ArrayList enquiryObjects)
        {
            int hashCodeSet = 0;
            enquiryObjects = new ArrayList();

            lock (m_asyncEnquiryCollectionAccessLock)
            {
                foreach (IAsyncBusinessModelEnquiry enquiry in m_pendingAsynchronousEnquiries.Values)
                {
                    if (enquiry.CurrentProcessState == processState)
                    {
                        if (enquiry.CurrentProcessState == AsyncQueryProcessState.unProcessed)
                        {
                            enquiry.CurrentProcessState = AsyncQueryProcessState.pending;
                        }

                        enquiryObjects.Add(enquiry);

                        if (enquiryObjects.Count >= maxNumberReturned)
                        {
                            break;
                        }
                    }
                }

                hashCodeSet = enquiryObjects.Count;
            }
            return hashCodeSet;
        }


        /// <summary>
        /// Looks up a pending query by the hash code it was stored under, and ignores an unknown
        /// code. Passing processed removes the entry, which is how GetAsyncQueryObjects drops the
        /// queries it has handed out.
        /// </summary>
        public void SetAsyncQueryObjectsProcessState(int queryHashCode, 
            AsyncQueryProcessState state)
        {
            lock (m_asyncCollectionAccessLock)
            {
                if (m_pendingAsynchronousQueries.ContainsKey(queryHashCode))
                {
                    if (state == AsyncQueryProcessState.processed)
                    {
                        m_pendingAsynchronousQueries.Remove(queryHashCode);
                    }
                    else
                    {
                        m_pendingAsynchronousQueries[queryHashCode].CurrentProcessState = AsyncQueryProcessState.processed;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same rule to the enquiry store: unknown codes are ignored, and processed
        /// removes the entry so it is no longer offered to GetAsyncEnquiryObjects.
        /// </summary>
        public void SetAsyncEnquiryObjectsProcessState(int enquiryHashCode,
            AsyncQueryProcessState state)
        {
            lock (m_asyncEnquiryCollectionAccessLock)
            {
                if (m_pendingAsynchronousEnquiries.ContainsKey(enquiryHashCode))
                {
                    if (state == AsyncQueryProcessState.processed)
                    {
                        m_pendingAsynchronousEnquiries.Remove(enquiryHashCode);
                    }
                    else
                    {
                        m_pendingAsynchronousEnquiries[enquiryHashCode].CurrentProcessState = AsyncQueryProcessState.processed;
                    }
                }
            }
        }



        /// <summary>
        /// Returns a new list filled from one loaded collection: haulUnit selects the equipment
        /// collection, while location and person select their own. Any other classification asserts
        /// in debug builds and leaves source null, so the AddRange below throws
        /// NullReferenceException.
        /// </summary>
        public void GetLoadedBusinessObjects(BusinessObjectType classification,
            out List<IBusinessObject> businessObjects)
        {
            businessObjects = new List<IBusinessObject>();

            SortedList<string, IBusinessObject> source = null;
            switch (classification)
            {
                case BusinessObjectType.haulUnit:
                    source = m_equipmentBusinessObjects;
                    break;
                case BusinessObjectType.location:
                    source = m_locationBusinessObjects;
                    break;
                case BusinessObjectType.person:
                    source = m_personBusinessObjects;
                    break;
                default:
                    MMDebug.Assert(false);
                    break;
            }

            businessObjects.AddRange(source.Values);
        }

        /// <summary>
        /// Copies the loaded location objects into a new list. The list is new, but it holds the
        /// same object instances the model keeps.
        /// </summary>
        public void GetLoadedBusinessObjects(out List<IBusinessObjectLocation> locationBusinessObjects)
        {
            locationBusinessObjects = new List<IBusinessObjectLocation>();

            foreach (IBusinessObjectLocation locObj in m_locationBusinessObjects.Values)
            {
                locationBusinessObjects.Add( (IBusinessObjectLocation)locObj);
            }
        }

        /// <summary>
        /// Starts from the token codes of the cached LOCATION reference group, not the loaded
        /// collection. Each code is resolved through GetBusinessObject, and only codes that resolve
        /// are kept, in the group's token order. If no group is cached, the list is returned empty.
        /// </summary>
        public void GetAllLocationBusinessObjects(out List<IBusinessObjectLocation> locationBusinessObjects)
        {
            locationBusinessObjects = new List<IBusinessObjectLocation>();
            IDataTokenReferenceGroup cachedLocationGroup = GetCachedDataTokenGroup("LOCATION");
            if (cachedLocationGroup != null)
            {
                IBusinessObjectLocation theObject = null;
                ArrayList tokens = new ArrayList();
                cachedLocationGroup.GetAllTokenCodes(out tokens);
                foreach (string tokenCode in tokens)
                {
                    if (GetBusinessObject(tokenCode, ref theObject))
                    {
                        locationBusinessObjects.Add(theObject);

                    }
                }
               
            }
        }
        

        /// <summary>
        /// Performs the same lookup as GetAllLocationBusinessObjects, using the cached PERSON
        /// group.
        /// </summary>
        public void GetAllPersonBusinessObjects(out List<IBusinessObjectPerson> personBusinessObjects)
        {
            personBusinessObjects = new List<IBusinessObjectPerson>();
            IDataTokenReferenceGroup cachedPersonGroup = GetCachedDataTokenGroup("PERSON");
            if (cachedPersonGroup != null)
            {
                IBusinessObjectPerson theObject = null;
                ArrayList tokens = new ArrayList();
                cachedPersonGroup.GetAllTokenCodes(out tokens);
                foreach (string tokenCode in tokens)
                {
                    if (GetBusinessObject(tokenCode, ref theObject))
                    {
                        personBusinessObjects.Add(theObject);
                    }
                }
            }
        }

        /// <summary>
        /// Performs the same lookup as GetAllLocationBusinessObjects, using the cached EQUIPMENT
        /// group.
        /// </summary>
        public void GetAllEquipmentBusinessObjects(out List<IBusinessObjectEquipment> equipmentBusinessObjects)
        {
            equipmentBusinessObjects = new List<IBusinessObjectEquipment>();
            IDataTokenReferenceGroup cachedEquipmentGroup = GetCachedDataTokenGroup("EQUIPMENT");
            if (cachedEquipmentGroup != null)
            {
                IBusinessObjectEquipment theObject = null;
                ArrayList tokens = new ArrayList();
                cachedEquipmentGroup.GetAllTokenCodes(out tokens);
                foreach (string tokenCode in tokens)
                {
                    if (GetBusinessObject(tokenCode, ref theObject))
                    {
                        equipmentBusinessObjects.Add(theObject);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the loaded person objects into a new list holding the same instances the model
        /// keeps.
        /// </summary>
        public void GetLoadedBusinessObjects(out List<IBusinessObjectPerson> personBusinessObjects)
        {
            personBusinessObjects = new List<IBusinessObjectPerson>();

            foreach (IBusinessObjectPerson pObj in m_personBusinessObjects.Values)
            {
                personBusinessObjects.Add((IBusinessObjectPerson)pObj);
            }
        }

        /// <summary>
        /// Copies the loaded equipment objects into a new list holding the same instances the model
        /// keeps.
        /// </summary>
        public void GetLoadedBusinessObjects(out List<IBusinessObjectEquipment> equipmentBusinessObjects)
        {
            equipmentBusinessObjects = new List<IBusinessObjectEquipment>();

            foreach (IBusinessObjectEquipment pObj in m_equipmentBusinessObjects.Values)
            {
                equipmentBusinessObjects.Add((IBusinessObjectEquipment)pObj);
            }
        }

        /// <summary>
        /// Combines the three loaded collections into one new list: equipment first, then persons,
        /// then locations. Within each group the SortedList key order is kept. The foreach casts
        /// throw InvalidCastException for an element that lacks the expected interface.
        /// </summary>
        public void GetLoadedBusinessObjects(out List<IBusinessObject> allBusinessObjects)
        {
            allBusinessObjects = new List<IBusinessObject>();

            foreach (IBusinessObjectEquipment pObj in m_equipmentBusinessObjects.Values)
            {
                allBusinessObjects.Add((IBusinessObject)pObj);
            }
            foreach (IBusinessObjectPerson pObj in m_personBusinessObjects.Values)
            {
                allBusinessObjects.Add((IBusinessObject)pObj);
            }
            foreach (IBusinessObjectLocation pObj in m_locationBusinessObjects.Values)
            {
                allBusinessObjects.Add((IBusinessObject)pObj);
            }
        }

        /// <summary>
        /// Wraps GetAsyncQueryObjects for unprocessed queries. The queries returned have already
        /// been taken out of the store, so they will not be returned again and the caller must run
        /// them.
        /// </summary>
        public ArrayList GetUnprocessedQueries(int maxQueriesToReturn)
        {
            ArrayList queryObjects = new ArrayList();
            this.GetAsyncQueryObjects(AsyncQueryProcessState.unProcessed, maxQueriesToReturn, ref queryObjects);

            return queryObjects;
        }

        /// <summary>
        /// Enquiries returned here stay in the store as pending. The caller should pass each one's
        /// hash code with processed to SetAsyncEnquiryObjectsProcessState once it is handled.
        /// </summary>
        public ArrayList GetUnprocessedEnquiries(int maxEnquiriesToReturn)
        {
            ArrayList enquiryObjects = new ArrayList();
            this.GetAsyncEnquiryObjects(AsyncQueryProcessState.unProcessed, maxEnquiriesToReturn, ref enquiryObjects);

            return enquiryObjects;
        }
    }
}
    #endregion
