/*
 * Holds an immutable reply to a client request: the request id, whether the request should be
 * resent, an acknowledgement flag and a message. Each constructor fills every field, and the two
 * shorter ones supply defaults. There are no setters, so the values are fixed once built.
 */
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// Summary description for ClientRequestResult.
    /// </summary>
    [Serializable]
    public class ClientRequestResult
    {
        private ClientRequestId		m_clientRequestId;
        private bool				m_resendRequest;
        /// <summary>
        /// Exposed as ReturnResult rather than under this field's name.
        /// </summary>
        private bool				m_acknowledgementResult;
        private string				m_returnMessage;

        /// <summary>
        /// Leaves the request id and message null and both flags false.
        /// </summary>
        public ClientRequestResult()
        {
        }
        
        /// <summary>
        /// Defaults the acknowledgement to true and the message to an empty string, so a caller
        /// that passes only the id and resend flag gets a positive acknowledgement.
        /// </summary>
        public ClientRequestResult(ClientRequestId clientRequestId, bool resendRequest)
        {
            this.m_clientRequestId		= clientRequestId;
            this.m_resendRequest		= resendRequest;
            this.m_acknowledgementResult= true;
            this.m_returnMessage		= "";
        }
        
        /// <summary>
        /// Same as the two-argument form, but the caller chooses the acknowledgement; the message
        /// still defaults to an empty string.
        /// </summary>
        public ClientRequestResult(ClientRequestId clientRequestId, bool resendRequest, bool returnResult)
        {
            this.m_clientRequestId		= clientRequestId;
            this.m_resendRequest		= resendRequest;
            this.m_acknowledgementResult= returnResult;
            this.m_returnMessage		= "";
        }

        public ClientRequestResult(ClientRequestId clientRequestId, bool resendRequest, bool returnResult, string returnMessage)
        {
            this.m_clientRequestId		= clientRequestId;
            this.m_resendRequest		= resendRequest;
            this.m_acknowledgementResult= returnResult;
            this.m_returnMessage		= returnMessage;
        }


        public ClientRequestId ClientRequestId
        {
            get{return this.m_clientRequestId;}
        }

        public bool ResendRequest
        {
            get{return this.m_resendRequest;}
        }

        public bool ReturnResult
        {
            get{return this.m_acknowledgementResult;}
        }

        public string ReturnMessage
        {
            get{return this.m_returnMessage;}
        }
    }
}
