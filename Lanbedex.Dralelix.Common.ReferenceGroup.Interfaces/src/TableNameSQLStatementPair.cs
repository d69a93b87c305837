using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    /// <summary>
    /// The query statement of each table of a reference group, keyed by table name.
    /// Values come back in the order the tables were added.
    /// </summary>
    public class TableNameSQLStatementPair : Dictionary<string, string>
    {
    }
}
