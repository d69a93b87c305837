/*
 * Holds the table, column and key-prefix names shared by the serialiser's DataSet schema, its SQL
 * text and the group's row lookups.
 */
namespace Lanbedex.Dralelix.ReferenceGroup.ShiftDefinition
{
	/// <summary>
	/// This class contains all system constants specific to the shift definition
	/// reference group.
	/// </summary>
	class ShiftDefinitionConstants
	{
        public const string METADATA_TABLE_NAME = "RD_SHIFTDEFINITION_METADATA";
        public const string TABLENAME_SHIFTDEFINITION = "RD_SHIFTDEFINITION";
        public const string TABLENAME_SHIFTLOCALISEDDESCRIPTION = "RD_SHIFTDEFINITIONLOCALISED";
        public const string TABLENAME_SHIFTROSTER = "RD_SHIFTROSTER";
        public const string TABLENAME_SHIFTROSTERLOCALISED = "RD_SHIFTROSTERLOCALISED";

        /// <summary>
        /// The leading key column of every table and the filter of each query; the delete
        /// statements write this same name as a literal.
        /// </summary>
        public const string FIELDNAME_GROUPVERSION = "ReferenceGroupVersion";
        public const string FIELDNAME_SHIFTNUMBER = "ShiftNumber";
        public const string FIELDNAME_SCHEDULEDSTARTTIME = "ScheduledStartTime";
        public const string FIELDNAME_SCHEDULEDENDTIME = "ScheduledEndTime";
        public const string FIELDNAME_AUTOSHIFTSTART = "AutomaticShiftStart";
        public const string FIELDNAME_LOCALEID = "Locale";
        public const string FIELDNAME_DESCRIPTION = "Description";
        public const string FIELDNAME_DEFAULTDESCRIPTION = "DefaultDescription";
        public const string FIELDNAME_SHIFTSTARTDATE = "ShiftStartDate";
        public const string FIELDNAME_SHIFTROSTERCODE = "ShiftRosterCode";
        
        /// <summary>
        /// Joined to a table name to name its primary key, e.g. PK_RD_SHIFTROSTER.
        /// </summary>
        public const string PRIMARY_KEY_PREFIX = "PK_";
    }
}
