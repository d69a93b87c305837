/*
 * Carries LogMessageParameters as an eight-slot object array addressed by the index constants. The
 * slots are module id, user name, logged time in UTC, message parameter strings, severity, message
 * code, details and a nested client id packet. CreateLogMessageParameters casts each slot back and
 * passes them to the constructor in slot order. It converts the time to local and rebuilds the
 * client id at the source version.
 */
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable()]
    public class LogMessageParametersCommsPacket
    {
        //indexes into the data array to find the required values
        #region Index indicators
        private const int INDEX_MODULEID = 0;
        private const int INDEX_USERNAME = 1;
        private const int INDEX_CLIENTTIME = 2;
        private const int INDEX_MESSAGEPARAMS = 3;
        private const int INDEX_SEVERITY = 4;
        private const int INDEX_MESSAGECODE = 5;
        private const int INDEX_MESSAGEDETAILS = 6;
        private const int  INDEX_CLIENTID = 7;
        #endregion

        public object[] m_data;

        public LogMessageParametersCommsPacket()
        {

        }

        #region Generation from legacy classes

        public LogMessageParametersCommsPacket(LogMessageParameters obj, int targetCommsVersion)
        {
            // The length is the highest index, INDEX_CLIENTID at 7, plus one.
            m_data = new object[8];

            m_data[INDEX_MODULEID] = obj.ModuleId;
            m_data[INDEX_USERNAME] = obj.UserName;
            // The time travels as UTC and CreateLogMessageParameters turns it back into local
            // time. A Local or Unspecified value is treated as local here.
            m_data[INDEX_CLIENTTIME] = obj.LoggedTime.ToUniversalTime();
            
            //convert to a string array..
            string[] messageParams;
            // A null MessageParams stays null. Otherwise a new string array of the same length is
            // stored, and MessageParams.CopyTo fills it from index 0.
            if (obj.MessageParams == null)
            {
                m_data[INDEX_MESSAGEPARAMS] = null;
            }
            else
            {
                messageParams = new string[obj.MessageParams.Length];
                m_data[INDEX_MESSAGEPARAMS] = messageParams;
                obj.MessageParams.CopyTo(messageParams, 0);
            }

            // The reader casts this slot with (string), so Severity must be a string or null. Any
            // other type throws InvalidCastException on read.
            m_data[INDEX_SEVERITY] = obj.Severity;
            m_data[INDEX_MESSAGECODE] = obj.MessageCode;
            m_data[INDEX_MESSAGEDETAILS] = obj.MessageDetails;
            // The client id is nested as its own packet at the target version. The reader casts it
            // back directly, so a slot of any other type throws.
            m_data[INDEX_CLIENTID] = new ClientIdCommsPacket(obj.ClientId, targetCommsVersion);
        }

        #endregion
        
        ///    
        /// Convert to business object for use with the host/client plumbing
        ///    
        public LogMessageParameters CreateLogMessageParameters(int sourceCommsVersion)
        {
            //nothing to do, just create with what we have stored.
            LogMessageParameters returnParams = new LogMessageParameters(
                (string)m_data[INDEX_MODULEID],
                (string)m_data[INDEX_USERNAME],
                ((DateTime)m_data[INDEX_CLIENTTIME]).ToLocalTime(),
                (string[])m_data[INDEX_MESSAGEPARAMS],
                (string)m_data[INDEX_SEVERITY],
                (string)m_data[INDEX_MESSAGECODE],
                (string)m_data[INDEX_MESSAGEDETAILS],
                ((ClientIdCommsPacket)m_data[INDEX_CLIENTID]).CreateClientId(sourceCommsVersion));

            // Every slot other than the client id may be null after the string casts, and the
            // constructor receives those nulls as they are.
            return returnParams;
        }
    }
}
