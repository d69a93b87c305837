using System;
using System.Collections.Generic;
using System.Drawing;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Gen = Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
  /// <summary>
  /// Interface specifying the contract that must be met by all objects in the 
  /// system that will allow them to work in a generalised way.
  /// </summary>
  public interface IBusinessObject : IBusinessObjectReader
  {
    #region Accessors/Mutators

    /// <summary>
    /// The unique identifying token that can be used to refer to this object.
    /// </summary>
    string Code { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Add an event to this object recording its role as the primary allocation.
    /// </summary>
    /// <param name="allocation">The allocation that occurred.</param>
    void AddPrimaryAllocationEvent(Allocation allocation);

    /// <summary>
    /// Add an event to this object recording its role as destination extension.
    /// </summary>
    /// <param name="allocation">The allocation that occurred.</param>
    void AddDestinationAllocationEvent(Allocation allocation);

    /// <summary>
    /// Add a measure reading to this object.
    /// </summary>
    /// <param name="measure"></param>
    void AddMeasure(MeasureReading measure);

    /// <summary>
    /// Add a calibration event to this movement.
    /// </summary>
    /// <param name="calibration"></param>
    void AddMeasureCalibration(MeasureCalibration calibration);

    /// <summary>
    /// Add a position measurement for this object.
    /// </summary>
    /// <param name="position"></param>
    void AddPositionReading(PositionReading position, long editTimestamp, ClientId client);

    /// <summary>
    /// Add an event to this object recording its status.
    /// </summary>
    /// <param name="status"></param>
    void AddStatusChange(StatusChangeEvent status);

    /// <summary>
    /// Add an event to this object recording a change to an attribute value
    /// associated with this object.
    /// </summary>
    /// <param name="attributeEvent"></param>
    void AddAttributeValueChange(AttributeValueEvent attributeEvent);

    /// <summary>
    /// Causes the object to run all validation processes to ensure that it is currently valid.
    /// </summary>
    void ValidateObject();

    /// <summary>
    /// Causes the object to read its initial configuration values from the reference data store.
    /// Returns true if new data was found.
    /// </summary>
    /// <param name="refDataStore"></param>
    bool ReadReferenceData(IReferenceDataStore refDataStore);

    /// <summary>
    /// Alert the object that the state of a shift has changed. This allows it
    /// to push notification of this change to any cached dataset it is supporting.
    /// </summary>
    /// <param name="rosterName"></param>
    /// <param name="eventTime"></param>
    /// <param name="eventWasDeleted"></param>
    /// <param name="eventWasEdited"></param>
    /// <param name="isLocallyGeneratedEvent"></param>
    /// <param name="shKey"></param>
    void NotifyShiftHasChanged(char rosterName, DateTime eventTime, bool eventWasDeleted, bool eventWasEdited,
      bool isLocallyGeneratedEvent, string shKey);

    /// <summary>
    /// retrieve the value associated with a transaction objects association with a
    /// given optional measure.
    /// </summary>
    /// <param name="eventTime"></param>
    /// <param name="transactionObject"></param>
    /// <param name="measureCode"></param>
    /// <param name="attributeName"></param>
    /// <returns></returns>
    double GetTransactionObjectAttributeValue(DateTime eventTime, int transactionObject, string measureCode,
      string attributeName);

    /// <summary>
    /// Submit an alert event to be handled for this business object.
    /// </summary>
    /// <param name="alarm"></param>
    void ProcessAlarmEvent(BMAlarmAbstract alarm);

    /// <summary>
    /// Submit a clear alert event to be handled for this business object.
    /// </summary>
    /// <param name="alarmId"></param>
    /// <param name="eventDateTime"></param>
    void ProcessClearAlarmEvent(string alarmId, DateTime eventDateTime);

    /// <summary>
    /// Interrogate the object and determine the speed that is being applied for the
    /// given observer position.
    /// </summary>
    /// <param name="positionSystem"></param>
    /// <param name="queryTime"></param>
    /// <returns></returns>
    double GetSpeed(string positionSystem, DateTime queryTime);

    /// <summary>
    /// Optional - submit real time sync transactions - Only required for objects
    /// that have a business object factory and require only a subset of data.
    /// In general this includes GameObjects and Location objects, where the
    /// entire local model is active.
    /// </summary>
    /// 
    /// <param name="isRequestingEquipmentUnit">
    /// Flag set to indicate that we are requesting a real time state for
    /// an equipment unit (at this point, locations are also equipment).
    /// </param>
    /// 
    /// <param name="forceUpdateRegardlessOfEventTime">
    /// Flag set to indicate whether it is critical that we fix the client sync
    /// state of the client model regardless of the edit event time information. (Useful
    /// when the change notification is coming from a pathway having created the
    /// business objects specifically for this event, for example).
    /// </param>
    /// 
    /// <param name="requestingClientId">
    /// 
    /// </param>
    /// 
    /// <returns></returns>
    BusinessModelRealTimeSyncTransport GetRealTimeState(bool isRequestingEquipmentUnit,
                                                        bool forceUpdateRegardlessOfEventTime,
                                                        ClientId requestingClientId);

    /// <summary>
    /// Reads a list of all other
    /// object model object types that 
    /// are required to support the 
    /// harvest of cached data from this
    /// object.
    /// </summary>
    /// <param name="allRelatedObjects"></param>
    void GetRelatedObjects(out List<IBusinessObject> allRelatedObjects);

    #endregion
  }

  /// <summary>
  /// Interface specifying the contract that must be met by all objects in the 
  /// system that will allow them to work in a generalised way.
  /// </summary>
  public interface IBusinessObjectEquipment : IBusinessObject, IBusinessObjectReader
  {
    #region Methods

    /// <summary>
    /// Support querying the unit for movements 
    /// that it has dumped.
    /// </summary>
    /// <param name="movement"></param>
    void AddMaterialMovementDumpedByMe(MovementDumped movement);

    /// <summary>
    /// Support querying the unit for movements 
    /// that it has loaded.
    /// </summary>
    /// <param name="movement"></param>
    void AddMaterialMovementLoadedOntoMe(MovementLoaded movement);

    /// <summary>
    /// Add a StartContinousLoadingCycle event to 
    /// this equipment unit (applicable for loaders
    /// only).
    /// </summary>
    /// <param name="startLoading"></param>
    void AddStartContinousLoadingCycleEvent(StartContinuousLoadEvent startLoading);

    /// <summary>
    /// Add an EndContinousLoadingCycle event to this equipment unit
    /// (applicable for loaders only).
    /// </summary>
    /// <param name="startLoading"></param>
    void AddEndContinousLoadingCycleEvent(EndContinuousLoadEvent startLoading);

    /// <summary>
    /// Add a dispatch notification event to this truck object.
    /// </summary>
    /// <param name="notification"></param>
    void AddTruckDispatchNotification(BlockModelDispatchNotification notification);

    /// <summary>
    /// Extract lists of all the 
    /// dispatch notifications that have been
    /// received for this truck object over
    /// its load.
    /// </summary>
    /// <param name="notifications"></param>
    void GetTruckDispatchNotifications(out List<BlockModelDispatchNotification> notifications);

    /// <summary>
    /// Extract lists of all the
    /// dispatch notifications that have been
    /// received for this truck object over the
    /// given time range.
    /// </summary>
    /// <param name="startTime"></param>
    /// <param name="endTime"></param>
    /// <param name="notifications"></param>
    void GetTruckDispatchNotifications(DateTime startTime, DateTime endTime,
                                       out List<BlockModelDispatchNotification> notifications);

    /// <summary>
    /// Call to update the current cycle measure value that is being
    /// recorded by this equipment unit.
    /// </summary>
    /// <param name="quantity"></param>
    void SetCurrentMovementQuantity(MeasureReading quantity);

    /// <summary>
    /// Returns the total quantity recorded in movements 
    /// loaded by this equipment unit for the given measure
    /// code.
    /// </summary>
    /// <param name="startDateTime"></param>
    /// <param name="endDateTime"></param>
    /// <param name="measureCode"></param>
    /// <returns></returns>
    double GetTotalQuantityOfDumpMovementsLoadedByMe(DateTime startDateTime, DateTime endDateTime, string measureCode);

    /// <summary>
    /// Returns the total quantity recorded in movements 
    /// dumped by this equipment unit for the given measure
    /// code.
    /// </summary>
    /// <param name="measureCode"></param>
    /// <param name="shift"></param>
    /// <returns></returns>
    double GetTotalQuantityOfMovementsDumpedByMe(
      string measureCode, Shift shift);

    /// <summary>
    /// Returns the total quantity recorded in movements 
    /// dumped by this equipment unit for the given measure
    /// code.
    /// </summary>
    /// <param name="measureCode"></param>
    /// <param name="startTime"></param>
    /// <param name="endTime"></param>
    /// <returns></returns>
    double GetTotalQuantityOfMovementsDumpedByMe(string measureCode,
                                                 DateTime startTime, DateTime endTime);

    /// <summary>
    /// Returns the total quantity recorded in movements 
    /// dumped by this equipment unit for the given measure
    /// code.
    /// </summary>
    /// <param name="measureCode"></param>
    /// <param name="shift"></param>
    /// <param name="dumpLocation"></param>
    /// <returns></returns>
    double GetTotalQuantityOfMovementsDumpedByMe(
      string measureCode, Shift shift, string dumpLocation);

    /// <summary>
    /// Returns the total quantity recorded in movements 
    /// dumped by this equipment unit for the given measure
    /// code.
    /// </summary>
    /// <param name="measureCode"></param>
    /// <param name="startTime"></param>
    /// <param name="endTime"></param>
    /// <param name="dumpLocation"></param>
    /// <returns></returns>
    double GetTotalQuantityOfMovementsDumpedByMe(string measureCode,
                                                 DateTime startTime, DateTime endTime,
                                                 string dumpLocation);

    /// <summary>
    /// Returns the total quantity recorded in movements 
    /// dumped by this equipment unit for the given measure
    /// code.
    /// </summary>
    /// <param name="measureCode"></param>
    /// <param name="startTime"></param>
    /// <param name="endTime"></param>
    /// <param name="sourceLocations">List of acceptable source locations</param>
    /// <param name="dumpLocations">List of acceptable dump destinations</param>
    /// <param name="loadingEquipment">List of loading equipment</param>
    /// <returns></returns>
    double GetTotalQuantityOfMovementsDumpedByMe(string measureCode,
                                                 DateTime startTime, DateTime endTime,
                                                 List<string> sourceLocations, List<string> dumpLocations,
                                                 List<string> loadingEquipment);

    /// <summary>
    /// Returns the total quantity recorded in movements 
    /// dumped by this equipment unit for the given measure
    /// code.
    /// </summary>
    /// <param name="measureCode"></param>
    /// <param name="startTime"></param>
    /// <param name="endTime"></param>
    /// <param name="sourceLocations">List of acceptable source locations</param>
    /// <param name="dumpLocations">List of acceptable dump destinations</param>
    /// <param name="loadingEquipment">List of loading equipment</param>
    /// <param name="materialCodes"></param>
    /// <returns></returns>
    double GetTotalQuantityOfMovementsDumpedByMe(string measureCode,
                                                 DateTime startTime, DateTime endTime,
                                                 List<string> sourceLocations, List<string> dumpLocations,
                                                 List<string> loadingEquipment,
                                                 List<string> materialCodes);

    /// <summary>
    /// Returns true if there is currently a
    /// load on this piece of equipment.
    /// </summary>
    /// <returns></returns>
    bool IsCarryingLoad();

    /// <summary>
    /// Returns true if this equipment unit is carrying a load
    /// at the given date time.
    /// </summary>
    /// <param name="queryDateTime"></param>
    /// <returns></returns>
    bool IsCarryingLoad(DateTime queryDateTime);

    /// <summary>
    /// Returns true if this is a loading unit.
    /// </summary>
    /// <returns></returns>
    bool IsLoadingUnit();

    /// <summary>
    /// Returns true if this is a hauling unit.
    /// </summary>
    /// <returns></returns>
    bool IsHaulingUnit();

    /// <summary>
    /// Returns a code description pair that indicates 
    /// the current state of the truck in being in 
    /// either one of the cycle states or the Queue
    /// at Dump state.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetCycleStatus();

    /// <summary>
    /// Returns a code description pair that indicates the
    /// state that a truck object was in at a particular 
    /// time.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <returns></returns>
    CodeDescriptionPair GetCycleStatus(DateTime queryTime);

    /// <summary>
    /// Returns a code description pair that indicates the
    /// status and the actual time of that event.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="actualEventTime"></param>
    /// <returns></returns>
    CodeDescriptionPair GetCycleStatus(DateTime queryTime, out DateTime actualEventTime);

    /// <summary>
    /// Returns the description that applies to the supplied
    /// cycle status code.
    /// </summary>
    /// <param name="statusCode"></param>
    /// <returns></returns>
    string GetCycleStatusDescription(string statusCode);

    /// <summary>
    /// Returns the last start continuous loading event for this
    /// loader object before the query time.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="previousStartContLoadEvent"></param>
    void GetLastStartContinuousLoadingEvent(DateTime queryTime, out StartContinuousLoadEvent previousStartContLoadEvent);

    /// <summary>
    /// Returns a list of all valid destinations that this equipment unit
    /// may currently dump at.
    /// </summary>
    /// <param name="validDestinations"></param>
    void GetValidDestinations(out List<CodeDescriptionPair> validDestinations);

    /// <summary>
    /// Returns true if there is a loader currently tagged as loading this 
    /// truck object giving an instance of the loader unit that is allocated
    /// to it.
    /// </summary>
    /// <param name="equipmentBeingLoaded"></param>
    /// <returns></returns>
    bool GetEquipmentCurrentlyBeingLoaded(out IBusinessObjectEquipment equipmentBeingLoaded);

    /// <summary>
    /// Returns true if there is a loader currently tagged as loading this 
    /// truck object giving an instance of the loader unit that is allocated
    /// to it.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="equipmentBeingLoaded"></param>
    /// <returns></returns>
    bool GetEquipmentCurrentlyBeingLoaded(DateTime queryTime, out IBusinessObjectEquipment equipmentBeingLoaded);

    /// <summary>
    /// Returns true if this truck is currently within a dump polygon, and 
    /// passes out its code description pair id.
    /// </summary>
    /// <param name="currentPos"></param>
    /// <param name="destn"></param>
    /// <returns></returns>
    bool GetDumpFromZone(PositionReading currentPos, out CodeDescriptionPair destn);

    /// <summary>
    /// Log the record that an equipment unit has been allocated to a 
    /// primary role that it is not qualified to support.
    /// </summary>
    /// <param name="eventHashCode"></param>
    /// <param name="personCode"></param>
    /// <param name="roleCode"></param>
    /// <param name="eventTime"></param>
    /// <param name="overrideWasAllowed"></param>
    /// <param name="eventEditTimestamp"></param>
    void LogOperatorQualificationViolation(long eventHashCode, string personCode,
                                           string roleCode, DateTime eventTime,
                                           bool overrideWasAllowed, long eventEditTimestamp);

    /// <summary>
    /// Validate that the given operator is qualified to run this equipment
    /// unit.
    /// </summary>
    /// <param name="eventHashCode"></param>
    /// <param name="isLocalEvent"></param>
    /// <param name="eventTime"></param>
    /// <param name="personCode"></param>
    /// <param name="roleCode"></param>
    void CheckOperatorAllocationIsQualified(long eventHashCode,
                                            bool isLocalEvent, DateTime eventTime,
                                            string personCode, string roleCode);

    /// <summary>
    /// Returns the equipment model for this unit.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetEquipmentModel();

    /// <summary>
    /// Returns the equipment model for this unit.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetEquipmentModel(DateTime queryTime);

    /// <summary>
    /// Returns the equipment function for this unit.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetEquipmentFunction();

    /// <summary>
    /// Returns the equipment function for this unit.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <returns></returns>
    CodeDescriptionPair GetEquipmentFunction(DateTime queryTime);

    /// <summary>
    /// Returns the utilisation factor for this equipment unit.
    /// </summary>
    double GetEquipmentFactor();

    /// <summary>
    /// Returns the utilisation factor for this equipment unit based on its
    /// current configuration.
    /// </summary>
    /// <param name="queryTime"></param>
    double GetEquipmentFactor(DateTime queryTime);

    /// <summary>
    /// Returns a general dataset of information for this equipment unit
    /// supplying the standard set of information attributes for an equipment
    /// unit in the generic format.
    /// </summary>
    /// <param name="dataset"></param>
    /// <param name="includeReferenceData">Set to true to include reference data.</param>
    void GetDataSet(Gen.BMSchemaEquipmentTransactions dataset, bool includeReferenceData);

    /// <summary>
    /// Returns a general dataset of information for this equipment unit
    /// supplying the standard set of information attributes for an equipment
    /// unit in the generic format.
    /// </summary>
    /// <param name="shift"></param>
    /// This shift object is used to filter the database query for
    /// performance reasons. It is not used to filter objects
    /// provided in the result.
    /// <param name="dataset"></param>
    /// <param name="includeReferenceData">Set to true to include reference data.</param>
    void GetDataSet(Shift shift, Gen.BMSchemaEquipmentTransactions dataset, bool includeReferenceData);

    /// <summary>
    /// Returns the tkph calculated as an average over the specified time range.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="tkph"></param>
    /// <returns></returns>
    bool GetTKPHAveragePerHour(DateTime queryTime, out double tkph);

    /// <summary>
    /// Returns true if a maximum tkph value has been applied at the given
    /// point in time for this object.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="threshold"></param>
    /// <returns></returns>
    bool GetTKPHMaximumThreshold(DateTime queryTime, out double threshold);

    /// <summary>
    /// Returns true if a restricted tkph alert threshold has been applied at the given
    /// point in time for this object.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="threshold"></param>
    /// <returns></returns>
    bool GetTKPHAmberAlertThreshold(DateTime queryTime, out double threshold);

    /// <summary>
    /// Returns true if the default tkph alert threshold has been applied at the given
    /// point in time for this object.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="threshold"></param>
    /// <returns></returns>
    bool GetTKPHRedAlertThreshold(DateTime queryTime, out double threshold);

    /// <summary>
    /// Support the sampling of this equipment unit for its utilisation performance at regular intervals 
    /// for the specified date range.
    /// </summary>
    /// <param name="startDate"></param>
    /// <param name="endDate"></param>
    /// <param name="secondsInterval"></param>
    /// <param name="digRateMeasureCode"></param>
    /// <param name="digRates"></param>
    /// <param name="loaderPrimaryStatus">The list of codes/descriptions for the primary status at any given sample point.</param>
    /// <param name="queueTrucks">
    /// A sorted dictionary list of lists of codes/descriptions for a time indicating the <b>List{str}</b>
    /// indicates the load units queuing at any given sample point to be loaded.
    /// </param>
    /// <param name="loadingTrucks">
    /// A sorted dictionary list of lists of codes/descriptions for a time indicating the <b>List{str}</b>
    ///  indicates the load units loading at any given sample point.
    /// </param>
    /// <param name="haulingTrucks">
    /// A sorted dictionary list of lists of codes/descriptions for a time indicating the <b>List{str}</b>
    /// indicates the haul units hauling to the destination at any given sample point.
    /// </param>
    /// <param name="travelEmptyTrucks">
    /// A sorted dictionary list of lists of codes/descriptions for a time indicating the <b>List{str}</b>
    ///  indicates the haul units travelling empty at any given sample point.
    /// </param>
    /// <param name="qAtDumpTrucks">
    /// A sorted dictionary list of lists of codes/descriptions for a time indicating the <b>List{str}</b>
    ///  indicates the haul units queuing to dump at any given sample point.
    /// </param>
    /// <param name="delayedTrucks">
    /// A sorted dictionary list of lists of codes/descriptions for a time indicating the <b>List{str}</b>
    ///  indicates any haul units assigned to this load unit that are currently suffering delayed status.
    /// </param>
    void SampleLoaderUtilisationDetailsAtInterval(
      DateTime startDate, DateTime endDate, int secondsInterval,
      string digRateMeasureCode,
      out SortedList<DateTime, double> digRates,
      out SortedList<DateTime, CodeDescriptionPair> loaderPrimaryStatus,
      out SortedList<DateTime, List<CodeDescriptionPair>> queueTrucks,
      out SortedList<DateTime, List<CodeDescriptionPair>> loadingTrucks,
      out SortedList<DateTime, List<CodeDescriptionPair>> haulingTrucks,
      out SortedList<DateTime, List<CodeDescriptionPair>> travelEmptyTrucks,
      out SortedList<DateTime, List<CodeDescriptionPair>> qAtDumpTrucks,
      out SortedList<DateTime, List<CodeDescriptionPair>> delayedTrucks);

    /// <summary>
    /// Support the sampling of this equipment unit for its utilisation performance at regular intervals 
    /// for the specified date range.
    /// This version of the function returns a sorted list of bundled data points representing each 
    /// interval sample.
    /// </summary>
    /// <param name="startDate"></param>
    /// <param name="endDate"></param>
    /// <param name="secondsInterval"></param>
    /// <param name="digRateMeasureCode"></param>
    /// <param name="tracePoints"></param>
    void SampleLoaderUtilisationDetailsAtInterval(
      DateTime startDate, DateTime endDate, int secondsInterval,
      string digRateMeasureCode,
      out SortedList<DateTime, LoaderUtilisationTracePoint> tracePoints);

    /// <summary>
    /// Return the future event time that the next HAUL cycle event will occur.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="haulEventTime"></param>
    bool GetTimeOfNextHaulCycleEvent(DateTime queryTime, out DateTime haulEventTime);

    /// <summary>
    /// returns the tkph payload measure code being used by this object.
    /// Used by TKPH.
    /// </summary>
    /// <returns></returns>
    string GetTKPHPayoadMeasureCode();

    /// <summary>
    /// Returns the distance travelled by this equipment unit over the
    /// given time range in the requested units.
    /// </summary>
    /// <param name="startDateTime"></param>
    /// <param name="endDateTime"></param>
    /// <param name="units"></param>
    /// <returns></returns>
    double GetDistanceTravelled(
      DateTime startDateTime, DateTime endDateTime, DistanceConverter.DistanceMeasures units);

    /// <summary>
    /// Returns all material movement cycles in this time range for this truck
    /// unit.
    /// </summary>
    /// <param name="startDate"></param>
    /// <param name="endDate"></param>
    /// <param name="measureCode"></param>
    /// <param name="sourceCodes"></param>
    /// <param name="destinationCodes"></param>
    /// <param name="loadingEquipment"></param>
    /// <param name="cycles"></param>
    void GetMaterialMovementCycles(
      DateTime startDate, DateTime endDate, string measureCode,
      List<string> sourceCodes, List<string> destinationCodes,
      List<string> loadingEquipment, out List<MaterialMovementCycle> cycles);

    /// <summary>
    /// Supports the assessment of TKPH for this truck at any point in time.
    /// Used by TKPH.
    /// </summary>
    /// <param name="startTime"></param>
    /// <param name="endTime"></param>
    /// <param name="tkByMeasureCode"></param>
    void CalculateTKPH(DateTime startTime, DateTime endTime,
                       ref SortedList<string, double> tkByMeasureCode);

    /// <summary>
    /// returns a list of all of the completed measure transactions that have occurred
    /// for this object in the given shift.
    /// </summary>
    /// <param name="shift"></param>
    /// <param name="measureTransactions"></param>
    void GetEquipmentMeasureTransactions(Shift shift, out List<EquipmentMeasureTransaction> measureTransactions);

    /// <summary>
    /// returns a list of all of the completed measure transactions that have occurred
    /// for this object in the range quieried.
    /// </summary>
    /// <param name="startDate"></param>
    /// <param name="endDate"></param>
    /// <param name="measureTransactions"></param>
    /// <param name="calculateShiftKey"></param>
    void GetEquipmentMeasureTransactions(DateTime startDate, DateTime endDate,
      out List<EquipmentMeasureTransaction> measureTransactions, bool calculateShiftKey);

    #endregion
  }

  /// <summary>
  /// Interface specifying the contract that must be met by all objects in the 
  /// system that will allow them to work in a generalised way.
  /// </summary>
  public interface IBusinessObjectLocation : IBusinessObject, IBusinessObjectReader
  {
    #region Methods

    /// <summary>
    /// Notify the model that we have had a stockpile update for the given destination.
    /// </summary>
    /// <param name="movementNotification"></param>
    void AddMovementInNotificationEvent(MovementIn movementNotification);

    /// <summary>
    /// Returns the total quantity moved into this destination for the 
    /// specified measure code. Quantity is always a positive value.
    /// </summary>
    /// <param name="measureCode"></param>
    /// <returns></returns>
    double GetTotalQuantityMovedIn(string measureCode);

    /// <summary>
    /// Returns the total quantity moved out of this destination for the 
    /// specified measure code. Quantity is always a positive value.
    /// </summary>
    /// <param name="measureCode"></param>
    /// <returns></returns>
    double GetTotalQuantityMovedOut(string measureCode);

    /// <summary>
    /// Returns true if the code passed is a valid material type for this
    /// location system.
    /// </summary>
    /// <param name="materialCode"></param>
    /// <returns></returns>
    bool IsValidMaterial(string materialCode);

    /// <summary>
    /// Returns a list of all valid destinations that this location object may feed.
    /// </summary>
    /// <param name="validDestinations"></param>
    void GetValidDestinations(out List<CodeDescriptionPair> validDestinations);

    /// <summary>
    /// Returns the location status based on the monitor source.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="classification"></param>
    /// <param name="status"></param>
    /// <param name="actualEventTime"></param>
    void GetLocationStatus(DateTime queryTime, string classification,
                           out CodeDescriptionPair status, out DateTime actualEventTime);

    /// <summary>
    /// Returns the current location status for the dig location.
    /// </summary>
    /// <param name="classification"></param>
    /// <param name="status"></param>
    /// <param name="actualEventTime"></param>
    void GetLocationStatus(string classification,
                           out CodeDescriptionPair status, out DateTime actualEventTime);

    /// <summary>
    /// Returns the status display colour at the given point in time.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="classification"></param>
    /// <returns></returns>
    Color GetLocationStatusColour(DateTime queryTime, string classification);

    /// <summary>
    /// Returns the status display colour at point of lookup.
    /// </summary>
    /// <param name="status"></param>
    /// <returns></returns>
    Color GetLocationStatusColour(string status);

    /// <summary>
    /// Returns the maximum allowed interval in seconds that an object should be 
    /// in the supplied location status before an alert is raised.
    /// </summary>
    /// <param name="status"></param>
    /// <returns></returns>
    int GetLocationStatusMaximumAllowedIntervalSeconds(string status);

    /// <summary>
    /// Returns a list of all of the completed measure transactions that have occurred
    /// for this location in the given shift.
    /// </summary>
    /// <param name="shift"></param>
    /// <param name="measureTransactions"></param>
    void GetLocationMeasureTransactions(Shift shift, out List<LocationMeasureTransaction> measureTransactions);

    /// <summary>
    /// Add an alarm that has been validated to control the level of this 
    /// stockpile.
    /// </summary>
    /// <param name="minLevel"></param>
    /// <param name="maxLevel"></param>
    /// <param name="currentLevel"></param>
    /// <param name="eventTime"></param>
    /// <param name="eventSource"></param>
    void RaiseStockpileValidationAlarm(double minLevel, double maxLevel, double currentLevel, DateTime eventTime,
                                       string eventSource);

    /// <summary>
    /// Clear any stockpile validation alarm that may have been generated.
    /// </summary>
    /// <param name="clearTime"></param>
    void ClearStockpileValidationAlarm(DateTime clearTime);

    #endregion
  }

  /// <summary>
  /// Interface specifying the contract that must be met by all objects in the 
  /// system that will allow them to work in a generalised way.
  /// </summary>
  public interface IBusinessObjectPerson : IBusinessObject, IBusinessObjectReader
  {
    #region Methods

    /// <summary>
    /// Add an event to this object recording its role as the primary allocation.
    /// Events are recorded in time sequence.
    /// </summary>
    /// <param name="allocation">The allocation that occurred.</param>
    /// <param name="roleEvent">The role event that occurred.</param>
    void AddPrimaryAllocationEvent(Allocation allocation, OperatorRoleEvent roleEvent);

    /// <summary>
    /// Add a role event to this object that does not actually cause an allocation, 
    /// but instead is a removal (Eg a role of UNKNOWN will clear whatever other
    /// role was current before this operator, and wil mean this operator is no longer
    /// performing any primary operator role (but may still be a secondary operator).
    /// </summary>
    /// <param name="roleEvent"></param>
    void AddRoleEvent(OperatorRoleEvent roleEvent);

    /// <summary>
    /// Return the current role being performed for this person.
    /// </summary>
    /// <param name="role"></param>
    void GetRole(out CodeDescriptionPair role);

    /// <summary>
    /// Return the current role being performed for this person at the
    /// given point in time.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="role"></param>
    void GetRole(DateTime queryTime, out CodeDescriptionPair role);

    /// <summary>
    /// Return the current role being performed for this person at the
    /// given point in time, and whether it is the primary role being
    /// performed.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="role"></param>
    /// <param name="isPrimaryRole"></param>
    void GetRole(DateTime queryTime, out CodeDescriptionPair role, out bool isPrimaryRole);

    /// <summary>
    /// Returns the location role that this operator was 
    /// acting in at this time.
    /// 
    /// Only useful for location operators.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="role"></param>
    void GetLocationRole(DateTime queryTime, out CodeDescriptionPair role);

    /// <summary>
    /// Returns the equipment role that this operator was operating
    /// performing as the primary operator of the machine.
    /// 
    /// Only useful for equipment operators.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="role"></param>
    void GetPrimaryEquipmentRole(DateTime queryTime, out CodeDescriptionPair role);

    /// <summary>
    /// Returns the equipment role that this operator was operating
    /// as the secondary operator of the machine.
    /// 
    /// Only useful for equipment operators.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="role"></param>
    void GetSecondaryEquipmentRole(DateTime queryTime, out CodeDescriptionPair role);

    /// <summary>
    /// returns a list of all of the completed measure transactions that have occurred
    /// for this object in the given shift.
    /// </summary>
    /// <param name="shift"></param>
    /// <param name="measureTransactions"></param>
    void GetPersonMeasureTransactions(Shift shift, out List<PersonMeasureTransaction> measureTransactions);

    /// <summary>
    /// Returns the crew of this person.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetCrew();

    /// <summary>
    /// Returns the crew of this person at the given time.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <returns></returns>
    CodeDescriptionPair GetCrew(DateTime queryTime);

    /// <summary>
    /// Returns the employer of the person.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetEmployer();

    /// <summary>
    /// Returns the employer of the person at the given time.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <returns></returns>
    CodeDescriptionPair GetEmployer(DateTime queryTime);

    #endregion
  }

  /// <summary>
  /// Interface specifying the contract that must be met by all objects in the 
  /// system that will allow them to work in a generalised way.
  /// </summary>
  public interface IBusinessObjectReader
  {
    #region Events

    /// <summary>
    /// Event raised if this business object receives a change notification.
    /// Events will arrive asynchronously - i.e. the thread will be different than
    /// the thread of the task that is updating the models. Handle them appropriately.
    /// </summary>
    event OnBusinessObjectChangedDelegate OnBusinessObjectChanged;

    /// <summary>
    /// Event method accessed by all objects that are able to create these notifications.
    /// Non-writing GUI display processes should subscribe to this event methods and
    /// update their displays (if required) to show the new information.
    /// </summary>
    event OnBusinessObjectChangedBulkDelegate OnBusinessObjectChangedBulk;

    /// <summary>
    /// The delegate for alarm raising on a business object.
    /// </summary>
    event AlarmDelegate OnAlarmRaised;

    #endregion

    #region Methods

    /// <summary>
    /// Returns the list of all active alarms.
    /// </summary>
    /// <param name="alarms"></param>
    void GetActiveAlarms(out List<IBMAlarm> alarms);

    /// <summary>
    /// Return all alarms of a specified type that are currently active.
    /// </summary>
    /// <param name="alarmType"></param>
    /// <param name="activeAlarms"></param>
    void GetActiveAlarms(BMAlarmType alarmType, out List<IBMAlarm> activeAlarms);

    #endregion

    #region Accessors/Mutators

    /// <summary>
    /// Returns the business object type for this object.
    /// </summary>
    BusinessObjectType Type { get; }

    /// <summary>
    /// Returns the reference group for this object.
    /// </summary>
    string TokenReferenceGroup { get; }

    /// <summary>
    /// The unique identifying token that can be used to refer to this object.
    /// </summary>
    string Code { get; }

    /// <summary>
    /// A general description of the object.
    /// </summary>
    string Description { get; }

    /// <summary>
    /// A general abbreviation of this object. (Used for display purposes).
    /// </summary>
    string Abbreviation { get; }

    /// <summary>
    /// Returns a code description pair that identifies this object.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetCodeDescriptionPair();

    /// <summary>
    /// Returns the date/time that this object was last updated due to an
    /// incoming event.
    /// </summary>
    DateTime LastUpdatedTime { get; }

    /// <summary>
    /// Returns the image used to display this object.
    /// </summary>
    /// <returns></returns>
    Image GetDisplayImage();

    /// <summary>
    /// Returns true if there is an optional parameter configured on this 
    /// object that sets the measure code to be displayed. Used as general
    /// information display.
    /// </summary>
    /// <param name="measure"></param>
    /// <returns></returns>
    bool GetDisplayedMeasureCode(out CodeDescriptionPair measure);

    /// <summary>
    /// Returns an object that provides access to the object properties.
    /// </summary>
    IBMProperties Properties { get; }

    #endregion

    #region Methods

    /// <summary>
    /// Returns the unique shift key that is current at the time nominated, unless this
    /// operating system is linked to a shift book system, then it will always return the
    /// current time shift key. 
    /// 
    /// Not every object type listens to the
    /// shift object, so at least one model object will support this function for time outside
    /// of the currently running time.
    /// </summary>
    /// <param name="eventTime"></param>
    /// <returns></returns>
    string GetShiftKey(DateTime eventTime);

    /// <summary>
    /// Passes out a shift as long as this model object supports it.
    /// </summary>
    /// <param name="shKey"></param>
    /// <param name="shift"></param>
    /// <returns></returns>
    bool GetShift(string shKey, out Shift shift);

    /// <summary>
    /// Called within the GUI process to remotely process an object
    /// query.
    /// </summary>
    /// <param name="queryObject"></param>
    void SubmitQuery(BusinessObjectQuery queryObject);

    /// <summary>
    /// Returns a query object ready to be populated with query data
    /// and submitted.
    /// </summary>
    /// <param name="queryType"></param>
    /// <returns></returns>
    BusinessObjectQuery CreateQueryObject(BusinessObjectQueryType queryType);

    /// <summary>
    /// Create a query object that will be targeted to a specific 
    /// shift roster.
    /// </summary>
    /// <param name="queryType"></param>
    /// <param name="shiftRosterName"></param>
    /// <returns></returns>
    BusinessObjectQuery CreateQueryObject(BusinessObjectQueryType queryType, char shiftRosterName);

    /// <summary>
    /// Provide a helper function to allow people to grab all of the objects
    /// allocated to another object. This is particularly useful in the case of
    /// people that have a number of allocations loaded at any one point in time,
    /// or in cases where the UI has an existing object of known type, but does
    /// not want to have a hard referential link to it.
    /// 
    /// This function returns a copy of the actual objects, so will not cause any
    /// serialisation problems between the models, but also means that queries 
    /// issued against these objects do not actually work against the "real" defined
    /// allocation list defined by the business model object. High performance fucntions only
    /// please.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="allocatedObjects"></param>
    void GetAllocatedObjects(DateTime queryTime, out List<IBusinessObjectReader> allocatedObjects);

    /// <summary>
    /// Returns the currently allocated material that this object is carrying.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetMaterial();

    /// <summary>
    /// Returns the material allocated to this object at the given time.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <returns></returns>
    CodeDescriptionPair GetMaterial(DateTime queryTime);

    /// <summary>
    /// Returns the last known position reading for this object in the 
    /// given local grid space.
    /// </summary>
    /// <param name="positionSystem"></param>
    PositionReading GetPosition(string positionSystem);

    /// <summary>
    /// Returns the position for the given position system that this 
    /// object was located at at a given location.
    /// </summary>
    /// <param name="positionSystem"></param>
    /// <param name="queryTime"></param>
    /// <returns></returns>
    PositionReading GetPosition(string positionSystem, DateTime queryTime);

    /// <summary>
    /// Returns a list of the most recent positions for the given position system.
    /// </summary>
    /// <param name="positionSystem"></param>
    /// <param name="maximumPositionsToQuery"></param>
    /// <returns></returns>
    List<PositionReading> GetPosition(string positionSystem, int maximumPositionsToQuery);

    /// <summary>
    /// Returns a list of the most recent positions for the given position 
    /// system over the specified time range.
    /// </summary>
    /// <param name="positionSystem"></param>
    /// <param name="maximumPositionsToQuery"></param>
    /// <param name="startTime"></param>
    /// <param name="endTime"></param>
    /// <returns></returns>
    List<PositionReading> GetPosition(string positionSystem, int maximumPositionsToQuery, DateTime startTime,
                                      DateTime endTime);

    /// <summary>
    /// Returns the current primary allocated object for this
    /// object.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetPrimaryAllocation();

    /// <summary>
    /// Returns the current primary allocated object for this
    /// object at the given query time.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetPrimaryAllocation(DateTime queryTime);

    /// <summary>
    /// Returns the current location of this object.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetLocation();

    /// <summary>
    /// Returns the current location of this object at the given point in
    /// time.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <returns></returns>
    CodeDescriptionPair GetLocation(DateTime queryTime);

    /// <summary>
    /// Returns the currently assigned destination.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetAssignedDestination();

    /// <summary>
    /// Returns the assigned destination at the given time.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <returns></returns>
    CodeDescriptionPair GetAssignedDestination(DateTime queryTime);

    /// <summary>
    /// Returns the amount of time for which the last allocation
    /// (either by itself or to something) has been allocated to this 
    /// object. Note that this should be used for things with
    /// represent actual operators in the outside world, it is not asynchronous
    /// to other allocation events.
    /// </summary>
    /// <returns></returns>
    TimeSpan GetOperatingTime();

    /// <summary>
    /// Return the total amount of time that this object was allocated
    /// during the nominated shift period.
    /// </summary>
    /// <param name="shift"></param>
    /// <returns></returns>
    TimeSpan GetOperatingTime(Shift shift);

    /// <summary>
    /// Return the total amount of time that this object was allocated
    /// during the nominated shift period.
    /// </summary>
    /// <param name="startDateTime"></param>
    /// <param name="endDateTime"></param>
    /// <returns></returns>
    TimeSpan GetOperatingTime(DateTime startDateTime, DateTime endDateTime);

    /// <summary>
    /// Supporting method for Shift Dashboard calculations - supports the 
    /// coverage of definitive totalisation measures such as tonnes moved.
    /// </summary>
    /// <param name="measureCode"></param>
    /// <returns></returns>
    double GetMeasure(string measureCode);

    /// <summary>
    /// Supporting method for Shift Dashboard calculations - supports the 
    /// coverage of definitive totalisation measures such as tonnes moved.
    /// </summary>
    /// <param name="measureCode"></param>
    /// <param name="shift"></param>
    /// <returns></returns>
    double GetMeasure(string measureCode, Shift shift);

    /// <summary>
    /// Supporting method for Shift Dashboard calculations - supports the 
    /// coverage of definitive totalisation measures such as tonnes moved.
    /// </summary>
    /// <param name="measureCode"></param>
    /// <param name="startTime"></param>
    /// <param name="endTime"></param>
    /// <returns></returns>
    double GetMeasure(string measureCode, DateTime startTime, DateTime endTime);

    /// <summary>
    /// Supporting method for Shift Dashboard calculations - supports the 
    /// coverage of definitive totalisation measures such as tonnes moved.
    /// </summary>
    /// <param name="measureCode"></param>
    /// <param name="startTime"></param>
    /// <param name="endTime"></param>
    /// <param name="location"></param>
    /// <returns></returns>
    double GetMeasure(string measureCode, DateTime startTime, DateTime endTime, string location);

    /// <summary>
    /// Supporting method for Shift Dashboard calculations - supports the 
    /// coverage of definitive totalisation measures such as tonnes moved.
    /// </summary>
    /// <param name="measureCode"></param>
    /// <param name="startTime"></param>
    /// <param name="endTime"></param>
    /// <param name="locations"></param>
    /// <returns></returns>
    double GetMeasure(string measureCode, DateTime startTime, DateTime endTime, List<string> locations);

    /// <summary>
    /// Return all of the operators current assigned to this object.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="operators"></param>
    bool GetOperators(DateTime queryTime, out List<IBusinessObjectPerson> operators);

    /// <summary>
    /// Return all of the operators current assigned to this object.
    /// </summary>
    /// <param name="operators"></param>
    bool GetOperators(out Dictionary<IBusinessObjectPerson, CodeDescriptionPair> operators);

    /// <summary>
    /// For persons, the list of equipment that they are currently
    /// allocated to. May be empty.
    /// </summary>
    bool GetAllocatedEquipment(out List<IBusinessObjectEquipment> equipment);

    /// <summary>
    /// Returns the primary status code description pair for this object.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetPrimaryStatus();

    /// <summary>
    /// Returns the parent status for the child status provided.
    /// This is used by the board.
    /// </summary>
    /// <param name="statusCode"></param>
    CodeDescriptionPair GetParentStatusForPrimaryStatus(string statusCode);

    /// <summary>
    /// Returns the primary status code at the given point in time.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetPrimaryStatus(DateTime queryTime);

    /// <summary>
    /// Returns the primary repair workshop state code description pair for this object.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetRepairStatus();

    /// <summary>
    /// Returns the primary repair/workshop state code 
    /// description pair for this object.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <returns></returns>
    CodeDescriptionPair GetRepairStatus(DateTime queryTime);

    /// <summary>
    /// Returns the category code description pair that applies to this 
    /// objects primary status.
    /// </summary>
    CodeDescriptionPair GetPrimaryStatusCategory();

    /// <summary>
    /// Returns the category code description pair that applies to this 
    /// objects primary status.
    /// </summary>
    CodeDescriptionPair GetPrimaryStatusCategory(DateTime queryTime);

    /// <summary>
    /// Returns the colour of the background rendering that should be applied
    /// to the current primary status.
    /// </summary>
    /// <returns></returns>
    Color GetPrimaryStatusColour();

    /// <summary>
    /// Returns the colour of the background rendering that should be applied
    /// to the primary status at the given time.
    /// </summary>
    /// <returns></returns>
    Color GetPrimaryStatusColour(DateTime queryTime);

    /// <summary>
    /// Returns the status type of the primary status.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetPrimaryStatusType();

    /// <summary>
    /// Returns the status type of the primary status.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetPrimaryStatusType(DateTime queryTime);

    /// <summary>
    /// Returns the status type of a specific primary status.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetPrimaryStatusType(string statusCode);

    /// <summary>
    /// Returns the status group of the primary status.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetPrimaryStatusGroup();

    /// <summary>
    /// Returns the status group of the primary status.
    /// </summary>
    /// <returns></returns>
    CodeDescriptionPair GetPrimaryStatusGroup(DateTime queryTime);

    /// <summary>
    /// Returns all valid primary states organised by their status type.
    /// </summary>
    /// <param name="statesByType"></param>
    void GetPrimaryStatesByStatusType(out Dictionary<CodeDescriptionPair, List<CodeDescriptionPair>> statesByType);

    /// <summary>
    /// Returns the current active non-critical fault code.
    /// </summary>
    List<CodeDescriptionPair> GetActiveNonCriticalFaults();

    /// <summary>
    /// Returns the current active non-critical fault code.
    /// </summary>
    /// <param name="queryTime"></param>
    List<CodeDescriptionPair> GetActiveNonCriticalFaults(DateTime queryTime);

    /// <summary>
    /// Returns the status code for a given exclusive status class.
    /// </summary>
    /// <param name="statusClass"></param>
    CodeDescriptionPair GetExclusiveStatus(string statusClass);

    /// <summary>
    /// Returns the status code for a given exclusive status class at the specified 
    /// query time.
    /// </summary>
    /// <param name="statusClass"></param>
    /// <param name="queryTime"></param>
    CodeDescriptionPair GetExclusiveStatus(string statusClass, DateTime queryTime);

    /// <summary>
    /// Returns the status code for a given exclusive status class at the specified 
    /// query time.
    /// </summary>
    /// <param name="statusClass"></param>
    /// <param name="queryTime"></param>
    /// <param name="actualEventTime"></param>
    CodeDescriptionPair GetExclusiveStatus(string statusClass, DateTime queryTime, out DateTime actualEventTime);

    /// <summary>
    /// Returns a list of the currently set non exclusive statuses of the specified class.
    /// </summary>
    /// <param name="statusClass"></param>
    List<CodeDescriptionPair> GetNonExclusiveStates(string statusClass);

    /// <summary>
    /// Returns a list of the currently set non exclusive statuses of the specified class.
    /// </summary>
    /// <param name="statusClass"></param>
    /// <param name="queryTime"></param>
    List<CodeDescriptionPair> GetNonExclusiveStates(string statusClass, DateTime queryTime);

    /// <summary>
    /// Reurns all valid measure definitions that are supported by this object.
    /// </summary>
    /// <param name="validMeasureDefinitions"></param>
    void GetValidMeasureDefinitions(out List<BMMeasureDefinition> validMeasureDefinitions);

    /// <summary>
    /// Returns true if this object is currently within the extents of a location 
    /// polygon.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="location"></param>
    /// <returns></returns>
    bool GetLocationFromContainingZone(DateTime queryTime, out CodeDescriptionPair location);

    /// <summary>
    /// Returns true if this object is currently within the extents of a dump
    /// polygon.
    /// </summary>
    bool GetDumpFromContainingZone(DateTime queryTime, out CodeDescriptionPair location);

    /// <summary>
    /// Returns true if this object is currently within the extents of a location 
    /// polygon.
    /// </summary>
    /// <param name="position"></param>
    /// <param name="location"></param>
    /// <returns></returns>
    bool GetLocationFromContainingZone(PositionReading position, out CodeDescriptionPair location);

    /// <summary>
    /// Returns true if this object is currently within the extents of a dump
    /// polygon.
    /// </summary>
    /// <param name="position"></param>
    /// <param name="location"></param>
    /// <returns></returns>
    bool GetDumpFromContainingZone(PositionReading position, out CodeDescriptionPair location);

    /// <summary>
    /// Returns a string representation of this object.
    /// </summary>
    /// <returns></returns>
    string ToString();

    /// <summary>
    /// The currently allocated primary operator.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="allocationObject"></param>
    bool GetPrimaryAllocation(DateTime queryTime, ref IBusinessObject allocationObject);

    /// <summary>
    /// Returns the currently allocated primary equipment of the given person.
    /// </summary>
    /// <param name="queryTime"></param>
    CodeDescriptionPair GetPrimaryEquipment(DateTime queryTime);

    /// <summary>
    /// The currently assigned load location for a loading unit or current dispatched destination.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="location"></param>
    bool GetAssignedLocation(DateTime queryTime, ref IBusinessObjectLocation location);

    /// <summary>
    /// Return the set of locations which this object may be allocated to.
    /// </summary>
    /// <param name="validLocations"></param>
    void GetValidLocations(out List<IBusinessObjectLocation> validLocations);

    /// <summary>
    /// Helper functions for the UI - return as many lists of objects as possible
    /// of the basic allocatable types specified above.
    /// </summary>
    /// <param name="validDestinations"></param>
    void GetValidDestinationAssignments(out List<IBusinessObjectLocation> validDestinations);

    /// <summary>
    /// Return all people currently written to the business 
    /// object model.
    /// </summary>
    /// <param name="validPeople"></param>
    void GetValidPeople(out List<IBusinessObjectPerson> validPeople);

    /// <summary>
    /// Return all people currently written to the business 
    /// object model.
    /// </summary>
    /// <param name="role"></param>
    /// <param name="validPeople"></param>
    void GetValidPeople(string role, out List<IBusinessObjectPerson> validPeople);

    /// <summary>
    /// Returns the valid list of cycles for trucks.
    /// </summary>
    /// <param name="cycleStates"></param>
    void GetValidCycleStates(out List<CodeDescriptionPair> cycleStates);

    /// <summary>
    /// Return all roles defined in the object model.
    /// </summary>
    /// <param name="primaryRoles"></param>
    /// <param name="secondaryRoles"></param>
    void GetValidRoles(out List<CodeDescriptionPair> primaryRoles, out List<CodeDescriptionPair> secondaryRoles);

    /// <summary>
    /// Return all roles defined in the object model for this location type
    /// object.
    /// </summary>
    /// <param name="validRoles"></param>
    void GetValidLocationRoles(out List<CodeDescriptionPair> validRoles);

    /// <summary>
    /// Return a list of all valid primary states for this object.
    /// </summary>
    /// <param name="primaryStates"></param>
    void GetValidPrimaryStates(out List<CodeDescriptionPair> primaryStates);

    /// <summary>
    /// Return a list of all valid workshop repair status states for this object.
    /// </summary>
    /// <param name="primaryStates"></param>
    void GetValidRepairStates(out List<CodeDescriptionPair> primaryStates);

    /// <summary>
    /// Returns the initial state (if there is one) for a workshop repair state.
    /// </summary>
    /// <param name="initialState"></param>
    bool GetInitialRepairState(out CodeDescriptionPair initialState);

    /// <summary>
    /// Return the valid primary state idle states for the given object.
    /// </summary>
    /// <param name="idleStates"></param>
    void GetValidPrimaryIdleStates(out List<CodeDescriptionPair> idleStates);

    /// <summary>
    /// The code that lies a layer of detail below the idle states.
    /// User is defined, and default set to non productive.
    /// </summary>
    /// <param name="currentStatusCode"></param>
    /// <param name="detailStates"></param>
    void GetValidPrimaryDetailsStates(string currentStatusCode, out List<CodeDescriptionPair> detailStates);

    /// <summary>
    /// Returns a list of codes that categorise a primary state as being 
    /// NOT operating.
    /// </summary>
    /// <param name="states"></param>
    void GetValidPrimaryNonOperatingStates(out List<CodeDescriptionPair> states);

    /// <summary>
    /// Returns a list of codes that categorise a primary state as being 
    /// operating.
    /// </summary>
    /// <param name="states"></param>
    void GetValidPrimaryOperatingStates(out List<CodeDescriptionPair> states);

    /// <summary>
    /// Returns a list of valid material types assigned to this object. For objects that
    /// only perform one type operation type, this list should contain only that material type.
    /// </summary>
    /// <param name="materialTypes"></param>
    void GetValidMaterialTypes(out List<CodeDescriptionPair> materialTypes);

    /// <summary>
    /// Returns true if the given combination of person and role are valid to be processed
    /// by this object. If for example an operator is a spotter and the other object is of
    /// type load unit, then an operator with a ROLE being anything but a spotter would 
    /// return false.
    /// </summary>
    /// <returns></returns>
    bool IsPersonAllocationValid(string personCode, string roleCode);

    /// <summary>
    /// Returns the currently allocated primary operator for this object.
    /// </summary>
    /// <param name="currentPrimaryOperator"></param>
    void GetCurrentPrimaryOperator(out KeyValuePair<IBusinessObjectPerson, CodeDescriptionPair> currentPrimaryOperator);

    /// <summary>
    /// Returns the primary operator allocated to this machine at the given time
    /// </summary>
    CodeDescriptionPair GetPrimaryOperator(DateTime queryTime);

    /// <summary>
    /// Returns the primary operator allocated to this machine at the given time and the labour key or role 
    /// they were when this machine was allocated
    /// </summary>
    void GetPrimaryOperator(DateTime queryTime, out CodeDescriptionPair operatorCDP, out CodeDescriptionPair roleCDP);

    /// <summary>
    /// Returns all secondary operators currently allocated to this object.
    /// </summary>
    /// <param name="currentSecondaryOperators"></param>
    /// <returns></returns>
    void GetCurrentSecondaryOperators(
      out Dictionary<IBusinessObjectPerson, CodeDescriptionPair> currentSecondaryOperators);

    /// <summary>
    /// Returns all attributes that are supported by this business object. If the
    /// flag is set, then only those attributes that are dynamic attributes associated with 
    /// this object type are returned. This flag should be used by the retrieving 
    /// object to avoid querying the global register (which will cover all 
    /// attributes regardless of object type).
    /// </summary>
    /// <param name="dynamicAttributesOnly"></param>
    /// <param name="attributeDefinitions"></param>
    void GetSupportedAttributeDefinitions(bool dynamicAttributesOnly,
                                          out List<DataTokenAttributeDefinition> attributeDefinitions);

    /// <summary>
    /// Returns true if this object supports an attribute at a given point in
    /// time.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="attributeName"></param>
    /// <param name="attributeValue"></param>
    /// <returns></returns>
    bool GetAttributeValue(DateTime queryTime, string attributeName, out object attributeValue);

    /// <summary>
    /// Returns true if this object supports an attribute at
    /// a given point in time.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="attributeName"></param>
    /// <param name="attributeValue"></param>
    /// <returns></returns>
    bool GetAttributeValue(DateTime queryTime, string attributeName, out string attributeValue);

    /// <summary>
    /// Returns true if this object supports an attribute at a given point in time.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="attributeName"></param>
    /// <param name="attributeValue"></param>
    /// <returns></returns>
    bool GetAttributeValue(DateTime queryTime, string attributeName, out CodeDescriptionPair attributeValue);

    /// <summary>
    /// Returns true if this object supports an attribute at a given point in time.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="attributeName"></param>
    /// <param name="attributeValue"></param>
    /// <returns></returns>
    bool GetAttributeValue(DateTime queryTime, string attributeName, out double attributeValue);

    /// <summary>
    /// Returns true if this object supports an attribute at a given point in time.
    /// Passes out the time the attribute was set (which might be less than the query time) and
    /// the value of the attribute.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="attributeName"></param>
    /// <param name="attributeValue"></param>
    /// <param name="timeAttributeSet"></param>
    /// <returns></returns>
    bool GetAttributeValue(DateTime queryTime, string attributeName, out DateTime timeAttributeSet, out string attributeValue);

    /// <summary>
    /// Returns a list of all event types supported by this object for creating optional
    /// events.
    /// </summary>
    /// <param name="eventTypeCodes"></param>
    void GetSupportedEventTypes(out List<EventTypeCode> eventTypeCodes);

    /// <summary>
    /// Returns the converted position between coordinate systems - with
    /// real height. In general this method is only supported by objects
    /// that are capable of performing coordinate conversions as part 
    /// of grid positioning device platforms.
    /// </summary>
    /// <param name="requiredPositionSystem">The destination grid system.</param>
    /// <param name="currentPos">The current position to convert.</param>
    /// <returns></returns>
    PositionReading GetConvertedPosition(string requiredPositionSystem, PositionReading currentPos);

    /// <summary>
    /// Get a list of primary equipment people can be allocated to.
    /// </summary>
    /// <param name="primaryEquipment"></param>
    void GetValidPrimaryEquipment(out List<CodeDescriptionPair> primaryEquipment);

    /// <summary>
    /// Return the codes/descriptions of all of the equipment that
    /// can be validly allocated to.
    /// </summary>
    /// <param name="equipment"></param>
    void GetValidEquipmentToAllocateTo(out List<CodeDescriptionPair> equipment);

    /// <summary>
    /// Returns true if the given measure code/measure value combination is valid
    /// for this object and can be accepted for entering in data.
    /// </summary>
    /// <param name="eventTime"></param>
    /// <param name="measureCode"></param>
    /// <param name="measureValue"></param>
    /// <param name="failFlags"></param>
    /// <returns></returns>
    bool IsMeasureValid(DateTime eventTime, string measureCode, double measureValue,
                        out MeasureValidationFlags failFlags);

    /// <summary>
    /// Returns details about the time and duration of the last continuous
    /// allocation that was made to this object.
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="currentAllocationStartTime"></param>
    /// <param name="currentAllocationEndTime"></param>
    /// <param name="currentAllocationToken"></param>
    /// <param name="currentAllocationDuration"></param>
    void GetCurrentPrimaryAllocationDetails(
       DateTime queryTime,
       out DateTime currentAllocationStartTime, out DateTime currentAllocationEndTime,
       out CodeDescriptionPair currentAllocationToken, out TimeSpan currentAllocationDuration);

    /// <summary>
    /// Returns a list of the exclusive and non-exclusive status classes that
    /// are supported by this object.
    /// </summary>
    /// <param name="exclusiveStatusClasses">
    /// The source of the information contained in the code and description (and abbreviation
    /// and display image). May be empty.
    /// </param>
    /// <param name="nonExclusiveStatusClasses">
    /// The source of the information contained in the code and description (and abbreviation
    /// and display image). May be empty.
    /// </param>
    void GetValidStatusClasses(out List<CodeDescriptionPair> exclusiveStatusClasses,
                               out List<CodeDescriptionPair> nonExclusiveStatusClasses);

    /// <summary>
    /// Returns a list of all status codes that are supported for a given status
    /// class supported by this object.
    /// </summary>
    /// <param name="statusClass"></param>
    /// <param name="states"></param>
    void GetStatusCodesForStatusClass(string statusClass, out List<CodeDescriptionPair> states);

    /// <summary>
    /// If the piecel of hardware contains a shift instance this 
    /// method will allow navigation of that instance.
    /// </summary>
    Shift CurrentShift { get; }

    /// <summary>
    /// A generic function that can be called to retrieve all of the current
    /// status events for a particular reference group. This function supports
    /// the periodic reporting of equipment status types.
    /// </summary>
    /// <param name="statusClass"></param>
    /// <param name="startTime"></param>
    /// <param name="endTime"></param>
    /// <param name="statusChanges"></param>
    void GetStatusEvents(string statusClass, DateTime startTime, DateTime endTime,
                         out SortedList<DateTime, CodeDescriptionPair> statusChanges);

    /// <summary>
    /// Returns a list of all allocations that were done to this object during
    /// the given time range.
    /// </summary>
    /// <param name="startTime"></param>
    /// <param name="endTime"></param>
    /// <param name="allocations"></param>
    /// <returns></returns>
    void GetAllocationsToMe(DateTime startTime, DateTime endTime, out List<AllocationElement> allocations);

    /// <summary>
    /// Submit a request to this client mode to populate the supplied business model change
    /// notifications list with events that have occurred within the supplied time interval. This
    /// call allows users of these units to query the model for information that may have occurred
    /// outside of the life of the subscription process. Only change notifications that have
    /// arrived on the data logger platform will be simulated.
    /// </summary>
    /// <param name="startDateTime"></param>
    /// <param name="endDateTime"></param>
    /// <param name="requiredElements"></param>
    /// <param name="notifications"></param>
    void GetHistoricChangeNotifications(DateTime startDateTime, DateTime endDateTime,
                                        BusinessModelDataElement requiredElements,
                                        out List<BusinessModelChangeNotification> notifications);

    /// <summary>
    /// Return the location where a truck was last instructed
    /// to dump its load
    /// </summary>
    /// <param name="queryTime"></param>
    /// <param name="destination"></param>
    void GetLastDumpLocation(DateTime queryTime,
                             out IBusinessObjectLocation destination);
    #endregion
  }
}
