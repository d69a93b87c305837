/*
 * Represents one asynchronous business-model query request. It records when the request was
 * submitted, a caller-supplied identifier, the query object and a processing state that callers
 * can change. Each instance built with the submission constructor takes a sequence number from a
 * static counter shared by all instances, and that number is returned as its hash code. Instances
 * serialise through ISerializable: the hash code, submission time, identifier and state travel
 * with the object, but the query object does not. The query type, object type and token code
 * properties return fixed values here and are virtual.
 */
#region Using Directives

using System;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

using SerializationInfo = System.Runtime.Serialization.SerializationInfo;
using StreamingContext = System.Runtime.Serialization.StreamingContext;
using SecurityPermissionAttribute = System.Security.Permissions.SecurityPermissionAttribute;
using SecurityAction = System.Security.Permissions.SecurityAction;


#endregion Using Directives

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    [Serializable()]
    public class AsyncBusinessModelQuery : IAsyncBusinessModelQuery, System.Runtime.Serialization.ISerializable
    {

        public AsyncBusinessModelQuery()
        {
        }

        /// <summary>
        /// Deserialisation constructor paired with GetObjectData, reading back the same four keys.
        /// A failure such as a missing key is traced, not thrown, so the object is still created;
        /// fields read before the failure keep their values and the rest stay at their defaults.
        /// The query object is not among the stored keys, so QueryObject stays null until it is
        /// set.
        /// </summary>
        public AsyncBusinessModelQuery(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            try
            {
                m_hashCode = info.GetInt32("m_hashCode");
                m_submissionTime = info.GetDateTime("m_submissionTime");
                m_queryIdentifier = info.GetValue("m_queryIdentifier", typeof(Object));
                
                m_currentProcessState = (AsyncQueryProcessState)info.GetValue("m_currentProcessState", typeof(AsyncQueryProcessState));
            }
            catch (Exception exception)
            {
                MMTrace.TraceError(exception.ToString(), TraceCategory.ExceptionalEvent);
            }
        }


        /// <summary>
        /// Writes the four fields under keys matching the field names, and the deserialisation
        /// constructor depends on these exact keys. Exceptions are traced rather than rethrown.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter=true)]
        public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            try
            {
                info.AddValue("m_hashCode", m_hashCode);
                info.AddValue("m_submissionTime", m_submissionTime);
                info.AddValue("m_queryIdentifier", m_queryIdentifier);
                info.AddValue("m_currentProcessState", m_currentProcessState);
            }
            catch (Exception exception)
            {
                MMTrace.TraceError(exception.ToString(), TraceCategory.ExceptionalEvent);
            }
        }

        #region IAsyncQueryRequest Implementation

        public AsyncBusinessModelQuery(DateTime submissionDateTime, object queryId, BusinessObjectQuery queryObject)
        {
            // Takes the counter's current value as this instance's hash code, then advances the
            // counter for the next instance. Example: the first instance gets Int32.MinValue and
            // the counter moves to Int32.MinValue + 1.
            m_hashCode = m_nextRequestHashCode;
            m_nextRequestHashCode = GetNextRequestHashCode();

            m_queryIdentifier = queryId;
            m_queryObject = queryObject;
            m_submissionTime = submissionDateTime;
            m_currentProcessState = AsyncQueryProcessState.unProcessed;
        }

        /// <summary>
        /// Advances the shared counter under the lock and returns the new value. At Int32.MaxValue
        /// it first resets to Int32.MinValue, so the value after MaxValue is MinValue + 1 and the
        /// increment never overflows.
        /// </summary>
        private static int GetNextRequestHashCode()
        {
            lock (m_generateHashCodeLock)
            {
                if (m_nextRequestHashCode == Int32.MaxValue)
                    m_nextRequestHashCode = Int32.MinValue;

                m_nextRequestHashCode++;
            }

            return m_nextRequestHashCode;
        }

        /// <summary>
        /// Returns the sequence number assigned at construction or restored by deserialisation. A
        /// default-constructed instance returns 0.
        /// </summary>
        public override int GetHashCode()
        {
            return m_hashCode;
        }

        public virtual AsyncQueryType AsyncQueryType
        {
            get { return AsyncQueryType.businessModelQuery; }
        }

        public virtual BusinessObjectType ObjectType
        {
            get { return BusinessObjectType.unknownType; }
        }

        public virtual string ObjectTokenCode
        {
            get { return ""; }
        }

        public DateTime SubmissionTime
        {
            get { return m_submissionTime; }
        }

        public object QueryIdentifier
        {
            get { return m_queryIdentifier; }
        }

        public BusinessObjectQuery QueryObject
        {
            get { return m_queryObject; }
            set { m_queryObject = value; }
        }

        /// <summary>
        /// The submission constructor starts this at unProcessed; after that the class changes it
        /// only through this setter.
        /// </summary>
        public AsyncQueryProcessState CurrentProcessState
        {
            get
            {
                return m_currentProcessState;
            }
            set
            {
                m_currentProcessState = value;
            }
        }

        #endregion IAsyncQueryRequest Implementation

        private int m_hashCode;
        private DateTime m_submissionTime;
        private object m_queryIdentifier;
        private BusinessObjectQuery m_queryObject;
        private AsyncQueryProcessState m_currentProcessState;

        /// <summary>
        /// Shared by all instances and advanced only inside GetNextRequestHashCode under
        /// m_generateHashCodeLock; it holds the hash code the next submitted query will take.
        /// </summary>
        private static int m_nextRequestHashCode = Int32.MinValue;
        private static Object m_generateHashCodeLock = new Object();
    }
}
