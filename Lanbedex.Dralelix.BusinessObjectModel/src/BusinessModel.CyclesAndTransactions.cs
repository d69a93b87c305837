/*
 * Answers site-wide queries by asking each per-equipment, per-location and per-person business
 * object and merging what each returns. It also reads business model settings and reference-group
 * attribute definitions. Current-shift material movement cycles are served from a cached list.
 * CheckCacheDirtyState marks that list dirty when a bulk change notification touches material
 * movements in the current shift, and the next read through
 * GetMaterialMovementsCyclesCurrentShiftCache rebuilds it once before filtering. Other shifts, or
 * a failed cache read, go straight to the date-range overload. The setting reads catch every
 * exception and return false with a fixed default value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.EventProcessors.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using CompactSerializer = CompactFormatter.CompactSerializer;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
   /// <summary>
    /// A representation of all business objects at a site
   /// </summary>
    public partial class BusinessModel : IBusinessModel, IBusinessModelReader, IBusinessModelAsyncQueryStore, IComparable
    {
        /// <summary>
        /// Any exception is asserted and traced but then swallowed, so the caller gets no signal
        /// that the calibration was not accepted.
        /// </summary>
        public void AddHaulDistanceCalibration(HaulCalibration calibration)
        {
            try
            {
                m_haulDistanceManager.AddDistanceEvent(calibration);
            }
            catch (Exception exc)
            {
                MMDebug.Assert(false);
                MMTrace.TraceError(TraceCategory.Error, "Error submitting Calibrate Haul Distance event: " + exc.ToString());
            }
        }
        /// <summary>
        /// Returns true only when requestingShift compares equal to CurrentShift and nothing
        /// throws. In that case cycles is a copy of the cached current-shift list, rebuilt first if
        /// it was flagged dirty. For any other shift, or after an exception, it returns false with
        /// cycles left null, and the caller falls back to a direct date-range query.
        /// </summary>
        private bool GetMaterialMovementsCyclesCurrentShiftCache(
            Shift requestingShift,
            out List<MaterialMovementCycle> cycles)
        {
            bool fetchedFromCache = false;
            cycles = null;

            try {
                // Only the current shift is cached: asking for the previous shift skips straight
                // to returning false.
                if (CurrentShift == requestingShift)
                {
                    lock (m_currentMaterialMovementCycleCache)
                    {
                        // The flag is set by CheckCacheDirtyState. It is cleared only after the
                        // rebuild call returns, so an exception during the rebuild leaves it set
                        // and the next read tries again.
                        if (m_currentMaterialMovementsCycleCacheIsDirty)
                        {
                            MMTrace.TraceInformation("MATMOVE: Rebuilt cache");
                            List<MaterialMovementCycle> cache_items = null;
                            // The rebuild covers the whole shift window across all equipment,
                            // using the fixed measure argument "--?--" and null source,
                            // destination and loading filters. Per-request filtering is done
                            // afterwards by the caller against each cached cycle.
                            this.GetMaterialMovementsCycles(requestingShift.ShiftStartDateTime, 
                                requestingShift.ShiftEndDateTime,
                                "--?--", null, null, null,
                                out cache_items);
                            m_currentMaterialMovementsCycleCacheIsDirty = false;
                            m_currentMaterialMovementCycleCache = cache_items;
                        }
                        // Returns a new list so the caller can add or remove entries without
                        // changing the cache; the cycle objects in it are the same instances the
                        // cache holds.
                        cycles = new List<MaterialMovementCycle>(m_currentMaterialMovementCycleCache);
                    }
                    fetchedFromCache = true;
                }
            } catch (Exception) {
            }
            return fetchedFromCache;
        }

        /// <summary>
        /// Only decides whether the cached current-shift cycles may be stale and sets the dirty
        /// flag; it never rebuilds the cache. Errors are swallowed so that notification handling
        /// carries on.
        /// </summary>
        private void CheckCacheDirtyState(BusinessModelBulkChangeNotification notification)
        {
            try {
                // Only the current shift has the cache, so check if this notification is associated with the current shift
                // This is a quickcheck shortcut to avoid checking specific equipment IDs of each notification
                bool allowpotentialcachechange = false;
                {
                    Shift current_shift = CurrentShift;
                    if (current_shift != null) {
                        // Only the lower bound is tested. With a shift starting at 06:00, a
                        // notification whose MinDateTime is 07:30 qualifies, while one at 05:59 is
                        // ignored. With no current shift nothing is marked.
                        allowpotentialcachechange = 
                            ((notification.MinDateTime >= current_shift.ShiftStartDateTime)
                        );
                    }
                }
                if (allowpotentialcachechange) {
                    // Notifications that change only other data elements leave the cache
                    // untouched, since it holds material movement cycles alone.
                    if (notification.HasDataElementChanged(BusinessModelDataElement.materialMovement)) {
                        // can't just regenerate the cache here in case other events associated with the shift
                        // follow shortly after (we don't want multiple regeneration)
                        MMTrace.TraceInformation("MATMOVE: Set dirty flag");
                        m_currentMaterialMovementsCycleCacheIsDirty = true;
                    }
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Uses CurrentShift; if that is null, the shift overload returns an empty list.
        /// </summary>
        public void GetMaterialMovementsCycles(
            string measureCode,
            List<string> sourceCodes,
            List<string> destinationCodes,
            List<string> loadingEquipment,
            out List<MaterialMovementCycle> cycles)
        {
            cycles = null;
            GetMaterialMovementsCycles(
                    CurrentShift,
                    measureCode,
                    sourceCodes,
                    destinationCodes,
                    loadingEquipment,
                    out cycles);
        }
        /// <summary>
        /// Filters a shift's cycles by measure code, source, destination and first loading unit.
        /// For the current shift it filters the cached list in memory. For other shifts it
        /// delegates to the date-range overload, which passes the same filters to each equipment
        /// object.
        /// </summary>
        public void GetMaterialMovementsCycles(
            Shift shift,
            string measureCode,
            List<string> sourceCodes,
            List<string> destinationCodes,
            List<string> loadingEquipment,
            out List<MaterialMovementCycle> cycles)
        {
            cycles = null;

            // A null shift yields an empty, non-null list, so callers can iterate without a null
            // check.
            if (shift == null) {
                cycles = new List<MaterialMovementCycle>();
                return;
            }

            bool fetchedFromCache = false;

            {
                List<MaterialMovementCycle> cache_items = null;
                if (this.GetMaterialMovementsCyclesCurrentShiftCache(shift, out cache_items)) {
                    MMTrace.TraceInformation("MATMOVE: Obtained from cache");
                    cycles = new List<MaterialMovementCycle>();
                    foreach (var cache_item in cache_items) {
                        // The measure code must match exactly. A null source or destination list
                        // turns that filter off, but an empty non-null list matches nothing
                        // because Contains is then always false.
                        bool allowadd = (cache_item.MeasureCode == measureCode);
                        allowadd = allowadd && ((sourceCodes == null) || (sourceCodes.Contains(cache_item.SourceLocationCode)));
                        allowadd = allowadd && ((destinationCodes == null) || (destinationCodes.Contains(cache_item.DumpLocationCode)));
                        // Only the first load is tested, and only when the cycle has loads and a
                        // list was given. With loadingEquipment ["EX1"], a cycle whose
                        // Loads[0].LoadingUnit is "EX2" is dropped, while a cycle with no loads
                        // passes on the other filters alone.
                        if (allowadd && (cache_item.Loads.Count > 0) && (loadingEquipment != null)) {
                            // Same typical usage is to pass all loading equipment likely to be used (as loading equipment
                            // should rarely be decommissioned). This does mean that for larger fleets, there will 
                            // be unnecessary string comparisons for all equipment, but equipment codes will short circuit
                            // quickly however so it currently not as such not assessed as being too bad a performance hit.
                            allowadd = loadingEquipment.Contains(cache_item.Loads[0].LoadingUnit);
                        }
                        if (allowadd) {
                            cycles.Add(cache_item);
                        }
                    }
                    fetchedFromCache = true;
                }
            }
            // Reached for any shift other than the current one, and whenever the cache helper
            // returned false.
            if (!fetchedFromCache) {
                this.GetMaterialMovementsCycles(
                    shift.ShiftStartDateTime,
                    shift.ShiftEndDateTime,
                    measureCode,
                    sourceCodes,
                    destinationCodes,
                    loadingEquipment,
                    out cycles);
            }
        }

        /// <summary>
        /// Asks every equipment object for its cycles in the range, with the given filters, and
        /// concatenates the results in array order. A null result from an object is skipped; an
        /// exception is asserted and rethrown to the caller.
        /// </summary>
        public void GetMaterialMovementsCycles(
            DateTime startDate,
            DateTime endDate,
            string measureCode,
            List<string> sourceCodes,
            List<string> destinationCodes,
            List<string> loadingEquipment,
            out List<MaterialMovementCycle> cycles)
        {
            cycles = new List<MaterialMovementCycle>();

            // Reused as the out target for each equipment call. Each call must assign it, so the
            // null check applies to that object's result alone.
            List<MaterialMovementCycle> obmcCycles = null;
            try
            {
                for( int i=0; i < EquipmentBusinessObjects.Length; i++ )
                {
                    EquipmentBusinessObjects[i].GetMaterialMovementCycles(
                            startDate, endDate, measureCode,
                            sourceCodes, destinationCodes, loadingEquipment, out obmcCycles);
                    if ( obmcCycles != null )
                    {
                        for(int j=0; j<obmcCycles.Count; j++ )
                        {
                            cycles.Add(obmcCycles[j]);
                        }
                    }
                }
            }
            catch(Exception exc)
            {
                MMDebug.Assert(false, exc.ToString());
                throw;
            }
        }
        /// <summary>
        /// Covers all locations for the shift by passing a null code list.
        /// </summary>
        public void GetLocationMeasureTransactions(
            Shift shift,
            out List<LocationMeasureTransaction> measureTransactions)
        {
            GetLocationMeasureTransactions(shift, null, out measureTransactions );
        }
        /// <summary>
        /// The shift must be non-null; its start and end times bound the query.
        /// </summary>
        public void GetLocationMeasureTransactions(
            Shift shift,
            List<string> locationCodes,
            out List<LocationMeasureTransaction> measureTransactions)
        {
            MMDebug.Assert(shift != null);
            GetLocationMeasureTransactions(shift.ShiftStartDateTime, shift.ShiftEndDateTime, locationCodes, out measureTransactions);
        }
        /// <summary>
        /// Collects transactions from each location in the date range. A null locationCodes means
        /// every location; otherwise only locations whose Code is in the list are queried, so an
        /// empty list returns an empty result. Any exception is traced, asserted and rethrown.
        /// </summary>
        public void GetLocationMeasureTransactions(
            DateTime startDate,
            DateTime endDate,
            List<string> locationCodes,
            out List<LocationMeasureTransaction> measureTransactions)
        {
            measureTransactions = new List<LocationMeasureTransaction>();
            try
            {
                bool addAll = false;
                if (locationCodes == null)
                {
                    addAll = true;
                }

                bool addSpecific = false;


                List<LocationMeasureTransaction> transactions = null;
                for (int i = 0; i < LocationBusinessObjects.Length; i++)
                {
                    // Re-seeded from addAll for each location so a match is decided per object.
                    // With codes ["PIT1"], only the location coded PIT1 is queried.
                    addSpecific = addAll;
                    if (!addSpecific)
                    {
                        addSpecific = locationCodes.Contains(LocationBusinessObjects[i].Code);
                    }
                    if (addSpecific)
                    {
                        LocationBusinessObjects[i].GetLocationMeasureTransactions(startDate, endDate, out transactions);
                        // Each location is expected to return a non-null list. A null one would
                        // throw at Count and be reported by the catch below.
                        MMDebug.Assert(transactions != null);
                        if (transactions.Count > 0)
                        {
                            measureTransactions.AddRange(transactions);
                        }
                    }
                }
            }
            catch( Exception exc)
            {
                MMTrace.TraceError("Error generating location measure transactions: " + exc.ToString());
                MMDebug.Assert(false, exc.ToString());
                throw;
            }
        }
        /// <summary>
        /// Covers all persons for the shift by passing a null code list.
        /// </summary>
        public void GetPersonMeasureTransactions(
            Shift shift,
            out List<PersonMeasureTransaction> measureTransactions)
        {
            GetPersonMeasureTransactions(shift, null, out measureTransactions);
        }
        /// <summary>
        /// The shift must be non-null; its start and end times bound the query.
        /// </summary>
        public void GetPersonMeasureTransactions(
            Shift shift,
            List<string> personCodes,
            out List<PersonMeasureTransaction> measureTransactions)
        {
            MMDebug.Assert(shift != null);
            GetPersonMeasureTransactions(shift.ShiftStartDateTime, shift.ShiftEndDateTime, personCodes, out measureTransactions);
        }
        /// <summary>
        /// Selects persons the same way as the location version: null personCodes means every
        /// person, and a list picks persons by exact Code. Each selected person's transactions in
        /// the range are appended in array order, and exceptions are traced, asserted and rethrown.
        /// </summary>
        public void GetPersonMeasureTransactions(
            DateTime startDate,
            DateTime endDate,
            List<string> personCodes,
            out List<PersonMeasureTransaction> measureTransactions)
        {
            measureTransactions = new List<PersonMeasureTransaction>();
            try
            {
                bool addAll = false;
                if (personCodes == null)
                {
                    addAll = true;
                }

                bool addSpecific = false;

                List<PersonMeasureTransaction> transactions = null;
                for (int i = 0; i < PersonBusinessObjects.Length; i++)
                {
                    // Recomputed for each person so one match does not carry over to the next
                    // iteration.
                    addSpecific = addAll;
                    if (!addSpecific)
                    {
                        addSpecific = personCodes.Contains(PersonBusinessObjects[i].Code);
                    }
                    if (addSpecific)
                    {
                        PersonBusinessObjects[i].GetPersonMeasureTransactions(startDate, endDate, out transactions);
                        MMDebug.Assert(transactions != null);
                        if (transactions.Count > 0)
                        {
                            measureTransactions.AddRange(transactions);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MMTrace.TraceError("Error generating person measure transactions: " + exc.ToString());
                MMDebug.Assert(false, exc.ToString());
                throw;
            }
        }
        /// <summary>
        /// Queries the whole shift over all equipment and passes the caller's calculateShiftKeys
        /// on; the shift must be non-null.
        /// </summary>
        public void GetEquipmentMeasureTransactions(
            Shift shift,
            bool calculateShiftKeys,
            out List<EquipmentMeasureTransaction> measureTransactions)
        {
            MMDebug.Assert(shift != null);
            GetEquipmentMeasureTransactions(shift.ShiftStartDateTime, shift.ShiftEndDateTime, null, out measureTransactions, calculateShiftKeys);
        }
        /// <summary>
        /// Covers all equipment for the shift through the code-list overload.
        /// </summary>
        public void GetEquipmentMeasureTransactions(
            Shift shift,
            out List<EquipmentMeasureTransaction> measureTransactions)
        {
            GetEquipmentMeasureTransactions(shift, null, out measureTransactions);
        }
        /// <summary>
        /// The shift must be non-null. This path reaches the five-argument overload through the
        /// date-range overload, which supplies true for calculateShiftKey.
        /// </summary>
        public void GetEquipmentMeasureTransactions(
            Shift shift,
            List<string> equipmentCodes,
            out List<EquipmentMeasureTransaction> measureTransactions)
        {
            MMDebug.Assert(shift != null);
            GetEquipmentMeasureTransactions(shift.ShiftStartDateTime, shift.ShiftEndDateTime, equipmentCodes, out measureTransactions);
        }
        /// <summary>
        /// Supplies true for calculateShiftKey.
        /// </summary>
        public void GetEquipmentMeasureTransactions(
            DateTime startDate,
            DateTime endDate,
            List<string> equipmentCodes,
            out List<EquipmentMeasureTransaction> measureTransactions)
        {
            GetEquipmentMeasureTransactions(startDate, endDate, equipmentCodes, out measureTransactions, true);
        }

        /// <summary>
        /// Final equipment overload. It selects equipment by Code as the location and person
        /// versions do (null means all, a list picks exact codes) and appends each selected
        /// object's transactions for the range in array order. Errors are traced and asserted, then
        /// rethrown.
        /// </summary>
        public void GetEquipmentMeasureTransactions(
            DateTime startDate,
            DateTime endDate,
            List<string> equipmentCodes,
            out List<EquipmentMeasureTransaction> measureTransactions,
            bool calculateShiftKey)
        {
            measureTransactions = new List<EquipmentMeasureTransaction>();
            try
            {
                bool addAll = false;
                if (equipmentCodes == null)
                {
                    addAll = true;
                }
                
                bool addSpecific = false;


                List<EquipmentMeasureTransaction> transactions = null;
                for (int i = 0; i < EquipmentBusinessObjects.Length; i++)
                {
                    // Re-seeded from addAll on each pass, so selection is decided per equipment
                    // object.
                    addSpecific = addAll;
                    if (!addSpecific)
                    {
                        addSpecific = equipmentCodes.Contains(EquipmentBusinessObjects[i].Code);
                    }
                    if (addSpecific)
                    {
                        EquipmentBusinessObjects[i].GetEquipmentMeasureTransactions(startDate, endDate, out transactions);
                        MMDebug.Assert(transactions != null);
                        if (transactions.Count > 0)
                        {
                            measureTransactions.AddRange(transactions);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MMTrace.TraceError("Error generating equipment measure transactions: " + exc.ToString());
                MMDebug.Assert(false, exc.ToString());
                throw;
            }
        }

        /// <summary>
        /// Returns the attribute definitions of the settings group for the object type: haul units
        /// map to EQUIPMENT, locations to LOCATION, persons to PERSON. With dynamicAttributesOnly
        /// set, only definitions flagged IsDynamicAttribute are kept. Failures are traced and
        /// asserted but not rethrown, so the caller gets whatever the list held at that point, such
        /// as an empty list when no group is found.
        /// </summary>
        public void GetSupportedAttributeDefinitions(
            BusinessObjectType objectType,
            bool dynamicAttributesOnly,
            out List<DataTokenAttributeDefinition> attributeDefinitions)
        {
            attributeDefinitions = null;
            try
            {
                attributeDefinitions = new List<DataTokenAttributeDefinition>();

                string settingsGroupName = string.Empty;
                // Object types other than these three keep the initial group name, and the assert
                // below flags a failed lookup.
                switch (objectType)
                {
                    case BusinessObjectType.haulUnit:
                        settingsGroupName = "EQUIPMENT";
                        break;
                    case BusinessObjectType.location:
                        settingsGroupName = "LOCATION";
                        break;
                    case BusinessObjectType.person:
                        settingsGroupName = "PERSON";
                        break;
                }

                // If no cached group matches the name, the following call throws and the catch
                // below handles it.
                IDataTokenReferenceGroup refGroup = GetCachedDataTokenGroup(settingsGroupName);
                MMDebug.Assert( refGroup != null );
                List<DataTokenAttributeDefinition> allAttributeDefinitions = null;
                refGroup.GetAllAttributeDefinitions(out allAttributeDefinitions);
                // Filtering keeps the group's order; without the flag, every definition is copied.
                if (dynamicAttributesOnly)
                {
                    foreach (DataTokenAttributeDefinition adef in allAttributeDefinitions)
                    {
                        if (adef.IsDynamicAttribute)
                        {
                            attributeDefinitions.Add(adef);
                        }
                    }
                }
                else
                {
                    attributeDefinitions.AddRange(allAttributeDefinitions);
                }
            }
            catch (Exception exc)
            {
                string errMessage = "Error retrieving attribute definitions: " + exc.ToString();
                MMTrace.TraceError(TraceCategory.Error, errMessage );
                MMDebug.Assert(false, errMessage);
            }
        }


        public void FillDataSet(
            Shift shift,
            BMSchemaEquipmentTransactions dataset,
            bool includeReferenceData)
        {
            for (int i = 0; i < EquipmentBusinessObjects.Length; i++)
            {
            }
        }

        /// <summary>
        /// Retrieve all equipment that are loading units
        /// </summary>
        public void GetLoadingEquipment(out List<IBusinessObjectEquipment> equipment)
        {
            try
            {
                equipment = new List<IBusinessObjectEquipment>();

                IBusinessObjectEquipment boEquipment = null;
                CodeDescriptionPair equipmentFunction = null;
                // Keeps entries whose equipment function code is exactly LOADING. Equipment with
                // no function is left out, and any entry that is not IBusinessObjectEquipment
                // trips the assert and is skipped.
                foreach (IBusinessObject ibo in m_equipmentBusinessObjects.Values)
                {
                    if (ibo is IBusinessObjectEquipment)
                    {
                        boEquipment = ibo as IBusinessObjectEquipment;
                        equipmentFunction = boEquipment.GetEquipmentFunction();
                        if ((equipmentFunction != null) && (equipmentFunction.Code == "LOADING"))
                        {
                            equipment.Add(boEquipment); 
                        }
                    }
                    else
                    {
                        MMDebug.Assert(false);
                    }
                }
            }
            catch( Exception exc)
            {
                // Errors are asserted and traced, then rethrown to the caller.
                MMDebug.Assert(false,exc.ToString());
                MMTrace.TraceError("Error obtaining list of loading equipment: " + exc.ToString());
                throw;
            }
        }

        /// <summary>
        /// Turns the loading equipment into code/description pairs in the same order. Each object
        /// must also implement IBusinessObjectReader; otherwise the cast throws and the error is
        /// rethrown.
        /// </summary>
        public void GetLoadingEquipment(out List<CodeDescriptionPair> equipment)
        {
            try
            {
                equipment = new List<CodeDescriptionPair>();
                List<IBusinessObjectEquipment> loadingEquipement = null;

                GetLoadingEquipment(out loadingEquipement);

                foreach( IBusinessObjectEquipment boe in loadingEquipement )
                {
                    equipment.Add(((IBusinessObjectReader)boe).GetCodeDescriptionPair());
                }
            }
            catch (Exception exc)
            {
                MMDebug.Assert(false, exc.ToString());
                MMTrace.TraceError("Error obtaining list of loading equipment: " + exc.ToString());
                throw;
            }
        }

        /// <summary>
        /// Turns the loading equipment into their codes through IBusinessObject.Code, in the same
        /// order.
        /// </summary>
        public void GetLoadingEquipment(out List<string> equipment)
        {
            try
            {
                equipment = new List<string>();
                List<IBusinessObjectEquipment> loadingEquipement = null;

                GetLoadingEquipment(out loadingEquipement);

                foreach( IBusinessObjectEquipment boe in loadingEquipement )
                {
                    equipment.Add(((IBusinessObject)boe).Code);
                }
            }
            catch (Exception exc)
            {
                MMDebug.Assert(false, exc.ToString());
                MMTrace.TraceError("Error obtaining list of loading equipment: " + exc.ToString());
                throw;
            }
        }

        /// <summary>
        /// Same as the loading query but matches function code HAULING, with the same handling of
        /// missing functions and non-equipment entries.
        /// </summary>
        public void GetHaulingEquipment(out List<IBusinessObjectEquipment> equipment)
        {
            try
            {
                equipment = new List<IBusinessObjectEquipment>();

                IBusinessObjectEquipment boEquipment = null;
                CodeDescriptionPair equipmentFunction = null;
                foreach (IBusinessObject ibo in m_equipmentBusinessObjects.Values)
                {
                    if (ibo is IBusinessObjectEquipment)
                    {
                        boEquipment = ibo as IBusinessObjectEquipment;
                        equipmentFunction = boEquipment.GetEquipmentFunction();
                        if ((equipmentFunction != null) && (equipmentFunction.Code == "HAULING"))
                        {
                            equipment.Add(boEquipment);
                        }
                    }
                    else
                    {
                        MMDebug.Assert(false);
                    }
                }
            }
            catch (Exception exc)
            {
                MMDebug.Assert(false, exc.ToString());
                MMTrace.TraceError("Error obtaining list of hauling equipment: " + exc.ToString());
                throw;
            }
        }

        /// <summary>
        /// Code/description pairs of the hauling equipment in the same order; each object must also
        /// implement IBusinessObjectReader.
        /// </summary>
        public void GetHaulingEquipment(out List<CodeDescriptionPair> equipment)
        {
            try
            {
                equipment = new List<CodeDescriptionPair>();
                List<IBusinessObjectEquipment> haulingEquipment = null;

                GetHaulingEquipment(out haulingEquipment);

                foreach (IBusinessObjectEquipment boe in haulingEquipment)
                {
                    equipment.Add(((IBusinessObjectReader)boe).GetCodeDescriptionPair());
                }
            }
            catch (Exception exc)
            {
                MMDebug.Assert(false, exc.ToString());
                MMTrace.TraceError("Error obtaining list of hauling equipment: " + exc.ToString());
                throw;
            }
        }

        /// <summary>
        /// Codes of the hauling equipment in the same order.
        /// </summary>
        public void GetHaulingEquipment(out List<string> equipment)
        {
            try
            {
                equipment = new List<string>();
                List<IBusinessObjectEquipment> haulingEquipment = null;

                GetHaulingEquipment(out haulingEquipment);

                foreach (IBusinessObjectEquipment boe in haulingEquipment)
                {
                    equipment.Add(((IBusinessObject)boe).Code);
                }
            }
            catch (Exception exc)
            {
                MMDebug.Assert(false, exc.ToString());
                MMTrace.TraceError("Error obtaining list of hauling equipment: " + exc.ToString());
                throw;
            }
        }

        /// <summary>
        /// Returns the settings group's result. When no settings group is loaded, or the lookup
        /// throws, it returns false and dateValue stays at DateTime.MaxValue.
        /// </summary>
        public bool GetBMSettingValue(
            string businessModelModule, 
            string attributeName, 
            out DateTime dateValue) {
            dateValue = DateTime.MaxValue;
            try {
                if (m_businessModelSettingsRefGroup != null) {
                    return m_businessModelSettingsRefGroup.GetValue(businessModelModule, attributeName, out dateValue);
                }
            } catch (Exception exc) {
                MMDebug.Assert(false);
                MMTrace.TraceError(TraceCategory.Error, "Error extracting business model setting: " + exc.ToString());
            }
            return false;
        }
        /// <summary>
        /// Text form of the lookup; failure leaves an empty string.
        /// </summary>
        public bool GetBMSettingValue(
            string businessModelModule,
            string attributeName,
            out string textValue) {
            textValue = "";
            try {
                if (m_businessModelSettingsRefGroup != null) {
                    return m_businessModelSettingsRefGroup.GetValue(businessModelModule, attributeName, out textValue);
                }
            } catch (Exception exc) {
                MMDebug.Assert(false);
                MMTrace.TraceError(TraceCategory.Error, "Error extracting business model setting: " + exc.ToString());
            }
            return false;
        }
        /// <summary>
        /// Numeric form of the lookup; failure leaves double.MinValue, so callers should test the
        /// return value rather than the number.
        /// </summary>
        public bool GetBMSettingValue(
            string businessModelModule,
            string attributeName,
            out double numericValue) {
            numericValue = double.MinValue;
            try {
                if (m_businessModelSettingsRefGroup != null) {
                    return m_businessModelSettingsRefGroup.GetValue(businessModelModule, attributeName, out numericValue);
                }
            } catch (Exception exc) {
                MMDebug.Assert(false);
                MMTrace.TraceError(TraceCategory.Error, "Error extracting business model setting: " + exc.ToString());
            }
            return false;
        }
        /// <summary>
        /// Boolean form of the lookup; failure leaves false, which only the return value separates
        /// from a stored false.
        /// </summary>
        public bool GetBMSettingValue(
            string businessModelModule,
            string attributeName,
            out bool booleanValue) {
            booleanValue = false;
            try {
                if (m_businessModelSettingsRefGroup != null) {
                    return m_businessModelSettingsRefGroup.GetValue(businessModelModule, attributeName, out booleanValue);
                }
            } catch (Exception exc) {
                MMDebug.Assert(false);
                MMTrace.TraceError(TraceCategory.Error, "Error extracting business model setting: " + exc.ToString());
            }
            return false;
        }
        /// <summary>
        /// List form of the lookup; failure leaves null, not an empty list.
        /// </summary>
        public bool GetBMSettingValue(
            string businessModelModule,
            string attributeName,
            out List<string> arrayOfStrings) {
            arrayOfStrings = null;
            try {
                if (m_businessModelSettingsRefGroup != null) {
                    return m_businessModelSettingsRefGroup.GetValue(businessModelModule, attributeName, out arrayOfStrings);
                }
            } catch (Exception exc) {
                MMDebug.Assert(false);
                MMTrace.TraceError(TraceCategory.Error, "Error extracting business model setting: " + exc.ToString());
            }
            return false;
        }
        /// <summary>
        /// The equipment-scoped forms pass equipmentCode ahead of module and attribute to the
        /// settings group. Their defaults and failure handling match the site-level forms; here the
        /// date defaults to DateTime.MaxValue.
        /// </summary>
        public bool GetBMSettingValue(
            string equipmentCode,
            string businessModelModule, 
            string attributeName, 
            out DateTime dateValue) {
            dateValue = DateTime.MaxValue;
            try {
                if (m_businessModelSettingsRefGroup != null) {
                    return m_businessModelSettingsRefGroup.GetValue(equipmentCode, businessModelModule, attributeName, out dateValue);
                }
            } catch (Exception exc) {
                MMDebug.Assert(false);
                MMTrace.TraceError(TraceCategory.Error, "Error extracting business model setting: " + exc.ToString());
            }
            return false;
        }
        /// <summary>
        /// Equipment-scoped text form; failure leaves an empty string.
        /// </summary>
        public bool GetBMSettingValue(
            string equipmentCode,
            string businessModelModule,
            string attributeName,
            out string textValue) {
            textValue = "";
            try {
                if (m_businessModelSettingsRefGroup != null) {
                    return m_businessModelSettingsRefGroup.GetValue(equipmentCode, businessModelModule, attributeName, out textValue);
                }
            } catch (Exception exc) {
                MMDebug.Assert(false);
                MMTrace.TraceError(TraceCategory.Error, "Error extracting business model setting: " + exc.ToString());
            }
            return false;
        }
        /// <summary>
        /// Equipment-scoped numeric form; failure leaves double.MinValue.
        /// </summary>
        public bool GetBMSettingValue(
            string equipmentCode,
            string businessModelModule,
            string attributeName,
            out double numericValue) {
            numericValue = double.MinValue;
            try {
                if (m_businessModelSettingsRefGroup != null) {
                    return m_businessModelSettingsRefGroup.GetValue(equipmentCode, businessModelModule, attributeName, out numericValue);
                }
            } catch (Exception exc) {
                MMDebug.Assert(false);
                MMTrace.TraceError(TraceCategory.Error, "Error extracting business model setting: " + exc.ToString());
            }
            return false;
        }
        /// <summary>
        /// Equipment-scoped boolean form; failure leaves false.
        /// </summary>
        public bool GetBMSettingValue(
            string equipmentCode,
            string businessModelModule,
            string attributeName,
            out bool booleanValue) {
            booleanValue = false;
            try {
                if (m_businessModelSettingsRefGroup != null) {
                    return m_businessModelSettingsRefGroup.GetValue(equipmentCode, businessModelModule, attributeName, out booleanValue);
                }
            } catch (Exception exc) {
                MMDebug.Assert(false);
                MMTrace.TraceError(TraceCategory.Error, "Error extracting business model setting: " + exc.ToString());
            }
            return false;
        }
        /// <summary>
        /// Equipment-scoped list form; failure leaves null.
        /// </summary>
        public bool GetBMSettingValue(
            string equipmentCode,
            string businessModelModule,
            string attributeName,
            out List<string> arrayOfStrings) {
            arrayOfStrings = null;
            try {
                if (m_businessModelSettingsRefGroup != null) {
                    return m_businessModelSettingsRefGroup.GetValue(equipmentCode, businessModelModule, attributeName, out arrayOfStrings);
                }
            } catch (Exception exc) {
                MMDebug.Assert(false);
                MMTrace.TraceError(TraceCategory.Error, "Error extracting business model setting: " + exc.ToString());
            }
            return false;
        }

        /// <summary>
        /// Reports whether the EQUIPMENT reference group holds a token for the code; the token
        /// itself is discarded. Any exception, such as one from a missing group, is traced and
        /// yields false.
        /// </summary>
        public bool IsKnownEquipment(string code)
        {
            try
            {
                // Each BOEquipment instance does not exist if no matching token object exists for the
                // specified code.
                IDataTokenReferenceGroup refEquipment = GetCachedDataTokenGroup("EQUIPMENT");
                MMDebug.Assert(refEquipment != null);
                IDataToken refEquipmentDataToken = null;
                return (refEquipment.GetTokenObject(code, out refEquipmentDataToken));
            }
            catch (Exception exc)
            {
                MMDebug.Assert(false);
                MMTrace.TraceError("Error looking for known token code: " + exc.ToString());
            }
            return false;
        }
    }
}
