/*
 * Serializable ArrayList of untyped entries that adds nothing beyond a parameterless constructor.
 */
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    [Serializable]
    public class BusinessModelEnquiryPacketSet : System.Collections.ArrayList
    {
        public BusinessModelEnquiryPacketSet()
            : base()
        {
        }
    }
}
