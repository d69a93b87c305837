/*
 * Carries a DataSet in a form the binary formatter can serialise. The constructor records the XML
 * schema, and for each table its name, namespace, column names and row values. Rebuilding takes
 * two calls in order. ReadSchemaIntoDataSet creates the tables and columns. ReadDataIntoDataSet
 * then finds each table by name and namespace and fills it row by row.
 */
using System;
using System.Data;
using System.IO;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// Serialisable copy of a DataSet: its XML schema plus, for each table, the column names and
    /// the values of each row. A DataSet is rebuilt by reading the schema first, then the data.
    /// </summary>
    [Serializable]
    public class DataSetSurrogate
    {
        private string m_schema;
        private string[] m_tableNames;
        private string[] m_tableNamespaces;
        private string[][] m_columnNames;
        /// <summary>
        /// Indexed [table][row][column], with columns in the same order as m_columnNames for that
        /// table.
        /// </summary>
        private object[][][] m_rows;

        public DataSetSurrogate(DataSet dataSet)
        {
            m_schema = dataSet.GetXmlSchema();
            int tableCount = dataSet.Tables.Count;
            m_tableNames = new string[tableCount];
            m_tableNamespaces = new string[tableCount];
            m_columnNames = new string[tableCount][];
            m_rows = new object[tableCount][][];
            for (int t = 0; t < tableCount; t++)
            {
                DataTable table = dataSet.Tables[t];
                m_tableNames[t] = table.TableName;
                m_tableNamespaces[t] = table.Namespace;
                m_columnNames[t] = new string[table.Columns.Count];
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    m_columnNames[t][c] = table.Columns[c].ColumnName;
                }
                m_rows[t] = new object[table.Rows.Count][];
                for (int r = 0; r < table.Rows.Count; r++)
                {
                    // ItemArray gives the row's values in column order, matching m_columnNames[t].
                    m_rows[t][r] = table.Rows[r].ItemArray;
                }
            }
        }

        public void ReadSchemaIntoDataSet(DataSet dataSet)
        {
            using (StringReader reader = new StringReader(m_schema))
            {
                dataSet.ReadXmlSchema(reader);
            }
        }

        public void ReadDataIntoDataSet(DataSet dataSet)
        {
            bool enforceConstraints = dataSet.EnforceConstraints;
            // Constraints are off while loading, so rows can go in before the related rows of
            // other tables they refer to. The earlier setting is restored at the end.
            dataSet.EnforceConstraints = false;
            for (int t = 0; t < m_tableNames.Length; t++)
            {
                // ReadSchemaIntoDataSet must have run first, so that every recorded table exists
                // here.
                DataTable table = dataSet.Tables[m_tableNames[t], m_tableNamespaces[t]];
                table.BeginLoadData();
                foreach (object[] values in m_rows[t])
                {
                    DataRow row = table.NewRow();
                    for (int c = 0; c < m_columnNames[t].Length; c++)
                    {
                        // Values are matched by column name, so the target table's column order
                        // need not match the source.
                        row[m_columnNames[t][c]] = values[c];
                    }
                    table.Rows.Add(row);
                }
                table.EndLoadData();
                // Accepting changes leaves the loaded rows Unchanged instead of Added.
                table.AcceptChanges();
            }
            dataSet.EnforceConstraints = enforceConstraints;
        }
    }
}
