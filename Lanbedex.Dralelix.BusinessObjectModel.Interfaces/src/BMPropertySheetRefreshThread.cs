using System;



using System.Threading;



namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>

    /// Internal client thread class to poll/refresh property sheet key information

    /// (For BM only that is required to be polled)

    /// </summary>

    internal class BMPropertySheetRefreshThread

    {

        /// <summary>

        /// Constructor

        /// </summary>

        /// <param name="intervalMilliseconds">The polling interval</param>

        /// <param name="propSheet">The property sheet to refresh</param>

        public BMPropertySheetRefreshThread(int intervalMilliseconds, BMPropertySheet propSheet)

        {

            m_intervalMilliseconds = intervalMilliseconds;

            // Intervals under 5000 ms, zero and negative values included, are raised to 5000. For
            // example, 1000 becomes 5000.
            if (m_intervalMilliseconds < 5000)

            {

                m_intervalMilliseconds = 5000;  //Minimum polling of 5 seconds

            }

            m_propertySheet = propSheet;

        }



        /// <summary>

        /// Start's polling

        /// </summary>

        public void StartPolling()

        {

            m_polling = !m_waitObject.WaitOne(0, false);



            // This loop blocks the calling thread until StopPolling is called, so it must run on
            // its own thread.
            while (m_polling)

            {

                try

                {

                    // Refresh errors are swallowed so that one failed refresh does not end
                    // polling.
                    m_propertySheet.RefreshAllData();

                }

                catch (Exception) { }



                // The wait ends early when StopPolling signals, so the loop exits without sitting
                // out the full interval.
                if (m_waitObject.WaitOne(m_intervalMilliseconds, false))
                    m_polling = false;

            }

        }



        /// <summary>

        /// Stop's polling

        /// </summary>

        public void StopPolling()

        {

            m_polling = false;



            // The event is never reset, so after one stop a later StartPolling returns without
            // polling.
            m_waitObject.Set();

        }



        /// <summary>
        /// The flag is not volatile, and the wait handle is what wakes the loop after a stop.
        /// </summary>
        private bool m_polling;

        //Polling interval in milliseconds (min of 5000ms)

        private int m_intervalMilliseconds = 20000;



        private BMPropertySheet m_propertySheet;

        private ManualResetEvent m_waitObject = new ManualResetEvent(false);



    }

}
