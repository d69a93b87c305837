/*
 * Names the URIs and default TCP ports shared by the remoting clients and servers. Each service
 * has an interface URI and a matching callback URI.
 */
namespace Lanbedex.Dralelix.Common.Communications
{
    public class RemotingConstants
    {
        // Uris         
        public const string EventServerRemoteUri = "EventServerRemoteInterface.rem";
        public const string EventServerToClientRemoteCallbackUri = "EventServerToClientRemoteCallbackUri.rem";

        public const string GeneralServicesRemoteUri = "GeneralServicesRemoteInterface.rem";
        public const string GeneralServicesToClientRemoteCallbackUri = "GeneralServicesToClientRemoteCallbackUri.rem";

        public const string ReferenceDataRemoteUri = "ReferenceDataRemoteInterface.rem";
        public const string ReferenceDataToClientRemoteCallbackUri = "ReferenceDataToClientRemoteCallbackUri.rem";

        public const string BusinessModelServerRemoteUri = "BusinessModelServerRemoteInterface.rem";
        public const string BusinessModelServerServerToClientRemoteCallbackUri = "BusinessModelServerToClientRemoteCallbackUri.rem";

        // Ports
        public const int EventServerDefaultPortNumber = 809;
        /// <summary>
        /// Default ports run one apart, from 809 to 812, one per service.
        /// </summary>
        public const int GeneralServicesDefaultPortNumber = 810;
        public const int ReferenceDataDefaultPortNumber = 811;
        public const int BusinessModelServerDefaultPortNumber = 812;

        /// <summary>
        /// 0 stands for no port: GenuineChannelsUtils.RegisterChannel then leaves the port out of
        /// the channel properties.
        /// </summary>
        public const int InvalidPortNumber = 0;
    }
}
