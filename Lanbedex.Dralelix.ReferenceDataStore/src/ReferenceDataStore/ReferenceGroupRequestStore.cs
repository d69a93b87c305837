/*
 * Keeps the outstanding reference requests, keyed by each request's UniqueString and held in key
 * order. AddRequest queues a request, or re-arms one already queued whose earlier attempt failed.
 * GetRequests copies a batch without removing it. UpdateRequestState drops a request once it
 * reaches Processed and otherwise records its new state. ResetPendingRequests turns every
 * unfinished request back to Unprocessed. Every method that touches the list locks the same
 * SyncRoot, so these calls can come from different threads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.ClientDatabase;


namespace Lanbedex.Dralelix.ReferenceDataStore
{
    internal class ReferenceGroupRequestStore
    {
        /// <summary>
        /// Sorted by key, not by arrival, so the "first" requests that GetRequests hands out are
        /// those with the lowest UniqueString values.
        /// </summary>
        SortedList m_referenceRequestObjects;

        /// <summary>
        /// Default Construtor
        /// </summary>
        public ReferenceGroupRequestStore()
        {
            m_referenceRequestObjects = new SortedList();
        }

        /// <summary>
        /// AddRequest
        /// </summary>
        /// <param name="request">request</param>
        public void AddRequest(RequestReferenceObject request)
        {
            // Holding the lock keeps the add, the trace and the state check below as one step with
            // respect to the other methods.
            lock (m_referenceRequestObjects.SyncRoot)
            {
                // On a duplicate key the stored object is kept and the argument is discarded, so
                // the state check below reads the stored object's state.
                if (!m_referenceRequestObjects.Contains(request.UniqueString))
                {
                    m_referenceRequestObjects.Add(request.UniqueString, request);

                    MMTrace.TraceInformation("RefRequest:Added:" + request.UniqueString + " there are currently " + m_referenceRequestObjects.Count + " outstanding requests");

                    // Traces every outstanding request on each new add, so the logging grows with
                    // the size of the store.
                    for (int loopCount = 0; loopCount < m_referenceRequestObjects.Count; loopCount++)
                    {
                        RequestReferenceObject outStandingRequest = (RequestReferenceObject)m_referenceRequestObjects.GetByIndex(loopCount) ;
                        MMTrace.TraceInformation("  Existing request " + loopCount + " - " + outStandingRequest.UniqueString);
                    }

                }

                // A request that failed or timed out is set back to Unprocessed so it is asked for again.
                if (
                    (((RequestReferenceObject)m_referenceRequestObjects[request.UniqueString]).ProcessState == MessageProcessedStateConstants.MessageProcessedState.FailedToProcessAtServer) ||
                    (((RequestReferenceObject)m_referenceRequestObjects[request.UniqueString]).ProcessState == MessageProcessedStateConstants.MessageProcessedState.FailedToBeAcknowledged))
                {
                    ((RequestReferenceObject)m_referenceRequestObjects[request.UniqueString]).ProcessState = MessageProcessedStateConstants.MessageProcessedState.Unprocessed;
                }
            }
        }

        /// <summary>
        /// AddRequest
        /// </summary>
        /// <param name="requests">requests</param>
        public void AddRequest(List<RequestReferenceObject> requests)
        {
            // Each item takes the lock separately, so other calls may interleave between items.
            for (int loopCount = 0; loopCount < requests.Count; loopCount++)
            {
                this.AddRequest(requests[loopCount]);
            }
        }

        /// <summary>
        /// RemoveRequest
        /// </summary>
        /// <param name="request">request</param>
        public void RemoveRequest(RequestReferenceObject request)
        {
            lock (m_referenceRequestObjects.SyncRoot)
            {
                if (m_referenceRequestObjects.Contains(request.UniqueString))
                {
                    m_referenceRequestObjects.Remove(request.UniqueString);
                }
            }
        }

        /// <summary>
        /// GetRequests
        /// </summary>
        /// <param name="count">count</param>
        /// <returns>SortedList</returns>
        public SortedList GetRequests(int count)
        {
            SortedList sortedList = new SortedList();

            lock (m_referenceRequestObjects.SyncRoot)
            {
                // A count of 0, or one larger than the store, means all requests. For example,
                // with 5 stored, count 10 or 0 both give 5, while a negative count leaves the loop
                // idle and returns an empty list.
                if (count > m_referenceRequestObjects.Count || count == 0)
                {
                    count = m_referenceRequestObjects.Count;
                }


                // Requests are neither removed nor marked here, so repeated calls return the same
                // ones until they are removed or processed.
                for (int loopCount = 0; loopCount < count; loopCount++)
                {
                    // pull out the request details

                    RequestReferenceObject newRequest = (RequestReferenceObject)m_referenceRequestObjects.GetByIndex(loopCount);
                    // Source keys are unique, so this Add cannot hit a duplicate key.
                    sortedList.Add(newRequest.UniqueString, newRequest);
                }
            }
            // The returned list is new, but its entries are the stored request objects, so state
            // set through them is seen by the store.
            return sortedList;
        }

        /// <summary>
        /// RemoveRequests
        /// </summary>
        /// <param name="requests">requests</param>
        public void RemoveRequests(ArrayList requests)
        {
            // One lock covers the whole batch, so other calls see either none or all of these
            // removals. Each element must be a RequestReferenceObject, or the cast throws.
            lock (m_referenceRequestObjects.SyncRoot)
            {
                for (int loopCount = 0; loopCount < requests.Count; loopCount++)
                {
                    if (m_referenceRequestObjects.Contains(((RequestReferenceObject)requests[loopCount]).UniqueString))
                    {
                        m_referenceRequestObjects.Remove(((RequestReferenceObject)requests[loopCount]).UniqueString);
                    }
                }
            }
        }

        /// <summary>
        /// UpdateRequestState
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="state">state</param>
        public void UpdateRequestState(string key, MessageProcessedStateConstants.MessageProcessedState state)
        {
            lock (m_referenceRequestObjects.SyncRoot)
            {
                // An unknown key is ignored, for example a reply for a request that was already
                // removed.
                if (m_referenceRequestObjects.Contains(key))
                {
                    // Processed means the reply has arrived, so the request is dropped rather than
                    // kept with that state.
                    if (state == MessageProcessedStateConstants.MessageProcessedState.Processed)
                    {
                        MMTrace.TraceInformation("RefRequest:Recieved:" + key);
                        m_referenceRequestObjects.Remove(key);
                    }
                    else
                    {
                        ((RequestReferenceObject)m_referenceRequestObjects[key]).ProcessState = state;
                    }

                }
            }
        }



        /// <summary>
        /// Moves every stored request whose state is not Processed back to Unprocessed, so the
        /// whole backlog is asked for again.
        /// </summary>
        internal void ResetPendingRequests()
        {
            lock (m_referenceRequestObjects.SyncRoot)
            {
                for (int loopCount = 0; loopCount < m_referenceRequestObjects.Count; loopCount++)
                {
                    // Entries added with a Processed state keep it. Every other state, such as
                    // FailedToBeAcknowledged, is reset.
                    if (((RequestReferenceObject)m_referenceRequestObjects.GetByIndex(loopCount)).ProcessState != MessageProcessedStateConstants.MessageProcessedState.Processed)
                    {
                        ((RequestReferenceObject)m_referenceRequestObjects.GetByIndex(loopCount)).ProcessState = MessageProcessedStateConstants.MessageProcessedState.Unprocessed;
                    }
                }
            }
        }
    }
}
