/*
 * Holds two integer limits, a maximum queue size and a maximum number of packets per packet set,
 * both defaulting to 50 and set without range checks.
 */
namespace Lanbedex.Dralelix.CommunicationsManager
{
    public class TransmitQueueConfiguration
    {
        int m_maxQueueSize=50;
        public int MaxQueueSize 
        {
            get { return m_maxQueueSize; }
            set { m_maxQueueSize = value;}
        }

        int m_maxPacketsPerPacketSet=50;
        public int MaxPacketsPerPacketSet 
        {
            get { return m_maxPacketsPerPacketSet; }
            set { m_maxPacketsPerPacketSet = value;}
        }
    }
}
