/*
 * Keeps a business object's measure readings and measure calibrations, each grouped by measure
 * code into an EventTimeLookupHashTable keyed by event hash code, and answers time-range queries
 * over them. Derived measures are not stored: they are computed on demand through the
 * BMGenerateMeasures reference data from the readings of their source codes, then merged with any
 * raw readings of the same code and event. Calibration-aware queries take the calibration
 * GetPreviousElementByTimestamp picks for a time. They then either use its absolute reading or
 * shift a raw value by its offset. Derived measures appear only once
 * SetGenerateMeasuresReferenceData has supplied a generator, and location filtering and derived
 * calculation need the owner from SetParentBusinessObject. Adds, removals and trims lock the
 * dictionary they touch, readings before calibrations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Collections;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	[Serializable]
	public class BusinessModelMeasureData : BusinessModelDataBase
	{
		/// <summary>
		/// Binds the data to its owning business object, which location filtering and
		/// generated-measure calculation use. The generator stays null until
		/// SetGenerateMeasuresReferenceData, so no derived readings are produced before that.
		/// </summary>
		public BusinessModelMeasureData(IBusinessObject parentBusinessObject)
		{
			m_thisBusinessObject = parentBusinessObject;
			m_measureReadings = new Dictionary<string, EventTimeLookupHashTable>();
			m_measureCalibrations = new Dictionary<string, EventTimeLookupHashTable>();
			m_generateMeasures = null;
		}

		/// <summary>
		/// Leaves both owner and generator unset. SetParentBusinessObject must follow before any
		/// call that reads the owner.
		/// </summary>
		public BusinessModelMeasureData()
		{
			m_thisBusinessObject = null;
			m_measureReadings = new Dictionary<string, EventTimeLookupHashTable>();
			m_measureCalibrations = new Dictionary<string, EventTimeLookupHashTable>();
			m_generateMeasures = null;
		}

    /// <summary>
    /// Takes the concrete BusinessObject because the derived calculations cast the stored owner to
    /// BusinessObject.
    /// </summary>
    public void SetParentBusinessObject(BusinessObject bo)
    {
      MMDebug.Assert(bo != null);
      m_thisBusinessObject = bo;
    }

    /// <summary>
    /// Passes the same caller dictionary to every table of both groups in turn. Each table appends
    /// its events that fall within the range.
    /// </summary>
    public override void GetProcessedEvents(
      ref Dictionary<Int64, Int64> processedEvents,
      DateTime startDateTime,
      DateTime endDateTime)
    {
      lock (m_measureReadings)
      {
        foreach (EventTimeLookupHashTable tmpHash in m_measureReadings.Values)
          tmpHash.AppendToProcessedEventsCollection(ref processedEvents, startDateTime, endDateTime);
      }

      lock (m_measureCalibrations)
      {
        foreach (EventTimeLookupHashTable tmpHash in m_measureCalibrations.Values)
          tmpHash.AppendToProcessedEventsCollection(ref processedEvents, startDateTime, endDateTime);
      }
    }

    /// <summary>
    /// The generator defines which codes derive from which and computes derived values. Passing
    /// null turns derived measures off again, because GetDerivedMeasureReadings and AddDerivedCodes
    /// return early on null.
    /// </summary>
    public void SetGenerateMeasuresReferenceData(BMGenerateMeasures genMeasRefGroup)
    {
      m_generateMeasures = genMeasRefGroup;
      return;
    }

    /// <summary>
    /// Returns raw readings only, across all measure codes, with no derived values and no
    /// calibration applied. Each event is converted with as.
    /// </summary>
    public void GetMeasureReadings(DateTime startDateTime, DateTime endDateTime, out List<MeasureReading> readings)
    {
      readings = new List<MeasureReading>();

      lock (m_measureReadings)
      {
        List<IBusinessEvent> tmpReadings = null;
        foreach (EventTimeLookupHashTable tmpHash in m_measureReadings.Values)
        {
          tmpHash.GetElementsWithinTimeRange(startDateTime, endDateTime, out tmpReadings);
          foreach (IBusinessEvent measure in tmpReadings)
          {
            readings.Add(measure as MeasureReading);
          }
        }
      }
    }

    /// <summary>
    /// Unlike GetMeasureReadingArray, this is limited to a time range and resolves derived chains
    /// to any depth. Its codes come from GetMeasureCodesWithCurrentData, and each code's list
    /// merges raw and derived values.
    /// </summary>
    public void GetMeasureReadingArrayWithDerived(
      DateTime startTime,
      DateTime endTime,
      out List<MeasureReading> measureReadings)
    {
      measureReadings = new List<MeasureReading>();

      // Any exception ends the loop silently. The out list was created before the try, so the
      // caller receives whatever was collected up to the failure.
      try
      {
        List<string> tmpMeasureCodesWithCurrentData = null;
        GetMeasureCodesWithCurrentData(out tmpMeasureCodesWithCurrentData, startTime, endTime);

        List<MeasureReading> tmpMeasureList = null;
        foreach (string code in tmpMeasureCodesWithCurrentData)
        {
          GetMeasureReadings(code, startTime, endTime, out tmpMeasureList);
          measureReadings.AddRange(tmpMeasureList);
        }
      }
      catch (Exception)
      {
        return;
      }
    }

    public void GetMeasureCalibrations(DateTime startDateTime, DateTime endDateTime, out List<MeasureCalibration> calibrations)
    {
      calibrations = new List<MeasureCalibration>();

      lock (m_measureCalibrations)
      {
        List<IBusinessEvent> tmpCalibrations = null;
        foreach (EventTimeLookupHashTable tmpHash in m_measureCalibrations.Values)
        {
          tmpHash.GetElementsWithinTimeRange(startDateTime, endDateTime, out tmpCalibrations);
          foreach (IBusinessEvent calibration in tmpCalibrations)
          {
            calibrations.Add(calibration as MeasureCalibration);
          }
        }
      }
    }

    /// <summary>
    /// Counts stored raw readings across all codes; calibrations and derived values are not
    /// included. The dictionary is read without a lock.
    /// </summary>
    [XmlIgnore]
		public int Count
		{
			get
			{
				int count = 0;
				foreach (EventTimeLookupHashTable tmpHash in m_measureReadings.Values)
				{
					count += tmpHash.Count;
				}
				return count;
			}
		}

		/// <summary>
		/// Returns every stored reading, with no time filter, together with its one-level derived
		/// readings. For each table, its derived readings come first, followed by that table's raw
		/// readings.
		/// </summary>
		public ArrayList GetMeasureReadingArray()
		{
			ArrayList returnList = new ArrayList();


			double tmpDerivedMeasure;
			MeasureReading tmpDerivedReading;
			List<string> tmpDerivedMeasureCodes;
			int tmpIndex;
			List<MeasureReading> tmpDerivedReadings = new List<MeasureReading>();

			foreach (EventTimeLookupHashTable tmpHash in m_measureReadings.Values)
			{
				try
				{
					// Derived readings keep the source event's hash code, so a derived code fed by
					// several sources for one event collapses into one reading. Example: if event
					// 42 gives derived code D the value 3 from source A and 4 from source B, a
					// single D reading of 7 is returned.
					foreach (MeasureReading measure in tmpHash.Values)
					{
						tmpDerivedMeasure = 0;
						tmpDerivedReading = null;
						tmpDerivedMeasureCodes = new List<String>();
						m_generateMeasures.GetDerivedMeasureCodes(measure.MeasureCode, out tmpDerivedMeasureCodes);


						foreach (string code in tmpDerivedMeasureCodes)
						{
							MMTrace.TraceInformation(TraceCategory.BusinessObjectModelBusinessObjectModelMeasure, "Calculating derived measure " + code + " for source measure " + measure.MeasureCode);
							if (m_generateMeasures.CalculateGeneratedMeasure(
										measure.EventDateTime,
										(BusinessObject)m_thisBusinessObject,
										measure.MeasureCode,
										measure.MeasureValue,
										code,
										out tmpDerivedMeasure))
							{
								tmpDerivedReading = new MeasureReading(
										measure.EventHashCode,
										measure.EventDateTime,
										measure.IsLocallyGeneratedEvent,
										code,
										tmpDerivedMeasure,
										measure.IsEditedEvent,
										measure.EditTimeStamp,
										measure.SubmittingClient);

								// The lookup spans every table processed so far, since
								// tmpDerivedReadings is shared by the whole loop. Summing into the
								// found object also changes returnList, which holds the same
								// instance.
								tmpIndex = tmpDerivedReadings.FindIndex(r => r.MeasureCode == code && r.EventHashCode == tmpDerivedReading.EventHashCode);
								if (tmpIndex >= 0)
								{
									MMTrace.TraceInformation(TraceCategory.BusinessObjectModelBusinessObjectModelMeasure, "Summing derived measure " + code + " for source measure " + measure.MeasureCode);
									tmpDerivedReadings[tmpIndex].MeasureValue += tmpDerivedReading.MeasureValue;
								}
								else
								{
									MMTrace.TraceInformation(TraceCategory.BusinessObjectModelBusinessObjectModelMeasure, "Adding derived measure " + code + " for source measure " + measure.MeasureCode);
									returnList.Add(tmpDerivedReading);
									tmpDerivedReadings.Add(tmpDerivedReading);

								}
							}
						}
					}
				}
				catch (Exception tmpEx)
				{ // catch all here just makes sure that error in clientsumm does not disable end of period
					// Failures are contained per measure code: the error is traced and the loop
					// moves on to the next table.
					MMTrace.TraceError("Exception in BusinessModelMeasureData.GetMeasureReadingArray: " + tmpEx.ToString());
					MMDebug.Assert(false, tmpEx.ToString());
				}

				// This line sits outside the try, so a table's raw readings are still returned
				// even when computing its derived readings failed partway. Any derived readings
				// added before the failure also stay.
				returnList.AddRange(tmpHash.Values);
			}
			return returnList;
		}

    /// <summary>
    /// Creates the per-code table on first use. How a duplicate event hash code is handled is left
    /// to AddItemToHashTable.
    /// </summary>
    public void AddCalibration(MeasureCalibration calibration)
    {
      lock (m_measureCalibrations)
      {
        EventTimeLookupHashTable tmpHash = null;
        if (m_measureCalibrations.ContainsKey(calibration.MeasureCode))
        {
          tmpHash = m_measureCalibrations[calibration.MeasureCode];
        }
        else
        {
          tmpHash = new EventTimeLookupHashTable();
          m_measureCalibrations.Add(calibration.MeasureCode, tmpHash);
        }
        AddItemToHashTable(tmpHash, calibration.EventHashCode, calibration);
      }
    }

    /// <summary>
    /// Follows the same get-or-create flow as AddCalibration, but for readings. The table is keyed
    /// by the reading's MeasureCode, so the reading can only be found under that code.
    /// </summary>
    public void AddMeasure(MeasureReading measure)
    {
      lock (m_measureReadings)
      {
        EventTimeLookupHashTable tmpHash = null;
        if (m_measureReadings.ContainsKey(measure.MeasureCode))
        {
          tmpHash = m_measureReadings[measure.MeasureCode];
        }
        else
        {
          tmpHash = new EventTimeLookupHashTable();
          m_measureReadings.Add(measure.MeasureCode, tmpHash);
        }
        AddItemToHashTable(tmpHash, measure.EventHashCode, measure);
      }
    }

    /// <summary>
    /// Searches every table of both groups instead of stopping at the first hit, so a hash code
    /// stored under several codes is removed from all of them. Returns true if any removal
    /// succeeded.
    /// </summary>
    public override bool RemoveEvent(long eventHashCode)
    {
      bool retVal = false;
      lock (m_measureReadings)
      {
        foreach (EventTimeLookupHashTable tmpHash in m_measureReadings.Values)
        {
          if (RemoveItemFromHashTable(tmpHash, eventHashCode))
          {
            retVal = true;
          }
        }
      }
      lock (m_measureCalibrations)
      {
        foreach (EventTimeLookupHashTable tmpHash in m_measureCalibrations.Values)
        {
          if (RemoveItemFromHashTable(tmpHash, eventHashCode))
          {
            retVal = true;
          }
        }
      }
      return retVal;
    }

    /// <summary>
    /// Reports the event's time before removing it. When the hash code appears in several tables
    /// the last match wins, with calibrations checked after readings; eventDateTime is left as
    /// passed in if nothing matches.
    /// </summary>
    public override bool RemoveEvent(long eventHashCode, ref DateTime eventDateTime)
    {
      lock (m_measureReadings)
      {
        foreach (EventTimeLookupHashTable tmpHash in m_measureReadings.Values)
        {
          if (tmpHash.ContainsKey(eventHashCode))
          {
            eventDateTime = (tmpHash[eventHashCode] as MeasureReading).EventDateTime;
          }
        }
      }
      lock (m_measureCalibrations)
      {
        foreach (EventTimeLookupHashTable tmpHash in m_measureCalibrations.Values)
        {
          if (tmpHash.ContainsKey(eventHashCode))
          {
            eventDateTime = (tmpHash[eventHashCode] as MeasureCalibration).EventDateTime;
          }
        }
      }
      // Removal runs after both locks are released, and the other overload takes them again.
      return RemoveEvent(eventHashCode);
    }

    /// <summary>
    /// Sums the merged raw and derived values of one code. The code and the inclusive range are
    /// checked again on each reading after the range query. Example: values 2 and 5 inside the
    /// range give 7.
    /// </summary>
    public double GetTotalSummedMeasure(string measureCode, DateTime startDateTime, DateTime endDateTime)
    {
      double result = 0;

      try
      {
        EventTimeLookupHashTable readings = null;
        GetMeasureReadings(measureCode, startDateTime, endDateTime, out readings);
        foreach (MeasureReading measureReading in readings.Values)
        {
          if (measureReading.MeasureCode == measureCode &&
              measureReading.EventDateTime >= startDateTime &&
              measureReading.EventDateTime <= endDateTime)
          {
            result += measureReading.MeasureValue;
          }
        }
      }
      catch (Exception ex)
      {
        MMTrace.TraceError("Exception in BusinessModelMeasureData.GetTotalSummedMeasure: " + ex.Message);
        throw ex;
      }
      return result;
    }

    /// <summary>
    /// Takes the merged reading GetPreviousElementByTimestamp picks for queryTime, unless the
    /// calibration picked the same way is strictly later. Example: a reading of 50 at 10:00 and a
    /// calibration at 10:30 with absolute reading 1200 give 1200. With no reading at all the result
    /// is 0, even if a calibration exists.
    /// </summary>
    public double GetLastMeasure(string measureCode, DateTime queryTime)
    {
      EventTimeLookupHashTable readings = null;

      GetMeasureReadings(measureCode, DateTime.MinValue, queryTime, out readings);
      MeasureReading lastMeasureReading = readings.GetPreviousElementByTimestamp(queryTime) as MeasureReading;

      if (lastMeasureReading == null)
        return 0;

      EventTimeLookupHashTable lookupHash = null;
      lock (m_measureCalibrations)
      {
        if (m_measureCalibrations.ContainsKey(measureCode))
        {
          lookupHash = m_measureCalibrations[measureCode];
          IBusinessEvent tmpEvent = lookupHash.GetPreviousElementByTimestamp(queryTime);
          if (tmpEvent != null)
          {
            MeasureCalibration calibration = tmpEvent as MeasureCalibration;

            // A calibration must be strictly later; one with the same timestamp as the reading
            // leaves the reading's value in place.
            if (tmpEvent.EventDateTime > lastMeasureReading.EventDateTime)
              return calibration.AbsoluteReading;
          }
        }
      }

      return lastMeasureReading.MeasureValue;
    }

    /// <summary>
    /// Makes the same choice as the other overload, but also reports the time of the event that
    /// supplied the value. False, with 0 and DateTime.MinValue, means no reading was found; a
    /// calibration alone never produces true.
    /// </summary>
    public bool GetLastMeasure(DateTime queryTime, string measureCode, out double previousReading, out DateTime previousReadingDateTime)
    {
      previousReading = 0;
      previousReadingDateTime = DateTime.MinValue;

      EventTimeLookupHashTable readings = null;

      GetMeasureReadings(measureCode, DateTime.MinValue, queryTime, out readings);
      MeasureReading lastMeasureReading = readings.GetPreviousElementByTimestamp(queryTime) as MeasureReading;

      if (lastMeasureReading == null)
        return false;

      previousReading = lastMeasureReading.MeasureValue;
      previousReadingDateTime = lastMeasureReading.EventDateTime;

      EventTimeLookupHashTable lookupHash = null;
      lock (m_measureCalibrations)
      {
        if (m_measureCalibrations.ContainsKey(measureCode))
        {
          lookupHash = m_measureCalibrations[measureCode];
          IBusinessEvent tmpEvent = lookupHash.GetPreviousElementByTimestamp(queryTime);
          if (tmpEvent != null)
          {
            MeasureCalibration calibration = tmpEvent as MeasureCalibration;

            if (tmpEvent.EventDateTime > lastMeasureReading.EventDateTime)
            {
              previousReading = calibration.AbsoluteReading;
              previousReadingDateTime = tmpEvent.EventDateTime;
            }
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Works like the three-argument overload with an extra location filter. A null locationCodes
    /// accepts every reading; otherwise the owner's location at each reading's time must have a
    /// listed code, so SetParentBusinessObject must have been called.
    /// </summary>
    public double GetTotalSummedMeasure(
        string measureCode,
        DateTime startDateTime,
        DateTime endDateTime,
        List<string> locationCodes)
    {
      // Both an empty and a null code return 0 without any lookup; the null check sits inside the
      // try.
      if (measureCode == "")
        return 0;

      double result = 0;
      string tmpCode = "";
      bool matchesLocation = false;
      try
      {
        if (measureCode == null)
          return 0;

        EventTimeLookupHashTable readings = null;
        GetMeasureReadings(measureCode, startDateTime, endDateTime, out readings);
        foreach (MeasureReading measureReading in readings.Values)
        {
          if (measureReading.MeasureCode == measureCode)
          {
            if (locationCodes == null)
              matchesLocation = true;
            else
            {
              // The location is taken at each reading's event time, so a business object that
              // moved is matched per reading rather than by a single location.
              tmpCode = m_thisBusinessObject.GetLocation(measureReading.EventDateTime).Code;
              matchesLocation = locationCodes.Contains(tmpCode);
            }

            if (matchesLocation &&
                measureReading.EventDateTime >= startDateTime &&
                measureReading.EventDateTime <= endDateTime)
            {
              result += measureReading.MeasureValue;
            }
          }
        }
      }
      catch (Exception ex)
      {
        MMTrace.TraceError("Exception in BusinessModelMeasureData.GetTotalSummedMeasure: " + ex.Message);
        throw ex;
      }
      return result;
    }

    /// <summary>
    /// Public list form of the merged raw-plus-derived query for one code. Failures are asserted
    /// and rethrown, after readings has already been set to an empty list.
    /// </summary>
    public void GetMeasureReadings(string measureCode, DateTime startDateTime, DateTime endDateTime, out List<MeasureReading> readings)
    {
      readings = new List<MeasureReading>();
      try
      {
        EventTimeLookupHashTable tmpHash = new EventTimeLookupHashTable();
        GetMeasureReadings(measureCode, startDateTime, endDateTime, out tmpHash);
        foreach (IBusinessEvent measure in tmpHash.Values)
        {
          readings.Add(measure as MeasureReading);
        }
      }
      catch (Exception ex)
      {
        MMDebug.Assert(false, ex.ToString());
        throw;
      }
    }

    // This function will merge the derived measures into the measures if required
    private void GetMeasureReadings(
        string measureCode,
        DateTime startDateTime,
        DateTime endDateTime,
        out EventTimeLookupHashTable readings)
    {
      // Get the Raw measures
      EventTimeLookupHashTable rawReadings = null;
      // Merges by event hash code. A raw and a derived reading of the same event become one new
      // reading, whose value is their sum and whose other fields come from the raw reading;
      // unmatched readings from either side pass through. Example: raw D 2 and derived D 5 at
      // event 7 give one D reading of 7.
      GetActualMeasureReadings(measureCode, startDateTime, endDateTime, out rawReadings);

      // Get the derived measure for the measurecode that was sent
      EventTimeLookupHashTable derivedReadings = null;
      GetDerivedMeasureReadings(measureCode, startDateTime, endDateTime, out derivedReadings);

      // When one side is empty, the other table instance is returned directly and no merged table
      // is built.
      if (rawReadings.Count == 0)
      {
        readings = derivedReadings;
        return;
      }

      if (derivedReadings.Count == 0)
      {
        readings = rawReadings;
        return;
      }

      MeasureReading tmpMeasure = null;
      readings = new EventTimeLookupHashTable();
      foreach (MeasureReading rawReading in rawReadings.Values)
      {
        if (derivedReadings.ContainsKey(rawReading.EventHashCode))
        {
          tmpMeasure = derivedReadings[rawReading.EventHashCode] as MeasureReading;
          readings.Add(rawReading.EventHashCode, new MeasureReading(
              rawReading.EventHashCode,
              rawReading.EventDateTime,
              rawReading.IsLocallyGeneratedEvent,
              rawReading.MeasureCode,
              rawReading.MeasureValue + tmpMeasure.MeasureValue,
              rawReading.IsEditedEvent,
              rawReading.EditTimeStamp,
              rawReading.SubmittingClient));
        }
        else
        {
          readings.Add(rawReading.EventHashCode, rawReading);
        }
      }
      // Derived readings whose events have no raw counterpart are added after all the raw ones.
      foreach (MeasureReading measureReading in derivedReadings.Values)
      {
        if (!readings.ContainsKey(measureReading.EventHashCode))
        {
          readings.Add(measureReading.EventHashCode, measureReading);
        }
      }
    }

    /// <summary>
    /// Fills a fresh table with one code's stored readings within the range. The result stays empty
    /// for an unknown code, and the dictionary is read without a lock.
    /// </summary>
    private void GetActualMeasureReadings(
        string measureCode,
        DateTime startDateTime,
        DateTime endDateTime,
        out EventTimeLookupHashTable readings)
    {
      readings = new EventTimeLookupHashTable();
      try
      {
        if (m_measureReadings.ContainsKey(measureCode))
        {
          EventTimeLookupHashTable tmpHash = m_measureReadings[measureCode];
          tmpHash.GetElementsWithinTimeRange(startDateTime, endDateTime, ref readings);
        }
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// Builds readings of a derived code from each source code the generator lists for it. Each
    /// source is fetched through the merging GetMeasureReadings, so sources that are themselves
    /// derived resolve recursively; the source relation must therefore contain no cycle.
    /// </summary>
    private void GetDerivedMeasureReadings(
        string derivedMeasureCode,
        DateTime startDateTime,
        DateTime endDateTime,
        out EventTimeLookupHashTable readings)
    {
      readings = new EventTimeLookupHashTable();
      if (m_generateMeasures == null)
        return;

      List<string> sourceMeasureCodes = null;
      m_generateMeasures.GetRelevantSourceMeasureCodes(derivedMeasureCode, out sourceMeasureCodes);

      EventTimeLookupHashTable tmpReadings = null;
      double tmpMeasure = 0;
      MeasureReading tmpReading = null;

      foreach (string code in sourceMeasureCodes)
      {
        GetMeasureReadings(
            code,
            startDateTime,
            endDateTime,
            out tmpReadings);
        foreach (MeasureReading measureReading in tmpReadings.Values)
        {
          // The generator may decline a source reading, in which case nothing is added. Accepted
          // results keep the source event's hash code and time.
          if (m_generateMeasures.CalculateGeneratedMeasure(measureReading.EventDateTime,
                                    (BusinessObject)m_thisBusinessObject,
                                    code,
                                    measureReading.MeasureValue,
                                    derivedMeasureCode,
                                    out tmpMeasure))
          {
            tmpReading = new MeasureReading(
                measureReading.EventHashCode,
                measureReading.EventDateTime,
                measureReading.IsLocallyGeneratedEvent,
                derivedMeasureCode,
                tmpMeasure,
                measureReading.IsEditedEvent,
                measureReading.EditTimeStamp,
                measureReading.SubmittingClient);

            // Several sources reporting the same event add into one derived reading. Only the
            // freshly created reading is changed, never the source reading.
            if (readings.ContainsKey(measureReading.EventHashCode))
            {
              (readings[measureReading.EventHashCode] as MeasureReading).MeasureValue += tmpReading.MeasureValue;
            }
            else
            {
              readings.Add(measureReading.EventHashCode, tmpReading);
            }
          }
        }
      }
    }

    /// <summary>
    /// A code counts as current when the element GetPreviousElementByTimestamp returns for endDate
    /// is not earlier than startDate. Every code derived from it, directly or through other derived
    /// codes, is then added as well. The dictionary is read without a lock.
    /// </summary>
    public void GetMeasureCodesWithCurrentData(
        out List<string> measureCodes,
        DateTime startDate,
        DateTime endDate)
    {
      measureCodes = new List<string>();
      EventTimeLookupHashTable tmpReading = null;

      IBusinessEvent tmpEvent;
      foreach (string key in m_measureReadings.Keys)
      {
        tmpReading = m_measureReadings[key];
        tmpEvent = tmpReading.GetPreviousElementByTimestamp(endDate);
        if (tmpEvent != null &&
           tmpEvent.EventDateTime >= startDate &&
           !measureCodes.Contains(key))
        {
          measureCodes.Add(key);
          AddDerivedCodes(key, measureCodes);
        }
      }
    }

    /// <summary>
    /// Walks the derived-code relation depth first. A code is added before recursing and only
    /// unseen codes recurse, so cycles and shared derivatives end the walk instead of repeating it.
    /// </summary>
    private void AddDerivedCodes(string sourceCode, List<string> measureCodes)
    {
      List<string> tmpCodes = null;
      if (m_generateMeasures == null)
        return;
      m_generateMeasures.GetDerivedMeasureCodes(sourceCode, out tmpCodes);

      foreach (string code in tmpCodes)
      {
        if (!measureCodes.Contains(code))
        {
          measureCodes.Add(code);
          AddDerivedCodes(code, measureCodes);
        }
      }
    }

    /// <summary>
    /// Trims every table of both groups with the same bounds and flag, and returns the sum of the
    /// counts the tables report.
    /// </summary>
    public override Int64 TrimEvents(DateTime previousProtectedShiftEnd, DateTime startDateTime)
    {
      Int64 eventCounter = 0;
      lock (m_measureReadings)
      {
        foreach (EventTimeLookupHashTable hash in m_measureReadings.Values)
        {
          eventCounter += hash.TrimEvents(previousProtectedShiftEnd, startDateTime, true);
        }
      }
      lock (m_measureCalibrations)
      {
        foreach (EventTimeLookupHashTable hash in m_measureCalibrations.Values)
        {
          eventCounter += hash.TrimEvents(previousProtectedShiftEnd, startDateTime, true);
        }
      }
      return eventCounter;
    }

    /// <summary>
    /// Shifts a raw reading by the offset of the calibration GetPreviousElementByTimestamp picks
    /// for the reading's time. Example: a calibration with MeasureReading 100 and AbsoluteReading
    /// 1100 gives an offset of 1000, so a reading of 150 returns 1150. With no calibration the raw
    /// value is returned.
    /// </summary>
    public double GetAbsoluteReading(MeasureReading measure)
    {
      double result = measure.MeasureValue;

      try
      {
        MeasureCalibration calibration = null;
        lock (m_measureCalibrations)
        {
          if (m_measureCalibrations.ContainsKey(measure.MeasureCode))
          {
            EventTimeLookupHashTable lookupHash = m_measureCalibrations[measure.MeasureCode];
            IBusinessEvent tmpEvent = lookupHash.GetPreviousElementByTimestamp(measure.EventDateTime);
            if (tmpEvent != null)
              calibration = tmpEvent as MeasureCalibration;
          }
        }

        if (calibration != null)
        {
          double offset = calibration.AbsoluteReading - calibration.MeasureReading;
          result = measure.MeasureValue + offset;
        }
      }
      catch (Exception tmpEx)
      {
        MMDebug.Assert(false, "Error attempting to calculate absolute measure reading: " + tmpEx.ToString());
        MMTrace.TraceError(TraceCategory.BusinessObjectModelBusinessObjectModelMeasure, "Error attempting to calculate absolute measure reading: " + tmpEx.ToString());
        throw;
      }
      return result;
    }

		// Data stores ordered by measurecode
		public SerializableDictionary<string, EventTimeLookupHashTable> MeasureReadings
		{
			// Returns a new SerializableDictionary filled under the lock. It holds the same table
			// instances, so changes made through them reach the stored data.
			get
			{
				SerializableDictionary<string, EventTimeLookupHashTable> dict = new SerializableDictionary<string, EventTimeLookupHashTable>();
				lock (m_measureReadings)
				{
					foreach (KeyValuePair<string, EventTimeLookupHashTable> kvp in m_measureReadings)
						dict.Add(kvp.Key, kvp.Value);
				}
				return dict;
			}
			// Null resets to an empty store. Otherwise the entries are copied into a new
			// Dictionary, which replaces the field without taking the lock.
			set
			{
				if (value == null)
				{
					m_measureReadings = new Dictionary<string, EventTimeLookupHashTable>();
					return;
				}

				m_measureReadings = new Dictionary<string, EventTimeLookupHashTable>(value);


			}
		}

		public SerializableDictionary<string, EventTimeLookupHashTable> MeasureCalibrations
		{
			// Builds the same kind of snapshot as MeasureReadings, for calibrations.
			get
			{
				SerializableDictionary<string, EventTimeLookupHashTable> dict = new SerializableDictionary<string, EventTimeLookupHashTable>();
				lock (m_measureCalibrations)
				{
					foreach (KeyValuePair<string, EventTimeLookupHashTable> kvp in m_measureCalibrations)
						dict.Add(kvp.Key, kvp.Value);
				}
				return dict;
			}
			// Mirrors the MeasureReadings setter: null gives an empty store, anything else is
			// copied into a new Dictionary.
			set
			{
				if (value == null)
				{
					m_measureCalibrations = new Dictionary<string, EventTimeLookupHashTable>();
					return;
				}

				m_measureCalibrations = new Dictionary<string, EventTimeLookupHashTable>(value);
			}
		}
		#region Member variables
		/// <summary>
		/// Maps each measure code to its table of reading events keyed by event hash code. It also
		/// serves as the lock object for reading access.
		/// </summary>
		private Dictionary<string, EventTimeLookupHashTable> m_measureReadings;
		/// <summary>
		/// Uses the same layout for calibrations and is locked separately from the readings.
		/// </summary>
		private Dictionary<string, EventTimeLookupHashTable> m_measureCalibrations;
		/// <summary>
		/// Not serialized, so it is null after deserialization until
		/// SetGenerateMeasuresReferenceData is called. While null, the range queries produce no
		/// derived measures.
		/// </summary>
		[NonSerialized]
		private BMGenerateMeasures m_generateMeasures;
		/// <summary>
		/// Not serialized either, so it must be restored through SetParentBusinessObject before
		/// location filtering or derived calculations.
		/// </summary>
		[NonSerialized]
		private IBusinessObject m_thisBusinessObject;
		#endregion
	}
}
