using System;
using System.Xml.Serialization;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// This class contains the underlying data used to communicate 
    /// LogMessagePacketSet obects between systems.
    /// 
    /// This class will be expanded in the future to include any other 
    /// data that may be needed to support differing versions of packets 
    /// being sent to differing targets (who support differing versions)
    /// 
    /// For these reaosns, this class ,and any other classes in this directory,
    /// are still very 'primitive', as far as software design goes, and there is no use of 
    /// polymorphism, etc. 
    /// 
    /// Creating new versions and supporting new functionality is still in its
    /// infancy, and well need to evolve with the needed new requirements as 
    /// more comms versions and packet changes and introduced.
    /// 
    /// Currently, there are no uses of the new commsVersion parameter passed in to the
    /// conversion methods;  in the future, there will be
    /// </summary>
    [Serializable()]
    public class LogMessagePacketSetCommsPacket
    {
        /// <summary>
        /// Always holds exactly one slot: an array of LogMessagePacketCommsPacket, one per message,
        /// in the same order as the set.
        /// </summary>
        public object[] m_data;
        public LogMessagePacketSetCommsPacket()
        {
        }
        public LogMessagePacketSetCommsPacket(LogMessagePacketSet obj, int targetCommsVersion)
        {
            LogMessagePacketCommsPacket[] messages = new LogMessagePacketCommsPacket[obj.Count];
            // The messages array is stored before it is filled. It is the same reference, so the
            // entries written in the loop are what m_data[0] holds.
            m_data = new Object[1];

            m_data[0] = messages;
            for (int i = 0; i < obj.Count; i++)
            {
                // Every element must be a LogMessagePacket, otherwise the cast throws
                // InvalidCastException.
                messages[i] = new LogMessagePacketCommsPacket((LogMessagePacket)obj[i], targetCommsVersion);
            }
        }

        public LogMessagePacketSet CreateLogMessagePacketSet(int sourceCommsVersion)
        {
            LogMessagePacketSet result = new LogMessagePacketSet();

            // Expects the one-slot layout written by the constructor. An empty set gives an empty
            // array and an empty result.
            LogMessagePacketCommsPacket[] messages = (LogMessagePacketCommsPacket[])this.m_data[0];
            foreach (LogMessagePacketCommsPacket message in messages)
            {
                result.Add(message.CreateLogMessagePacket(sourceCommsVersion));
            }

            return result;
        }
    }
}
