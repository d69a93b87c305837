/*
 * Serializable ArrayList of untyped entries that inherits all of its behaviour and adds only a
 * parameterless constructor.
 */
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    [Serializable]
    public class BusinessModelSynchronisationPacketSet : System.Collections.ArrayList
    {
        public BusinessModelSynchronisationPacketSet()
            : base()
        {
        }
    }
}
