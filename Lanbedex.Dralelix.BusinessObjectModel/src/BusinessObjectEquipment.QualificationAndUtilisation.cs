/*
 * Answers equipment-level queries for the business model: tyre-type and mass lookups, destination
 * and dump-location resolution, operator qualification checks and violation records, status class
 * and code lists, and loader utilisation traces. Most lookups go through the parent business
 * model's cached reference groups and data tokens, while per-equipment history comes from the
 * shared m_movementData, m_statusData and m_operatorQualificationViolations stores, each locked
 * while it is read. Utilisation tracing runs in layers: the trace-point method splits a range into
 * six-hour windows, and for each window the list overload builds sample times and fills parallel
 * sorted lists keyed by those times. GraphHelperGetAllocatedEquipmentDetails then groups the
 * allocated trucks at each sample. Some helpers log failures and return false or 0; others assert,
 * trace and rethrow.
 */
using System;
using System.Collections.Generic;

using CompactFormatter.Attributes;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	public partial class BusinessObjectEquipment : BusinessObject, IBusinessObjectEquipment
	{
    /// <summary>
    /// Reads one numeric attribute of this equipment's tyre type in three steps: the TyreType
    /// attribute at queryTime gives a code, the code is found in the cached TYRETYPE reference
    /// group, and the named attribute is read from that token. If the group, attribute or token is
    /// missing, or an exception is thrown, it returns false with attributeValue left at 0.
    /// Exceptions are asserted and traced but not rethrown.
    /// </summary>
    private bool GetTyreTypeAttribute(DateTime queryTime, string attributeName, out double attributeValue)
    {
      attributeValue = 0; // in case anything goes wrong, make sure the attribute value is initialised...
      try
      {
        IDataTokenReferenceGroup rg = m_parentBusinessModel.GetCachedDataTokenGroup("TYRETYPE");
        if (rg == null)
        {
          return false;
        }

        string tyreType = "";
        if (false == this.GetAttributeValue(queryTime,
                                           "TyreType",
                                           out tyreType))
        {
          return false;
        }

        IDataToken dataToken = null;
        if (false == rg.GetTokenObject(tyreType,
                                      out dataToken))
        {
          return false;
        }

        // The result is the token's own success flag, so an unknown attributeName also yields
        // false.
        return dataToken.GetAttributeValue(attributeName,
                                          out attributeValue);
      }
      catch (System.Exception ex)
      {
        string msg = "Error reading TYRETYPE reference group: " + ex.ToString();
        MMDebug.Assert(false, msg);

        MMTrace.TraceError(TraceCategory.BusinessModel, msg);
      }

      return false;
    }

    /// <summary>
    /// Adds the unloaded weight at queryTime to the current load mass that the movement data
    /// reports for measureCode. For example, 150000 unloaded plus 220000 loaded gives 370000. A
    /// missing WeightUnloaded attribute or any exception returns 0, so callers cannot tell a zero
    /// mass from a failed lookup.
    /// </summary>
    private double GetTotalMass(DateTime queryTime, string measureCode)
    {
      double weightUnloaded = 0;
      try
      {
        if (false == this.GetAttributeValue(queryTime,
                                           "WeightUnloaded",
                                           out weightUnloaded))
        {
          return 0;
        }

        double currentLoadMass = m_movementData.GetCurrentLoadMass(queryTime, measureCode);
        return (weightUnloaded + currentLoadMass);
      }
      catch (System.Exception ex)
      {
        string msg = "Error calculating total equipment mass: " + ex.ToString();
        MMDebug.Assert(false, msg);

        MMTrace.TraceError(TraceCategory.BusinessModel, msg);
      }

      return 0;
    }

    private void CheckTKPHAlarmStatus()
    {
      if (m_parentBusinessModel.BatchUpdateMode)
      {
      }
    }

    /// <summary>
    /// The base class records the reading first. CheckTKPHAlarmStatus runs only after that call
    /// returns, and it is skipped if the base call throws.
    /// </summary>
    override public void AddPositionReading(PositionReading position, long editTimestamp, ClientId client)
    {
      base.AddPositionReading(position,
                              editTimestamp,
                              client);

      CheckTKPHAlarmStatus();
    }


    /// <summary>
    /// Builds the locations this equipment may be sent to. The token's DestinationsEq attribute
    /// names an active list in the LOCATION reference group, and each key in that list is resolved
    /// to a location business object. If the attribute or the active list is unavailable, all
    /// location objects are returned instead. A missing LOCATION group or a null data token returns
    /// an empty list with no fallback.
    /// </summary>
    override public void GetValidDestinationAssignments(out List<IBusinessObjectLocation> validDestinations)
    {
      validDestinations = null;

      IDataTokenReferenceGroup locationReferenceGroup = m_parentBusinessModel.GetCachedDataTokenGroup("LOCATION");
      if (locationReferenceGroup == null)
      {
        MMDebug.Assert(false, "No location reference group defined");
        validDestinations = new List<IBusinessObjectLocation>();
        return;
      }

      if (this.ThisDataToken == null)
      {
        validDestinations = new List<IBusinessObjectLocation>();
        return;
      }

      string activeListKey = "";

      if (ThisDataToken.GetAttributeValue("DestinationsEq",
                                          out activeListKey))
      {
        // SortedList keeps the keys ordered, so destinations are added in key order.
        System.Collections.SortedList activeListContents = new System.Collections.SortedList();
        if (locationReferenceGroup.GetActiveListContents(activeListKey,
                                                         ref activeListContents))
        {
          // The list is created only once the active list has been read. A null at the fallback
          // check therefore means the key or the list was unavailable. An active list whose keys
          // all fail to resolve still gives an empty list, not the fallback.
          validDestinations = new List<IBusinessObjectLocation>();
          IBusinessObjectLocation q = null;
          foreach (string s in activeListContents.Keys)
          {
            // A key counts only when the lookup succeeds and yields a non-null object; any other
            // key is skipped.
            if (m_parentBusinessModel.GetBusinessObject(s, ref q))
            {
              if (q != null)
                validDestinations.Add(q);
            }
          }
        }
      }

      if (validDestinations == null)
      {
        // no destination list available, so let's get all the location business objects
        m_parentBusinessModel.GetAllLocationBusinessObjects(out validDestinations);
      }
    }

    /// <summary>
    /// Finds the dump assigned to the zone the equipment is in. The position is converted to the
    /// MINEGRID frame, the containing zones are collected, and the first zone reporting an assigned
    /// dump supplies a location code, which is expanded through the LOCATION group. destn starts as
    /// the "--?--" placeholder so callers always receive a value.
    /// </summary>
    public bool GetDumpFromZone(PositionReading currentPos, out CodeDescriptionPair destn)
    {
      destn = new CodeDescriptionPair("--?--", "", "");

      PositionReading posTransform = m_positionData.GetConvertedPosition(
                                      "MINEGRID",
                                      currentPos);

      // If the position cannot be converted, there are no grid coordinates to test against zones,
      // so the lookup stops with the placeholder.
      if (null == posTransform)
      {
        return false;
      }

      List<BMZoneDefinition> zones = null;
      ZoneManager.GetContainingZones(
        posTransform.XPosition,
        posTransform.YPosition,
        out zones);

      string location = "";

      if (null != zones)
      {
        foreach (BMZoneDefinition zone in zones)
        {
          if (zone.GetAssignedDump(out location))
          {
            this.ConvertCodeToDescriptionAbbreviation("LOCATION",
                                                        location,
                                                        out destn);
            // Only the first zone with an assigned dump is used, in the order ZoneManager returns
            // the zones.
            break;
          }
        }
      }

      // Success is judged by whether the conversion replaced the placeholder code. No zones, no
      // assigned dump, or a conversion that leaves "--?--" all give false.
      return destn.Code != "--?--";
    }

    /// <summary>
    /// Serves the query-object form by delegating to the time-range overload and handing its list
    /// to the query as the result.
    /// </summary>
    protected override void GetOperatorQualificationViolations(BusinessObjectQueryOpQualViolation queryObject)
    {
      List<BMOperatorQualificationViolation> lst = null;
      GetOperatorQualificationViolations(queryObject.StartDateTime, queryObject.EndDateTime, out lst);
      System.Collections.ArrayList results = new System.Collections.ArrayList();
      foreach (BMOperatorQualificationViolation item in lst)
      {
        results.Add(item);
      }
      queryObject.SetResult(lst);
    }

    /// <summary>
    /// Copies the recorded violations whose events fall in the range into a new list. The stored
    /// objects are reference types, so setting ShKey writes the shift key, derived from each
    /// event's time, onto the stored record itself and not onto a copy. Exceptions are asserted,
    /// traced and rethrown.
    /// </summary>
    public void GetOperatorQualificationViolations(DateTime startTime, DateTime endTime, out List<BMOperatorQualificationViolation> violations)
    {
      violations = new List<BMOperatorQualificationViolation>();

      try
      {
        violations = new List<BMOperatorQualificationViolation>();

        // The lock covers both the range query and the ShKey writes, so code that locks the same
        // collection never sees a partly stamped set.
        lock (m_operatorQualificationViolations)
        {
          List<IBusinessEvent> entries = null;
          m_operatorQualificationViolations.GetElementsWithinTimeRange(startTime, endTime, out entries);
          string shiftKey = "";
          BMOperatorQualificationViolation oqv = null;
          foreach (IBusinessEvent entry in entries)
          {
            oqv = entry as BMOperatorQualificationViolation;
            shiftKey = this.GetShiftKey(oqv.EventDateTime);
            oqv.ShKey = shiftKey;
            violations.Add(oqv);
          }
        }
      }
      catch (System.Exception ex)
      {
        MMDebug.Assert(false, ex.ToString());
        MMTrace.TraceError("Excepton while obtaining operator qualification violation records: " + ex.ToString());
        throw;
      }
    }

    /// <summary>
    /// Get all the status classes defined for a specific class of BusinessObject
    /// Returns both exclusive and non-exclusive status classes.  see IDataToken for more details
    /// </summary>
    override public void GetValidStatusClasses(
                                                out List<CodeDescriptionPair> exclusiveStatusClasses,
                                                out List<CodeDescriptionPair> nonExclusiveStatusClasses)
    {
      exclusiveStatusClasses = new List<CodeDescriptionPair>();
      nonExclusiveStatusClasses = new List<CodeDescriptionPair>();

      try
      {
        List<string> exclusiveClasses = null;
        List<string> nonExclusiveClasses = null;

        // The parent model supplies the class names. Each name serves as code, description and
        // abbreviation alike, and a null list simply leaves the matching output empty.
        m_parentBusinessModel.GetStatusClassification(out exclusiveClasses, out nonExclusiveClasses);
        
        if (exclusiveClasses != null)
        {
          foreach (string exStatusClass in exclusiveClasses)
          {
            exclusiveStatusClasses.Add(new CodeDescriptionPair(exStatusClass, exStatusClass, exStatusClass));
          }
        }

        if (nonExclusiveClasses != null)
        {
          foreach (string nonExStatusClass in nonExclusiveClasses)
          {
            nonExclusiveStatusClasses.Add(new CodeDescriptionPair(nonExStatusClass, nonExStatusClass, nonExStatusClass));
          }
        }
      }
      catch (System.Exception ex)
      {
        MMDebug.Assert(false, ex.ToString());
        MMTrace.TraceError("Excepton while obtaining status classes for EQUIPMENT: " + ex.ToString());
        throw;
      }

    }

    /// <summary>
    /// Finds the reference group that holds the codes for statusClass and returns each token's
    /// code, default description and default abbreviation. An unknown class, where no group is
    /// returned, gives an empty list. Exceptions are traced and rethrown.
    /// </summary>
    override public void GetStatusCodesForStatusClass(string statusClass,
                                                      out List<CodeDescriptionPair> states)
    {
      states = new List<CodeDescriptionPair>();
      try
      {
        IDataTokenReferenceGroup rg = null;
        m_parentBusinessModel.GetDataTokenGroupForStatusClass(statusClass, out rg);
        if (rg != null)
        {
          System.Collections.ArrayList list = new System.Collections.ArrayList();
          rg.GetAllTokenObjects(ref list);
          foreach (IDataToken datum in list)
          {
            states.Add(new CodeDescriptionPair(datum.TokenCode,
                                                datum.DefaultDescription,
                                                datum.DefaultAbbreviation));
          }
        }
      }
      catch (System.Exception ex)
      {
        MMTrace.TraceError(TraceCategory.BusinessModel,
                            "Error reading status information for status class: " + ex.ToString());
        throw;
      }
    }

    override public void GetSupportedEventTypes(out List<EventTypeCode> eventTypeCodes)
    {
      // Codes repeat in this list: it holds 17 entries but only six distinct codes. Membership
      // tests still work, but counts include the repeats.
      eventTypeCodes = new List<EventTypeCode>();

      eventTypeCodes.Add(EventTypeCode.RECORD_MATERIAL_MOVEMENT_LOADED_ON_EQUIPMENT);
      eventTypeCodes.Add(EventTypeCode.RECORD_SET_MATERIAL_MOVEMENT_QUANTITY_ON_EQUIPMENT);
      eventTypeCodes.Add(EventTypeCode.RECORD_MATERIAL_MOVEMENT_DUMPED_AGAINST_EQUIPMENT);
      eventTypeCodes.Add(EventTypeCode.RECORD_MATERIAL_MOVEMENT_DUMPED_AGAINST_EQUIPMENT);
      eventTypeCodes.Add(EventTypeCode.RECORD_MATERIAL_MOVEMENT_DUMPED_AGAINST_EQUIPMENT);
      eventTypeCodes.Add(EventTypeCode.RECORD_MATERIAL_MOVEMENT_LOADED_ON_EQUIPMENT);
      eventTypeCodes.Add(EventTypeCode.RECORD_MATERIAL_MOVEMENT_LOADED_ON_EQUIPMENT);
      eventTypeCodes.Add(EventTypeCode.RECORD_MATERIAL_MOVEMENT_LOADED_ON_EQUIPMENT);
      eventTypeCodes.Add(EventTypeCode.RECORD_MATERIAL_MOVEMENT_LOADED_ON_EQUIPMENT);
      eventTypeCodes.Add(EventTypeCode.RECORD_MATERIAL_MOVEMENT_DUMPED_AGAINST_EQUIPMENT);
      eventTypeCodes.Add(EventTypeCode.RECORD_MATERIAL_MOVEMENT_DUMPED_AGAINST_EQUIPMENT);
      eventTypeCodes.Add(EventTypeCode.RECORD_MATERIAL_MOVEMENT_DUMPED_AGAINST_EQUIPMENT);
      eventTypeCodes.Add(EventTypeCode.RECORD_MATERIAL_MOVEMENT_DUMPED_AGAINST_EQUIPMENT);
      eventTypeCodes.Add(EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT);
      eventTypeCodes.Add(EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION);
      eventTypeCodes.Add(EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT);
      eventTypeCodes.Add(EventTypeCode.RECORD_PRIMARY_STATUS_AGAINST_EQUIPMENT);
    }

    /// <summary>
    /// Checks a person's qualification for a role on this equipment and records any violation. A
    /// qualified operator returns at once. Otherwise the violation is logged, flagged by whether
    /// qualification was required and stamped with the current ticks. An alarm is submitted only
    /// for local events no older than five minutes. When qualification is not required, any such
    /// violation raises an alarm; when it is required, only a hard alarm does.
    /// </summary>
    public void CheckOperatorAllocationIsQualified(  
      long                                              eventHashCode, 
      bool                                              isLocalEvent,
      DateTime                                          eventTime, 
      string                                            personCode, 
      string                                            roleCode)
    {
      try
      {
        bool isQualified = false;
        bool isQualificationRequired = false;
        bool isHardAlarm = false;
        m_parentBusinessModel.CheckOperatorQualification(personCode, roleCode, this.Code, out isQualified, out isQualificationRequired, out isHardAlarm);

        if (isQualified)
        {
          return;
        }

        EventPacket aep = null;

        // The alarm id comes from eventHashCode and is built before the branches, so both alarm
        // paths use the same id.
        string alarmId = BMAlarmNoPrimaryOperator.ConstructAlarmId(eventHashCode);
          
        if (!isQualificationRequired)
        {
          // The log entry is written before the alarm decision, so a violation record exists even
          // when no alarm is sent.
          LogOperatorQualificationViolation(
            eventHashCode, 
            personCode, 
            roleCode, 
            eventTime, 
            false,
            DateTime.Now.Ticks);
          
          if (isLocalEvent)
          {
            // The alarm is raised only while now is earlier than event time plus five minutes. An
            // event at 10:00 alarms only before 10:05, so late-arriving or replayed events are
            // logged without an alarm.
            if (eventTime.AddMinutes(5) > DateTime.Now)
            {
              aep = m_parentBusinessModel.EventPacketFactory.Alarm.
                CreateOperatorQualificationViolationAlarmEvent(this.Code,
                                               eventTime, 
                                               eventHashCode, 
                                               alarmId,
                                               roleCode,
                                               personCode,
                                               EventSource.GetEventSource(EventSourceEnum.BMXMLData), null);
              m_parentBusinessModel.SubmitEventPacket(aep);
            }
          }
        }
        else //qualification required
        {
          LogOperatorQualificationViolation(
            eventHashCode, 
            personCode, 
            roleCode, 
            eventTime,
            true,
            DateTime.Now.Ticks);

          // A required qualification without a hard alarm produces only the log entry.
          if (isHardAlarm)
          {
            if (isLocalEvent)
            {
              if (eventTime.AddMinutes(5) > DateTime.Now)
              {
                aep = m_parentBusinessModel.EventPacketFactory.Alarm.
                  CreateOperatorQualificationViolationAlarmEvent(this.Code, 
                                                 eventTime, 
                                                 eventHashCode, 
                                                 alarmId,
                                                 roleCode,
                                                 personCode,
                                                 EventSource.GetEventSource(EventSourceEnum.BMXMLData), null);
                m_parentBusinessModel.SubmitEventPacket(aep);
              }
            }
          }
        }
      }
      catch (System.Exception ex)
      {
        // Unlike the tyre and mass helpers, this method rethrows after the assert, so callers see
        // the failure.
        MMDebug.Assert(false, ex.ToString());
        throw;
      }
    }

    /// <summary>
    /// Produces one LoaderUtilisationTracePoint per sample time. It walks the range in six-hour
    /// windows, calls the list overload for each window, and merges the parallel lists into points
    /// keyed by sample time. If there is no current shift, it returns an empty list.
    /// </summary>
    public void SampleLoaderUtilisationDetailsAtInterval(
      System.DateTime startDate, 
      System.DateTime endDate, 
      int secondsInterval, 
      string digRateMeasureCode,
      out SortedList<DateTime,LoaderUtilisationTracePoint> tracePoints)
    {
      tracePoints = new SortedList<DateTime,LoaderUtilisationTracePoint>();
      try
      {
        if (CurrentShift == null)
        {
          return;
        }

        LoaderUtilisationTracePoint lutp = null;
        CodeDescriptionPair equipmentCodeDescriptionPair = this.GetCodeDescriptionPair();

        DateTime subStart = startDate;
        const int numHours = 6;
        // The first window ends at the earlier of start plus six hours and endDate.
        DateTime subEnd = startDate.AddHours(numHours);
        if (subEnd > endDate)
        {
          subEnd = endDate;
        }

        // Windows walk forward until one would start after endDate. For example, with start 00:00,
        // end 13:00 and a 10 s interval, the windows are 00:00–06:00, 06:00:10–12:00:10 and
        // 12:00:20–13:00. The next start, 13:00:10, ends the loop.
        while (subStart <= endDate)
        {
          SortedList<DateTime,double> digRates = new SortedList<DateTime,double>();
          SortedList<DateTime, CodeDescriptionPair> loaderPrimaryStatus = new SortedList<DateTime, CodeDescriptionPair>();
          SortedList<DateTime, List<CodeDescriptionPair> > queueTrucks = new SortedList<DateTime, List< CodeDescriptionPair > >();
          SortedList<DateTime, List<CodeDescriptionPair> > queueAtDumpTrucks = new SortedList<DateTime, List< CodeDescriptionPair > >();
          SortedList<DateTime, List<CodeDescriptionPair> > loadingTrucks = new SortedList<DateTime, List<CodeDescriptionPair> >();
          SortedList<DateTime, List<CodeDescriptionPair> > travellingEmptyTrucks = new SortedList<DateTime, List<CodeDescriptionPair>>();
          SortedList<DateTime, List<CodeDescriptionPair> > haulingTrucks = new SortedList<DateTime, List<CodeDescriptionPair>>();
          SortedList<DateTime, List<CodeDescriptionPair> > delayedTrucks = new SortedList<DateTime, List<CodeDescriptionPair>>();

          SampleLoaderUtilisationDetailsAtInterval(subStart,subEnd,secondsInterval,digRateMeasureCode, out digRates, out loaderPrimaryStatus, out queueTrucks, out loadingTrucks, out haulingTrucks, out travellingEmptyTrucks, out queueAtDumpTrucks, out delayedTrucks);

          // The lookups below depend on the overload adding every sample time to all of its lists;
          // a missing key would throw KeyNotFoundException.
          foreach (DateTime keyDate in digRates.Keys)
          {
            lutp = new LoaderUtilisationTracePoint(equipmentCodeDescriptionPair, keyDate);

            lutp.DigRate = digRates[keyDate];
            lutp.PrimaryStatus = loaderPrimaryStatus[keyDate];
            // The colour is looked up per sample here and is not taken from the overload's lists.
            lutp.PrimaryStatusColour = this.GetPrimaryStatusColour(keyDate);

            lutp.DelayedTrucks = delayedTrucks[keyDate];

            lutp.HaulingTrucks = haulingTrucks[keyDate];
            lutp.LoadedTrucks = loadingTrucks[keyDate];
            lutp.QueuedAtDumpTrucks = queueAtDumpTrucks[keyDate];
            lutp.QueuedTrucks = queueTrucks[keyDate];
            lutp.TravellingEmptyTrucks = travellingEmptyTrucks[keyDate];

            tracePoints.Add(keyDate, lutp);
          }

          // With a positive interval, the next window starts one interval after the previous end,
          // so a boundary sample is never produced twice. This matters because a repeated key
          // would make tracePoints.Add throw.
          subStart = subEnd.AddSeconds(secondsInterval);
          subEnd = subStart.AddHours(numHours);
          if (subEnd > endDate)
          {
            subEnd = endDate;
          }
        }
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// For each sample time from startDate to endDate, this fills parallel lists: a shift-to-date
    /// dig rate, the loader's primary status, and the allocated trucks grouped by state. Each list
    /// holds exactly one entry per sample. Dump and status events are merged in one forward pass,
    /// using cursors that persist across samples.
    /// </summary>
    public void SampleLoaderUtilisationDetailsAtInterval(
                                                  System.DateTime startDate,
                                                  System.DateTime endDate,
                                                  int secondsInterval,
                                                  string digRateMeasureCode,
                                                  out System.Collections.Generic.SortedList<System.DateTime, double> digRates,
                                                  out System.Collections.Generic.SortedList<System.DateTime, Lanbedex.Dralelix.Common.CodeDescriptionPair> loaderPrimaryStatus,
                                                  out System.Collections.Generic.SortedList<System.DateTime, System.Collections.Generic.List<Lanbedex.Dralelix.Common.CodeDescriptionPair>> queueTrucks,
                                                  out System.Collections.Generic.SortedList<System.DateTime, System.Collections.Generic.List<Lanbedex.Dralelix.Common.CodeDescriptionPair>> loadingTrucks,
                                                  out System.Collections.Generic.SortedList<System.DateTime, System.Collections.Generic.List<Lanbedex.Dralelix.Common.CodeDescriptionPair>> haulingTrucks,
                                                  out System.Collections.Generic.SortedList<System.DateTime, System.Collections.Generic.List<Lanbedex.Dralelix.Common.CodeDescriptionPair>> travelEmptyTrucks,
                                                  out System.Collections.Generic.SortedList<System.DateTime, System.Collections.Generic.List<Lanbedex.Dralelix.Common.CodeDescriptionPair>> qAtDumpTrucks,
                                                  out System.Collections.Generic.SortedList<System.DateTime, System.Collections.Generic.List<Lanbedex.Dralelix.Common.CodeDescriptionPair>> delayedTrucks
      )
    {
      digRates = new SortedList<DateTime,double>();
      loaderPrimaryStatus = new SortedList<DateTime,CodeDescriptionPair>();
      queueTrucks = new SortedList<DateTime,List<CodeDescriptionPair>>();
      haulingTrucks = new SortedList<DateTime,List<CodeDescriptionPair>>();
      loadingTrucks = new SortedList<DateTime,List<CodeDescriptionPair>>();
      qAtDumpTrucks = new SortedList<DateTime,List<CodeDescriptionPair>>();
      travelEmptyTrucks = new SortedList<DateTime,List<CodeDescriptionPair>>();
      delayedTrucks = new SortedList<DateTime,List<CodeDescriptionPair>>();

      try
      {
        // A non-positive step would never advance nextTime, so it is replaced before the sample
        // times are built.
        if (secondsInterval <= 0)
        {
          // default to 10 seconds...
          secondsInterval = 10;
        }

        // generate a subset of the query...
        List<DateTime> queryTimes = new List<DateTime>();
        DateTime nextTime;
        // The end is inclusive. For example, start 00:00, end 00:00:25 and an interval of 10 give
        // samples at 00:00, 00:00:10 and 00:00:20.
        for (nextTime = startDate; nextTime <= endDate; nextTime = nextTime.AddSeconds((double) secondsInterval))
        {
          queryTimes.Add(nextTime);
        }

        // get all the movement events for the current shift...

        Shift shift = CurrentShift;

        // get the excavation measurements for this loader...
        double cumDigMass = 0;
        // These running totals are seeded from shift start up to startDate, so each rate is
        // shift-to-date rather than window-only. With no shift the seeds stay 0.
        double hoursOperating = 0;
        double digRate = 0;
        DateTime prevOperatingMeasureStart = startDate;
        TimeSpan oph = TimeSpan.MinValue;
        CodeDescriptionPair statusCode = GetPrimaryStatus(startDate);

        if (shift != null)
        {
          oph = this.GetOperatingTime(shift.ShiftStartDateTime, startDate);
          hoursOperating = (oph.TotalSeconds / 3600.0);
          cumDigMass = this.GetMeasure(
                          digRateMeasureCode,
                          shift.ShiftStartDateTime,
                          startDate);
        }

        // events cost is O(n) where n is the number of events for the equipment in question that occur on or before
        //       the end of the trace

        List<MovementDumped> dumpEvents = null;
        // The movement store is locked only while the dump list is fetched.
        lock (m_movementData)
        {
          m_movementData.GetDumpEventsForCurrentShift(shift, out dumpEvents);
        }

        // With no current shift there is no dump list, so no dump is counted.
        if (dumpEvents == null)
        {
          dumpEvents = new List<MovementDumped>();
        }

        // The merge loop assumes this order is by event time, because it stops at the first dump
        // later than the sample time.
        dumpEvents.Sort();

        List<StatusChangeEvent> statusEvents = null;
        lock (m_statusData)
        {
          // Only PRIMARY status changes between startDate and endDate are fetched. The status held
          // before startDate comes from GetPrimaryStatus(startDate).
          m_statusData.GetAllStatusChangeEvents("PRIMARY",
                                                startDate,
                                                endDate,
                                                out statusEvents);
        }

        // Sorting has the same role as for the dumps: the status loop stops at the first change
        // after the sample time.
        statusEvents.Sort();

        int currentEvent = 0;
        // Neither cursor is reset between samples, so each event is visited once overall and the
        // cost is roughly samples plus events.
        int currentStatus = 0;

        // NOTE: this assumes no overlaps in operating/inoperating events...

        foreach (DateTime nextQueryTime in queryTimes)
        {
          for (; currentEvent < dumpEvents.Count; currentEvent++)
          {
            if (dumpEvents[currentEvent].EventDateTime > nextQueryTime) break;
            // Dumps at or before startDate are skipped; only dumps after startDate add to the
            // baseline that GetMeasure took.
            if (dumpEvents[currentEvent].EventDateTime <= startDate) continue;
            cumDigMass += dumpEvents[currentEvent].Quantity;
          }

          // Operating time is added one slice at a time, from one tick after the previous sample
          // up to this sample. The extra tick keeps the boundary instant from being counted in two
          // slices.
          oph = this.GetOperatingTime(prevOperatingMeasureStart.AddTicks(1), nextQueryTime);
          hoursOperating += (oph.TotalSeconds / 3600.0);
          // Zero hours gives a rate of 0 rather than a division by zero. Otherwise, for example,
          // 1200 dug over 2.5 hours gives 480.
          if (hoursOperating == 0)
          {
            digRate = 0;
          }
          else
          {
            digRate = cumDigMass / hoursOperating;
          }

          digRates.Add(nextQueryTime, digRate);

          // Status changes in the current slice are applied in order, so the last one wins. If
          // none fall in the slice, statusCode keeps the previous sample's value.
          for (; currentStatus < statusEvents.Count; currentStatus++)
          {
            if (statusEvents[currentStatus].EventDateTime > nextQueryTime) break;
            if (statusEvents[currentStatus].EventDateTime < prevOperatingMeasureStart.AddTicks(1)) continue;
            ConvertCodeToDescriptionAbbreviation(
                                                  "STATUS",
                                                  statusEvents[currentStatus].StatusCode,
                                                  out statusCode);
          }

          loaderPrimaryStatus.Add(nextQueryTime, statusCode);
          
          // This call adds this sample's entries to the six truck lists, keeping them aligned with
          // digRates.
          GraphHelperGetAllocatedEquipmentDetails(
                                                  nextQueryTime,
                                                  queueTrucks,
                                                  loadingTrucks,
                                                  haulingTrucks,
                                                  travelEmptyTrucks,
                                                  qAtDumpTrucks,
                                                  delayedTrucks);

          // The next slice of operating time and status changes begins just after this sample.
          prevOperatingMeasureStart = nextQueryTime;
        }
      }
      catch (System.Exception ex)
      {
        MMDebug.Assert(false, ex.ToString());
        throw;
      }

    }

    /// <summary>
    /// Records, for one sample time, which allocated units are delayed or in each cycle state. Each
    /// of the six lists first receives an empty list under queryDateTime, so every sample has an
    /// entry even when nothing is allocated. Adding the same time twice would throw.
    /// </summary>
    private void GraphHelperGetAllocatedEquipmentDetails(
      DateTime queryDateTime,
      System.Collections.Generic.SortedList<System.DateTime, System.Collections.Generic.List< Lanbedex.Dralelix.Common.CodeDescriptionPair > > queueTrucks,
      System.Collections.Generic.SortedList<System.DateTime, System.Collections.Generic.List< Lanbedex.Dralelix.Common.CodeDescriptionPair > > loadingTrucks,
      System.Collections.Generic.SortedList<System.DateTime, System.Collections.Generic.List< Lanbedex.Dralelix.Common.CodeDescriptionPair > > haulingTrucks,
      System.Collections.Generic.SortedList<System.DateTime, System.Collections.Generic.List< Lanbedex.Dralelix.Common.CodeDescriptionPair > > travelEmptyTrucks,
      System.Collections.Generic.SortedList<System.DateTime, System.Collections.Generic.List< Lanbedex.Dralelix.Common.CodeDescriptionPair > > qAtDumpTrucks,
      System.Collections.Generic.SortedList<System.DateTime, System.Collections.Generic.List< Lanbedex.Dralelix.Common.CodeDescriptionPair > > delayedTrucks
      )
    {
      queueTrucks.Add(
        queryDateTime,
        new System.Collections.Generic.List< Lanbedex.Dralelix.Common.CodeDescriptionPair >());
      loadingTrucks.Add(
        queryDateTime,
        new System.Collections.Generic.List<Lanbedex.Dralelix.Common.CodeDescriptionPair >());
      haulingTrucks.Add(
        queryDateTime,
        new System.Collections.Generic.List<Lanbedex.Dralelix.Common.CodeDescriptionPair >());
      travelEmptyTrucks.Add(
        queryDateTime,
        new System.Collections.Generic.List<Lanbedex.Dralelix.Common.CodeDescriptionPair >());
      qAtDumpTrucks.Add(
        queryDateTime,
        new System.Collections.Generic.List<Lanbedex.Dralelix.Common.CodeDescriptionPair >());
      delayedTrucks.Add(
        queryDateTime,
        new System.Collections.Generic.List<Lanbedex.Dralelix.Common.CodeDescriptionPair >());

      List<IBusinessObjectEquipment> assignedEquipment = null;

      CodeDescriptionPair operatingState = CodeDescriptionPair.NullCDP;
      CodeDescriptionPair cycleState = CodeDescriptionPair.NullCDP;

      if (this.GetAllocatedEquipment(queryDateTime, out assignedEquipment))
      {
        foreach (IBusinessObjectEquipment alloc in assignedEquipment)
        {
          // get the description and abbreviation for the id...
          operatingState = alloc.GetCodeDescriptionPair();
          // Equipment whose primary status group at the sample time is not OPERATING counts as
          // delayed, whatever its cycle state.
          if (alloc.GetPrimaryStatusGroup(queryDateTime).Code != "OPERATING")
          {
            delayedTrucks[queryDateTime].Add(operatingState);
          }
          else
          {  
            
            // for operating equipment, we display the cycle state...
            cycleState = alloc.GetCycleStatus(queryDateTime);

            // Only the four listed cycle codes have their own lists; any other code, including a
            // null state, counts as travelling empty.
            switch (cycleState.Code)
            {
              case "QUEUEING":
                queueTrucks[queryDateTime].Add(operatingState);
                break;
              case "LOADING":
                loadingTrucks[queryDateTime].Add(operatingState);
                break;
              case "HAULING":
                haulingTrucks[queryDateTime].Add(operatingState);
                break;
              case "QUEUE_AT_DUMP":
                qAtDumpTrucks[queryDateTime].Add(operatingState);
                break;
              default:
                // either a null, an idling or travelling empty...
                travelEmptyTrucks[queryDateTime].Add(operatingState);
                break;    
            }
          }
        }
      }
    }

    /// <summary>
    /// Adds the loader's primary status at queryDateTime, using NullCDP when the lookup returns
    /// null, so the time always has an entry.
    /// </summary>
    private void GraphHelperGetLoaderPrimaryStates(System.Collections.Generic.SortedList<System.DateTime, Lanbedex.Dralelix.Common.CodeDescriptionPair > loaderStatus,
                                                   System.DateTime queryDateTime)
    {
      CodeDescriptionPair loaderStatusBit = CodeDescriptionPair.NullCDP;
      loaderStatusBit = GetPrimaryStatus(queryDateTime);
      if (loaderStatusBit == null)
      {
        loaderStatus.Add(queryDateTime, CodeDescriptionPair.NullCDP);
        return;
      }

      loaderStatus.Add(queryDateTime, loaderStatusBit);
    }

    /// <summary>
    /// Adds a single dig rate for queryDateTime. The measure is taken from startDate to
    /// queryDateTime, while operating hours are counted from shift start. No shift, or zero
    /// operating hours, adds 0.
    /// </summary>
    private void GraphHelperCalculateDigRate(
                                            Shift shift,
                                            DateTime startDate,
                                            string digRateMeasureCode,
                                            SortedList<DateTime,double> digRates,
                                            DateTime queryDateTime)
    {
      double curExcavation = 0;
      double hoursOperating = 0;
      double digRate = 0;
      TimeSpan operatingTime = TimeSpan.MinValue;

      if (shift == null)
      {
        digRates.Add(queryDateTime, 0);
        return;
      }

      // for a shift, dig rate == excavation rate...

      curExcavation = this.GetMeasure(
                                      digRateMeasureCode,
                                      startDate,
                                      queryDateTime);
      
      operatingTime = this.GetOperatingTime(shift.ShiftStartDateTime, queryDateTime);
      hoursOperating = operatingTime.TotalSeconds / 3600.0;
      if (hoursOperating == 0)
      {
        digRate = 0;
      }
      else
      {
        digRate = curExcavation / hoursOperating;
      }

      digRates.Add(queryDateTime, digRate);
      return;
    }

    /// <summary>
    /// Traces the secondary operating equipment allocated across the whole current shift by
    /// delegating with the shift's start and end. With no current shift it returns an empty
    /// dictionary.
    /// </summary>
    public void GetAllocatedSecondaryOperatingEquipmentTrace(out Dictionary<DateTime, List<CodeDescriptionPair>> allocatedUnitTrace)
    {
      Shift currentShift = this.CurrentShift;

      if (currentShift == null)
      {
        allocatedUnitTrace = new Dictionary<DateTime,List<CodeDescriptionPair>>();
        return;
      }

      GetAllocatedSecondaryOperatingEquipmentTrace(
        currentShift.ShiftStartDateTime,
        currentShift.ShiftEndDateTime,
        out allocatedUnitTrace);
    }
	}
}
