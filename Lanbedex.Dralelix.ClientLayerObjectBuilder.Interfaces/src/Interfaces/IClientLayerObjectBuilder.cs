using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Interfaces;
using Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces;
using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.EventRoutingManager.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;

namespace Lanbedex.Dralelix.ClientLayerObjectBuilder.Interfaces
{
    /// <summary>
    /// Exposes the mechanisms used by external client applications to gain 
    /// access to the publicly-supported capabilities and services of the 
    /// Lanbedex Dralelix system
    /// </summary>
    public interface IClientLayerObjectBuilder : IDisposable
    {
        
        #region PROPERTIES
        
        /// <summary>
        /// Auto start new shift if EventServerAutoSynch is true and an old/finished shift is being played.
        /// </summary>
        bool AutoStartNewShift { get; set; }
        
        #endregion


        #region EVENTS
        
        /// <summary>
        /// Attach to this event to receive notification of processing times and what event.
        /// </summary>
        event BatchEventUpdateProgressDelegate OnBatchEventProcessingProgressUpdate;
        
        /// <summary>
        /// Attach to this event to receive notification of when the component enters and exits batch event mode.
        /// </summary>
        event SetEventBatchModeDelegate OnSetBatchEventMode;

        /// <summary>
        /// Assemblies used by the system use a variety of bespoke protocols for relaying details of important events
        /// such as warning or failure conditions.  This event uses a common structure for relaying this information.
        /// </summary>
        event StatusMessageDelegate OnStatusMessage;

        /// <summary>
        /// Fires when the event server inits/shuts down a syncronisation session
        /// </summary>
        event SyncStateChangedDelegate OnEventServerSynchronisationStateChanged;
        
        #endregion


        #region CLIENT SYSTEM INITIALISATION
        
        /// <summary>
        /// Sets the external client up to run in its default configuration
        /// </summary>
        /// <param name="applicationId">The Id for the application </param>
        /// <param name="profileName">The profile name which the client should use.  If this 
        /// profile name does not already exist, the system will create it as default profile and use it.</param>
        /// <param name="isRunningInLightweightMode">If true, all major Dralelix subsystems wil be
        /// deprived of their device communication capabilities (those that have the capability) and will operate center
        /// in lightweight mode where they will only operate with databases and the event server API.  
        /// In this mode any data created will be sent as events to all current event servers.</param>
        void Initialise(
            string applicationId, 
            string profileName,
            bool isRunningInLightweightMode);
        
        /// <summary>
        /// Sets the external client up to run in its default configuration.
        /// </summary>
        /// <param name="applicationId">The Id for the application </param>
        /// <param name="profileName">The profile name which the client should use.  If this 
        /// profile name does not already exist, the system will create it as default profile and use it.</param>
        /// <param name="isRunningInLightweightMode">If true, all major Dralelix subsystems wil be
        /// deprived of their device communication capabilities (those that have the capability) and will operate center
        /// in lightweight mode where they will only operate with databases and the event server API.  
        /// In this mode any data created will be sent as events to all current event servers.</param>
        /// <param name="equipmentCode">The equipment code for the PC the client is running on.</param>
        void Initialise(
            string applicationId, 
            string profileName,
            bool isRunningInLightweightMode,
            string equipmentCode);

        /// <summary>
        /// Sets the external client up to run in its default configuration.
        /// </summary>
        /// <param name="applicationId">The Id for the application </param>
        /// <param name="profileName">The profile name which the client should use.  If this 
        /// profile name does not already exist, the system will create it as default profile and use it.</param>
        /// <param name="isRunningInLightweightMode">If true, all major Dralelix subsystems wil be
        /// deprived of their device communication capabilities (those that have the capability) and will operate center
        /// in lightweight mode where they will only operate with databases and the event server API.  
        /// In this mode any data created will be sent as events to all current event servers.</param>
        /// <param name="equipmentCode">The equipment code for the PC the client is running on.</param>
        /// <param name="eventServerAutoSynch">If true then auto start new shift if new events are detected on the event server and an old/finished shift is being played.</param>
        void Initialise(
            string applicationId, 
            string profileName,
            bool isRunningInLightweightMode,
            string equipmentCode,
            bool eventServerAutoSynch);
                
        /// <summary>
        /// Before triggering data load for developers can opt to register the groups in which they are interested.  By default if 
        /// this method is not called, the system will attempt to load the data for ALL reference groups it encounters in an event stream.
        /// </summary>
        /// <param name="requiredReferenceGroups">A list containing the required reference group/key value pairs.
        /// Pass a list containing a single item with value zero to indicate that the client wishes to load all 
        /// available groups.</param>
        void RegisterRequiredReferenceGroups(List<ReferenceGroupKeyPair> requiredReferenceGroups);
        
        #endregion

        
        #region CONTROL OVER HISTORIC / REAL-TIME REPLAY
        
        /// <summary>
        /// Loads all available data for the specified shift, and synchronises it with its 
        /// relevant event server.
        /// </summary>
        /// <param name="shift">The shift whose data is to be loaded</param>
        /// <param name="requestTag">Used to identify the request.</param>
        void LoadHistoricData(Shift shift, string requestTag, bool raiseNotifications);

        
        /// <summary>
        /// Loads all available data within the specified
        /// period.
        /// </summary>
        /// <param name="startTime">The startTime to load historic data from.</param>
        /// <param name="endTime">The endTime to load historic data from.</param>
        /// <param name="requestTag">Used to identify the request.</param>
        void LoadHistoricData(DateTime startTime, DateTime endTime, string requestTag);

        /// <summary>
        /// Loads all available data within the specified
        /// period.
        /// </summary>
        /// <param name="startTime">The startTime to load historic data from.</param>
        /// <param name="endTime">The endTime to load historic data from.</param>
        /// <param name="equipCodeFilter">The list of pieces of equipment which the data inspector needs data for only.  If left to null, will
        /// retrieve data for all pieces of equipment.</param>
        /// <param name="requestTag">Used to identify the request.</param>
        void LoadHistoricData(DateTime startTime, DateTime endTime, List<string> equipCodeFilter, string requestTag);

        /// <summary>
        /// Un-loads all data for the specified shift, by removing the applicable entities
        /// from the business model.
        /// </summary>
        void UnloadHistoricData(Shift shift);

        #endregion


        #region ACCESS TO SUBSYSTEMS
        
        /// <summary>
        /// Returns a reference to the business object model manager
        /// </summary>
        /// <returns>The Business Model.</returns>
        IBusinessModelManager GetBusinessModelManagerInstance();
        
        /// <summary>
        /// This method provides access to the built-in reference data component for retrieving
        /// reference data.
        /// </summary>
        /// <returns>An instance of the default reference data manager</returns>
        IReferenceDataReader GetReferenceDataReaderInstance();
        
        /// <summary>
        /// This method returns a local instance of the built-in event routing manager
        /// </summary>
        /// <returns>An instance of the default event router</returns>
        IEventRoutingManager GetEventRoutingManagerInstance();
        
        /// <summary>
        /// Returns a reference to the playback and debugging control interface for
        /// shift-control from a single interface.
        /// </summary>
        /// <returns>The interface which controls playback and debugging.</returns>
        IShiftPlaybackControl GetEventPlaybackController();
        
        /// <summary>
        /// This method returns a local instance of the centralised subsystem services manager.
        /// </summary>
        /// <returns>Class that provides management on behalf of the Client Builder</returns>
        IGeneralServicesManager GetGeneralServicesManagerInstance();
        
        /// <summary>
        /// This method provides access to the built-in facilities for managing communications
        /// with devices.  This is a factory-type interface.
        /// </summary>
        /// <returns>An instance of the default communications component instance for this assembly.</returns>
        ICommunications GetCommunicationsManagerInstance();

        /// <summary>
        /// This method provides access to the proper subscription management interface for the client
        /// application.  This is a factory method which will in all likelihood provide a different
        /// type of interface based on what build configuration the client-layer assembly has been compiled for.
        /// </summary>
        /// <returns>Returns an instance of the client subscription manager</returns>
        IClientSubscriptionManager GetSubscriptionManager();
        
        /// <summary>
        /// This method provides access to the publicly visible event factory 
        /// </summary>
        /// <returns>Provides access to the default event factory component.</returns>
        IEventPacketFactory GetEventFactoryInstance();

        #endregion


        #region OTHER
        
        /// <summary>
        /// Set true if client is syncronising with the event server. This is different to EventServerSynchronised event. This occurs as soon
        /// as IEventRoutingManager.driveEventSynch is called.
        /// </summary>
        /// <returns>A bool.</returns>
        bool IsClientSynchronisingWithEventServer();
        
        #endregion
    }

    /// <summary>
    /// Centralises control of event playback and debugging from a single interface.  This interface
    /// is heterogeneous to support debugging, post-event investigation,
    /// coaching and training.
    /// </summary>
    public interface IShiftPlaybackControl
    {
        /// <summary>
        /// Provides a list of all shifts defined within the system.
        /// </summary>
        /// <param name="shifts">Receiving target for shift entities, initialised when the call returns</param>
        void GetAllShifts(out List<Shift> shifts);

        /// <summary>
        /// Marks a shift as ready to be played back
        /// </summary>
        /// <param name="shift">The targeted shift to prepare</param>
        bool LoadShiftForPlayback(Shift shift);

        /// <summary>
        /// Allows a target playback time to be set
        /// </summary>
        /// <param name="dateTime">The time to playback to</param>
        void SetCurrentPlaybackTime(DateTime dateTime);

        /// <summary>
        /// Returns a reference to the current time within the playback
        /// </summary>
        /// <returns>The playback time</returns>
        DateTime GetCurrentPlaybackTime();

        /// <summary>
        /// Starts event replay.  During replaying, all components receive synthesised event
        /// updates that never make it to the server as they were already saved this way during
        /// the original processing.
        /// </summary>
        /// <param name="playbackSpeed">The relative speed of execution, as a multiplier.  I.e. 2 would play back twice as fast.
        /// Supported values for this field are from -4 to 100. Set -1 to play back as fast as possible.</param>
        void Play(int playbackSpeed);
        
        /// <summary>
        /// Temporarily suspend playback but stay in debug mode
        /// </summary>
        void Pause();
        
        /// <summary>
        /// Equivalent to RUN in normal debugging, continues playback to the 
        /// latest available event.
        /// </summary>
        void ResumeRealTimeProcessing();
    }

    /// <summary>
     /// Raised when a network connection to the event server is established
     /// </summary>
     /// <param name="sender">The sending component</param>
     /// <param name="e">Additional EventArgs parameters ... none!</param>
    public delegate void OnNetworkConnectionEstablishedDelegate(Object sender, EventArgs e);

     /// <summary>
     /// Raised when the current network connection to the event server fails
     /// </summary>
     /// <param name="sender">The sending component</param>
     /// <param name="e">Additional EventArgs parameters ... none!</param>
    public delegate void OnNetworkConnectionLostDelegate(Object sender, EventArgs e);

     /// <summary>
     /// Raised when reference data events arrive
     /// </summary>
     /// <param name="sender">The sending component</param>
     /// <param name="e">Additional EventArgs parameters ... none!</param>
    public delegate void OnReferenceDataChangedDelegate(Object sender, EventArgs e);

    /// <summary>
    /// Delegate used to raise OnEventServerSynchronisationStateChanged event.
    /// </summary>
    public delegate void SyncStateChangedDelegate(bool flag, List<string> requestTag);
    
}

namespace Lanbedex.Dralelix.Factory
{
    /// <summary>
    /// Defines the interface for the factory through which client applications and the control
    /// application for host controller of the Lanbedex Dralelix system
    /// can obtain the required functionality.
    /// </summary>
    public interface IClientLayerInterfaceFactory 
    {
        /// <summary>
        /// Returns a reference to the current client builder interface, or creates one
        /// depending upon the operating mode of the system.
        /// </summary>
        /// <param name="clientBuilder">The client builder to be initialised</param>
        void GetInterface(ref IClientLayerObjectBuilder clientBuilder);
                
    }
}
