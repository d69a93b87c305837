/*
 * Connects the native client layer to the communication services and tracks which subsystems are
 * up. The constructor keeps the native parent pointer and obtains the object builder. Connect then
 * registers two reference groups, initialises the builder, attaches connection handlers, starts
 * communications and subscribes to the ALL event category. Each handler sets or clears the flag
 * for one subsystem and then passes the parent to Module1.kl. Release clears the parent and
 * detaches the connection handlers that Connect attached.
 */
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Interfaces;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Loader;
using Lanbedex.Dralelix.Common;
namespace DralelixInterface
{
    using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
    using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
    using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
    using System.Collections.Generic;



    internal partial class ClientLayerProxy
    {
        /// <summary>
        /// Native owner passed to Module1.kl on each connection change; null after Release.
        /// </summary>
        private unsafe DralelixClientLayer* m_pParent;

        private IClientLayerObjectBuilder m_pComponentBuilder;

        /// <summary>
        /// Each of these three flags mirrors one subsystem: true when the communications manager
        /// reports it established, false when it reports it lost.
        /// </summary>
        public bool EventServerConnected;

        public bool GeneralServicesConnected;

        public bool ReferenceDataConnected;

        public unsafe ClientLayerProxy(DralelixClientLayer* pParent)
        {
            m_pParent = pParent;

            ConfigurationManager.SetDefaultConfigurationFolderPath();

            IClientLayerObjectBuilder objectBuilderLoader = ClientLayerObjectBuilderLoader.Instance();
            
            m_pComponentBuilder = objectBuilderLoader;
        }

        public unsafe void Release()
        {
            m_pParent = null;

            // A new delegate over the same target and method compares equal to the one Connect
            // added, so this removes that handler.
            m_pComponentBuilder.GetCommunicationsManagerInstance().OnConnectionEstablished -= new ConnectionStateDelegate(OnConnectionEstablished);
            m_pComponentBuilder.GetCommunicationsManagerInstance().OnConnectionLost -= new ConnectionStateDelegate(OnConnectionLost);
        }
        public void Connect()
        {
            var groupsToRequest = new List<ReferenceGroupKeyPair> ();
           
            // Both group and key pairs are registered before Initialise is called.
            var referenceDataGroupEquipment = new ReferenceGroupKeyPair("DataTokenGroup", "Equipment");
            groupsToRequest.Add(referenceDataGroupEquipment);

            var referenceDataGroupPropertySheetDef = new ReferenceGroupKeyPair("PropertySheetDefinitionGroup", "PropertySheetDefinitionGroup");
            groupsToRequest.Add(referenceDataGroupPropertySheetDef);

            // Attached only while this method runs and removed at its end, so status messages
            // raised outside Connect are not handled here.
            m_pComponentBuilder.OnStatusMessage += new StatusMessageDelegate(OnStatusMessage);

            m_pComponentBuilder.RegisterRequiredReferenceGroups(groupsToRequest);
            m_pComponentBuilder.Initialise("VIZEX", "Default", false);

            // Attached before Start, so a connection reported once communications begin reaches
            // these handlers.
            m_pComponentBuilder.GetCommunicationsManagerInstance().OnConnectionEstablished += new ConnectionStateDelegate(OnConnectionEstablished);
            m_pComponentBuilder.GetCommunicationsManagerInstance().OnConnectionLost += new ConnectionStateDelegate(OnConnectionLost);

            m_pComponentBuilder.GetCommunicationsManagerInstance().Start();
            var eventCategory = new EventCategory(EventCategoryCode.ALL);
            m_pComponentBuilder.GetSubscriptionManager().Subscribe(eventCategory);

            m_pComponentBuilder.OnStatusMessage -= new StatusMessageDelegate(OnStatusMessage);
        }

        private unsafe void OnConnectionEstablished(ConnectionSubsystem connectionSubsystem)
        {
            // A subsystem value with no case leaves all three flags unchanged.
            switch (connectionSubsystem)
            {
            case ConnectionSubsystem.ReferenceData: {
                this.ReferenceDataConnected = true;
                break;
            }
            case ConnectionSubsystem.Events: {
                this.EventServerConnected = true;
                break;
            }
            case ConnectionSubsystem.GeneralServices: {
                this.GeneralServicesConnected = true;
                break;
            }
            }
            // Called after the switch for every subsystem value, with whatever m_pParent holds,
            // which is null once Release has run.
            Module1.kl(this.m_pParent);
        }

        private unsafe void OnConnectionLost(ConnectionSubsystem connectionSubsystem)
        {
            switch (connectionSubsystem)
            {
            case ConnectionSubsystem.ReferenceData: {
                this.ReferenceDataConnected = false;
                break;
            }
            case ConnectionSubsystem.Events: {
                this.EventServerConnected = false;
                break;
            }
            case ConnectionSubsystem.GeneralServices: {
                this.GeneralServicesConnected = false;
                break;
            }
            }
            Module1.kl(this.m_pParent);
        }

    }

}
