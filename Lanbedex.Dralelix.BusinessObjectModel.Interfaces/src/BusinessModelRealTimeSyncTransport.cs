/*
 * Carries one business object's real-time state as a serializable bundle of public fields: its id,
 * status and attribute events, allocations, operator role, continuous load events, running totals,
 * calibrations and deleted event hash codes. The collection fields have no initializer, so they
 * start null and must be assigned before use.
 */
using System;
using System.Collections.Generic;

using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    [Serializable]
    public class BusinessModelRealTimeSyncTransport
    {
        private DateTime m_dateLastUpdated = DateTime.MinValue;
        private bool m_realMobileStateIsDirty = false;
        public BusinessObjectId								Id;
        public List<StatusChangeEvent>                      StatusEvents;
        public List<AttributeValueEvent>                    AttributeEvents;        
        public Allocation                                   PrimaryAllocation;
        public Allocation                                   DestinationAllocation;
        public OperatorRoleEvent                            OperatorRole;
        public StartContinuousLoadEvent                     StartLoadEvent;
        public EndContinuousLoadEvent                       EndLoadEvent;
        public Dictionary<string, double>                   TotalMeasures;
        public Dictionary<string, double>                   TotalMovementsDumped;
        public Dictionary<string, double>                   TotalMovementsLoaded;
        public List<MeasureCalibration>                     MeasureCalibrations;
        public List<long>                                   DeletedHashcodes;
        /// <summary>
        /// DateTime.MinValue in these three fields means that no event time has been recorded from
        /// the calling client.
        /// </summary>
        public DateTime                                     LastMeasureEventTimeFromCallingClient = DateTime.MinValue;
        public DateTime                                     LastMovementDumpedEventTimeFromCallingClient = DateTime.MinValue;
        public DateTime                                     LastMovementLoadedEventTimeFromCallingClient =DateTime.MinValue;

        /// <summary>
        /// Also starts at DateTime.MinValue, so a transport that has never been stamped compares
        /// earlier than any real time.
        /// </summary>
        public DateTime DateLastUpdated
        {
            get { return m_dateLastUpdated; }
            set { m_dateLastUpdated = value; }
        }

        /// <summary>
        /// This is a stored flag only; nothing in this type sets or clears it.
        /// </summary>
        public bool RealMobileStateIsDirty
        {
            get { return m_realMobileStateIsDirty; }
            set { m_realMobileStateIsDirty = value; }
        }

    }
}
