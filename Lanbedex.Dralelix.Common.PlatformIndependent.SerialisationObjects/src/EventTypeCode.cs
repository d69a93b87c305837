namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{

    /// <summary>
    /// Unique identifier numbers for events.
    /// </summary>
    public enum EventTypeCode
    {
        /// <summary>
        /// UNKNOWN
        /// </summary>
        UNKNOWN = 0,

        /// <summary>
        /// Check xmlComments.xml for mapping of delegates to predefined types
        /// </summary>
        ALLOCATE_EQUIPMENT_TO_LOCATION = 0x0101,
        /// <summary>
        /// Each code puts a category in the high byte and an item in the low byte, so 0x0102 is
        /// item 2 of category 0x01. A new entry should take the next free low byte in its own
        /// group.
        /// </summary>
        ALLOCATE_EQUIPMENT_TO_EQUIPMENT = 0x0102,
        DEALLOCATE_EQUIPMENT_FROM_EQUIPMENT = 0x0103,
        ALLOCATE_PRIMARY_OPERATOR_TO_EQUIPMENT = 0x0104,
        ALLOCATE_SECONDARY_OPERATOR_TO_EQUIPMENT = 0x0105,
        DEALLOCATE_PERSON_FROM_EQUIPMENT = 0x0106,
        ALLOCATE_PERSON_TO_LOCATION = 0x0107,
        DEALLOCATE_PERSON_FROM_LOCATION = 0x0108,
        ALLOCATE_EQUIPMENT_TO_DESTINATION = 0x0109,
        CHANGE_ROLE_PERSON_ALLOCATED_TO_EQUIPMENT = 0x010A,
        CHANGE_ROLE_PERSON_ALLOCATED_TO_LOCATION = 0x010B,
        /// <summary>
        /// Check xmlComments.xml for mapping of delegates to predefined types
        /// </summary>
        RECORD_MATERIAL_MOVEMENT_DUMPED_AGAINST_EQUIPMENT = 0x0201,
        /// <summary>
        /// Category 0x02 holds material movement and measures. 0x020B and 0x020C come after the
        /// meter codes, so the low byte shows the order entries were added, not how they are
        /// grouped by meaning.
        /// </summary>
        RECORD_SUMMED_MEASURE_AGAINST_EQUIPMENT = 0x0202,
        RECORD_SUMMED_MEASURE_AGAINST_LOCATION = 0x0203,
        RECORD_SUMMED_MEASURE_AGAINST_PERSON = 0x0204,
        RECORD_SMU_MEASURE_AGAINST_EQUIPMENT = 0x0205,
        RECORD_SMU_MEASURE_AGAINST_LOCATION = 0x0206,
        RECORD_SMU_MEASURE_AGAINST_PERSON = 0x0207,
        RECORD_SMU_NEW_METER_INSTALLED_FOR_EQUIPMENT = 0x0208,
        RECORD_SMU_NEW_METER_INSTALLED_FOR_LOCATION = 0x0209,
        RECORD_SMU_NEW_METER_INSTALLED_FOR_PERSON = 0x020A,
        RECORD_MATERIAL_MOVEMENT_LOADED_ON_EQUIPMENT = 0x020B,
        RECORD_SET_MATERIAL_MOVEMENT_QUANTITY_ON_EQUIPMENT = 0x020C,
        /// <summary>
        /// Check xmlComments.xml for mapping of delegates to predefined types
        /// </summary>
        RECORD_ATTRIBUTE_AGAINST_EQUIPMENT = 0x0301,
        RECORD_ATTRIBUTE_AGAINST_LOCATION = 0x0302,
        RECORD_ATTRIBUTE_AGAINST_PERSON = 0x0303,
        RECORD_MATERIAL_TYPE_AGAINST_EQUIPMENT = 0x0304,
        RECORD_MATERIAL_TYPE_AGAINST_LOCATION = 0x0305,
        RECORD_ATTRIBUTE_SYSTEM_ATTRIBUTE = 0x0306,
        /// <summary>
        /// Check xmlComments.xml for mapping of delegates to predefined types
        /// </summary>
        RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT = 0x0401,
        RECORD_NONEXCLUSIVE_STATUS_AGAINST_EQUIPMENT = 0x0402,
        REMOVE_NONEXCLUSIVE_STATUS_FROM_EQUIPMENT = 0x0403,
        RECORD_EXCLUSIVE_STATUS_AGAINST_LOCATION = 0x0404,
        RECORD_NONEXCLUSIVE_STATUS_AGAINST_LOCATION = 0x0405,
        REMOVE_NONEXCLUSIVE_STATUS_FROM_LOCATION = 0x0406,
        RECORD_EXCLUSIVE_STATUS_AGAINST_PERSON = 0x0407,
        RECORD_NONEXCLUSIVE_STATUS_AGAINST_PERSON = 0x0408,
        REMOVE_NONEXCLUSIVE_STATUS_FROM_PERSON = 0x0409,
        /// <summary>
        /// The loading cycle start and end codes sit in the status category 0x04, after the person
        /// status codes.
        /// </summary>
        RECORD_START_CONTINUOUS_LOADING_CYCLE = 0x040A,
        RECORD_END_CONTINUOUS_LOADING_CYCLE = 0x040B,
        RECORD_PRIMARY_STATUS_AGAINST_EQUIPMENT = 0x040C,
        RECORD_CYCLE_STATUS_AGAINST_EQUIPMENT = 0x040D,
        /// <summary>
        /// Check xmlComments.xml for mapping of delegates to predefined types
        /// </summary>
        RECORD_EQUIPMENT_AT_WAYPOINT = 0x501,
        /// <summary>
        /// 0x501 has no leading zero but is the same value as 0x0501, so this group is category
        /// 0x05 like the others.
        /// </summary>
        RECORD_PERSON_AT_WAYPOINT = 0x502,
        RECORD_EQUIPMENT_POSITION = 0x503,
        RECORD_PERSON_POSITION = 0x504,
        REQUEST_PING_FOR_EQUIPMENT = 0x505,
        PING_RECEIVED_FOR_EQUIPMENT = 0x506,
        REQUEST_PING_FOR_PERSON = 0x507,
        PING_RECEIVED_FOR_PERSON = 0x508,
        RECORD_EQUIPMENT_ZONE_ENTRY_ACKNOWLEDGEMENT = 0x509,
        RECORD_PERSON_ZONE_ENTRY_ACKNOWLEDGEMENT = 0x50A,
        /// <summary>
        /// Check xmlComments.xml for mapping of delegates to predefined types
        /// </summary>
        RECORD_GRADE_AGAINST_EQUIPMENT = 0x0601,
        RECORD_GRADE_AGAINST_LOCATION = 0x0602,
        RECORD_LOCATION_CURRENT_STOCKS = 0x0603,
        /// <summary>
        /// Check xmlComments.xml for mapping of delegates to predefined types
        /// </summary>
        ASSIGN_TARGET_TO_EQUIPMENT = 0x0701,
        ASSIGN_TARGET_TO_LOCATION = 0x0702,
        ASSIGN_TARGET_TO_PERSON = 0x0703,
        ASSIGN_TARGET_TO_SYSTEM = 0x0704,
        /// <summary>
        /// Check xmlComments.xml for mapping of delegates to predefined types
        /// </summary>
        RECORD_COMMENT_AGAINST_EQUIPMENT = 0x0801,
        RECORD_COMMENT_AGAINST_LOCATION = 0x0802,
        RECORD_COMMENT_AGAINST_PERSON = 0x0803,
        RECORD_COMMENT_AGAINST_SYSTEM = 0x0804,
        /// <summary>
        /// Check xmlComments.xml for mapping of delegates to predefined types
        /// </summary>
        ALERT_RAISED_AGAINST_EQUIPMENT = 0x0901,
        ALERT_ACKNOWLEDGED_FOR_EQUIPMENT = 0x0902,
        NOTIFICATION_LOGGED_FOR_EQUIPMENT = 0x0903,
        ALERT_RAISED_AGAINST_LOCATION = 0x0904,
        ALERT_ACKNOWLEDGED_FOR_LOCATION = 0x0905,
        NOTIFICATION_LOGGED_FOR_LOCATION = 0x0906,
        ALERT_RAISED_AGAINST_PERSON = 0x0907,
        ALERT_ACKNOWLEDGED_FOR_PERSON = 0x0908,
        NOTIFICATION_LOGGED_FOR_PERSON = 0x0909,
        /// <summary>
        /// 0x0090A has an extra leading zero but is the same value as 0x090A, so it stays item 0x0A
        /// of category 0x09.
        /// </summary>
        NOTIFICATION_MESSAGE_RESPONSE = 0x0090A,
        NOTIFICATION_BLOCKMODELDISPATCH_RESULT = 0x0090B,
        /// <summary>
        /// Will not reset alarms who trigger continously (e.g. no measure received from equipment)
        /// </summary>
        ALARM_CLEAR_EQUIPMENT_ALARM = 0x0B01,
        /// <summary>
        /// Alarm codes use category 0x0B. The clear codes 0x0B01 and 0x0B09 share this group with
        /// the alarms they reset.
        /// </summary>
        ALARM_EQUIPMENT_MATERIAL_ZONE = 0x0B02,
        ALARM_EQUIPMENT_NO_PRIMARY_OPERATOR = 0x0B03,
        ALARM_EQUIPMENT_MISSED_DUMP_EVENT = 0x0B04,
        ALARM_EQUIPMENT_DESTINATION_ZONE = 0x0B05,
        ALARM_EQUIPMENT_EXCLUSION_ZONE = 0x0B06,
        ALARM_OPERATOR_QUALIFICATION_VIOLATION = 0x0B07,
        ALARM_STOCKPILE_LEVEL_VIOLATION = 0x0B08,
        ALARM_CLEAR_LOCATION_ALARM = 0x0B09,
        /// <summary>
        /// Shift Intent Capture Command Types
        /// </summary>
        SIC_RECORD_TASK_WORKPLAN = 0x0E01,
        /// <summary>
        /// Category 0x0E is declared before 0x0A here. Only the numeric values identify an event,
        /// so the order of declaration carries no meaning.
        /// </summary>
        SIC_RECORD_INTERVAL_WORKPLAN = 0x0E02,
        SIC_RECORD_TASK_STATUS = 0x0E03,
        SIC_VARIANCE_ADD_REASON = 0x0E04,
        SIC_VARIANCE_ADD_ACTION = 0x0E05,
        SIC_VARIANCE_REMOVE_REASON = 0x0E06,
        SIC_VARIANCE_REMOVE_ACTION = 0x0E07,
        SIC_ADD_COMMENT = 0x0E08,
        SIC_CLEAR_COMMENT = 0x0E09,
        /// <summary>
        /// Check xmlComments.xml for mapping of delegates to predefined types.
        /// </summary>
        SHIFT_START = 0x0A01,
        /// <summary>
        /// SHIFT_START, SHIFT_END and SYSTEM_CALIBRATE_HAUL_DISTANCE all share category 0x0A.
        /// </summary>
        SHIFT_END = 0x0A02,
        /// <summary>
        /// Check xmlComments.xml for mapping of delegates to predefined types.
        /// </summary>
        SYSTEM_CALIBRATE_HAUL_DISTANCE = 0x0A03,
        /// <summary>
        /// Check xmlComments.xml for mapping of delegates to predefined types
        /// </summary>
        TEXT_MOBILE_BANNER_MESSAGE = 0x0D01,

        /// <summary>
        /// 0x100FE is 65790, above 0xFFFF, so it lies outside the two-byte category and item scheme
        /// and cannot equal any single event code.
        /// </summary>
        ALL_EVENTS = 0x100FE,
    }

}
