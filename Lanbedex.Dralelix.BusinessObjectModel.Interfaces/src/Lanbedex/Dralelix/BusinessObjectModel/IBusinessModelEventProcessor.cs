using System.Xml.Serialization;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// Defines an interface through which the BM requests that an event be processed, including a packet containing the eventType, XML string and optional params.
    /// </summary>
    public interface IBusinessModelEventProcessor
    {
        /// <summary>
        /// The caller supplies the logger, so errors during processing are reported through it. The
        /// bool result tells whether the packet was processed.
        /// </summary>
        bool ProcessEvent(EventPacket eventPacket, IApplicationErrorLogger errorLogger);
    }
}
