using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// EventCategoryCommsPacket
    /// Packet for sending the EventCategory
    /// </summary>
    [Serializable]
    public class EventCategoryCommsPacket
    {
        /// <summary>
        /// Holds CommsPacket Data
        /// </summary>
        public object[] m_data;

        /// <summary>
        /// EventCategoryCommsPacket
        /// Constructor
        /// </summary>
        public EventCategoryCommsPacket() { }

        /// <summary>
        /// EventCategoryCommsPacket
        /// Constructor
        /// </summary>
        /// <param name="eventCategory">EventCategory</param>>
        /// <param name="targetCommsVersion">Version of client to recieve</param>
        public EventCategoryCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventCategory eventCategory,
            int targetCommsVersion)
        {
            // One slot holding the category, which the receiver unboxes with an exact (int) cast.
            m_data = new object[1];

            m_data[0] = eventCategory.Category;
        }

        /// <summary>
        /// CreateEventCategory
        /// creates main packet EventCategory from XmlSerialiser version 
        /// of the packet
        /// </summary>
        /// <param name="sourceCommsVersion">Version of client sending packet</param>
        /// <returns>EventCategory Created from packet data</returns>
        public Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventCategory CreateEventCategory(int sourceCommsVersion)
        {
            // The category must have been boxed as an int; any other numeric type throws here.
            Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventCategory eventCategory =
                new Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventCategory((int)m_data[0]);
            return eventCategory;
        }
    }//class EventCategoryCommsPacket
}
