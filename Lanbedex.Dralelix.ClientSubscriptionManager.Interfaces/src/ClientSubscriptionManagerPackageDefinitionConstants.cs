/*
 * Holds two compile-time string constants: the package name and the fully qualified name of the
 * subscription manager interface.
 */
using System;

using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;



namespace Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces
{
    public class ClientSubscriptionManagerPackageDefinitionConstants
    {
        public const String PACKAGE_NAME = "ClientSubscriptionManager";
        /// <summary>
        /// Spells out IClientSubscriptionManager with its full namespace, as declared in this
        /// assembly.
        /// </summary>
        public const String INTERFACE_NAME = "Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces.IClientSubscriptionManager";
    }
}
