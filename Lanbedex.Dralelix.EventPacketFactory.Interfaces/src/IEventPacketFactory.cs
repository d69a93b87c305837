/*
 * Top-level factory contract: Initialise takes a ShiftId and a reference data version delegate,
 * and thirteen properties expose the category factories whose Create methods build the packets. It
 * also answers which data elements an event type requires and classifies a data element as Lookup
 * or NotLookup.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;

using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.EventPacketFactory.Interfaces
{
    public interface IEventPacketFactory
    {
        void Initialise(IGeneralServicesManager IgeneralServicesManager, ShiftId shiftId, GetReferenceDataVersionDelegate refVersionMethod);

        IAllocationEventFactory Allocation { get; }

        IMeasureEventFactory Measure { get; }

        IAttributeEventFactory Attribute { get; }

        IStatusEventFactory Status { get; }

        IPositionEventFactory Position { get; }

        IGradeEventFactory Grade { get; }

        ITargetsEventFactory Targets { get; }

        ICommentsEventFactory Comments { get; }

        INotificationsEventFactory Notifications { get; }

        ISystemEventFactory System { get; }

        IAlarmEventFactory Alarm { get; }

        ICalibrationEventFactory Calibration { get; }

        ISICEventFactory SIC { get; }

        /// <summary>
        /// Unlike the category factories, which take the list by ref, this returns it through out,
        /// so the caller need not create one.
        /// </summary>
        bool GetRequiredDataElements(EventType eventType, out List<string> dataElements);

        /// <summary>
        /// Both missing and superfluous element names come back through out lists alongside the
        /// bool result.
        /// </summary>
        bool ValidateEventPacketDataElements(EventPacket ep, out List<string> missingElements, out List<string> superfluousElements);

        DataElementDataType GetDataElementDataType(EventType eventType, string dataElement);
    }
}
