using System;
using System.Collections.Generic;
using System.Collections;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;


namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public abstract partial class BusinessObject : IBusinessObject, IBusinessObjectReader, IComparable
    {
        /// <summary>
        /// Gets the primary status category for the status
        /// </summary>
        /// <returns>CodeDescriptionPair containing the primary status category code, description & abbreviation</returns>
        public CodeDescriptionPair GetPrimaryStatusCategory(string statusCode)
        {
            // "--?--" is the placeholder code returned whenever any lookup step fails. Callers can
            // test for it instead of catching an exception.
            CodeDescriptionPair retValue = new CodeDescriptionPair("--?--", "", "");

            IDataTokenReferenceGroup dataTokenRefGroup = null;
            if (!m_parentBusinessModel.GetDataTokenGroupForStatusClass("PRIMARY", out dataTokenRefGroup))
            {
                MMTrace.TraceError(TraceCategory.Reference, "Can't load STATES reference group");
                return retValue;
            }

            IDataToken refGroupToken = null;
            // A status code missing from the reference group returns the placeholder without
            // tracing. A missing Category attribute is traced as an error.
            if (!dataTokenRefGroup.GetTokenObject(statusCode, out refGroupToken))
            {
                return retValue;
            }

            string statusCategoryCode = "";
            if (!refGroupToken.GetAttributeValue("Category", out statusCategoryCode))
            {
                MMTrace.TraceError(TraceCategory.Reference, "Unable to read STATUS CATEGORY attribute of STATUS ref group");
                return retValue;
            }

            string description = "";
            string abbreviation = "";
            ConvertCodeToDescriptionAbbreviation("STATUSCATEGORY", statusCategoryCode, out description, out abbreviation);

            retValue.Code = statusCategoryCode;
            retValue.Description = description;
            retValue.Abbreviation = abbreviation;

            return retValue;
        }

        public CodeDescriptionPair GetPrimaryStatusType()
        {
            // DateTime.MaxValue is used as the query time to mean the latest known status.
            return GetPrimaryStatusType(DateTime.MaxValue);
        }

        public CodeDescriptionPair GetPrimaryStatusType(DateTime queryTime)
        {
            CodeDescriptionPair retValue = new CodeDescriptionPair("--?--", "", "");

            // The chain is status, then category, then type. If the category lookup failed, its
            // "--?--" code is looked up here and normally misses, giving the placeholder again.
            string statusCategory = GetPrimaryStatusCategory(queryTime).Code;

            IDataTokenReferenceGroup statusCategoryReferenceGroup = m_parentBusinessModel.GetCachedDataTokenGroup("STATUSCATEGORY");
            if (statusCategoryReferenceGroup == null)
            {
                MMTrace.TraceError(TraceCategory.Reference, "Can't load STATUSCATEGORY reference group");
                return retValue;
            }


            IDataToken dataToken = null;
            if (!statusCategoryReferenceGroup.GetTokenObject(statusCategory, out dataToken))
            {
                return retValue;
            }

            string statusType = "";
            if (!dataToken.GetAttributeValue("Type", out statusType))
            {
                MMTrace.TraceError(TraceCategory.Reference, "Unable to read STATUS TYPE attribute of STATUS CATEGORY ref group");
                return retValue;
            }

            string description = "";
            string abbreviation = "";
            ConvertCodeToDescriptionAbbreviation("STATUSTYPE", statusType, out description, out abbreviation);

            retValue.Code = statusType;
            retValue.Description = description;
            retValue.Abbreviation = abbreviation;

            return retValue;
        }

        /// <summary>
        /// This resolves the type for a given status code rather than for this object's status at a
        /// time. It follows the same category-then-type chain.
        /// </summary>
        public CodeDescriptionPair GetPrimaryStatusType(string statusCode)
        {
            CodeDescriptionPair retValue = new CodeDescriptionPair("--?--", "", "");

            CodeDescriptionPair statusCategory = GetPrimaryStatusCategory(statusCode);

            IDataTokenReferenceGroup statusCategoryReferenceGroup = m_parentBusinessModel.GetCachedDataTokenGroup("STATUSCATEGORY");
            if (statusCategoryReferenceGroup == null)
            {
                MMTrace.TraceError(TraceCategory.Reference, "Can't load STATUSCATEGORY reference group");
                return retValue;
            }


            IDataToken dataToken = null;
            string key = statusCategory.Code;
            if (!statusCategoryReferenceGroup.GetTokenObject(key, out dataToken))
            {
                return retValue;
            }

            string statusType = "";
            if (!dataToken.GetAttributeValue("Type", out statusType))
            {
                MMTrace.TraceError(TraceCategory.Reference, "Unable to read STATUS TYPE attribute of STATUS CATEGORY ref group");
                return retValue;
            }

            string description = "";
            string abbreviation = "";
            ConvertCodeToDescriptionAbbreviation("STATUSTYPE", statusType, out description, out abbreviation);

            retValue.Code = statusType;
            retValue.Description = description;
            retValue.Abbreviation = abbreviation;

            return retValue;
        }

        public CodeDescriptionPair GetPrimaryStatusGroup()
        {
            return GetPrimaryStatusGroup(DateTime.MaxValue);
        }

        public CodeDescriptionPair GetPrimaryStatusGroup(DateTime queryTime)
        {
            CodeDescriptionPair retValue = new CodeDescriptionPair("--?--", "", "");

            // A group is resolved from the type, which in turn comes from the category. A failure
            // at any level falls through as the placeholder.
            string statusType = GetPrimaryStatusType(queryTime).Code;

            IDataTokenReferenceGroup statusTypeReferenceGroup = m_parentBusinessModel.GetCachedDataTokenGroup("STATUSTYPE");
            if (statusTypeReferenceGroup == null)
            {
                MMTrace.TraceError(TraceCategory.Reference, "Can't load STATUSTYPE reference group");
                return retValue;
            }

            IDataToken dataToken = null;
            if (!statusTypeReferenceGroup.GetTokenObject(statusType, out dataToken))
            {
                return retValue;
            }

            string statusGroup = "";
            if (!dataToken.GetAttributeValue("Group", out statusGroup))
            {
                MMTrace.TraceError(TraceCategory.Reference, "Unable to read STATUS GROUP attribute of STATUS TYPE ref group");
                return retValue;
            }

            string description = "";
            string abbreviation = "";
            ConvertCodeToDescriptionAbbreviation("STATUSGROUP", statusGroup, out description, out abbreviation);

            retValue.Code = statusGroup;
            retValue.Description = description;
            retValue.Abbreviation = abbreviation;

            return retValue;
        }

        public void GetPrimaryStatesByStatusType(out Dictionary<CodeDescriptionPair, List<CodeDescriptionPair>> statesByType)
        {
            statesByType = new Dictionary<CodeDescriptionPair, List<CodeDescriptionPair>>();

            try
            {

                List<CodeDescriptionPair> statusCodes;
                GetValidPrimaryStates(out statusCodes);
                MMDebug.Assert(statusCodes != null);

                List<CodeDescriptionPair> statusTypes;
                m_parentBusinessModel.GetAllPrimaryStatusTypes(out statusTypes);

                // Every known status type gets a list, even when no state maps to it. Types with
                // no states therefore appear with an empty list.
                foreach (CodeDescriptionPair codeDescPair in statusTypes)
                {
                    statesByType.Add(codeDescPair, new List<CodeDescriptionPair>());
                }

                //query the states refgroup for the state types

                Dictionary<CodeDescriptionPair, string> statusTypesByCode = new Dictionary<CodeDescriptionPair, string>();

                string statusType = "";
                foreach (CodeDescriptionPair statusCode in statusCodes)
                {
                    statusType = m_parentBusinessModel.GetPrimaryStatusType(statusCode.Code);
                    // Add throws on a repeated status pair. The exception is asserted on and
                    // rethrown by the catch below.
                    statusTypesByCode.Add(statusCode, statusType);
                }

                foreach (KeyValuePair<CodeDescriptionPair, List<CodeDescriptionPair>> thisState in statesByType)
                {
                    foreach (KeyValuePair<CodeDescriptionPair, string> statusCode in statusTypesByCode)
                    {
                        // Matching is by type code only. A state whose type code is not among the
                        // known types is left out of the result.
                        if (statusCode.Value == thisState.Key.Code)
                        {
                            thisState.Value.Add(statusCode.Key);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error getting status code by type: " + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Gets a list of translated active non-critical faults again this location or equipment
        /// </summary>
        public List<CodeDescriptionPair> GetActiveNonCriticalFaults()
        {
            return GetNonExclusiveStates("NCF", DateTime.MaxValue);
        }

        /// <summary>
        /// Get the latest verified speed for this business object.
        /// Use only position systems that report in actual speed (eg ELTEK and NOT NetGPS)
        /// </summary>
        /// <returns></returns>
        public double GetSpeed(string positionSystem, DateTime queryTime)
        {
            double retValue = -1;

            //get the 2 latest position readings
            List<PositionReading> retData = new List<PositionReading>();
            // Only readings from the last three minutes before queryTime are used, and at most two
            // of them. Older positions never produce a speed.
            retData = GetPosition(positionSystem, 2, queryTime.AddMinutes(-3), queryTime);

            // The sentinel -1 is returned when fewer than two recent readings exist. Callers must
            // treat a negative value as meaning no speed.
            if (retData.Count < 2)
            {
                //can't calc. speed loner so return something funny
                return retValue;
            }

            //calc the distance and time gap between the 2 readings
            PositionReading latestData = (PositionReading)retData[1];
            PositionReading previousData = (PositionReading)retData[0];

            // Equal timestamps would make the divisor zero, so they also return -1.
            if (latestData.EventTime == previousData.EventTime)
            {
                //can't calc. speed loner so return something funny
                return retValue;
            }

            double distMoved = latestData.Get2DDistance(previousData);

            TimeSpan span = latestData.EventTime - previousData.EventTime;
            MMDebug.Assert(span.TotalSeconds > 0);

            // The result is the 2D distance divided by seconds, in distance units per second. For
            // example, 30 units over 10 s gives 3.
            double speed = distMoved / span.TotalSeconds;

            return speed;
        }

        /// <summary>
        /// Gets the current non-critical fault states of this equipment
        /// </summary>
        /// <param name="queryTime"></param>
        public List<CodeDescriptionPair> GetActiveNonCriticalFaults(DateTime queryTime)
        {
            return GetNonExclusiveStates("NCF", queryTime);
            
        }

        /// <summary>
        /// Gets the exclusive status for the supplied status class - eg status class = PRIMARY
        /// </summary>
        /// <param name="statusClass">the state class to query for - eg PRIMARY</param>
        /// <returns>translated code and description</returns>
        public CodeDescriptionPair GetExclusiveStatus(string statusClass)
        {
            return GetExclusiveStatus(statusClass, DateTime.MaxValue);
        }

        /// <summary>
        /// Gets the exclusive status for the supplied status class - eg status class = PRIMARY
        /// </summary>
        /// <param name="statusClass">the state class to query for - eg PRIMARY</param>
        /// <param name="queryTime"></param>
        /// <returns>translated code and description</returns>
        public CodeDescriptionPair GetExclusiveStatus(string statusClass, DateTime queryTime)
        {
            DateTime actualEventTime = DateTime.MinValue;
            return GetExclusiveStatus(statusClass, queryTime, out actualEventTime);
        }

        /// <summary>
        /// <see cref="GetExclusiveStatus(string, DateTime)"/>
        /// </summary>
        /// <param name="statusClass"></param>
        /// <param name="queryTime"></param>
        /// <param name="actualEventTime"></param>
        /// <returns></returns>
        public CodeDescriptionPair GetExclusiveStatus(string statusClass, DateTime queryTime, out DateTime actualEventTime)
        {
            CodeDescriptionPair retValue = new CodeDescriptionPair("--?--", "", "");
            string code = "";
            // The placeholder is returned when no exclusive status exists at queryTime. In that
            // case actualEventTime is whatever the status store leaves in it.
            bool ret = m_statusData.GetExclusiveStatus(queryTime, statusClass, ref code, out actualEventTime);
            if (ret)
            {
                // The status class picks the reference group used to translate the code into a
                // description and abbreviation.
                m_parentBusinessModel.ConvertCodeToDescriptionAbbreviation(m_parentBusinessModel.GetDataTokenNameForStatusClass(statusClass), code, out retValue);
            }

            return retValue;
        }

        /// <summary>
        /// Gets the non exclusive active states for the supplied status class
        /// </summary>
        /// <param name="statusClass"></param>
        public List<CodeDescriptionPair>  GetNonExclusiveStates(string statusClass)
        {
            return GetNonExclusiveStates(statusClass, DateTime.MaxValue);
        }

        /// <summary>
        /// Gets the non exclusive active states for the supplied status class and supplied time
        /// </summary>
        /// <param name="statusClass"></param>
        /// <param name="queryTime"></param>
        public List<CodeDescriptionPair> GetNonExclusiveStates(string statusClass, DateTime queryTime)
        {
            List<string> statesToFill = null;

            List<CodeDescriptionPair> retValue = new List<CodeDescriptionPair>();

            // If the store reports failure, the result is an empty list, not null.
            if (m_statusData.GetActiveNonExclusiveStates(queryTime, statusClass, out statesToFill))
            {
                string description = "";
                string abbreviation = "";

                foreach (string state in statesToFill)
                {
                    ConvertCodeToDescriptionAbbreviation(m_parentBusinessModel.GetDataTokenNameForStatusClass(statusClass), state, out description, out abbreviation);
                    retValue.Add(new CodeDescriptionPair(state, description, abbreviation));
                }
            }

            return retValue;
        }

        /// <summary>
        /// Gets the operating time for this business object
        /// Operating time is only valid for people
        /// </summary>
        public TimeSpan GetOperatingTime()
        {
            return GetOperatingTime(this.CurrentShift);
        }

        /// <summary>
        /// Gets the operating time for this business object
        /// Operating time is only valid for people
        /// </summary>
        public TimeSpan GetOperatingTime(Shift shift)
        {
            // With no shift, the operating time is zero rather than an error.
            if (shift == null)
            {
                return new TimeSpan(0);
            }

            // An open shift is one whose end is DateTime.MaxValue. It is measured up to the
            // current local time.
            return GetOperatingTime(shift.ShiftStartDateTime, (shift.ShiftEndDateTime == DateTime.MaxValue) ? DateTime.Now : shift.ShiftEndDateTime);
        }
        /// <summary>
        /// Gets the operating time for this business object
        /// Operating time is only valid for people
        /// </summary>
        public virtual TimeSpan GetOperatingTime(DateTime startDateTime, DateTime endDateTime)
        {
            // The base class always reports zero. Types that track operating time override this
            // method.
            return new TimeSpan(0);
        }

        /// <summary>
        /// Get a summed measure for this Business Object based over the latest shift
        /// </summary>
        /// <param name="measureCode"></param>
        /// <returns></returns>
        public double GetMeasure(string measureCode)
        {
            return GetMeasure(measureCode, CurrentShift);
        }

        /// <summary>
        /// Get a summed measure for this Business Object based over the supplied shift
        /// </summary>
        /// <param name="measureCode"></param>
        /// <param name="shift"></param>
        /// <returns></returns>
        public double GetMeasure(string measureCode, Shift shift)
        {
            // With no shift, both ends of the range are DateTime.MaxValue, so the query covers an
            // empty or degenerate range rather than all time.
            DateTime startTime = DateTime.MaxValue, endTime = DateTime.MaxValue;
            if (shift != null)
            {
                startTime = shift.ShiftStartDateTime;
                endTime = shift.ShiftEndDateTime;
            }

            return GetMeasure(measureCode, startTime, endTime);
        }

        /// <summary>
        /// Get the summed measure over the specified time range
        /// </summary>
        /// <param name="measureCode"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public double GetMeasure(string measureCode, DateTime startTime, DateTime endTime)
        {
            // A null location list is passed on to mean that no source-location filter is applied.
            // This differs from the single-location overload, which always builds a one-item list.
            List<string> sourceLocationCode = null;
            return GetMeasure(measureCode, startTime, endTime, sourceLocationCode);
        }

        /// <summary>
        /// Get the summed measure over the specified time range and optionally just the specified source location
        /// </summary>
        /// <param name="measureCode"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="location"></param>
        /// <returns></returns>
        public double GetMeasure(string measureCode, DateTime startTime, DateTime endTime, string location)
        {
            // A null location still becomes a one-item list containing null, not an unfiltered
            // query.
            List<string> sourceLocationCodes = new List<string>();
            sourceLocationCodes.Add(location);
            return GetMeasure(measureCode, startTime, endTime, sourceLocationCodes);
        }

        /// <summary>
        /// Get the summed measure over the specified time range and optionally just the specified source locations
        /// </summary>
        /// <param name="measureCode"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="locations">optional list of source locations to sum data for</param>
        /// <returns></returns>
        public double GetMeasure(string measureCode, DateTime startTime, DateTime endTime, List<string> locations)
        {
            string measType = m_parentBusinessModel.GetMeasureType(measureCode);

            // SMU is a special measure that just holds a cummulative value
            if(measType == "SMU")
            {
                return m_measureData.GetLastMeasure(measureCode, endTime);
            }
            else
            {
                // Many other measures (TONNAGE, TONKM etc) are recorded as changes, and the change is added to a cummulative total 
                // eg a truck has its TONNAGE at the previous shift and gets added 200t that value is the current cummulative value
                return m_measureData.GetTotalSummedMeasure(measureCode, startTime, endTime, locations) +
                        m_movementData.GetTotalSummedMaterialMovementDumped(measureCode, locations, null, null, startTime, endTime) +
                        m_movementData.GetTotalQuantityOfDumpsLoadedByMe(measureCode, startTime, endTime, true);
            }
        }

        /// <summary>
        /// Fail reasons are OR-ed together, so one reading can carry several flags. The method
        /// returns true only when no flag is set. An unknown measure code has no definition to
        /// check against, so it passes.
        /// </summary>
        public bool IsMeasureValid(DateTime eventTime, string measureCode, double measureValue, out MeasureValidationFlags failFlags)
        {
            bool retValue = true;
            failFlags = MeasureValidationFlags.noError;

            try
            {
                BMMeasureDefinition thisMeasDef = null;

                if (m_parentBusinessModel.GetMeasureDefinition(measureCode, out thisMeasDef))
                {
                    // SMU readings are exempt from the maximum check because they hold a running
                    // cumulative total that keeps growing. They are still checked against the
                    // minimum.
                    if (measureValue > thisMeasDef.MaximumValue && thisMeasDef.MeasureType != "SMU")
                    {
                        failFlags |= MeasureValidationFlags.exceedsMaximumThreshold;
                    }
                    if (measureValue < thisMeasDef.MinimumValue)
                    {
                        failFlags |= MeasureValidationFlags.lessThanMinimumThreshold;
                    }    
                    
                    if (thisMeasDef.MeasureType == "SMU")
                    {
                        double lastMeasValue = double.MinValue;
                        DateTime lastMeasDateTime = DateTime.MinValue;
                        // The SMU checks run only when an earlier reading exists at or before
                        // eventTime. The first SMU reading is judged on the minimum alone.
                        if (m_measureData.GetLastMeasure(eventTime, measureCode, out lastMeasValue, out lastMeasDateTime))
                        {
                            // A cumulative counter must never go backwards, so a value below the
                            // last reading is flagged.
                            if (lastMeasValue > measureValue)
                            {
                                failFlags |= MeasureValidationFlags.smuLessThanPrevious;
                            }

                            if (thisMeasDef.ValidateAgainstCalendarHours)
                            {
                                TimeSpan timeSpan = eventTime - lastMeasDateTime;

                                double calcDiff = measureValue - lastMeasValue;

                                // A cumulative SMU reading may grow by no more than the elapsed
                                // wall-clock hours plus a two-hour margin. For example, with a
                                // last value of 1000 and a reading 10 hours later, 1012 gives a
                                // difference of 12, and 12 - 10 = 2 passes, while 1012.5 fails.
                                if (calcDiff - timeSpan.TotalHours > 2)
                                {
                                    failFlags |= MeasureValidationFlags.smuHoursExceedsCalendarHours;
                                }
                            }
                        }
                    }
                }

                if (failFlags == MeasureValidationFlags.noError)
                {
                    retValue = true;
                }
                else
                {
                    retValue = false;    
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error validating measure: " + e.ToString());
                throw;
            }

            return retValue;
        }
        
        /// <summary>
        /// Business object received alarm, process it internally and pass a copy to parent business model
        /// </summary>
        /// <param name="alarm"></param>
        public void ProcessAlarmEvent(BMAlarmAbstract alarm)
        {
            //if alarm is already in list then bail
            if (m_alarmManager.ContainsKey(alarm.AlarmId))
            {
                return;
            }

            //add the alarm to the internal list
            m_alarmManager.Add(alarm.AlarmId, alarm);
            //alarm cleared events need to be submitted to the business model
            alarm.OnSubmitAlarmClearedEventToBusinessModel += new AlarmEventHandlerDelegate(OnSubmitAlarmClearedEventToBusinessModel);

            if (OnAlarmRaised != null)
            {
                OnAlarmRaised(this, alarm);
            }
        }

        private void OnSubmitAlarmClearedEventToBusinessModel(BMAlarmAbstract alarm, DateTime eventTime)
        {
            try
            {
                MMDebug.Assert(alarm != null);

                // The clear is reported to the model as a new event packet under this object's
                // code and tagged with the source "BM".
                EventPacket clearAlarmEvent = m_parentBusinessModel.EventPacketFactory.Alarm.CreateAlarmClearedEvent(this.Code, eventTime, alarm.AlarmId, "BM", null);

                m_parentBusinessModel.SubmitEventPacket(clearAlarmEvent);

            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error raising alarm cleared event: " + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// A clear for an alarm id this object does not hold is silently ignored.
        /// </summary>
        public void ProcessClearAlarmEvent(string alarmId, DateTime eventDateTime)
        {
            try
            {
                // The lookup and the clear run under a lock on the alarm collection, so the entry
                // cannot be removed between the check and the use.
                lock (m_alarmManager)
                {
                    if(m_alarmManager.ContainsKey(alarmId))
                    {
                        m_alarmManager[alarmId].ProcessAlarmClearedEvent(eventDateTime);
                    }
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error clearing alarm condition: " + e.ToString());
                throw;
            }
        }

        public void GetActiveAlarms(out List<IBMAlarm> alarms)
        {
            alarms = new List<IBMAlarm>();

            foreach(BMAlarmAbstract alarm in m_alarmManager.Values)
            {
                // Null entries are traced and skipped rather than returned.
                if (alarm == null)
                {
                    MMTrace.TraceError("Null alarm");
                }
                else if (alarm.AlarmActive)
                {
                    alarms.Add(alarm as IBMAlarm );
                }
            }
        }

        public void GetActiveAlarms(BMAlarmType alarmType, out List<IBMAlarm> activeAlarms) 
        {
            activeAlarms = new List<IBMAlarm>();

            foreach (BMAlarmAbstract alarm in m_alarmManager.Values)
            {
                // Unlike the overload above, this loop does not guard against null entries.
                if ( alarm.AlarmActive &&
                    alarm.AlarmType == alarmType)
                {
                    activeAlarms.Add(alarm as IBMAlarm);
                }
            }
        }

        protected virtual void CheckForNoPrimaryOperatorAlarm(long sourceEventKey, DateTime sourceEventTime)
        {
            //not valid for anything except Equipment
        }
        
        /// <summary>
        /// Gets a list of position systems supported by this object
        /// </summary>
        /// <param name="recordedPositionSystems"></param>
        public void GetSupportedPositionSystems(out List<string> recordedPositionSystems)
        {
            try
            {
                m_positionData.GetSupportedPositionSystems(out recordedPositionSystems);
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Exception obtaining supported position systems: " + e.ToString());
                MMTrace.TraceError(TraceCategory.Reference, "Exception obtaining supported position systems: " + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Gets a list of all measure codes that currently have measure data associated with them
        /// </summary>
        /// <param name="measureCodes"></param>
        public void GetMeasureCodesWithCurrentData(out List<CodeDescriptionPair> measureCodes)
        {
            try
            {
                measureCodes = new List<CodeDescriptionPair>();

                List<string> measureCodesToFill = null;
                // The range runs from MinValue to MaxValue, so measure codes with data at any time
                // are included.
                m_measureData.GetMeasureCodesWithCurrentData(out measureCodesToFill, DateTime.MinValue, DateTime.MaxValue);

                string description = "";
                string abbreviation = "";
                foreach (string measureCode in measureCodesToFill)
                {
                    m_parentBusinessModel.ConvertCodeToDescriptionAbbreviation("MEASURE", measureCode, out description, out abbreviation);
                    measureCodes.Add(new CodeDescriptionPair(measureCode, description, abbreviation));
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Exception obtaining recorded measure codes: " + e.ToString());
                MMTrace.TraceError(TraceCategory.Reference, "Exception obtaining recorded measure codes: " + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Compares this business object to another one so they can be sorted by type AND code
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // Anything that is not a BusinessObject sorts before this object, null included.
            if (!(obj is BusinessObject))
            {
                MMDebug.Assert(false, "Attempting to compare non BusinessObject object");
                return -1;
            }

            BusinessObject bo = obj as BusinessObject;
            MMDebug.Assert(bo != null);

            // Objects are ordered by Type first and then by Code, so objects of one type stay
            // together.
            if (this.Type != bo.Type)
            {
                return this.Type.CompareTo(bo.Type);
            }

            return this.Code.CompareTo(bo.Code);
        }

        /// <summary>
        /// Gets the description of the business model object as a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Gets a list of supported attributes for this object
        /// </summary>
        /// <param name="supportedAttributes"></param>
        public void GetSupportedAttributes(out Dictionary<string, Type> supportedAttributes)
        {
            try
            {
                supportedAttributes = new Dictionary<string, Type>();

                //add the attribute to the list as a string
                SortedList textSL = new SortedList();
                this.ThisDataToken.GetTextAttributeValues(out textSL);
                foreach (string name in textSL.Keys)
                {
                    // Dictionary.Add throws if an attribute name appears in more than one typed
                    // attribute list. The exception is traced and rethrown by the catch below.
                    supportedAttributes.Add(name, typeof(string));
                }
                
                //add the attribute to the list as a double
                SortedList numericSL = new SortedList();
                this.ThisDataToken.GetNumericAttributeValues(out numericSL);
                foreach (string name in numericSL.Keys)
                {
                    supportedAttributes.Add(name, typeof(double));
                }

                //add the attribute to the list as a DateTime
                SortedList dateTimeSL = new SortedList();
                this.ThisDataToken.GetDateTimeAttributeValues(out dateTimeSL);
                foreach (string name in dateTimeSL.Keys)
                {
                    supportedAttributes.Add(name, typeof(DateTime));
                }

                //add the attribute to the list as a Color
                SortedList colourSL = new SortedList();
                this.ThisDataToken.GetColourAttributeValues(out colourSL);
                foreach (string name in colourSL.Keys)
                {
                    supportedAttributes.Add(name, typeof(System.Drawing.Color));
                }


                //add the 3D point attributes to the list
                SortedList<string, SortedList<long, Point3D>> point3DSL;
                this.ThisDataToken.GetPoint3DAttributeValues(out point3DSL);
                foreach (string name in point3DSL.Keys)
                {
                    supportedAttributes.Add(name, typeof(System.Drawing.Color));
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError(TraceCategory.Reference, "Error reading attribute definitions: " + e.ToString());
                MMDebug.Assert(false);
                throw;
            }
        }


        /// <summary>
        /// Get list of supported attributes - returns the same list as the overload above
        /// </summary>
        /// <param name="supportedAttributes"></param>
        /// <param name="excludeActiveListNames"></param>
        public void GetSupportedAttributes(out Dictionary<string, Type> supportedAttributes, bool excludeActiveListNames)
        {
            try
            {
                supportedAttributes = new Dictionary<string, Type>();

                //add the attribute to the list as a string
                SortedList textSL = new SortedList();
                this.ThisDataToken.GetTextAttributeValues(out textSL);
                foreach (string name in textSL.Keys)
                {
                    supportedAttributes.Add(name, typeof(string));
                }

                //add the attribute to the list as a double
                SortedList numericSL = new SortedList();
                this.ThisDataToken.GetNumericAttributeValues(out numericSL);
                foreach (string name in numericSL.Keys)
                {
                    supportedAttributes.Add(name, typeof(double));
                }

                //add the attribute to the list as a DateTime
                SortedList dateTimeSL = new SortedList();
                this.ThisDataToken.GetDateTimeAttributeValues(out dateTimeSL);
                foreach (string name in dateTimeSL.Keys)
                {
                    supportedAttributes.Add(name, typeof(DateTime));
                }

                //add the attribute to the list as a Color
                SortedList colourSL = new SortedList();
                this.ThisDataToken.GetColourAttributeValues(out colourSL);
                foreach (string name in colourSL.Keys)
                {
                    supportedAttributes.Add(name, typeof(System.Drawing.Color));
                }


                //add the 3D point attributes to the list
                SortedList<string, SortedList<long, Point3D>> point3DSL;
                this.ThisDataToken.GetPoint3DAttributeValues(out point3DSL);
                foreach (string name in point3DSL.Keys)
                {
                    supportedAttributes.Add(name, typeof(System.Drawing.Color));
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError(TraceCategory.Reference, "Error reading attribute definitions: " + e.ToString());
                MMDebug.Assert(false);
                throw;
            }
        }

        /// <summary>
        /// This always returns true here, so every person and role pairing is accepted at this
        /// level.
        /// </summary>
        public bool IsPersonAllocationValid(string personCode, string roleCode)
        {
            //let business objects decide
            return true;
        }

        /// <summary>
        /// Gets a list of all the valid primary and secondary equipment roles
        /// </summary>
        /// <param name="validPrimaryRoles"></param>
        /// <param name="validSecondaryRoles"></param>
        public void GetValidRoles(out List<CodeDescriptionPair> validPrimaryRoles, out List<CodeDescriptionPair> validSecondaryRoles)
        {
            // The lists are fresh copies of the role values, so changing them does not alter the
            // stored roles.
            validPrimaryRoles = new List<CodeDescriptionPair>();
            foreach (CodeDescriptionPair cdp in m_validEquipmentPrimaryRoles.Values)
            {
                validPrimaryRoles.Add(cdp);
            }

            validSecondaryRoles = new List<CodeDescriptionPair>();
            foreach (CodeDescriptionPair cdp in m_validEquipmentSecondaryRoles.Values)
            {
                validSecondaryRoles.Add(cdp);
            }
        }

        /// <summary>
        /// Gets a list of all the valid location roles
        /// </summary>
        /// <param name="validRoles"></param>
        public void GetValidLocationRoles(out List<CodeDescriptionPair> validRoles)
        {
            try
            {
                validRoles = new List<CodeDescriptionPair>();
                foreach (CodeDescriptionPair cdp in m_validLocationRoles.Values)
                {
                    validRoles.Add(cdp);
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, e.ToString());
                throw;
            }
        }
    }
}
