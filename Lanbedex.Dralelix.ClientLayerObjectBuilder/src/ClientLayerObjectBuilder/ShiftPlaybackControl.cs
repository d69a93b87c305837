using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SerialisationObjects = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.EventRoutingManager.Interfaces;

namespace Lanbedex.Dralelix.ClientLayerObjectBuilder
{
    /// <summary>
    /// This class provides an interface for controlling a shift playback.
    /// All methods in this class should be called from a Client GUI via COM callbacks.
    /// </summary>
    public class ShiftPlaybackControl : IShiftPlaybackControl
    {
        /// <summary>
        /// A shift load is counted as failed if its completion tag has not come back within two
        /// minutes.
        /// </summary>
        const int GetEventsTimeoutMilliseconds = 120000; // 120 seconds for larger shifts

        IClientLayerObjectBuilder m_clientLayer;
        IBusinessModel m_businessModel;
        IEventRoutingManager m_eventRouter;
        IEventFeeder m_eventFeeder;
        int m_playbackSpeed;
        ManualResetEvent m_eventsReturnedWaitObject;
        string m_lastRequestTag;
        bool m_eventsReceived;

        /// <summary>
        /// Constructor for this class.
        /// </summary>
        /// <param name="clientLayer">The client layer object builder that this class belongs to</param>
        /// <param name="businessModel">The business model object that belongs to the client layer object builder</param>
        /// <param name="eventRouter">The event routing manager object that belongs to the client layer object builder</param>
        public ShiftPlaybackControl(IClientLayerObjectBuilder clientLayer, 
                                    IBusinessModel businessModel, 
                                    IEventRoutingManager eventRouter)
        {
            m_clientLayer = clientLayer;
            m_businessModel = businessModel;
            m_eventRouter = eventRouter;
            m_eventFeeder = m_eventRouter.GetRealTimeEventFeeder();
            m_playbackSpeed = 1;
            m_eventsReturnedWaitObject = new ManualResetEvent(false);
            m_lastRequestTag = "";
            m_eventsReceived = false;
            // Synchronisation callbacks arrive on another thread and release the wait in
            // LoadShiftForPlayback.
            m_clientLayer.OnEventServerSynchronisationStateChanged += this.m_clientLayer_OnEventServerSynchronisationStateChanged;
        }

        /// <summary>
        /// This function signals the waiting shift load once event synchronisation has completed
        /// for the last request
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="requestTag"></param>
        void m_clientLayer_OnEventServerSynchronisationStateChanged(bool flag, List<string> requestTag)
        {
            try
            {
                // A true flag means synchronisation is still running; only the completion
                // notification is acted on.
                if (flag == true) // Event server sync in progress
                {
                    return;
                }

                // No load has been requested yet, so there is nothing to signal.
                if (m_lastRequestTag == "")
                {
                    return;
                }

                // Completions for other requests are ignored; only the tag of the latest load
                // releases the waiter.
                if (requestTag.Contains(m_lastRequestTag))
                {
                    // The flag is set before the event so the woken waiter reads true.
                    m_eventsReceived = true;
                    m_eventsReturnedWaitObject.Set();
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// This method returns the shifts in the database.
        /// </summary>
        /// <param name="shifts">This parameter returns the shifts in the database</param>
        public void GetAllShifts(out List<Shift> shifts)
        {
            shifts = null;

            try
            {
                m_businessModel.GetAllShifts(out shifts);
                        
                // Callers always get a list, empty when the model returns none.
                if (shifts == null)
                {
                    shifts = new List<Shift>();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function sets the playback time to the shift start, requests the shift's events
        /// and waits for them to be returned
        /// </summary>
        /// <param name="shift">Shift that needs to be loaded.</param>
        /// <returns>True if successfully loaded, false otherwise</returns>
        public bool LoadShiftForPlayback(Shift shift)
        {

            try
            {
                if (shift == null)
                {
                    return false;
                }

                // This also pauses the feeder, so no events are played while the shift is being
                // reloaded.
                SetCurrentPlaybackTime(shift.ShiftStartDateTime);

                // Clear all events that belong to this shift
                m_businessModel.ClearEventsAfterGivenTime(shift.ShiftStartDateTime);

                // Reset the signal for returned events.
                m_eventsReturnedWaitObject.Reset();

                // Generate a string that will be used as the request tag
                m_lastRequestTag = @"EventRequest_" + shift.GetShiftKey() + @"_" + DateTime.Now.Ticks.ToString();
                // Both the reset and this flag come before the request, so a completion arriving
                // quickly is not lost or overwritten.
                m_eventsReceived = false;

                m_clientLayer.LoadHistoricData(shift, m_lastRequestTag, true);

                // Wait for events to return completion tag
                m_eventsReturnedWaitObject.WaitOne(GetEventsTimeoutMilliseconds,false);

                // False when the wait timed out without a matching completion.
                return m_eventsReceived;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void SetCurrentPlaybackTime(DateTime dateTime)
        {
            try
            {
                m_eventFeeder.PauseEvents();
                m_eventFeeder.CurrentEventDateTime = dateTime;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public DateTime GetCurrentPlaybackTime()
        {
            try
            {
                return m_eventFeeder.CurrentEventDateTime;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This method starts the event feeding and the playback process. It will also continue with any realtime
        /// events that are received, subject to rules
        /// </summary>
        /// <param name="playbackSpeed"></param>
        public void Play(int playbackSpeed)
        {
            try
            {
                // A speed of zero would stall playback, so it is treated as normal speed.
                if (playbackSpeed == 0)
                {
                    playbackSpeed = 1;
                }

                // Speed is clamped to the range -20 to 20; for example 35 plays at 20 and -50 at
                // -20. Negative values are passed on unchanged in sign.
                if (playbackSpeed > 20)
                {
                    playbackSpeed = 20;
                }
                if (playbackSpeed < -20)
                {
                    playbackSpeed = -20;
                }

                m_playbackSpeed = playbackSpeed;
                m_eventFeeder.PlayEvents(playbackSpeed);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This method pauses the event feeding
        /// </summary>
        public void Pause()
        {
            try
            {
                m_eventFeeder.PauseEvents();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This method resumes real time processing of incoming events
        /// This method should be called before the call to Play if the
        /// Pause function was called first
        /// </summary>
        public void ResumeRealTimeProcessing()
        {
            try
            {
                m_eventFeeder.ProcessRealTime();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
