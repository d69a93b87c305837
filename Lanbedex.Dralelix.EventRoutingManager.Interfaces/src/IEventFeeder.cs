using System;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.EventRoutingManager.Interfaces
{
    public interface IEventFeeder
    {
        event Lanbedex.Dralelix.BusinessObjectModel.Interfaces.OnEventPacketRaisedDelegate OnRaiseEventPacket;

        /// <summary>
        /// True only for the feeder returned by GetRealTimeEventFeeder; custom feeders replay
        /// stored events instead.
        /// </summary>
        bool IsRealTimeFeeder
        {
            get;
        }

        void RegisterBusinessModel(Lanbedex.Dralelix.BusinessObjectModel.Interfaces.IBusinessModel businessModel);
        void DeregisterBusinessModel(Lanbedex.Dralelix.BusinessObjectModel.Interfaces.IBusinessModel businessModel);

        /// <summary>
        /// A count of events still waiting to be raised, returned as a long so large replay
        /// backlogs do not overflow.
        /// </summary>
        long GetNumberOfQueuedEvents();

        /// <summary>
        /// The settable time position of playback, which lets a replay start from or jump to a
        /// chosen moment.
        /// </summary>
        DateTime CurrentEventDateTime { get; set; }

        /// <summary>
        /// Begin playback
        /// </summary>
        /// <param name="speedMultiple"></param> pass 0 for as fast as possible
        void PlayEvents(int speedMultiple);

        /// <summary>
        /// Streams events as they arrive rather than replaying them at a chosen speed.
        /// </summary>
        void ProcessRealTime();

        /// <summary>
        /// Begin playback
        /// </summary>
        /// <param name="speedMultiple"></param> pass 0 for as fast as possible
        /// <param name="stopDateTime"></param> specify the time to stop processing before reaching the end of the current batch 
        void PlayEvents(int speedMultiple, DateTime stopDateTime);

        /// <summary>
        /// To allow stop/start functionality
        /// </summary>
        void PauseEvents();                
    }
}
