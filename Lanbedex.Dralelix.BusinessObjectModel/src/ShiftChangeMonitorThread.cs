/*
 * Polls the business model every ten seconds for a change of current shift on each known roster.
 * When it sees one, it calls NotifyThatCurrentShiftHasChanged with the new and previous shift.
 * StartPolling runs the loop on the calling thread until StopPolling clears the flag and wakes the
 * wait. The roster-to-last-shift dictionary is shared with SubmitKnownRosters, and both lock on
 * the dictionary itself. When the dictionary is empty, it is seeded from the model's shift
 * rosters.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;


namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public class ShiftChangeMonitorThread
    {
        private BusinessModel m_businessModel;
        /// <summary>
        /// Last shift reported per roster code. Null means none has been reported yet, so the first
        /// current shift seen for a roster counts as a change.
        /// </summary>
        private Dictionary<char, Shift> m_lastKnownShiftByRoster;
        /// <summary>
        /// Never reset, so once StopPolling sets it every later wait returns at once.
        /// </summary>
        private ManualResetEvent m_threadYieldSentinel;
        private bool m_polling;

        public ShiftChangeMonitorThread(BusinessModel businessModel)
        {
            m_lastKnownShiftByRoster = new Dictionary<char, Shift>();
            m_businessModel = businessModel;
            m_threadYieldSentinel = new ManualResetEvent(false);
        }

        public void StartPolling()
        {      
            bool currentShiftisDifferent = false;
            m_polling = true;   
            try
            {
                while (m_polling)
                {
                    try
                    {
                        // Held for the whole pass, so SubmitKnownRosters waits until the checks
                        // and notifications are done. Notifications run inside this lock.
                        lock (m_lastKnownShiftByRoster)
                        {
                            // With no rosters known, they are loaded from the shift object. An
                            // empty roster list leaves the dictionary empty, and the load is
                            // retried on the next pass.
                            if (m_lastKnownShiftByRoster.Count == 0)
                            {
                                List<ShiftRoster> shiftRosters = null;
                                m_businessModel.ShiftObject.GetShiftRosters(out shiftRosters);
                                foreach (ShiftRoster shiftRoster in shiftRosters)
                                {
                                    m_lastKnownShiftByRoster.Add(shiftRoster.RosterCode, null);
                                }
                            }

                            Shift currentShift = null;
                            Shift lastKnownShift = null;
                            // Keys are copied because the loop writes entries back into the
                            // dictionary while walking them.
                            List<char> keyList = new List<char>(m_lastKnownShiftByRoster.Keys);
                            foreach (char key in keyList)
                            {
                                m_businessModel.GetCurrentShift(key, out currentShift);
                                lastKnownShift = m_lastKnownShiftByRoster[key];

                                // A change means null to a shift, a shift to null, or two shifts
                                // that differ in number, start time or roster code. For example,
                                // last known shift 1 starting at 06:00 and current shift 2
                                // starting at 18:00 is a change. The same shift fetched again as a
                                // new object is not.
                                currentShiftisDifferent = false;
                                if (lastKnownShift == null)
                                {
                                    currentShiftisDifferent = (currentShift != null);
                                }
                                else if (currentShift == null)
                                {
                                    currentShiftisDifferent = (lastKnownShift != null);
                                }
                                else
                                {
                                    currentShiftisDifferent = ((currentShift.ShiftNumber != lastKnownShift.ShiftNumber)
                                        || (currentShift.ShiftStartDateTime != lastKnownShift.ShiftStartDateTime)
                                        || (currentShift.RosterCode != lastKnownShift.RosterCode));
                                }

                                if (currentShiftisDifferent)
                                {
                                    // Notifies before recording, so the previous shift passed
                                    // along is the one last reported for this roster.
                                    m_businessModel.NotifyThatCurrentShiftHasChanged(currentShift, lastKnownShift);
                                    m_lastKnownShiftByRoster[key] = currentShift;
                                }
                                
                            }   
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure in one pass is asserted and traced, and polling continues
                        // after the usual wait.
                        MMDebug.Assert(false, e.ToString());
                        MMTrace.TraceError("Error checking for current shift change event: " + e.ToString());
                    }

                    // Waits up to ten seconds, returning early when StopPolling sets the event.
                    m_threadYieldSentinel.WaitOne(10000, false);
                }
            }
            catch (Exception)
            {
                // Nothing we can do here.
            }     
        }

        public void StopPolling()
        {
            // The flag is cleared before the event is set, so the woken loop sees it and exits. A
            // pass already running finishes first.
            m_polling = false;
            m_threadYieldSentinel.Set();
        }

        /// <summary>
        /// Brings the key set in line with rosterCodes. New codes start with no known shift,
        /// unlisted codes are dropped along with their last shift, and codes already present keep
        /// theirs. Duplicates in the list are ignored. An empty list clears the dictionary, which
        /// the next poll then reseeds from the shift object.
        /// </summary>
        public void SubmitKnownRosters(List<char> rosterCodes)
        {
            try
            {
                lock (m_lastKnownShiftByRoster)
                {
                    foreach (char roster in rosterCodes)
                    {
                        if (!m_lastKnownShiftByRoster.ContainsKey(roster))
                        {
                            m_lastKnownShiftByRoster.Add(roster, null);
                        }
                    }

                    // Removals are collected first because removing keys while enumerating the
                    // dictionary would throw.
                    List<char> removeKeyList = new List<char>();
                    foreach (char roster in m_lastKnownShiftByRoster.Keys)
                    {
                        if (!rosterCodes.Contains(roster))
                        {
                            removeKeyList.Add(roster);
                        }
                    }

                    foreach (char roster in removeKeyList)
                    {
                        if (m_lastKnownShiftByRoster.ContainsKey(roster))
                        {
                            m_lastKnownShiftByRoster.Remove(roster);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A null list or any other error is asserted and traced, not thrown to the caller.
                MMDebug.Assert(false, e.ToString());
                MMTrace.TraceError("Error submitting roster codes to shift change thread: " + e.ToString());
            }
        }
    }
}
