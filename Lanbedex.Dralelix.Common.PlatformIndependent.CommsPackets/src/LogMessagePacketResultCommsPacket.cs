/*
 * Carries a LogMessagePacketResult as a two-slot object array. Slot 0 is the nested key packet and
 * slot 1 is an array of failed-key packets, or null when FailedLogMessageKeys is null.
 * CreateLogMessagePacketResult rebuilds the key at the source version and turns the array back
 * into a List of keys, keeping the difference between null and empty.
 */
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable()]
    public class LogMessagePacketResultCommsPacket
    {
        public object[] m_data;

        public LogMessagePacketResultCommsPacket()
        {
        }

        #region Generation from legacy classes
        public LogMessagePacketResultCommsPacket(LogMessagePacketResult logMessagePacketResult, int targetCommsVersion)
        {
            m_data = new object[2];
            m_data[0] = new LogMessagePacketKeyCommsPacket(logMessagePacketResult.LogMessagePacketKey, targetCommsVersion);

            if (logMessagePacketResult.FailedLogMessageKeys == null)
            {
                m_data[1] = null;
            }
            else
            {
                // The array is sized from Count and then filled by the foreach with a running
                // index, so the enumeration must yield exactly Count keys. Three keys fill indices
                // 0, 1 and 2.
                LogMessagePacketKeyCommsPacket[] failedKeys = new LogMessagePacketKeyCommsPacket[logMessagePacketResult.FailedLogMessageKeys.Count];
                m_data[1] = failedKeys;

                LogMessagePacketKeyCommsPacket failedKey = null;
                int failedKeyCount = 0;
                foreach (LogMessagePacketKey key in logMessagePacketResult.FailedLogMessageKeys)
                {
                    failedKey = new LogMessagePacketKeyCommsPacket(key, targetCommsVersion);
                    failedKeys[failedKeyCount++] = failedKey;
                }
            }
        }
        #endregion

        ///    
        /// Convert to business object for use with the host/client plumbing
        ///    
        public LogMessagePacketResult CreateLogMessagePacketResult(int sourceCommsVersion)
        {
            //create any failed keys list
            List<LogMessagePacketKey> failedKeys = null;
            // A null slot passes a null list to the result. A zero-length array becomes an empty
            // list.
            if (m_data[1] != null)
            {
                LogMessagePacketKeyCommsPacket[] failedKeysPackets = (LogMessagePacketKeyCommsPacket[])m_data[1];
                failedKeys = new List<LogMessagePacketKey>();
                for (int i = 0; i < failedKeysPackets.Length; i++)
                {
                    // The keys are added in array order, which is the order the source collection
                    // enumerated them.
                    failedKeys.Add(failedKeysPackets[i].CreateLogMessagePacketKey(sourceCommsVersion));
                }
            }

            //result
            LogMessagePacketResult returnResult = new LogMessagePacketResult(
                ((LogMessagePacketKeyCommsPacket)m_data[0]).CreateLogMessagePacketKey(sourceCommsVersion),
                failedKeys);
            return returnResult;
        }
    }
}
