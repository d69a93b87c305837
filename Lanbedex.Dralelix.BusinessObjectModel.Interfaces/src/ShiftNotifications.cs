/*
 * Declares a void callback type whose handlers receive one Shift object.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces {
    public delegate void OnShiftChangedDelegate(Shift shift);
}
