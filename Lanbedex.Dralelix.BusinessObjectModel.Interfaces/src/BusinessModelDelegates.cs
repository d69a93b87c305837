using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Delegate for logging messages.
    /// </summary>
    public delegate void BMLogMessageDelegate(IBusinessModel bm, string moduleId, string messageCode, string messageDetails,
        ErrorConstants.ErrorSeverityLevel severity, params string[] messageParams);

    /// <summary>
    /// Allows others to receive merged alarms.
    /// </summary>
    public delegate void AlarmDelegate(IBusinessObjectReader sender, IBMAlarm alarm);

    /// <summary>
    /// Provides news of when the business model has changed state.
    /// </summary>
    /// <param name="currentState"></param>
    public delegate void BusinessModelStateChangeDelegate(BusinessModelState currentState);

    /// <summary>
    /// Used to pass the results of asynchronous calls to get history back to the calling application.
    /// </summary>
    public delegate void BusinessModelAsyncQueryResultDelegate(DateTime querySubmitTime, object queryId, BusinessObjectQuery queryObject);

    /// <summary>
    /// Hands back the whole enquiry object, so its result and state travel with it.
    /// </summary>
    public delegate void BusinessModelAsyncEnquiryResultDelegate(IAsyncBusinessModelEnquiry queryObject);

     /// <summary>
    /// For returning results of async process to the calling client.
    /// </summary>
    /// <param name="plannedAllocations">Collection of max one record of the next planned task.</param>
    public delegate void BusinessModelPersonalAllocationResultDelegate(List<PlannedPersonAllocationTask> plannedAllocations);

    /// <summary>
    /// Reports which business object of the given type was identified in the given model.
    /// </summary>
    public delegate void BusinessObjectIdentificationDelegate(IBusinessModel businessModel, BusinessObjectType businessObjectType, IBusinessObjectReader businessObject);
}
