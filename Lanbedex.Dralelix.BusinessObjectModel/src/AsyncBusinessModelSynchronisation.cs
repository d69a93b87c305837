/*
 * Tracks one asynchronous business-model synchronisation: its submission time, its request and
 * result objects, and a processing state that starts as unProcessed and is then changed by callers
 * through CurrentProcessState. Each instance built from a request takes its hash code from a
 * static counter shared by all instances, so GetHashCode acts as a per-request identifier. Custom
 * serialization writes only the hash code, submission time and state, so a deserialized instance
 * has null SyncRequest and SyncResult until they are set again.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	[Serializable]
	public class AsyncBusinessModelSynchronisation : IAsyncBusinessModelSynchronisation, ISerializable
	{
		private int m_hashCode;
		private static int m_nextRequestHashCode = int.MinValue;

		private static object m_generateHashCodeLock = new object();
        private DateTime m_submissionTime;
        private BMSyncRequest m_syncRequest = null;
        private BMSyncResult m_syncResult = null;
        private AsyncQueryProcessState m_currentProcessState;

        /// <summary>
        /// Rebuilds the object from serialized data; any read error is traced and swallowed, which
        /// leaves the fields not yet read at their default values.
        /// </summary>
        public AsyncBusinessModelSynchronisation(SerializationInfo info, StreamingContext context)
		{
			try
			{
				m_hashCode = info.GetInt32("m_hashCode");
				m_submissionTime = info.GetDateTime("m_submissionTime");
				m_currentProcessState = (AsyncQueryProcessState)info.GetValue("m_currentProcessState", typeof(AsyncQueryProcessState));
			}
			catch (Exception ex)
			{
				MMTrace.TraceError(ex.ToString(), TraceCategory.BOMBusinessObjectFactory);
			}
		}

		/// <summary>
		/// A failure while writing values is traced rather than rethrown, so the caller still gets
		/// whatever values were added before the error.
		/// </summary>
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			try
			{
				info.AddValue("m_hashCode", m_hashCode);
				info.AddValue("m_submissionTime", m_submissionTime);
				info.AddValue("m_currentProcessState", m_currentProcessState);
			}
			catch (Exception ex)
			{
				MMTrace.TraceError(ex.ToString(), TraceCategory.BOMBusinessObjectFactory);
			}
		}

		public AsyncBusinessModelSynchronisation(DateTime submissionDateTime, BMSyncRequest request, BMSyncResult result)
		{
			// Takes the current counter value, then advances it: the first instance gets
			// int.MinValue and leaves the counter at int.MinValue + 1.
			m_hashCode = m_nextRequestHashCode;
			m_nextRequestHashCode = GetNextRequestHashCode();

			m_syncRequest = request;
			m_syncResult = result;

            m_submissionTime = submissionDateTime;

			m_currentProcessState = AsyncQueryProcessState.unProcessed;
		}

		/// <summary>
		/// GetNextRequestHashCode is a simple incrementing number, but thread protected
		/// </summary>
		/// <returns></returns>
		static private int GetNextRequestHashCode()
		{
			// At int.MaxValue the counter wraps to int.MinValue before the increment, so the value
			// that follows is int.MinValue + 1.
			lock (m_generateHashCodeLock)
			{
				if (m_nextRequestHashCode == int.MaxValue)
					m_nextRequestHashCode = int.MinValue;

				m_nextRequestHashCode++;
			}
			return m_nextRequestHashCode;

		}


		public override int GetHashCode()
		{
			return m_hashCode;
		}

        public DateTime SubmissionTime
		{
			get
			{
                return m_submissionTime;
			}
		}

		public AsyncQueryProcessState CurrentProcessState
		{
			get { return m_currentProcessState; }
			set { m_currentProcessState = value; }
		}

		public BMSyncRequest SyncRequest
		{
			get { return m_syncRequest; }
			set { m_syncRequest = value; }
		}
		public BMSyncResult SyncResult
		{
			get { return m_syncResult; }
			set { m_syncResult = value; }
		}
	}
}
