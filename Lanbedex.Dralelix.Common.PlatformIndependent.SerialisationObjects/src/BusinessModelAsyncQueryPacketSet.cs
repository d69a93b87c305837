/*
 * Holds a batch of query packets in an untyped ArrayList and records when the batch was put on a
 * queue. Callers read and set that time through DateAddedToQueue.
 */
using System;
using System.Collections;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
	/// <summary>
	/// Summary description for BusinessModelAsyncQueryPacketSet.
	/// </summary>
	public class BusinessModelAsyncQueryPacketSet : ArrayList
	{

        /// <summary>
        /// Stays DateTime.MinValue until a caller assigns DateAddedToQueue.
        /// </summary>
        private DateTime m_dateAddedToQueue = DateTime.MinValue;
        public DateTime DateAddedToQueue
        {
            get
            {
                return m_dateAddedToQueue;
            }
            set
            {
                m_dateAddedToQueue = value;
            }
        }
		public BusinessModelAsyncQueryPacketSet() : base ()
		{
		}
	}
}
