/*
 * Declares a delegate type whose handlers take a minimum and a maximum DateTime and return
 * nothing; it is the only declaration in this file.
 */
using System;
using System.Net.Sockets;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.EventGenerator.Interfaces;
using Lanbedex.Dralelix.EventStore.Interfaces;
using Lanbedex.Dralelix.EventRoutingManager.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;

namespace Lanbedex.Dralelix.EventRoutingManager
{
    #region public delegates

    /// <summary>
    /// The parameters arrive in the order minDateTime then maxDateTime, and nothing in the
    /// signature requires minDateTime to be earlier.
    /// </summary>
    public delegate void OnRequestEventPacketSetDelegate(DateTime minDateTime, DateTime maxDateTime);
    #endregion public delegates

}
