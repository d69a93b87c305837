using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Globalization;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.Database;

using Lanbedex.Dralelix.ClientDatabase;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using static Lanbedex.Dralelix.Common.MessageProcessedStateConstants;
using Lanbedex.Dralelix.EventStore.Interfaces;		
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;



namespace Lanbedex.Dralelix.EventStore
{
	/// <summary>
	/// Stores one device's events in two tables, a header row per event and any number of data
	/// element rows per event, both linked by EventKey. Initialise must run before any other
	/// member, because every SQL statement is built from the table names it sets.
	/// </summary>
	public class DatabaseEventStore : IEventStore
	{
		public const string FIELD_EH_EVENT_KEY = "EventKey";
		public const string FIELD_EH_EVENT_SEQUENCE = "EventSequence";	// There is no local event sequence for the time being, this is copied from the server
		public const string FIELD_EH_CLIENT_ID = "ClientId";
		public const string FIELD_EH_EVENT_TIME = "EventTime";
		
		public const string FIELD_EH_CHECKSUM = "CheckSum";  // DB2748: This is set from the server to use as the eventpacket editTimestamp field
		
		public const string FIELD_EH_DATABASE_LOGGED_TIME = "DatabaseLoggedTime";
		public const string FIELD_EH_PRIMARY_TOKEN = "PrimaryToken";
		public const string FIELD_EH_PRIMARY_TOKEN_REF_GROUP = "PrimaryTokenReferenceGroup";
		public const string FIELD_EH_REFERENCE_DATA_VERSION = "ReferenceDataVersion";
		public const string FIELD_EH_EVENT_TYPE = "EventType";
		public const string FIELD_EH_EVENT_SOURCE = "EventSource";
		public const string FIELD_EH_HAS_BEEN_DELETED = "HasBeenDeleted";
		public const string FIELD_EH_MESSAGE_PROCESS_STATE = "MessageProcessState";
		public const string FIELD_EH_EVENT_BUSINESS_LOGIC_STATE = "EventBusinessLogicState";
		public const string FIELD_EH_X_COORD = "XCoordinate";
		public const string FIELD_EH_Y_COORD = "YCoordinate";
		public const string FIELD_EH_Z_COORD = "ZCoordinate";
		public const string FIELD_EH_VISIBLE_SATELLITES = "VisibleSatellites";
		public const string FIELD_EH_POSITION_SYSTEM = "PositionSystem";
		public const string FIELD_EH_POSITION_ACCURACY = "PositionAccuracy";
		public const string FIELD_EH_CUMULATIVE_DISTANCE = "CumulativeDistance";
		public const string FIELD_EH_GPS_FIX = "GPSFix";
		public const string FIELD_EH_VERTICAL_DILUTION_OF_PRECISION = "VerticalDilutionOfPrecision";
		public const string FIELD_EH_HORIZONTAL_DILUTION_OF_PRECISION = "HorizontalDilutionOfPrecision";

		public const string FIELD_EDE_ELEMENT_NAME = "ElementName";
		public const string FIELD_EDE_EVENT_KEY = "EventKey";
		public const string FIELD_EDE_ELEMENT_DATA_TYPE = "ElementDataType";
		public const string FIELD_EDE_ELEMENT_VALUE_TEXT = "ElementValueText";
		public const string FIELD_EDE_ELEMENT_VALUE_NUMERIC = "ElementValueNumeric";

		/// <summary>
		/// A template for the string of the client id Event header tables.
		/// We will replace the 'x' with the actual client id.
		/// This string will also include/need all the table fields of the normal Client_x_ClientEventHeader and Client_x_ClientEventData tables.
		/// Each table will only ever have the key of the tabled and deleted records.
		/// </summary>
		public const string CLIENT_ID_EVENTHEADER_TABLE = "Client_x_ClientEventHeader";
		private const string CLIENT_EVENTHEADER_KEY_COLUMN = "EventKey";
		
		private const string CLIENT_ID_REGISTER_EVENTNUMBERS_COLUMN = "EventsInLocalEventStore";
		private const string CLIENT_ID_REGISTER_ID_COLUMN = "ClientId";
		private const string CLIENT_ID_REGISTER_APPTYPE_COLUMN = "ApplicationType";
		/// <summary>
		/// A string definition of the Client Id Register table name.
		/// </summary>
		public const string CLIENT_ID_REGISTER_TABLE = "GS_CLIENTIDREGISTER";
		
		private IGeneralServicesManager m_IGeneralServices;
		private static string m_EventHeaderTable;
		private static string m_EventDataElementTable;
		private object m_operationLock = new object();



		/// <summary>
		/// Initialise classs variables. 
		/// </summary>
		/// <param name="IGeneralServices"></param>
		public void Initialise(IGeneralServicesManager IGeneralServices)
		{
			// The table names are static, so a second instance initialised with another client id
			// switches the tables used by every instance. m_operationLock is per instance and does
			// not serialise work across instances.
			this.m_IGeneralServices = IGeneralServices;
			ClientId clientId = m_IGeneralServices.GetClientId();
			// For example, a client id that prints as 42 gives the tables
			// Client_42_ClientEventHeader and Client_42_ClientEventDataElement.
			string clientEventHeaderDataPrefix = "Client_" + clientId.ToString() + "_";
			m_EventHeaderTable = clientEventHeaderDataPrefix + "ClientEventHeader";
			m_EventDataElementTable = clientEventHeaderDataPrefix + "ClientEventDataElement";
		}

		/// <summary>
		/// Deletes records in client event store that have been processed.
		/// </summary>
		public void DeleteProcessedRecords()
		{
			IDbConnection con = null;
			try
			{
				lock (m_operationLock)
				{
					con = DatabaseConnection.GetConnection();
					DatabaseCommand.GetDatabaseCommand("", con);
					con.Open();
					DbTransaction transObj = DatabaseCommand.GetTransaction(con);
					// The table argument is matched case-insensitively, so "Header" and "Element"
					// select the two delete statements.
					IDbCommand delCmdHeader = CreateDeleteCommandProcessedEvents(con,"Header");
					IDbCommand delCmdData = CreateDeleteCommandProcessedEvents(con,"Element");

					delCmdData.Transaction = transObj;
					delCmdHeader.Transaction = transObj;
					
					try
					{
						// Element rows must be deleted first. Their delete finds its rows through
						// the header's MessageProcessState, so removing the headers first would
						// leave their elements behind for good.
						delCmdData.ExecuteNonQuery();
						delCmdHeader.ExecuteNonQuery();
						
						// Both deletes commit together or not at all, so an event never loses only
						// part of its rows.
						transObj.Commit();
					}
					catch (Exception se)
					{
						MMTrace.TraceError(se.ToString());
						transObj.Rollback();
						throw se;
					}
				}
			}
			catch (Exception e)
			{
				MMTrace.TraceError(e.ToString());
				throw e;
			}
			finally
			{
				if (con != null)
					con.Close();
			}
		}

		/// <summary>
		/// This returns null until Initialise has run on some instance.
		/// </summary>
		public static string GetEventHeaderTableName()
		{
			return m_EventHeaderTable;
		}

		public static string GetEventDataElementTableName()
		{
			return m_EventDataElementTable;
		}

		/// <summary>
		/// Store a event in the local EventStore.
		/// </summary>
		/// <param name="eventPacket"></param>
		/// <param name="mps"></param>
		public void StoreEvent(EventPacket eventPacket, BusinessLogicState bls,MessageProcessedState mps)
		{
			IDbConnection con = null;
			try
			{
				lock(m_operationLock)
				{
					con = DatabaseConnection.GetConnection();
					DatabaseCommand.GetDatabaseCommand("", con );
					con.Open();
					DbTransaction  transObj = DatabaseCommand.GetTransaction(con);
					// create the commands
					IDbCommand delCmdHeader =CreateDeleteHeaderCommand(con,eventPacket);
					delCmdHeader.Transaction = transObj;
					IDbCommand delCmdElement = CreateDeleteDataElementCommand(con, eventPacket);
					delCmdElement.Transaction = transObj;
					IDbCommand insCmdHeader = CreateInsertHeaderCommand(con,eventPacket,bls,mps);
					insCmdHeader.Transaction = transObj;
					IDbCommand[] insCmdDataElements = null;
					// With an empty DataElement array only the header is written. A null array
					// throws here, before anything is executed.
					if( eventPacket.DataElement.GetLength(0)  !=0)
					{
						insCmdDataElements = new IDbCommand[eventPacket.DataElement.Length];
						for(int index = 0; index < eventPacket.DataElement.Length ; index++)
						{
							insCmdDataElements[index] = CreateInsertDataElementCommand(con,eventPacket.EventKey,eventPacket.DataElement[index]);
							insCmdDataElements[index].Transaction = transObj;					
						}
					}
					try
					{
						// execute
						delCmdHeader.ExecuteNonQuery(); 
						delCmdElement.ExecuteNonQuery();
						insCmdHeader.ExecuteNonQuery();
						if( insCmdDataElements !=null){
							for(int index =0; index < insCmdDataElements.Length;index++)
							{
								insCmdDataElements[index].ExecuteNonQuery();
							}
						}
						// The event is only visible once this commit succeeds. Any failure rolls
						// back the deletes too, so the old copy of the event survives.
						transObj.Commit();
					}
					catch (Exception sqlEx)
					{
						MMTrace.TraceError("Error storing event in the EventStore. " + sqlEx.ToString());
						transObj.Rollback();
						throw sqlEx;
					}
				}
			}
			catch (Exception e)
			{	
				MMTrace.TraceError("Error storing event in the EventStore. " + e.ToString());
				throw e;
			}
			finally
			{
				if( con != null)
					con.Close();
			}
		}

		/// <summary>
		/// Sets the busines logic state.
		/// </summary>
		/// <param name="evp"></param>
		/// <param name="eventProcessedState"></param>
		public void SetBusinessLogicState(EventPacketKey eventPacketKey, BusinessLogicState businessLogicState)
		{
			IDbConnection con = null;
			try
			{
				lock(this.m_operationLock)
				{
					// con object
					con = DatabaseConnection.GetConnection();
					con.Open();
					// create the sql command
					string sql = "UPDATE " + m_EventHeaderTable +
						" SET EventBusinessLogicState = " + (int)businessLogicState +
						" WHERE EventKey = " + eventPacketKey.EventKey;
					
					IDbCommand updateCmd =  DatabaseCommand.GetDatabaseCommand(sql, con);
				
					updateCmd.ExecuteNonQuery();
				}
			}
			catch (Exception e)
			{
				MMTrace.TraceError("Error setting the business logic state in the EventStore. " + e.ToString());
				throw e;
			}
			finally
			{
				// con is assigned only after GetConnection returns. If that call throws, con is
				// still null here.
				con.Close();
			}
		}

		/// <summary>
		/// Returns a set of events and their data elements from the event store.
		/// </summary>
		/// <returns></returns>
		public EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending)
		{

			// This returns every stored event, oldest first, whatever its processing state.
			string sqlHeader = "SELECT *"+
				" FROM " + m_EventHeaderTable +
				" ORDER BY " + m_EventHeaderTable + ".EventTime ";
			
			// The element query joins to the header table, so elements with no header are never
			// returned. ReadEventsFromEventStore narrows it further only when it is called with a
			// limit.
			string sqlElement = "SELECT " + m_EventDataElementTable + ".*"+
				" FROM " + m_EventHeaderTable + ", " + m_EventDataElementTable +
				" WHERE " + m_EventDataElementTable + ".EventKey = " + m_EventHeaderTable + ".EventKey";

			EventPacketSet evps;

			lock (m_operationLock)
			{
				evps = ReadEventsFromEventStore(sqlHeader,sqlElement, false, 0);
				
				//Update
				if(setMessageProcessStateUnprocessedToPending == true)
				{
					int unProcessedState = (int)MessageProcessedState.Unprocessed;
					int pendingProccessState = (int)MessageProcessedState.Pending;
					
					string sql = "UPDATE " + m_EventHeaderTable +
						" SET MessageProcessState = " + pendingProccessState.ToString() +
						" WHERE MessageProcessState = " + unProcessedState.ToString();
					
					SetMessageProcessedStateFromUnprocessedToPending(sql);	
				}
			}

			return evps;
		}

		public EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending, int maxNumberToReturn)
		{

			// The TOP clause and the count passed on below both cap the result. For example, a
			// value of 10 reads at most the ten oldest headers.
			string sqlHeader = "SELECT TOP " + maxNumberToReturn.ToString() +
				" * FROM " + m_EventHeaderTable +
				" ORDER BY " + m_EventHeaderTable + ".EventTime ";
			
			string sqlElement = "SELECT " + m_EventDataElementTable + ".*"+
				" FROM " + m_EventHeaderTable + ", " + m_EventDataElementTable +
				" WHERE " + m_EventDataElementTable + ".EventKey = " + m_EventHeaderTable + ".EventKey";

			// Without the flag this is a plain read. With it, exactly the rows returned are moved
			// from unprocessed to pending, using the same adapter that filled them.
			if(setMessageProcessStateUnprocessedToPending == false)
			{
				lock (m_operationLock)
				{
					return ReadEventsFromEventStore(sqlHeader, sqlElement, true, maxNumberToReturn);	
				}
			}
			else
			{
				DataSet ds = null;
				IDbDataAdapter da = null;
				EventPacketSet evps;

				lock (m_operationLock)
				{
					evps = ReadEventsFromEventStore(sqlHeader, sqlElement, out ds, out da, true, maxNumberToReturn);
				
					//Update
					SetMessageProcessedStateFromUnprocessedToPending(ds.Tables[m_EventHeaderTable], true, maxNumberToReturn, da);
				}
				
				return evps;	
			}
		}

		/// <summary>
		/// Return a set of events that are more recent than the date given.
		/// </summary>
		/// <param name="date"></param>
		/// <returns></returns>
		public EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending, DateTime dateAndTime)
		{
			string sqlHeader = "SELECT *"+
				" FROM " + m_EventHeaderTable + 
				" WHERE " + m_EventHeaderTable + ".EventTime >= '" + DatabaseUtilititiesSQL.ConvertToSQLInsertFormat(dateAndTime) + "' " +  // use '>=' instead of '>' so that the most recent end of shift message doesn't get processed repeatedly
				" ORDER BY " + m_EventHeaderTable + ".EventTime ";

			string sqlElement = "SELECT " + m_EventDataElementTable + ".*"+
				" FROM " + m_EventHeaderTable + ", " + m_EventDataElementTable +
				" WHERE " + m_EventDataElementTable + ".EventKey = " + m_EventHeaderTable + ".EventKey";

			if(setMessageProcessStateUnprocessedToPending == false)
			{
				lock (m_operationLock)
				{
					return ReadEventsFromEventStore(sqlHeader,sqlElement, false, 0);	
				}
			}
			else
			{
				DataSet ds = null;
				IDbDataAdapter da = null;
				EventPacketSet evps;

				lock (m_operationLock)
				{
				
					// The adapter and DataSet come back out so that the pending state can be
					// written to the very rows that were read.
					evps = ReadEventsFromEventStore(sqlHeader,sqlElement, out ds, out da, false, 0);
				
					//Update
					SetMessageProcessedStateFromUnprocessedToPending(ds.Tables[m_EventHeaderTable], false, 0, da);
				}
				
				return evps;
			}
		}

		/// <summary>
		/// The eventstore may be kept on the handset for many months so it is important to be able to remove unwanted events.
		/// </summary>
		/// <param name="mps"></param>
		/// <returns></returns>
		public EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending, MessageProcessedState mps)
		{
			// This clause starts with "SELECT * from <header table>". If mps sets none of the
			// known flags, there is no WHERE and every event matches.
			string sqlHeader = MessageProcessedStateWhereSqlClause(mps);
			
			// The clause already ends in a space. The extra spaces here only separate the words.
			sqlHeader = sqlHeader + "  ORDER BY "+ m_EventHeaderTable + ".EventTime ";

			string sqlElement = "SELECT " + m_EventDataElementTable + ".*"+
				" FROM " + m_EventHeaderTable + ", " + m_EventDataElementTable +
				" WHERE " + m_EventDataElementTable + ".EventKey = " + m_EventHeaderTable + ".EventKey";		

			if(setMessageProcessStateUnprocessedToPending == false)
			{
				lock (m_operationLock)
				{
					return ReadEventsFromEventStore(sqlHeader, sqlElement, false, 0);	
				}
			}
			else
			{
				DataSet ds = null;
				IDbDataAdapter da = null;
				EventPacketSet evps;

				lock (m_operationLock)
				{
					evps = ReadEventsFromEventStore(sqlHeader,sqlElement, out ds, out da, false, 0);
				
					//Update
					SetMessageProcessedStateFromUnprocessedToPending(ds.Tables[m_EventHeaderTable], false, 0, da);
				}
				
				return evps;	
			}
		}

		/// <summary>
		/// Return a set of events (with their data elements) from the EventStore. 
		/// Events are ordered by Event time.
		/// </summary>
		/// <returns></returns>
		public EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending, MessageProcessedState mps, int maxNumberToReturn)
		{
			string sqlHeader = MessageProcessedStateWhereSqlClause(mps);

			// No leading space is needed, because MessageProcessedStateWhereSqlClause always ends
			// its text with a space.
			sqlHeader = sqlHeader + "ORDER BY "+ m_EventHeaderTable + ".EventTime ";

			string sqlElement = "SELECT " + m_EventDataElementTable + ".*"+
				" FROM " + m_EventHeaderTable + ", " + m_EventDataElementTable +
				" WHERE " + m_EventDataElementTable + ".EventKey = " + m_EventHeaderTable + ".EventKey";

			if(setMessageProcessStateUnprocessedToPending == false)
			{
				lock (m_operationLock)
				{
					// The cap comes only from the count passed down, since this statement has no
					// TOP clause. All matching headers are fetched, and only the first
					// maxNumberToReturn become packets.
					return ReadEventsFromEventStore(sqlHeader, sqlElement, true, maxNumberToReturn);	
				}
			}
			else
			{
				DataSet ds = null;
				IDbDataAdapter da = null;
				EventPacketSet evps;

				lock (m_operationLock)
				{
					evps = ReadEventsFromEventStore(sqlHeader, sqlElement, out ds, out da, true, maxNumberToReturn);
				
					//Update
					SetMessageProcessedStateFromUnprocessedToPending(ds.Tables[m_EventHeaderTable], true, maxNumberToReturn, da);
				}
				
				return evps;	
			}
		}

		public void ResetFailedMessageProcessedStateToUnProcessed()
		{
			// Both failure states go back to unprocessed, so those events are offered again by the
			// next GetEvents call that moves unprocessed events to pending.
			string sqlHeader = "UPDATE " + m_EventHeaderTable +
				" SET MessageProcessState = " + (int)MessageProcessedState.Unprocessed +
				" WHERE MessageProcessState = " + (int)MessageProcessedState.FailedToBeAcknowledged +
				" OR MessageProcessState = " + (int)MessageProcessedState.FailedToProcessAtServer + " ";

			IDbConnection con = null;
			lock(m_operationLock)
			{
				try
				{
					//Open Connection
					con = DatabaseConnection.GetConnection();
					con.Open();

					//Process SQL
					IDbCommand updateCommand = DatabaseCommand.GetDatabaseCommand("", con);
					updateCommand.CommandText = sqlHeader;
					updateCommand.ExecuteNonQuery();
				
				}
				catch(Exception e)
				{
					MMTrace.TraceError("Error setting the message process state of Events from Processed to Pending in the Event Store. " + e.ToString());
					throw e;
				}
				finally
				{
					if ( con != null)
						con.Close();
				}
			}
		}

		public void ResetPendingMessageProcessedStateToUnProcessed()
		{
			// This undoes the pending mark set by GetEvents, for example when a hand-off did not
			// finish. Events in other states are not affected.
			string sqlHeader = "UPDATE " + m_EventHeaderTable +
				" SET MessageProcessState = " + (int)MessageProcessedState.Unprocessed +
				" WHERE MessageProcessState = " + (int)MessageProcessedState.Pending + " ";

			IDbConnection con = null;
			lock(m_operationLock)
			{
				try
				{
					//Open Connection
					con = DatabaseConnection.GetConnection();
					con.Open();

					//Process SQL
					IDbCommand updateCommand = DatabaseCommand.GetDatabaseCommand("", con);
					updateCommand.CommandText = sqlHeader;
					updateCommand.ExecuteNonQuery();
				
				}
				catch(Exception e)
				{
					MMTrace.TraceError("Error setting the message process state of Events from Processed to Pending in the Event Store. " + e.ToString());
					throw e;
				}
				finally
				{
					if ( con != null)
						con.Close();
				}
			}
		}

		
		/// <summary>
		/// Sets the message processed state.
		/// </summary>
		/// <param name="eventPacketKeys"></param>
		/// <param name="mps"></param>
		public void SetMessageProcessedState(List<EventPacketKey> eventPacketKeys, MessageProcessedState mps)
		{
			IDbConnection con = null;
			try
			{
				lock(m_operationLock)
				{
				
					// open the connection
					con = DatabaseConnection.GetConnection();
					// open the connection
					con.Open();

					IDbCommand cmdExecute = DatabaseCommand.GetDatabaseCommand("", con);
					
					// Marking events as deleted removes their rows outright instead of storing the
					// deleted state. Elements are removed first, and both deletes share one
					// transaction.
					if ( mps== MessageProcessedState.Processed) // Delete
					{
						// Bulk Delete
						string sqlHeader = "";
						string sqlElement = "";
						// The keys become a comma-separated IN list. An empty list yields "IN ()",
						// which the server rejects.
						BuildSqlStringDeleteEvent(eventPacketKeys, ref sqlHeader, ref sqlElement);
						DbTransaction transObj = DatabaseCommand.GetTransaction(con);
					
						IDbCommand delCmdHeader = DatabaseCommand.GetDatabaseCommand(sqlHeader,con);
						delCmdHeader.Transaction = transObj;
						IDbCommand delCmdElement = DatabaseCommand.GetDatabaseCommand(sqlElement, con);
						delCmdElement.Transaction = transObj;				
						try
						{
							// execute
							delCmdElement.ExecuteNonQuery();
							delCmdHeader.ExecuteNonQuery();
							transObj.Commit();
						}
						catch (Exception)
						{
							// A failed bulk delete is rolled back and passed on, so the caller sees
							// that the events remain.
							transObj.Rollback();
							throw;
						}
					}
					else
					{
						// bulk update
						cmdExecute.CommandText = BuildSqlStringUpdateMessageProcessedState(eventPacketKeys, mps);
						cmdExecute.ExecuteNonQuery();
					}
				}
			}
			catch(Exception e)
			{
				MMTrace.TraceError("Error setting the message processed state in the Event Store. " +e.ToString());
				throw e;
			}
			finally
			{
				con.Close();
			}
		}
		
		/// <summary>
		/// Apply a filter based on event type wanted, and number of events wanted.
		/// </summary>
		/// <param name="esf"></param>
		/// <param name="primaryToken"> required if we are deleting TimeEvents</param>
		public void ApplyFilter(EventStoreFilter esf, string primaryToken)
		{
			IDbConnection conHeader= null;
			IDbConnection conElements = null;
			try
			{
						
				lock(m_operationLock)
				{
					// Two connections are used, one per adapter, because each adapter fills and
					// then updates its own table.
					conHeader = DatabaseConnection.GetConnection();
					conElements = DatabaseConnection.GetConnection();
				
					string eventType = esf.EventType.EventTypeId.ToString();
					int limit = esf.MaxEvents;


					string sqlHeader = "";
					string sqlElement = "";
					// Headers come back newest first, limited to one event type and primary token.
					// Index order therefore follows age, and the newest rows come first.
					this.BuildSQLExtractStringForFilter(esf,primaryToken, ref sqlHeader, ref sqlElement);
					IDbDataAdapter daHeader = DatabaseCommand.GetDataAdapter( sqlHeader, conHeader);
					daHeader.TableMappings.Add("Table",m_EventHeaderTable);

					DataTable dtHeader = new DataTable();
					DatabaseCommand.FillDataAdapter(daHeader,dtHeader);
					IDbDataAdapter daElement = DatabaseCommand.GetDataAdapter(sqlElement,conElements);
					daElement.TableMappings.Add("Table1",m_EventDataElementTable);
					DataTable dtElement = new DataTable(); 
					DatabaseCommand.FillDataAdapter(daElement,dtElement);
					string filter = null;
					// The newest MaxEvents headers are always kept. Of the older ones, all but those
					// pending (being sent) are removed. For example, with MaxEvents 5 and 8
					// matching events, only rows 5 to 7 are checked.
					for(int index = limit ; index < dtHeader.Rows.Count ; index ++)
					{
						
						DataRow drHeader = dtHeader.Rows[index];
						// Assumes the column holds a non-null int. A DBNull value here throws an
						// InvalidCastException.
						int messageProcessState = (int)drHeader[FIELD_EH_MESSAGE_PROCESS_STATE];
						if( messageProcessState != (int)MessageProcessedState.Pending)
						{
							
							filter = "EventKey = " + ((long)drHeader["EventKey"]);
							// This finds the element rows of this event only, so they are deleted
							// together with their header.
							DataRow[] drElements = dtElement.Select(filter);
							foreach(DataRow dr in drElements)
							{
								dr.Delete();
							}
							drHeader.Delete();
						}
					}
					// Element rows are pushed to the database before header rows, following the
					// same children-first order used by the other deletes.
					IDbCommand deleteCommand = this.CreateChildDeleteCommand();
					deleteCommand.Connection = conElements;
					daElement.DeleteCommand = deleteCommand;
					DatabaseCommand.UpdateDataAdapter(daElement,dtElement);
					deleteCommand = this.CreateParentDeleteCommand();
					deleteCommand.Connection = conHeader;
					daHeader.DeleteCommand = deleteCommand;
					DatabaseCommand.UpdateDataAdapter(daHeader,dtHeader);	
				}
			}
			catch(Exception e)
			{
				MMTrace.TraceError("Error applying a filter in the Event Store. " + e.ToString());
				throw e;
			}
			finally
			{
				if(conHeader != null)
					conHeader.Close();
				if(conElements != null)
					conElements.Close();
			}
		}

		/// <summary>
		/// Returns the current number of events in the local event store.
		/// </summary>
		/// <returns></returns>
		public int GetNumberOfEvents()
		{
			// This counts header rows only, so each event counts once no matter how many elements
			// it has.
			string sql = "SELECT Count (*) FROM " + m_EventHeaderTable;

			lock(m_operationLock)
			{
				return GetNumberOfEvents(sql);
			}
		}

		/// <summary>
		/// Get the number of events at a date and time.
		/// </summary>
		/// <param name="dateAndTime"></param>
		/// <returns></returns>
		public int GetNumberOfEvents(DateTime dateAndTime)
		{
			// find the number of event records
			// The time is written in the same UTC form the events are stored in.
			string sql = "Select Count(*) FROM " + m_EventHeaderTable +
				" WHERE EventTime >= '" + DatabaseUtilititiesSQL.ConvertToSQLInsertFormat(dateAndTime) + "'";

			lock(m_operationLock)
			{
				return GetNumberOfEvents(sql);
			}
		}

		/// <summary>
		/// Get the number of events of a particular event type.
		/// </summary>
		/// <param name="eventType"></param>
		/// <returns></returns>
		public int GetNumberOfEvents(EventType eventType, string primaryToken)
		{

			// find the number of event records
			string sql = "SELECT Count (*) FROM " +
				m_EventHeaderTable + " WHERE EventType = " +
				eventType.EventTypeId + " AND PrimaryToken = '"+DatabaseUtilititiesSQL.EncodeSQLStringElement(primaryToken)+"'";

			lock(m_operationLock)
			{
				return GetNumberOfEvents(sql);
			}
		}

		/// <summary>
		/// Returns the number of events with a message process state.
		/// </summary>
		/// <param name="mps"></param>
		/// <returns></returns>
		public int GetNumberOfEvents(MessageProcessedState mps)
		{
			// The select from MessageProcessedStateWhereSqlClause is rewritten into a count with
			// the same WHERE clause.
			string sql = MessageProcessedStateWhereSqlClause(mps);

			NumberOfRecordsWhereSqlClause(ref sql);

			lock(m_operationLock)
			{
				return GetNumberOfEvents(sql);
			}
		}

		/// <summary>
		/// Inserts a TOP clause after the SELECT keyword of a SQL statement.
		/// </summary>
		/// <param name="sqlClause"></param>
		/// <param name="maxNumberToReturn"></param>
		private void MaxNumberToReturnWhereSqlClause(ref string sqlClause, int maxNumberToReturn)
		{
			// The search is case-insensitive, but the insert offset is the length of "Select ", so
			// the text must have exactly one space after SELECT. For example, "SELECT * from T"
			// with 3 becomes "SELECT Top 3 * from T".
			string upperString = sqlClause.ToUpper();
			int index = upperString.IndexOf("SELECT");

			sqlClause = sqlClause.Insert(index + "Select ".Length, "Top " + maxNumberToReturn.ToString() + " ");
		}

		/// <summary>
		/// Turns the 'SELECT *' of a SQL statement into 'SELECT Count (*)'.
		/// </summary>
		/// <param name="sqlClause"></param>
		private void NumberOfRecordsWhereSqlClause(ref string sqlClause)
		{
			string upperString = sqlClause.ToUpper();
			int index = upperString.IndexOf("SELECT");

			// For example, "SELECT * from T WHERE ..." first becomes "SELECT Count * from T WHERE
			// ...". The first asterisk is then bracketed, giving "SELECT Count (*) from T ...".
			sqlClause = sqlClause.Insert(index + "Select ".Length, "Count ");

			int pos = sqlClause.IndexOf("*");
			// The closing bracket goes in first so that pos still points at the asterisk when the
			// opening bracket is inserted.
			sqlClause = sqlClause.Insert(pos + 1, ")");
			//Insert the Count bracket
			sqlClause = sqlClause.Insert(pos, "(");
		}

		private string MessageProcessedStateWhereSqlClause(MessageProcessedState mps)
		{
			string sql = "SELECT * from " + m_EventHeaderTable + " ";

			// mps is treated as a set of bit flags, and each flag present adds one OR term. For
			// example, unprocessed plus pending gives "WHERE MessageProcessState = <unprocessed>
			// OR MessageProcessState = <pending>".
			if( ((int)MessageProcessedState.Unprocessed & (int)mps) > 0 )
			{
				sql = sql + "OR MessageProcessState = " +
					(int)MessageProcessedState.Unprocessed + " ";
			}
			if( ((int)MessageProcessedState.Pending & (int)mps) > 0)
			{
				sql = sql + "OR MessageProcessState = " +
					(int)MessageProcessedState.Pending + " ";
			}
			if( ((int)MessageProcessedState.Processed & (int)mps) > 0)
			{
				sql = sql + "OR MessageProcessState = " +
					(int)MessageProcessedState.Processed + " ";
			}
			if( ((int)MessageProcessedState.FailedToBeAcknowledged & (int)mps) > 0)
			{
				sql = sql + "OR MessageProcessState = " +
					(int)MessageProcessedState.FailedToBeAcknowledged + " ";
			}
			if( ((int)MessageProcessedState.FailedToProcessAtServer & (int)mps) > 0)
			{
				sql = sql + "OR MessageProcessState = " +
					(int)MessageProcessedState.FailedToProcessAtServer + " ";
			}

			// get rid of the first 'OR' and insert a 'WHERE'
			int index = sql.IndexOf("OR");
			if (index != -1)
			{
				sql = sql.Remove(index, 2);
				sql = sql.Insert(index,"WHERE");
			}
			return sql;
		}

		private void SetMessageProcessedStateFromUnprocessedToPending(DataTable dt, bool limitCount, int count, IDbDataAdapter da)
		{
			try
			{
				// GetColumnIndex returns Columns.Count when the column is missing, so the indexer
				// below would then throw.
				int indexMsgProcessState = GetColumnIndex(FIELD_EH_MESSAGE_PROCESS_STATE, dt);
				int unProcessedState = (int)MessageProcessedState.Unprocessed;
				int pendingProccessState = (int)MessageProcessedState.Pending;
				
				int maxRows = dt.Rows.Count;

				//Only iterate through rows that are wanted
				if (limitCount && count < dt.Rows.Count)
					maxRows = count;

				//Iterate through rows wanted
				for (int index = 0; index < maxRows ; index ++)
				{
					DataRow dr = dt.Rows[index];
					int messageProcessState = (int) dr[indexMsgProcessState];
					if( messageProcessState == unProcessedState)
					{
						dr[indexMsgProcessState] = pendingProccessState;
					}
				}

				// The command builder gives the adapter the UPDATE statement it needs. Only rows
				// whose value changed are written.
				DatabaseCommand.GetCommandBuilder(da);				
				DatabaseCommand.UpdateDataAdapter(da,dt);
			}
			catch (Exception e)
			{
				MMTrace.TraceError("Error setting the message processed state in the Event Store. " + e.ToString());
				throw e;
			}
		}

		private void SetMessageProcessedStateFromUnprocessedToPending(string sql)
		{
			IDbConnection con = null;
			try
			{
				con = DatabaseConnection.GetConnection();
				con.Open();
				IDbCommand cmdExecute = con.CreateCommand();

				cmdExecute.CommandText = sql;
				
				cmdExecute.ExecuteNonQuery();
			}
			catch(Exception e)
			{
				MMTrace.TraceError("Exception while setting msg process state from Unprocessed to pending in the Event Store. " + e.ToString());
				throw e;
			}
			finally
			{
				// This method has no lock of its own. Callers hold m_operationLock around the read
				// and this update.
				con.Close();
			}
		}

		/// <summary>
		/// Get events from the local event store.
		/// </summary>
		/// <param name="sqlHeader">SQL statement to get the event headers.</param>
		/// <param name="sqlElement">SQL statement to get the event elements.</param>
		/// <returns></returns>
		private EventPacketSet ReadEventsFromEventStore(string sqlHeader, string sqlElement, out DataSet ds, out IDbDataAdapter da, bool limitCount, int count)
		{
			IDbConnection con = null;
			EventPacketSet evpSet = null;
			IDataAdapter daHeader = null;
			
			try
			{
				//This base reporting on the history table until it is completed
				con = DatabaseConnection.GetConnection();
				
				ds = new DataSet();
				DataTable dt = new DataTable(m_EventHeaderTable);
				DataTable dtElement = new DataTable(m_EventDataElementTable);
				// The header adapter is returned to the caller, who later uses it to write state
				// changes back to these rows.
				da = DatabaseCommand.GetDataAdapter(sqlHeader, con);
				da.TableMappings.Add("Table",m_EventHeaderTable);
				// The builder attaches to the adapter so it can generate UPDATE commands for the
				// header rows. It is only needed for its side effect on the adapter.
				System.Data.SqlClient.SqlCommandBuilder cmdBuilder = new System.Data.SqlClient.SqlCommandBuilder((System.Data.SqlClient.SqlDataAdapter)da);
				
				DatabaseCommand.FillDataAdapter(da,dt, count);
				
				if(dt.Rows.Count > 0)
				{
					// The element query is narrowed to the keys just read. For example, keys 11
					// and 12 add " AND <header>.EventKey IN (11,12)". With no headers it stays
					// unrestricted.
					sqlElement += " AND " + m_EventHeaderTable + ".EventKey IN (";
					DataRow dr = null;
					for(int index = 0 ; index < dt.Rows.Count; index++)
					{
						if(index >0)
						{
							sqlElement += ",";
						}
						dr = dt.Rows[index];
						sqlElement += dr["EventKey"].ToString();
					}
					sqlElement += ")";
				}

				daHeader = DatabaseCommand.GetDataAdapter(sqlElement,con);
				daHeader.TableMappings.Add("Table1",m_EventDataElementTable);
				DatabaseCommand.FillDataAdapter(daHeader, dtElement);
				ds.Tables.Add(dt);
				ds.Tables.Add(dtElement);
		
				// Create implementation of IEventPacket
				evpSet = CreateEventPacketSet(ds,limitCount,count);
				// All packets are built before this call. It only writes back header changes that
				// already sit in the DataSet.
				da.Update(ds);
			}
			catch(Exception e)
			{	
				MMTrace.TraceError("Exception reading events from the Event Store. " + e.ToString());
				throw e;
			}
			finally
			{
				con.Close();
			}

			return evpSet;
		}

		/// <summary>
		/// Get events from the local event store.
		/// </summary>
		/// <param name="sqlHeader">SQL statement to get the event headers.</param>
		/// <param name="sqlElement">SQL statement to get the event elements.</param>
		/// <returns></returns>
		private EventPacketSet ReadEventsFromEventStore(string sqlHeader, string sqlElement, bool limitCount, int count)
		{
			IDbConnection con = null;
			EventPacketSet eps = null;
			try
			{
				//This base reporting on the history table until it is completed
				con = DatabaseConnection.GetConnection();
				
				IDataAdapter da = DatabaseCommand.GetDataAdapter(sqlHeader, con);
				
				DataSet ds = new DataSet();
				ds.Tables.Add(new DataTable(m_EventHeaderTable));
				ds.Tables.Add(new DataTable(m_EventDataElementTable));
				
				da.TableMappings.Add("Table",m_EventHeaderTable);
				// count limits how many rows the fill keeps. When limitCount is false, callers
				// pass 0 here.
				DatabaseCommand.FillDataAdapter(da,ds.Tables[0], count);
				if(ds.Tables[0].Rows.Count > 0)
				{
					// Element filtering by key happens only when a limit is set. Otherwise every
					// joined element is loaded, and CreateEventPacketSet picks out each event's
					// rows by key.
					if(limitCount == true)
					{
						sqlElement += " AND " + m_EventHeaderTable + ".EventKey IN (";
						DataRow dr = null;
						for(int index = 0 ; index < ds.Tables[0].Rows.Count; index++)
						{
							
							if(index >0)
							{
								sqlElement += ",";
							}
							dr = ds.Tables[0].Rows[index];
							sqlElement += dr["EventKey"].ToString();
						}
						sqlElement += ")";
					}
				}
				da = DatabaseCommand.GetDataAdapter(sqlElement,con);
				da.TableMappings.Add("Table1",m_EventDataElementTable);
				DatabaseCommand.FillDataAdapter(da, ds.Tables[1]);
				// Create implementation of IEventPacket
				eps = CreateEventPacketSet(ds,limitCount,count);
				
			}
			catch(Exception e)
			{	
				MMTrace.TraceError("Exception reading events from the Event Store. " + e.ToString());
				throw e;
			}	
			finally
			{
				con.Close();
			}

			return eps;
		}

		private int GetNumberOfEvents(string sql)
		{
			IDbConnection con = null;
			try
			{
				// create the con object
				con = DatabaseConnection.GetConnection();
			
				IDbCommand cmd = DatabaseCommand.GetDatabaseCommand(sql, con);
			
				// open the con
				con.Open();

				// execute the query
				object o = cmd.ExecuteScalar();
			
				// convert object to an integer
				int count = Convert.ToInt32(o);
			
				return count;
			}
			finally
			{
				// close the con
				con.Close();
			}
		}

		private IDbCommand CreateParentDeleteCommand()
		{
			
			string sql = "DELETE FROM " + m_EventHeaderTable + " WHERE EventKey = @EH_EventKey";
			IDbCommand delCmd = DatabaseCommand.GetDatabaseCommand(sql);
			IDataParameter param = null;
			IDataParameterCollection ipc = delCmd.Parameters;
			
			// This is bound to the row's original EventKey, because a deleted DataRow only exposes
			// its original version.
			param = DatabaseCommand.GetDataParameter("@EH_EventKey",SqlDbType.BigInt, 8, FIELD_EH_EVENT_KEY);
			param.SourceVersion = DataRowVersion.Original;
			ipc.Add(param);

			return delCmd;

		}
		
		private IDbCommand CreateChildDeleteCommand()
		{
			
			// An element row is identified by its event key and name together, so both parameters
			// come from the deleted row's original values.
			string sql = "DELETE FROM " + m_EventDataElementTable + " WHERE EventKey = @EDE_EventKey AND ElementName = @EDE_ElementName";
			IDbCommand delCmd = DatabaseCommand.GetDatabaseCommand(sql);
			IDataParameter param = null;
			IDataParameterCollection ipc = delCmd.Parameters;
						
			param = DatabaseCommand.GetDataParameter("@EDE_EventKey",SqlDbType.BigInt, 8, FIELD_EDE_EVENT_KEY);
			param.SourceVersion = DataRowVersion.Original;
			ipc.Add(param);
			// The name is sent as fixed-length Char(50).
			param = DatabaseCommand.GetDataParameter("@EDE_ElementName", SqlDbType.Char, 50, FIELD_EDE_ELEMENT_NAME);
			param.SourceVersion = DataRowVersion.Original;
			ipc.Add(param);

			return delCmd;

		}

		/// <summary>
		/// Replaced by reading the parameters
		/// </summary>
		/// <param name="ep"></param>
		/// <param name="bls"></param>
		/// <param name="mps"></param>
		/// <returns></returns>
		private string BuildSqlInsertCommandString(EventPacket ep, BusinessLogicState bls,MessageProcessedState mps)
		{
			
			string sqlInsertHeader = "";
			string sqlInsertDataElement = "";
			// Builds one header insert and one insert per element as a single batch string, with
			// the values placed in the SQL text.
			string comma = ", "; // space added for readability in sql querys
			string quote = "'";
			int businessLogicStateType = (int) bls;
			int messageProcessedState = (int) mps;
			// Sql Header
			sqlInsertHeader = " (" + FIELD_EH_EVENT_KEY + comma +
				FIELD_EH_EVENT_SEQUENCE + comma+ 
				FIELD_EH_CLIENT_ID + comma +
				FIELD_EH_EVENT_TIME + comma +
				FIELD_EH_DATABASE_LOGGED_TIME + comma +
				FIELD_EH_PRIMARY_TOKEN + comma +
				FIELD_EH_PRIMARY_TOKEN_REF_GROUP + comma +
				FIELD_EH_REFERENCE_DATA_VERSION + comma +
				FIELD_EH_EVENT_TYPE + comma +
				FIELD_EH_EVENT_SOURCE + comma +
				FIELD_EH_HAS_BEEN_DELETED + comma +
				FIELD_EH_X_COORD + comma +
				FIELD_EH_Y_COORD + comma +
				FIELD_EH_Z_COORD + comma +
				FIELD_EH_VISIBLE_SATELLITES + comma +
				FIELD_EH_POSITION_SYSTEM + comma +
				FIELD_EH_POSITION_ACCURACY + comma +
				FIELD_EH_CUMULATIVE_DISTANCE + comma +
				FIELD_EH_GPS_FIX + comma +
				FIELD_EH_HORIZONTAL_DILUTION_OF_PRECISION + comma +
				FIELD_EH_VERTICAL_DILUTION_OF_PRECISION + comma + 
				FIELD_EH_MESSAGE_PROCESS_STATE + comma +
				FIELD_EH_EVENT_BUSINESS_LOGIC_STATE + comma +
				")";

			// values
			string stringEventTime = DatabaseUtilititiesSQL.ConvertToSQLInsertFormat(ep.EventTime);
			string stringTodaysDateTime = DatabaseUtilititiesSQL.ConvertToSQLInsertFormat(DateTime.Now);
			string sqlInsertValues = "";
			if( ep.PositionReading !=null)
			{
				sqlInsertValues = " (" + ep.EventKey + comma + 
					ep.EventSequence + comma +
					ep.ClientId.Identifier.ToString() + comma +
					quote + stringEventTime + quote + comma +
					quote + stringTodaysDateTime + quote + comma +
					quote + ep.PrimaryToken + quote + comma +  
					quote + ep.PrimaryTokenReferenceGroup + quote + comma +
					ep.ReferenceDataVersion + comma +
					ep.EventType.EventTypeId + comma +
					quote + ep.EventSource + quote + comma +
					0 + comma +
					ep.PositionReading.XPosition + comma +
					ep.PositionReading.YPosition + comma +
					ep.PositionReading.ZPosition + comma +
					ep.PositionReading.VisibleSatellites + comma +
					quote + ep.PositionReading.PositionSystem + quote + comma +
					ep.PositionReading.PositionAccuracy + comma +
					ep.PositionReading.CumulativeDistance + comma +
					ep.PositionReading.GpsFix.ToString() + comma +
					ep.PositionReading.HorizontalDilutionOfPrecision + comma +
					ep.PositionReading.VerticalDilutionOfPrecision + comma +
					messageProcessedState.ToString() + comma +
					businessLogicStateType.ToString() + comma +
					0 +	
					")";
			}
			else
			{
				sqlInsertValues = " (" + ep.EventKey + comma + 
					ep.EventSequence + comma +
					ep.ClientId.Identifier.ToString() + comma +
					quote + stringEventTime + quote + comma +
					quote + stringTodaysDateTime + quote + comma +
					quote + ep.PrimaryToken + quote + comma +  
					quote + ep.PrimaryTokenReferenceGroup + quote + comma +
					ep.ReferenceDataVersion + comma +
					ep.EventType.EventTypeId + comma +
					quote + ep.EventSource + quote + comma +
					0 + comma +
					"null" + comma +
					"null" + comma +
					"null" + comma +
					"null" + comma +
					"null" + comma +
					"null" + comma +
					"null" + comma +
					"null" + comma +
					"null" + comma +
					"null" + comma +messageProcessedState.ToString() + comma +
					businessLogicStateType.ToString() + comma +
					0 +	
					")";
			}
			// Combine individual parts to complete a sql insert command
			string sqlInsertHeaderCommand = "Insert into " + m_EventHeaderTable + sqlInsertHeader + " VALUES " + sqlInsertValues;
			// sql for data elements
			// There may or may not be any data elements. Null Check before execution
			string sqlInsertDataElementCommand ="";
			// Null Check
			bool areThereDataElements = ep.DataElement.GetLength(0) == 0 ? false : true;
			if(areThereDataElements)	// There are DataElements!
			{
				// sqlInsertValues
				foreach(DataElement de in ep.DataElement)
				{
					int elementDataType = (int) de.ElementDataType;

					// Sql Blank Data element parameter
					sqlInsertDataElement = " (" + FIELD_EDE_ELEMENT_NAME + comma + 
						FIELD_EH_EVENT_KEY + comma + 
						FIELD_EDE_ELEMENT_DATA_TYPE + comma + 
						FIELD_EDE_ELEMENT_VALUE_TEXT + comma + 
						FIELD_EDE_ELEMENT_VALUE_NUMERIC +
						")";

					// Sql header
					sqlInsertValues = " (" + quote + de.Name + quote + comma + 
					ep.EventKey + comma +
						elementDataType + comma + 
						quote + de.ValueText + quote + comma + 
						de.ValueNumeric + 
						")";
	 
					// Combing individal parts to complete a sql insert command
					sqlInsertDataElementCommand = sqlInsertDataElementCommand + "  " + "Insert into " + m_EventDataElementTable + sqlInsertDataElement + " VALUES " + sqlInsertValues;
				}
			}
			// FINISHED ! prepare and return return sql insert string to exection call
			return sqlInsertHeaderCommand  +  "  "  + sqlInsertDataElementCommand;
		}

		/// <summary>
		/// Replaced by passing an IEventPacket as a parameter.
		/// </summary>
		/// <param name="eps"></param>
		/// <returns></returns>
		private void BuildSqlStringDeleteEvent(EventPacket ep,ref string deleteHeaderCommand, ref string deleteElementCommand)
		{
			deleteHeaderCommand = "DELETE FROM " + m_EventHeaderTable + " WHERE EventKey = "
				+ ep.EventKey + " ";
			deleteElementCommand = "DELETE FROM " + m_EventDataElementTable + " WHERE EventKey = "
				+ ep.EventKey + " ";
		}

		/// <summary>
		/// Replaced by passing an IEventPacketKey as a parameter.
		/// </summary>
		/// <param name="epk"></param>
		/// <param name="deleteHeaderCommand"></param>
		/// <param name="deleteElementCommand"></param>
		private void BuildSqlStringDeleteEvent(EventPacketKey epk, ref string deleteHeaderCommand, ref string deleteElementCommand)
		{
			deleteHeaderCommand = "DELETE FROM " + m_EventHeaderTable + 
				" WHERE EventKey = " + epk.EventKey + " ";
			deleteElementCommand = "DELETE FROM " + m_EventDataElementTable + 
				" WHERE EventKey = " + epk.EventKey + " ";
		}

		/// <summary>
		/// Replaced by passing List<IEventPacketKey> as a parameter.
		/// </summary>
		/// <param name="eps"></param>
		/// <returns></returns>
		private void BuildSqlStringDeleteEvent(List<EventPacketKey> epKeys,ref string deleteHeaderCommand, ref string deleteElementCommand)
		{
			// The same key list feeds both statements, so the header and element deletes cover
			// exactly the same events.
			string eventKeyDelimitedString = CreateDelimitedEventKeyString(epKeys);
			
			deleteHeaderCommand = "DELETE FROM " + m_EventHeaderTable + 
				" WHERE EventKey IN (" + eventKeyDelimitedString + ") ";
			deleteElementCommand = "DELETE FROM " + m_EventDataElementTable + 
				" WHERE EventKey IN (" + eventKeyDelimitedString + ") ";
		}

		/// <summary>
		/// Create a ',' delimited event key string.
		/// </summary>
		/// <param name="eventKeys"></param>
		/// <returns></returns>
		private string CreateDelimitedEventKeyString(List<EventPacketKey> eventKeys)
		{
			string s = "";
			foreach (EventPacketKey epk in eventKeys)
			{
				// A comma goes before every key except the first. For example, keys 3, 9 and 14
				// give "3,9,14".
				if (s != "")
					s += ",";
				s += epk.EventKey;
			}
			return s;
		}

		/// <summary>
		/// Replaced by change to the ability to pass an IEventPacketKey
		/// </summary>
		/// <param name="epk"></param>
		/// <param name="mps"></param>
		/// <returns></returns>
		private string BuildSqlStringUpdateMessageProcessedState(EventPacketKey epk, MessageProcessedState mps)
		{
			string sql = "UPDATE " + m_EventHeaderTable + 
				" SET MessageProcessState = " + (int)mps + 
				" WHERE EventKey = " + epk.EventKey + " ";
			return sql;
		}

		/// <summary>
		/// Replaced by change to the ability to pass a List<IEventPacketKey> as a param.
		/// </summary>
		/// <param name="eps"></param>
		/// <param name="mps"></param>
		/// <returns></returns>
		private string BuildSqlStringUpdateMessageProcessedState(List<EventPacketKey> eventPacketKeys, MessageProcessedState mps)
		{
			string eventKeyDelimitedString = CreateDelimitedEventKeyString(eventPacketKeys);
			
			string sql = "UPDATE " + m_EventHeaderTable + 
				" SET MessageProcessState = " + (int)mps + 
				" WHERE EventKey IN (" + eventKeyDelimitedString + ") ";
			return sql;
		}

		/// <summary>
		/// Works with the ApplyFilter method
		/// </summary>
		/// <param name="esf"></param>
		/// <param name="primaryToken"> required if we are extracting TimeEvents</param>
		/// <param name="sqlHeaderString"></param>
		/// <param name="sqlElementHeader"></param>
		private void BuildSQLExtractStringForFilter(EventStoreFilter esf, string primaryToken,ref string sqlHeaderString, ref string sqlElementHeader)
		{
			EventType eventType = esf.EventType;

			string tabletStoreEvent = m_EventHeaderTable;
			string tabletStoreEventData = m_EventDataElementTable;

			// An ordered in descending order by the Event Time.
			sqlHeaderString = "SELECT EventKey, MessageProcessState FROM " + tabletStoreEvent + " WHERE EventType = " + eventType.EventTypeId.ToString() + 
				" AND PrimaryToken ='"+DatabaseUtilititiesSQL.EncodeSQLStringElement(primaryToken)+"' ORDER BY EventTime Desc  ";
			sqlElementHeader = "SELECT " + tabletStoreEventData + ".ElementName, " + tabletStoreEventData + ".EventKey " +
				"FROM " + tabletStoreEventData + ", " + tabletStoreEvent + " WHERE " + tabletStoreEventData + ".EventKey = " +
				tabletStoreEvent + ".EventKey ";
		}

		/// <summary>
		/// Create a event packet set from a DataSet.
		/// </summary>
		/// <param name="ds"></param>
		/// <returns></returns>
		private EventPacketSet CreateEventPacketSet(DataSet ds, bool limitCount, int count)
		{
			EventPacketSet eps = new EventPacketSet();
			
			try
			{
				// The tables are found by name, so callers must create them with the header and
				// element table names.
				DataTable dt = ds.Tables[m_EventHeaderTable];
				DataTable dtElement = ds.Tables[m_EventDataElementTable];
				
				// For example, with 30 rows read, limitCount true and count 10, only the first ten
				// rows become packets.
				int maxRows = dt.Rows.Count;

				//Only iterate through rows that are wanted
				if (limitCount && count < dt.Rows.Count)
					maxRows = count;

				//Iterate through rows wanted
				for( int i = 0 ; i < maxRows ; i ++)
				{
					
					DataRow dr = dt.Rows[i];
					
					// Extract variables from recordset
					
					// Event Key
					long eventKey = Convert.ToInt64(dr["EventKey"]);
					
					// Client id
					ClientId clientId = new ClientId();
					clientId.Identifier = Convert.ToUInt32(dr["ClientId"]);
					
					// Event Sequence
					int eventSequence = Convert.ToInt32(dr[FIELD_EH_EVENT_SEQUENCE]);
					
					// Event Source
					string eventSource = dr[FIELD_EH_EVENT_SOURCE].ToString();
					
					// Event Time
					// Parameter returned as UTC for easy reference in UpdateModel when updateing and processing downloaded events
					// Converted to local here to display to user in local time
					DateTime eventTime = Convert.ToDateTime(dr[FIELD_EH_EVENT_TIME]);
					// Stored times are read back as given and converted to local time, for
					// display.
					DateTime localTime = eventTime.ToLocalTime();
					
					// Event Type
					EventType eventType = new EventType((int)Convert.ToInt32(dr[FIELD_EH_EVENT_TYPE]));
					
					// Primary Token
					string primaryToken = dr[FIELD_EH_PRIMARY_TOKEN].ToString();
					
					// Primary Token Reference Group
					string primaryTokenReferenceGroup = dr[FIELD_EH_PRIMARY_TOKEN_REF_GROUP].ToString();

					// Reference data version
					long referenceDataVersion = Convert.ToInt64(dr[FIELD_EH_REFERENCE_DATA_VERSION]);
					
					// Position reading
					PositionReading pr = new PositionReading(0,0,0,0,"NotApplicable",0,GpsFix.Unknown,0,0,0,false);
					// If there is location data in the tablet, get it out of the database and 
					if(
						(dr[FIELD_EH_X_COORD] != System.DBNull.Value) ||
						(dr[FIELD_EH_X_COORD] != System.DBNull.Value && 
						dr[FIELD_EH_X_COORD] != System.DBNull.Value &&
						dr[FIELD_EH_X_COORD] != System.DBNull.Value &&
						dr[FIELD_EH_X_COORD] != System.DBNull.Value && 
						dr[FIELD_EH_X_COORD] != System.DBNull.Value) 
						)
					{
						// Each position column that is null falls back to zero, an empty string or
						// Unknown, one at a time.
						double xCoord = 0.0;
						if(dr[FIELD_EH_X_COORD] != System.DBNull.Value)
							xCoord = Convert.ToDouble(dr[FIELD_EH_X_COORD]);
					

						double yCoord = 0.0;
						if(dr[FIELD_EH_Y_COORD] != System.DBNull.Value)
							yCoord = Convert.ToDouble(dr[FIELD_EH_Y_COORD]);
					
						double zCoord = 0.0;
						if(dr[FIELD_EH_Z_COORD] != System.DBNull.Value)
							zCoord = Convert.ToDouble(dr[FIELD_EH_Z_COORD]);
					
						int visibleSats = 0;
						if(dr[FIELD_EH_VISIBLE_SATELLITES] != System.DBNull.Value)
							visibleSats = Convert.ToInt32(dr[FIELD_EH_VISIBLE_SATELLITES]);
		
						string positionSystem = "";
						if(dr[FIELD_EH_POSITION_SYSTEM] != System.DBNull.Value)
							positionSystem = dr[FIELD_EH_POSITION_SYSTEM].ToString(); 

						int accuracy = 0;
						if(dr[FIELD_EH_POSITION_ACCURACY] != System.DBNull.Value)
							accuracy = Convert.ToInt32(dr[FIELD_EH_POSITION_ACCURACY]);
					
						double cumDistance = 0;
						if(dr[FIELD_EH_CUMULATIVE_DISTANCE] != System.DBNull.Value)
							cumDistance = Convert.ToDouble(dr[FIELD_EH_CUMULATIVE_DISTANCE]);
					
						GpsFix gpsFix = GpsFix.Unknown;
						if(dr[FIELD_EH_GPS_FIX] != System.DBNull.Value)
							gpsFix = PositionReading.ConvertIntToGPSFix(Convert.ToInt32(dr[FIELD_EH_GPS_FIX]));
						
						double horDOP = 0;
						if(dr[FIELD_EH_HORIZONTAL_DILUTION_OF_PRECISION] != System.DBNull.Value)
							horDOP = Convert.ToDouble(dr[FIELD_EH_HORIZONTAL_DILUTION_OF_PRECISION]);
					
						double verDOP = 0;
						if(dr[FIELD_EH_VERTICAL_DILUTION_OF_PRECISION] != System.DBNull.Value)
							verDOP = Convert.ToDouble(dr[FIELD_EH_VERTICAL_DILUTION_OF_PRECISION]);

						pr = new PositionReading(xCoord,yCoord,zCoord,
							visibleSats,positionSystem,
							accuracy,gpsFix, horDOP, verDOP, cumDistance, false);
					}

					string filter = "EventKey = " + eventKey;
					// Each event takes only its own element rows. An event with none gets an empty
					// array, not null.
					DataRow[] drElement = dtElement.Select(filter);
					
					// Create data element array
					DataElement[] de = new DataElement[drElement.Length];
					for(int ci = 0; ci != drElement.Length; ci ++ )
					{
						de[ci] = new DataElement();
						de[ci].Name = (string)drElement[ci][FIELD_EDE_ELEMENT_NAME].ToString();
						int elementDataType = Convert.ToInt32(drElement[ci][FIELD_EDE_ELEMENT_DATA_TYPE]);
						de[ci].ElementDataTypeDbDataType = elementDataType;
						// A null text or numeric value leaves that property of the element unset.
						if (!drElement[ci].IsNull(FIELD_EDE_ELEMENT_VALUE_TEXT))
						{
							de[ci].ValueText = drElement[ci][FIELD_EDE_ELEMENT_VALUE_TEXT].ToString();
						}
						if (!drElement[ci].IsNull(FIELD_EDE_ELEMENT_VALUE_NUMERIC))
						{
							de[ci].ValueNumeric = Convert.ToDouble(drElement[ci][FIELD_EDE_ELEMENT_VALUE_NUMERIC]);
						}
					}
					
					// Finally rebuild event packet in XML structure for uploading
					EventPacket ee = new EventPacket(localTime,clientId,
						eventSequence,
						primaryToken,
						primaryTokenReferenceGroup,
						referenceDataVersion,
						eventType,
						eventSource,
						pr,
						de);

					// extra attributes not in the constructor
					ee.HasBeenDeleted = Convert.ToBoolean(dr[FIELD_EH_HAS_BEEN_DELETED]);
					// The checksum column holds the edit timestamp. When it is null, EditTimestamp
					// keeps the default set by EventPacket.
					if (dr[FIELD_EH_CHECKSUM] != System.DBNull.Value)
					{
						ee.EditTimestamp = Convert.ToInt64(dr[FIELD_EH_CHECKSUM]);
					}
					
					ee.EventKey = eventKey;
					eps.Add(ee);
				}
			}
			catch(Exception e)
			{
				MMTrace.TraceError("Exception while creating an EventPacketSet. " + e.ToString());
				throw e;
			}
			return eps;
		}

		// *NOTE*   In pass 2 in the Sync manager we will need to update the default event keys to the server generated event keys
		// The storeEvent(EventPacket ep) is the preferred method for writing events to the EventStore
		/// <summary>
		/// Updates an event key.
		/// </summary>
		/// <param name="eventKey"></param>
		/// <param name="eventPacketAmI"></param>
		private void UpdateStoredEventKey(long eventKey, EventPacket eventPacketAmI)
		{
			// Nothing is written when the two keys are already equal. Only the header row is
			// rekeyed, so its element rows keep the old key.
			if(eventPacketAmI.EventKey != eventKey)
			{
				IDbConnection con = null;
				try
				{
					// open the connection
					con = DatabaseConnection.GetConnection();
				
					// open the connection
					con.Open();

					string sql = "UPDATE " + m_EventHeaderTable +
						" SET EventKey = " + eventPacketAmI.EventKey +
						" WHERE EventKey = " + eventKey + ";";
					
					// create the sql command
					IDbCommand cmd = con.CreateCommand();
					cmd.CommandText = sql;
						
					// execute the command
					cmd.ExecuteNonQuery();
				}
				finally
				{
					if ( con != null)
						con.Close();	
				}
			}
		}

		private int GetColumnIndex(string columnName, DataTable dt) 
		{
			int indexColumn = -1;
			// If no column matches, the loop runs to the end and returns Columns.Count, not -1.
			for(indexColumn = 0; indexColumn < dt.Columns.Count; indexColumn ++ )
			{
				if(dt.Columns[indexColumn].ColumnName == columnName)
				{
					break;
				}
			}
			return indexColumn;
		}

		private IDbCommand CreateDeleteCommandProcessedEvents(IDbConnection con,string table)
		{
			IDbCommand dc = con.CreateCommand();
			
			int deleted = (int)MessageProcessedState.Processed;

			string filterMsgProcessState =m_EventHeaderTable +".MessageProcessState";
			string filterLinkHeader = m_EventHeaderTable +".EventKey";
			string filterLinkElement = m_EventDataElementTable + ".EventKey";
			// Any table value other than header or element leaves the command with no text.
			if(table.ToUpper() == "HEADER")
			{
				dc.CommandText = "DELETE FROM " + m_EventHeaderTable + " WHERE MessageProcessState = " + deleted;
			}
			else if (table.ToUpper() == "ELEMENT")
			{
				// Element rows are chosen through their header's state, so this must run while the
				// headers still exist.
				dc.CommandText = "DELETE FROM " + m_EventDataElementTable + 
					" WHERE Exists(SELECT " + filterMsgProcessState + " FROM " + m_EventHeaderTable + 
					" WHERE " + filterMsgProcessState+" = " +deleted +" AND " + filterLinkHeader+ " = " + filterLinkElement + ")";				
			}
			return dc;
		}

		private IDbCommand CreateDeleteHeaderCommand(IDbConnection connObject, EventPacket evp)
		{
			string deleteCommandSQL = "DELETE FROM " + m_EventHeaderTable + " WHERE EventKey = " + evp.EventKey;
			IDbCommand deleteCommand = DatabaseCommand.GetDatabaseCommand(deleteCommandSQL, connObject);
			return deleteCommand;
		}

		private IDbCommand CreateDeleteDataElementCommand(IDbConnection connObject, EventPacket evp)
		{
			string deleteCommandSQL = "DELETE FROM " + m_EventDataElementTable + " WHERE EventKey = " + evp.EventKey;
			IDbCommand deleteCommand = DatabaseCommand.GetDatabaseCommand(deleteCommandSQL, connObject);
			return deleteCommand;
		}

		private IDbCommand CreateInsertHeaderCommand(IDbConnection connObject, EventPacket ep, BusinessLogicState bls, MessageProcessedState mps)
		{
			string comma = ", ";
			string quote = "'";
			int businessLogicStateType = (int) bls;
			int messageProcessedState = (int) mps;
			// Sql Header
			string sqlInsertHeader = " (" + FIELD_EH_EVENT_KEY + comma +
				FIELD_EH_EVENT_SEQUENCE + comma+ 
				FIELD_EH_CLIENT_ID + comma +
				FIELD_EH_EVENT_TIME + comma +
				FIELD_EH_DATABASE_LOGGED_TIME + comma +
				FIELD_EH_PRIMARY_TOKEN + comma +
				FIELD_EH_PRIMARY_TOKEN_REF_GROUP + comma +
				FIELD_EH_REFERENCE_DATA_VERSION + comma +
				FIELD_EH_EVENT_TYPE + comma +
				FIELD_EH_EVENT_SOURCE + comma +
				FIELD_EH_HAS_BEEN_DELETED + comma +
				FIELD_EH_X_COORD + comma +
				FIELD_EH_Y_COORD + comma +
				FIELD_EH_Z_COORD + comma +
				FIELD_EH_VISIBLE_SATELLITES + comma +
				FIELD_EH_POSITION_SYSTEM + comma +
				FIELD_EH_POSITION_ACCURACY + comma +
				FIELD_EH_CUMULATIVE_DISTANCE + comma +
				FIELD_EH_GPS_FIX + comma +
				FIELD_EH_HORIZONTAL_DILUTION_OF_PRECISION + comma +
				FIELD_EH_VERTICAL_DILUTION_OF_PRECISION + comma + 
				FIELD_EH_MESSAGE_PROCESS_STATE + comma +
				FIELD_EH_EVENT_BUSINESS_LOGIC_STATE + comma +
				FIELD_EH_CHECKSUM +	// DB2748: New Sync - store the timestamp as our checksum (apparently poorly named, hence the extra comment!)
				")";

			// values
			string stringEventTime = DatabaseUtilititiesSQL.ConvertToSQLInsertFormat(ep.EventTime);
			string stringTodaysDateTime = DatabaseUtilititiesSQL.ConvertToSQLInsertFormat(DateTime.Now);
			string sqlInsertValues = "";
			// Without a position reading, all ten position columns are stored as SQL null.
			// CreateEventPacketSet then rebuilds the placeholder reading.
			if( ep.PositionReading !=null)
			{
				sqlInsertValues = " (" + ep.EventKey + comma + 
					ep.EventSequence + comma +
					ep.ClientId.Identifier.ToString() + comma +
					quote + stringEventTime + quote + comma +
					quote + stringTodaysDateTime + quote + comma +
					quote + DatabaseUtilititiesSQL.EncodeSQLStringElement(ep.PrimaryToken) + quote + comma +  
					quote + DatabaseUtilititiesSQL.EncodeSQLStringElement(ep.PrimaryTokenReferenceGroup) + quote + comma +
					ep.ReferenceDataVersion + comma +
					ep.EventType.EventTypeId + comma +
					quote + DatabaseUtilititiesSQL.EncodeSQLStringElement(ep.EventSource) + quote + comma +
					// We already now create the whole list of event packets for insertion. any not in the eventstore we should
					// really be able to treat it as not deleted.
					(ep.HasBeenDeleted ? 1 : 0) + comma +
					ep.PositionReading.XPosition.ToString(CultureInfo.InvariantCulture) + comma +
					ep.PositionReading.YPosition.ToString(CultureInfo.InvariantCulture) + comma +
					ep.PositionReading.ZPosition.ToString(CultureInfo.InvariantCulture) + comma +
					ep.PositionReading.VisibleSatellites + comma +
					quote + DatabaseUtilititiesSQL.EncodeSQLStringElement(ep.PositionReading.PositionSystem) + quote + comma +
					ep.PositionReading.PositionAccuracy + comma +
					ep.PositionReading.CumulativeDistance.ToString(CultureInfo.InvariantCulture) + comma +
					PositionReading.ConvertGPSFixToInt(ep.PositionReading.GpsFix) + comma +
					ep.PositionReading.HorizontalDilutionOfPrecision.ToString(CultureInfo.InvariantCulture) + comma +
					ep.PositionReading.VerticalDilutionOfPrecision.ToString(CultureInfo.InvariantCulture) + comma +
					messageProcessedState.ToString() + comma +
					businessLogicStateType.ToString() + comma +
					ep.EditTimestamp + 	// DB2748: Store the timestamp as our checksum
					")";
			}
			else
			{
				sqlInsertValues = " (" + ep.EventKey + comma + 
					ep.EventSequence + comma +
					ep.ClientId.Identifier.ToString() + comma +
					quote + stringEventTime + quote + comma +
					quote + stringTodaysDateTime + quote + comma +
					quote + DatabaseUtilititiesSQL.EncodeSQLStringElement(ep.PrimaryToken) + quote + comma +  
					quote + DatabaseUtilititiesSQL.EncodeSQLStringElement(ep.PrimaryTokenReferenceGroup) + quote + comma +
					ep.ReferenceDataVersion + comma +
					ep.EventType.EventTypeId + comma +
					quote + DatabaseUtilititiesSQL.EncodeSQLStringElement(ep.EventSource) + quote + comma +
					// We already now create the whole list of event packets for insertion. any not in the eventstore we should
					// really be able to treat it as not deleted.
					(ep.HasBeenDeleted ? 1 : 0) + comma +
					"null" + comma +
					"null" + comma +
					"null" + comma +
					"null" + comma +
					"null" + comma +
					"null" + comma +
					"null" + comma +
					"null" + comma +
					"null" + comma +
					"null" + comma +messageProcessedState.ToString() + comma +
					businessLogicStateType.ToString() + comma +
					ep.EditTimestamp + 	// DB2748: Store the timestamp as our checksum
					")";
			}

			// Combine individual parts to complete a sql insert command
			string sqlInsertCommandSQL = "Insert into " + m_EventHeaderTable + sqlInsertHeader + " VALUES " + sqlInsertValues;
			IDbCommand insertCommand = DatabaseCommand.GetDatabaseCommand(sqlInsertCommandSQL, connObject);
			return insertCommand;
		}

		private IDbCommand CreateInsertDataElementCommand(IDbConnection connObject, long eventKey, DataElement dataElement)
		{
			string comma = ", ";
			string quote = "'";
			int elementDataType = (int) dataElement.ElementDataType;
			// Sql Blank Data element parameter
			string sqlInsertDataElement = " (" + FIELD_EDE_ELEMENT_NAME + comma + 
				FIELD_EH_EVENT_KEY + comma + 
				FIELD_EDE_ELEMENT_DATA_TYPE + comma + 
				FIELD_EDE_ELEMENT_VALUE_TEXT + comma + 
				FIELD_EDE_ELEMENT_VALUE_NUMERIC +
				")";

			// Sql header
			// A null text is written as SQL null, unquoted, and the caller's element is left as it is.
			string valueText = "null";
			if (dataElement.ValueText != null)
				valueText = quote + DatabaseUtilititiesSQL.EncodeSQLStringElement(dataElement.ValueText) + quote;

			// The name and text are encoded because they sit inside quotes in the SQL text. The
			// numeric value is written in the invariant culture's form, so a decimal comma never
			// splits it into two values.
			string sqlInsertValues = " (" + quote + DatabaseUtilititiesSQL.EncodeSQLStringElement(dataElement.Name) + quote + comma + 
				eventKey + comma +
				elementDataType + comma + 
				valueText + comma + 
				dataElement.ValueNumeric.ToString(CultureInfo.InvariantCulture) + 
				")";
	 
			// Combine individual parts to complete a sql insert command
			string sqlInsertDataElementCommand = "Insert into " + m_EventDataElementTable + sqlInsertDataElement + " VALUES " + sqlInsertValues;

			IDbCommand insertCommand = DatabaseCommand.GetDatabaseCommand(sqlInsertDataElementCommand, connObject);
			return insertCommand;
		}

		/// <summary>
		/// Creates a specific Client Id event number in local store sql query.
		/// </summary>
		/// <param name="clientID"></param>
		private static string CreateClientEventNumberInLocalStoreSqlQuery(int clientID)
		{
			// Every "x" in the template is replaced with the id. For example, 7 gives "SELECT
			// COUNT(*) FROM Client_7_ClientEventHeader".
			return string.Format("SELECT COUNT(*) FROM {0}",CLIENT_ID_EVENTHEADER_TABLE.Replace("x",clientID.ToString()));
		}





		/// <summary>
		/// Returns the number of events in the local event store for specific client id.
		/// </summary>
		/// <param name="clientId"></param>
		/// <returns></returns>
		public int GetNumberOfEventsInLocalStore(ClientId clientID)
		{

			// create command
			try
			{
				using(IDbConnection con = DatabaseConnection.GetConnection())
				{
					IDbCommand cmd = DatabaseCommand.GetDatabaseCommand();
					cmd.CommandType = CommandType.Text;
					// Unlike the other counts, this names the table from the given client id, not
					// from the one set in Initialise, and it takes no lock.
					cmd.CommandText = CreateClientEventNumberInLocalStoreSqlQuery((int)clientID.Identifier);
					con.Open();
					cmd.Connection = con;
					// The cast assumes COUNT(*) comes back as a boxed int, which holds for
					// SqlClient on SQL Server.
					int count = (int)cmd.ExecuteScalar();
					con.Close();
					return count;
				}
			}
			catch (Exception)
			{
				throw;
			}
		}
	}
}
