using System;

namespace Lanbedex.Dralelix.Common
{
    /// <summary>
    /// The parts of a business object a change notification reports. A bit mask: elements are
    /// combined with | and tested with &amp;.
    /// </summary>
    [Flags]
    public enum BusinessModelDataElement
    {
        unknown = 0,
        position = 0x1,
        primaryAllocation = 0x2,
        measure = 0x4,
        status = 0x8,
        equipmentAllocation = 0x10,
        equipmentAllocatedToMe = 0x20,
        peopleAllocatedToMe = 0x40,
        attributeValue = 0x80,
        materialMovement = 0x100,
        destinationAllocation = 0x200,
        zoneStatus = 0x400,
        shift = 0x800,
        numberOfEvents = 0x1000,
        modelProperties = 0x2000,
        dateTimeChangedElement = 0x4000,
        userDefinedBusinessObjectDataElement = 0x8000,

        /// <summary>
        /// Every element at once.
        /// </summary>
        InvalidateEverythingBusinessModelDataElement = 0xFFFF
    }
}
