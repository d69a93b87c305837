/*
 * Carries a client's request for a set of business objects, together with the requesting object
 * and the time of the request. SerialiseInternalData and DeserialiseInternalData write and read
 * the fields by hand through a supplied IFormatter, so both must keep the same field order.
 * Requests sort by client id alone.
 */
#region

using System.Collections.Generic;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;


#endregion

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    [Serializable]
    public class BMSyncRequest : IComparable
    {
        private List<BusinessObjectId> m_businessObjects;

        /// <summary>
        /// Left at DateTime's default, MinValue, when the parameterless constructor is used.
        /// </summary>
        private DateTime m_timeOfRequest;

        private BusinessObjectId m_requestingBusinessObject;
        private ClientId m_clientID;

        public ClientId ClientID { get { return m_clientID; } set { m_clientID = value; } }

        public BusinessObjectId RequestingBusinessObject { get { return m_requestingBusinessObject; } set { m_requestingBusinessObject = value; } }

        public BMSyncRequest()
        {
            m_businessObjects = new List<BusinessObjectId>();
        }

        public BMSyncRequest(DateTime timeOfRequest)
        {
            m_timeOfRequest = timeOfRequest;
            m_businessObjects = new List<BusinessObjectId>();
        }

        /// <summary>
        /// Returns the live list, so a caller adding to it changes this request directly.
        /// </summary>
        public List<BusinessObjectId> BusinessObjects
        {
            get { return m_businessObjects; }
        }

        public void AddBusinessObject(BusinessObjectId objectToAdd)
        {
            m_businessObjects.Add(objectToAdd);
        }

        /// <summary>
        /// Writes the client id, the requesting object, the time, the count and then the objects as
        /// one array. Errors are traced and asserted but not rethrown, so a failed call may leave a
        /// partly written stream without the caller being told.
        /// </summary>
        public void SerialiseInternalData(IFormatter parent, System.IO.Stream stream)
        {
            try
            {
                parent.Serialize(stream, m_clientID);
                parent.Serialize(stream, m_requestingBusinessObject);
                parent.Serialize(stream, m_timeOfRequest);

                //// Serialise the business object collection
                BusinessObjectId[] bos = new BusinessObjectId[m_businessObjects.Count];
                m_businessObjects.CopyTo(bos,0);
                // The count is written ahead of the array, so the reader must consume it at the
                // same point even though the array carries its own length.
                parent.Serialize(stream, m_businessObjects.Count);
                parent.Serialize(stream, bos);

            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, "Error serialising BMSyncRequestData: " + ex.ToString());
                MMTrace.TraceError("Error serialising BMSyncRequestData: " + ex.ToString());
            }
        }

        /// <summary>
        /// Reads back in the order SerialiseInternalData writes. Unlike writing, a failure here is
        /// rethrown after tracing. The list is rebuilt from the array, so the stored count is read
        /// only to keep the stream in step.
        /// </summary>
        public void DeserialiseInternalData(IFormatter parent, System.IO.Stream stream)
        {
            try
            {
                m_clientID = (ClientId)parent.Deserialize(stream);
                m_requestingBusinessObject = (BusinessObjectId)parent.Deserialize(stream);
                m_timeOfRequest = (DateTime)parent.Deserialize(stream);
               
                //// Business Objects
                int countOfBO = (int)parent.Deserialize(stream);
                BusinessObjectId[] bos = (BusinessObjectId[])parent.Deserialize(stream);
                m_businessObjects = new List<BusinessObjectId>(bos);

            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, "Error deserialising BMSyncRequestData: " + ex.ToString());
                MMTrace.TraceError("Error deserialising BMSyncRequestData: " + ex.ToString());
                throw;
            }
        }

        #region Implementation of IComparable

        /// <summary>
        /// Orders by ClientID alone, so two requests from the same client compare as 0 whatever
        /// objects they hold. Anything that is not a BMSyncRequest, null included, compares as -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is BMSyncRequest)
            {
                return this.ClientID.CompareTo((obj as BMSyncRequest).ClientID);
            }
            else
            {
                return -1;
            }

        }
        #endregion
    }
}
