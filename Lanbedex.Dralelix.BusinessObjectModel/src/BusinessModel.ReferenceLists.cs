/*
 * Turns cached reference data into display lists. Each list method resolves one group of data
 * tokens, either by name through GetCachedDataTokenGroup or by status class through
 * GetDataTokenGroupForStatusClass. It then copies the tokens into CodeDescriptionPair entries
 * holding code, default description and default abbreviation, sometimes filtering on a token
 * attribute or forcing a fixed order first. The out list is created before the lookup, so a
 * missing group normally yields an empty list. Exceptions are asserted, traced as critical errors
 * and rethrown; GetDataTokenCodesInReferenceGroup is the exception to this, reporting failure
 * through its bool result. The properties at the end expose configuration objects, batch-mode
 * state and a locked snapshot of the equipment dictionary that XML serialization can also write
 * back into.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;


namespace Lanbedex.Dralelix.BusinessObjectModel
{

    public partial class BusinessModel
        : IBusinessModel, IBusinessModelReader, IBusinessModelAsyncQueryStore, IComparable
    {
        #region IBusinessModelReader Methods

        /// <summary>
        /// Copies every token of the cached EQUIPMENT group into one CodeDescriptionPair each, in
        /// the order GetAllTokenObjects puts them into the ArrayList.
        /// </summary>
        public void GetAllEquipment( out List<CodeDescriptionPair> equipment )
        {
            // Assigned before any lookup so the caller always receives a list object; when the
            // group is not cached the method returns it empty instead of null.
            equipment = new List<CodeDescriptionPair>();

            try
            {
                // A null group counts as no data rather than as a failure: nothing is asserted or
                // traced and the empty list is returned.
                IDataTokenReferenceGroup referenceGroup = GetCachedDataTokenGroup( "EQUIPMENT" );
                if( referenceGroup != null )
                {
                    ArrayList dataTokens = new ArrayList();
                    // GetAllTokenObjects fills the ArrayList passed by reference; the foreach
                    // casts each element to IDataToken, so an element of another type would raise
                    // InvalidCastException and reach the catch below.
                    referenceGroup.GetAllTokenObjects( ref dataTokens );

                    foreach( IDataToken token in dataTokens )
                        equipment.Add( new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation ) );
                }
            }
            catch( System.Exception e )
            {
                // The assert stops debug builds at the failure, the trace records it in every
                // build, and the bare throw rethrows with the original stack so callers still
                // receive the exception.
                MMDebug.Assert( false, "Error reading EQUIPMENT reference data: " + e.ToString() );
                MMTrace.TraceError( TraceCategory.CriticalError, "Error reading EQUIPMENT reference data: " + e.ToString() );
                throw;
            }
        }

        /// <summary>
        /// Same pattern as GetAllEquipment over the EQUIPMENTMODEL group; these are the model codes
        /// that GetEquipment compares a token's Model attribute against.
        /// </summary>
        public void GetAllEquipmentModels( out List<CodeDescriptionPair> models )
        {
            models = new List<CodeDescriptionPair>();

            try
            {
                IDataTokenReferenceGroup referenceGroup = GetCachedDataTokenGroup( "EQUIPMENTMODEL" );
                if( referenceGroup != null )
                {
                    ArrayList dataTokens = new ArrayList();
                    referenceGroup.GetAllTokenObjects( ref dataTokens );

                    foreach( IDataToken token in dataTokens )
                        models.Add( new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation ) );
                }
            }
            catch( System.Exception e )
            {
                MMDebug.Assert( false, "Error reading EQUIPMENTMODEL reference data: " + e.ToString() );
                MMTrace.TraceError( TraceCategory.CriticalError, "Error reading EQUIPMENTMODEL reference data: " + e.ToString() );
                throw;
            }
        }

        /// <summary>
        /// Returns only the EQUIPMENT tokens whose Model attribute equals modelCode under ordinal
        /// string equality, so case or spacing differences exclude a token. With modelCode "M1", a
        /// token whose Model is "M1" is kept, while one with "m1" or no Model attribute is skipped.
        /// </summary>
        public void GetEquipment( string modelCode, out List<CodeDescriptionPair> equipment )
        {
            equipment = new List<CodeDescriptionPair>();

            try
            {
                IDataTokenReferenceGroup referenceGroup = GetCachedDataTokenGroup( "EQUIPMENT" );
                if( referenceGroup != null )
                {
                    ArrayList dataTokens = new ArrayList();
                    referenceGroup.GetAllTokenObjects( ref dataTokens );

                    string model = "";
                    foreach( IDataToken token in dataTokens )
                    {
                        // The && short-circuits, so the comparison runs only when
                        // GetAttributeValue reports the attribute is present; a token lacking
                        // Model is never added, even if modelCode is empty.
                        if( token.GetAttributeValue( "Model", out model ) && (model == modelCode) )
                        {
                            equipment.Add( new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation ) );
                        }
                    }
                }
            }
            catch( System.Exception e )
            {
                MMDebug.Assert( false, "Error reading EQUIPMENT reference data: " + e.ToString() );
                MMTrace.TraceError( TraceCategory.CriticalError, "Error reading EQUIPMENT reference data: " + e.ToString() );
                throw;
            }
        }

        /// <summary>
        /// Copies every token of the cached LOCATION group into the result, with the same
        /// empty-on-missing and rethrow-on-error behaviour as the other list methods.
        /// </summary>
        public void GetAllLocations( out List<CodeDescriptionPair> locations )
        {
            locations = new List<CodeDescriptionPair>();

            try
            {
                IDataTokenReferenceGroup referenceGroup = GetCachedDataTokenGroup( "LOCATION" );
                if( referenceGroup != null )
                {
                    ArrayList dataTokens = new ArrayList();
                    referenceGroup.GetAllTokenObjects( ref dataTokens );

                    foreach( IDataToken token in dataTokens )
                        locations.Add( new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation ) );
                }
            }
            catch( System.Exception e )
            {
                MMDebug.Assert( false, "Error reading LOCATION reference data: " + e.ToString() );
                MMTrace.TraceError( TraceCategory.CriticalError, "Error reading LOCATION reference data: " + e.ToString() );
                throw;
            }
        }

        /// <summary>
        /// Primary states are found by status class "PRIMARY" through
        /// GetDataTokenGroupForStatusClass, not by group name; if that leaves the group null the
        /// list comes back empty without any trace.
        /// </summary>
        public void GetAllPrimaryStates( out List<CodeDescriptionPair> states )
        {
            states = new List<CodeDescriptionPair>();

            try
            {
                IDataTokenReferenceGroup referenceGroup = null;
                GetDataTokenGroupForStatusClass( "PRIMARY", out referenceGroup );

                if( referenceGroup != null )
                {
                    ArrayList dataTokens = new ArrayList();
                    referenceGroup.GetAllTokenObjects( ref dataTokens );

                    foreach( IDataToken token in dataTokens )
                        states.Add( new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation ) );
                }
            }
            catch( System.Exception e )
            {
                MMDebug.Assert( false, "Error reading STATUS reference data: " + e.ToString() );
                MMTrace.TraceError( TraceCategory.CriticalError, "Error reading STATUS reference data: " + e.ToString() );
                throw;
            }
        }

        /// <summary>
        /// Copies every token of the SHIFTROSTER group; the group name and the ROSTER wording in
        /// the error text differ, so search for SHIFTROSTER when tracing the data source.
        /// </summary>
        public void GetAllRosters( out List<CodeDescriptionPair> rosters )
        {
            rosters = new List<CodeDescriptionPair>();

            try
            {
                IDataTokenReferenceGroup referenceGroup = GetCachedDataTokenGroup( "SHIFTROSTER" );

                if( referenceGroup != null )
                {
                    ArrayList dataTokens = new ArrayList();
                    referenceGroup.GetAllTokenObjects( ref dataTokens );

                    foreach( IDataToken token in dataTokens )
                        rosters.Add( new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation ) );
                }
            }
            catch( System.Exception e )
            {
                MMDebug.Assert( false, "Error reading ROSTER reference data: " + e.ToString() );
                MMTrace.TraceError( TraceCategory.CriticalError, "Error reading ROSTER reference data: " + e.ToString() );
                throw;
            }
        }

        /// <summary>
        /// Works like GetAllPrimaryStates but resolves the group for status class "REPAIR".
        /// </summary>
        public void GetAllRepairStates( out List<CodeDescriptionPair> states )
        {
            states = new List<CodeDescriptionPair>();

            try
            {
                IDataTokenReferenceGroup referenceGroup = null;
                GetDataTokenGroupForStatusClass( "REPAIR", out referenceGroup );

                if( referenceGroup != null )
                {
                    ArrayList dataTokens = new ArrayList();
                    referenceGroup.GetAllTokenObjects( ref dataTokens );

                    foreach( IDataToken token in dataTokens )
                        states.Add( new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation ) );
                }
            }
            catch( System.Exception e )
            {
                MMDebug.Assert( false, "Error reading STATUS reference data: " + e.ToString() );
                MMTrace.TraceError( TraceCategory.CriticalError, "Error reading REPAIRSTATUS reference data: " + e.ToString() );
                throw;
            }
        }

        /// <summary>
        /// GetAllLocationStates
        /// </summary>
        /// <param name="states"></param>
        public void GetAllLocationStates( string classificationCode, out List<CodeDescriptionPair> states )
        {
            // Follows a chain of lookups: classification token, then its ValidStatesActiveList
            // attribute naming an active list, then that list's codes in the LOCATIONSTATUS group,
            // then each code converted to a pair. A missing link at any stage asserts, traces and
            // returns the still-empty list without throwing; only exceptions are rethrown.
            states = new List<CodeDescriptionPair>();
            string strError = "";

            try
            {
                IDataTokenReferenceGroup groupClassification = GetCachedDataTokenGroup( "LOCATIONSTATUSCLASSIFICATION" );
                if( groupClassification == null )
                {
                    strError = "No LocationStatusClassification reference data defined";
                    MMDebug.Assert( false, strError );
                    MMTrace.TraceError( TraceCategory.CriticalError, strError );
                    return;
                }

                IDataToken dataToken = null;
                // classificationCode is the token code looked up in LOCATIONSTATUSCLASSIFICATION;
                // the null check below is how an unknown code is detected.
                groupClassification.GetTokenObject( classificationCode, out dataToken );
                if( dataToken == null )
                {
                    strError = "No data token defined for the " + classificationCode + " location status classification";
                    MMDebug.Assert( false, strError );
                    MMTrace.TraceError( TraceCategory.CriticalError, strError );
                    return;
                }
 
                string strSubsetBinding = "";
                // The attribute value is not a state itself but the name of an active list held by
                // the LOCATIONSTATUS group, which the next steps resolve.
                if( dataToken.GetAttributeValue( "ValidStatesActiveList", out strSubsetBinding ) == false )
                {
                    strError = "Location Status Subset attribute not defined for the Location Status Classification reference group";
                    MMDebug.Assert( false, strError );
                    MMTrace.TraceError( TraceCategory.CriticalError, strError );
                    return;
                }

                IDataTokenReferenceGroup groupState = GetCachedDataTokenGroup( "LOCATIONSTATUS" );
                if( groupState == null )
                {
                    strError = "No LocationStatus reference data defined";
                    MMDebug.Assert( false, strError );
                    MMTrace.TraceError( TraceCategory.CriticalError, strError );
                    return;
                }

                List<string> statesCodesSubset = null;
                // The active list yields state codes, and their order in statesCodesSubset is the
                // order the pairs are added to the result.
                if( groupState.GetActiveListContents( strSubsetBinding, out statesCodesSubset ) == false )
                {
                    strError = "Unable to obtain active list of location states";
                    MMDebug.Assert( false, strError );
                    MMTrace.TraceError( TraceCategory.CriticalError, strError );
                    return;
                }

                // Now convert each code in the subset to a display string.
                CodeDescriptionPair pair = null;
                foreach( string strStateCode in statesCodesSubset )
                {
                    // The conversion's outcome is not checked, so states receives one entry for
                    // every code in the subset, including codes the LOCATIONSTATUS group cannot
                    // describe.
                    ConvertCodeToDescriptionAbbreviation( "LOCATIONSTATUS", strStateCode, out pair );
                    states.Add( pair );
                }
            }
            catch( System.Exception e )
            {
                MMDebug.Assert( false, "Error reading LOCATION STATUS reference data: " + e.ToString() );
                MMTrace.TraceError( TraceCategory.CriticalError, "Error reading LOCATION STATUS reference data: " + e.ToString() );
                throw;
            }
        }

        /// <summary>
        /// GetAllDefinedLocationStatusClassifications
        /// </summary>
        /// <param name="classifications"></param>
        public void GetAllDefinedLocationStatusClassifications( out List<CodeDescriptionPair> classifications )
        {
            // Lists every classification code as a pair, giving the valid classificationCode
            // values that GetAllLocationStates accepts; a missing group asserts, traces and
            // returns an empty list.
            classifications = new List<CodeDescriptionPair>();
            string strError = "";

            try
            {
                IDataTokenReferenceGroup groupClassification = GetCachedDataTokenGroup( "LOCATIONSTATUSCLASSIFICATION" );
                if( groupClassification == null )
                {
                    strError = "No LocationStatusClassification reference data defined";
                    MMDebug.Assert( false, strError );
                    MMTrace.TraceError( TraceCategory.CriticalError, strError );
                    return;
                }

                List<string> classificationCodes = null;
                // Codes are taken with GetAllTokenCodes and then described one by one through
                // ConvertCodeToDescriptionAbbreviation, the same conversion GetAllLocationStates
                // uses for states.
                groupClassification.GetAllTokenCodes( out classificationCodes );

                // Now convert each code to a display string.
                CodeDescriptionPair pair = null;
                foreach( string strStateCode in classificationCodes )
                {
                    ConvertCodeToDescriptionAbbreviation( "LOCATIONSTATUSCLASSIFICATION", strStateCode, out pair );
                    classifications.Add( pair );
                }
            }
            catch( System.Exception e )
            {
                MMDebug.Assert( false, "Error reading LOCATION STATUS CLASSIFICATION reference data: " + e.ToString() );
                MMTrace.TraceError( TraceCategory.CriticalError, "Error reading LOCATION STATUS CLASSIFICATION reference data: " + e.ToString() );
                throw;
            }
        }

        /// <summary>
        /// Copies every token of the STATUSTYPE group by name, unlike the state lists above, which
        /// resolve their group by status class.
        /// </summary>
        public void GetAllPrimaryStatusTypes( out List<CodeDescriptionPair> statusTypes )
        {
            statusTypes = new List<CodeDescriptionPair>();

            try
            {
                IDataTokenReferenceGroup referenceGroup = GetCachedDataTokenGroup( "STATUSTYPE" );

                if( referenceGroup != null )
                {
                    ArrayList dataTokens = new ArrayList();
                    referenceGroup.GetAllTokenObjects( ref dataTokens );

                    foreach( IDataToken token in dataTokens )
                        statusTypes.Add( new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation ) );
                }
            }
            catch( System.Exception e )
            {
                MMDebug.Assert( false, "Error reading STATUSTYPE reference data: " + e.ToString() );
                MMTrace.TraceError( TraceCategory.CriticalError, "Error reading STATUSTYPE reference data: " + e.ToString() );
                throw;
            }
        }

        /// <summary>
        /// Returns the CYCLE status tokens with five known codes first in a fixed order and all
        /// other codes after them.
        /// </summary>
        public void GetAllCyclesStates( out List<CodeDescriptionPair> states )
        {
            states = new List<CodeDescriptionPair>();

            try
            {
                IDataTokenReferenceGroup referenceGroup = null;
                GetDataTokenGroupForStatusClass( "CYCLE", out referenceGroup );

                if( referenceGroup != null )
                {
                    ArrayList dataTokens = new ArrayList();
                    referenceGroup.GetAllTokenObjects( ref dataTokens );
                    // Keyed by TokenCode so the fixed-order steps below can find, emit and remove
                    // each known code in constant time.
                    Dictionary<string, IDataToken> allTokensDict = new Dictionary<string, IDataToken>();

                    foreach( IDataToken dataToken in dataTokens )
                    {
                        // When two tokens share a code, the first one enumerated is kept and later
                        // ones are dropped, so each code appears once in the result.
                        if( !allTokensDict.ContainsKey( dataToken.TokenCode ) )
                        {
                            allTokensDict.Add( dataToken.TokenCode, dataToken );
                        }
                    }

                    //the reference data is returning the tokens sorted in an alphabetical 
                    //order. For the cycle tokens we need to return the states in the following
                    //order: TRAVELLING_EMPTY, QUEUEING, LOADING, HAULING, QUEUE_AT_DUMP.
                    // We ignore the returned order and add these states explicitly first,
                    // followed by any remaining tokens.
                    {
                        //remove the TRAVELLING_EMPTY
                        IDataToken token = null;
                        // Each known code is emitted only if present and then removed so it is not
                        // repeated by the remainder loop. With tokens DELAY, HAULING, LOADING and
                        // TRAVELLING_EMPTY the result is TRAVELLING_EMPTY, LOADING, HAULING, then
                        // DELAY; QUEUEING and QUEUE_AT_DUMP are simply skipped.
                        if ( allTokensDict.ContainsKey( "TRAVELLING_EMPTY" ) )
                        {
                            token = allTokensDict["TRAVELLING_EMPTY"];
                            states.Add( new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation ) );
                            allTokensDict.Remove( "TRAVELLING_EMPTY" );
                        }

                        //remove QUEUEING
                        if ( allTokensDict.ContainsKey( "QUEUEING" ) )
                        {
                            token = allTokensDict["QUEUEING"];
                            states.Add( new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation ) );
                            allTokensDict.Remove( "QUEUEING" );
                        }

                        //remove LOADING
                        if ( allTokensDict.ContainsKey( "LOADING" ) )
                        {
                            token = allTokensDict["LOADING"];
                            states.Add( new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation ) );
                            allTokensDict.Remove( "LOADING" );
                        }

                        //remove HAULING
                        if ( allTokensDict.ContainsKey( "HAULING" ) )
                        {
                            token = allTokensDict["HAULING"];
                            states.Add( new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation ) );
                            allTokensDict.Remove( "HAULING" );
                        }

                        //remove the token "QUEUE_AT_DUMP"
                        if ( allTokensDict.ContainsKey( "QUEUE_AT_DUMP" ) )
                        {
                            token = allTokensDict["QUEUE_AT_DUMP"];
                            states.Add( new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation ) );
                            allTokensDict.Remove( "QUEUE_AT_DUMP" );
                        }

                        //now populate the rest of the tokens
                        foreach ( IDataToken remainingToken in allTokensDict.Values )
                        {
                            states.Add( new CodeDescriptionPair( remainingToken.TokenCode, remainingToken.DefaultDescription, remainingToken.DefaultAbbreviation ) );
                        }
                    }
                }
            }
            catch( System.Exception e )
            {
                MMDebug.Assert( false, "Error reading CYCLESTATUS reference data: " + e.ToString() );
                MMTrace.TraceError( TraceCategory.CriticalError, "Error reading CYCLESTATUS reference data: " + e.ToString() );
                throw;
            }
        }

        /// <summary>
        /// Copies every token of the PERSON group; GetAllPeopleByCrew reads the same group and
        /// narrows it by crew.
        /// </summary>
        public void GetAllPeople( out List<CodeDescriptionPair> people )
        {
            people = new List<CodeDescriptionPair>();

            try
            {
                IDataTokenReferenceGroup referenceGroup = GetCachedDataTokenGroup( "PERSON" );

                if( referenceGroup != null )
                {
                    ArrayList dataTokens = new ArrayList();
                    referenceGroup.GetAllTokenObjects( ref dataTokens );

                    foreach( IDataToken token in dataTokens )
                        people.Add( new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation ) );
                }
            }
            catch( System.Exception e )
            {
                MMDebug.Assert( false, "Error reading PEOPLE reference data: " + e.ToString() );
                MMTrace.TraceError( TraceCategory.CriticalError, "Error reading PEOPLE reference data: " + e.ToString() );
                throw;
            }
        }

        /// <summary>
        /// Keeps only PERSON tokens whose Crew attribute value equals crewCode under ordinal string
        /// equality; the CREW group read by GetAllCrews supplies the crew codes.
        /// </summary>
        public void GetAllPeopleByCrew( string crewCode, out List<CodeDescriptionPair> people )
        {
            people = new List<CodeDescriptionPair>();

            try
            {
                IDataTokenReferenceGroup referenceGroup = GetCachedDataTokenGroup( "PERSON" );

                if( referenceGroup != null )
                {
                    ArrayList dataTokens = new ArrayList();
                    referenceGroup.GetAllTokenObjects( ref dataTokens );
                    string teamOfPerson = "";

                    foreach( IDataToken token in dataTokens )
                    {
                        // The bool result is ignored, so the comparison below uses whatever value
                        // teamOfPerson holds after the call.
                        token.GetAttributeValue( "Crew", out teamOfPerson );
                        if( teamOfPerson == crewCode )
                        {
                            people.Add( new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation ) );
                        }
                    }
                }
            }
            catch( System.Exception e )
            {
                MMDebug.Assert( false, "Error reading PEOPLE reference data: " + e.ToString() );
                MMTrace.TraceError( TraceCategory.CriticalError, "Error reading PEOPLE reference data: " + e.ToString() );
                throw;
            }
        }

        /// <summary>
        /// GetDataTokenCodesInReferenceGroup
        /// </summary>
        /// <param name="dataTokenGroupName"></param>
        /// <param name="tokenCodes"></param>
        public bool GetDataTokenCodesInReferenceGroup( string dataTokenGroupName, out List<string> tokenCodes )
        {
            // Returns the codes of any named cached group, failing softly: a false result means
            // the group was not cached or reading it threw.
            tokenCodes = new List<string>();

            try
            {
                IDataTokenReferenceGroup referenceGroup = GetCachedDataTokenGroup( dataTokenGroupName );

                // A missing group yields false with an empty list, letting callers tell a missing
                // group apart from a group that exists with no tokens.
                if( referenceGroup == null )
                    return false;

                // Get all the data objects in this group
                ArrayList dataTokens = new ArrayList();
                referenceGroup.GetAllTokenObjects( ref dataTokens );

                foreach( IDataToken token in dataTokens )
                {
                    tokenCodes.Add( token.TokenCode );
                }
            }
            catch( System.Exception e )
            {
                MMDebug.Assert( false, "Error reading reference data: " + e.ToString() );
                MMTrace.TraceError( TraceCategory.CriticalError, "Error reading reference data: " + e.ToString() );
                // Unlike the list methods this swallows the exception and returns false;
                // tokenCodes may then hold the codes added before the failure.
                return false;
            }

            // True is returned even for an empty group, and duplicate codes are kept because the
            // list is not de-duplicated.
            return true;
        }

        /// <summary>
        /// Copies every token of the CREW group; these codes are what GetAllPeopleByCrew matches
        /// against a person's Crew attribute.
        /// </summary>
        public void GetAllCrews( out List<CodeDescriptionPair> crews )
        {
            crews = new List<CodeDescriptionPair>();

            try
            {
                IDataTokenReferenceGroup referenceGroup = GetCachedDataTokenGroup( "CREW" );

                if( referenceGroup != null )
                {
                    ArrayList dataTokens = new ArrayList();
                    referenceGroup.GetAllTokenObjects( ref dataTokens );

                    foreach( IDataToken token in dataTokens )
                        crews.Add( new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation ) );
                }
            }
            catch( System.Exception e )
            {
                MMDebug.Assert( false, "Error reading CREW reference data: " + e.ToString() );
                MMTrace.TraceError( TraceCategory.CriticalError, "Error reading CREW reference data: " + e.ToString() );
                throw;
            }
        }

        /// <summary>
        /// Splits the OPERATORROLE tokens into two lists by their RoleType attribute, keeping the
        /// group's order within each list.
        /// </summary>
        public void GetAllEquipmentRoles( out List<CodeDescriptionPair> equipmentPrimaryRoles, out List<CodeDescriptionPair> equipmentSecondaryRoles )
        {
            try
            {
                // Both out lists are created before the lookup, so a missing group returns two
                // empty lists; that case only asserts and writes no trace.
                equipmentPrimaryRoles = new List<CodeDescriptionPair>();
                equipmentSecondaryRoles = new List<CodeDescriptionPair>();
                IDataTokenReferenceGroup referenceGroup = GetCachedDataTokenGroup( "OPERATORROLE" );
                if( referenceGroup == null )
                {
                    MMDebug.Assert( false, "No role reference group defined" );
                    return;
                }

                ArrayList dataTokens = new ArrayList();
                referenceGroup.GetAllTokenObjects( ref dataTokens );

                if( dataTokens == null )
                {
                    MMDebug.Assert( false, "Unable to obtain operator roles." );
                }
                else
                {
                    string roleType = "";
                    CodeDescriptionPair codeDetails = null;
                    foreach( IDataToken token in dataTokens )
                    {
                        roleType = "";
                        token.GetAttributeValue( "RoleType", out roleType );

                        codeDetails = new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation );
                        // Only the exact, case-sensitive value "PRIMARY" selects the primary list;
                        // any other value, including an empty one, sends the role to the secondary
                        // list.
                        if( roleType == "PRIMARY" )
                        {
                            equipmentPrimaryRoles.Add( codeDetails );
                        }
                        else
                        {
                            equipmentSecondaryRoles.Add( codeDetails );
                        }
                    }
                }
            }
            catch( System.Exception e )
            {
                MMDebug.Assert( false, "Error reading ROLE reference data: " + e.ToString() );
                MMTrace.TraceError( TraceCategory.CriticalError, "Error reading ROLE reference data: " + e.ToString() );
                throw;
            }
        }

        /// <summary>
        /// GetAllLocationRoles
        /// </summary>
        /// <param name="locationRoles"></param>
        public void GetAllLocationRoles( out List<CodeDescriptionPair> locationRoles )
        {
            // Returns every OPERATORROLE token as one list with no split by RoleType; a missing
            // group asserts and returns an empty list without tracing.
            try
            {
                locationRoles = new List<CodeDescriptionPair>();
                IDataTokenReferenceGroup referenceGroup = GetCachedDataTokenGroup( "OPERATORROLE" );
                if( referenceGroup == null )
                {
                    MMDebug.Assert( false, "No role reference group defined" );
                    return;
                }

                ArrayList dataTokens = new ArrayList();
                referenceGroup.GetAllTokenObjects( ref dataTokens );

                if( dataTokens == null )
                {
                    MMDebug.Assert( false, "Unable to obtain operator roles." );
                }
                else
                {
                    string roleType = "";
                    CodeDescriptionPair codeDetails = null;
                    foreach( IDataToken token in dataTokens )
                    {
                        roleType = "";
                        token.GetAttributeValue( "RoleType", out roleType );

                        codeDetails = new CodeDescriptionPair( token.TokenCode, token.DefaultDescription, token.DefaultAbbreviation );
                        locationRoles.Add( codeDetails );
                    }
                }
            }
            catch( System.Exception e )
            {
                MMDebug.Assert( false, "Error reading ROLE reference data: " + e.ToString() );
                MMTrace.TraceError( TraceCategory.CriticalError, "Error reading ROLE reference data: " + e.ToString() );
                throw;
            }
        }

        /// <summary>
        /// Excluded from XML serialization of the model, so the loading configuration is not
        /// written out or read back.
        /// </summary>
        [XmlIgnore]
        public AssignEquipLoadingConfiguration AutomatedLoadingConfiguration
        {
            get 
            {
                return m_automatedLoadingConfiguration;
            }
        }

        /// <summary>
        /// Returns the queueing configuration field as is, with no copy, so callers share the
        /// instance the model holds.
        /// </summary>
        [XmlIgnore]
        public BMAutomatedQueueingConfiguration AutomatedQueueConfiguration
        {
            get
            {
                return m_automatedQueueingConfiguration;
            }
        }

        /// <summary>
        /// Reports whether the model is processing a batch, of either ordinary events or position
        /// events.
        /// </summary>
        [XmlIgnore]
        public bool BatchUpdateMode
        {
            get
            {
                // The state is read once so both comparisons test the same value even if the state
                // changes during the call.
                BusinessModelState modelState = this.GetCurrentBusinessModelState();
                return ( modelState == BusinessModelState.processingBatchOfEvents || modelState == BusinessModelState.processingBatchOfPositionEvents );
            }
        }

        [XmlIgnore]
        public IEventPacketFactory EventPacketFactory
        {
            // Exposes the factory field held by the model; XmlIgnore keeps it out of XML
            // serialization.
            get { return m_eventPacketFactory; }
        }

        /// <summary>
        /// Unlike the properties above this one has no XmlIgnore, so XmlSerializer reads the
        /// equipment objects through the getter and adds them through the setter.
        /// </summary>
        public BusinessObjectEquipment[] EquipmentBusinessObjects
        {
            get
            {
                // A null dictionary yields an empty array rather than null, so callers can iterate
                // without a check.
                if( m_equipmentBusinessObjects == null )
                    return new BusinessObjectEquipment[0];
                BusinessObjectEquipment[] listEquipment = null;

                // The copy is made under the dictionary's lock, giving callers a snapshot they can
                // use without holding the lock while others change the dictionary.
                lock( m_equipmentBusinessObjects )
                {
                    listEquipment = new BusinessObjectEquipment[ m_equipmentBusinessObjects.Count ];
                    m_equipmentBusinessObjects.Values.CopyTo( listEquipment, 0 );
                }
                return listEquipment;
            }
            set
            {
                // A null array is ignored and leaves the existing equipment unchanged.
                if( value == null )
                    return;

                int k;
                lock( m_equipmentBusinessObjects )
                {
                    if( value != null )
                    {
                        // Entries are merged into the dictionary, never cleared first. With
                        // existing code A and an incoming array holding A and B, A is traced as a
                        // duplicate and only B is added.
                        for( k = 0 ; k < value.GetLength( 0 ) ; k++ )
                        {
                            if( m_equipmentBusinessObjects.ContainsKey( value[ k ].Code ) )
                            {
                                // The existing object for the code is kept and the incoming one is
                                // discarded after the trace.
                                MMTrace.TraceError( TraceCategory.CriticalError, "Duplicate equipment object serialised in " + value[ k ].Code );
                            }
                            else
                            {
                                m_equipmentBusinessObjects.Add( value[ k ].Code, value[ k ] );
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
