/*
 * Delivers pending business-model change notifications by polling on whichever thread calls
 * StartPolling, which blocks until StopPolling is called from another thread. Each poll asks the
 * BusinessModel for one object's pending batch. It raises every notification in the batch on that
 * object individually, then raises them again together as one bulk notification. When nothing is
 * pending it waits on a reset event for 10 ms or 500 ms, and StopPolling signals that event so the
 * wait ends at once. HasThreadFinished reports when the loop has exited.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    class BusinessModelNotificationThread
    {
        bool m_polling;
        BusinessModel m_businessModel;
        bool m_threadHasFinished;
        /// <summary>
        /// The event stays unset while polling, so WaitOne acts as a sleep that can be interrupted.
        /// StopPolling sets it.
        /// </summary>
        ManualResetEvent m_pollingWaitObject;
        
        //using small sleep quickens up querying for changes - but is more intensive on the CPU..
        //Would be better if we had some more intersting synchronisation alternatives.. but we don't
        // at the moment.
        bool m_smallSleep;
        
        public BusinessModelNotificationThread(BusinessModel bm, bool smallSleep)
        {
            m_pollingWaitObject = new ManualResetEvent(false);
            m_businessModel = bm;
            m_polling = false;
            // Starts as true so that an instance which was never started reports itself as
            // finished.
            m_threadHasFinished = true;
            m_smallSleep = smallSleep;
        }

        public void StopPolling()
        {
            // The flag is cleared before the event is set, so the woken loop sees m_polling as
            // false at its next check and exits.
            m_polling = false;
            m_pollingWaitObject.Set();
        }

        public void StartPolling()
        {
            m_threadHasFinished = false;
            m_polling = true;
            BusinessObject currentBO = null;
            List<Interfaces.BusinessModelChangeNotification> dohcs = null;

            Interfaces.BusinessModelBulkChangeNotification bulkChangeNotification = null;
            
            try
            {
                while (m_polling)
                {
                    try
                    {
                        // A true result supplies one object and its pending notifications. False
                        // means nothing is pending, which leads to the wait below.
                        if (m_businessModel.GetPendingChangeNotifications(out currentBO, out dohcs))
                        {
                            bulkChangeNotification = new Interfaces.BusinessModelBulkChangeNotification();
                            foreach (Interfaces.BusinessModelChangeNotification changeNotification in dohcs)
                            {
                                // Dispatch the change notification - do the individual first - then bung it into the bulk mode for reference
                                currentBO.RaiseNotification(changeNotification);
                                bulkChangeNotification.AddNotification(changeNotification);
                            }

                            // Dispatch the bulk mode
                            currentBO.RaiseBulkNotification(bulkChangeNotification);
                        }
                        else
                        {
                            if (m_smallSleep)
                            {
                                // The wait times out after 10 ms, or returns early once
                                // StopPolling has signalled the event.
                                m_pollingWaitObject.WaitOne(10, false);
                            }
                            else
                            {
                                m_pollingWaitObject.WaitOne(500, false);
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        // A failing batch is logged and asserted, and the loop then keeps polling.
                        MMTrace.TraceError("Error in BM notification thread: " + err.ToString());
                        MMDebug.Assert(false);
                    }
                }
            }
            catch (Exception err)
            {
                MMTrace.TraceError("Notification thread failed: " + err.ToString());
            }

            // Reached both after a normal stop and after the outer catch, so HasThreadFinished
            // turns true either way.
            m_threadHasFinished = true;
        }
        
        public bool HasThreadFinished
        {
            get { return m_threadHasFinished; }
        }
    }
}
