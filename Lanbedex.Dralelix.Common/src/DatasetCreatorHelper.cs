/*
 * Builds DataTable schemas from .NET type-name strings such as those in DatabaseTypeString. The
 * four AddColumn overloads differ in whether they set a maximum length, set nullability, or fill
 * one slot of a primary-key array that the caller owns. That array is only filled here; it is
 * never assigned to the table. CreateForeignKeyRelation only builds and returns a relation.
 */
using System;
using System.Data;

namespace Lanbedex.Dralelix.Common
{
    public class DatasetCreatorHelper
    {
      
      public static void AddColumn(DataTable dt, string fieldName, string dataType, DataColumn[] primaryKey, int primaryKeyIndex)
      {
        DataColumn dc = new DataColumn(fieldName, Type.GetType(dataType));
        dt.Columns.Add(dc);
        // primaryKeyIndex must be within the array's bounds. If it is not, this line throws after
        // the column has already been added to the table.
        primaryKey[primaryKeyIndex] = dc;
      }

      public static void AddColumn(DataTable dt, string fieldName, string dataType, int dataTypeSize, DataColumn[] primaryKey, int primaryKeyIndex)
      {
        DataColumn dc = new DataColumn(fieldName, Type.GetType(dataType));
        // MaxLength is set before the column is added, so any later value in the column is checked
        // against it.
        dc.MaxLength = dataTypeSize;
        dt.Columns.Add(dc);
        primaryKey[primaryKeyIndex] = dc;
      }

      public static void AddColumn(DataTable dt, string fieldName, string dataType, bool allowNullValues)
      {
        DataColumn dc = new DataColumn(fieldName, Type.GetType(dataType));
        dc.AllowDBNull = allowNullValues;
        dt.Columns.Add(dc);        
      }

      public static void AddColumn(DataTable dt, string fieldName, string dataType, int dataTypeSize, bool allowNullValues)
      {
        DataColumn dc = new DataColumn(fieldName, Type.GetType(dataType));
        dc.MaxLength = dataTypeSize;
        dc.AllowDBNull = allowNullValues;
        dt.Columns.Add(dc);
      }

      public static DataRelation CreateForeignKeyRelation(string masterTableName, string detailTableName, DataColumn[]masterColumns, DataColumn[] detailColumns)
      {
        string relationName = "FK_" + masterTableName + "_" + detailTableName;
        // For example, master "Orders" with detail "Lines" gives "FK_Orders_Lines". Passing true
        // asks for constraints to be created. The relation is returned without being added to any
        // DataSet.
        DataRelation dataRelation = new DataRelation(relationName, masterColumns, detailColumns, true);
        return dataRelation;
      }
    }
}
