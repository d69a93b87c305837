/*
 * Rebuilds the business model's reference-data state whenever a new major reference-data version
 * is published, and answers status lookups from what that rebuild produced.
 * OnReferenceGroupMajorVersionPublished runs the steps in a fixed order: RefreshReferenceData
 * empties the caches and reloads the reference groups, each loaded equipment, location and person
 * object re-reads its own reference data, objects whose codes are gone from the reference data are
 * removed, and subscribers are told asynchronously. PopulateStatesAttributeHierarchy builds
 * m_statusAttributes, a dictionary from primary status code to attributes. Each entry combines the
 * status token's attributes with those of its category, type and group tokens. The status getters
 * lock and read this dictionary, and the three object dictionaries are locked each time they are
 * walked or changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using System.Drawing;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	/// <summary>
	///  Business model which contains event sourced business objects keyed by source and object code.
	/// </summary>
	public partial class BusinessModel : IBusinessModel, IBusinessModelReader, IBusinessModelAsyncQueryStore
	{
        /// <summary>
        /// Empties every cache first and then pulls each reference group for the current major
        /// version, so nothing below reads an entry from a previous version; the status attribute
        /// hierarchy, queueing and loading configuration and operator qualifications are rebuilt
        /// after the group-specific managers have been updated.
        /// </summary>
        private void RefreshReferenceData()
		{
            m_currentRefDataMajorVersion = -1;
			m_missingDataTokenGroups = new List<string>();

			m_cachedDataTokenReferenceGroups = new SortedList<string, IDataTokenReferenceGroup>();

            // The outer m_cdpCache lock is held while each inner dictionary is locked and cleared,
            // so any other code taking both locks must take them in this same order; inner
            // dictionaries are cleared as well as dropped, so a caller still holding one sees it
            // empty.
            lock (m_cdpCache)
            {
                foreach (Dictionary<string, CodeDescriptionPair> cache in m_cdpCache.Values)
                {
                    lock (cache)
                    {
                        cache.Clear();
                    }
                }
                m_cdpCache.Clear();
            }

			IReferenceGroup refGroup = null;
			long refGroupMajorVersion = 0;
		    // If the version cannot be read, the method stops here with the caches already
		    // emptied; the status attributes, configurations and managers below keep whatever they
		    // held from the previous refresh.
		    if (CurrentMajorReferenceVersion(out refGroupMajorVersion) != ReferenceGroupRequestResult.RefGroupRequest.Success)
		    {
			    MMDebug.Assert(false, "Unable to obtain major ref data version number");
			    return;
		    }
			// The activation date of this version is used only when shift definitions are handed
			// to the automated shift start thread below.
			DateTime activationDate  = m_referenceDataStore.GetActivationDate(refGroupMajorVersion);
	        // Each lookup reuses refGroup and converts it with "as", so a group that exists but
	        // has another type becomes null; a group that is not found leaves the manager or field
	        // as it was.
	        if (m_referenceDataStore.GetReferenceGroup(
		        "GenerateMeasuresDefinitionGroup",
		        "GenerateMeasuresDefinitionGroup",
		        refGroupMajorVersion,
		        out refGroup))
	        {
		        var generateMeasureDefinitionRefGroup = refGroup as IGenerateMeasuresReferenceGroup;
		        
		        if ( generateMeasureDefinitionRefGroup != null )
		        {
			        m_generateMeasureDefintionManager.SetGenerateMeasureReferenceGroup(generateMeasureDefinitionRefGroup);
		        }
	        }

	        if (m_referenceDataStore.GetReferenceGroup(
		        "StatusClassDefinition",
		        "StatusClassDefinition",
		        refGroupMajorVersion,
		        out refGroup))
	        {
		        // Unlike the measures group, this field is assigned even when the cast gives null,
		        // so a wrongly typed group clears it, while a missing group keeps the previous
		        // value.
		        m_statusClassDefinitionReferenceGroup = refGroup as IStatusClassDefinitionReferenceGroup;
	        }

	        if (m_referenceDataStore.GetReferenceGroup(
		        "BusinessModelSettingsGroup",
		        "BusinessModelSettingsGroup",
		        refGroupMajorVersion,
		        out refGroup))
	        {
		        m_businessModelSettingsRefGroup = refGroup as IBusinessModelSettingsReferenceGroup;
	        }

	        if (
		        m_referenceDataStore.GetReferenceGroup("DataTokenGroup", "ZONE",
		                                               refGroupMajorVersion, out refGroup))
	        {
		        var zoneRefGroup =  refGroup as IDataTokenReferenceGroup;
		        if ( zoneRefGroup != null )
		        {
					// The zone handler also receives the MATERIAL and EQUIPMENT groups through the
					// cached lookup, which was emptied at the top of this method.
					m_zoneHandler.RefreshZoneReferenceGroup(zoneRefGroup, GetCachedDataTokenGroup("MATERIAL"), GetCachedDataTokenGroup("EQUIPMENT"));
		        }
	        }

	        if (m_referenceDataStore.GetReferenceGroup("ShiftDefinition", "ShiftDefinition", refGroupMajorVersion, out refGroup))
	        {
		        var shiftDefGroup = refGroup as IShiftDefinitionReferenceGroup;
		        if ( shiftDefGroup != null )
		        {
			        m_shiftRosterManager.RefreshShiftReferenceGroup(shiftDefGroup);
		        }
	        }

			// A non-null Key marks that the automated shift start thread exists; the definitions
			// are gathered after the shift roster manager has been given the new shift group.
			if (m_automatedShiftStartThread.Key != null)
			{
				List<ShiftDefinition> shiftDefinitions = null;
				GetShiftDefinitions(out shiftDefinitions);
				m_automatedShiftStartThread.Value.SubmitShiftDefinitions(activationDate, shiftDefinitions);
			}

			if (m_shiftChangeMonitorThread.Key != null)
			{
				var knownRosters = new List<char>();
				List<ShiftRoster> allRosters = null;
			    m_shiftRosterManager.GetShiftRosters(out allRosters);
				// A null roster list from the manager is treated as empty, so the monitor still
				// receives a list, possibly with no codes, instead of the refresh failing.
				if (allRosters == null)
					allRosters = new List<ShiftRoster>();

				foreach (var shiftRoster in allRosters)
				{
					knownRosters.Add(shiftRoster.RosterCode);
				}

                m_shiftChangeMonitorThread.Value.SubmitKnownRosters(knownRosters);
			}

			// Runs before the queueing configuration and operator qualifications are rebuilt, so
			// the status getters already answer from the new version when those steps call back
			// into this model.
			PopulateStatesAttributeHierarchy(refGroupMajorVersion);
            
			// A new configuration object is made on each refresh; if the settings group is missing
			// or has the wrong type, it is left without reference data applied.
			m_automatedQueueingConfiguration = new BMAutomatedQueueingConfiguration();
	        if (m_referenceDataStore.GetReferenceGroup("BusinessModelSettingsGroup", "BusinessModelSettingsGroup", refGroupMajorVersion, out refGroup))
	        {
		        var bmSettings = refGroup as IBusinessModelSettingsReferenceGroup;
		        if ( bmSettings != null )
		        {
			        m_automatedQueueingConfiguration.RefreshReferenceData(bmSettings);
		        }
	        }

			m_automatedLoadingConfiguration = new AssignEquipLoadingConfiguration(this);

			MMDebug.Assert(m_operatorQualificationManager != null);
			// The manager is given this model itself, so any reference data it reads comes through
			// this model's getters and the state rebuilt above.
			m_operatorQualificationManager.SetReferenceData(this);

			ReadSupportedAttributes 
                (refGroupMajorVersion);

		    // Runs last so each business object resolves its allocations against the fully
		    // reloaded reference data.
		    UpdateAllocationReferences();

			// The list was replaced at the start, so clearing it here drops anything added to it
			// while this refresh ran.
			m_missingDataTokenGroups.Clear();
		}

		/// <summary>
		/// Declaring the loop variable as BusinessObject casts each element; any exception,
		/// including a failed cast, ends the loop and is discarded, so objects after the failing
		/// one are not updated and the caller is not told.
		/// </summary>
		private void UpdateAllocationReferences()
		{
            try
            {
				foreach (BusinessObject bo in AllBusinessObjects)
				{
					bo.UpdateAllocationReferences(this);
				}
            }
            catch (Exception )
            {
                return;
            }
		}

	    /// <summary>
	    /// Returns false with token null when the named group is not available; otherwise the
	    /// group's own answer is returned.
	    /// </summary>
	    public bool GetTokenFromDataTokenGroup(string refgroupName, string tokenCode, out IDataToken token)
	    {
            token = null;
			IDataTokenReferenceGroup dataTokenGroup = GetCachedDataTokenGroup(refgroupName);
		    if (dataTokenGroup == null)
		    {
				return false;
		    }

		    return dataTokenGroup.GetTokenObject(tokenCode, out token);
	    }

        public bool IsOperatingPrimaryStatus(string statusCode)
        {
		    // An unknown status gives the "--?--" sentinel from GetPrimaryStatusGroup, so the
		    // answer is false.
		    return GetPrimaryStatusGroup(statusCode) == "OPERATING";
        }

	    public CodeDescriptionPair GetPrimaryStatusGroupCDP(string statusCode)
	    {
			// The group code, or "--?--" for an unknown status, is looked up as a description in
			// the STATUSGROUP code set; the category and type variants below do the same with
			// STATUSCATEGORY and STATUSTYPE.
			string code = GetPrimaryStatusGroup(statusCode);
			CodeDescriptionPair primaryStatusGroupCdp = null;
		    ConvertCodeToDescriptionAbbreviation("STATUSGROUP", code, out primaryStatusGroupCdp);
		    return primaryStatusGroupCdp;
	    }

		public CodeDescriptionPair GetPrimaryStatusCategoryCDP(string statusCode)
		{
			string code = GetPrimaryStatusCategory(statusCode);
			CodeDescriptionPair primaryStatusCategoryCdp = null;
			ConvertCodeToDescriptionAbbreviation("STATUSCATEGORY", code, out primaryStatusCategoryCdp);
			return primaryStatusCategoryCdp;
		}

		public CodeDescriptionPair GetPrimaryStatusTypeCDP(string statusCode)
		{
			string code = GetPrimaryStatusType(statusCode);
			CodeDescriptionPair primaryStatusTypeCdp = null;
			ConvertCodeToDescriptionAbbreviation("STATUSTYPE", code, out primaryStatusTypeCdp);
			return primaryStatusTypeCdp;
		}

	    public string GetPrimaryStatusGroup(string statusCode)
	    {
            // "--?--" is returned only when the status is absent from the dictionary; when it is
            // present, whatever GetAttributeValue writes is returned, because its result is not
            // checked. DateTime.MaxValue asks for the value in force at the latest possible time.
            string code = "--?--";
            lock (m_statusAttributes)
            {
                BusinessModelAttributeData statusData;
                if (m_statusAttributes.TryGetValue(statusCode, out statusData))
                {
                    statusData.GetAttributeValue(DateTime.MaxValue, "Group", out code);
                }
            }
            return code;
	    }

		public string GetPrimaryStatusCategory(string statusCode)
		{
			string code = "--?--";
			lock (m_statusAttributes)
			{
				BusinessModelAttributeData statusData;
				if (m_statusAttributes.TryGetValue(statusCode, out statusData))
				{
					statusData.GetAttributeValue(DateTime.MaxValue, "Category", out code);
				}
			}
			return code;
		}

        //  Returns false if there is no parent.
	    public bool GetParentStatusForPrimaryStatus(string statusCode, out string parentStatusCode)
	    {
            // False is returned when the PRIMARY group, the status token or its ParentStatus
            // attribute is missing, when the parent is empty or "--?--", or when the parent code
            // has no token in the same group; on that last path parentStatusCode still holds the
            // code that was read.
            parentStatusCode = "--?--";
		    try
		    {
				IDataTokenReferenceGroup dataTokenGroup = null;
				// Need state dataToken to determine the parent state.
				if (!GetDataTokenGroupForStatusClass("PRIMARY", out dataTokenGroup))
				{
					return false;
				}

			    IDataToken dataTokenForState = null;
				if (!dataTokenGroup.GetTokenObject(statusCode, out dataTokenForState))
				{
					return false;
				}

			    if (!dataTokenForState.GetAttributeValue("ParentStatus", out parentStatusCode))
			    {
				    return false;
			    }

			    if ((parentStatusCode == "") || (parentStatusCode == "--?--"))
			    {
				    return false;
			    }

				IDataToken bnDataToken = null;
				// The parent token is fetched only to prove it exists in the group; the token
				// itself is not used.
				if (!dataTokenGroup.GetTokenObject(parentStatusCode, out bnDataToken))
				{
					return false;
				}
		    }
		    catch (Exception e)
		    {
			    // Unexpected errors are asserted and traced, then rethrown to the caller, unlike
			    // the false returns above.
			    MMDebug.Assert (false, e.ToString());
			    MMTrace.TraceError("Error obtaining primary parent state: " + e.Message);
			    throw;
		    }

		    return true;
	    }

	    public string GetPrimaryStatusType(string statusCode)
	    {
            string code = "--?--";
            lock (m_statusAttributes)
            {
                BusinessModelAttributeData statusData;
                if (m_statusAttributes.TryGetValue(statusCode, out statusData))
                {
                    statusData.GetAttributeValue(DateTime.MaxValue, "Type", out code);
                }
            }
            return code;
	    }

	    public void GetPrimaryStatusCodesForStatusType(string statusTypeCode, out List<CodeDescriptionPair> states)
	    {
			// Each state is matched by looking up its type through GetPrimaryStatusType, so a
			// state missing from the status dictionary has type "--?--"; asking for "--?--" would
			// return such states.
			states = new List<CodeDescriptionPair>();

	        try
	        {
	            List<CodeDescriptionPair> allStates = null;
	            GetAllPrimaryStates(out allStates);

	            foreach (var state in allStates)
	            {
	                if (GetPrimaryStatusType(state.Code) == statusTypeCode)
                    {
                        states.Add(state);
                    }
	            }
	        }
	        catch (Exception e)
	        {
	            MMDebug.Assert(false);
	            MMTrace.TraceError("Error obtaining list of states for status type: " + e);
	        }
	    }

        void PopulateStatesAttributeHierarchy(long majorReferenceGroupVersion)
        {
            // A new dictionary is filled and then replaces the old one instead of being cleared.
            // Readers holding the old reference keep a consistent snapshot, but they lock a
            // different object than later readers.
            var statusAttributes = new Dictionary<string, BusinessModelAttributeData>();
			
            IReferenceGroup refGroupUntyped = null;

            IDataTokenReferenceGroup dataTokenGroupState = null;
			GetDataTokenGroupForStatusClass("PRIMARY", out dataTokenGroupState);
            // Without the PRIMARY group the dictionary is replaced by an empty one, so every
            // status lookup afterwards returns "--?--" or false.
            if (dataTokenGroupState == null)
            {
                MMDebug.Assert(false, "No STATUS reference group defined");
                m_statusAttributes = statusAttributes;
                return;
            }

            // A missing STATUSCATEGORY, STATUSTYPE or STATUSGROUP group leaves its variable null,
            // and that layer is skipped for every status below.
            IDataTokenReferenceGroup dataTokenGroupPsc = null;
            if (m_referenceDataStore.GetReferenceGroup(
				"DataTokenGroup",
                "STATUSCATEGORY",
                majorReferenceGroupVersion,
                out refGroupUntyped
                ))
            {
                dataTokenGroupPsc = refGroupUntyped as IDataTokenReferenceGroup;
            }

            IDataTokenReferenceGroup dataTokenGroupPst = null;
            if (m_referenceDataStore.GetReferenceGroup(
				"DataTokenGroup",
				"STATUSTYPE",
                majorReferenceGroupVersion,
                out refGroupUntyped
                ))
            {
                dataTokenGroupPst = refGroupUntyped as IDataTokenReferenceGroup;
            }

            IDataTokenReferenceGroup dataTokenGroupPsg = null;
            if (m_referenceDataStore.GetReferenceGroup(
				"DataTokenGroup",
				"STATUSGROUP",
                majorReferenceGroupVersion,
                out refGroupUntyped
                ))
            {
                dataTokenGroupPsg = refGroupUntyped as IDataTokenReferenceGroup;
            }


            var mainDataTokenList = new System.Collections.ArrayList();
            dataTokenGroupState.GetAllTokenObjects(ref mainDataTokenList);

            string hierarchyCode = "";
            BusinessModelAttributeData hierarchyAttributeData = null;
            IDataToken refDataToken = null;

            // Attributes are gathered in a fixed order: the status token first, then the category,
            // type and group tokens named by the values gathered so far. Each layer adds to the
            // same attribute object.
            foreach (IDataToken mainDataToken in mainDataTokenList)
            {
                hierarchyCode = mainDataToken.TokenCode;
                hierarchyAttributeData = new BusinessModelAttributeData();
                hierarchyAttributeData.Initialise(m_isLightWeightBusinessModel);
                ReadAttributesFromDataToken(mainDataToken, hierarchyAttributeData);


                // INHERIT ATTRIBUTES FROM THE PSC, PST AND PSG.
                
                {
                    string psc = "";
                    if (dataTokenGroupPsc != null
                        && (hierarchyAttributeData.GetAttributeValue(System.DateTime.MaxValue, "Category", out psc))
                        )
                    {
                        // The code read from the status, such as a Category value, must itself be
                        // a token in the matching group; otherwise that layer adds nothing.
                        if (dataTokenGroupPsc.GetTokenObject(psc, out refDataToken))
                        {
                            ReadAttributesFromDataToken(refDataToken, hierarchyAttributeData);
                        }
                    }
                }

                {
                    string pst = "";
                    if (dataTokenGroupPst != null
                        && (hierarchyAttributeData.GetAttributeValue(System.DateTime.MaxValue, "Type", out pst)))
                    {
                        if (dataTokenGroupPst.GetTokenObject(pst, out refDataToken))
                        {
                            ReadAttributesFromDataToken(refDataToken, hierarchyAttributeData);
                        }
                    }
                }

                {
                    string psg = "";
                    if (dataTokenGroupPsg != null
                        && (hierarchyAttributeData.GetAttributeValue(System.DateTime.MaxValue, "Group", out psg)))
                    {
                        if (dataTokenGroupPsg.GetTokenObject(psg, out refDataToken))
                        {
                            ReadAttributesFromDataToken(refDataToken, hierarchyAttributeData);
                        }
                    }
                }

                // If two tokens share a code, the later one replaces the earlier entry instead of
                // Add throwing.
                if (statusAttributes.ContainsKey(hierarchyCode))
                {
                    statusAttributes[hierarchyCode] = hierarchyAttributeData;
                }
                else
                {
                    statusAttributes.Add(hierarchyCode, hierarchyAttributeData);
                }
            }
            // The finished dictionary is published with one reference assignment, so readers never
            // see a half-built one.
            m_statusAttributes = statusAttributes;
        }


        // Returns false if the state has not been read from storage into business model.
        public bool GetStatusAttributeValue(
            string                  statusCode,
            string                  attributeValueName,
            out object              attributeValue
			)
        {
            attributeValue = null;
            // Returns false only when the status is not in the dictionary; otherwise the result of
            // the attribute lookup is passed through, with attributeValue null on the first
            // failure path.
            lock (m_statusAttributes)
            {
                BusinessModelAttributeData statusData;
                if (!m_statusAttributes.TryGetValue(statusCode, out statusData))
                {
                    return false;
                }
                return statusData.GetAttributeValue(DateTime.MaxValue, attributeValueName, out attributeValue);
            }
        }

        // Returns false if the state has not been read from storage into business model
        // OR if there is no attribute value for it.
        public bool GetStatusAttributeValue(
            string                  statusCode,
            string                  attributeValueName,
            out System.Drawing.Color attributeValue
			)
        {
            // Transparent is the value on the not-found path, so a caller that ignores the result
            // sees an invisible colour.
            attributeValue = Color.Transparent;
            lock (m_statusAttributes)
            {
                BusinessModelAttributeData statusData;
                if (!m_statusAttributes.TryGetValue(statusCode, out statusData))
                {
                    return false;
                }
                if ( ! statusData.GetAttributeValue(DateTime.MaxValue, attributeValueName, out attributeValue))
                {
                    return false;
                }
                // The alpha is forced to 255, so a stored colour such as ARGB (0, 255, 0, 0) is
                // returned as the opaque (255, 255, 0, 0).
                attributeValue = System.Drawing.Color.FromArgb(255, attributeValue);
            }
            return true;
        }

        /// <summary>
        /// Copies five kinds of token attributes (text, point sets, colour, date/time and numeric)
        /// into attributeData, setting for each name a default value and a data type tag; only text
        /// attributes can also carry an associated data token group.
        /// </summary>
        public void ReadAttributesFromDataToken(IDataToken token, BusinessModelAttributeData attributeData)
        {
            // text attributes.
            
			var textAttributes = new SortedList();
			var textAssocAttributes = new SortedList();
            token.GetTextAttributeValues(out textAttributes, out textAssocAttributes);

            string assocAttribName = "";

            for (int i = 0; i < textAttributes.Count; i++)
            {
                assocAttribName = textAttributes.GetKey(i).ToString();

                attributeData.SetDefaultAttributeValue(
                    textAttributes.GetKey(i).ToString(),
                    textAttributes.GetByIndex(i)
                    );
                attributeData.SetAttributeDataType(
                    textAttributes.GetKey(i).ToString(),
                    (int)DataTokenAttributeDefinition.DataType.Text
                    );

                // An associated group is recorded only for a text attribute whose name also
                // appears in the associated list returned by the token.
                if (textAssocAttributes.ContainsKey(assocAttribName))
                {
                    attributeData.SetAssociatedDataTokenGroup(assocAttribName, textAssocAttributes[assocAttribName].ToString());
                }

            }

            // point3d
            SortedList<string, SortedList<long, Point3D>> point3DAttributes = new SortedList<string, SortedList<long, Point3D>>();
            token.GetPoint3DAttributeValues(out point3DAttributes);
            // Each point attribute's value is the whole sorted list of points keyed by long,
            // stored as one default value tagged SetOfPoints.
            for (int i = 0; i < point3DAttributes.Count; i++)
            {
                attributeData.SetDefaultAttributeValue(
                    point3DAttributes.Keys[i].ToString(),
                    point3DAttributes[point3DAttributes.Keys[i]]
                    );
                attributeData.SetAttributeDataType(
                    point3DAttributes.Keys[i].ToString(),
                    (int)DataTokenAttributeDefinition.DataType.SetOfPoints
                    );
            }

            // colour
            token.GetColourAttributeValues(out textAttributes);
            // The textAttributes variable is reused as an out argument here and for date/time and
            // numeric values, so each call replaces the earlier contents.
            for (int i = 0; i < textAttributes.Count; i++)
            {
                attributeData.SetDefaultAttributeValue(
                    textAttributes.GetKey(i).ToString(),
                    textAttributes.GetByIndex(i)
                    );
                attributeData.SetAttributeDataType(
                    textAttributes.GetKey(i).ToString(),
                    (int)DataTokenAttributeDefinition.DataType.Colour
                    );
            }

            // datetime
            token.GetDateTimeAttributeValues(out textAttributes);
            for (int i = 0; i < textAttributes.Count; i++)
            {
                attributeData.SetDefaultAttributeValue(
                    textAttributes.GetKey(i).ToString(),
                    textAttributes.GetByIndex(i)
                    );
                attributeData.SetAttributeDataType(
                    textAttributes.GetKey(i).ToString(),
                    (int)DataTokenAttributeDefinition.DataType.DateTime
                    );
            }

            // numeric
            token.GetNumericAttributeValues(out textAttributes);
            for (int i = 0; i < textAttributes.Count; i++)
            {
                attributeData.SetDefaultAttributeValue(
                    textAttributes.GetKey(i).ToString(),
                    textAttributes.GetByIndex(i)
                    );
                attributeData.SetAttributeDataType(
                    textAttributes.GetKey(i).ToString(),
                    (int)DataTokenAttributeDefinition.DataType.Numeric
                    );
            }
        }

        /// <summary>
        /// Checks the EQUIPMENT, LOCATION and PERSON groups in turn and removes loaded objects
        /// whose Code is no longer a token code; if a group is not found, that dictionary is left
        /// unchanged, and if the version cannot be read nothing is removed.
        /// </summary>
        private void RemoveObjectsNotInReferenceData()
        {
            try
            {
                long refGroupMajorVersion = 0;
                if (CurrentMajorReferenceVersion(out refGroupMajorVersion) != ReferenceGroupRequestResult.RefGroupRequest.Success)
                {
                    return;
                }

				// Remove equipment objects not found in reference data.

				IReferenceGroup referenceGroup = null;
				var keys = new List<string>();
				var objectsToBeRemoved = new List<string>();

                if (m_referenceDataStore.GetReferenceGroup(
                "DataTokenGroup",
                "EQUIPMENT",
                refGroupMajorVersion,
                out referenceGroup))
                {
                    var dataTokenReferenceGroup =  referenceGroup as IDataTokenReferenceGroup;
                    // keys.Contains is a linear search, so each group check costs about objects
                    // times token codes, for example 2,000 objects against 5,000 codes is up to 10
                    // million comparisons.
                    dataTokenReferenceGroup.GetAllTokenCodes(out keys);

                    objectsToBeRemoved = new List<string>();
                    lock (m_equipmentBusinessObjects)
					{
						foreach (IBusinessObject equipmentBusinessObject in m_equipmentBusinessObjects.Values)
						{
							if (!keys.Contains(equipmentBusinessObject.Code))
							{
								objectsToBeRemoved.Add(equipmentBusinessObject.Code);
							}
						}
						// Codes are gathered first and removed in a second pass, because removing
						// from a Dictionary while enumerating its Values throws. Removal is by
						// Code, so only entries whose key equals the object's Code are removed.
						foreach (string removeKey in objectsToBeRemoved)
						{
							m_equipmentBusinessObjects.Remove(removeKey);
							MMTrace.TraceInformation(TraceCategory.All, "Removing EQUIPMENT " + removeKey + " from business model - not in reference data");
						}
					}
                }

                if (m_referenceDataStore.GetReferenceGroup(
                "DataTokenGroup",
                "LOCATION",
                refGroupMajorVersion,
                out referenceGroup))
                {

                    var dataTokenReferenceGroup =  referenceGroup as IDataTokenReferenceGroup;
                    dataTokenReferenceGroup.GetAllTokenCodes(out keys);
                    objectsToBeRemoved = new List<string>();
					lock (m_locationBusinessObjects)
					{
						foreach (IBusinessObject locationBusinessObject in m_locationBusinessObjects.Values)
						{
							if (!keys.Contains(locationBusinessObject.Code))
							{
								objectsToBeRemoved.Add(locationBusinessObject.Code);
							}
						}
						foreach (string removeKey in objectsToBeRemoved)
						{
							m_locationBusinessObjects.Remove(removeKey);
							MMTrace.TraceInformation(TraceCategory.All, "Removing LOCATION " + removeKey + " from business model - not in reference data");
						}
					}
                }

                if (m_referenceDataStore.GetReferenceGroup(
                "DataTokenGroup",
                "PERSON",
                refGroupMajorVersion,
                out referenceGroup))
                {

                    var dataTokenReferenceGroup =  referenceGroup as IDataTokenReferenceGroup;
                    dataTokenReferenceGroup.GetAllTokenCodes(out keys);
                    objectsToBeRemoved = new List<string>();
					lock (m_personBusinessObjects)
					{
						foreach (IBusinessObject personBusinessObject in m_personBusinessObjects.Values)
						{
							if (!keys.Contains(personBusinessObject.Code))
							{
								objectsToBeRemoved.Add(personBusinessObject.Code);
							}
						}
						foreach (string removeKey in objectsToBeRemoved)
						{
							m_personBusinessObjects.Remove(removeKey);
							MMTrace.TraceInformation(TraceCategory.All, "Removing PERSON " + removeKey + " from business model - not in reference data");
						}
					}
                }
            }
            catch (Exception )
            {
                throw ;
            }
        }

        /// <summary>
        /// Each object dictionary is locked only while its own objects re-read reference data, so
        /// the three locks are never held together; allocation references are rebuilt after all
        /// three.
        /// </summary>
        private void RefreshLoadedBusinessObjectsReferenceData()
        {
            MMTrace.TraceInformation("Updated business model reference data");

			lock (m_equipmentBusinessObjects)
			{
				foreach (IBusinessObject bo in m_equipmentBusinessObjects.Values)
				{
					bo.ReadReferenceData(m_referenceDataStore);
				}
			}
			lock (m_locationBusinessObjects)
			{
				foreach (IBusinessObject bo in m_locationBusinessObjects.Values)
				{
					bo.ReadReferenceData(m_referenceDataStore);
				}
			}
			lock (m_personBusinessObjects)
			{
				foreach (IBusinessObject bo in m_personBusinessObjects.Values)
				{
					bo.ReadReferenceData(m_referenceDataStore);
				}
			}

			UpdateAllocationReferences();
		}

        /// <summary>
        /// RefreshReferenceData runs first so model-level groups and status attributes are current
        /// before objects re-read theirs; objects are refreshed before removal, so ones about to be
        /// dropped are also refreshed; the processed events collection is rebuilt only after
        /// removal.
        /// </summary>
        void OnReferenceGroupMajorVersionPublished(long majorVersion, DateTime activationDate)
        {
            try
            {
                RefreshReferenceData();
                RefreshLoadedBusinessObjectsReferenceData();

                RemoveObjectsNotInReferenceData();
                ReconstructProcessedEventsCollection();

            	if (m_onBMReferenceGroupMajorVersionPublished != null)
				{
					// Each subscriber is started separately because BeginInvoke needs a delegate
					// with one target; no callback is given, so this method does not wait and
					// their results or errors are not seen here.
					foreach(OnReferenceGroupMajorVersionPublishedDelegate del in m_onBMReferenceGroupMajorVersionPublished.GetInvocationList())
					{
						del.BeginInvoke(majorVersion, activationDate, null, null);
					}
				}
            }
             catch (Exception e)
            {
                // Any failure in the steps above is asserted, traced and thrown to the publisher,
                // and subscribers are not notified.
                MMDebug.Assert(false, e.ToString());
                MMTrace.TraceError("Error processing pending business model events: " + e.Message);
                throw e; 
 
            }
        }

		/// <summary>
		/// Every business object and the shift roster manager add their processed events between
		/// the two dates into one dictionary, which is then copied into a new Hashtable for the
		/// caller; each object is cast to BusinessObject to reach GetProcessedEvents.
		/// </summary>
		public void GetProcessedEventsForSync(out Hashtable processedHashCodes, DateTime startDateTime, DateTime endDateTime)
		{
			var dictionary = new Dictionary<long, long>();

			foreach (IBusinessObject bo in AllBusinessObjects)
			{
				((BusinessObject)(bo)).GetProcessedEvents(ref dictionary, startDateTime, endDateTime);
			}

			m_shiftRosterManager.GetProcessedEvents(ref dictionary,startDateTime,endDateTime);

			processedHashCodes = new Hashtable(dictionary);
		}
    }

}
