
/*
 * Carries one setting, the event synchronisation timeout, for callers to read or change. The
 * constructor sets it to 300000, and the property returns or stores whatever value it is given.
 */
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.Communications;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets;

using Lanbedex.Dralelix.CommunicationsManager;

namespace Lanbedex.Dralelix.CommunicationsManager
{
    public class ClientEventServerCommunicationsManagerConfiguraton
    {
        private int m_sychroniseEventsTimeout;
        public ClientEventServerCommunicationsManagerConfiguraton()
        {
            this.m_sychroniseEventsTimeout = 300000;
        }

        /// <summary>
        /// No range check is made: zero or negative values are stored as they are.
        /// </summary>
        public int SychroniseEventsTimeout
        {
            get { return this.m_sychroniseEventsTimeout; }
            set { this.m_sychroniseEventsTimeout = value; }
        }
    };

}
