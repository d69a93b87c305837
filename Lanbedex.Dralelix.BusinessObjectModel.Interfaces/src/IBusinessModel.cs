/// <summary>
/// This is the core definition of the Business Model Interface.
/// 
/// This interface provides high level access to the current state of operations
/// of the mine fleet and personnel. Concepts such as truck cycles, state changes,
/// attribute changes, etc are all managed by the business model.
/// </summary>

using System;
using System.Collections;
using System.Collections.Generic;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    // Delegates
    public delegate void BusinessValidationMessageRaisedDelegate(long eventHashCode, int messageSeq, DateTime eventDateTime, ValidationMessageLevel severity, string validationMessage);
    /// <summary>
    /// Raised when a validation message earlier raised for the same event and sequence number is
    /// withdrawn. The pair of eventHashCode and messageSeq is the only link back to the raise, so
    /// both must match the values passed to BusinessValidationMessageRaisedDelegate.
    /// </summary>
    public delegate void BusinessValidationMessageRectifiedDelegate(long eventHashCode, int messageSeq);


    /// <summary>
    /// Access to the core service.
    /// </summary>
    public interface IBusinessModelManager : IPackageInterface
    {
        /// <summary>
        /// This is the first code you need to run to initialise the Business Model.
        /// </summary>
        void Initialise(ref IReferenceDataStore referenceDataStore,
                        bool isLightWeightBusinessModel,
                        IEventPacketFactory eventPacketFactory,
                        IGeneralServicesManager genServices,
                        string applicationId);

        /// <summary>
        /// Returns a reference to the real time business model. This is the main
        /// company business model - normally not a model with a ceiling time nor
        /// in simulation mode.
        /// </summary>
        IBusinessModel GetRealTimeBusinessModel();

        /// <summary>
        /// Creates an empty business model and returns a reference to it.
        /// This business model is not registered in the Business Model Manager
        /// and is your responsibility to manage.
        /// </summary>
        IBusinessModel CreateBusinessModel();

        /// <summary>
        /// Creates an empty business model and returns a reference to it.
        /// This business model is not registered in the Business Model Manager
        /// and is your responsibility to manage.
        /// 
        /// The business model also has a ceiling DateTime - no events or changes in
        /// the business model are accepted after this date time.
        /// </summary>
        IBusinessModel CreateBusinessModel(DateTime ceiling);

        /// <summary>
        /// Closes down all running business models.
        /// </summary>
        void CloseDownBusinessModel();
    }




    /// <summary>
    /// Main interface to the Business Model - this enables the ability
    /// to query the model as well as add new events.
    /// </summary>
    public interface IBusinessModelReader
    {
        /// <summary>
        /// Raised whenever the BM has finished processing all outstanding events.
        /// </summary>
        event EventVoidDelegate OnBMPulse;

        /// <summary>
        /// Occurs whenever the model changes from one mode to another.
        /// </summary>
        event BusinessModelStateChangeDelegate OnBusinessModelStateChange;

        /// <summary>
        /// Whenever a new shift has been registered, this event will be raised.
        /// It will not re-raise if a shift needs to be re-checked/updated.
        /// </summary>
        event OnShiftChangedDelegate OnCurrentShiftStarted;

        /// <summary>
        /// Whenever a new shift has been registered, this event will be raised.
        /// It will not re-raise if a shift needs to be re-checked/updated.
        /// </summary>
        event OnShiftChangedDelegate OnCurrentShiftEnded;

        /// <summary>
        /// Occurs whenever a business object is added / created in the Business Model.
        /// This does imply that both the definition and geometry are available. This
        /// event may also be raised as a result of adding an event in the system. If
        /// no reference data is available for the object, then it will be a missing
        /// object.
        /// </summary>
        event BusinessObjectIdentificationDelegate OnBusinessObjectAdded;

        /// <summary>
        /// Registers with the Business Model to raise an event when a query is returned.
        /// </summary>
        event BusinessModelAsyncQueryResultDelegate OnQueryResultReturned;

        /// <summary>
        /// Raised when a new reference group version has been published.
        /// </summary>
        event OnReferenceGroupMajorVersionPublishedDelegate OnBMReferenceGroupMajorVersionPublished;

        /// <summary>
        /// Raised when the business model detectes an object change due to the reference data store.
        /// </summary>
        event OnReferenceGroupObjectChangedDelegate OnBMReferenceGroupObjectChanged;

        /// <summary>
        /// Raised when the business model detects an object change. Sent when a change
        /// in the business model occurs. It does not track object additions or removals,
        /// simply mutations within the individual BO.
        /// </summary>
        event OnBusinessObjectChangedDelegate OnBusinessObjectChanged;

        /// <summary>
        /// Same as OnBusinessObjectChanged, except it will send many notifications in 
        /// batch. This subscribe to this BM observer, if you intend to monitor a large
        /// amount of change on the model. Used in modes where the primary goal is to
        /// process data in bulk, but not monitor changes as they happen.
        /// </summary>
        event OnBusinessObjectChangedBulkDelegate OnBusinessObjectChangedBulk;

        /// <summary>
        /// Registers to a delegate that will be triggered whenever you
        /// raise a business model alarm.
        /// </summary>
        event AlarmDelegate OnAlarmRaised;


        /// <summary>
        /// An observer, that will be notified whenever the shift information
        /// changes. Can be due to a new shift being created, or an old
        /// shift having a shift roster attached. 
        /// </summary>
        event EventVoidDelegate OnShiftInformationChanged;

        /// <summary>
        /// Registers to a delegate that will be triggered when a request for personnel allocation results.
        /// </summary>
        event BusinessModelPersonalAllocationResultDelegate OnPlannedPersonAllocationRequestReturn;

        /// <summary>
        /// Converts dataTokenGroupName/code to wch the BM object has an understanding of the
        /// structure of the given reference group. You can useful in obtaing a quick
        /// description and abbreviation from the reference group.
        /// </summary>
        void ConvertCodeToDescriptionAbbreviation(string dataTokenGroupName, string code, out CodeDescriptionPair cdp);



        /// <summary>
        /// Flags a given data token code as known to be a missing data token. Causes a
        /// tidy up when you add data token objects, where the model will upgrade the
        /// event to a known data token, rather than add a missing data token.
        /// 
        /// Requires a BO Type and TokenCode to work. 
        /// </summary>
        bool FlagTokenAsKnownMissingToken(string tokenCode, BusinessObjectType boType);


        /// <summary>
        /// Given the code for the shift changes in a historic window, attempts
        /// to return the shift identifier. Accuracy depends on your ability
        /// to register shifts in the BM. Note that a registered shift has to
        /// be internally consistent - do not register shifts that overlap. If
        /// a registered shift overlaps another then this call will work but wil be unreliable.
        /// If a shift is not found, will work but return empty shift.  
        /// </summary>
        bool GetInfoForGivenShiftKey(string shkey, out Shift shift);

        /// <summary>
        /// Returns true if you are expected to calculate time chanes within your BO query
        /// returns.
        /// </summary>
        bool CalculateTimeWindowForChangeNotifications { get; set; }

        /// <summary>
        /// Generic getter for business object within the BM.
        /// </summary>
        bool GetBusinessObject(BusinessObjectType classification, string tokenCode, ref IBusinessObjectReader businessObject);


        /// <summary>
        /// Submits a query to the BM, processes and returns the result in accordance
        /// to the query object. Query object must be fully constructed.
        /// </summary>
        void SubmitQuery(string tokenCode, BusinessObjectType businessObjectType, BusinessObjectQuery query);

        /// <summary>
        /// Submits a query to the BM, processes and returns the result in accordance
        /// to the query object. Query object must be fully constructed - ie. it must
        /// have an embedded token code and classification.
        /// </summary>
        void SubmitQuery(BusinessObjectQuery query);

        /// <summary>
        /// Submits a query to the BM, or query manager, to process and return the
        /// result in accordance to a user-constructed query object. 
        /// </summary>
        void SubmitQueryAsync(Object queryIdTag, BusinessObjectQuery queryObject);

        /// <summary>
        /// Submits a query to the BM, or query manager, to process and return the
        /// result in accordance to a user-constructed query object. 
        /// </summary>
        void SubmitQueryAsync(Object queryIdTag, string tokenCode, BusinessObjectType businessObjectType, BusinessObjectQuery query);

        /// <summary>
        /// Submits an already synchronous query as an async query.
        /// </summary>
        void SubmitQuery(IAsyncBusinessModelQuery asyncQuery);

        /// <summary>
        /// Submits a query to the BM, or query manager, to process and return the
        /// result in accordance to a user-constructed query object. 
        /// </summary>
        void SubmitEnquiryAsync(Object enquiryIdTag, BusinessModelEnquiry enquiry);

        /// <summary>
        /// Creates a strongly typed query object you can utilise to fully specify
        /// the details of the query to process.
        /// </summary>
        BusinessObjectQuery CreateQueryObject(string tokenCode, BusinessObjectType businessObjectType, BusinessObjectQueryType queryType);

        /// <summary>
        /// Creates a strongly typed query object you can utilise to fully specify
        /// the details of the query to process.
        /// </summary>
        BusinessObjectQuery CreateQueryObject(BusinessObjectQueryType queryType);


        /// <summary>
        /// Loops through the internal list of tokens and returns all the ones
        /// for the given classification.
        /// </summary>
        void GetLoadedBusinessObjects(BusinessObjectType classification, out List<IBusinessObject> businessObjects);


        /// <summary>
        /// Returns all the equipment business objects.
        /// </summary>
        void GetAllEquipmentBusinessObjects(out List<IBusinessObjectEquipment> equipmentBusinessObjects);


        /// <summary>
        /// Returns all active alarm objects. Call this to cure-all in the event
        /// you get overwhelmed by alarms and are unsure what's causing the
        /// problem. Given the BM is raising tens of alarms, this may take some
        /// time to return.
        /// </summary>
        void GetActiveAlarms(out List<IBMAlarm> activeAlarms);


        /// <summary>
        /// Returns all active alarm objects. Call this cure-all for that alarm
        /// type in the event you get overwhelmed by alarms and are unsure what's causing the
        /// problem. Specify the alarm type required. Given the BM is raising tens of alarms, this may take some
        /// time to return.
        /// </summary>
        void GetActiveAlarms(BMAlarmType alarmType, out List<IBMAlarm> activeAlarms);


        /// <summary>
        /// Returns all the role codes defined for locations in the current reference
        /// data set.
        /// </summary>
        void GetAllLocationRoles(out List<CodeDescriptionPair> locationRoles);


        /// <summary>
        /// Returns the states associated with the given ststs classification code.
        /// </summary>
        void GetAllLocationStates(string classificationCode, out List<CodeDescriptionPair> states);


        /// <summary>
        /// Returns all the defined status classification codes in the current reference
        /// data set.
        /// </summary>
        void GetAllDefinedLocationStatusClassifications(out List<CodeDescriptionPair> classifications);


        /// <summary>
        /// Returns all the role codes defined for equipment in the current reference data set.
        /// </summary>
        void GetAllEquipmentRoles(out List<CodeDescriptionPair> equipmentPrimaryRoles,
                                  out List<CodeDescriptionPair> equipmentSecondaryRoles);


        /// <summary>
        /// Returns details about the measure code.
        /// </summary>
        bool GetMeasureDefinition(string measureCode, out BMMeasureDefinition measureDefinition);


        /// <summary>
        /// Returns all the codes (just codes, no descriptions) in a reference
        /// group.
        /// </summary>
        bool GetDataTokenCodesInReferenceGroup(string dataTokenGroupName, out List<string> tokenCodes);


        /// <summary>
        /// Returns all equipment that accept person allocations.
        /// </summary>
        void GetEquipmentThatAcceptPersonAllocations(out List<CodeDescriptionPair> equipment);


        /// <summary>
        /// Returns all locations that accept person allocations.
        /// </summary>
        void GetLocationsThatAcceptPersonAllocations(out List<CodeDescriptionPair> locations);


        /// <summary>
        /// Returns all people code pairs in the BM.
        /// </summary>
        void GetAllPeople(out List<CodeDescriptionPair> people);


        /// <summary>
        /// Returns all equipment code pairs in the BM.
        /// </summary>
        void GetAllEquipment(out List<CodeDescriptionPair> equipment);


        /// <summary>
        /// Returns all equipment models code pairs in the BM.
        /// </summary>
        void GetAllEquipmentModels(out List<CodeDescriptionPair> models);


        /// <summary>
        /// Returns all equipment of a given model code pairs in the BM.
        /// </summary>
        void GetEquipment(string modelCode, out List<CodeDescriptionPair> equipment);


        /// <summary>
        /// Returns all location code pairs in the BM.
        /// </summary>
        void GetAllLocations(out List<CodeDescriptionPair> locations);


        /// <summary>
        /// Returns all primary states in the BM.
        /// </summary>
        void GetAllPrimaryStates(out List<CodeDescriptionPair> states);


        /// <summary>
        /// Returns all repair states in the BM.
        /// </summary>
        void GetAllRepairStates(out List<CodeDescriptionPair> states);


        /// <summary>
        /// Returns all rosters in the BM.
        /// </summary>
        void GetAllRosters(out List<CodeDescriptionPair> rosters);


        /// <summary>
        /// Returns all primary status types in the BM.
        /// </summary>
        void GetAllPrimaryStatusTypes(out List<CodeDescriptionPair> statusTypes);


        /// <summary>
        /// Returns all cycles that statuses can belong to.
        /// </summary>
        void GetAllCyclesStates(out List<CodeDescriptionPair> states);


        /// <summary>
        /// Returns all people in the given crew.
        /// </summary>
        void GetAllPeopleByCrew(string crewCode, out List<CodeDescriptionPair> people);


        /// <summary>
        /// Returns all the crews.
        /// </summary>
        void GetAllCrews(out List<CodeDescriptionPair> crews);


        /// <summary>
        /// Returns a list of all the shift rosters in the BM.
        /// </summary>
        void GetShiftRosters(out List<ShiftRoster> shiftRosters);


        /// <summary>
        /// Returns the information of the current shift roster.
        /// </summary>
        bool GetCurrentShiftRoster(out ShiftRoster roster);


        /// <summary>
        /// Returns the information of the shift roster defined by the given code.
        /// </summary>
        bool GetShiftRoster(char rosterCode, out ShiftRoster roster);


        /// <summary>
        /// Gets all shift definitions in the given shift roster.
        /// </summary>
        void GetShiftDefinitions(char shiftRosterCode, out List<ShiftDefinition> shiftDefinitions);

        /// <summary>
        /// Gets all shift definitions.
        /// </summary>
        void GetShiftDefinitions(out List<ShiftDefinition> shiftDefinitions);


        /// <summary>
        /// Returns the currently running shift for a given shift roster code.
        /// </summary>
        void GetCurrentShift(char shiftRosterCode, out Shift shift);


        /// <summary>
        /// Returns the current shift for the current roster.
        /// </summary>
        void GetCurrentShift(out Shift shift);


        /// <summary>
        /// Gets all shifts
        /// </summary>
        void GetAllShifts(out List<Shift> shifts);


        /// <summary>
        /// Returns all current shifts.
        /// </summary>
        void GetAllCurrentShifts(out Dictionary<char, Shift> currentShifts);


        /// <summary>
        /// Gets the most recent shift, based on a given query time and shift roster code.
        /// </summary>
        void GetLastEndedShift(DateTime queryDateTime, char rosterName, out Shift shift);


        /// <summary>
        /// Gets the shift for a given query time and shift roster code.
        /// </summary>
        void GetShift(DateTime queryDateTime, char rosterName, out Shift shift);


        /// <summary>
        /// Gets the most recent shift, based on a given query time, using the current shift roster.
        /// </summary>
        void GetLastEndedShift(DateTime queryDateTime, out Shift shift);


        /// <summary>
        /// Gets the shift for a given query time, using the current shift roster.
        /// </summary>
        void GetShift(DateTime queryDateTime, out Shift shift);


        /// <summary>
        /// Gets the material movements as they are known by the model based on what equipment has been dumped.
        /// </summary>
        void GetMaterialMovementsCycles(string measureCode,
                                        List<string> sourceCodes,
                                        List<string> destinationCodes,
                                        List<string> loadingEquipment,
                                        out List<MaterialMovementCycle> cycles);


        /// <summary>
        /// Gets the material movements as they are known by the model based on what equipment has been dumped.
        /// </summary>
        void GetMaterialMovementsCycles(Shift shift,
                                        string measureCode,
                                        List<string> sourceCodes,
                                        List<string> destinationCodes,
                                        List<string> loadingEquipment,
                                        out List<MaterialMovementCycle> cycles);


        /// <summary>
        /// Gets the material movements as they are known by the model based on what equipment has been dumped.
        /// </summary>
        void GetMaterialMovementsCycles(DateTime startDate,
                                        DateTime endDate,
                                        string measureCode,
                                        List<string> sourceCodes,
                                        List<string> destinationCodes,
                                        List<string> loadingEquipment,
                                        out List<MaterialMovementCycle> cycles);


        /// <summary>
        /// Returns all the loading equipment in the current business model.
        /// </summary>
        void GetLoadingEquipment(out List<IBusinessObjectEquipment> equipment);


        /// <summary>
        /// Returns all the loading equipment in the current business model.
        /// </summary>
        void GetLoadingEquipment(out List<CodeDescriptionPair> equipment);


        /// <summary>
        /// Returns all the loading equipment in the current business model.
        /// </summary>
        void GetLoadingEquipment(out List<string> equipment);


        /// <summary>
        /// Returns all the hauling equipment in the current business model.
        /// </summary>
        void GetHaulingEquipment(out List<IBusinessObjectEquipment> equipment);


        /// <summary>
        /// Returns all the hauling equipment in the current business model.
        /// </summary>
        void GetHaulingEquipment(out List<CodeDescriptionPair> equipment);


        /// <summary>
        /// Returns all the hauling equipment in the current business model.
        /// </summary>
        void GetHaulingEquipment(out List<string> equipment);


        /// <summary>
        /// Returns all location measures in the current business model.
        /// </summary>
        void GetAllLocationMeasures(out List<CodeDescriptionPair> measures);


        /// <summary>
        /// Returns all equipment measures in the current business model.
        /// </summary>
        void GetAllEquipmentMeasures(out List<CodeDescriptionPair> measures);


        /// <summary>
        /// Returns all person measures in the current Business Model.
        /// </summary>
        void GetAllPeopleMeasures(out List<CodeDescriptionPair> measures);

       
        /// <summary>
        /// Retrieves a parameter setting from the currently configured business model settings.
        /// 
        /// This getter is used for datetime types.
        /// </summary>
        bool GetBMSettingValue(string businessModelModule, string attributeName, out DateTime dateValue);


        /// <summary>
        /// Retrieves a parameter setting from the currently configured business model settings.
        /// 
        /// This getter is used for string type.
        /// </summary>
        bool GetBMSettingValue(string businessModelModule, string attributeName, out string textValue);


        /// <summary>
        /// Retrieves a parameter setting from the currently configured business model settings.
        /// 
        /// This getter is used for numeric type.
        /// </summary>
        bool GetBMSettingValue(string businessModelModule, string attributeName, out double numericValue);


        /// <summary>
        /// Retrieves a parameter setting from the currently configured business model settings.
        /// 
        /// This getter is used for boolean type.
        /// </summary>
        bool GetBMSettingValue(string businessModelModule, string attributeName, out bool booleanValue);


        /// <summary>
        /// Retrieves a parameter setting from the currently configured business model settings.
        /// 
        /// This getter is used for a list of strings.
        /// </summary>
        bool GetBMSettingValue(string businessModelModule, string attributeName, out List<string> arrayOfStrings);

        
        /// <summary>
        /// Retrieves a parameter setting from the currently configured business model settings.
        /// 
        /// This getter is used for datetime types.
        /// </summary>
        bool GetBMSettingValue(string equipmentCode,
                               string businessModelModule,
                               string attributeName,
                               out DateTime dateValue);


        /// <summary>
        /// Retrieves a parameter setting from the currently configured business model settings.
        /// 
        /// This getter is used for string type.
        /// </summary>
        bool GetBMSettingValue(string equipmentCode,
                               string businessModelModule,
                               string attributeName,
                               out string textValue);


        /// <summary>
        /// Retrieves a parameter setting from the currently configured business model settings.
        /// 
        /// This getter is used for numeric type.
        /// </summary>
        bool GetBMSettingValue(string equipmentCode,
                               string businessModelModule,
                               string attributeName,
                               out double numericValue);


        /// <summary>
        /// Retrieves a parameter setting from the currently configured business model settings.
        /// 
        /// This getter is used for boolean type.
        /// </summary>
        bool GetBMSettingValue(string equipmentCode,
                               string businessModelModule,
                               string attributeName,
                               out bool booleanValue);


        /// <summary>
        /// Retrieves a parameter setting from the currently configured business model settings.
        /// 
        /// This getter is used for a list of strings.
        /// </summary>
        bool GetBMSettingValue(string equipmentCode,
                               string businessModelModule,
                               string attributeName,
                               out List<string> arrayOfStrings);


        /// <summary>
        /// Returns true if the provided equipment code is known to the Business Model.
        /// If returns false can be due to some missconfiguration in the Reference Groups.
        /// </summary>
        bool IsKnownEquipment(string code);


        /// <summary>
        /// Returns true if the provided person code is known to the Business Model.
        /// </summary>
        bool IsKnownPerson(string code);


        /// <summary>
        /// Returns true if the provided location code is known to the Business Model.
        /// If returns false can be due to some missconfiguration in the Reference Groups.
        /// </summary>
        bool IsKnownLocation(string code);


        /// <summary>
        /// Returns true if the given status code is a primary BD.
        /// </summary>
        bool IsPrimaryBreakDownState(string statusCode);


        /// <summary>
        /// Returns all primary status codes and descriptions for the given status type.
        /// </summary>
        void GetPrimaryStatusCodesForStatusType(string statusTypeCode, out List<CodeDescriptionPair> states);


        /// <summary>
        /// Returns all codes, descriptions and materials for a given List Code (full list of Statuses, energy sources etc can be found as lists)
        /// </summary>
        void GetActiveListContents(string dataTokenGroupName, string activeListName, out List<CodeDescriptionPair> contents);


        /// <summary>
        /// Returns all the attribute definitions loaded into the Business Model. This
        /// definition is the complete set over all tokens.
        /// </summary>
        void GetSupportedAttributeDefinitions(BusinessObjectType objectType, bool dynamicAttributesOnly, out List<DataTokenAttributeDefinition> attributeDefinitions);


        /// <summary>
        /// Returns all the main menu definitions loaded into the Business Model. This
        /// definition is the complete set over all tokens.
        /// </summary>
        void GetSupportedMainMenuDefinitions(out List<string> mainMenus);


        /// <summary>
        /// Returns all the property sheet definitions loaded into the Business Model. This
        /// definition is the complete set over all tokens.
        /// </summary>
        void GetSupportedPropertySheets(out List<string> propertySheetNames);


        /// <summary>
        /// Returns all the exclusive and non exclusive status classifications.
        /// </summary>
        void GetStatusClassification(out List<string> exclusiveClassifications,
                                     out List<string> nonExclusiveClassifications);


        /// <summary>
        /// Returns all the exclusive and non exclusive status classifications.
        /// </summary>
        void GetStatusClassification(out List<CodeDescriptionPair> exclusiveClassifications,
                                     out List<CodeDescriptionPair> nonExclusiveClassifications);


        /// <summary>
        /// Returns a strongly typed enumeration of the current state of the business
        /// model.
        /// </summary>
        BusinessModelState GetCurrentBusinessModelState();



        /// <summary>
        /// Returns the total number of events that remain to be processed.
        /// </summary>
        long GetTotalPendingEventsCount();


        /// <summary>
        /// Gets the sizes of each type of queue so a client can work out how busy it is.
        /// </summary>
        void GetQueueSizes(out long generalQueue,
                           out long positionQueue,
                           out long duplicateQueueSize,
                           out long numberOfEventsInModel,
                           out long numberOfEventsCurrentlyBeingProcessed,
                           out long sizeOfRejectedQueue);


        /// <summary>
        /// Returns a list of all equipment measure transactions for the given shift.
        /// </summary>
        void GetEquipmentMeasureTransactions(Shift shift, out List<EquipmentMeasureTransaction> measureTransactions);

        /// <summary>
        /// Returns a list of all equipment measure transactions for the given shift.
        /// </summary>
        void GetEquipmentMeasureTransactions(Shift shift, List<string> equipmentCodes, out List<EquipmentMeasureTransaction> measureTransactions);

        /// <summary>
        /// Returns a list of all equipment measure transactions for the given dates.
        /// </summary>
        void GetEquipmentMeasureTransactions(DateTime startDate, DateTime endDate, List<string> equipmentCodes, out List<EquipmentMeasureTransaction> measureTransactions);

        /// <summary>
        /// Calculates and returns a list of all equipment measure transactions for the given shift.
        /// If requested, calculates shift keys - warning: can be expensive on time and should only
        /// be used during post shift procesing.
        /// </summary>
        void GetEquipmentMeasureTransactions(Shift shift, bool calculateShiftKeys, out List<EquipmentMeasureTransaction> measureTransactions);

        /// <summary>
        /// Returns a list of all Location measure transactions for the given shift.
        /// </summary>
        void GetLocationMeasureTransactions(Shift shift, out List<LocationMeasureTransaction> measureTransactions);

        /// <summary>
        /// Returns a list of all Location measure transactions for the given shift.
        /// </summary>
        void GetLocationMeasureTransactions(Shift shift, List<string> locationCodes, out List<LocationMeasureTransaction> measureTransactions);

        /// <summary>
        /// Returns a list of all Location measure transactions for the given dates.
        /// </summary>
        void GetLocationMeasureTransactions(DateTime startDate, DateTime endDate, List<string> locationCodes, out List<LocationMeasureTransaction> measureTransactions);

        /// <summary>
        /// Returns a list of all Person measure transactions for the given shift.
        /// </summary>
        void GetPersonMeasureTransactions(Shift shift, out List<PersonMeasureTransaction> measureTransactions);

        /// <summary>
        /// Returns a list of all Person measure transactions for the given shift.
        /// </summary>
        void GetPersonMeasureTransactions(Shift shift, List<string> personCodes, out List<PersonMeasureTransaction> measureTransactions);

        /// <summary>
        /// Returns a list of all Person measure transactions for the given dates.
        /// </summary>
        void GetPersonMeasureTransactions(DateTime startDate, DateTime endDate, List<string> personCodes, out List<PersonMeasureTransaction> measureTransactions);


        /// <summary>
        /// Clears the notification queue. This is also useful as a mechanism to free up memory if absolutely
        /// required during reporting. If you clear the notification queue, you will not get any further
        /// notifications referring to changes prior to the current time stamp on the BM.
        /// </summary>
        void ClearQueuedNotifications();


        /// <summary>
        /// Clears the notification queue for a given time window. This is also useful as a mechanism
        /// to free up memory if absolutely required during reporting. If you clear the notification queue,
        /// you will not get any further notifications referring to changes in the cleared time window.
        /// </summary>
        void ClearNotificationQueue(DateTime startTime, DateTime endTime);
        

        /// <summary>
        /// Given a person and the equipment, checks whether or not the person is
        /// qualified to drive the piece of equipment.
        /// </summary>
        void CheckOperatorQualification(string personCode,
                                        string roleCode,
                                        string equipmentCode,
                                        out bool isQualified,
                                        out bool canOverride);

        /// <summary>
        /// Given a person and the equipment, checks whether or not the person is
        /// qualified to drive the piece of equipment.
        /// </summary>
        void CheckOperatorQualification(string personCode,
                                        string roleCode,
                                        string equipmentCode,
                                        out bool isQualified,
                                        out bool canOverride,
                                        out bool raiseAlarmOnOverride);


        /// <summary>
        /// Given the person and equipment codes, this call will return all the roles
        /// that the person can drive or assist on the equipment. Single methods are implemented
        /// in the business model api.
        /// </summary>
        void GetQualifiedRoles(string personCode,
                               string equipmentCode,
                               out List<CodeDescriptionPair> qualifiedPrimaryRoles,
                               out List<CodeDescriptionPair> qualifiedSecondaryRoles,
                               out List<CodeDescriptionPair> unQualifiedOverrideablePrimaryRoles,
                               out List<CodeDescriptionPair> unQualifiedOverrideableSeondaryRoles,
                               out List<CodeDescriptionPair> unQualifiedNonoverrideablePrimaryRoles,
                               out List<CodeDescriptionPair> unQualifiedNonoverrideableSeondaryRoles);


        /// <summary>
        /// Once this method is called, the model will track and raise notifications
        /// for any state changes. Call this method at the end of the historic replay.
        /// </summary>
        void StartChangeNotifications();


        /// <summary>
        /// Registers a shift. When a shift is registered in the BM, it calculates the metrics
        /// for the shift. This function must be used as part of shift creation/changing.
        /// </summary>
        void RegisterShift(Shift shift, bool raiseNotifications);


        /// <summary>
        /// Reregisters all shifts between the given date range.
        /// </summary>
        void RegisterShifts(DateTime startTime, DateTime endTime);


        /// <summary>
        /// This will deregister a shift from the model. Obviously, this should
        /// only be used in weird situations. A recommended use of this function
        /// is within a reporting client where the real time BM is recalculating
        /// shift otherwise to reregister shifts.
        /// </summary>
        void DeregisterShift(Shift shift);


        /// <summary>
        /// Generates a request to BM to find people that should be working whilst
        /// running on the given day.
        /// </summary>
        void RequestPlannedPersonalAllocation(DateTime enquiryTime);


        /// <summary>
        /// Clears off all events later than the given time. Used for rewind behaviour
        /// of the BM.
        /// </summary>
        void ClearEventsAfterGivenTime(DateTime clearTime);


        /// <summary>
        /// Pauses processing of incoming events. Use this command if you
        /// want to redefine the model when it is running.
        /// </summary>
        void SuspendEventProcessing();


        /// <summary>
        /// Restarts processing of events. This action should follow the use of
        /// SuspendEventProcessing(), in cases where you wish to redefine the
        /// Business Model.
        /// </summary>
        void ResumeEventProcessing();


        /// <summary>
        /// Returns a list of all the tonne kilometre measure codes that are
        /// defined in the current loaded location reference group.
        /// </summary>
        void GetDefinedTonneKilometreMeasureCodes(out List<CodeDescriptionPair> measureCodes);


        /// <summary>
        /// Returns the name of the first parent status group that contains
        /// the primary status.
        /// </summary>
        string GetPrimaryStatusGroup(string statusCode);


        /// <summary>
        /// Returns the name of the first parent status category that contains
        /// the primary status.
        /// </summary>
        string GetPrimaryStatusCategory(string statusCode);

        /// <summary>
        /// Returns the name of the parent primary state associated with a given primary status.
        /// </summary>
        bool GetParentStatusForPrimaryStatus(string statusCode, out string parentStatusCode);

        /// <summary>
        /// Returns the name of the first primary status class type that contains
        /// the primary status.
        /// </summary>
        string GetPrimaryStatusType(string statusCode);


        /// <summary>
        /// Returns a CDP representing the group of the given status code.
        /// </summary>
        CodeDescriptionPair GetPrimaryStatusGroupCDP(string statusCode);


        /// <summary>
        /// Returns a CDP representing the category of the given status code.
        /// </summary>
        CodeDescriptionPair GetPrimaryStatusCategoryCDP(string statusCode);


        /// <summary>
        /// Returns a CDP representing the type of the given status code.
        /// </summary>
        CodeDescriptionPair GetPrimaryStatusTypeCDP(string statusCode);


        /// <summary>
        /// Removes a set of events out of the model. Useful for what if analysis
        /// when you want to study an operation without some of the events.
        /// </summary>
        void RemoveEventsFromModel(DateTime startTime, DateTime endTime);


        /// <summary>
        /// Gets a list of changes for a given data token within a set time range.
        /// WARNING - this is a very slow call.
        /// </summary>
        void GetHistoricChangeNotifications(BusinessObjectType boType, string tokenCode, DateTime startDateTime, DateTime endDateTime, BusinessModelDataElement requiredElements, out List<BusinessModelChangeNotification> notifications);


        /// <summary>
        /// Gets a list of changes for all data tokens within a set time range.
        /// WARNING - this is a very very slow call.
        /// </summary>
        void GetHistoricChangeNotifications(DateTime startDateTime, DateTime endDateTime, BusinessModelDataElement requiredElements, out List<BusinessModelChangeNotification> notifications);


        /// <summary>
        /// Gets the list of supported properties for the given data token type.
        /// </summary>
        void GetSupportedProperties(BusinessObjectType tokenType, out List<IBMProperty> properties);
    }


    /// <summary>
    /// Describes a generic business model API call to obtain industry friendly business data.
    /// </summary>
    public interface IBusinessModel : IBusinessModelReader, IBusinessModelAsyncQueryStore, IComparable
    {
        /// <summary>
        /// Occurs when the business model is able to start accepting incoming events.
        /// </summary>
        event EventVoidDelegate OnCanAcceptEvents;

        /// <summary>
        /// Occurs when a log message is raised. Useful for debugging etc.
        /// </summary>
        event BMLogMessageDelegate OnLogMessage;

        /// <summary>
        /// Occurs when an event packet was raised.
        /// </summary>
        event OnEventPacketRaisedDelegate OnRaiseEventPacket;

        
        /// <summary>
        /// Returns the Client ID of the BM.
        /// </summary>
         ClientId BMClientId { get; }

        /// <summary>
        /// Converts dataTokenGroupName/code to wch the BM object has an understanding of the
        /// structure of the given reference group. You can useful in obtaing a quick
        /// description and abbreviation from the reference group.
        /// </summary>
        void ConvertCodeToDescriptionAbbreviation(string dataTokenGroupName,
                                                  string code,
                                                  out string description,
                                                  out string abbreviation);


        /// <summary>
        /// Gets or sets whether or not the business model can accept incoming events.
        /// </summary>
        bool CanAcceptEvents { get; set; }


        /// <summary>
        /// Returns the greatest event time that has been added to the BM.
        /// </summary>
        DateTime LastTouchedDate { get; set; }


        /// <summary>
        /// Returns the ceiling operational date set for the BM. Events later than this
        /// date are rejected.
        /// </summary>
        DateTime CeilingDateTime { get; set; }


        /// <summary>
        /// A generic class of getter that only works for things within the trees.
        /// </summary>
        bool GetBusinessObject(BusinessObjectType classification, string tokenCode, ref IBusinessObject businessObject);


        /// <summary>
        /// Returns the equipment business object for the given token code.
        /// </summary>
        bool GetBusinessObject(string tokenCode, ref IBusinessObjectEquipment businessObject);


        /// <summary>
        /// Returns the person business object for the given token code.
        /// </summary>
        bool GetBusinessObject(string tokenCode, ref IBusinessObjectPerson businessObject);


        /// <summary>
        /// Returns the location business object for the given token code.
        /// </summary>
        bool GetBusinessObject(string tokenCode, ref IBusinessObjectLocation businessObject);


        /// <summary>
        /// Validates the given event.
        /// </summary>
        bool ValidateEventPacket(EventPacket eventPacket);


        /// <summary>
        /// Validates and processes the given event packet.
        /// </summary>
        void ProcessEventPacket(EventPacket eventPacket);


        /// <summary>
        /// An advanced API function - only use when you are pumping thousands of
        /// events into the business model. Performs automatic conversion and validation
        /// of raw events without the user needing to worry about these steps.
        /// 
        /// Variables returned - referenceDataFound describes if the data set seems
        /// to contain only reference data and no event data.
        /// </summary>
        void ProcessEventPacketBatch(EventPacketSet epSet,
                                     EventPacketSet epRejectedEvents,
                                     long numberOfEventsFailedValidation,
                                     out bool referenceDataFound);


        /// <summary>
        /// Generates a snapshot dump of the current conditions for reporting engine analysis and generation.
        /// </summary>
        void SerialiseModelOut(string outputFilePath, bool compressFile);


        /// <summary>
        /// Returns all the hash codes that the BM has successfully processed.
        /// </summary>
        void GetProcessedEvents(out Hashtable processedHashCodes);


        /// <summary>
        /// Returns all the hash codes that the BM has successfully processed.
        /// </summary>
        void GetProcessedEventsForSync(out Hashtable processedHashCodes, DateTime startDateTime, DateTime endDateTime);


        /// <summary>
        /// Serializes a query 
        /// </summary>
        byte[] SerializeAsyncBusinessModelQuery(IAsyncBusinessModelQuery asyncQuery);

        /// <summary>
        /// Serializes an enquiry 
        /// </summary>
        byte[] SerializeAsyncBusinessModelEnquiry(IAsyncBusinessModelEnquiry asyncEnquiry);


        /// <summary>
        /// Serializes a synchronisation request 
        /// </summary>
        byte[] SerializeBusinessModelSynchronisationRequest(IAsyncBusinessModelSynchronisation asyncSynchronisation);

        /// <summary>
        /// Returns a list of enquiries that require attention - namely enquiries that have not been
        /// processed to date.
        /// </summary>
        ArrayList GetUnprocessedEnquiries(int maxEnquiriesToReturn);


        /// <summary>
        /// Creates a packet from any IAsyncBusinessModelQuery object. Designed for use with async (parallel) queries. 
        /// </summary>
        BusinessModelAsyncQueryPacket CreateBusinessModelAsyncQueryPacket(IAsyncBusinessModelQuery asyncQuery);


        /// <summary>
        /// Deserializes a serialized object to a IAsyncBusinessModelQuery.
        /// </summary>
        IAsyncBusinessModelQuery DeSerializeAsyncBusinessModelQuery(byte[] bytes);

        /// <summary>
        /// Deserializes a serialized object to a IAsyncBusinessModelEnquiry.
        /// </summary>
        IAsyncBusinessModelEnquiry DeSerializeAsyncBusinessModelEnquiry(byte[] bytes);


        /// <summary>
        /// Deserializes a serialized object to a IAsyncBusinessModelSynchronisation request
        /// </summary>
        IAsyncBusinessModelSynchronisation DeSerializeBusinessModelSynchronisationRequest(byte[] bytes);


        /// <summary>
        /// Submits the result of an async query.
        /// </summary>
        void SubmitAsyncQueryResult(IAsyncBusinessModelQuery asyncQuery);


        /// <summary>
        /// Returns a list of business model sub-components that relate to event processing.
        /// </summary>
        List<EventProcessorInformation> GetLoadedEventProcessorsInformation();


        /// <summary>
        /// Returns true if the model is running in batch mode. A running business model that
        /// runs in real time does not have this turned on - this only relates to processing
        /// large amounts of data.
        /// </summary>
        bool BatchUpdateMode { get; }


        /// <summary>
        /// Adds a system attribute value change event to the business model.
        /// </summary>
        void AddSystemAttributeValueChange(AttributeValueEvent attributeEvent);


        /// <summary>
        /// Informs the business model that a new shift has started - this is a mandatory
        /// event that should be broadcast to understand when a new shift starts.
        /// </summary>
        void AddShiftStartEvent(ShiftStartBusinessEvent shiftStart);


        /// <summary>
        /// Informs the business model that a shift has ended - this is a mandatory
        /// event that should be broadcast to understand when a shift ends.
        /// </summary>
        void AddShiftEndEvent(ShiftEndBusinessEvent shiftEnd);


        /// <summary>
        /// Adds your own haulage distance calibration to the business model.
        /// </summary>
        void AddHaulDistanceCalibration(HaulCalibration calibration);


        /// <summary>
        /// Given one shift start event, this call will fill a re,ognised row in the
        /// Datasets.Equipment transactions dataset with all details and calculcate
        /// the relevant information required.
        /// 
        /// Dataset must contain all Reference groups for this to work.
        /// </summary>
        void FillDataSet(Shift shift, BMSchemaEquipmentTransactions dataset, bool includeReferenceData);


        /// <summary>
        /// Gets a class that defines all the settings that determine
        /// how the BM automates truck queues.
        /// </summary>
        BMAutomatedQueueingConfiguration AutomatedQueueingConfiguration { get; }


        /// <summary>
        /// Gets a class that defines all the settings that determine how the BM 
        /// determines what loading unit dumped at a dump location.
        /// </summary>
        AssignEquipLoadingConfiguration AutomatedLoadingConfiguration { get; }


        /// <summary>
        /// Returns the result back to the calling client.
        /// </summary>
        void SumbitAsyncEnquiryResult(IAsyncBusinessModelEnquiry asyncEnquiry);


        /// <summary>
        /// Gets the top pending sync request object (FIFO queueing)
        /// </summary>
        bool GetBMSyncRequest(out BMSyncRequest request);

        /// <summary>
        /// Gets the top pending sync request object (FIFO queueing)
        /// </summary>
        bool GetBMSyncRequest(out IAsyncBusinessModelSynchronisation request);


        /// <summary>
        /// Submit a sync result that is being given to the BM.
        /// </summary>
        void BMSyncReceived(BMSyncResult result);


        /// <summary>
        /// Retrieves max requests containing the oldest TimeOfLastRequest value that require responses
        /// from this BM... Only BMSyncRequests that are unprocessed and are stale from not hearing
        /// back from the remote BM(wherever possible) are selected.
        /// </summary>
        bool GetSyncRequestsToProcess(int maxToReturn, out List<BMSyncRequest> requestsToProcess);


        /// <summary>
        /// Takes in BMSyncRequest and processes the request accordingly, and returns
        /// the result back to the calling client.
        /// </summary>
        bool ProcessSyncRequest(BMSyncRequest request, out BMSyncResult result);


        /// <summary>
        /// Takes in client ID and equipment code and returns the sync result.
        /// </summary>
        bool ProcessSyncRequest(ClientId requestClient,
                                string equipmentCode,
                                out BMSyncResult result);


        /// <summary>
        /// Takes in client, client version and equipment code and returns sync result.
        /// </summary>
        bool ProcessSyncRequest(ClientId requestClient,
                                string equipmentCode,
                                DateTime timeOfLastRequest,
                                out BMSyncResult result);
    }


    // Basic Async Query Support
    public interface IBusinessModelAsyncQueryStore
    {
        /// <summary>
        /// Returns a list of queries that require attention - namely queries that have not been
        /// processed to date. The max number of queries is estimated based on the number of threads
        /// currently in use by the Business Model.
        /// </summary>
        ArrayList GetUnprocessedQueries(int maxQueriesToReturn);


        /// <summary>
        /// Registers with the Business Model that an async query process has changed state. It is
        /// your responsibility to determine when and why the state changes as this class has no
        /// method of knowing this.
        /// </summary>
        void SetBusinessModelAsyncQueryProcessState(IAsyncBusinessModelQuery asyncQuery, AsyncQueryProcessState state);


        /// <summary>
        /// Registers with the Business Model that an async enquiry process has changed state. It is
        /// your responsibility to determine when and why the state changes as this class has no
        /// method of knowing this.
        /// </summary>
        void SetBusinessModelAsyncEnquiryProcessState(IAsyncBusinessModelEnquiry asyncEnquiry, AsyncQueryProcessState state);


        /// <summary>
        /// Business Model class usually assumes you could have been terminated unexpectidly
        /// and resets all pending jobs to an unprocessed state on startup. This is normally
        /// achieved automatically when you call the scheduler. This method should only be used
        /// in rare cases where you are running different business models and schedulers.
        /// </summary>
        void ResetPendingToUnprocessed();
    }


    /// <summary>
    /// One asynchronous query as held in the async query store. Identity, type and submission time
    /// are read-only, so only the query object and its process state change once the query has been
    /// queued.
    /// </summary>
    public interface IAsyncBusinessModelQuery
    {
        // Techincal Meta Data
        AsyncQueryType AsyncQueryType { get; }
        /// <summary>
        /// Together with ObjectTokenCode, names the business object the query runs against. These
        /// are fixed at submission, so a query whose object changes must be submitted again.
        /// </summary>
        BusinessObjectType ObjectType { get; }
        /// <summary>
        /// Token code of the target object. It is read-only, so the target cannot be changed after
        /// submission.
        /// </summary>
        string ObjectTokenCode { get; }

        // Processing Metadata
        DateTime SubmissionTime { get; }

        // Query Identification
        Object QueryIdentifier { get; }

        // Queries
        BusinessObjectQuery QueryObject { get; set; }

        // Normal stuff
        AsyncQueryProcessState CurrentProcessState { get; set; }
    }


    /// <summary>
    /// One asynchronous enquiry as held in the query store. It carries an enquiry object instead of
    /// a business object query, and has no target object type or token code, so an enquiry is not
    /// tied to a single business object.
    /// </summary>
    public interface IAsyncBusinessModelEnquiry
    {
        // Processing Metadata
        DateTime SubmissionTime { get; }

        // Query Identification
        Object EnquiryIdentifier { get; }

        // Queries
        BusinessModelEnquiry EnquiryObject { get; set; }

        // Normal stuff
        AsyncQueryProcessState CurrentProcessState { get; set; }
    }


    /// <summary>
    /// One synchronisation exchange between model instances. The request and the result travel in
    /// the same object, and the process state is shared with the query and enquiry types.
    /// </summary>
    public interface IAsyncBusinessModelSynchronisation
    {
        // Processing Metadata
        DateTime SubmissionTime { get; }

        /// <summary>
        /// The request half of the exchange. It is settable, so the holder can replace it before
        /// the exchange is processed.
        /// </summary>
        BMSyncRequest SyncRequest { get; set; }

        /// <summary>
        /// The result half, which is filled in once the request has been processed.
        /// </summary>
        BMSyncResult SyncResult { get; set; }

        // Normal stuff
        AsyncQueryProcessState CurrentProcessState { get; set; }
    }

}
