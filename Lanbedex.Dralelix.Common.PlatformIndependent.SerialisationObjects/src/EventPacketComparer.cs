namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// Element comparer for EventPacket
    /// </summary>
    public class EventPacketComparer : IComparer<EventPacket>
    {
        /// <summary>
        /// List of sort by method types
        /// </summary>
        public enum SortByMethod
        {
            /// <summary>
            /// Sort method DateTime
            /// </summary>
            DateTime = 0,

            /// <summary>
            /// Sort method key
            /// </summary>
            Key = 1
        }

        #region Global Variables
        /// <summary>
        /// Sort by method type
        /// </summary>
        private SortByMethod m_sortByMethod;
        #endregion

        #region Constructors & Methods
        /// <summary>
        /// Initializes a new instance of the EventPacketComparer class.
        /// </summary>
        /// <param name="sortByMethod">Sort by method</param>
        public EventPacketComparer(EventPacketComparer.SortByMethod sortByMethod)
        {
            // The sort mode is fixed for the life of the comparer; there is no setter.
            m_sortByMethod = sortByMethod;
        }

        /// <summary>
        /// Compares x to y
        /// </summary>
        /// <param name="x">x argument</param>
        /// <param name="y">y argument</param>
        /// <returns>Conparison result</returns>
        public int Compare(EventPacket x, EventPacket y)
        {
            // DateTime mode orders by event time and breaks ties on the event sequence, so packets
            // stamped with the same time still come out in a fixed order.
            switch (m_sortByMethod)
            {
                case SortByMethod.DateTime:
                    int retVal = x.EventTime.CompareTo(y.EventTime);
                    if (retVal == 0)
                    {
                        return x.EventSequence.CompareTo(y.EventSequence);
                    }
                    else
                    {
                        return retVal;
                    }

                // Key mode orders on the event key alone.
                case SortByMethod.Key:
                    return x.EventKey.CompareTo(y.EventKey);
            }
            
            // Reached only when the stored mode is neither named value, for example an integer
            // cast to SortByMethod; such a comparer then sorts by key.
            return x.EventKey.CompareTo(y.EventKey);
        }
        #endregion
    }
}
