using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// EventPacketSetCommsPacket
    /// Contains a set of EventPackets. 
    /// </summary>
    [Serializable]
    public class EventPacketSetCommsPacket
    {
        /// <summary>
        /// Holds CommsPacket Data
        /// </summary> 
        public object[] m_data;

        /// <summary>
        /// EventPacketSetCommsPacket
        /// Constructor
        /// </summary>
        public EventPacketSetCommsPacket() { }

        /// <summary>
        /// EventPacketSetCommsPacket
        /// Constructor
        /// </summary>
        /// <param name="eventPacketSet">EventPacketSet</param>>
        /// <param name="targetCommsVersion">Version of client to recieve</param>
        public EventPacketSetCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventPacketSet eventPacketSet,
            int targetCommsVersion)
        {
            // A single slot holding an array of event packet wrappers, one per event, in set
            // order.
            m_data = new object[1];

            EventPacketCommsPacket[] epc = new EventPacketCommsPacket[eventPacketSet.Count];
            m_data[0] = epc;
            for (int i = 0; i < eventPacketSet.Count; i++)
            {
                // Each set element is cast to EventPacket; any other type in the set throws
                // InvalidCastException here.
                epc[i] = new EventPacketCommsPacket(
                    (Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventPacket)eventPacketSet[i],
                    targetCommsVersion);
            }
        }
        /// <summary>
        /// CreateEventPacketSet
        /// creates main packet EventPacketSet from XmlSerialiser version 
        /// of the packet
        /// </summary>
        /// <param name="sourceCommsVersion">Version of client sending packet</param>
        /// <returns>EventPacketSet Created from packet data</returns>
        public Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventPacketSet 
            CreateEventPacketSet(int sourceCommsVersion)
        {
            Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventPacketSet eventPacketSet =
                new Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventPacketSet();

            // Slot 0 must be an EventPacketCommsPacket array; an empty array yields an empty set.
            EventPacketCommsPacket[] epc = (EventPacketCommsPacket[])m_data[0];
            for (int i = 0; i < epc.Length; i++)
            {
                eventPacketSet.Add(epc[i].CreateEventPacket(sourceCommsVersion));
            }
            return eventPacketSet;
        }
    }//class EventPacketSetCommsPacket
}
