using System;
using System.Data.SqlClient;
using System.Data.Common;


using Lanbedex.Dralelix.Common;

using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel;


namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// Used as a holder for a dictionary of alarms.
    /// </summary>
    [Serializable]
    public class BMAlarmManager : SerializableDictionary<string, BMAlarmAbstract>
    {
        #region Constructors

        /// <summary>
        /// Empty on purpose; the dictionary starts with no alarms and entries are keyed by string,
        /// so adding a duplicate key is handled by the base dictionary.
        /// </summary>
        public BMAlarmManager()
        {
        }

        #endregion Constructors
    }
}
