using System;
using System.Data;
using System.Data.SqlClient;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.Database;

namespace Lanbedex.Dralelix.EventStore
{
    /// <summary>
    /// This class handles creating the tables required for the Database Event Store.
    /// </summary>
    public class DatabaseEventStoreTablesCreator
    {
        /// <summary>
        /// Returns true once both event tables are known to exist, either already present or just
        /// created. Any failure is traced and rethrown, so the method never returns false for a
        /// database error.
        /// </summary>
        public static bool VerifyTables()
        {
            bool returnValue = false;

            try
            {
                IDbConnection conn = ClientDatabase.DatabaseConnection.GetConnection();
                string eventHeaderTableName = DatabaseEventStore.GetEventHeaderTableName();
                string eventDataElementTableName = DatabaseEventStore.GetEventDataElementTableName();

                // Both existence checks run before anything is changed, so the branch below
                // decides from the state at startup rather than from the effect of the upgrade
                // step.
                bool headerTableExists = Common.Database.DatabaseUtilititiesSQL.TableExists(conn, eventHeaderTableName);
                bool dataElementTableExists = Common.Database.DatabaseUtilititiesSQL.TableExists(conn, eventDataElementTableName);
                
                // The upgrade step runs only on an existing header table. A freshly created header
                // table already carries CheckSum from CreateHeaderDataTable.
                if (headerTableExists)
                {
                    // Check for upgrade to include CheckSum field.
                    SqlCommand checkCommand = (SqlCommand)Common.Database.DatabaseCommand.GetDatabaseCommand();
                    // The full header table is read here only so that its column set can be
                    // checked. The rows themselves are not used.
                    SqlDataAdapter sda = (SqlDataAdapter)Common.Database.DatabaseCommand.GetDataAdapter(
                            "SELECT * FROM " + eventHeaderTableName, conn);

                    DataTable dt = new DataTable();
                    sda.Fill(dt);

                    // The column name match in DataColumnCollection.Contains ignores case, so an
                    // existing "checksum" column also counts as present.
                    if (!dt.Columns.Contains("CheckSum"))
                    {
                        // The added column allows NULL so that rows already in the table stay
                        // valid without a value. Tables built by CreateHeaderDataTable instead
                        // declare CheckSum as not null, so the two routes give different
                        // nullability.
                        string alterStatement = "ALTER TABLE " + eventHeaderTableName +
                                " ADD CheckSum " + DatabaseUtilititiesSQL.GetSQLServerDatabaseType(Type.GetType("System.Int64")) + " NULL";

                        // The connection is opened just for the ALTER and closed straight after,
                        // which leaves it closed for the existence-driven steps that follow.
                        conn.Open();
                        SqlCommand altCom = (SqlCommand)DatabaseCommand.GetDatabaseCommand(alterStatement, conn);
                        altCom.ExecuteNonQuery();
                        conn.Close();
                    }
                }

                bool createTables = false;

                // There are four cases: both tables exist, neither exists, only the header exists,
                // or only the data element table exists. The last two are rebuilt from scratch,
                // which discards any rows in the surviving table.
                if (headerTableExists && dataElementTableExists)
                {
                    // Nothing to do as the tables already exist.
                    returnValue = true;
                }
                else if (!headerTableExists && !dataElementTableExists)
                {
                    // Neither table exists so create the tables.
                    createTables = true;
                }
                else // Only one of the tables exists
                {
                    // So drop the existing table(s) before attempting to create the tables.
                    // NB this is the only way of handling this situation as an attempt to create
                    // the tables may result in a foreign key error - because one of the tables already exists.
                    // If we really want to be nice we could validate each table's columns before dropping.
                    // The thinking is that it's probalby easier to drop and build.
                    if (headerTableExists)
                    {
                        // Each drop closes the connection first and checks existence again, so it
                        // does not depend on the connection state left by the upgrade step.
                        DropEventHeaderTable(eventHeaderTableName, conn);
                    }
                    if (dataElementTableExists)
                    {
                        DropEventDataElementTable(eventDataElementTableName, conn);
                    }

                    createTables = true;
                }


                // createTables is set only in the rebuild and fresh branches. When both tables
                // already exist, nothing is created and the method still returns true.
                if (createTables)
                {

                    // Create a dataset that contains the two tables we want to create.
                    DataSet ds = new DataSet();
                    // Both tables go into one DataSet so that CreateTable receives the header and
                    // data element definitions together.
                    ds.Tables.Add(CreateHeaderDataTable(eventHeaderTableName));
                    ds.Tables.Add(CreateDataElementDataTable(eventDataElementTableName));

                    Common.Database.DatabaseUtilititiesSQL.CreateTable(conn, ds);
                    returnValue = true;
                }

            }
            catch (Exception ex)
            {
                // The full exception text, including the stack, is traced before the exception
                // leaves the method. Callers see the failure and not a false result.
                MMTrace.TraceError(ex.ToString());
                throw ex;
            }
            return returnValue;
        }

        /// <summary>
        /// Drops the supplied event header table if it exists.
        /// </summary>
        /// <param name="eventHeaderTableName">The event header table to drop.</param>
        /// <param name="conn">The database connection to use when performing the drop.</param>
        private static void DropEventHeaderTable(string eventHeaderTableName, IDbConnection conn)
        {
            // The table name is concatenated straight into the SQL, so it must be a plain
            // identifier, as supplied by DatabaseEventStore.
            string tableDrop = "DROP TABLE " + eventHeaderTableName;

            try
            {
                // The connection is closed before TableExists is called, so the existence check
                // starts from a closed connection whatever state it arrived in.
                if (conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }

                // If the table has gone since the caller's check, no DROP is issued and the method
                // returns quietly.
                if (DatabaseUtilititiesSQL.TableExists(conn, eventHeaderTableName))
                {
                    conn.Open();
                    IDbCommand command = DatabaseCommand.GetDatabaseCommand(tableDrop, conn);
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("An sql exception occurred while trying to delete the EventHeader table: " + ex.ToString());
                throw ex;
            }
            finally
            {
                // The connection is always left closed on exit, whether the drop succeeded, was
                // skipped or threw.
                conn.Close();
            }
        }


        /// <summary>
        /// Drops the supplied event data element table if it exists.
        /// </summary>
        /// <param name="eventDataElementTableName">The event data element table to drop.</param>
        /// <param name="conn">The database connection to use when performing the drop.</param>
        private static void DropEventDataElementTable(string eventDataElementTableName, IDbConnection conn)
        {
            // The table name is concatenated straight into the SQL, so it must be a plain
            // identifier, as supplied by DatabaseEventStore.
            string tableDrop = "DROP TABLE " + eventDataElementTableName;

            try
            {
                // The connection is closed before TableExists is called, so the existence check
                // starts from a closed connection whatever state it arrived in.
                if (conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }

                // If the table has gone since the caller's check, no DROP is issued and the method
                // returns quietly.
                if (DatabaseUtilititiesSQL.TableExists(conn, eventDataElementTableName))
                {
                    conn.Open();
                    IDbCommand command = DatabaseCommand.GetDatabaseCommand(tableDrop, conn);
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("An sql exception occurred while trying to delete the EventDataElement table: " + ex.ToString());
                throw ex;
            }
            finally
            {
                // The connection is always left closed on exit, whether the drop succeeded, was
                // skipped or threw.
                conn.Close();
            }
        }

        
        /// <summary>
        /// Create the header data table for the passed table name.
        /// </summary>
        /// <param name="eventHeaderTableName">The event header data table name to create.</param>
        /// <returns>The data table representation of the supplied event header table name.</returns>
        private static DataTable CreateHeaderDataTable(string eventHeaderTableName)
        {
            // The DataTable name becomes the database table name and also forms part of the
            // primary key constraint name "PK_" + name.
            DataTable headerTable = new DataTable(eventHeaderTableName);
            
            // EventKey - used to uniquely identify events.
            DataColumn eventKey = new DataColumn("EventKey");
            eventKey.DataType = Type.GetType("System.Int64");
            eventKey.AllowDBNull = false;
            headerTable.Columns.Add(eventKey);

            // EventSequence - used to order events that are received from the same client.
            DataColumn eventSequence = new DataColumn("EventSequence");
            eventSequence.DataType = Type.GetType("System.Int32");
            eventSequence.AllowDBNull = false;
            headerTable.Columns.Add(eventSequence);

            // ClientId - identify the event source
            DataColumn clientId = new DataColumn("ClientId");
            clientId.DataType = Type.GetType("System.Int32");
            clientId.AllowDBNull = false;
            headerTable.Columns.Add(clientId);

            // EventTime - used to record when the event actually happened.
            DataColumn eventTime = new DataColumn("EventTime");
            eventTime.DataType = Type.GetType("System.DateTime");
            eventTime.AllowDBNull = false;
            headerTable.Columns.Add(eventTime);

            // CheckSum - the event checksum
            DataColumn checkSum = new DataColumn("CheckSum");
            checkSum.DataType = Type.GetType("System.Int64");
            checkSum.AllowDBNull = false;
            headerTable.Columns.Add(checkSum);

            // DatabaseLoggedTime - the time the event was stored in the database
            DataColumn databaseLoggedTime = new DataColumn("DatabaseLoggedTime");
            databaseLoggedTime.DataType = Type.GetType("System.DateTime");
            databaseLoggedTime.AllowDBNull = false;
            headerTable.Columns.Add(databaseLoggedTime);

            // PrimaryTokenReferenceGroup - the mandatory reference data reference
            DataColumn primaryTokenReferenceGroup = new DataColumn("PrimaryTokenReferenceGroup");
            primaryTokenReferenceGroup.DataType = Type.GetType("System.String");
            // String lengths come from DatabaseFieldLengths, so changing those shared constants
            // changes the width of newly created columns only. Tables that already exist keep
            // their old widths.
            primaryTokenReferenceGroup.MaxLength = DatabaseFieldLengths.ReferenceGroupNameLength;
            primaryTokenReferenceGroup.AllowDBNull = false;
            headerTable.Columns.Add(primaryTokenReferenceGroup);

            // PrimaryReference - the mandatory reference data reference
            DataColumn primaryToken = new DataColumn("PrimaryToken");
            primaryToken.DataType = Type.GetType("System.String");
            primaryToken.MaxLength = DatabaseFieldLengths.CodeFieldLength;
            primaryToken.AllowDBNull = false;
            headerTable.Columns.Add(primaryToken);

            // ReferenceDataVersion - the version of the reference data
            DataColumn referenceDataVersion = new DataColumn("ReferenceDataVersion");
            referenceDataVersion.DataType = Type.GetType("System.Int32");
            referenceDataVersion.AllowDBNull = false;
            headerTable.Columns.Add(referenceDataVersion);

            // EventType - the event type code
            DataColumn eventType = new DataColumn("EventType");
            eventType.DataType = Type.GetType("System.Int32");
            eventType.AllowDBNull = false;
            headerTable.Columns.Add(eventType);

            // EventSource - the event source, eg GPS device name
            DataColumn eventSource = new DataColumn("EventSource");
            eventSource.DataType = Type.GetType("System.String");
            eventSource.MaxLength = DatabaseFieldLengths.CodeFieldLength;
            // Only EventSource, HasBeenDeleted and the position and GPS columns accept nulls.
            // Every other header column must be supplied on insert.
            eventSource.AllowDBNull = true;
            headerTable.Columns.Add(eventSource);

            // HasBeenDeleted - flags an event as being deleted, eg 1 if true
            DataColumn hastBeenDeleted = new DataColumn("HasBeenDeleted");
            // HasBeenDeleted is stored as Int16, with 1 meaning deleted. Null is allowed, so an
            // unset flag has no value at all rather than 0.
            hastBeenDeleted.DataType = Type.GetType("System.Int16");
            hastBeenDeleted.AllowDBNull = true;
            headerTable.Columns.Add(hastBeenDeleted);

            // MessageProcessState - the state of the message when persisted, embedded code under application control
            DataColumn messageProcessState = new DataColumn("MessageProcessState");
            messageProcessState.DataType = Type.GetType("System.Int32");
            messageProcessState.AllowDBNull = false;
            headerTable.Columns.Add(messageProcessState);

            // EventBusinessLogicState - the overall state of the message after being handler by the client, embedded code
            DataColumn eventBusinessLogicState = new DataColumn("EventBusinessLogicState");
            eventBusinessLogicState.DataType = Type.GetType("System.Int32");
            eventBusinessLogicState.AllowDBNull = false;
            headerTable.Columns.Add(eventBusinessLogicState);

            // Position information
            // XCoordinate - 
            DataColumn dcXCoordinate = new DataColumn("XCoordinate");
            dcXCoordinate.DataType = Type.GetType("System.Double");
            dcXCoordinate.AllowDBNull = true;
            headerTable.Columns.Add(dcXCoordinate);

            // YCoordinate - 
            DataColumn dcYCoordinate = new DataColumn("YCoordinate");
            dcYCoordinate.DataType = Type.GetType("System.Double");
            dcYCoordinate.AllowDBNull = true;
            headerTable.Columns.Add(dcYCoordinate);

            // ZCoordinate - 
            DataColumn dcZCoordinate = new DataColumn("ZCoordinate");
            dcZCoordinate.DataType = Type.GetType("System.Double");
            dcZCoordinate.AllowDBNull = true;
            headerTable.Columns.Add(dcZCoordinate);

            // VisibleSatellites - 
            DataColumn dcVisibleSatellites = new DataColumn("VisibleSatellites");
            dcVisibleSatellites.DataType = Type.GetType("System.Int32");
            dcVisibleSatellites.AllowDBNull = true;
            headerTable.Columns.Add(dcVisibleSatellites);

            // PositionSystem - 
            DataColumn dcPositionSystem = new DataColumn("PositionSystem");
            dcPositionSystem.DataType = Type.GetType("System.String");
            dcPositionSystem.MaxLength = DatabaseFieldLengths.CodeFieldLength;
            dcPositionSystem.AllowDBNull = true;
            headerTable.Columns.Add(dcPositionSystem);

            // CumulativeDistance - 
            DataColumn dcCumulativeDistance = new DataColumn("CumulativeDistance");
            dcCumulativeDistance.DataType = Type.GetType("System.Double");
            dcCumulativeDistance.AllowDBNull = true;
            headerTable.Columns.Add(dcCumulativeDistance);

            // GPSFix - 
            DataColumn dcGPSFix = new DataColumn("GPSFix");
            dcGPSFix.DataType = Type.GetType("System.Int32");
            dcGPSFix.AllowDBNull = true;
            headerTable.Columns.Add(dcGPSFix);

            // VerticalDilutionOfPrecision - 
            DataColumn dcVerticalDilutionOfPrecision = new DataColumn("VerticalDilutionOfPrecision");
            dcVerticalDilutionOfPrecision.DataType = Type.GetType("System.Double");
            dcVerticalDilutionOfPrecision.AllowDBNull = true;
            headerTable.Columns.Add(dcVerticalDilutionOfPrecision);

            // HorizontalDilutionOfPrecision - 
            DataColumn dcHorizontalDilutionOfPrecision = new DataColumn("HorizontalDilutionOfPrecision");
            dcHorizontalDilutionOfPrecision.DataType = Type.GetType("System.Double");
            dcHorizontalDilutionOfPrecision.AllowDBNull = true;
            headerTable.Columns.Add(dcHorizontalDilutionOfPrecision);

            // PositionAccuracy - 
            DataColumn dcPositionAccuracy = new DataColumn("PositionAccuracy");
            dcPositionAccuracy.DataType = Type.GetType("System.Int32");
            dcPositionAccuracy.AllowDBNull = true;
            headerTable.Columns.Add(dcPositionAccuracy);
            
            // PrimaryKey
            DataColumn[] headerKeys = new DataColumn[] { eventKey };
            // The key is EventKey alone, so two events may not share an EventKey even when they
            // come from different clients. Passing true marks this unique constraint as the
            // primary key.
            Constraint primaryKey = new UniqueConstraint("PK_" + eventHeaderTableName, headerKeys, true);
            headerTable.Constraints.Add(primaryKey);

            return headerTable;
        }


        /// <summary>
        /// Create the data element data table for the passed table name, this table is secondary to the EventHeader table
        /// would should also be created at the same time.
        /// </summary>
        /// <param name="eventDataElementTableName">The event DataElement data table name to create.</param>
        /// <returns>The data table representation of the supplied event DataElement table name.</returns>
        private static DataTable CreateDataElementDataTable(string eventDataElementTableName)
        {
            // Rows here belong to a header row through EventKey. Because of that pairing, the two
            // tables are always dropped and created as a pair.
            DataTable dataElementTable = new DataTable(eventDataElementTableName);

            // ElementName
            DataColumn elementName = new DataColumn("ElementName");
            elementName.DataType = Type.GetType("System.String");
            elementName.MaxLength = DatabaseFieldLengths.CodeFieldLength;
            elementName.AllowDBNull = false;
            dataElementTable.Columns.Add(elementName);

            // EventKey
            DataColumn eventKey = new DataColumn("EventKey");
            eventKey.DataType = Type.GetType("System.Int64");
            eventKey.AllowDBNull = false;
            dataElementTable.Columns.Add(eventKey);

            // ElementDataType - an embedded code
            DataColumn elementDataType = new DataColumn("ElementDataType");
            elementDataType.DataType = Type.GetType("System.Int32");
            elementDataType.AllowDBNull = false;
            dataElementTable.Columns.Add(elementDataType);

            // ElementValueText - stores the value of the element when it has data data type of text
            DataColumn elementValueText = new DataColumn("ElementValueText");
            // A value is held either as text in ElementValueText or as a number in
            // ElementValueNumeric. Both columns accept null, so the unused one can stay empty.
            elementValueText.DataType = Type.GetType("System.String");
            elementValueText.MaxLength = DatabaseFieldLengths.DescriptionFieldLength;
            elementValueText.AllowDBNull = true;
            dataElementTable.Columns.Add(elementValueText);

            // ElementValueNumeric
            DataColumn elementValueNumeric = new DataColumn("ElementValueNumeric");
            elementValueNumeric.DataType = Type.GetType("System.Double");
            elementValueNumeric.AllowDBNull = true;
            dataElementTable.Columns.Add(elementValueNumeric);

            // Primary Key
            DataColumn[] elementDataKeys = new DataColumn[] { elementName, eventKey };
            // The composite key (ElementName, EventKey) allows each event to carry any number of
            // elements, but each element name only once per event.
            Constraint primaryConstraint = new UniqueConstraint("PK_" + eventDataElementTableName, elementDataKeys, true);
            dataElementTable.Constraints.Add(primaryConstraint);

            return dataElementTable;
        }
    }
}
