/*
 * Serializable ArrayList of untyped entries with only a parameterless constructor.
 */
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    [Serializable]
    public class ClientIdSet : System.Collections.ArrayList
    {
        public ClientIdSet() : base() { }
    }
}
