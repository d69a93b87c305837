using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    #region BusinessModel Class Implementation

    /// <summary>
    /// The business model
    /// </summary>
    public partial class BusinessModel : IBusinessModel, IBusinessModelReader, IBusinessModelAsyncQueryStore, IComparable
    {
        #region Serialised accessors/attributes

        /// <summary>
        /// For the serialized version only
        /// </summary>
        public BusinessObjectLocation[] LocationBusinessObjects 
        { 
            get
            {
                if (m_locationBusinessObjects == null)
                {
                    return new BusinessObjectLocation[0];

                }
                else
                {
                    BusinessObjectLocation[] bobjarray = null;
                    lock (m_locationBusinessObjects)
                    {
                        // The copy is taken under the lock so the array length matches the count
                        // being copied.
                        bobjarray = new BusinessObjectLocation[m_locationBusinessObjects.Count];
                        m_locationBusinessObjects.Values.CopyTo(bobjarray, 0);
                    }
                    return bobjarray;
                }
            }
            set
            {
                if (value == null)
                    return;

                lock (m_locationBusinessObjects)
                {
                    if (value != null)
                    {
                        for (int i = 0; i < value.GetLength(0); i++)
                        {
                            // Codes already in the dictionary are kept and the incoming duplicate
                            // is only traced. A later deserialised object never overwrites an
                            // earlier one.
                            if (m_locationBusinessObjects.ContainsKey(value[i].Code))
                            {
                                MMTrace.TraceError(TraceCategory.ApplicationWarning,
                                    "Duplicate location object serialised in " + value[i].Code);
                            }
                            else
                            {
                                m_locationBusinessObjects.Add(
                                    value[i].Code,
                                    value[i]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For the serialized version only
        /// </summary>
        public BusinessObjectPerson[] PersonBusinessObjects
        {
            get
            {
                if (m_personBusinessObjects == null)
                {
                    return new BusinessObjectPerson[0];
                }
                else
                {
                    BusinessObjectPerson[] bobjarray = null;
                    lock (m_personBusinessObjects)
                    {
                        bobjarray = new BusinessObjectPerson[m_personBusinessObjects.Count];
                        m_personBusinessObjects.Values.CopyTo(bobjarray, 0);
                    }
                    return bobjarray;
                }
            }
            set
            {
                if (value == null)
                    return;

                lock (m_personBusinessObjects)
                {
                    if (value != null)
                    {
                        for (int i = 0; i < value.GetLength(0); i++)
                        {
                            // As with locations, the first object seen for a code wins and
                            // duplicates are only traced.
                            if (m_personBusinessObjects.ContainsKey(value[i].Code))
                            {
                                MMTrace.TraceError(TraceCategory.ApplicationWarning,
                                    "Duplicate person object serialised in " + value[i].Code);
                            }
                            else
                            {
                                m_personBusinessObjects.Add(
                                    value[i].Code,
                                    value[i]);
                            }
                        }
                    }
                }
            }
        }

        public BMShiftRosterManager ShiftObject
        {
            get
            {
                return m_shiftRosterManager;
            }
            set
            {
                m_shiftRosterManager = value;
            }
        }

        public BMHaulDistanceData DistanceData
        {
            get { return m_haulDistanceManager; }
            set { m_haulDistanceManager = value; }
        }

        #endregion

        private int NumberOfBusinessObjects()
        {
            // The count is refreshed when the cache is rebuilt, so objects added since are counted.
            if (m_allBusinessObjectCacheIsDirty)
                return AllBusinessObjects.Count;
            return m_numberOfBusinessObjects;
        }

        /// <summary>
        /// Returns all the business objects from all collections
        /// </summary>
        private List<IBusinessObject> AllBusinessObjects
        {
            get
            {
                try
                {
                    lock (m_allBusinessObjectCache)
                    {
                        if (m_allBusinessObjectCacheIsDirty)
                        {
                            // The dirty flag is cleared before the rebuild. If the rebuild throws,
                            // the partly filled cache is kept and the catch below returns an empty
                            // list. The inner locks are taken one at a time inside the cache lock,
                            // always in the order equipment, location, person.
                            m_allBusinessObjectCacheIsDirty = false;
                            m_allBusinessObjectCache.Clear();
                            List<IBusinessObject> bos = new List<IBusinessObject>();
                            lock (m_equipmentBusinessObjects)
                                m_allBusinessObjectCache.AddRange(m_equipmentBusinessObjects.Values);
                            lock (m_locationBusinessObjects)
                                m_allBusinessObjectCache.AddRange(m_locationBusinessObjects.Values);
                            lock (m_personBusinessObjects)
                                m_allBusinessObjectCache.AddRange(m_personBusinessObjects.Values);
                            // This refreshes the count used by GetPendingChangeNotifications. The
                            // count changes only when a dirty cache is rebuilt here.
                            m_numberOfBusinessObjects = m_allBusinessObjectCache.Count;
                        }
                        // A copy is returned, so callers can iterate without holding the cache
                        // lock.
                        return new List<IBusinessObject>(m_allBusinessObjectCache);
                    }
                }
                catch (Exception)
                {
                }
                return new List<IBusinessObject>();
            }
        }

        /// <summary>
        /// Gets one of the business objects with pending changes
        /// </summary>
        /// <param name="bo">The object on which there are pending changes</param>
        /// <param name="notifications">The pending changes</param>
        /// <returns>True if there are any changes</returns>
        public bool GetPendingChangeNotifications(out BusinessObject bo, 
                     out List<BusinessModelChangeNotification> notifications)
        {
            bo = null;
            notifications = null;
            try
            {
                int indexBeforeChecking = m_currentPendingNotificationIndex;
                // The snapshot is rebuilt only when the model holds more objects than the list.
                // Removed objects stay in the list, so a shrinking model never triggers a rebuild,
                // and the index restarts at zero after one.
                if (NumberOfBusinessObjects() > m_pendingNotificationObjectList.Count)
                {
                    // Add a new list - we'll just add objects to it in future, as the are removed
                    // from the model
                    m_pendingNotificationObjectList = new List<IBusinessObject>(AllBusinessObjects);
                    m_currentPendingNotificationIndex = 0;
                }
                while (bo == null)
                {
                    if (m_currentPendingNotificationIndex >= m_pendingNotificationObjectList.Count) 
                        m_currentPendingNotificationIndex = 0;
                    if (m_pendingNotificationObjectList.Count == 0) { break; }
                    
                    // Round-robin scan over a snapshot of all objects: each call resumes after the
                    // object returned last time, so one object with constant pending changes
                    // cannot starve the others. The scan stops when the index wraps back to where
                    // it started, so a call with nothing pending visits each object once and
                    // returns false.
                    if (((BusinessObject)m_pendingNotificationObjectList[m_currentPendingNotificationIndex]).GetPendingNotificationEvents(out notifications))
                    {
                        // Return this one - let the next call care about where we go from here
                        bo = (BusinessObject)m_pendingNotificationObjectList[m_currentPendingNotificationIndex];
                    }
                    // With a list of 5 and the index at 4, the next index is (4 + 1) % 5 = 0. The
                    // empty-list check above runs first, so this modulo never divides by zero.
                    m_currentPendingNotificationIndex = (m_currentPendingNotificationIndex + 1) % m_pendingNotificationObjectList.Count;
                    if (indexBeforeChecking == m_currentPendingNotificationIndex) { break; }

                    // If the list was replaced while the scan started from a larger index, the
                    // start index can never come round again. This check stops the loop from
                    // spinning forever in that case.
                    if (indexBeforeChecking >= m_pendingNotificationObjectList.Count) // This shouldn't happen
                    {
                        MMDebug.Assert(false); // Probably an issue with threading
                        m_currentPendingNotificationIndex = 0;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, e.ToString());
                MMTrace.TraceError("Error in GetPendingChangeNOtifications: " + e.ToString());
            }
            return (bo != null);
        }

        [System.Xml.Serialization.XmlIgnore()]
        public DateTime CeilingDateTime
        {
            get { return m_ceilingDateTime; }
            set { m_ceilingDateTime = value; }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public DateTime LastTouchedDate
        {
            get { return m_lastTouchedDate; }
            set { m_lastTouchedDate = value; }
        }

        /// <summary>
        /// This is set when read complete has been received from the server
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool CanAcceptEvents
        {
            get { return m_canAcceptEvents; }
            set 
            {
                m_canAcceptEvents = value;
                if (m_canAcceptEvents)
                {
                    if (null != m_onCanAcceptEvents)
                        m_onCanAcceptEvents();
                }
                // State becomes processingRealTime on any assignment, including false. The delegate fires
                // only when the value is true.
                SetCurrentBusinessModelState(BusinessModelState.processingRealTime);
            }
        }


        /// <summary>
        /// Always returns 0 so that sorting works; the order carries no meaning.
        /// </summary>
        public int CompareTo(object obj)
        {
            // Needed so we can do a sort, for the model state events - doesn't really
            // matter how they are sorted or if they are, so just return 0
            return 0;
        }

        #region Registered shift methods

        /// <summary>
        /// Register all shifts from startTime to endTime
        /// </summary>
        public void RegisterShifts(DateTime startTime, DateTime endTime)
        {
            try
            {
                List<Shift> shifts = null;
                m_shiftRosterManager.GetShifts('P', startTime, endTime, out shifts);
                foreach (Shift s in shifts)
                {
                    RegisterShift(s, true);
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Register the fact that this client needs to hold on to events for the given shift.
        /// This doesn't mean the shift was requested from the server, just that we need to
        /// keep events.
        /// </summary>
        public void RegisterShift(Shift shift, bool raiseNotifications)
        {
            try
            {
                lock (m_registeredShifts)
                {
                    // Re-registering replaces the details with a fresh timestamp and notification
                    // flag. It does not throw on a duplicate.
                    if (m_registeredShifts.ContainsKey(shift))
                        m_registeredShifts[shift] = new ShiftRegistrationDetails(DateTime.Now, raiseNotifications);
                    else
                        m_registeredShifts.Add(shift, new ShiftRegistrationDetails(DateTime.Now, raiseNotifications));
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Deregister the given shift. The current shift is kept registered.
        /// </summary>
        public void DeregisterShift(Shift shift)
        {
            try
            {
                lock (m_registeredShifts)
                {
                    if (m_registeredShifts.ContainsKey(shift))
                        m_registeredShifts.Remove(shift);

                    // Keep the new current shift registered
                    Shift current = CurrentShift;
                    // The current shift is added back right after removal. Deregistering it
                    // therefore has no lasting effect beyond resetting its details with
                    // notifications on.
                    if (current != null && !m_registeredShifts.ContainsKey(current))
                        m_registeredShifts.Add(current, new ShiftRegistrationDetails(DateTime.Now, true));
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Clears events before the given time that fall outside the registered shifts
        /// </summary>
        public long TrimEvents(DateTime trimDateTime, int maximumPositionEventsToStore)
        {
            long eventsRemoved = 0;
            lock (m_registeredShifts)
            {
                // Create a sorted list of all shifts we're registered with, by date
                List<Shift> registeredShifts = new List<Shift>(m_registeredShifts.Keys);
                registeredShifts.Sort();
                registeredShifts.Reverse();

                // Trim backwards from trimDateTime, skipping the registered shifts
                DateTime full = DateTime.MinValue;
                DateTime empty = trimDateTime;
                foreach (Shift s in registeredShifts)
                {
                    full = s.ShiftEndDateTime;
                    // Gaps of zero or negative length are skipped. This covers adjacent or
                    // overlapping shifts and a shift that ends after trimDateTime.
                    if (full < empty)
                    {
                        eventsRemoved += TrimEvents(full, empty, maximumPositionEventsToStore);
                    }
                    empty = s.ShiftStartDateTime;
                }
                // This trims everything older than the oldest registered shift. When no shifts are
                // registered, full stays at MinValue, so events from MinValue up to trimDateTime
                // are trimmed.
                full = DateTime.MinValue;
                if (full < empty)
                {
                    eventsRemoved += TrimEvents(full, empty, maximumPositionEventsToStore);
                }
            }
            return eventsRemoved;
        }

        /// <summary>
        /// Deletes all events after a given time
        /// </summary>
        /// <param name="clearTime">Time after which events should be removed</param>
        public void ClearEventsAfterGivenTime(DateTime clearTime)
        {
            try
            {
                // A window from clearTime to MaxValue with a limit of 0. It is still capped at the
                // start of the current shift by the private TrimEvents.
                TrimEvents(clearTime, DateTime.MaxValue, 0);
            }
            catch (Exception e)
            {
                MMTrace.TraceError("Error while clearing business model events: " + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Removes the events in the given time range from the model
        /// </summary>
        public void RemoveEventsFromModel(DateTime startTime, DateTime endTime)
        {
            try
            {
                TrimEvents(startTime, endTime, 0);
            }
            catch (Exception e)
            {
                MMTrace.TraceError("Error while clearing business model events: " + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Deletes all events over a given time range
        /// </summary>
        private long TrimEvents(DateTime startTrimWindow, DateTime endTrimWindow, int maximumPositionEventsToStore)
        {
            long totalRemoved = 0;
            long businessEventsRemoved = 0;
            try
            {
                // Never trim into the current shift
                Shift currentShift = CurrentShift;
                // The end of the window is clamped to the current shift's start. Every public trim
                // path, including ClearEventsAfterGivenTime with an end of MaxValue, therefore
                // leaves the current shift's events in place.
                if (currentShift != null && endTrimWindow > currentShift.ShiftStartDateTime)
                {
                    endTrimWindow = CurrentShift.ShiftStartDateTime;
                }

                foreach (IBusinessObject bo in AllBusinessObjects)
                {
                    businessEventsRemoved += ((BusinessObject)bo).TrimEvents(startTrimWindow, endTrimWindow, 
                                                                             maximumPositionEventsToStore);
                }

                // The processed-events count is taken before and after the rebuild. The difference
                // is the total removed, but only the business-object count is returned.
                totalRemoved = m_processedEventsCollection.Count;
                ReconstructProcessedEventsCollection();
                totalRemoved -= m_processedEventsCollection.Count;

                MMTrace.TraceInformation(TraceCategory.ApplicationWarning, totalRemoved + " events (" + businessEventsRemoved +
                    " business events) removed from the business model (Trim From: " + startTrimWindow + " to " + endTrimWindow + ")");
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error trimming events from the business model: " + e.ToString());
                MMTrace.TraceError(TraceCategory.ApplicationWarning, "Error trimming events from the business model: " + e.ToString());
            }
            return businessEventsRemoved;
        }

        #endregion

        #region IBusinessModelReader implementation

        /// <summary>
        /// Returns a pre sorted list of all shifts
        /// </summary>
        public void GetAllShifts(out List<Shift> shifts)
        {
            shifts = new List<Shift>();
            try
            {
                MMDebug.Assert(m_shiftRosterManager != null);
                m_shiftRosterManager.GetAllShifts(out shifts);
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, e.ToString());
                MMTrace.TraceError(TraceCategory.ApplicationWarning, "Error creating list of shifts: " + e.ToString());
            }
        }

        /// <summary>
        /// Queries the business model for shift rosters
        /// </summary>
        /// <param name="shiftRosters">All recognized shift rosters</param>
        public void GetShiftRosters(out List<ShiftRoster> shiftRosters)
        {
            try
            {
                m_shiftRosterManager.GetShiftRosters(out shiftRosters);
            }
            catch (Exception e)
            {
                MMTrace.TraceError(TraceCategory.ApplicationWarning, "Error obtaining shift rosters: " + e.ToString());
                MMDebug.Assert(false, e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Obtain shift definitions from the business model.
        /// </summary>
        /// <param name="shiftRosterCode">The shift roster for which to obtain shift definitions</param>
        /// <param name="shiftDefinitions">Returned shift definitions</param>
        public void GetShiftDefinitions(char shiftRosterCode, out List<ShiftDefinition> shiftDefinitions)
        {
            m_shiftRosterManager.GetShiftDefinitions(shiftRosterCode, out shiftDefinitions);
        }

        /// <summary>
        /// Uses the current shift roster
        /// </summary>
        public void GetShiftDefinitions(out List<ShiftDefinition> shiftDefinitions)
        {
            GetShiftDefinitions(CurrentShiftRosterCode, out shiftDefinitions);
        }

        /// <summary>
        /// The last shift that would have ended at the query DateTime.
        /// </summary>
        /// <returns>Null if the query DateTime is shift change time since that would more properly be
        /// described as the start of a new shift than the end of the last.</returns>
        public void GetLastEndedShift(DateTime queryDateTime, char rosterName, out Shift shift)
        {
            // Any failure is swallowed and the result is null, so the UI keeps running. Callers
            // cannot tell an error from "no shift".
            shift = null;
            try
            {
                m_shiftRosterManager.GetLastEndedShift(queryDateTime, rosterName, out shift);
            }
            catch (Exception) // Don't want any unexpected issue to shut down the UI.
            {
            }
        }

        /// <summary>
        /// The shift containing the query time
        /// </summary>
        /// <returns>Null if the query date time doesn't belong to a shift</returns>
        public void GetShift(DateTime queryDateTime, char rosterName, out Shift shift)
        {
            shift = null;
            try
            {
                m_shiftRosterManager.GetShift(queryDateTime, rosterName, out shift);
            }
            catch (Exception) // Don't want any unexpected issue to shut down the UI.
            {
            }
        }

        /// <summary>
        /// The last shift that would have ended at the query DateTime.
        /// </summary>
        /// <returns>Null if the query DateTime is shift change time since that would more properly be
        /// described as the start of a new shift than the end of the last.</returns>
        public void GetLastEndedShift(DateTime queryDateTime, out Shift shift)
        {
            shift = null;
            try
            {
                m_shiftRosterManager.GetLastEndedShift(queryDateTime, CurrentShiftRosterCode, out shift);
            }
            catch (Exception) // Don't want any unexpected issue to shut down the UI.
            {
            }
        }

        /// <summary>
        /// The shift containing the query time
        /// </summary>
        /// <returns>Null if the query date time doesn't belong to a shift</returns>
        public void GetShift(DateTime queryDateTime, out Shift shift)
        {
            shift = null;
            try
            {
                m_shiftRosterManager.GetShift(queryDateTime, CurrentShiftRosterCode, out shift);
            }
            catch (Exception) // Don't want any unexpected issue to shut down the UI.
            {
            }
        }

        /// <summary>
        /// The existing shift containing the current time
        /// </summary>
        public void GetCurrentShift(char shiftRosterCode, out Shift shift)
        {
            shift = null;
            m_shiftRosterManager.GetCurrentShift(shiftRosterCode, out shift);
        }

        /// <summary>
        /// Gets info associated with a shift
        /// </summary>
        /// <param name="shkey">Shkey of shift to get info for</param>
        /// <param name="shift">State information relevant for shift</param>
        /// <returns>true if shift exists</returns>
        public bool GetInfoForGivenShiftKey(string shkey, out Shift shift)
        {
            MMDebug.Assert(m_shiftRosterManager != null);
            shift = null;
            return m_shiftRosterManager.GetInfoForGivenShiftKey(shkey, out shift);
        }

        public void GetCurrentShift(out Shift shift)
        {
            GetCurrentShift(m_currentBMShiftRosterCode, out shift);
        }

        /// <summary>
        /// The existing shift containing the current time
        /// </summary>
        public Shift CurrentShift
        {
            get
            {
                Shift currentShift = null;
                GetCurrentShift(m_currentBMShiftRosterCode, out currentShift);
                return currentShift;
            }
        }

        /// <summary>
        /// Get all of the business model's current shifts
        /// </summary>
        public void GetAllCurrentShifts(out Dictionary<char, Shift> currentShifts)
        {
            currentShifts = new Dictionary<char, Shift>();

            // Get all rosters
            List<ShiftRoster> shiftRosters = null;
            GetShiftRosters(out shiftRosters);
            
            // For each shift roster, find it's current shift
            Shift currentShift = null;
            foreach (ShiftRoster sr in shiftRosters)
            {
                GetCurrentShift(sr.RosterCode, out currentShift);
                if (currentShift == null)
                {
                    // Every roster is expected to have a current shift. In release builds, rosters
                    // without one are left out of the dictionary.
                    MMDebug.Assert(false);
                    continue;
                }

                // Add to the list
                currentShifts.Add(sr.RosterCode, currentShift);
            }
        }


        /// <summary>
        /// The code for the shift roster currently in force. This defines which '
        /// shift will be returned by GetCurrentShift
        /// </summary>
        public char CurrentShiftRosterCode
        {
            get { return m_currentBMShiftRosterCode; }
            set { m_currentBMShiftRosterCode = value; }
        }

        /// <summary>
        /// Get the shift roster currently in force
        /// </summary>
        /// <param name="roster">Set to the current roster</param>
        /// <returns>false if no roster is in force</returns>
        public bool GetCurrentShiftRoster(out ShiftRoster roster)
        {
            return GetShiftRoster(this.CurrentShiftRosterCode, out roster);
        }

        /// <summary>
        /// Get the given shift roster
        /// </summary>
        /// <param name="rosterCode">Code for roster to get</param>
        /// <param name="roster">Roster object if function succeeds</param>
        /// <returns>False if the named roster is not in the model</returns>
        public bool GetShiftRoster(char rosterCode, out ShiftRoster roster)
        {
            roster = null;
            try
            {
                List<ShiftRoster> shiftRosters = null;
                GetShiftRosters(out shiftRosters);
                // This is a linear search; the first roster with a matching code wins.
                foreach (ShiftRoster sr in shiftRosters)
                {
                    if (sr.RosterCode == rosterCode)
                    {
                        roster = sr;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                string error = "Error obtaining Shift Roster: " + e.ToString();
                MMDebug.Assert(false, error);
                MMTrace.TraceError(TraceCategory.ApplicationWarning, error);
                throw;
            }
        }

        #endregion

        #region IBusinessModelAsyncQueryStore implementation

        /// <summary>
        /// Registers a shift start event with the business model
        /// </summary>
        /// <param name="shiftStart"></param>
        public void AddShiftStartEvent(ShiftStartBusinessEvent shiftStart)
        {
            try
            {
                MMTrace.TraceInformation("Shift event received: Shift Start: " +
                    shiftStart.EventDateTime.ToLongDateString(), TraceCategory.ApplicationWarning);

                // pendingShift is captured here but not used in this method.
                Shift pendingShift = CurrentShift;
                lock (m_shiftRosterManager)
                {
                    // Any earlier copy with the same hash is removed first, so an edited or resent
                    // shift start replaces the old one instead of adding a second.
                    m_shiftRosterManager.RemoveEvent(shiftStart.EventHashCode);
                    m_shiftRosterManager.AddShiftStartEvent(shiftStart);
                }

                NotifyBusinessObjectsThatShiftHasChanged(shiftStart.EventDateTime, shiftStart.ShiftRosterCode, false,
                    shiftStart.IsEditedEvent, shiftStart.IsLocallyGeneratedEvent);

                // Data acquisition doesn't notify for shift starts more than 14 hours old
                if (m_applicationID != "DATAACQUISITION" ||
                    !(shiftStart.EventDateTime.AddHours(14) < DateTime.Now))
                {
                    if (null != m_onShiftInformationChanged)
                    {
                        foreach (EventVoidDelegate shiftEventDelegate in m_onShiftInformationChanged.GetInvocationList())
                        {
                            // BeginInvoke runs each handler asynchronously, so a slow or failing
                            // listener does not block or break this call.
                            shiftEventDelegate.BeginInvoke(null, null);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError(TraceCategory.ApplicationWarning, "Error adding shiftstart event: " + e.ToString());
                MMDebug.Assert(false);
                throw;
            }
        }

        public void AddSystemAttributeValueChange(AttributeValueEvent attributeEvent)
        {
            lock (m_systemLevelAttributes)
                m_systemLevelAttributes.AddAttributeValueEvent(attributeEvent);
        }

        public bool GetAttributeValue(DateTime queryTime, string attributeName, out double attributeValue)
        {
            object val = null;
            bool retVal = m_systemLevelAttributes.GetAttributeValue(queryTime, attributeName, out val);
            try
            {
                // A value that cannot be converted gives 0 and false, even when the attribute was
                // found. A null value converts to 0 and keeps the lookup result.
                attributeValue = Convert.ToDouble(val);
            }
            catch
            {
                attributeValue = 0;
                retVal = false;
            }

            return retVal;
        }

        public bool GetMeasureDefinition(string measureCode, out BMMeasureDefinition measureDefinition)
        {
            try
            {
                IDataTokenReferenceGroup refGroup = GetCachedDataTokenGroup("MEASURE");
                measureDefinition = null;
                if (refGroup == null)
                {
                    MMDebug.Assert(false, "No measure reference group defined");
                    return false;
                }

                IDataToken dataToken = null;
                if (refGroup.GetTokenObject(measureCode, out dataToken))
                {
                    // Get measure info
                    string description = "";
                    string abbreviation = "";
                    string measureType = "";
                    double decimalPlaces = 0;
                    // These are the defaults if the token lacks the attribute. The getter writes 0
                    // for a missing attribute, so the three whose default is not 0 are read
                    // through value and kept only when found.
                    double maximumValue = double.MaxValue;
                    double minimumValue = double.MinValue;
                    double defaultValue = 0;
                    double multiplier = 1;
                    double validateAgainstCalendarHours = 0;
                    double value = 0;
                    ConvertCodeToDescriptionAbbreviation("MEASURE", measureCode, out description, out abbreviation);
                    dataToken.GetAttributeValue("MeasureType", out measureType);
                    dataToken.GetAttributeValue("DecimalPlaces", out decimalPlaces);
                    if (dataToken.GetAttributeValue("Multiplier", out value)) multiplier = value;
                    if (dataToken.GetAttributeValue("MaximumValue", out value)) maximumValue = value;
                    if (dataToken.GetAttributeValue("MinimumValue", out value)) minimumValue = value;
                    dataToken.GetAttributeValue("DefaultValue", out defaultValue);
                    dataToken.GetAttributeValue("ValidateAgainstCalendarHours", out validateAgainstCalendarHours);
                    // Decimal places are stored as a double and rounded by Convert.ToInt32.
                    // ValidateAgainstCalendarHours counts only when it equals exactly 1.
                    measureDefinition = new BMMeasureDefinition(measureCode, description, abbreviation, Convert.ToInt32(decimalPlaces),
                        maximumValue, minimumValue, defaultValue, multiplier, measureType, (validateAgainstCalendarHours == 1));
                }
                else
                {
                    MMTrace.TraceWarning("BusinessModel.GetMeasureDefinition: No measure object found");
                    return false;
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError(TraceCategory.ApplicationWarning, "Error obtaining measure definition: " + e.ToString());
                MMDebug.Assert(false);
                throw;
            }

            return true;
        }

        /// <summary>
        /// Registers a shiftend event with the business model
        /// </summary>
        /// <param name="shiftEnd"></param>
        public void AddShiftEndEvent(ShiftEndBusinessEvent shiftEnd)
        {
            try
            {
                // We use the current shift to notify DA listeners what the outgoing shift was. Only do that
                // when the shift has really changed because WIAS already notifies for all shift end events
                Shift pendingShift = CurrentShift;
                
                lock(m_shiftRosterManager)
                    m_shiftRosterManager.AddShiftEndEvent(shiftEnd);
                
                NotifyBusinessObjectsThatShiftHasChanged(shiftEnd.EventDateTime, shiftEnd.ShiftRosterCode, false,
                    shiftEnd.IsEditedEvent, shiftEnd.IsLocallyGeneratedEvent);

                // Only notify that shift has changed if the shift has actually changed. If this shift end didn't actually
                // do anything then don't notify. (In the DA we don't care about new shifts in the server's timezone - we
                // just care about change of our own shift)
                if (CurrentShift != pendingShift && null != m_onCurrentShiftEnded && pendingShift != null)
                {
                    Shift shift = null;
                    lock (m_shiftRosterManager)
                    {
                        // The outgoing shift is looked up again by key so that listeners receive
                        // the version that includes the end event just added.
                        m_shiftRosterManager.GetInfoForGivenShiftKey(pendingShift.GetShiftKey(), out shift);
                    }
                    if (shift != null)
                    {
                        foreach (OnShiftChangedDelegate shiftEventDelegate in m_onCurrentShiftEnded.GetInvocationList())
                        {
                            shiftEventDelegate.BeginInvoke(shift, null, null);
                        }
                    }
                }

                if (null != m_onShiftInformationChanged)
                {
                    foreach (EventVoidDelegate shiftEventDelegate in m_onShiftInformationChanged.GetInvocationList())
                    {
                        shiftEventDelegate.BeginInvoke(null, null);
                    }
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError(TraceCategory.ApplicationWarning, "Error adding shiftend event: " + e.ToString());
                MMDebug.Assert(false);
                throw;
            }
        }

        #endregion
    }   
    #endregion
}
