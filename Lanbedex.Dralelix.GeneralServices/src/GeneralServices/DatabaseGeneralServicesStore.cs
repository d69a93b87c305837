using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;
using System.Threading;
using System.Collections.Generic;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.GeneralServices;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.Database;
using Lanbedex.Dralelix.ClientDatabase;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.GeneralServices
{
    /// <summary>
    /// This class is a specific implementation of the General Services Storage interface to store 
    /// client messages in a Database. 
    /// <see cref="IGeneralServicesStore">IGeneralServicesStore</see>
    /// </summary>
    class DatabaseGeneralServicesStore : IGeneralServicesStore
    {
        const string QUERY_GET_NEXT_MESSAGE_ID      = "SELECT MAX( MessageLogId ) as MessageLogId from {0}ClientMessageLog";
        const string QUERY_GET_NEXT_PARAMETER_ID    = "SELECT MAX( MessageLogParametersId ) as MessageLogParametersId FROM {0}ClientMessageLogParameters";
        const string QUERY_UPDATE_PROCESS_STATE     = "UPDATE {0}ClientMessageLog SET MessageProcessState = '{1}' WHERE MessageLogId = '{2}'";
        const string QUERY_QUERY_DELETE_STATE       = "SELECT DeleteWhenProcessed from {0}ClientMessageLog where messagelogId = '{1}'";
        const string QUERY_DELETE_MESSAGE           = "DELETE FROM {0}ClientMessageLog where messagelogid = '{1}'";

        const string CLIENT_EVENTHEADER_KEY_COLUMN = "EventKey";
        public const string CLIENT_ID_EVENTHEADER_TABLE = "Client_x_ClientEventHeader";

        //sql server errors.
        private const int SQL_PRIMARY_KEY_VIOLATION_ERROR_NUMBER = 2627;

        private static ArrayList m_syncRoot = new ArrayList();

        private string m_tableIdentifier;
        private long m_messageSequenceId;

        #region Contructors

        /// <summary>
        /// .ctor
        /// </summary>
        public DatabaseGeneralServicesStore()
        {
        }

        #endregion

        /// <summary>
        /// SyncRoot object for the database.
        /// This needs to be a single static instance so we don't get concurrency errors.
        /// </summary>
        /// <returns>The SyncRoot</returns>
        public static Object SyncRoot
        {
            get 
            { 
                if ( m_syncRoot == null )
                {
                    m_syncRoot = new ArrayList();
                }

                return m_syncRoot.SyncRoot; 
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can be placed inside a sql string literal.
        /// </summary>
        /// <param name="value">The value to escape.</param>
        /// <returns>The escaped value, null if the value was null.</returns>
        private static string EscapeSqlLiteral( object value )
        {
            return value == null ? null : value.ToString().Replace( "'", "''" );
        }

        #region IGeneralServicesStore members

        /// <summary>
        /// Intialises the store. Verifies the client store tables, creates if neccessary
        /// </summary>
        public bool IntialiseStore()
        {
            if ( m_tableIdentifier != "" )
            {
                DatabaseGeneralServicesStoreTableCreator.VerifyStoreTables( m_tableIdentifier );
                return true;
            }

            return false;
        }

        /// <summary>
        /// Inserts a message into the database table for a certain identifier.
        /// </summary>
        /// <param name="messagePacket">The message to insert</param>
        public void InsertMessage( LogMessagePacket messagePacket )
        {
            IDbConnection connObject = null;

            try
            {
                connObject = DatabaseConnection.GetConnection();
                long messageId = GetNextMessageId();

                #region Message

                // Create the Insert Message command. 
                string insertString = CreateInsertMessageCommand(messagePacket, messageId);

                #endregion
                #region Message Parameters

                int parameterId;

                if ( messagePacket.MessageParams != null )
                {
                    parameterId = 0;

                    for ( int i = 0; i < messagePacket.MessageParams.Length; ++i ) 
                    {
                        insertString += CreateInsertMessageParameter( messagePacket.MessageParams[i], messageId, i, ref parameterId );
                    }
                }

                #region Run SQL command

                lock ( SyncRoot )
                {
                    // Run SQL command
                    RunSqlQuery( connObject, insertString );
                }

                #endregion
                #endregion
            }
            catch ( Exception e )
            {
                MMTrace.TraceError( "An exception occurred while trying to Insert a new Message: " + e.Message );
                throw e; 
            }
            finally
            {
                if( connObject != null )
                {
                    connObject.Close();
                }
            }
        }

        public LogMessagePacketSet SelectMessageSet( bool SetUnprocessedToProcessd, MessageProcessedStateConstants.MessageProcessedState state ) 
        {
            if ( m_tableIdentifier == null )
            {
                throw new InvalidClientIdentifierException( "The GeneralServciesStore client identifier has not been initalised." );
            }

            LogMessagePacketSet retval = null;
            string limiter = "MessageProcessState = '" + state.ToString() + "'";

            IDbConnection connObject = DatabaseConnection.GetConnection();
            retval = SelectMessageSet( SetUnprocessedToProcessd, limiter, connObject, false, 0 );
                        
            return retval;
        }

        public LogMessagePacketSet SelectMessageSet( bool SetUnprocessedToProcessd ) 
        {
            if ( m_tableIdentifier == null )
            {
                throw new InvalidClientIdentifierException( "The GeneralServciesStore client identifier has not been initalised." );
            }

            LogMessagePacketSet retval = null;
	
            IDbConnection connObject = DatabaseConnection.GetConnection();
            retval = SelectMessageSet( SetUnprocessedToProcessd, "", connObject, false, 0 );
                        
            return retval;
		}

		public LogMessagePacketSet SelectMessageSet( bool SetUnprocessedToProcessd, int maximum ) 
		{
			if ( m_tableIdentifier == null )
			{
				throw new InvalidClientIdentifierException( "The GeneralServciesStore client identifier has not been initalised." );
			}

			LogMessagePacketSet retval = null;
	
			IDbConnection connObject = DatabaseConnection.GetConnection();
			retval = SelectMessageSet( SetUnprocessedToProcessd, "", connObject, true, maximum );
						
			return retval;
		}

		public LogMessagePacketSet SelectMessageSet( bool SetUnprocessedToProcessd, MessageProcessedStateConstants.MessageProcessedState state, int maximum ) 
		{
			if ( m_tableIdentifier == null )
			{
				throw new InvalidClientIdentifierException( "The GeneralServciesStore client identifier has not been initalised." );
			}

			LogMessagePacketSet retval = null;
			string limiter = "MessageProcessState = '" + state.ToString() + "'";

			IDbConnection connObject = DatabaseConnection.GetConnection();
			retval = SelectMessageSet( SetUnprocessedToProcessd, limiter, connObject, true, maximum );
						
			return retval;
		}

        #region Select Message Set
        /// <summary>
        /// Selects a block of messages from the DB. Setting a number to 0 means unlimited.
        /// </summary>
        /// <param name="SetUnprocessedToProcessd"></param>
        /// <returns>A LogMessagePacketSet</returns>
        private LogMessagePacketSet SelectMessageSet( bool SetUnprocessedToProcessd, string additionalWhereClause, IDbConnection connObject, bool limitCount, int count ) 
        {
			bool connectionWasOpen = false;
            LogMessagePacketSet buffer = new LogMessagePacketSet();
            IDbDataAdapter dAdapter;
            IDbDataAdapter paramAdapter;
			DataTable paramTable;
			string top;
            string selectString;

            try
            {
				lock ( SyncRoot )
				{
					connectionWasOpen = (connObject.State == ConnectionState.Open);
					if (!connectionWasOpen)
					{
						connObject.Open();
					}

					// Retrieve the messages.
					DataTable messagesTable = new DataTable();
                
					top = "";
					if ( limitCount )
					{
						top = " TOP " + count.ToString() + " ";
					}

					string messagesSelectString = "SELECT {0} * FROM {1} ";

					selectString = string.Format( messagesSelectString, top, m_tableIdentifier + "ClientMessageLog" );						
					if( additionalWhereClause.Trim() != "" ) 
					{
						selectString = selectString + " WHERE " + additionalWhereClause;
					}
					// use MessageLogId to order rather than LogDateTime as LogDateTime only has a resolution of around 1/3rd of a second
					selectString += " ORDER BY MESSAGELOGID";

					dAdapter = DatabaseCommand.GetDataAdapter(selectString, connObject);

					if (limitCount)
					{
						DatabaseCommand.FillDataAdapter(dAdapter, messagesTable, count);
					}
					else
					{
						DatabaseCommand.FillDataAdapter(dAdapter, messagesTable);
					}

					// Retrieve the Parameters

					paramTable = new DataTable();

					string mlids = "";

					if(messagesTable.Rows.Count > 0)
					{
						mlids = " WHERE ";
						DataRow row = null;
						row = messagesTable.Rows[ messagesTable.Rows.Count - 1];
						mlids += "MessageLogId <= " + Convert.ToInt64(row["MessageLogId"]).ToString();

						selectString = "SELECT * FROM " + m_tableIdentifier + "ClientMessageLogParameters" + mlids + " ORDER BY MESSAGELOGID ";

						paramAdapter = DatabaseCommand.GetDataAdapter(selectString, connObject);
						DatabaseCommand.FillDataAdapter(paramAdapter, paramTable);
					}
					
					DatabaseCommand.GetCommandBuilder(dAdapter);

					// Create and return the message packet sandwiched between the 
					// parameters and current message. To do this, we must also 
					// update the database.

					buffer = CreateMessagePacket( SetUnprocessedToProcessd, ref messagesTable, paramTable, limitCount, count );

					DatabaseCommand.UpdateDataAdapter( dAdapter, messagesTable );
				}
            }
            catch ( Exception e )
            {
                MMTrace.TraceError( "An exception occurred while running the selection command: " + e.Message );
                throw e;
            }
            finally
            {
				if (!connectionWasOpen)
				{
					connObject.Close();
				}
            }  
  
            return buffer;
        }

        /// <summary>
        /// Runs a simple sql statement against the database. This is used for things like 
        /// insert destroy update delete stuff.
        /// </summary>
        /// <param name="sqlquery">The sql statement to execute</param>
        /// <returns>0 on success, 3 on failure</returns>
        private LogMessageResult RunSqlQuery( IDbConnection connObject, string sqlquery )
        {
            LogMessageResult retval = LogMessageResult.FailurePermanent;

            try
            {
                if ( connObject.State != ConnectionState.Closed )
                {
                    connObject.Close();
                }

                // Execute the insert query.
                IDbCommand ICommand = DatabaseCommand.GetDatabaseCommand( sqlquery, connObject );
                connObject.Open();
                ICommand.ExecuteNonQuery();
                retval = LogMessageResult.Success;
            }
            catch ( SqlException sqlException )
            {
                MMTrace.TraceError( "An exception occurred while running a sql command: " + sqlException.Message );
                throw sqlException;
            }
            catch ( Exception e )
            {
                MMTrace.TraceError( "An exception occurred while running a sql command: " + e.Message );
                throw e;
            }
            finally
            {
                // Close the connnection.
                connObject.Close();
            }

            return retval;
        }

        /// <summary>
        /// Create the insert query command for a message packet.
        /// </summary>
        /// <param name="packet">The message packet.</param>
        /// <param name="messageId">The message id.</param>
        /// <returns>A sql query string to insert a message</returns>
        private string CreateInsertMessageCommand( LogMessagePacket packet, long messageId )
        {
            if ( m_tableIdentifier == null )
            {
                throw new InvalidClientIdentifierException( "The GeneralServciesStore client identifier has not been initalised." );
            }

            // remove quote - all user associated data needs to go through this.

            string strippedMessage = packet.MessageDetails.Replace( '\'', '"' );
            
            if ( strippedMessage.Length > 1000 ) 
            {
                strippedMessage = strippedMessage.Substring( 0, 1000 );
            }

            string returnObj = "Insert into " + m_tableIdentifier + "clientMessageLog "
                + "( shiftid, " 
                + "MessageCode, "
                + "MessageDetails, "
                + "LogDateTime, "
                + "Severity, "
                + "ModuleId, "
                + "ClientId, "
                + "UserName, "
                + "MessageLogid, " 
                + "DeleteWhenProcessed, "
                + "MessageProcessState ) VALUES ( '" + EscapeSqlLiteral( packet.ShiftId.Name ) + "', '"
                + EscapeSqlLiteral( packet.MessageCode ) + "', '"
                + strippedMessage + "', '"
                + DatabaseUtilititiesSQL.ConvertToSQLInsertFormat( packet.RequestTime ) + "', '"
                + EscapeSqlLiteral( packet.Severity ) + "', '"
                + EscapeSqlLiteral( packet.ModuleId ) + "', '"
                + packet.ClientId.Identifier + "', '"
                + EscapeSqlLiteral( packet.UserName ) + "', '"
                + messageId + "', '0', '"
                + MessageProcessedStateConstants.MessageProcessedState.Unprocessed.ToString() + "' )";
            return returnObj;
        }

        /// <summary>
        /// Gets the next message id.
        /// </summary>
        /// <returns>The next message id.</returns>
        private long GetNextMessageId()
        {
            long nextId = 0; 

            unchecked
            {
                // use sqeuence id as the milli sec clock is not process safe or thread safe.
                nextId = (Interlocked.Increment(ref m_messageSequenceId));  
            }

            DateTime epochTime = new DateTime( 2006,1,1 );
            TimeSpan ts;
            ts = DateTime.Now.Subtract( epochTime );

            // number of seconds since 1 Jan 2006 
            string IdAsNumber = Convert.ToInt32( Math.Floor( ts.TotalSeconds ) ).ToString();
            
            // need number unique across threads - most the sequentially allocated ID - DateTime can return the same milli sec value.
            // The counter has a fixed width, so ids stay in time order after a restart.
            IdAsNumber += (nextId % 1000000).ToString("D6");

            try
            {
                nextId = Convert.ToInt64(IdAsNumber);
            }
            catch
            {
                nextId = System.DateTime.Now.Ticks;
            }

            return nextId;
        }

        /// <summary>
        /// CreateMessagePacket takes the messageTables and parameterTables from a Database.DataSet,
        /// and creates a LogMessagePacketSet. It is used by the database version of the the GeneralServicesStore
        /// to create and return a LogMessagePacketSet based upon info from the database.
        /// </summary>
        /// <param name="messageTable">DataTable containing messages from the database..</param>
        /// <param name="paramTable">DataTable containing parameters from the database.</param>
        /// <returns>A LogMessagePacketSet constructed from the database info.</returns>
        private LogMessagePacketSet CreateMessagePacket( bool SetUnprocessedToProcessd, ref DataTable messageTable, DataTable paramTable, bool limitCount, int count )
        {
            if ( m_tableIdentifier == null )
            {
                throw new InvalidClientIdentifierException( "The GeneralServciesStore client identifier has not been initalised." );
            }
            
            LogMessagePacketSet packetsSet = null;

            try
            {
                if ( messageTable != null )
                {
                    packetsSet = new LogMessagePacketSet();

					if ( limitCount )
					{
						if ( messageTable.Rows.Count < count )
						{
							count = messageTable.Rows.Count;
						}
					}
					else
					{
						count = messageTable.Rows.Count;
					}

					DataRow[] drArray = null;
                    string[] messageParameters = null;

                    for ( int i = 0; i < count; ++i )
                    {
                        drArray = paramTable.Select( "MessageLogId = " + messageTable.Rows[i]["MessageLogId"].ToString() );
                        messageParameters = null;

                        if ( drArray.GetLength( 0 ) > 0 )
                        {
                            messageParameters = new string[ drArray.GetLength( 0 ) ];

                            for ( int y = 0; y < drArray.GetLength( 0 ); ++y )
                            {
                                messageParameters[y] = drArray[y]["MessageLogParametersValue"].ToString();
                            }
                        }

                        DateTime dt =  Convert.ToDateTime( messageTable.Rows[i]["LogDateTime"].ToString() );

						packetsSet.Add( new LogMessagePacket( 
                            messageTable.Rows[i]["ModuleId"].ToString(),
                            messageTable.Rows[i]["UserName"].ToString(),
                            dt.ToLocalTime(),
                            messageParameters,
                            messageTable.Rows[i]["Severity"].ToString(), 
                            messageTable.Rows[i]["MessageCode"].ToString(),
                            messageTable.Rows[i]["MessageDetails"].ToString(),
                            new ClientId( Convert.ToUInt32( messageTable.Rows[i]["ClientId"].ToString() ) ),
                            new ShiftId( messageTable.Rows[i]["ShiftId"].ToString() ),
                            Convert.ToInt64( messageTable.Rows[i]["MessageLogId"].ToString() ) ) );

						if ( SetUnprocessedToProcessd )
						{
							if ( messageTable.Rows[i]["MessageProcessState"].ToString() == MessageProcessedStateConstants.MessageProcessedState.Unprocessed.ToString() )
							{
								messageTable.Rows[i]["MessageProcessState"] = MessageProcessedStateConstants.MessageProcessedState.Pending;
							}
						}
                    }
                }
            }
            catch ( Exception e )
            {
                MMTrace.TraceError( "An error occurred while trying to Create the message Packet: " + e.Message );
                packetsSet = null;
            }

            return packetsSet;
        }
        #endregion

		/// <summary>
        /// Unsubscribes a shift by setting Messages to unsubscribe.
        /// </summary>
        /// <param name="shiftId">The shift to unsubscribe.</param>
		public bool UnsubcribeShift( ShiftId shiftId )
		{
			if ( m_tableIdentifier == null )
			{
				throw new InvalidClientIdentifierException( "The GeneralServciesStore client identifier has not been initalised." );
			}

			bool retval = false;
			IDbConnection connObject = DatabaseConnection.GetConnection();

			try
			{
				connObject.Open();

				// Begin a transaction
				string deleteParamString = "";
				string deleteMsgString = "";

				this.BuildDeleteSqlString( shiftId.Name, ref deleteMsgString, ref deleteParamString );

				IDbTransaction iDbTran = DatabaseCommand.GetTransaction( connObject );
				IDbCommand iDbCommand = DatabaseCommand.GetDatabaseCommand( deleteParamString, connObject );
				iDbCommand.Transaction = iDbTran;

				IDbCommand iDbCommand1 = DatabaseCommand.GetDatabaseCommand( deleteMsgString, connObject );
				iDbCommand1.Transaction = iDbTran;

				// Run the Message Delete command.
				try
				{
					iDbCommand.ExecuteNonQuery();
					iDbCommand1.ExecuteNonQuery();
					iDbTran.Commit();
				}
				catch ( Exception )
				{
					iDbTran.Rollback();
				}
				

				// Update the messages with the delete if neccessary flag.
				string updateString = BuildUpdateDeleteWhenProcessedSql( shiftId.Name );
				IDbCommand iDbUpdateCommand = DatabaseCommand.GetDatabaseCommand( updateString, connObject );
				iDbUpdateCommand.ExecuteNonQuery();

				retval = true;
			}			
			catch ( Exception e )
			{
				MMTrace.TraceError( "An error occurred while unsubscribing a shift: " + e.Message );
				throw e;
			}
			finally
			{
				connObject.Close();
			}

			return retval;
		}

		/// <summary>
		/// This method builds the sql for deleting messages where the 
		/// processed message state is set to PROCESSED or REPORT_GENERATED
		/// </summary>
		/// <param name="shiftId"></param>
		/// <param name="sqlMessageString"></param>
		/// <param name="sqlParamString"></param>
		private void  BuildDeleteSqlString( string shiftId, ref string sqlMessageString, ref string sqlParamString ) 
		{
			if ( m_tableIdentifier == null )
			{
				throw new InvalidClientIdentifierException( "The GeneralServciesStore client identifier has not been initalised." );
			}

			shiftId = EscapeSqlLiteral( shiftId );

			// First we need to do the message parameters.
			string messageParam = m_tableIdentifier + "ClientMessageLogParameters";
			string messageTable = m_tableIdentifier + "ClientMessageLog";

			sqlParamString = "delete from " + messageParam
							  + " where Exists( select MessageLogId from "
							  + messageTable + " where "
							  + messageTable +".ShiftId= '"
							  + shiftId 
							  + "' and ( " + messageTable +".MessageProcessState = '" 
							  + MessageProcessedStateConstants.MessageProcessedState.Processed.ToString() 
							  + "' OR " + messageTable + ".MessageProcessState = '" + MessageProcessedStateConstants.MessageProcessedState.Processed.ToString()
							  + "' ) and " + messageTable + ".MessageLogId = " + messageParam + ".MessageLogId)";

			// Then we need to do the messages.
			sqlMessageString = " delete from " 
							  + messageTable + " where "
							  + messageTable + ".ShiftId= '"
							  + shiftId 
							  + "' and ( " + messageTable +".MessageProcessState = '" 
							  + MessageProcessedStateConstants.MessageProcessedState.Processed.ToString() 
							  + "' OR " 
							  + messageTable +".MessageProcessState = '" 
							  + MessageProcessedStateConstants.MessageProcessedState.Processed.ToString() 
							  + "' )";
		}

		/// <summary>
		/// This method builds the sql for updating messages with 
		/// the delete when processed flag, if the message processse
		/// state is not PROCESSED or REPORT_GENERATED
		/// </summary>
		/// <param name="shiftId">The shift Id to unsubscribe</param>
		/// <returns>Sql string for update the delete when processed flag.</returns>
		private string BuildUpdateDeleteWhenProcessedSql( string shiftId ) 
		{		
			if ( m_tableIdentifier == null )
			{
				throw new InvalidClientIdentifierException( "The GeneralServciesStore client identifier has not been initalised." );
			}

			shiftId = EscapeSqlLiteral( shiftId );

			string updateString = "update " + m_tableIdentifier + "ClientMessageLog set DeleteWhenProcessed = '1' where ShiftId = '" 
								  + shiftId + "' and ( MessageProcessState != '"
								  + MessageProcessedStateConstants.MessageProcessedState.Processed.ToString()
								  + "' and MessageProcessState != '"
								  + MessageProcessedStateConstants.MessageProcessedState.Processed.ToString() + "' )";

			MMTrace.TraceInformation( "Unsubscribe shift update command: " + updateString );

			return updateString;
		}

        /// <summary>
        /// Gets the next parameter id from the database. If no message parameter have been depoisted
        /// against the message 0 will be returned. If there has been parameters deposited against a
        /// message the parameterId will be the msb received plus 1, and LogMessageResult will be 
        /// LogMessageResult.Success.
        /// </summary>
        /// <param name="parameterId">The parameter id to get (output)</param>
        /// <returns></returns>
        private LogMessageResult GetNextParameterId( ref long parameterId )
        {
            if ( m_tableIdentifier == null )
            {
                throw new InvalidClientIdentifierException( "The GeneralServciesStore client identifier has not been initalised." );
            }

            LogMessageResult retVal = LogMessageResult.FailurePermanent;
            IDataReader iDataReader = null;

            // Get the connection object.
            IDbConnection iDbCon = DatabaseConnection.GetConnection();
            
            // Execute the data reader.
            try
            {
                iDbCon.Open();

                IDbCommand iDbCommand = DatabaseCommand.GetDatabaseCommand( string.Format( QUERY_GET_NEXT_PARAMETER_ID,  m_tableIdentifier ), iDbCon ); 
                iDataReader = iDbCommand.ExecuteReader();

                if ( iDataReader.Read() )
                {
                    // Extract the id
                    if ( iDataReader.IsDBNull(0) )
                    {
                        parameterId = 0;
                        retVal = LogMessageResult.Success;
                    }
                    else
                    {
                        parameterId = Convert.ToInt32( iDataReader.GetValue(0).ToString() );
                        parameterId = parameterId + 1;
                        retVal = LogMessageResult.Success;
                    }
                }
                else
                {
                    parameterId = 0;
                    retVal = LogMessageResult.Success;
                }
            }
            catch ( InvalidOperationException e )
            {
                MMTrace.TraceError( "An invalid operation exception occurred while trying to get the next parameter id: " + e.Message );
                throw e;
            }
            catch ( SqlException e )
            {
                MMTrace.TraceError( "An sql exception occurred while trying to get the next parameter id: " + e.Message + " " + e.Number );
                throw e;
            }
            catch ( Exception e )
            {
                MMTrace.TraceError( "An exception occurred while trying to get the next parameter id: " + e.Message );
                throw e;
            }
            finally
            {
                // Close the connection.
                if ( iDataReader != null )
                {
                    iDataReader.Close();
                }

                iDbCon.Close();
            }
            
            return retVal;
        }

        public void UpdateMessageProcessState( List<LogMessagePacketKey> messageKeys, MessageProcessedStateConstants.MessageProcessedState newState ) 
        {
            if ( m_tableIdentifier == null )
            {
                throw new InvalidClientIdentifierException( "The GeneralServciesStore client identifier has not been initalised." );
            }

            StringBuilder messageIds = new StringBuilder();
            StringBuilder sqlCommandText = new StringBuilder();
            IDbConnection connObject = null;

            try
            {
                string messageTableIdentifier = m_tableIdentifier + "ClientMessageLog";
                string messageTableParametersIdentifier = m_tableIdentifier + "ClientMessageLogParameters";
            
                connObject = DatabaseConnection.GetConnection();
                connObject.Open();

                messageIds.Length = 0;
                foreach ( LogMessagePacketKey key in messageKeys )
                {
                    messageIds.Append( key.MessageId.ToString()  );
                    messageIds.Append( "," );
                }
                messageIds.Remove( messageIds.Length - 1, 1 );

                if ( newState == MessageProcessedStateConstants.MessageProcessedState.Processed )
                {
                    IDbTransaction transaction = DatabaseCommand.GetTransaction( connObject );

                    sqlCommandText.Length = 0;
                    sqlCommandText.AppendFormat( "DELETE FROM {0} WHERE MessageLogId IN (SELECT MessageLogId FROM {1} WHERE DeleteWhenProcessed = 1 AND MessageLogId IN ({2}))", messageTableParametersIdentifier, messageTableIdentifier, messageIds.ToString());
                    IDbCommand deleteParameters = DatabaseCommand.GetDatabaseCommand( sqlCommandText.ToString(), connObject );
                    deleteParameters.Transaction = transaction;

                    sqlCommandText.Length = 0;
                    sqlCommandText.AppendFormat( "DELETE FROM {0} WHERE DeleteWhenProcessed = 1 AND MessageLogId IN ({1})", messageTableIdentifier, messageIds.ToString() );
                    IDbCommand deleteMessages = DatabaseCommand.GetDatabaseCommand( sqlCommandText.ToString(), connObject );
                    deleteMessages.Transaction = transaction;

                    try
                    {
                        deleteParameters.ExecuteNonQuery();
                        deleteMessages.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    catch ( Exception exc )
                    {
                        transaction.Rollback();
                        MMTrace.TraceWarning( "DatabaseGeneralServicesStore.UpdateMessageProcessState: Delete tranaction failed (and rolled back) Exception was: " + exc.ToString() );
                    }

                    sqlCommandText.Length = 0;
                    sqlCommandText.AppendFormat( "UPDATE {0} SET MessageProcessState = '{1}' WHERE DeleteWhenProcessed <> 1 AND MessageLogId IN ({2})", messageTableIdentifier, newState.ToString(), messageIds.ToString() );
                    IDbCommand updateState = DatabaseCommand.GetDatabaseCommand( sqlCommandText.ToString(), connObject );
                    updateState.ExecuteNonQuery();
                }
                else
                {
                    sqlCommandText.Length = 0;
                    sqlCommandText.AppendFormat( "UPDATE {0} SET MessageProcessState = '{1}' WHERE MESSAGELOGID IN ({2})", messageTableIdentifier, newState.ToString(), messageIds.ToString() );
                    IDbCommand updateState = DatabaseCommand.GetDatabaseCommand( sqlCommandText.ToString(), connObject );
                    updateState.ExecuteNonQuery();
                }
            }
            catch ( Exception e )
            {
                MMTrace.TraceError( "An error occurred while trying to update the process state: " + e.ToString() );
                throw;
            }
            finally
            {
                if ( connObject != null )
                {
                    connObject.Close();
                }
            }
        }

        #region ResetError
        /// <summary>
        /// Resets all the messages that are in an Error state to MessageProcessState.UNPROCESSED.
        /// </summary>
        public void ResetFailedMessageProcessedStateToUnProcessed() 
        {
            if ( m_tableIdentifier == null )
            {
                throw new InvalidClientIdentifierException( "The GeneralServciesStore client identifier has not been initalised." );
            }

            IDbConnection connObject = null;

            try
            {
                // Build the update query.
                string tName = m_tableIdentifier + "ClientMessageLog";
                string messageString = "Update " + tName + " Set MessageProcessState = '" 
                    + MessageProcessedStateConstants.MessageProcessedState.Unprocessed 
                    + "' Where MessageProcessState = '" 
                    + MessageProcessedStateConstants.MessageProcessedState.FailedToProcessAtServer
                    + "' OR MessageProcessState = '"
                    + MessageProcessedStateConstants.MessageProcessedState.FailedToBeAcknowledged
                    + "'";

                MMTrace.TraceInformation( messageString );

                // Get the connection object.
                connObject = DatabaseConnection.GetConnection();

                // Set up the command.
                connObject.Open();
                IDbCommand iDbCommand = DatabaseCommand.GetDatabaseCommand( messageString, connObject );

                // Run it.
                iDbCommand.ExecuteNonQuery();
            }
            catch ( Exception e )
            {
                MMTrace.TraceError( "An error occurred while trying to reset pending messages: " + e.Message );
                throw e;
            }
            finally
            {
                if ( connObject != null )
                {
                    // Close the connection.
                    connObject.Close();
                }
            }
        }
        #endregion

        #region ResetPending
        /// <summary>
        /// Resets all the messages that are in an Pending state to MessageProcessState.UNPROCESSED.
        /// </summary>
        public void ResetPendingToUnprocessed() 
        {
            if ( m_tableIdentifier == null )
            {
                throw new InvalidClientIdentifierException( "The GeneralServciesStore client identifier has not been initalised." );
            }

            IDbConnection connObject = null;

            try
            {
                // Build the update query.
                string tName = m_tableIdentifier + "ClientMessageLog";
                string messageString = "Update " + tName + " Set MessageProcessState = '" 
                    + MessageProcessedStateConstants.MessageProcessedState.Unprocessed
                    + "' Where MessageProcessState = '" 
                    + MessageProcessedStateConstants.MessageProcessedState.Pending
                    + "'";


                MMTrace.TraceInformation( messageString );

                // Get the connection object.
                connObject = DatabaseConnection.GetConnection();

                // Set up the command.
                connObject.Open();
                IDbCommand iDbCommand = DatabaseCommand.GetDatabaseCommand( messageString, connObject );

                // Run it.
                iDbCommand.ExecuteNonQuery();
            }
            catch ( Exception e )
            {
                MMTrace.TraceError( "An error occurred while trying to reset pending messages: " + e.Message );
                throw e;
            }
            finally
            {
                if ( connObject != null )
                {
                    // Close the connection.
                    connObject.Close();
                }
            }
        }
        #endregion



        #endregion

        #region IGeneralServicesStore Client id members
        public void SetTableIdentifier( ClientId clientId )
        {
            // Beware !
            // Changes to table identifier should be reflected in 
            // DatabaseGeneralServicesStoreTableCreator
            m_tableIdentifier = "client_" + clientId.Identifier + "_";
        }

        /// <summary>
        /// Gets the Client Id for a application.
        /// </summary>
        /// <param name="profileName">The name of the profile the client is running as.</param>
        /// <param name="machineName">The name name of the machine the client is running as.</param>
        /// <param name="appType">The client type as string.</param>
        /// <param name="userName">The user name the client is logged in as.</param>
        /// <param name="clientId">The client id.</param>
        /// <returns>A boolean indictating success or failure.</returns>
        public bool GetClientId( string profileName, string machineName, string appType, string userName, out ClientId clientId )
        {
            bool retVal = false;
            IDbConnection connObject = null;
            IDataReader resultReader = null;

            try
            {
                bool clientTableExits = DatabaseGeneralServicesStoreTableCreator.VerifyClientTable();
                if ( clientTableExits )
                {
                    connObject = DatabaseConnection.GetConnection();
                    connObject.Open();
                    IDbCommand ICommand = DatabaseCommand.GetDatabaseCommand( CreateClientIdSelectCommand( profileName, machineName, appType, userName ), connObject );
                    resultReader = ICommand.ExecuteReader();
                    if ( resultReader.Read() )
                    {
                        clientId = new ClientId( Convert.ToUInt32( resultReader.GetValue(0) ) );
                        retVal = true;
                    }
                    else
                    {
                        clientId = null;
                    }
                }
                else
                {
                    clientId = null;
                }
            }
            catch ( SqlException e )
            {
                string errorString = string.Format( "An SQL error occurred while trying to access the client ID: {0}: {1}.", e.Number, e.Message );
                MMTrace.TraceError( errorString );
                throw e;
            }
            catch ( Exception e )
            {
                string errorString = string.Format( "An error occurred while trying to access the client ID: {0}: {1}.",  e.GetType(), e.Message );
                MMTrace.TraceError( errorString );
                throw e;
            }
            finally
            {
                if ( connObject != null )
                {
                    connObject.Close();
                }

                if ( resultReader != null )
                {
                    resultReader.Close();
                }
            }
            
            return retVal;
        }

        public bool StoreClientId( string profileName, string machineName, string appType, string userName, ClientId clientId, string freeDiskSpace, string currentDiskSpace, int percentageFreeDiskSpace, int percentageUsedDiskSpace, string applicationVersion, int eventsInLocalEventStore )
        {
            bool retVal = false;
            IDbConnection connObject = null;

            try
            {
                connObject = DatabaseConnection.GetConnection();
                connObject.Open();
                IDbCommand ICommand = DatabaseCommand.GetDatabaseCommand( this.CreateClientIdStoreCommand( profileName, machineName, appType, userName, clientId, freeDiskSpace, currentDiskSpace, percentageFreeDiskSpace, percentageUsedDiskSpace, applicationVersion, eventsInLocalEventStore ), connObject );
                int rowsAffected = ICommand.ExecuteNonQuery();
                if ( rowsAffected == 1 )
                {
                    retVal = true;
                }
            }
            catch ( SqlException e )
            {
                MMTrace.TraceError( "A SQL error occurred while trying to store the client id: " + e.Message + " " + e.Number );
                throw e;
            }
            catch ( Exception e )
            {
                MMTrace.TraceError( "An error occurred while trying to store the client id: " + e.Message );
                throw e;
            }
            finally
            {
                if ( connObject != null )
                {
                    connObject.Close();
                }
            }
            
            return retVal;
        }

        /// <summary>
        /// Creates the client id select command for a profilename & machinename.
        /// </summary>
        /// <param name="profileName">The profile name.</param>
        /// <param name="machineName">The machine name.</param>
        /// <returns>A string representing a sql query.</returns>
        private string CreateClientIdSelectCommand( string profileName, string machineName, string appType, string userName )
        {
            // The user name is not part of the select command, as a client
            // may be used by multiple users.
            string command = "Select ClientId from LocalClientId where ClientAppType = '" + EscapeSqlLiteral( appType ) + "' and ClientMachineName = '" + EscapeSqlLiteral( machineName ) + "' and ClientProfile = '" + EscapeSqlLiteral( profileName ) + "'";

            return command;
        }

        /// <summary>
        /// Creates the client id store command for a profilename & machinename and client id.
        /// </summary>
        /// <param name="profileName">The profile name.</param>
        /// <param name="machineName">The machine name.</param>
        /// <param name="clientId">The client id.</param>
        /// <returns>A string representing a sql query.</returns>
        private string CreateClientIdStoreCommand( string profileName, string machineName, string appType, string userName, ClientId clientId, string freeDiskSpace, string currentDiskSpace, int percentageFreeDiskSpace, int percentageUsedDiskSpace, string applicationVersion, int eventsInLocalEventStore )
        {
            string command = "Insert into LocalClientId ( ClientAppType , ClientMachineName , ClientProfile , ClientUserName , ClientId ) " +
                "VALUES ('" + EscapeSqlLiteral( appType ) + "', '" + EscapeSqlLiteral( machineName ) + "', '" + EscapeSqlLiteral( profileName ) + "', '" + EscapeSqlLiteral( userName ) + "', '" + clientId.Identifier + "' )";

            return command;
        }
        #endregion

        #region Message Parameter Table

        /// <summary>
        /// Create the insert query command for a message parameter.
        /// </summary>
        /// <param name="paramId">The parameter id.</param>
        /// <param name="messageId">The message id.</param>
        /// <param name="param">The string value of the parameter.</param>
        /// <param name="index">The index or numeric order in which the param was deposited against the message.</param>
        /// <returns>A sql query string to insert a message parameter.</returns>
        private string CreateInsertMessageParameter( string param, long messageId, int index, ref int paramId )
        {
            paramId++;

            string strippedParam = param.Replace( '\'', '"' );
            string returnObj = " Insert into " + m_tableIdentifier + "ClientMessageLogParameters( MessageLogParametersId, MessageLogId, MessageLogParametersValue, MessageLogParametersIndex) VALUES ( '" + paramId.ToString() + "', '" + messageId + "', '" + strippedParam + "', '" + index + "' )";

            return returnObj;
        }
        #endregion

        #region Clean Message Database
        /// <summary>
        /// Cleans the database of messages older than the filter time.
        /// </summary>
        /// <param name="spanToClean">Any messages set as having been processed and older than now minus this span will be deleted.</param>
        /// <param name="errorString">The eror string if there was one, empty otherwise.</param>
        /// <returns>true if it ran, false if it could not be run.</returns>
        public bool CleanMessageDatabase( TimeSpan spanToClean, out string errorString )
        {
            IDbConnection connObject = null;
            bool retVal = false;
            errorString = "";
            DateTime filterTime = DateTime.Now.Subtract( spanToClean );
            
			lock ( m_syncRoot )
            {
                try
                {
                    connObject = DatabaseConnection.GetConnection();
                    IDbCommand iDbCommand = DatabaseCommand.GetDatabaseCommand( "", connObject );
                    connObject.Open();
                    
                    DbTransaction trans = DatabaseCommand.GetTransaction( connObject );

                    IDbCommand messageDel = CreateDeleteCommandProcessedMessage( connObject, "Message", filterTime );
                    IDbCommand paramDel = CreateDeleteCommandProcessedMessage( connObject, "Parameter", filterTime );

                    paramDel.Transaction = (IDbTransaction)trans;
                    messageDel.Transaction = (IDbTransaction)trans;
                    try
                    {
                        paramDel.ExecuteNonQuery();
                        messageDel.ExecuteNonQuery();
                        trans.Commit();
                        retVal = true;
                    }
                    catch ( Exception commitExc )
                    {
                        MMTrace.TraceError( commitExc.ToString() );
                        trans.Rollback();
                        errorString = commitExc.Message;
                    }
                }
                finally
                {
                    if ( connObject != null )
                    {
                        connObject.Close();
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Creates a command to delete messages not more recent than a time.
        /// </summary>
        /// <param name="con">Database connection.</param>
        /// <param name="table">The table type, Message or Parameter</param>
        /// <param name="filterTime">The filter time.</param>
        /// <returns></returns>
        private IDbCommand CreateDeleteCommandProcessedMessage( IDbConnection con, string table, DateTime filterTime )
        {
            IDbCommand command = con.CreateCommand();
            command.CommandTimeout = 0;
            if ( table.ToUpper() == "MESSAGE" )
            {
                command.CommandText = "DELETE FROM " + m_tableIdentifier + "ClientMessageLog WHERE MessageProcessState = '"
                    + MessageProcessedStateConstants.MessageProcessedState.Processed
                    + "' AND LogDateTime < '" + DatabaseUtilititiesSQL.ConvertToSQLInsertFormat(filterTime) + "'";
            }
            else if ( table.ToUpper() == "PARAMETER" )
            {
                string paramIdentifier = m_tableIdentifier + "ClientMessageLogParameters";
                string msgIdentifier = m_tableIdentifier + "ClientMessageLog";
                string logMsgId = msgIdentifier + ".MessageLogId";
                string paramMsgId = paramIdentifier + ".MessageLogId";
				command.CommandText = "DELETE FROM " + paramIdentifier + " WHERE Exists(SELECT "
					+ msgIdentifier + ".ClientId FROM " + msgIdentifier
					+ " WHERE " + msgIdentifier + ".MessageProcessState = '"
                    + MessageProcessedStateConstants.MessageProcessedState.Processed
					+ "' AND " + logMsgId + " = " + paramMsgId + " AND LogDateTime < '"
					+ DatabaseUtilititiesSQL.ConvertToSQLInsertFormat(filterTime) + "')";
            }
            return command;
        }
        #endregion
    }
}
