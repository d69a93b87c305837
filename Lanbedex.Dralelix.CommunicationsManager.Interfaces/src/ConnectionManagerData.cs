using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.CommunicationsManager.Interfaces
{
    /// <summary>
    /// Delegate for a batch event update notification event
    /// </summary>
    /// <param name="eventsProcessed">number of events processed</param>
    /// <param name="totalEvents">Total number of events to be processed</param>
    public delegate void BatchEventUpdateProgressDelegate(long eventsProcessed, long totalEvents);

    /// <summary>
    /// Delegate used to retrieve the keys of the events already held
    /// </summary>
    /// <param name="eventKeys">Keys of the existing events</param>
    public delegate void GetExistingEventsDelegate(out Hashtable eventKeys);

    /// <summary>
    /// Delegate used to retrieve the keys of the events already held within a time range, for synchronisation
    /// </summary>
    /// <param name="eventKeys">Keys of the existing events</param>
    /// <param name="startDateTime">Start of the time range</param>
    /// <param name="endDateTime">End of the time range</param>
    public delegate void GetExistingEventsForSyncDelegate(out Hashtable eventKeys, DateTime startDateTime, DateTime endDateTime);

    /// <summary>
    /// Delegate for a get event server events status change 
    /// </summary>
    /// <param name="requestTag">Type of request e.g. synch request of sync driven from the gui</param>
    public delegate void OnGetEventServerEventsRequestSentDelegate(string requestTag);

    /// <summary>
    /// Delegate for a get event server events has completed.
    /// </summary>
    /// <param name="requestTags">Type of request e.g. synch request of sync driven from the gui</param>
    public delegate void OnGetEventServerEventsCompleteDelegate(List<string> requestTags);

    /// <summary>
    /// Delegate for a get event server events has completed.
    /// </summary>
    /// <param name="requestTag">Type of request e.g. synch request of sync driven from the gui</param>
    /// <param name="eventsRemaining">count of events remaining</param>
    public delegate void OnGetEventServerEventsProgressDelegate(string requestTag, int eventsRemaining);

    /// <summary>
    /// Delegate called when the event batch processing begins or ends.
    /// </summary>
    /// <param name="begin">if is true the batch is beginning; otherwise it has just ended.</param>
    /// <param name="numEventsToCome">the number of events that are in the batch</param>
    /// <param name="numEventsInThisBatch">Number of events in this batch.</param>
    public delegate void SetEventBatchModeDelegate(bool begin, long numEventsToCome, long numEventsInThisBatch);
}
