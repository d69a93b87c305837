/*
 * Carries a query for connected-client information, naming the client that asks and whether only
 * equipment entries are wanted. Both values have public setters, so the parameterless constructor
 * plus assignments works the same as the two-argument one.
 */
namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    public class ConnectedClientInformationRequest
    {
        private ClientId m_requestingClientId;
        private bool m_equipmentOnly;

        public ClientId RequestingClientId
        {
            get
            {
                return m_requestingClientId;
            }
            set
            {
                m_requestingClientId = value;
            }
        }

        public bool EquipmentOnly //< defaults to false - optional
        {
            get
            {
                return m_equipmentOnly;
            }
            set
            {
                m_equipmentOnly = value;
            }
        }

      
        public ConnectedClientInformationRequest()
        {
        }

        /// <summary>
        /// Stores both arguments without checks, so a null requesting client id is kept as given.
        /// </summary>
        public ConnectedClientInformationRequest(
            ClientId requestingClientId,
            bool equipmentOnly)
        {
            m_equipmentOnly = equipmentOnly;
            m_requestingClientId = requestingClientId;

        }

    }
}
