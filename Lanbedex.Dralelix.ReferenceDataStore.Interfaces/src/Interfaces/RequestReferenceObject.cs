using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using static Lanbedex.Dralelix.Common.MessageProcessedStateConstants;

namespace Lanbedex.Dralelix.ReferenceDataStore.Interfaces
{
    /// <summary>
    /// Class to manage reference group request objects.
    /// </summary>
    public class RequestReferenceObject
    {
        /// <summary>
        /// The request type chooses how CreateUniqueString reads the first parameter, so the type
        /// and the parameter shape must agree.
        /// </summary>
        public enum RequestType
        {
            RequestMajorVersion,
            RequestReferenceGroup,
            RequestReferenceGroupUpdate
        }

        private object[] m_parameters;
        private DateTime m_requestTime;
        private RequestType m_requestType;
        private bool m_deleteWhenProcessed;
        private ClientRequestId m_clientRequestId;
        private MessageProcessedState m_processState;

        /// <summary>
        /// Attempts to retrieve an indexed parameter from the list of input parameters.
        /// </summary>
        /// <param name="index">Index to retrieve parameter from (0 based index)</param>
        /// <returns>The parameter referenced, or null if the index is out of bounds.</returns>
        public object GetParamterByIndex(int index)
        {
            // A negative index is not checked here, so it reaches the array and throws instead of
            // returning null.
            object ret = null;

            // An object built with the default constructor has no parameters, so every lookup
            // returns null.
            if ((m_parameters != null) && (index < m_parameters.Length))
            {
                ret = m_parameters[index];
            }

            return ret;
        }

        /// <summary>
        /// Gets the type of the request
        /// </summary>
        public RequestType Type
        {
            get { return m_requestType; }
            set { m_requestType = value; }
        }

        /// <summary>
        /// Indicates if this reference group request has been processed or not.
        /// </summary>
        public MessageProcessedState ProcessState
        {
            get { return m_processState; }
            set { m_processState = value; }
        }

        /// <summary>
        /// Determines if the request should be auto deleted once it's state
        /// is set to complete.
        /// </summary>
        public bool DeleteWhenProcessed
        {
            get { return m_deleteWhenProcessed; }
            set { m_deleteWhenProcessed = value; }
        }

        /// <summary>
        /// Gets the client request Id
        /// </summary>
        public ClientRequestId RequestId
        {
            get { return m_clientRequestId; }
            set { m_clientRequestId = value; }
        }

        /// <summary>
        /// Default Ctor
        /// </summary>
        public RequestReferenceObject()
        {
            m_deleteWhenProcessed = false;
            m_processState = MessageProcessedState.Unprocessed;
        }

        /// <summary>
        /// Ctor for a constructed request object
        /// </summary>
        /// <param name="type"></param>
        /// <param name="clientId"></param>
        /// <param name="parameters"></param>
        public RequestReferenceObject(RequestType type, ClientId clientId, params object[] parameters)
        {
            // The request time is set only by this constructor; objects built with the default
            // constructor keep DateTime.MinValue.
            m_requestType = type;
            m_clientRequestId = new ClientRequestId(clientId);

            // The caller's array is kept by reference, so later changes to it alter the parameters
            // and the unique string of this request.
            m_parameters = parameters;
            m_deleteWhenProcessed = false;
            m_processState = MessageProcessedState.Unprocessed;
            m_requestTime = DateTime.Now;
        }

        /// <summary>
        /// Creates a unique string for the unique request type that is represented
        /// by the request type and associated request parameter
        /// </summary>
        /// <param name="requestType"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        static public string CreateUniqueString(RequestType requestType, params object[] parameters)
        {
            // An unknown request type falls through to the empty string, so such requests would
            // all share one key.
            string ret = "";


            // The unique string serves as a deduplication key: two requests with the same type and
            // first parameter give the same string, for example "MajorVersionRequest_42" for major
            // version 42.
            if (requestType == RequestType.RequestMajorVersion)
            {
                ret = "MajorVersionRequest_" + parameters[0];
            }
            else if (requestType == RequestType.RequestReferenceGroup)
            {
                // The first parameter must be a RequestReferenceGroup; any other type makes the
                // cast yield null and the next line throw a NullReferenceException.
                var refGroupRequest = parameters[0] as RequestReferenceGroup;
                ret = "ReferenceGroupRequest_" + refGroupRequest.ReferenceGroupVersion + "_" + refGroupRequest.ReferenceGroupName + "_" + refGroupRequest.ReferenceGroupType;
            }
            else if (requestType == RequestType.RequestReferenceGroupUpdate)
            {
                // The "Update" prefix keeps an update request distinct from a plain request for
                // the same version, name and type.
                var refGroupRequest = parameters[0] as RequestReferenceGroup;
                ret = "ReferenceGroupRequestUpdate_" + refGroupRequest.ReferenceGroupVersion + "_" + refGroupRequest.ReferenceGroupName + "_" + refGroupRequest.ReferenceGroupType;
            }

            return ret;
        }

        /// <summary>
        /// Recomputed on every read, so it reflects the current type and parameters rather than
        /// those at construction.
        /// </summary>
        public string UniqueString
        {
            get { return CreateUniqueString(m_requestType, GetParamterByIndex(0));  }
        }

    


    }
}
