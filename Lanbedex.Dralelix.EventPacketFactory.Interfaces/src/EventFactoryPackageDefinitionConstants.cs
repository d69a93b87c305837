/*
 * String constants for the event factory package: its package name, the full name of the instance
 * manager interface, and five token reference group names from LOCATION to PLAN.
 */
namespace Lanbedex.Dralelix.EventPacketFactory.Interfaces
{
    public class EventFactoryPackageDefinitionConstants
    {
        public const string PACKAGE_NAME = "EventFactory";
        /// <summary>
        /// A rename of IEventPacketFactoryInstanceManager or its namespace leaves this string
        /// unchanged, so it must be kept in step by hand.
        /// </summary>
        public const string INTERFACE_NAME = "Lanbedex.Dralelix.EventPacketFactory.Interfaces.IEventPacketFactoryInstanceManager";
        public const string PRIMARY_TOKEN_REF_GROUP_LOCATION = "LOCATION";
        public const string PRIMARY_TOKEN_REF_GROUP_EQUIPMENT = "EQUIPMENT";
        public const string PRIMARY_TOKEN_REF_GROUP_PERSON = "PERSON";
        public const string PRIMARY_TOKEN_REF_GROUP_SYSTEM = "SYSTEM";
        public const string PRIMARY_TOKEN_REF_GROUP_PLAN = "PLAN";
    }
}
