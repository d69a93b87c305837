#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;

#endregion Using Directives

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// Thread responsible for manufacturing View Shift Start events periodically once per minute.
    /// </summary>
    public class AutomatedShiftStartThread
    {

        /// <summary>
        /// The reference date stays at MaxValue until definitions are submitted. Until then the
        /// historic check starts after now and finds nothing.
        /// </summary>
        public AutomatedShiftStartThread(IEventPacketFactory eventFactory, BusinessModel businessModel)
        {
            m_eventPacketFactory = eventFactory;
            m_autoStartShiftDefinitions = new List<ShiftDefinition>();
            m_referenceVersionDate = DateTime.MaxValue;
            m_businessModel = businessModel;
            m_threadYieldSentinel = new ManualResetEvent(false);
            m_pendingUpdateOfHistoricShifts = 0;
        }

        /// <summary>
        /// Runs on the calling thread until StopPolling is called. An error in one pass is traced
        /// and the loop carries on to the next minute.
        /// </summary>
        public void StartPolling()
        {
            m_polling = true;

            try
            {
                while (m_polling)
                {
                    try
                    {
                        // The flag is cleared before the historic check runs, so definitions
                        // submitted during the check schedule another run. While the model cannot
                        // accept events the request stays pending.
                        if (Interlocked.Read(ref m_pendingUpdateOfHistoricShifts) > 0 &&             // Note:  Need this to be atomic read and decrement, or process it once for each event packet processing thread.
                            m_businessModel.CanAcceptEvents )
                        {
                            Interlocked.Exchange(ref m_pendingUpdateOfHistoricShifts,0);

                            CheckHistoricShifts();
                        }

                        // The window runs from 5 minutes before now to 5 minutes after. Each start
                        // time therefore falls in about ten consecutive one-minute passes. The
                        // existence check in SubmitShiftStartEventIfRequired stops repeated
                        // submissions.
                        DateTime startDate = DateTime.Now.AddMilliseconds(-300000);  // 5 minutes in the past (milliseconds)
                        DateTime endDate = DateTime.Now.AddMilliseconds(300000);    // 5 minutes in the future (milliseconds)

                        SortedList<DateTime, ShiftDefinition> shiftDefinitionsWithinAcceptablePeriod = null;

                        // Create a bunch of dates representing all possible shift start times on all days between startDate and endDate
                        ConstructPossibleShiftStartTimes(startDate, endDate, out shiftDefinitionsWithinAcceptablePeriod);


                        foreach(KeyValuePair<DateTime, ShiftDefinition> shiftDef in shiftDefinitionsWithinAcceptablePeriod)
                        {
                            SubmitShiftStartEventIfRequired(shiftDef.Key, shiftDef.Value);                            
                        }
                    }
                    catch (Exception exception)
                    {
                        // Trace the error
                        MMTrace.TraceError("Error checking automated shift start: " + exception.ToString());
                    }

                    // Yield for 1 minute (or until thread sentinel is signaled)
                    m_threadYieldSentinel.WaitOne(60000, false);
                }

            }
            catch (Exception)
            {
                // Thread is being aborted
            }       
        }

        public void StopPolling()
        {
            // Setting the event ends the one-minute wait at once, so the loop sees m_polling false
            // without waiting out the minute.
            m_polling = false;
            // wake up the thread if it's doing its once per minute yield
            m_threadYieldSentinel.Set();
        }

        /// <summary>
        /// Replaces the whole list under its lock and keeps only definitions marked for automatic
        /// shift start. The increment then asks the polling loop for a historic check.
        /// </summary>
        public void SubmitShiftDefinitions(DateTime referenceVersionDate, List<ShiftDefinition> newShiftDefinitions)
        {
            try
            {
                lock (m_autoStartShiftDefinitions)
                {
                    m_referenceVersionDate = referenceVersionDate;

                    m_autoStartShiftDefinitions.Clear();
                    foreach(ShiftDefinition newShift in newShiftDefinitions)
                    {
                        if (newShift.AutomaticShiftStart)
                        {
                            m_autoStartShiftDefinitions.Add(newShift);
                        }
                    }

                }

                Interlocked.Increment(ref m_pendingUpdateOfHistoricShifts);
            }
            catch (Exception exception)
            {
                MMDebug.Assert(false, exception.ToString());
                MMTrace.TraceError("Error submitting shift definitions to automatic shift start thread: " + exception.ToString());
            }
        }

        /// <summary>
        /// Example: for a window from 23:57 to 00:07 the next day, both midnights are listed. A
        /// shift starting at 00:00 then yields 00:00 on the first day, which is out of range, and
        /// 00:00 on the second day, which is kept. Two definitions with the same time of day are
        /// both kept, each under its own entry.
        /// </summary>
        private void ConstructPossibleShiftStartTimes(DateTime startDate, DateTime endDate, out SortedList<DateTime, ShiftDefinition> possibleShiftStartEventTimes)
        {
            possibleShiftStartEventTimes = new SortedList<DateTime, ShiftDefinition>(new DuplicateTimeComparer());

            // Set to the midnight of the start date
            DateTime runningDate = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0);

            // Create a list of dates spanning all possible shift start times on all days between startDate and endDate
            List<DateTime> allDatesInPeriod = new List<DateTime>();
            // Includes the end date's own day, so start times just after midnight are covered.
            while (runningDate <= endDate)
            {
                allDatesInPeriod.Add(runningDate);

                runningDate = runningDate.AddDays(1);
            }

            // Combine these with all possible shift slots.  In multishift situations, we'll have multiple potential shift start times
            // on each calendar day.
            DateTime aggregateDate;
            lock (m_autoStartShiftDefinitions)
            {
                aggregateDate = DateTime.MaxValue;

                foreach (ShiftDefinition possibleShift in m_autoStartShiftDefinitions)
                {
                    foreach (DateTime possibleDate in allDatesInPeriod)
                    {
                        aggregateDate = new DateTime(possibleDate.Year, possibleDate.Month, possibleDate.Day,
                                                     possibleShift.ScheduledShiftStart.Hour, possibleShift.ScheduledShiftStart.Minute, possibleShift.ScheduledShiftStart.Second);
                        if (aggregateDate >= startDate && aggregateDate <= endDate)
                        {
                            // Within range
                            possibleShiftStartEventTimes.Add(aggregateDate, possibleShift);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Covers the range from the later of ten days ago and the reference version date up to
        /// now. Errors are traced here and do not reach the polling loop.
        /// </summary>
        private void CheckHistoricShifts()
        {
            DateTime startDate = DateTime.MaxValue;
            try
            {
                // Look back at previous 10 days
                startDate = DateTime.Now.AddDays(-10);


                // Can't look back past reference version
                if (startDate < m_referenceVersionDate)
                    startDate = m_referenceVersionDate;

                SortedList<DateTime, ShiftDefinition> allPossibleShiftStartEvents = null;

                // Construct all possible shift start times in the specified range
                ConstructPossibleShiftStartTimes(startDate, DateTime.Now, out allPossibleShiftStartEvents);

                // Iterate all possible shift start times in the specified range
                foreach (KeyValuePair<DateTime, ShiftDefinition> shiftDef in allPossibleShiftStartEvents)
                {
                    // Manufacture any historic start shift events that should have been manufactured but weren't.
                    SubmitShiftStartEventIfRequired(shiftDef.Key, shiftDef.Value);
                }

            }
            catch (Exception exception)
            {
                MMDebug.Assert(false, exception.ToString());
                MMTrace.TraceError("Error checking historic shift allocations in automatic shift start thread: " + exception.ToString());
            }
        }

        /// <summary>
        /// Exceptions go to the caller's handler.
        /// </summary>
        private void SubmitShiftStartEventIfRequired(DateTime shiftStartTime, ShiftDefinition shiftDef)
        {
            try
            {
                if (!m_businessModel.CanAcceptEvents)
                {
                    return;     // Bail.  Fairly expensive operation to submit.  Don't need to be perfectly synchronised.
                }
                // Existence is matched on time, roster code and shift number, so overlapping
                // windows and historic checks never create the same start twice.
                if (!m_businessModel.DoesShiftStartEventExistAtGivenTime(shiftStartTime, shiftDef.RosterCode, shiftDef.ShiftNumber))
                {
                    MMTrace.TraceInformation(TraceCategory.ExceptionalEvent, "Automated shift start.  Calendar time: " + DateTime.Now.ToShortTimeString() + ". Shift Start time: " + shiftDef.ScheduledShiftStart.ToString());
                    EventPacket shiftStartEventPacket = m_eventPacketFactory.System.CreateSystemShiftStartEvent("AutoShiftStart", shiftStartTime, shiftDef.RosterCode, shiftDef.ShiftNumber, "Z");
           
                    // Submit the event
                    m_businessModel.SubmitEventPacket(shiftStartEventPacket);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        IEventPacketFactory m_eventPacketFactory;
        BusinessModel m_businessModel;

        // List of all shift definitions in the dig system with AutomaticShiftStart == TRUE
        List<ShiftDefinition> m_autoStartShiftDefinitions;

        DateTime m_referenceVersionDate;

        ManualResetEvent m_threadYieldSentinel;

        long m_pendingUpdateOfHistoricShifts;

        bool m_polling;

        /// <summary>
        /// Orders by time but never reports two times as equal, so entries sharing a time are all kept.
        /// </summary>
        private class DuplicateTimeComparer : IComparer<DateTime>
        {
            public int Compare(DateTime x, DateTime y)
            {
                int result = x.CompareTo(y);
                return result == 0 ? 1 : result;
            }
        }
    }
}
