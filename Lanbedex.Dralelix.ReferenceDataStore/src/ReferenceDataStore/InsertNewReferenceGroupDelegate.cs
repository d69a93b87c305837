/*
 * Declares an internal callback type that takes a new reference group and a serialiser, and
 * returns nothing.
 */
namespace Lanbedex.Dralelix.ReferenceDataStore
{
    using System.Runtime.CompilerServices;

    using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

    internal delegate void InsertNewReferenceGroupDelegate(IReferenceGroup newRefGroup, IReferenceGroupSerialiser serialiser);
}
