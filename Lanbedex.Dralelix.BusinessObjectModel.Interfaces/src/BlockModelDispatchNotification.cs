/*
 * Carries the result of a block model dispatch worked out from a position trace: whether it
 * succeeded, the truck, the destination assigned, an error code, the trace start and end times,
 * the cutting depth and width and the material. Only the full constructor writes this class's own
 * fields, so after construction they can only be read through the getters. The parameterless
 * constructor passes a null client id and leaves every dispatch field at its default.
 */
using System;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// this event carries information regarding the result of a trace based block model dispatch
    /// 
    /// This notification can be supressed using the smartSubscriber->notificationIsVisible system setting
    /// </summary>
    public class BlockModelDispatchNotification : IBusinessEvent
    {
        private bool m_dispatchSucceeded;

        private String m_dispatchedTruck;

        private DateTime m_traceStartTime;
        private DateTime m_traceEndTime;

        private String m_assignedDestination;

        /// <summary>
        /// The error code is stored apart from the success flag; nothing here requires one to agree
        /// with the other.
        /// </summary>
        private String m_errorCode;
        private String m_material;

        private double m_cuttingDepth;
        private double m_cuttingWidth;

        /// <summary>
        /// Dispatch fields keep their defaults here: false, null strings, 0.0 for the cutting
        /// values and default DateTime values for the trace times.
        /// </summary>
        public BlockModelDispatchNotification() : base(null)
        {}

        /// <summary>
        /// Argument order differs from field order: the destination comes before the trace times,
        /// and the error code before the cutting depth and width, so positional callers must follow
        /// this signature.
        /// </summary>
        public BlockModelDispatchNotification(long eventHashcode, DateTime eventTime, bool isLocallyGeneratedEvent,
            bool eventWasEdited, bool dispatchSucceeded, String truck, String assignedDestn,
            DateTime startTraceTime, DateTime endTraceTime, string errorCode,
            double cuttingDepth, double cuttingWidth, String materialCode, long editTimestamp, ClientId clientId)
            : base(clientId)
        {
            // These first five assignments fill event fields this class inherits; the rest fill
            // the dispatch fields declared above.
            m_editTimestamp = editTimestamp;
            m_eventDateTime = eventTime;
            m_eventHashCode = eventHashcode;
            m_isAnEditedEvent = eventWasEdited;
            m_isLocallyGeneratedEvent = isLocallyGeneratedEvent;
            m_dispatchSucceeded = dispatchSucceeded;
            m_dispatchedTruck = truck;
            m_assignedDestination = assignedDestn;
            m_cuttingDepth = cuttingDepth;
            m_cuttingWidth = cuttingWidth;
            m_errorCode = errorCode;
            m_traceStartTime = startTraceTime;
            m_traceEndTime = endTraceTime;
            m_material = materialCode;
        }

        #region Accessors for the private members

        public bool DispatchSucceeded
        {
            get { return m_dispatchSucceeded; }
        }

        public string DispatchedTruck
        {
            get { return m_dispatchedTruck; }
        }

        public string Material
        {
            get { return m_material; }
        }

        public DateTime TraceStartTime
        {
            get { return m_traceStartTime; }
        }

        public DateTime TraceEndTime
        {
            get { return m_traceEndTime; }
        }

        public string AssignedDestination
        {
            get { return m_assignedDestination; }
        }

        public string ErrorCode
        {
            get { return m_errorCode; }
        }

        public double CuttingDepth
        {
            get { return m_cuttingDepth; }
        }

        public double CuttingWidth
        {
            get { return m_cuttingWidth; }
        }
        #endregion
    }
}
