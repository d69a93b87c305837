namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    using System;

    /// <summary>
    /// Request Message Log Parameters
    /// </summary>
    [Serializable]
    public class RequestMessageLogParameters 
    {
        #region Global variables
        /// <summary>
        /// Culture to translate to
        /// </summary>
        private string m_cultureToTranslateTo;

        /// <summary>
        /// The kind of message log requested
        /// </summary>
        private MessageLogRequest m_requestType;

        /// <summary>
        /// Client id of the client from whom we need event messages
        /// </summary>
        private ClientId m_clientId;
        #endregion
        
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the RequestMessageLogParameters class.
        /// </summary>
        public RequestMessageLogParameters()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets Culture to which the messages are to be translated 
        /// and returned.
        /// </summary>
        public string CultureToTranslateTo
        {
            get
            {
                return m_cultureToTranslateTo;
            }

            set
            {
                // The culture name is stored as given, with no check that it names a valid
                // culture.
                m_cultureToTranslateTo = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the request
        /// </summary>
        public MessageLogRequest RequestType
        {
            get
            {
                return m_requestType;
            }

            set
            {
                m_requestType = value;
            }
        }

        /// <summary>
        /// Gets or sets the Id of the Client from whom the logs have to be returned.
        /// </summary>
        public ClientId ClientId
        {
            get
            {
                return m_clientId;
            }

            set
            {
                // Stored as given; nothing here checks that the client id is present.
                m_clientId = value;
            }
        }
        #endregion
    }
}
