/*
 * Wraps a BusinessModelEnquiry with its submission time, an identifier, a processing state and a
 * per-instance hash code drawn from a static counter shared by all instances. The hash code, time,
 * identifier and state are written and read in that order, both through ISerializable and through
 * CompactFormatter. The wrapped enquiry object is not among them, so a deserialized instance has a
 * null EnquiryObject until it is set.
 */
using System;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using CompactFormatter;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    [ Serializable ]
    public class AsyncBusinessModelEnquiry : IAsyncBusinessModelEnquiry, System.Runtime.Serialization.ISerializable
	{
        /// <summary>
        /// This is used to generate a consistent hash code for each request of this type.
        /// </summary>
        private int m_hashCode;
        /// <summary>
        /// Shared counter holding the hash code the next constructed instance will take; it starts
        /// at Int32.MinValue.
        /// </summary>
        private static int m_nextRequestHashCode = Int32.MinValue;
        private static object m_generateHashCodeLock = new object();

        private DateTime        m_submissionTime;
        private object          m_enquiryIdentifier;
        private BusinessModelEnquiry m_enquiryObject;
        private AsyncQueryProcessState m_currentProcessState;

        #region constructors

        public AsyncBusinessModelEnquiry()
        {
        }

        public AsyncBusinessModelEnquiry(
            SerializationInfo info, StreamingContext context)
        {
            // Any exception is logged and swallowed, so if a key is missing, that field and the
            // ones read after it keep their default values.
            try
            {
                m_hashCode = (int) info.GetInt32("m_hashCode");
                m_submissionTime = (DateTime) info.GetDateTime("m_submissionTime");
                m_enquiryIdentifier = (object) info.GetValue("m_enquiryIdentifier", typeof(object));
                m_currentProcessState = (AsyncQueryProcessState) info.GetValue("m_currentProcessState", typeof(AsyncQueryProcessState));
            }
            catch (System.Exception e)
            {
                MMTrace.TraceError(e.ToString());
            }
        }

        /// <summary>
        /// Writes the same four values the deserialization constructor reads back.
        /// </summary>
        [ SecurityPermission( SecurityAction.Demand, SerializationFormatter=true ) ]
        public virtual void GetObjectData(
            SerializationInfo info, StreamingContext context)
        {
            try
            {
                info.AddValue("m_hashCode", m_hashCode);
                info.AddValue("m_submissionTime", m_submissionTime);
                info.AddValue("m_enquiryIdentifier", m_enquiryIdentifier );
                info.AddValue("m_currentProcessState", m_currentProcessState,
                    typeof(AsyncQueryProcessState));
            }
            catch (System.Exception e)
            {
                MMTrace.TraceError(e.ToString());
            }
        }

        /// <summary>
        /// Reads the values positionally, so this order must match the order they were written:
        /// hash code, time, identifier, state.
        /// </summary>
        public virtual void ReceiveObjectData(CompactFormatter.CompactFormatter parent, Stream stream)
        {
            m_hashCode = (int) parent.Deserialize(stream);
            m_submissionTime = (DateTime) parent.Deserialize(stream);
            m_enquiryIdentifier = (object) parent.Deserialize(stream);
            m_currentProcessState = (AsyncQueryProcessState) parent.Deserialize(stream);
        }

        public AsyncBusinessModelEnquiry(DateTime submissionDateTime, 
            object enquiryId,
            BusinessModelEnquiry enquiryObject)
        {
            // Takes the current counter value and then advances it, so the first instance gets
            // Int32.MinValue and the second gets Int32.MinValue + 1.
            m_hashCode = m_nextRequestHashCode;
            m_nextRequestHashCode = GetNextRequestHashCode();
            m_enquiryIdentifier = enquiryId;
            m_enquiryObject = enquiryObject;
            m_submissionTime = submissionDateTime;
            // Every new enquiry starts as unProcessed; callers move it on through
            // CurrentProcessState.
            m_currentProcessState = AsyncQueryProcessState.unProcessed;
        }

        private static int GetNextRequestHashCode()
        {
            // At Int32.MaxValue the counter is reset to Int32.MinValue and then incremented, so it
            // returns Int32.MinValue + 1 and earlier codes are reused.
            lock (m_generateHashCodeLock)
            {
                // Check for overflow
                if (m_nextRequestHashCode == Int32.MaxValue)
                {
                    // there's negligible chance of us actually getting
                    // here, and the number will be used again
                    m_nextRequestHashCode = Int32.MinValue;
                }

                m_nextRequestHashCode++;
            }
            return m_nextRequestHashCode;
        }

        /// <summary>
        /// Returns the value fixed at construction, which survives serialization, so a deserialized
        /// copy keeps the same hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return m_hashCode;
        }

        #endregion constructors

        #region IAsyncBusinessModelEnquiry interface methods


        public DateTime SubmissionTime
        {
            get { return m_submissionTime; }
        }

        public Object EnquiryIdentifier
        {
            get { return m_enquiryIdentifier; }
        }

        public BusinessModelEnquiry EnquiryObject
        {
            get { return m_enquiryObject; }
            set { m_enquiryObject = value; }
        }

        public AsyncQueryProcessState CurrentProcessState
        {
            get { return m_currentProcessState; }
            set { m_currentProcessState = value; }
        }

        #endregion IAsyncBusinessModelEnquiry interface methods
	}
}
