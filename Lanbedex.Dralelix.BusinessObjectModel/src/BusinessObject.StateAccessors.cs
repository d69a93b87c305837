using System;
using System.Collections;
using System.Collections.Generic;

using System.Drawing;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    #region Internal Objects

    /// <summary>
    /// Abstract base class for all Business objects in Business Object Model
    /// </summary>
    public abstract partial class BusinessObject : IBusinessObject, IBusinessObjectReader, IComparable
    {
        #region Methods

        #region Protected Helper Methods
        /// <summary>
        /// Given a transactionObject see of which atribute we want to get from it.
        /// The params correspond to the data in the transaction restriction Column. 
        /// </summary>
        /// <param name="eventTime"> The as of time.</param>
        /// <param name="transactionObject">What object we want.</param>
        /// <param name="attributeName">What attrubute we want from the transactionObject</param>
        /// <returns>An attribute from the transactionObject attribute, or 1.0 if none is found.</returns>
        private double GetTransactionObjectAttributeFromBusinessObject(System.DateTime eventTime, int transactionObject, string attributeName)
        {
            // 1.0 is the value returned when no object is selected, the attribute is absent, or
            // its value cannot be converted.
            double transactionObjectAttributeValue = 1.0;
            IBusinessObjectLocation location = null;
            IBusinessObject transactionCheckObject = null;

            // transactionObject picks the object to read from: 1 is the assigned location, 3 is
            // this object, 4 is the primary allocation. 3 and 4 apply only when this object is a
            // BusinessObjectEquipment; 0, 2 and any other value leave no object, so the result
            // stays 1.0.
            switch(transactionObject)
            {
                case GenerateMeasureRule.GENMEAS_NOTRANSACTIONOBJECT: transactionCheckObject = null;
                    break;

                case GenerateMeasureRule.GENMEAS_SOURCE: GetAssignedLocation(eventTime, ref location);
                    transactionCheckObject = location as IBusinessObject;
                    break;

                case GenerateMeasureRule.GENMEAS_EQUIPMENT: if (!(this is BusinessObjectEquipment))
                    {
                        break;
                    }
                    transactionCheckObject = this as IBusinessObject;
                    break;

                case GenerateMeasureRule.GENMEAS_PRIMARYEQUIPMENT: if (!(this is BusinessObjectEquipment))
                    {
                        break;
                    }
                    GetPrimaryAllocation(eventTime, ref transactionCheckObject);
                    // An allocation that is not a BusinessObjectEquipment, such as a person, is
                    // dropped so the default 1.0 is used.
                    if (!(transactionCheckObject is BusinessObjectEquipment))
                    {
                        transactionCheckObject = null;
                    }
                    break;

                case GenerateMeasureRule.GENMEAS_DESTN:

                default: transactionCheckObject = null;
                    break;
            }

            if (transactionCheckObject != null)
            {
                object value = null; 

                if (transactionCheckObject.GetAttributeValue(eventTime, attributeName, out value))
                {
                    try
                    {
                        transactionObjectAttributeValue = System.Convert.ToDouble(value);
                    }
                    catch (System.InvalidCastException)
                    { 
                        // Do nothing but accept the default 1.0
                    }
                    catch (System.FormatException)
                    {
                        // Do nothing but accept the default 1.0
                    }
                }
            }

            return transactionObjectAttributeValue;
        }
        #endregion

        #region IBusinessObject Implementation
        public void NotifyShiftHasChanged(char rosterName, System.DateTime eventTime, bool eventWasDeleted, bool eventWasEdited, bool isLocallyGeneratedEvent, string shKey)
        {
            // Only changes to the roster the client currently uses are passed on; changes to other
            // rosters are ignored.
            if (m_parentBusinessModel.CurrentShiftRosterCode == rosterName)
            {
                //send the shift start based on what the client is currently using.
                BusinessModelChangeNotification dataChangeArgs = new BusinessModelChangeNotification
                                                                       (BusinessModelDataElement.shift,
                                                                         eventTime,
                                                                         eventWasDeleted,
                                                                         eventWasEdited,
                                                                         isLocallyGeneratedEvent,
                                                                         777L);

               //shift key as required for performance calculations.
                dataChangeArgs.SetParameter(BusinessModelChangeNotification.ParameterName.shiftKey, shKey);

                // Listeners are told about the new shift before the real-time state and movement
                // data are updated for it, so handlers run against the old state.
                RaiseBusinessObjectChangedEvent(dataChangeArgs);
                SetRealTimeState(Type);
                m_movementData.NotifyCurrentShiftChanged();
            }
        }

        /// <summary>
        /// Retrieves shift instance
        /// </summary>
        /// <param name="shKey">Shift Roster Key. Key to EQSHIFTS table.</param>
        /// <param name="shift">shift instance</param>
        /// <returns>true for success</returns>
        /// <exceptions>Exceptions are thrown for null reference errors.</exceptions>
        public bool GetShift(string shKey, out Shift shift)
        {
            // shift is null whenever the roster manager throws; the exception is rethrown
            // unchanged.
            shift = null;

            try
            {
                return m_shiftRosterManager.GetInfoForGivenShiftKey(shKey, out shift);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void ConvertCodeToDescriptionAbbreviation(string dataTokenGroupName, string code, out string description, out string abbreviation)
        {
            m_parentBusinessModel.ConvertCodeToDescriptionAbbreviation(dataTokenGroupName, code, out description, out abbreviation);
        }

        public void ConvertCodeToDescriptionAbbreviation(string dataTokenGroupName, string code, out CodeDescriptionPair cdp)
        {
            // Starting values for the out arguments, which the called overload overwrites.
            string description = "";
            string abbreviation = "";

            ConvertCodeToDescriptionAbbreviation(dataTokenGroupName, code, out description, out abbreviation);

            cdp = new CodeDescriptionPair(code, description, abbreviation);
        }

        /// <summary>
        /// Get the material
        /// </summary>
        /// <returns>returns the material as a CodeDescriptionPair</returns>
        /// <exceptions>Exceptions are thrown for null reference errors.</exceptions>
        public CodeDescriptionPair GetMaterial()
        {
            return GetMaterial(DateTime.MaxValue);
        }

        /// <summary>
        /// Get the material
        /// </summary>
        /// <param name="queryTime">The as of time.</param>
        /// <returns>returns the material as a CodeDescriptionPair</returns>
        /// <exceptions>Exceptions are thrown for null reference errors.</exceptions>
        public virtual CodeDescriptionPair GetMaterial(DateTime queryTime)
        {
            // Only the person type is expected to fall through to this base version; every other
            // type is expected to override it. Callers must handle a null result.
            MMDebug.Assert(this is BusinessObjectPerson);
            return null;
        }

        private void GetMaterial(BusinessObjectQueryMaterial queryObject)
        {
            try
            {
                CodeDescriptionPair primaryAllocation = GetMaterial(queryObject.QueryDateTime);
                queryObject.SetResult(primaryAllocation);
            }
            catch (Exception exp)
            {
                // Failures are only asserted, so the query object is left without a result in
                // release builds.
                MMDebug.Assert(false, exp.ToString());
            }
        }
        /// <summary>
        /// Get the converted position for the system position.
        /// This function will convert the position to the requested position system.
        /// </summary>
        /// <param name="requiredPositionSystem">The position system to convert too.</param>
        /// <param name="currentPos">The position to convert.</param>
        /// <returns>
        /// The converted position.
        /// </returns>
        /// <exceptions>Exceptions are thrown for null reference errors.</exceptions>
        public PositionReading GetConvertedPosition(string requiredPositionSystem, PositionReading currentPos)
        {
            return m_positionData.GetConvertedPosition(requiredPositionSystem, currentPos);
        }

        /// <summary>
        /// Get the position representing the current location for this object using the specified position system
        /// </summary>
        /// <param name="positionSystem">A string identifier of the position system to use</param>
        /// <returns>The position reading. Can return null</returns>
        /// <exceptions>Exceptions are thrown for null reference errors.</exceptions>
        public PositionReading GetPosition(string positionSystem)
        {
            return GetPosition(positionSystem, DateTime.MaxValue);
        }

        /// <summary>
        /// Get the position system for the current position system given the as of time.
        /// </summary>
        /// <param name="positionSystem">A string identifier of the position system to use</param>
        /// <param name="queryTime">The as of time.</param>
        /// <returns>The position reading for the required system. Can return null</returns>
        /// <exceptions>Exceptions are thrown for null reference errors from the position databse.</exceptions>
        public PositionReading GetPosition(string positionSystem, DateTime queryTime)
        {
            // Positions from the start of time up to queryTime, with at most one returned. The
            // newest reading is taken to be the first element.
            ArrayList currentPos = null;
            
            //find out what the current position is for the object
            m_positionData.GetPositions(positionSystem, DateTime.MinValue, queryTime, 1, out currentPos);

            // currentPos must be filled by GetPositions; a null list would throw here.
            if(currentPos.Count > 0)
            {
				//return the fist element;
                return (PositionReading)currentPos[0];
            }

            return null;
        }

        public List<PositionReading> GetPosition(string positionSystem, int maximumPositionsToQuery)
        {
            return GetPosition(positionSystem, maximumPositionsToQuery, DateTime.MinValue, DateTime.MaxValue);
        }

        /// <summary>
        /// At most maximumPositionsToQuery readings in the startTime to endTime range, copied into
        /// a typed list in the order GetPositions returns them.
        /// </summary>
        public List<PositionReading> GetPosition(string positionSystem, int maximumPositionsToQuery, DateTime startTime, DateTime endTime)
        {
            List<PositionReading> returnedPositions = new List<PositionReading>();

            ArrayList currentPos = null;

            //find out what the current position is for the object
            m_positionData.GetPositions(positionSystem, startTime, endTime, maximumPositionsToQuery, out currentPos);

            foreach (PositionReading pr in currentPos)
                returnedPositions.Add(pr);

            return returnedPositions;
        }

        public void GetAllAllocationObjects(DateTime startTime, DateTime endTime, out List<Interfaces.Allocation> allocatedObjects)
        {
            // Set first so the out argument is assigned even if the allocation call throws.
            allocatedObjects = null;
            m_primaryAllocations.GetAllAllocationObjects(startTime, endTime, out allocatedObjects);
        }

        /// <summary>
        /// Get the primary alloaction
        /// </summary>
        /// <returns>returns Primary allocation as a CodeDescriptionPair</returns>
        public CodeDescriptionPair GetPrimaryAllocation()
        {
            return GetPrimaryAllocation(DateTime.MaxValue);
        }

        /// <summary>
        /// With no allocation, the "--?--" placeholder is returned, never null. GetLocation and
        /// GetPrimaryEquipment return null instead.
        /// </summary>
        public CodeDescriptionPair GetPrimaryAllocation(DateTime queryTime)
        {
            IBusinessObject primaryAllocation = null;
            GetPrimaryAllocation(queryTime, ref primaryAllocation);
            if (primaryAllocation == null)
            {
                return new CodeDescriptionPair("--?--", "", "");
            }
            return new CodeDescriptionPair(primaryAllocation.Code, primaryAllocation.Description, primaryAllocation.Abbreviation);
        }
        /// <summary>
        /// Get the location
        /// </summary>
        /// <returns>returns the location as a CodeDescriptionPair</returns>
        public CodeDescriptionPair GetLocation()
        {
            return GetLocation(DateTime.MaxValue);
        }

        public CodeDescriptionPair GetLocation(DateTime queryTime)
        {
            IBusinessObjectLocation location = null;
            GetAssignedLocation(queryTime, ref location);
            if (location == null)
            {
                return null;
            }
            return new CodeDescriptionPair(location.Code, location.Description, location.Abbreviation);
        }

        public CodeDescriptionPair GetPrimaryOperator()
        {
            return GetPrimaryOperator(DateTime.MaxValue);
        }

        /// <summary>
        /// Gets the primary equipment.
        /// </summary>
        /// <returns></returns>
        public CodeDescriptionPair GetPrimaryEquipment(DateTime queryTime)
        {
            IBusinessObject allocatedObject = null;
            GetPrimaryAllocation(queryTime, ref allocatedObject);
            if (allocatedObject == null)
            {
                return null;
            }
            // Allocations that are not equipment, such as people, give null, just as having no
            // allocation does.
            if (allocatedObject is IBusinessObjectEquipment)
            {
                return new CodeDescriptionPair(allocatedObject.Code, allocatedObject.Description, allocatedObject.Abbreviation);
            }
            return null;
        }

        public CodeDescriptionPair GetPrimaryOperator(DateTime queryTime)
        {
            IBusinessObjectPerson primaryOperator = null;
            GetPrimaryOperator(queryTime, ref primaryOperator);
            if (primaryOperator == null)
            {
                return new CodeDescriptionPair("--?--", "", "");
            }
            return new CodeDescriptionPair(primaryOperator.Code, primaryOperator.Description, primaryOperator.Abbreviation);
        }
        /// <summary>
        /// Get a pair of code and description objects representing the primary operator for this equipment, and the role that the primary operator has.
        /// </summary>
        /// <param name="queryTime">The unit time at which to retrieve information</param>
        /// <param name="operatorCDP">A pair of key and description, with key a code for the operator, and description for the description of the operator. null if there is no operator.</param>
        /// <param name="roleCDP">A pair of key and description, with key a code for the operator role, and value for the description of the operator role. null if there is no operator role.</param>
        public void GetPrimaryOperator(DateTime queryTime, out CodeDescriptionPair operatorCDP, out CodeDescriptionPair roleCDP)
        {
            // Both outputs start as "--?--" placeholders, so callers never get null, even when
            // there is no operator or no role.
            operatorCDP = new CodeDescriptionPair("--?--", "", "");
            roleCDP = new CodeDescriptionPair("--?--", "", "");
            IBusinessObjectPerson primaryOperator = null;
            GetPrimaryOperator(queryTime, ref primaryOperator);
            if (primaryOperator == null)
            {
                return;
            }
            operatorCDP = primaryOperator.GetCodeDescriptionPair();
            CodeDescriptionPair capacityRole = null;
            primaryOperator.GetRole(queryTime, out capacityRole);

            if (capacityRole != null)
                roleCDP = capacityRole;
        }
        /// <summary>
        /// Get a dictionary of codes and descriptions representing the secondary operators for this equipment
        /// </summary>
        /// <param name="secondaryOperators">The output operators with their roles.</param>
        public void GetSecondaryOperators(out Dictionary<CodeDescriptionPair, CodeDescriptionPair> secondaryOperators)
        {
            secondaryOperators = new Dictionary<CodeDescriptionPair, CodeDescriptionPair>();

            List<IBusinessObjectPerson> tempSecondOperators = null;
            GetSecondaryOperators(DateTime.MaxValue, out tempSecondOperators);

            CodeDescriptionPair operatorCDP = null;
            CodeDescriptionPair capacityRole = null;

            // Dictionary.Add throws on a duplicate key, so two operators whose pairs compare equal
            // would make this throw. A null role is kept as a null value.
            foreach (IBusinessObjectPerson person in tempSecondOperators)
            {
                person.GetRole(DateTime.MaxValue, out capacityRole);
                operatorCDP = new CodeDescriptionPair(person.Code, person.Description, person.Abbreviation);
                secondaryOperators.Add(operatorCDP, capacityRole);
            }
        }

        /// <summary>
        /// Same as the overload above, except operators and roles are read as of queryTime.
        /// </summary>
        public void GetSecondaryOperators(DateTime queryTime, out Dictionary<CodeDescriptionPair, CodeDescriptionPair> secondaryOperators)
        {
            secondaryOperators = new Dictionary<CodeDescriptionPair, CodeDescriptionPair>();

            List<IBusinessObjectPerson> tempSecondOperators = null;
            GetSecondaryOperators(queryTime, out tempSecondOperators);

            CodeDescriptionPair operatorCDP = null;
            CodeDescriptionPair capacityRole = null;

            foreach (IBusinessObjectPerson person in tempSecondOperators)
            {
                person.GetRole(queryTime, out capacityRole);
                operatorCDP = new CodeDescriptionPair(person.Code, person.Description, person.Abbreviation);
                secondaryOperators.Add(operatorCDP, capacityRole);
            }
        }


        /// <summary>
        /// Gets the assigned destination.
        /// </summary>
        /// <returns></returns>
        public CodeDescriptionPair GetAssignedDestination()
        {
            return GetAssignedDestination(DateTime.MaxValue);
        }

        /// <summary>
        /// The destination is used only when the lookup succeeds and gives a non-null location; in
        /// every other case the "--?--" placeholder is returned.
        /// </summary>
        public CodeDescriptionPair GetAssignedDestination(DateTime queryTime)
        {
            CodeDescriptionPair assignedDest = new CodeDescriptionPair("--?--", "", "");
            IBusinessObjectLocation assignedDestination = null;
            if (GetAssignedDestination(queryTime, ref assignedDestination) && assignedDestination != null)
            {
                assignedDest.Code = assignedDestination.Code;
                assignedDest.Description = assignedDestination.Description;
                assignedDest.Abbreviation = assignedDestination.Abbreviation;
            }
            return assignedDest;
        }

        public Color GetPrimaryStatusColour()
        {
            return GetPrimaryStatusColour(DateTime.MaxValue);
        }

        /// <summary>
        /// The base returns Transparent, meaning no colour; derived types override it.
        /// </summary>
        public virtual Color GetPrimaryStatusColour(DateTime queryTime)
        {
            return Color.Transparent;
        }

        /// <summary>
        /// Retrieves the primary status of this object
        /// </summary>
        /// <returns>The primary status as a CodeDescriptionPair</returns>
        public CodeDescriptionPair GetPrimaryStatus()
        {
            return GetExclusiveStatus("PRIMARY", DateTime.MaxValue);
        }

        /// <summary>
        /// Get the parent status of the given primary status
        /// </summary>
        /// <returns>CodeDescriptionPair for the parent status</returns>
        public CodeDescriptionPair GetParentStatusForPrimaryStatus(string statusCode)
        {
            string detailStateParent = "";
            CodeDescriptionPair returnCDP = CodeDescriptionPair.NullCDP;

            try
            {
                // A false result means statusCode is already a top-level status.
                if (!m_parentBusinessModel.GetParentStatusForPrimaryStatus(statusCode, out detailStateParent))
                {
                    detailStateParent = statusCode;
                }

                ConvertCodeToDescriptionAbbreviation("STATUS", detailStateParent, out returnCDP);

                // NullCDP stands in for a null result from the conversion, so callers never get
                // null.
                if (returnCDP == null)
                    returnCDP = CodeDescriptionPair.NullCDP;
            }
            catch (Exception exp)
            {
                MMTrace.TraceError(TraceCategory.BUSINESS_RULE, "Error obtaining parent status for detail status code: " + exp.ToString());
                MMDebug.Assert(false, exp.ToString());
            }

            return returnCDP;
        }

        public CodeDescriptionPair GetPrimaryStatus(DateTime queryTime)
        {
            return GetExclusiveStatus("PRIMARY", queryTime);
        }

        /// <summary>
        /// Gets the repair status.
        /// </summary>
        /// <returns></returns>
        public CodeDescriptionPair GetRepairStatus()
        {
            return GetExclusiveStatus("REPAIR", DateTime.MaxValue);
        }

        public CodeDescriptionPair GetRepairStatus(DateTime queryTime)
        {
            return GetExclusiveStatus("REPAIR", queryTime);
        }
        /// <summary>
        /// Gets the valid idle states.
        /// </summary>
        /// <param name="idleStates">The idle states.</param>
        public void GetValidPrimaryIdleStates(out List<CodeDescriptionPair> idleStates)
        {
            idleStates = new List<CodeDescriptionPair>();

            // Keeps only the states whose primary status group is "IDLE". Errors are traced and
            // then rethrown; the list may be empty.
            try
            {
                List<CodeDescriptionPair> allPrimaryStates = null;
                GetValidPrimaryStates(out allPrimaryStates);

                if (allPrimaryStates != null)
                {
                    string statusGroup;

                    foreach (CodeDescriptionPair cdp in allPrimaryStates)
                    {
                        statusGroup = m_parentBusinessModel.GetPrimaryStatusGroup(cdp.Code);

                        if (statusGroup == "IDLE")
                        {
                            idleStates.Add(cdp);
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                MMTrace.TraceError(TraceCategory.BUSINESS_RULE, "Error obtaining valid idle states: " + exp.ToString());
                MMDebug.Assert(false, "Error obtaining valid idle states: " + exp.ToString());
                throw;
            }
        }
        /// <summary>
        /// Gets the valid operating states.
        /// </summary>
        /// <param name="states">The states.</param>
        public void GetValidPrimaryOperatingStates(out List<CodeDescriptionPair> states)
        {
            states = new List<CodeDescriptionPair>();

            try
            {
                List<CodeDescriptionPair> allPrimaryStates = null;
                GetValidPrimaryStates(out allPrimaryStates);

                if (allPrimaryStates != null)
                {
                    string statusGroup;

                    foreach (CodeDescriptionPair cdp in allPrimaryStates)
                    {
                        statusGroup = m_parentBusinessModel.GetPrimaryStatusGroup(cdp.Code);

                        if (statusGroup == "OPERATING")
                        {
                            states.Add(cdp);
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                MMTrace.TraceError(TraceCategory.BUSINESS_RULE, "Error obtaining valid operating states: " + exp.ToString());
                MMDebug.Assert(false, "Error obtaining valid operating states: " + exp.ToString());
                throw;
            }
        }

        /// <summary>
        /// Takes the complement of the operating filter: every state whose group is not
        /// "OPERATING", including states with no group.
        /// </summary>
        public void GetValidPrimaryNonOperatingStates(out List<CodeDescriptionPair> states)
        {
            states = new List<CodeDescriptionPair>();

            try
            {
                List<CodeDescriptionPair> allPrimaryStates = null;
                GetValidPrimaryStates(out allPrimaryStates);

                if (allPrimaryStates != null)
                {
                    string statusGroup;

                    foreach (CodeDescriptionPair cdp in allPrimaryStates)
                    {
                        statusGroup = m_parentBusinessModel.GetPrimaryStatusGroup(cdp.Code);

                        if (statusGroup != "OPERATING")
                        {
                            states.Add(cdp);
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                MMTrace.TraceError(TraceCategory.BUSINESS_RULE, "Error obtaining valid non operating states: " + exp.ToString());
                MMDebug.Assert(false, "Error obtaining valid operating states: " + exp.ToString());
                throw;
            }
        }

        /// <summary>
        /// Gets the valid states.
        /// </summary>
        /// <param name="primaryStates">The states.</param>
        public void GetValidPrimaryStates(out List<CodeDescriptionPair> primaryStates)
        {
            primaryStates = null;

            //get the states from the reference server.
            try
            {
                GetValidPrimaryStates(out primaryStates, false);
            }
            catch (System.Exception exp)
            {
                MMTrace.TraceError(TraceCategory.BUSINESS_RULE, "Error obtaining valid states: " + exp.ToString());
                MMDebug.Assert(false, "Error obtaining valid states: " + exp.ToString());
                throw;
            }
        }

        public void GetValidPrimaryStates(out List<CodeDescriptionPair> primaryStates, bool includeDetailStates)
        {
            // Order of lookup: first the list named by this object's "PrimaryStates" attribute,
            // and only if that gives nothing, every code in the group. The fallback leaves out
            // detail states unless includeDetailStates is true.
            primaryStates = null;

            //get the states from the reference server.
            try
            {
                string dataTokenGroupName = m_parentBusinessModel.GetDataTokenNameForStatusClass("PRIMARY");

                IDataTokenReferenceGroup token = m_parentBusinessModel.GetCachedDataTokenGroup(dataTokenGroupName);

                // With no reference group an empty list is returned, not null. This is asserted in
                // debug builds.
                if (token == null)
                {
                    MMDebug.Assert(false, "No status reference group defined");
                    primaryStates = new List<CodeDescriptionPair>();
                    return;
                }
                string listName = "";

                if (GetAttributeValue(DateTime.MaxValue, "PrimaryStates", out listName))
                {
                    SortedList validStates = new SortedList();

                    if (token.GetActiveListContents(listName, ref validStates))
                    {
                        primaryStates = new List<CodeDescriptionPair>();
                        // SortedList keys come in sorted order, so the result follows code order,
                        // not the order in the reference list.
                        foreach (string code in validStates.Keys)
                        {
                            CodeDescriptionPair cdp;
                            ConvertCodeToDescriptionAbbreviation(dataTokenGroupName, code, out cdp);
                            primaryStates.Add(cdp);
                        }
                    }
                }
                // Still null when the attribute is missing or the named list is not active. An
                // active list with no entries leaves an empty list, and that suppresses the
                // fallback.
                if (primaryStates == null)
                {
                    primaryStates = new List<CodeDescriptionPair>();

                    ArrayList validStates = null;

                    token.GetAllTokenCodes(out validStates);

                    string parentStatus = "";

                    foreach (string code in validStates)
                    {

                        // A code that has a parent is a detail state, and is kept only when
                        // includeDetailStates is true.
                        if (includeDetailStates || !m_parentBusinessModel.GetParentStatusForPrimaryStatus(code, out parentStatus))
                        {
                            CodeDescriptionPair cdp;
                            ConvertCodeToDescriptionAbbreviation(dataTokenGroupName, code, out cdp);
                            primaryStates.Add(cdp);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                MMTrace.TraceError(TraceCategory.BUSINESS_RULE, "Error obtaining valid states: " + exp.ToString());
                MMDebug.Assert(false, "Error obtaining valid states: " + exp.ToString());
                throw;
            }
        }

        /// <summary>
        /// Gets the valid detail states that share a parent with the given status.
        /// </summary>
        /// <param name="currentStatusCode">The current status code.</param>
        /// <param name="detailStates">The detail states.</param>
        public void GetValidPrimaryDetailsStates(string currentStatusCode, out List<CodeDescriptionPair> detailStates)
        {
            detailStates = new List<CodeDescriptionPair>();
            try
            {
                List<CodeDescriptionPair> allPrimaryStates = null;
                GetValidPrimaryStates(out allPrimaryStates, true);

                string parentOfCurrentStatus = "";

                if (!m_parentBusinessModel.GetParentStatusForPrimaryStatus(currentStatusCode, out parentOfCurrentStatus))
                {
                    // "--?--" stands for no parent. It can only match a detail state whose parent
                    // code is literally "--?--".
                    parentOfCurrentStatus = "--?--";
                }

                string detailsParent = null;

                foreach (CodeDescriptionPair cdp in allPrimaryStates)
                {
                    if (m_parentBusinessModel.GetParentStatusForPrimaryStatus(cdp.Code, out detailsParent))
                    {
                        if ((detailsParent == parentOfCurrentStatus) || (detailsParent == currentStatusCode))
                        {
                            detailStates.Add(cdp);
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                MMTrace.TraceError(TraceCategory.BUSINESS_RULE, "Error obtaining valid detail states: " + exp.ToString());
                MMDebug.Assert(false, "Error obtaining valid detail states: " + exp.ToString());
                throw;
            }
        }

        /// <summary>
        /// Gets the initial repair state.
        /// This is the valid repair state with the lowest Sequence attribute in the repair status reference group.
        /// The result is cached after the first lookup.
        /// </summary>
        /// <param name="initialState">State of the initial.</param>
        /// <returns></returns>
        public bool GetInitialRepairState(out CodeDescriptionPair initialState)
        {
            // The cached result is computed under the lock and reused once found; the lock keeps two
            // threads from filling the cache at the same time. The cache is never reset here, so
            // later status or group changes do not affect it.
            initialState = CodeDescriptionPair.NullCDP;

            try
            {
                lock (m_initialRepairStateLock)
                {
                    if (m_initialRepairState == null)
                    {
                        // The search result starts as NullCDP, meaning "not found".
                        CodeDescriptionPair foundState = CodeDescriptionPair.NullCDP;

                        //Get the list of the valid repair states.
                        List<CodeDescriptionPair> allRepairStates = null;
                        // GetValidRepairStates returns nothing unless the object is currently in
                        // the "DOWN" group.
                        GetValidRepairStates(out allRepairStates);

                        IDataTokenReferenceGroup statusGroup = null;
                        IDataToken token = null;

                        // Starts at MaxValue so that any sequence read counts as lower. Because
                        // the comparison is strict, the first of two equal sequences wins. For
                        // example, sequences 3, 1, 1 pick the second state.
                        double lastSequence = double.MaxValue, currentSequence = 0;

                        if (m_parentBusinessModel.GetDataTokenGroupForStatusClass("REPAIR", out statusGroup))
                        {
                            foreach (CodeDescriptionPair cdp in allRepairStates)
                            {
                                if (statusGroup.GetTokenObject(cdp.Code, out token))
                                {
                                    // The repair state with the lowest sequence is the initial repair state.
                                    if (token.GetAttributeValue("Sequence", out currentSequence))
                                    {
                                        if (currentSequence < lastSequence)
                                        {
                                            foundState = cdp;         //We need the code, the description and abbreviation.

                                            lastSequence = currentSequence;
                                        }
                                    }
                                }
                            }
                        }

                        // Only a found state is cached, so an empty search is tried again on the next call.
                        if (foundState.Code != "--?--")
                        {
                            m_initialRepairState = foundState;
                        }
                    }

                    initialState = m_initialRepairState ?? CodeDescriptionPair.NullCDP;
                }
            }
            catch (System.Exception exp)
            {
                MMTrace.TraceError("Error obtaining initial repair state: " + exp.ToString());
                MMDebug.Assert(false);
            }

            // Success is measured against initialState, which stays NullCDP when no state is found
            // or an exception is thrown.
            return initialState.Code != "--?--";
        }
        /// <summary>
        /// Gets the valid states.
        /// This return only the repair states that are valid in the current low level state.
        /// </summary>
        /// <param name="repairStates">The states.</param>
        public void GetValidRepairStates(out List<CodeDescriptionPair> repairStates)
        {
            repairStates = null;
            //Get the running state with regards to the repair state. If running state is repair, the get all valid repair states.

            try
            {
                // Repair states apply only while the primary status group is "DOWN"; in every
                // other case an empty list is returned.
                if (GetPrimaryStatusGroup().Code != "DOWN")
                {
                    repairStates = new List<CodeDescriptionPair>();
                    return;
                }

                //get the states from the reference server.
                string dataTokenGroupName = m_parentBusinessModel.GetDataTokenNameForStatusClass("REPAIR");

                IDataTokenReferenceGroup token = m_parentBusinessModel.GetCachedDataTokenGroup(dataTokenGroupName);

                // A missing repair reference group gives an empty list rather than an exception.
                if (token == null)
                {
                    repairStates = new List<CodeDescriptionPair>();
                    return;
                }

                ArrayList respondedStates = null;

                token.GetAllTokenCodes(out respondedStates);

                repairStates = new List<CodeDescriptionPair>();

                foreach (string code in respondedStates)
                {
                    CodeDescriptionPair cdp;
                    ConvertCodeToDescriptionAbbreviation(dataTokenGroupName, code, out cdp);
                    repairStates.Add(cdp);
                }

            }
            catch (System.Exception exp)
            {
                MMTrace.TraceError(TraceCategory.BUSINESS_RULE, "Error obtaining valid states: " + exp.ToString());
                MMDebug.Assert(false, "Error obtaining valid states: " + exp.ToString());
                throw;
            }
        }

        /// <summary>
        /// The base gives an empty list and expects only the person type to reach it; other types
        /// override it.
        /// </summary>
        public virtual void GetValidMaterialTypes(out List<CodeDescriptionPair> materialTypes)
        {
            materialTypes = new List<CodeDescriptionPair>();
            MMDebug.Assert(this is BusinessObjectPerson);
        }
        /// <summary>
        /// Gets the valid cycle states.
        /// </summary>
        /// <param name="cycleStates">The cycle states.</param>
        public virtual void GetValidCycleStates(out List<CodeDescriptionPair> cycleStates)
        {
            // The base gives null, not an empty list; callers must check for it.
            cycleStates = null;
        }
        /// <summary>
        /// Gets the valid primary equipment.
        /// </summary>
        /// <param name="primaryEquipment">The primary equipment.</param>
        public virtual void GetValidPrimaryEquipment(out List<CodeDescriptionPair> primaryEquipment)
        {
            primaryEquipment = null;
        }


        /// <summary>
        /// Equipment asks its own valid primary equipment, which the base may set to null. People
        /// may be allocated to any equipment. All other types get an empty list.
        /// </summary>
        public void GetValidEquipmentToAllocateTo(out List<CodeDescriptionPair> equipment)
        {
            try
            {
                //Obtain all the valid equipment for this person.
                if (this is IBusinessObjectEquipment)
                {
                    (this as BusinessObjectEquipment).GetValidPrimaryEquipment(out equipment);
                }
                else if (this is IBusinessObjectPerson)
                {
                    m_parentBusinessModel.GetAllEquipment(out equipment);
                }
                else
                {
                    equipment = new List<CodeDescriptionPair>();
                }
            }
            catch (System.Exception exp)
            {
                MMDebug.Assert(false, "Error getting valid equipment to allocate to: " + exp.ToString());
                throw;
            }
        }

        public CodeDescriptionPair GetPrimaryStatusCategory()
        {
            return GetPrimaryStatusCategory(DateTime.MaxValue);
        }

        public CodeDescriptionPair GetPrimaryStatusCategory(DateTime queryTime)
        {
            // "--?--" is returned when the STATES group, the status token or its "Category"
            // attribute is missing. Only a missing group is traced.
            CodeDescriptionPair returnCDP = new CodeDescriptionPair("--?--", "", "");

            // GetPrimaryStatus is assumed never to return null here; a null result would throw.
            string primaryStatusCode = GetPrimaryStatus(queryTime).Code;
            IDataTokenReferenceGroup primaryStatusDTG = null;
            bool success = m_parentBusinessModel.GetDataTokenGroupForStatusClass("PRIMARY", out primaryStatusDTG);
            if(!success)
            {
                MMTrace.TraceError(TraceCategory.BUSINESS_RULE, "Can't load STATES reference group");
                return returnCDP;
            }

            IDataToken token = null;
            success = primaryStatusDTG.GetTokenObject(primaryStatusCode, out token);
            if (!success)
            {
                return returnCDP;
            }

            string statusCategoryCode = "";
            success = token.GetAttributeValue("Category", out statusCategoryCode);
            if (!success)
            {
                return returnCDP;
            }
            // Convert the code to CDP
            string description = "";
            string abbreviation = "";
            // The category code is kept even when it has no description, so the code is set
            // whatever the conversion produces.
            ConvertCodeToDescriptionAbbreviation("STATUSCATEGORY", statusCategoryCode, out description, out abbreviation);

            returnCDP.Code = statusCategoryCode;
            returnCDP.Description = description;
            returnCDP.Abbreviation = abbreviation;

            return returnCDP;
        }
        #endregion
        #endregion
    }
    #endregion
}
