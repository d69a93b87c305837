/*
 * Defines event trimming by a protected shift end and a trim cutoff.
 */
using System;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    interface IBusinessModelCleanup
    {
        long TrimEvents(DateTime previousProtectedShiftEnd, DateTime trimDateTime);
    }
}
