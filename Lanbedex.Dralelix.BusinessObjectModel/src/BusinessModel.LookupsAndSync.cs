/*
 * Answers read-only questions from cached reference data (person and location codes, measures,
 * status classes, menus and property sheets), checks operator qualifications, shuts down the
 * model's timers and worker threads, and runs the synchronisation cycle of a lightweight business
 * model. Most lookups assign new empty lists to their out-parameters before doing any work, so an
 * early return gives callers an empty list rather than null. Some lookups trace and swallow
 * errors, while others rethrow them. For synchronisation, GetBMSyncRequest issues a request at
 * most every 20 seconds and BMSyncReceived queues incoming results under a lock.
 * ProcessBMSyncResultQueue later drains that queue and applies shift events and real-time states
 * to the matching business objects.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.Collections;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.Database;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.EventProcessors.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	public partial class BusinessModel : IBusinessModel, IBusinessModelReader, IBusinessModelAsyncQueryStore, IComparable
	{
		#region PublicMethods

        #region IBusinessModelReader

		/// <summary>
		/// Returns true only when the code is found in the cached PERSON token group. If the group
		/// is missing, the call on it throws, and the catch turns that into false instead of
		/// letting the exception out.
		/// </summary>
		public bool IsKnownPerson( string code )
		{
			try
			{
				IDataTokenReferenceGroup dtrg = GetCachedDataTokenGroup( "PERSON" );
				MMDebug.Assert( dtrg != null );
				IDataToken dt;
				// The token object itself is discarded; only the found flag is returned.
				return dtrg.GetTokenObject( code, out dt );
			}
			catch( System.Exception ex )
			{
				MMDebug.Assert( false );
				MMTrace.TraceError( "Error looking for known token code: " + ex.ToString() );
			}
			return false;
		}



		/// <summary>
		/// Returns true when the code's primary status group is exactly "DOWN". The comparison is
		/// case-sensitive, and any error during the lookup yields false.
		/// </summary>
		public bool IsPrimaryBreakDownState( string statusCode )
		{
			try
			{
				string classGroup = GetPrimaryStatusGroup( statusCode );

				return classGroup == "DOWN";
			}
			catch( System.Exception ex )
			{
				MMDebug.Assert( false );
				MMTrace.TraceError( "Error looking for known breakdown status code: " + ex.ToString() );
			}
			return false;
		}

		/// <summary>
		/// Works the same way as IsKnownPerson but looks in the LOCATION token group; errors and a
		/// missing group both give false.
		/// </summary>
		public bool IsKnownLocation( string code )
		{
			try
			{
				IDataTokenReferenceGroup dtrg = GetCachedDataTokenGroup( "LOCATION" );
				MMDebug.Assert( dtrg != null );
				IDataToken dt;
				return dtrg.GetTokenObject( code, out dt );
			}
			catch( System.Exception ex )
			{
				MMDebug.Assert( false );
				MMTrace.TraceError( "Error looking for known token code: " + ex.ToString() );
			}
			return false;
		}
		/// <summary>
		/// The unused object parameter matches the timer callback signature. The equipment values
		/// are copied under the lock so that the per-equipment calculations run without holding it;
		/// equipment added during a run is only picked up on a later run.
		/// </summary>
		private void CalculateTKPH( Object state )
		{
			try
			{
				BusinessObjectEquipment[] allEquipment = null;

				lock( m_equipmentBusinessObjects )
				{
					allEquipment = new BusinessObjectEquipment[ m_equipmentBusinessObjects.Values.Count ];
					m_equipmentBusinessObjects.Values.CopyTo( allEquipment, 0 );
				}

				// An exception from one equipment ends this run, so the equipment after it in the
				// array is skipped until the next call.
				foreach( BusinessObjectEquipment bo in allEquipment )
				{
					// DateTime.Now is read again for each item, so each equipment is calculated
					// against the moment it is reached, not one shared timestamp.
					bo.CalculateTKPHAveragePerHour( DateTime.Now );
					bo.CheckTKPHAlarm();
				}
			}
			catch( System.Exception ex )
			{
				MMDebug.Assert( false );
				MMTrace.TraceError( "Error calculating TKPH: " + ex.ToString() );
			}
		}
		/// <summary>
		/// Shutdown runs in a fixed order: the pulse timer stops, the state becomes closingDown,
		/// the TKPH timer stops, and then each polling worker is signalled and joined. Join blocks
		/// until that thread ends, so this call waits for in-flight work to finish. Any exception
		/// abandons the remaining steps, with only a debug assert to show it.
		/// </summary>
		public void CloseDownBusinessModel()
		{
			try
			{
				if( m_pulseTimer != null )
				{
					// Passing -1 for both due time and period is Timeout.Infinite, so no further
					// callbacks are scheduled; a callback that is already running can still
					// complete.
					m_pulseTimer.Change( -1, -1 );
				}

				SetCurrentBusinessModelState( BusinessModelState.closingDown );
				if( m_TKPHUpdateTimer != null )
				{
					m_TKPHUpdateTimer.Change( -1, -1 );
				}
				// The pair holds the thread as Key and its poller as Value. A null Key means no
				// thread was started, so nothing is stopped or joined.
				if( m_automatedShiftStartThread.Key != null )
				{
					m_automatedShiftStartThread.Value.StopPolling();
					m_automatedShiftStartThread.Key.Join();
				}
				if( m_shiftChangeMonitorThread.Key != null )
				{
					m_shiftChangeMonitorThread.Value.StopPolling();
					m_shiftChangeMonitorThread.Key.Join();
				}
				// All notification pollers are signalled here, before any of their threads are
				// joined below, so each thread has already been told to stop by the time it is
				// waited on.
				if( m_notificationThreadObjects != null )
				{
					foreach( BusinessModelNotificationThread thread in m_notificationThreadObjects )
					{
						thread.StopPolling();
					}
					m_notificationThreadObjects.Clear();
				}
				if( m_notificationWorkerThreads != null )
				{
					for( int i = 0; i < m_notificationWorkerThreads.Count; i++ )
					{
						( m_notificationWorkerThreads[ i ] as Thread ).Join();
						// Each slot is nulled after its thread has been joined and before the
						// whole list is cleared.
						m_notificationWorkerThreads[ i ] = null;
					}
					m_notificationWorkerThreads.Clear();
				}

				// The event processing workers follow the same pattern: signal every poller first,
				// then join every thread.
				foreach( BusinessModelProcessThread thread in m_eventProcessingWorkerThreadObjects )
				{
					thread.StopPolling();
				}

				m_eventProcessingWorkerThreadObjects.Clear();

				for( int j = 0; j < m_eventProcessingWorkerThreads.Count; j++ )
				{
					( m_eventProcessingWorkerThreads[ j ] as Thread ).Join();
					m_eventProcessingWorkerThreads[ j ] = null;
				}
				m_eventProcessingWorkerThreads.Clear();
			}
			catch
			{
				MMDebug.Assert( false );
			}
		}

		/// <summary>
		/// A blank or whitespace-only list name builds the result from every token code in the
		/// group; any other name reads that active list from the group. An unknown group gives an
		/// empty list and a warning, and an unknown active list gives an empty list. A null list
		/// name makes Trim throw, and that exception is traced and rethrown.
		/// </summary>
		public void GetActiveListContents( string dataTokenGroupName,
			string activeListName,
			out List<CodeDescriptionPair> contents )
		{
			contents = new List<CodeDescriptionPair>();

			try
			{
				IDataTokenReferenceGroup dtrf = GetCachedDataTokenGroup( dataTokenGroupName );
				if( dtrf == null )
				{
					MMTrace.TraceWarning( TraceCategory.generalError, "Unable to load data token group " + dataTokenGroupName );
					return;
				}

				if( activeListName.Trim() == "" )
				{
					// create one from the tokens themselves
					ArrayList listOfTokenCodes;
					dtrf.GetAllTokenCodes( out listOfTokenCodes );

					foreach( string tokenCode in listOfTokenCodes )
					{
						CodeDescriptionPair cdp;
						// Each code is turned into a code, description and abbreviation triple for
						// the same group.
						ConvertCodeToDescriptionAbbreviation( dataTokenGroupName, tokenCode, out cdp );
						contents.Add( cdp );
					}
				}
				else
				{
					SortedList listOfTokenCodes = new SortedList();
					// SortedList keys enumerate in sorted order, so this branch returns pairs
					// ordered by token code.
					if( dtrf.GetActiveListContents( activeListName, ref listOfTokenCodes ) )
					{
						contents = new List<CodeDescriptionPair>();
						CodeDescriptionPair cdp;
						foreach( string tokenCode in listOfTokenCodes.Keys )
						{
							ConvertCodeToDescriptionAbbreviation( dataTokenGroupName, tokenCode, out cdp );
							contents.Add( cdp );
						}
					}
				}
			}
			catch( System.Exception ex )
			{
				MMTrace.TraceError( TraceCategory.generalError, "Error obtaining valid data token group contents: " + ex.ToString() );
				MMDebug.Assert( false, "Error obtaining valid data token group contents: " + ex.ToString() );
				throw;
			}
		}

		/// <summary>
		/// Reads the main menu names from MainMenuGroup at the current major reference version. A
		/// failed version lookup, a missing group or a group of the wrong kind all leave the list
		/// empty. Exceptions are traced but not rethrown.
		/// </summary>
		public void GetSupportedMainMenuDefinitions( out List<string> mainMenus )
		{
			mainMenus = new List<string>();

			try
			{
				long latestVersion = 0;

				// Anything other than Success means there is no version to query, so the empty
				// list is returned.
				if( CurrentMajorReferenceVersion( out latestVersion ) != ReferenceGroupRequestResult.RefGroupRequest.Success )
					return;

				IReferenceGroup mainMenuReferenceGroup = null;

				if( !m_referenceDataStore.GetReferenceGroup( "MainMenuGroup", // group name 
					"MainMenuGroup", // group description 
					latestVersion, out mainMenuReferenceGroup ) )
				{
					return;
				}

				// The group found under this name must implement IMainMenuItemReferenceGroup; any
				// other type triggers a debug assert and returns an empty list.
				IMainMenuItemReferenceGroup mainMenuGroup = mainMenuReferenceGroup as
					IMainMenuItemReferenceGroup;

				if( mainMenuGroup == null )
				{
					MMDebug.Assert( false );
					return;
				}

				// The list is replaced with whatever list the group outputs, not added to.
				mainMenuGroup.GetAllMainMenuNames( out mainMenus );

			}
			catch( System.Exception ex )
			{
				MMTrace.TraceError( TraceCategory.generalError, "Error obtaining main menu definitions: " + ex.ToString() );
				MMDebug.Assert( false, "Error obtaining main menu definitions: " + ex.ToString() );
			}
		}

		/// <summary>
		/// Uses the same version and group lookup as GetSupportedMainMenuDefinitions, then copies
		/// the untyped names into a typed list. A non-string element would throw during the
		/// foreach; that is traced and swallowed, leaving only the names copied before it.
		/// </summary>
		public void GetSupportedPropertySheets( out List<string> propertySheetNames )
		{
			propertySheetNames = new List<string>();

			try
			{
				long latestVersion = 0;

				if( CurrentMajorReferenceVersion( out latestVersion ) != ReferenceGroupRequestResult.RefGroupRequest.Success )
					return;

				IReferenceGroup mainMenuReferenceGroup = null;

				if( !m_referenceDataStore.GetReferenceGroup( "PropertySheetDefinitionGroup", // group name 
					"PropertySheetDefinitionGroup", // group description 
					latestVersion, out mainMenuReferenceGroup ) )
				{
					return;
				}

				IPropertySheetReferenceGroup propSheetReferenceGroup =
					mainMenuReferenceGroup as IPropertySheetReferenceGroup;

				if( propSheetReferenceGroup == null )
				{
					MMDebug.Assert( false );
					return;
				}

				ArrayList names = new ArrayList();

				propSheetReferenceGroup.GetPropertySheetNames( out names );

				foreach( string name in names )
				{
					propertySheetNames.Add( name );
				}



			}
			catch( System.Exception ex )
			{
				MMTrace.TraceError( TraceCategory.generalError, "Error obtaining property sheet definitions: " + ex.ToString() );
				MMDebug.Assert( false, "Error obtaining proeprty sheet definitions: " + ex.ToString() );
			}

		}

		/// <summary>
		/// Wraps each class name from the string overload into a pair whose code, description and
		/// abbreviation are all that name. Exceptions from the string overload propagate, because
		/// that overload rethrows.
		/// </summary>
		public void GetStatusClassification( out List<CodeDescriptionPair> exclusiveClassifications,
			out List<CodeDescriptionPair> nonExclusiveClassifications )
		{
			exclusiveClassifications = new List<CodeDescriptionPair>();
			nonExclusiveClassifications = new List<CodeDescriptionPair>();

			List<string> exclusive = null;
			List<string> nonExclusive = null;

			GetStatusClassification( out exclusive, out nonExclusive );

			if( exclusive != null )
			{
				foreach( string excl in exclusive )
				{
					exclusiveClassifications.Add( new CodeDescriptionPair( excl, excl, excl ) );
				}
			}
			if( nonExclusive != null )
			{
				foreach( string nonEx in nonExclusive )
				{
					nonExclusiveClassifications.Add( new CodeDescriptionPair( nonEx, nonEx, nonEx ) );
				}
			}
		}
		/// <summary>
		/// Sorts the class names from the status definition into exclusive and non-exclusive lists,
		/// then adds the built-in classes that are absent. Example: a definition with PRIMARY
		/// marked exclusive and MAINT non-exclusive gives exclusive [PRIMARY, CYCLE] and
		/// non-exclusive [MAINT, NCF]. With no definition at all, the result is exclusive [PRIMARY,
		/// CYCLE] and non-exclusive [NCF].
		/// </summary>
		public void GetStatusClassification( out List<string> exclusiveClassifications,
			out List<string> nonExclusiveClassifications )
		{
			exclusiveClassifications = new List<string>();
			nonExclusiveClassifications = new List<string>();

			try
			{
				IStatusClassDefinition scd = null;
				m_statusClassDefinitionReferenceGroup.GetStatusDefinition( out scd );

				if( scd != null )
				{
					List<string> statusClassNames = null;
					scd.GetAllStatusClassNames( out statusClassNames );
					foreach( string statusClassName in statusClassNames )
					{
						if( scd.IsStatusClassExclusive( statusClassName ) )
						{
							exclusiveClassifications.Add( statusClassName );
						}
						else
						{
							nonExclusiveClassifications.Add( statusClassName );
						}
					}
				}
				// Built-in classes are appended after the defined ones. Contains is
				// case-sensitive, so "primary" would not stop "PRIMARY" from being added.
				if( !exclusiveClassifications.Contains( "PRIMARY" ) )
				{
					exclusiveClassifications.Add( "PRIMARY" );
				}
				if( !exclusiveClassifications.Contains( "CYCLE" ) )
				{
					exclusiveClassifications.Add( "CYCLE" );
				}
				if( !nonExclusiveClassifications.Contains( "NCF" ) )
				{
					nonExclusiveClassifications.Add( "NCF" );
				}
			}
			catch( System.Exception ex )
			{
				MMDebug.Assert( false, ex.ToString() );
				throw;
			}
		}

		public bool DoesShiftStartEventExistAtGivenTime( DateTime shiftStartTime,
			char rosterCode,
			int shiftNumber )
		{
			try
			{
				// Delegates to the shift roster manager; any exception triggers a debug assert and
				// is rethrown to the caller.
				return m_shiftRosterManager.DoesShiftStartEventExistAtGivenTime( shiftStartTime,
					rosterCode, shiftNumber );
			}
			catch( System.Exception ex )
			{
				MMDebug.Assert( false, ex.ToString() );
				throw;
			}
		}

		/// <summary>
		/// Keeps only MEASURE tokens whose LocationMeasure attribute exists and equals exactly 1.0.
		/// A missing attribute, or a value such as 0.0 or 2.0, leaves the token out.
		/// </summary>
		public void GetAllLocationMeasures( out List<CodeDescriptionPair> measures )
		{
			measures = new List<CodeDescriptionPair>();
			try
			{
				IDataTokenReferenceGroup measureGroup = GetCachedDataTokenGroup( "MEASURE" );
				if( measureGroup == null )
					return;

				ArrayList arlTokens = new ArrayList();
				measureGroup.GetAllTokenObjects( ref arlTokens );

				string measureDescription = "";
				string measureAbbreviation = "";
				double measureAttribute = 0.0;

				foreach( IDataToken token in arlTokens )
				{
					if( token.GetAttributeValue( "LocationMeasure", out measureAttribute ) &&
						measureAttribute == 1.0 )
					{
						token.GetTokenDescription( LocalMachineInformation.CurrentCulture, out measureDescription );
						token.GetTokenAbbreviation( LocalMachineInformation.CurrentCulture, out measureAbbreviation );
						measures.Add( new CodeDescriptionPair( token.TokenCode, measureDescription, measureAbbreviation ) );
					}
				}
			}
			catch( System.Exception ex )
			{
				MMTrace.TraceError( TraceCategory.generalError, "Error obtaining location measures: " + ex.ToString() );
				MMDebug.Assert( false );
				throw;
			}
		}

		/// <summary>
		/// Unlike the location and person lookups, a missing EquipmentMeasure attribute defaults to
		/// 1.0. A token is therefore dropped only when the attribute is present and not 1.0; for
		/// example, absent means included and 0.0 means excluded.
		/// </summary>
		public void GetAllEquipmentMeasures( out List<CodeDescriptionPair> measures )
		{
			measures = new List<CodeDescriptionPair>();
			try
			{
				IDataTokenReferenceGroup measureGroup = GetCachedDataTokenGroup( "MEASURE" );
				if( measureGroup == null )
					return;

				ArrayList arlTokens = new ArrayList();
				measureGroup.GetAllTokenObjects( ref arlTokens );

				string measureDescription = "";
				string measureAbbreviation = "";
				double measureAttribute = 0.0;

				foreach( IDataToken token in arlTokens )
				{
					if( !token.GetAttributeValue( "EquipmentMeasure", out measureAttribute ) )
						measureAttribute = 1.0;

					if( measureAttribute == 1.0 )
					{
						token.GetTokenDescription( LocalMachineInformation.CurrentCulture, out measureDescription );
						token.GetTokenAbbreviation( LocalMachineInformation.CurrentCulture, out measureAbbreviation );
						measures.Add( new CodeDescriptionPair( token.TokenCode, measureDescription, measureAbbreviation ) );
					}
				}
			}
			catch( System.Exception ex )
			{
				MMTrace.TraceError( TraceCategory.generalError, "Error obtaining equipment measures: " + ex.ToString() );
				MMDebug.Assert( false );
				throw;
			}
		}

		/// <summary>
		/// Uses the same rule as location measures, but on the PersonMeasure attribute: it must be
		/// present and equal exactly 1.0. Errors are traced and rethrown.
		/// </summary>
		public void GetAllPeopleMeasures( out List<CodeDescriptionPair> measures )
		{
			measures = new List<CodeDescriptionPair>();
			try
			{
				IDataTokenReferenceGroup measureGroup = GetCachedDataTokenGroup( "MEASURE" );
				if( measureGroup == null )
					return;

				ArrayList arlTokens = new ArrayList();
				measureGroup.GetAllTokenObjects( ref arlTokens );

				string measureDescription = "";
				string measureAbbreviation = "";
				double measureAttribute = 0.0;

				foreach( IDataToken token in arlTokens )
				{
					if( token.GetAttributeValue( "PersonMeasure", out measureAttribute ) &&
						measureAttribute == 1.0 )
					{
						token.GetTokenDescription( LocalMachineInformation.CurrentCulture, out measureDescription );
						token.GetTokenAbbreviation( LocalMachineInformation.CurrentCulture, out measureAbbreviation );
						measures.Add( new CodeDescriptionPair( token.TokenCode, measureDescription, measureAbbreviation ) );
					}
				}
			}
			catch( System.Exception ex )
			{
				MMTrace.TraceError( TraceCategory.generalError, "Error obtaining location measures: " + ex.ToString() );
				MMDebug.Assert( false );
				throw;
			}
		}

		public bool CalculateTimeWindowForChangeNotifications
		{
			get
			{
				return m_calculateTimeWindowForChangeNotifications;
			}
			set
			{
				m_calculateTimeWindowForChangeNotifications = value;
			}
		}

		/// <summary>
		/// The non-null check runs only as a debug assert; in other builds a null configuration is
		/// returned as it is.
		/// </summary>
		public BMAutomatedQueueingConfiguration AutomatedQueueingConfiguration
		{
			get
			{
				MMDebug.Assert( m_automatedQueueingConfiguration != null );
				return m_automatedQueueingConfiguration;
			}
		}

		/// <summary>
		/// Delegates entirely to the shift roster manager, with no exception handling, so any error
		/// reaches the caller.
		/// </summary>
		public void GetShiftEvents( DateTime startDateTime,
			DateTime endDateTime,
			out List<ShiftStartBusinessEvent> shiftStartEvents,
			out List<ShiftEndBusinessEvent> shiftEndEvents )
		{
			shiftStartEvents = null;
			shiftEndEvents = null;
			m_shiftRosterManager.GetAllShiftChangeEvents( startDateTime, endDateTime,
				out shiftStartEvents, out shiftEndEvents );
		}


		/// <summary>
		/// Discards the alarm flag from the full check for callers that only need to know about
		/// qualification and override.
		/// </summary>
		public void CheckOperatorQualification( string personCode, string roleCode, string equipmentCode,
			out bool isQualified, out bool canOverride )
		{
			bool raiseAlarmOnOverride = false;

			CheckOperatorQualification( personCode, roleCode, equipmentCode,
				out isQualified, out canOverride, out raiseAlarmOnOverride );
		}

		/// <summary>
		/// Places each valid primary and secondary role of the equipment into exactly one of three
		/// lists within its own set: qualified, unqualified but overridable, or unqualified and not
		/// overridable. If the equipment code is unknown, all six lists are returned empty. Each
		/// role check looks the equipment up again.
		/// </summary>
		public void GetQualifiedRoles( string personCode, string equipmentCode,
			out List<CodeDescriptionPair> qualifiedPrimaryRoles,
			out List<CodeDescriptionPair> qualifiedSecondaryRoles,
			out List<CodeDescriptionPair> unQualifiedOverrideablePrimaryRoles,
			out List<CodeDescriptionPair> unQualifiedOverrideableSeondaryRoles,
			out List<CodeDescriptionPair> unQualifiedNonoverrideablePrimaryRoles,
			out List<CodeDescriptionPair> unQualifiedNonoverrideableSeondaryRoles )
		{
			qualifiedPrimaryRoles = new List<CodeDescriptionPair>();
			qualifiedSecondaryRoles = new List<CodeDescriptionPair>();
			unQualifiedNonoverrideablePrimaryRoles = new List<CodeDescriptionPair>();
			unQualifiedNonoverrideableSeondaryRoles = new List<CodeDescriptionPair>();
			unQualifiedOverrideablePrimaryRoles = new List<CodeDescriptionPair>();
			unQualifiedOverrideableSeondaryRoles = new List<CodeDescriptionPair>();

			try
			{
				// get the equipment concerned
				IBusinessObjectEquipment boe = null;
				if( !GetBusinessObject( equipmentCode,
					ref boe ) )
				{
					return;
				}

				List<CodeDescriptionPair> primaryRoles;
				List<CodeDescriptionPair> secondaryRoles;

				// The roles checked are those the equipment reports as valid, so a role it does
				// not report never appears in any output list.
				boe.GetValidRoles( out primaryRoles, out secondaryRoles );

				bool isQualified = false;
				bool canOverride = false;

				foreach( CodeDescriptionPair cap in primaryRoles )
				{
					CheckOperatorQualification( personCode, cap.Code, equipmentCode,
						out isQualified, out canOverride );

					if( isQualified )
					{
						qualifiedPrimaryRoles.Add( cap );
					}
					else
					{
						if( canOverride )
						{
							unQualifiedOverrideablePrimaryRoles.Add( cap );
						}
						else
						{
							unQualifiedNonoverrideablePrimaryRoles.Add( cap );
						}
					}
				}
				foreach( CodeDescriptionPair cap in secondaryRoles )
				{
					CheckOperatorQualification( personCode, cap.Code, equipmentCode,
						out isQualified, out canOverride );

					if( isQualified )
					{
						qualifiedSecondaryRoles.Add( cap );
					}
					else
					{
						if( canOverride )
						{
							unQualifiedOverrideableSeondaryRoles.Add( cap );
						}
						else
						{
							unQualifiedNonoverrideableSeondaryRoles.Add( cap );
						}
					}
				}
			}
			catch( System.Exception ex )
			{
				MMDebug.Assert( false, ex.ToString() );
				MMTrace.TraceError( TraceCategory.generalError, "Error checking operator qualifications: " + ex.ToString() );
				throw;
			}
		}

		/// <summary>
		/// Starts from unqualified, not overridable, and alarm on override, and returns those
		/// defaults if the equipment or its model cannot be found. The qualification is looked up
		/// by equipment model code, not by equipment code, so all units of one model share the same
		/// rules.
		/// </summary>
		public void CheckOperatorQualification( string personCode, string roleCode, string equipmentCode,
			out bool isQualified, out bool canOverride, out bool raiseAlarmOnOverride )
		{
			isQualified = false;
			canOverride = false;
			raiseAlarmOnOverride = true;
			try
			{
				// get the equipment concerned
				IBusinessObjectEquipment boe = null;
				if( !GetBusinessObject( equipmentCode, ref boe ) )
				{
					return;
				}

				CodeDescriptionPair equipmentModel = boe.GetEquipmentModel();
				if( equipmentModel == null )
				{
					return;
				}
				BMOperatorQualificationManager.QualificationResult result;

				result = m_operatorQualificationManager.CheckQualification(
					equipmentModel.Code,
					personCode,
					roleCode );

				// Example: unqualifiedAllowOverrideWithNoAlarm gives isQualified false,
				// canOverride true and raiseAlarmOnOverride false. A result value not matched by
				// any case keeps the defaults.
				switch( result )
				{
					case BMOperatorQualificationManager.QualificationResult.qualified:
					{
						isQualified = true;
						break;
					}
					case BMOperatorQualificationManager.QualificationResult.unqualifiedAllowOverrideWithAlarm:
					{
						canOverride = true;
						break;
					}
					case BMOperatorQualificationManager.QualificationResult.unqualifiedAllowOverrideWithNoAlarm:
					{
						canOverride = true;
						raiseAlarmOnOverride = false;
						break;
					}
					case BMOperatorQualificationManager.QualificationResult.unqualified:
					{
						break;
					}
				}
			}
			catch( System.Exception ex )
			{
				MMDebug.Assert( false, ex.ToString() );
				MMTrace.TraceError( TraceCategory.generalError, "Error checking operator qualifications: " + ex.ToString() );
				throw;
			}
		}

		public BusinessModelAttributeData SysAttr
		{
			get
			{
				return m_systemLevelAttributes;
			}
			set
			{
				m_systemLevelAttributes = value;
			}
		}

		/// <summary>
		/// Builds the pairs for TKPH, TONKM and MichRealSiteTKPH, in that fixed order, and keeps
		/// each one that also appears among the equipment measures. Whether it matches depends on
		/// how CodeDescriptionPair compares for equality in Contains. Errors are swallowed after a
		/// debug assert, and the list keeps any entries added before the error.
		/// </summary>
		public void GetDefinedTonneKilometreMeasureCodes(out List<CodeDescriptionPair> measureCodes)
		{
			measureCodes = new List<CodeDescriptionPair>();

			try
			{
				List<CodeDescriptionPair> measuresList;
				GetAllEquipmentMeasures(out measuresList);

				CodeDescriptionPair measureCDP = null;
				ConvertCodeToDescriptionAbbreviation("MEASURE", "TKPH", out measureCDP);
				if (measuresList.Contains(measureCDP))
				{
					measureCodes.Add(measureCDP);
				}

				ConvertCodeToDescriptionAbbreviation("MEASURE", "TONKM", out measureCDP);
				if (measuresList.Contains(measureCDP))
				{
					measureCodes.Add(measureCDP);
				}

                ConvertCodeToDescriptionAbbreviation("MEASURE", "MichRealSiteTKPH", out measureCDP);
                if (measuresList.Contains(measureCDP))
                {
                    measureCodes.Add(measureCDP);
                }
			}
			catch (System.Exception ex)
			{
				MMDebug.Assert(false, ex.ToString());
			}
		}

		/// <summary>
		/// The getter copies the dictionary under the lock, so callers can enumerate or serialise
		/// the copy without holding it. The setter replaces the field with a new Dictionary copied
		/// from the value, and a null value throws from the Dictionary constructor.
		/// </summary>
		public SerializableDictionary<long,long> Rejects
		{
			get
			{
				SerializableDictionary<long, long> rejectedEventKeys;

				lock (m_rejectedEventKeys)
				{
					rejectedEventKeys = new SerializableDictionary<long, long>(m_rejectedEventKeys);
				}

				return rejectedEventKeys;
			}
			set
			{ 
				m_rejectedEventKeys = new Dictionary<long, long>(value); 
			}
		}
		#endregion IBusinessModelReader

        #region IBusinessModelAsyncQueryStore
		/// <summary>
		/// Produces a request only for a lightweight model, and only once 20 seconds have passed
		/// since the last request. The out request is always a new object, even when false is
		/// returned. Example: after a request at 10:00:00, a call at 10:00:15 returns false and a
		/// call at 10:00:21 returns true.
		/// </summary>
		public bool GetBMSyncRequest(out BMSyncRequest request)
		{
			request = new BMSyncRequest(DateTime.Now);

			if(!this.m_isLightWeightBusinessModel)
			{
				return false;
			}

			// sync every 20 seconds
			if (DateTime.Now < m_lastSyncTime.AddSeconds(20))
			{
				return false;
			}

			// The request identifies this model by the general services' equipment code, as a haul
			// unit, together with this model's client id.
			BusinessObjectId id = new BusinessObjectId(m_genServices.EquipmentCode,
				BusinessObjectType.haulUnit);

			request.RequestingBusinessObject = id;
			request.ClientID = this.BMClientId;

			// The timestamp moves only when a request is actually produced, so the 20-second
			// window is measured from the last request issued.
			m_lastSyncTime = DateTime.Now;

			return true;
		}
		/// <summary>
		/// Wraps a successful BMSyncRequest in an AsyncBusinessModelSynchronisation. Any exception
		/// triggers a debug assert and gives false with a null request.
		/// </summary>
		public bool GetBMSyncRequest(out IAsyncBusinessModelSynchronisation request)
		{
			request = null;

			BMSyncRequest syncRequest = null;

			try
			{
				if (m_isLightWeightBusinessModel && GetBMSyncRequest(out syncRequest))
				{
					request = new AsyncBusinessModelSynchronisation(DateTime.Now, syncRequest, null);
					return true;
				}
			}
			catch (System.Exception ex)
			{
				MMDebug.Assert(false, ex.ToString());
			}
			return false;
		}
		/// <summary>
		/// Only queues the result under the lock; all applying is left to ProcessBMSyncResultQueue,
		/// so this call stays short.
		/// </summary>
		public void BMSyncReceived(BMSyncResult result)
		{
			lock(m_bmSyncReceivedQueue)
			{
				m_bmSyncReceivedQueue.Add(result);
				MMTrace.TraceInformation("BSYNC: " + this.m_bmSyncReceivedQueue.Count.ToString() + " syncs in bmqueue");
			}
		}

		/// <summary>
		/// Takes everything from the queue under the lock and applies it outside the lock, so
		/// BMSyncReceived is not blocked while states are applied. Errors outside the per-result
		/// loop are discarded without tracing.
		/// </summary>
		public void ProcessBMSyncResultQueue()
		{
			if (!m_isLightWeightBusinessModel)
			{
				return;
			}

			try
			{
				List<BMSyncResult> resultsList = new List<BMSyncResult>();

				// get the bm sync results out of the queue
				lock (m_bmSyncReceivedQueue)
				{
					// if we have lots of messages, catch up
					if (m_bmSyncReceivedQueue.Count > BusinessModel.TIME_BETWEEN_SYNC)
					{
						// When more than TIME_BETWEEN_SYNC results are queued, only the newest
						// TIME_BETWEEN_SYNC are kept and the older ones are dropped. Example: with
						// 12 queued and a limit of 5, GetRange(7, 5) keeps indices 7 to 11.
						MMTrace.TraceInformation("BSYNC - BMSyncQueue got way too huge " +
							this.m_bmSyncReceivedQueue.Count.ToString());
						// keep only the most recent ones
						resultsList = m_bmSyncReceivedQueue.GetRange(m_bmSyncReceivedQueue.Count - TIME_BETWEEN_SYNC, TIME_BETWEEN_SYNC);
					}
					else
					{
						resultsList = m_bmSyncReceivedQueue.GetRange(0, m_bmSyncReceivedQueue.Count);
					}
					m_bmSyncReceivedQueue.Clear();
				}

				// Results are applied oldest first, so a later state overwrites an earlier one for
				// the same object. A failure in one result is traced and the remaining results are
				// still applied.
				foreach (BMSyncResult result in resultsList)
				{
					try
					{
						foreach(ShiftStartBusinessEvent sSBE in result.ShiftStartEvents)
						{
							this.AddShiftStartEvent(sSBE);
						}

						foreach(ShiftEndBusinessEvent sEBE in result.ShiftEndEvents)
						{
							this.AddShiftEndEvent(sEBE);
						}
						List<BusinessObjectId> currentIds = new List<BusinessObjectId>();

						// Every id is recorded even when no local business object matches it, and
						// states are submitted against the current shift.
						foreach (BusinessModelRealTimeSyncTransport syncTransport in result.GetCurrentStates())
						{
							BusinessObjectId id = syncTransport.Id;
							string code = id.Code;

							currentIds.Add(id);
							IBusinessObject bo = null;

							if (this.GetBusinessObject(id.Type, code, ref bo))
							{
								(bo as BusinessObject).SubmitRealTimeStatus(this.CurrentShift, syncTransport);
							}
						}
						// Receives all ids from this result's current states, collected before any
						// of them was checked against the local business objects.
						this.ClearOutObsoleteAllocations(currentIds);
					}
					catch (System.Exception ex)
					{
						MMDebug.Assert(false, "Error on BMSyncReceived: " + ex.ToString());
						MMTrace.TraceError(TraceCategory.generalError, "Error on BMSyncReceived: " + ex.ToString());
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		#endregion IBusinessModelAsyncQueryStore

        #endregion PublicMethods

	}
}
