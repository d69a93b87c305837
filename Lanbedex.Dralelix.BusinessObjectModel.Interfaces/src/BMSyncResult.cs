using System;
using System.Collections.Generic;
using System.Linq;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System.Runtime.Serialization;
using System.IO;
using Lanbedex.Dralelix.Common.PlatformIndependent;
namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// A BMSyncResult is a specialised data transfer object that is passed between a BusinessModel Server and
    /// a Client to syncronise the state of the client at this point in time. It does not represent
    /// a complete state, but more a incremental one.
    /// </summary>
    [Serializable]
    public class BMSyncResult
    {
#region member data
        /// <summary>
        /// The time the result was received from the server - dataTimeMinimum if not known.
        /// </summary>
        private DateTime m_timeReceived;

        /// <summary>
        /// The shift representing the state of this result.
        /// </summary>
        private Shift m_shift;

        /// <summary>
        /// The client request that is being satisfied by this result.
        /// </summary>
        private ClientRequestId m_clientRequestId;

        /// <summary>
        /// The list of equipment states that are some subset of the set of match current equipment states matching the client requests associated shift.
        /// </summary>
        private List<BusinessModelRealTimeSyncTransport> m_currentStates;

        /// <summary>
        /// The list of shift start business event that should be added to the local repository.
        /// </summary>
        private List<ShiftStartBusinessEvent> m_shiftStartEvents;

        /// <summary>
        /// The list of shift end business event that should be added to the local repository.
        /// </summary>
        private List<ShiftEndBusinessEvent> m_shiftEndEvents;


        /// <summary>
        /// A collection of those events that have been deleted/are no longer on the sender that were on the requestor.
        /// </summary>
        private List<long> m_deletedHashCodes;


#endregion

#region properties
        /// <summary>
        /// DateTime.MinValue here means the receive time is not known.
        /// </summary>
        public DateTime TimeReceived
        {
            get { return m_timeReceived; }
            set { m_timeReceived = value; }
        }

        public Shift Shift
        {
            get { return m_shift; }
            set { m_shift = value; }
        }

        public ClientRequestId ClientRequest
        {
            get { return m_clientRequestId; }
            set { m_clientRequestId = value; }
        }

        /// <summary>
        /// Exposes the live list; callers can add to it directly, bypassing any AddStateToResult
        /// logic.
        /// </summary>
        public List<BusinessModelRealTimeSyncTransport> CurrentStates
        {
            get { return m_currentStates; }
        }

        public List<ShiftStartBusinessEvent> ShiftStartEvents
        {
            get { return m_shiftStartEvents; }
        }
        public List<Int64> DeletedHashCodes
        {
            get { return m_deletedHashCodes; }
        }

        public List<ShiftEndBusinessEvent> ShiftEndEvents
        {
            get { return m_shiftEndEvents; }
        }

#endregion

#region constructors

        /// <summary>
        /// The defaultShift built here is never assigned, so m_shift stays null after this
        /// constructor, unlike the two-argument constructor.
        /// </summary>
        public BMSyncResult()
        {
            m_currentStates = new List<BusinessModelRealTimeSyncTransport>();
            m_clientRequestId = new ClientRequestId();
            m_timeReceived = DateTime.MinValue;
            Shift defaultShift = new Shift(DateTime.MinValue, DateTime.MinValue, ' ', 0, null, "");
            m_shiftEndEvents = new List<ShiftEndBusinessEvent>();
            m_shiftStartEvents = new List<ShiftStartBusinessEvent>();
            m_deletedHashCodes = new List<long>();
        }


        public BMSyncResult(DateTime timeReceived, Shift currentShift)
        {
            m_currentStates = new List<BusinessModelRealTimeSyncTransport>();
            this.m_timeReceived = timeReceived;

            // A null shift is replaced by a placeholder spanning DateTime.MinValue to
            // DateTime.MinValue, so Shift is never null after this constructor.
            if (currentShift == null)
            {
              Shift = new Shift(DateTime.MinValue, DateTime.MinValue, ' ', 0, null, "");    
            }
            else
            {
                m_shift = currentShift;
            }
            m_clientRequestId = new ClientRequestId();
            m_shiftEndEvents = new List<ShiftEndBusinessEvent>();
            m_shiftStartEvents = new List<ShiftStartBusinessEvent>();
            m_deletedHashCodes = new List<long>();
        }

#endregion
        /// <summary>
        /// Add the deleted event to the collection
        /// </summary>
        public void AddDeletedEvent(long hashcode)
        {
            // Duplicate hash codes are dropped; this is a linear scan, so adding n codes costs
            // O(n²).
            if (!m_deletedHashCodes.Contains(hashcode))
            {
                m_deletedHashCodes.Add(hashcode);
            }
        }

        public void AddStateToResult(BusinessModelRealTimeSyncTransport state)
        {
            m_currentStates.Add(state);
        }

        public List<BusinessModelRealTimeSyncTransport> GetCurrentStates()
        {
            return m_currentStates;
        }

        public void AddShiftStartEvent(ShiftStartBusinessEvent startEvent)
        {
            // Contains uses IBusinessEvent.Equals, so a start event with the same event time and
            // hash code as one already held is skipped.
            if(!m_shiftStartEvents.Contains(startEvent))
                m_shiftStartEvents.Add(startEvent);
        }

        public void AddShiftEndEvent(ShiftEndBusinessEvent endEvent)
        {
            if (!m_shiftEndEvents.Contains(endEvent))
                m_shiftEndEvents.Add(endEvent);
        }


#region IComputeBD Methods
    /// <summary>
    /// The write order is request id, time, shift, then each list as a count followed by its items;
    /// DeserialiseInternalData must read in exactly this order.
    /// </summary>
    public  void SerialiseInternalData(System.Runtime.Serialization.IFormatter parent, Stream stream)
    {
        try
        {
            //will produce a binary chain from the last data
            parent.Serialize(stream, this.m_clientRequestId);
            parent.Serialize(stream, this.m_timeReceived);
            parent.Serialize(stream, this.m_shift);

            #region shiftStart events
            parent.Serialize(stream, this.m_shiftStartEvents.Count);
            foreach (ShiftStartBusinessEvent s in m_shiftStartEvents)
            {
                parent.Serialize(stream, s);
            }
            #endregion

            #region shiftend events
            parent.Serialize(stream, this.m_shiftEndEvents.Count);
            foreach (ShiftEndBusinessEvent s in m_shiftEndEvents)
            {
                parent.Serialize(stream, s);
            }
            #endregion

            #region equipStates
            parent.Serialize(stream, this.m_currentStates.Count);
            foreach (BusinessModelRealTimeSyncTransport r in m_currentStates)
            {
                parent.Serialize(stream, r);
            }
            #endregion

            #region deleted events
            parent.Serialize(stream, this.m_deletedHashCodes.Count);
            foreach (long hashCode in m_deletedHashCodes)
            {
                parent.Serialize(stream, hashCode);
            }
            #endregion

        }
        catch (Exception e)
        {
            MMDebug.Assert(false, "Error serialising BMSyncResult Data: " + e.ToString());
            MMTrace.TraceError("Error serialising BMSyncResult Data: " + e.ToString());
        }
    }

    /// <summary>
    /// Each list is rebuilt from its count prefix; a count that does not match the data leaves the
    /// stream misaligned for every later read.
    /// </summary>
    public  void DeserialiseInternalData(System.Runtime.Serialization.IFormatter parent, Stream stream)
    {
        try
        {
            //produce a data request object from the binary data.
            m_clientRequestId = (ClientRequestId)parent.Deserialize(stream);
            m_timeReceived = (DateTime)parent.Deserialize(stream);
            m_shift = (Shift)parent.Deserialize(stream);

            #region shiftstart events
            int shiftStartCount = (int)parent.Deserialize(stream);
            ShiftStartBusinessEvent shiftStartEvent = null;
            m_shiftStartEvents = new List<ShiftStartBusinessEvent>();

            for (int i = 0; i < shiftStartCount; i++)
            {
                shiftStartEvent = (ShiftStartBusinessEvent)parent.Deserialize(stream);
                m_shiftStartEvents.Add(shiftStartEvent);
            }
            #endregion

            #region shiftend events
            int shiftEndCount = (int)parent.Deserialize(stream);
            ShiftEndBusinessEvent shiftEndEvent = null;
            m_shiftEndEvents = new List<ShiftEndBusinessEvent>();

            for (int i = 0; i < shiftEndCount; i++)
            {
                shiftEndEvent = (ShiftEndBusinessEvent)parent.Deserialize(stream);
                m_shiftEndEvents.Add(shiftEndEvent);
            }
            #endregion

            #region equipStates
            //load the current equiment states
            int count = (int)parent.Deserialize(stream);
            BusinessModelRealTimeSyncTransport obj = null;
            m_currentStates = new List<BusinessModelRealTimeSyncTransport>();

            for (int i = 0; i < count; i++)
            {
                //load
                obj = (BusinessModelRealTimeSyncTransport)parent.Deserialize(stream);
                m_currentStates.Add(obj);
            }
            #endregion

            #region deleted events
            //read the number of deleted hashcodes associated with this result.
            int deletedCount = (int)parent.Deserialize(stream);
            long hashcode = 0;
            m_deletedHashCodes = new List<long>();
            for (int i = 0; i < deletedCount; i++)
            {
                //load
                hashcode = (long)parent.Deserialize(stream);
                m_deletedHashCodes.Add(hashcode);
            }
            #endregion
        }
        catch (Exception e)
        {
            MMDebug.Assert(false, "Error deserialising BMSyncResult Data: " + e.ToString());
            MMTrace.TraceError("Error deserialising BMSyncResult Data: " + e.ToString());
            throw;
        }
    }
#endregion
    }
}
