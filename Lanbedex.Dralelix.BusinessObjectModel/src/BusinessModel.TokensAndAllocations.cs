/*
 * Resolves codes against cached data-token reference groups and answers allocation and alarm
 * queries over business objects. Token groups are loaded from the reference data store at the
 * current major reference version and kept in a shared cache, and a second set remembers names
 * that failed to load. The description lookup keeps its own per-group cache of code-to-pair
 * results on top of that. The allocation queries build on one another: GetAllocatedObjects finds
 * the objects primarily allocated at the start time, those seed the allocation rows, and the two
 * overloads that return business objects resolve those rows back through GetBusinessObject. The
 * remaining methods update async query and enquiry states and forward event packets to attached
 * handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.EventProcessors.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using CompactFormatter;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public partial class BusinessModel : IBusinessModel, IBusinessModelReader, IBusinessModelAsyncQueryStore, IComparable
    {
        #region Public Methods

        public void SetBusinessModelAsyncQueryProcessState(IAsyncBusinessModelQuery asyncQuery, AsyncQueryProcessState state)
        {
            // The query is found in the state store by its hash code alone. GetHashCode returns an
            // int, so storing it in a long and casting back loses nothing.
            long hashcode = asyncQuery.GetHashCode();
            SetAsyncQueryObjectsProcessState((int)hashcode, state);
        }

        public void SetBusinessModelAsyncEnquiryProcessState(IAsyncBusinessModelEnquiry asyncEnquiry, AsyncQueryProcessState state)
        {
            long hashcode = asyncEnquiry.GetHashCode();
            SetAsyncEnquiryObjectsProcessState((int)hashcode, state);

            // Only when a planned-personnel-allocation enquiry reaches processed is the return
            // callback raised, and it gets a null argument, so listeners learn that the enquiry
            // finished without receiving data. Other enquiry types and other states raise nothing.
            if (state == AsyncQueryProcessState.processed && asyncEnquiry.EnquiryObject.BusinessModelEnquiryType == EnquiryType.requestPlannedPersonnelAllocation)
                if (m_onPlannedPersonAllocationRequestReturn != null)
                    m_onPlannedPersonAllocationRequestReturn(null);
        }

        /// <summary>
        /// Moves every pending query and enquiry back to unProcessed and leaves entries in other
        /// states alone. Each collection is walked under its own lock, so the two are reset one
        /// after the other rather than together as one atomic step.
        /// </summary>
        public void ResetPendingToUnprocessed()
        {
            lock (m_asyncCollectionAccessLock)
            {
                foreach (var asyncQuery in m_pendingAsynchronousQueries.Values)
                {
                    //Make this assumption that  it failed sometimes or was sitting around
                    //cause it to be pending for too long
                    if (asyncQuery.CurrentProcessState == AsyncQueryProcessState.pending)
                        asyncQuery.CurrentProcessState = AsyncQueryProcessState.unProcessed;
                }
            }
            lock (m_asyncEnquiryCollectionAccessLock)
            {
                foreach (var asyncEnquiry in m_pendingAsynchronousEnquiries.Values)
                {
                    //Make this assumption that  it failed sometimes or was sitting around
                    //cause it to be pending for too long
                    if (asyncEnquiry.CurrentProcessState == AsyncQueryProcessState.pending)
                        asyncEnquiry.CurrentProcessState = AsyncQueryProcessState.unProcessed;
                }
            }
        }

        /// <summary>
        /// Event packets are only forwarded through the OnRaiseEventPacket handlers. With no handler attached, the
        /// packet is dropped after an assert and nothing is thrown.
        /// </summary>
        public void SubmitEventPacket(EventPacket ep)
        {
            if (m_onRaiseEventPacket == null)
            {
                MMDebug.Assert(false, "Nothing handling OnSubmitEventPacket event");
                return;
            }

            // The handler runs synchronously on the caller's thread, and any exception it throws
            // propagates out of this call.
            m_onRaiseEventPacket(ep);
        }

        /// <summary>
        /// Resolves a token code to a description and abbreviation. It starts from a pair that
        /// holds the code in all three fields, so a missing group or token still yields a usable
        /// pair. Results are cached per group name and per code, and the cached instance itself is
        /// handed back, so every caller asking for the same code shares one pair object.
        /// </summary>
        public void ConvertCodeToDescriptionAbbreviation(string dataTokenGroupName, string code, out CodeDescriptionPair cdp)
        {
            cdp = new CodeDescriptionPair(code, code, code);

            try
            {
                Dictionary<string, CodeDescriptionPair> cache = null;
                // The outer lock only guards creating and fetching the group's inner dictionary.
                // Each inner dictionary has its own lock, so lookups in different groups don't
                // block each other.
                lock(m_cdpCache)
                { 
                    if (m_cdpCache.ContainsKey(dataTokenGroupName) == false)
                    {
                        m_cdpCache.Add(dataTokenGroupName, new Dictionary<string, CodeDescriptionPair>());
                    }
                    cache = m_cdpCache[dataTokenGroupName];
                }

                lock (cache)
                {
                    if (cache.ContainsKey(code))
                    {
                        cdp = cache[code];
                        return;
                    }
                }

                // SYSTEM codes get fixed text without touching reference data. They return before
                // the cache insert below, so this branch runs again on every call.
                if (dataTokenGroupName == "SYSTEM")
                {
                    cdp.Description = "System Event";
                    cdp.Abbreviation = cdp.Description;
                    return;
                }

                IDataTokenReferenceGroup refGroup = GetCachedDataTokenGroup(dataTokenGroupName);
                // An unknown group returns the code-only pair without caching it.
                // GetCachedDataTokenGroup remembers missing names, so repeat calls fail fast, but
                // they still log an error each time.
                if (refGroup == null)
                {
                    MMTrace.TraceError(TraceCategory.BusinessObject, "Invalid Data Token reference group " + dataTokenGroupName);
                    return;
                }

                IDataToken token = null;
                // A code absent from a known group keeps its code-only pair, and that pair is
                // cached below just like a resolved one. Resolved text comes from the machine's
                // current culture.
                if (refGroup.GetTokenObject(code, out token) == true)
                {
                    string desc = "";
                    string abbrev = "";
                    token.GetTokenDescription(LocalMachineInformation.CurrentCulture, out desc);
                    token.GetTokenAbbreviation(LocalMachineInformation.CurrentCulture, out abbrev);

                    cdp.Abbreviation = abbrev;
                    cdp.Description = desc;
                }

                // The reference lookup runs outside any lock, so two threads can resolve the same
                // code at once. The ContainsKey check keeps the first pair stored, and the later
                // thread returns its own freshly built pair.
                lock (cache)
                {
                    if (cache.ContainsKey(code) == false)
                    {
                        cache.Add(code, cdp);
                    }
                }
                return;
            }
            catch (Exception e)
            {
                // Exceptions are asserted and rethrown to the caller rather than swallowed, so no
                // default pair is returned in that case.
                MMDebug.Assert(false, "Exception occurred in BusinessModel while trying to convert code to description abbreviation.\n" + e);
                throw e;
            }
        }

        /// <summary>
        /// Unpacks the pair overload into two strings. Both outputs are set to the code first, so a
        /// null pair would still leave the caller with the code.
        /// </summary>
        public void ConvertCodeToDescriptionAbbreviation(string dataTokenGroupName, string code, out string description, out string abbreviation)
        {
            try
            {
                description = code;
                abbreviation = code;
                Common.CodeDescriptionPair returnPair = null;

                this.ConvertCodeToDescriptionAbbreviation(dataTokenGroupName, code, out returnPair);
                if (returnPair != null)
                {
                    description = returnPair.Description;
                    abbreviation = returnPair.Abbreviation;
                }
                return;
            }
            catch (Exception e)
            {
                MMDebug.Assert(false,"Exception occurred in BusinessModel while trying to convert code to description abbreviation.\n"+e);
                throw e;
            }
        }

        /// <summary>
        /// PRIMARY, CYCLE and NCF are mapped directly, and any other class goes through
        /// GetDataTokenNameForStatusClass. So REPAIR resolves to REPAIRSTATUS, and an unlisted
        /// class such as "ABC" falls back to LOCATIONSTATUS. The method returns false with a null
        /// group when that token group can't be loaded.
        /// </summary>
        public bool GetDataTokenGroupForStatusClass(string statusClass, out IDataTokenReferenceGroup refGroup)
        {
            // The WA tablet specifies a status class of PRIMARY
            // This is the core data token type, in STATUS
            string dataTokenName = "";
            switch (statusClass)
            {
                case "PRIMARY":
                    dataTokenName = "STATUS";
                    break;
                case "CYCLE":
                    dataTokenName = "CYCLESTATUS";
                    break;
                case "NCF":
                    dataTokenName = "NCFSTATUS";
                    break;
                default:
                {
                    dataTokenName = GetDataTokenNameForStatusClass(statusClass);
                }
                    break;
            }
            refGroup = GetCachedDataTokenGroup(dataTokenName);
            return (refGroup != null);
        }

        /// <summary>
        /// Each overload leaves a neutral default in the output when the group or token is missing:
        /// an empty string here, Transparent for a colour and 0 for an int. Callers therefore can't
        /// tell a missing token from an attribute that actually holds the default.
        /// </summary>
        public void GetDataTokenAttributeValue(string dataTokenGroupName, string tokenCode, string attributeName, out string attributeValue)
        {
            attributeValue = "";
            IDataTokenReferenceGroup refGroup = GetCachedDataTokenGroup(dataTokenGroupName);
            if (refGroup == null)
            {
                return;
            }
            IDataToken token = null;
            // The boolean result of GetTokenObject is ignored; a null token is what signals a
            // miss.
            refGroup.GetTokenObject(tokenCode, out token);
            if (token == null)
            {
                return;
            }
            token.GetAttributeValue(attributeName, out attributeValue);
        }

        public void GetDataTokenAttributeValue(string dataTokenGroupName, string tokenCode, string attributeName, out Color attributeValue)
        {
            attributeValue = Color.Transparent;
            IDataTokenReferenceGroup refGroup = GetCachedDataTokenGroup(dataTokenGroupName);
            if (refGroup == null)
            {
                return;
            }
            IDataToken token = null;
            refGroup.GetTokenObject(tokenCode, out token);
            if (token == null)
            {
                return;
            }
            token.GetAttributeValue(attributeName, out attributeValue);
        }

		public void GetDataTokenAttributeValue(string dataTokenGroupName, string tokenCode, string attributeName, out int attributeValue)
		{
			attributeValue = 0;
			IDataTokenReferenceGroup refGroup = GetCachedDataTokenGroup(dataTokenGroupName);
			if (refGroup == null)
			{
				return;
			}
			IDataToken token = null;
			refGroup.GetTokenObject(tokenCode, out token);
			if (token == null)
			{
				return;
			}
			// The attribute is read as a double, and the cast below truncates toward zero, so 2.9
			// becomes 2 and -2.9 becomes -2.
			Double val = 0;
			token.GetAttributeValue(attributeName, out val);
			attributeValue = (int)val;
		}

        /// <summary>
        /// This is a plain string mapping with no reference data involved. PRIMARY, CYCLE, NCF and
        /// REPAIR have fixed group names, and every other value yields LOCATIONSTATUS, including
        /// null, since a null string matches no case in a switch.
        /// </summary>
        public string GetDataTokenNameForStatusClass(string statusClass)
        {
            string dataTokenName = "";
            try
            {
                switch (statusClass)
                {
                    case "PRIMARY":
                        dataTokenName = "STATUS";
                        break;
                    case "CYCLE":
                        dataTokenName = "CYCLESTATUS";
                        break;
                    case "NCF":
                        dataTokenName = "NCFSTATUS";
                        break;
                    case "REPAIR":
                        dataTokenName = "REPAIRSTATUS";
                        break;
                    default:
                        dataTokenName = "LOCATIONSTATUS";
                        break;
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error reading STATUSCLASS reference group: " + e.Message);
                return "";
            }
            return dataTokenName;
        }

        /// <summary>
        /// Returns the MeasureType attribute of the measure's token, defaulting to Q. A missing
        /// MEASURE group, an unknown measure code, an unreadable attribute or a blank value all end
        /// with Q. Only the missing group and the unreadable attribute raise an assert, and a blank
        /// value logs a warning.
        /// </summary>
        public string GetMeasureType(string measureCode)
        {
            string measureType = "Q";
            try
            {
                IDataTokenReferenceGroup measureRefGroup = GetCachedDataTokenGroup("MEASURE");
                if (measureRefGroup == null)
                {
                    MMDebug.Assert(false, "Unable to load MEASURE reference group");
                    return measureType;
                }
                IDataToken token = null;
                if (measureRefGroup.GetTokenObject(measureCode, out token))
                {
                    string measCategory = "";
                    if (token.GetAttributeValue("MeasureType", out measCategory))
                    {
                        measureType = measCategory;
                    }
                    else // could not read attribute
                    {
                        MMDebug.Assert(false, "Unable to read MEASURE CATEGORY attribute from MEASURE reference group");
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from the reference lookup are asserted and rethrown, so callers get
                // the Q default only for absent data, not for failures.
                MMDebug.Assert(false);
                throw e;
            }

            // Having a blank measure type is unacceptable - so the default is SUMMED = Q
            if (measureType == "")
            {
                MMTrace.TraceWarning("Measure " + measureCode + " does not have a category define - assuming SUMMED");
                measureType = "Q";
            }

            return measureType;
        }

        /// <summary>
        /// Returns the token group for a name, loading it once from the reference data store and
        /// caching it. A name that fails to load is added to the missing set, and every later call
        /// returns null for it without querying again. A group that becomes available afterwards is
        /// therefore not picked up through this method.
        /// </summary>
        public IDataTokenReferenceGroup GetCachedDataTokenGroup(string dataTokenGroupName)
        {
            IDataTokenReferenceGroup dtRefGroup = null;

            //If this token group doesn't exist then don't bother
            //to look for it again
            lock (m_missingDataTokenGroups)
            {
                if (m_missingDataTokenGroups.Contains(dataTokenGroupName))
                {
                    return dtRefGroup;
                }
            }

            // The store query runs inside the cache lock. Concurrent callers wait while one group
            // loads, and the same name cannot be added to the dictionary twice.
            lock (m_cachedDataTokenReferenceGroups)
            {
                if (m_cachedDataTokenReferenceGroups.ContainsKey(dataTokenGroupName))
                {
                    return m_cachedDataTokenReferenceGroups[dataTokenGroupName];
                }

                //Ok need to query for it
                long dtgVersion = 0;
                // The group is requested at the current major reference version. If that version
                // can't be determined, the group is treated as missing.
                ReferenceGroupRequestResult.RefGroupRequest dtgRequestResult = CurrentMajorReferenceVersion(out dtgVersion);
                if (dtgRequestResult == ReferenceGroupRequestResult.RefGroupRequest.Success)
                {
                    IReferenceGroup refGroup = null;
                    if (m_referenceDataStore.GetReferenceGroup("DataTokenGroup", dataTokenGroupName, dtgVersion, out refGroup))
                    {
                        // If the returned group is not a data-token group, the cast gives null.
                        // That null is cached here and also recorded as missing below, so the
                        // missing check answers first on later calls.
                        dtRefGroup = refGroup as IDataTokenReferenceGroup;
                        //lock this up - otherwise there is a possible contention issue
                        //cache this for next time
                        m_cachedDataTokenReferenceGroups.Add(dataTokenGroupName, dtRefGroup);
                    }
                }
            }

            //If we never find it then mark it as missing
            if (dtRefGroup == null)
            {
                lock (m_missingDataTokenGroups)
                {
                    m_missingDataTokenGroups.Add(dataTokenGroupName);
                }
            }
            return dtRefGroup;
        }

        /// <summary>
        /// Collects the objects whose primary allocation at queryTime has the given code and type.
        /// The shared bo variable is overwritten by each call, and the short-circuit means its
        /// fields are compared only after GetPrimaryAllocation has succeeded for the current
        /// object.
        /// </summary>
        public void GetAllocatedObjects(List<BusinessObject> potentialRegisteredObjects,
            DateTime queryTime,
            string boCode, BusinessObjectType boType,
            out List<IBusinessObjectReader> allocatedObjects)
        {
            try
            {
                allocatedObjects = new List<IBusinessObjectReader>();
                IBusinessObject bo = null;
                foreach (BusinessObject p in potentialRegisteredObjects)
                {
                    if (p.GetPrimaryAllocation(queryTime, ref bo) &&
                        bo.Code == boCode &&
                        bo.Type == boType)
                    {
                        allocatedObjects.Add(p);
                    }
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error obtaining allocated objects from business model: " + e.ToString());
                MMTrace.TraceError(TraceCategory.BusinessObject, "Error obtaining allocated objects from business model: " + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// If there is an allocation either before the specfified start time or one that is ended by 
        /// the start time but between (or exactly on) the sepcified start and end times, this method will
        /// return all of the allocations of the particular type for the particular BO - but only if (ended
        /// by) the primary allocated object is of the correct code and type.
        /// </summary>
        /// <param name="potentialRegisteredObjects">The list of allocated objects to check</param>
        /// <param name="startTime">Primary allocation before this time, or a primary deallocation ending after this time is a valid primary allocation, as are any other allocations ending on or after this start time, but before or equal to the  end time.</param>
        /// <param name="endTime">Any allocations starting on or after this time are not included, however the one specified by startTime is as described above.</param>
        /// <param name="boCode">The BO code to get the allocations of, but only if there is a valid primary allocation object as described above.</param>
        /// <param name="boType">The type of the BO code to get the allocations of as specified above.</param>
        /// <param name="allocations">Output list of all the event objects as described above.</param>
        public void GetPrimaryAllocationObjects(List<BusinessObject> potentialRegisteredObjects,
            DateTime startTime,
            DateTime endTime,
            string boCode, BusinessObjectType boType,
            out List<Allocation> allocations)
        {
            try
            {
                allocations = new List<Allocation>();
                BusinessObject p = null;
                List<Allocation> allocsToConvert = null;
                List<IBusinessObjectReader> primaryAllocated = null;
                // Objects primarily allocated to the target at startTime are found first. This
                // lets their later moves elsewhere be reported even when no allocation to the
                // target falls inside the window.
                GetAllocatedObjects(potentialRegisteredObjects, startTime, boCode, boType, out primaryAllocated);
                bool primaryIsIncluded = false;
                foreach(BusinessObject bo in potentialRegisteredObjects)
                {
                    // Location objects are skipped entirely and contribute no rows.
                    if( (bo is IBusinessObjectLocation) == false)
                    {
                        p = bo;
                        p.GetAllAllocationObjects(startTime, endTime, out allocsToConvert);
                        // Sorting in the order Allocation's own comparison defines lets the flag
                        // below follow the rows in sequence, so a row to another object counts
                        // only after the object has been on the target.
                        allocsToConvert.Sort();
                        primaryIsIncluded = primaryAllocated.Contains(p);

                        foreach (Allocation a in allocsToConvert)
                        {
                            // Output rows are rewritten from the target's side: AllocCode and
                            // AllocType become the allocated object's own code and type. Example
                            // with target E, object P not primary on E at startTime, and sorted
                            // rows X, E, Y: X is skipped, E is copied with its own deallocation
                            // flag and sets the flag, and Y is added as a deallocation of P.
                            if (a.AllocCode == boCode && a.AllocType == boType)
                            {
                                allocations.Add(new Allocation(a.EventDateTime, a.IsLocallyGeneratedEvent, a.EventHashCode, a.IsEditedEvent,
                                    p.Code, p.Type, a.IsDeallocation, a.EditTimeStamp, a.SubmittingClient));
                                primaryIsIncluded = true;
                            }
                            else if (primaryIsIncluded == true)
                            {
                                // A later allocation to another object takes the object off the
                                // target, so it is recorded as a deallocation whatever its own
                                // flag says. The flag is never reset within an object, so every
                                // further row for that object is also a deallocation.
                                allocations.Add(new Allocation(a.EventDateTime, a.IsLocallyGeneratedEvent, a.EventHashCode, a.IsEditedEvent,
                                    p.Code, p.Type, true, a.EditTimeStamp, a.SubmittingClient));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error obtaining allocated objects from business model: " + e.ToString());
                MMTrace.TraceError(TraceCategory.BusinessObject, "Error obtaining allocated objects from business model: " + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Turns the allocation rows into distinct business objects. Each row carries the allocated
        /// object's code and type, so GetBusinessObject resolves it back to that object, and the
        /// Contains check keeps each object only once. Rows that fail to resolve are dropped.
        /// </summary>
        public void GetPrimaryAllocationObjects(List<BusinessObject> potentialRegisteredObjects,
            DateTime startTime,
            DateTime endTime,
            string boCode, BusinessObjectType boType,
            out List<IBusinessObject> allocatedBusinessObjects)
        {
            try
            {
                allocatedBusinessObjects = new List<IBusinessObject>();
                List<Allocation> allocs = null;
                GetPrimaryAllocationObjects(potentialRegisteredObjects,
                    startTime,
                    endTime,
                    boCode, boType,
                    out allocs);
                IBusinessObject bo = null;
                foreach (Allocation a in allocs)
                {
                    if (GetBusinessObject(a.AllocType, a.AllocCode, ref bo)
                        && allocatedBusinessObjects.Contains(bo) == false)
                    {
                        allocatedBusinessObjects.Add(bo);
                    }
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error obtaining allocated objects from business model: " + e.ToString());
                MMTrace.TraceError(TraceCategory.BusinessObject, "Error obtaining allocated objects from business model: " + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Pairs each object with a time. First every object primarily allocated at startTime is
        /// added with startTime itself, then one entry per allocation row with that row's time.
        /// Nothing is de-duplicated, so an object can appear several times, including once for each
        /// deallocation row.
        /// </summary>
        public void GetPrimaryAllocationObjects(List<BusinessObject> potentialRegisteredObjects,
            DateTime startTime,
            DateTime endTime,
            string boCode, BusinessObjectType boType,
            out List<KeyValuePair<IBusinessObject, DateTime>> allocatedBusinessObjects)
        {
            try
            {
                allocatedBusinessObjects = new List<KeyValuePair<IBusinessObject, DateTime>>();

                List<IBusinessObjectReader> allocatedObs = null;
                GetAllocatedObjects(potentialRegisteredObjects,
                    startTime, boCode, boType,
                    out allocatedObs);

                foreach (IBusinessObjectReader obr in allocatedObs)
                {
                    allocatedBusinessObjects.Add(new KeyValuePair<IBusinessObject, DateTime>(obr as IBusinessObject, startTime));
                }


                List<Allocation> allocs = null;
                GetPrimaryAllocationObjects(potentialRegisteredObjects,
                    startTime,
                    endTime,
                    boCode, boType,
                    out allocs);
                IBusinessObject bo = null;
                foreach (Allocation a in allocs)
                {
                    if (GetBusinessObject(a.AllocType, a.AllocCode, ref bo))
                    {
                        allocatedBusinessObjects.Add(new KeyValuePair<IBusinessObject, DateTime>(bo, a.EventDateTime));
                    }
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error obtaining allocated objects from business model: " + e.ToString());
                MMTrace.TraceError(TraceCategory.BusinessObject, "Error obtaining allocated objects from business model: " + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Unlike GetPrimaryAllocationObjects, this scans PersonBusinessObjects and ignores primary
        /// allocation at startTime. It copies only rows that allocate directly to the target, keeps
        /// each row's own deallocation flag, and does not sort the rows.
        /// </summary>
        public void GetPrimaryAllocationObjectsOperatorsOnly(DateTime startTime,
            DateTime endTime,
            string boCode, BusinessObjectType boType,
            out List<Allocation> allocations)
        {
            try
            {
                allocations = new List<Allocation>();

                List<Allocation> allocs = null;

                foreach (BusinessObject p in PersonBusinessObjects)
                {
                    p.GetAllAllocationObjects(startTime,
                        endTime,
                        out allocs);
                    foreach (Allocation a in allocs)
                    {
                        if (a.AllocCode == boCode && a.AllocType == boType)
                        {
                            allocations.Add(new Allocation(a.EventDateTime, a.IsLocallyGeneratedEvent, a.EventHashCode, a.IsEditedEvent,
                                p.Code, p.Type, a.IsDeallocation, a.EditTimeStamp, a.SubmittingClient));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error obtaining allocated objects from business model: " + e.ToString());
                MMTrace.TraceError(TraceCategory.BusinessObject, "Error obtaining allocated objects from business model: " + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Aggregates the active alarms of one type across all loaded business objects, in the
        /// order GetLoadedBusinessObjects returns them. A failure in any single object aborts the
        /// whole call after logging.
        /// </summary>
        public void GetActiveAlarms(BMAlarmType alarmType, out List<IBMAlarm> activeAlarms)
        {
            try
            {
                activeAlarms = new List<IBMAlarm>();
                List<IBusinessObject> loadedBOs = null;
                List<IBMAlarm> newAlarms = null;
                GetLoadedBusinessObjects(out loadedBOs);
                foreach (IBusinessObject bo in loadedBOs)
                {
                    bo.GetActiveAlarms(alarmType, out newAlarms);
                    activeAlarms.AddRange(newAlarms);
                    newAlarms = null;
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error obtaining active alarm objects: " + e.ToString());
                MMTrace.TraceError("Error obtaining active alarm objects: " + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// The same aggregation with no alarm-type filter.
        /// </summary>
        public void GetActiveAlarms(out List<IBMAlarm> activeAlarms)
        {
            try
            {
                activeAlarms = new List<IBMAlarm>();
                List<IBusinessObject> loadedBOs = null;
                List<IBMAlarm> newAlarms = null;
                GetLoadedBusinessObjects(out loadedBOs);
                foreach (IBusinessObject bo in loadedBOs)
                {
                    bo.GetActiveAlarms(out newAlarms);
                    activeAlarms.AddRange(newAlarms);
                    newAlarms = null;
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error obtaining active alarm objects: " + e.ToString());
                MMTrace.TraceError("Error obtaining active alarm objects: " + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Returns every token in the EQUIPMENT group, with no attribute filtering the tokens. It
        /// uses each token's default description and abbreviation rather than the current-culture
        /// text used by ConvertCodeToDescriptionAbbreviation. A missing group yields an empty list
        /// rather than an error.
        /// </summary>
        public void GetEquipmentThatAcceptPersonAllocations(out List<CodeDescriptionPair> equipment)
        {
            equipment = new List<CodeDescriptionPair>();
            try
            {
                IDataTokenReferenceGroup refGroup = GetCachedDataTokenGroup("EQUIPMENT");
                if (refGroup != null)
                {
                    ArrayList tokens = new ArrayList();
                    refGroup.GetAllTokenObjects(ref tokens);
                    foreach (IDataToken token in tokens)
                    {
                        equipment.Add(new CodeDescriptionPair(token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation));
                    }
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error reading EQUIPMENT reference data: " + e.ToString());
                MMTrace.TraceError(TraceCategory.BusinessObject, "Error reading EQUIPMENT reference data: " + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// The same as the equipment list, but drawn from the LOCATION group.
        /// </summary>
        public void GetLocationsThatAcceptPersonAllocations(out List<CodeDescriptionPair> locations)
        {
            locations = new List<CodeDescriptionPair>();
            try
            {
                IDataTokenReferenceGroup refGroup = GetCachedDataTokenGroup("LOCATION");
                if (refGroup != null)
                {
                    ArrayList tokens = new ArrayList();
                    refGroup.GetAllTokenObjects(ref tokens);
                    foreach (IDataToken token in tokens)
                    {
                        locations.Add(new CodeDescriptionPair(token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation));
                    }
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error reading LOCATION reference data: " + e.ToString());
                MMTrace.TraceError(TraceCategory.BusinessObject, "Error reading LOCATION reference data: " + e.ToString());
                throw;
            }
        }


        #endregion  
    }
}
