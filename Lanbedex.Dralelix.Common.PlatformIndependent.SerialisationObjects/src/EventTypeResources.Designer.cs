namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class EventTypeResources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal EventTypeResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventTypeResources" +
                            "", typeof(EventTypeResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ALARM_CLEAR_EQUIPMENT_ALARM {
            get {
                return ResourceManager.GetString("ALARM_CLEAR_EQUIPMENT_ALARM", resourceCulture);
            }
        }
        
        internal static string ALARM_CLEAR_LOCATION_ALARM {
            get {
                return ResourceManager.GetString("ALARM_CLEAR_LOCATION_ALARM", resourceCulture);
            }
        }
        
        internal static string ALARM_EQUIPMENT_DESTINATION_ZONE {
            get {
                return ResourceManager.GetString("ALARM_EQUIPMENT_DESTINATION_ZONE", resourceCulture);
            }
        }
        
        internal static string ALARM_EQUIPMENT_EXCLUSION_ZONE {
            get {
                return ResourceManager.GetString("ALARM_EQUIPMENT_EXCLUSION_ZONE", resourceCulture);
            }
        }
        
        internal static string ALARM_EQUIPMENT_MATERIAL_ZONE {
            get {
                return ResourceManager.GetString("ALARM_EQUIPMENT_MATERIAL_ZONE", resourceCulture);
            }
        }
        
        internal static string ALARM_EQUIPMENT_MISSED_DUMP_EVENT {
            get {
                return ResourceManager.GetString("ALARM_EQUIPMENT_MISSED_DUMP_EVENT", resourceCulture);
            }
        }
        
        internal static string ALARM_EQUIPMENT_NO_PRIMARY_OPERATOR {
            get {
                return ResourceManager.GetString("ALARM_EQUIPMENT_NO_PRIMARY_OPERATOR", resourceCulture);
            }
        }
        
        internal static string ALARM_OPERATOR_QUALIFICATION_VIOLATION {
            get {
                return ResourceManager.GetString("ALARM_OPERATOR_QUALIFICATION_VIOLATION", resourceCulture);
            }
        }
        
        internal static string ALARM_STOCKPILE_LEVEL_VIOLATION {
            get {
                return ResourceManager.GetString("ALARM_STOCKPILE_LEVEL_VIOLATION", resourceCulture);
            }
        }
        
        internal static string ALERT_ACKNOWLEDGED_FOR_EQUIPMENT {
            get {
                return ResourceManager.GetString("ALERT_ACKNOWLEDGED_FOR_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string ALERT_ACKNOWLEDGED_FOR_LOCATION {
            get {
                return ResourceManager.GetString("ALERT_ACKNOWLEDGED_FOR_LOCATION", resourceCulture);
            }
        }
        
        internal static string ALERT_ACKNOWLEDGED_FOR_PERSON {
            get {
                return ResourceManager.GetString("ALERT_ACKNOWLEDGED_FOR_PERSON", resourceCulture);
            }
        }
        
        internal static string ALERT_RAISED_AGAINST_EQUIPMENT {
            get {
                return ResourceManager.GetString("ALERT_RAISED_AGAINST_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string ALERT_RAISED_AGAINST_LOCATION {
            get {
                return ResourceManager.GetString("ALERT_RAISED_AGAINST_LOCATION", resourceCulture);
            }
        }
        
        internal static string ALERT_RAISED_AGAINST_PERSON {
            get {
                return ResourceManager.GetString("ALERT_RAISED_AGAINST_PERSON", resourceCulture);
            }
        }
        
        internal static string ALL_EVENTS {
            get {
                return ResourceManager.GetString("ALL_EVENTS", resourceCulture);
            }
        }
        
        internal static string ALL_EVENTS_EXCEPT_POSITION {
            get {
                return ResourceManager.GetString("ALL_EVENTS_EXCEPT_POSITION", resourceCulture);
            }
        }
        
        internal static string ALLOCATE_EQUIPMENT_TO_DESTINATION {
            get {
                return ResourceManager.GetString("ALLOCATE_EQUIPMENT_TO_DESTINATION", resourceCulture);
            }
        }
        
        internal static string ALLOCATE_EQUIPMENT_TO_EQUIPMENT {
            get {
                return ResourceManager.GetString("ALLOCATE_EQUIPMENT_TO_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string ALLOCATE_EQUIPMENT_TO_LOCATION {
            get {
                return ResourceManager.GetString("ALLOCATE_EQUIPMENT_TO_LOCATION", resourceCulture);
            }
        }
        
        internal static string ALLOCATE_PERSON_TO_LOCATION {
            get {
                return ResourceManager.GetString("ALLOCATE_PERSON_TO_LOCATION", resourceCulture);
            }
        }
        
        internal static string ALLOCATE_PRIMARY_OPERATOR_TO_EQUIPMENT {
            get {
                return ResourceManager.GetString("ALLOCATE_PRIMARY_OPERATOR_TO_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string ALLOCATE_SECONDARY_OPERATOR_TO_EQUIPMENT {
            get {
                return ResourceManager.GetString("ALLOCATE_SECONDARY_OPERATOR_TO_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string ASSIGN_TARGET_TO_EQUIPMENT {
            get {
                return ResourceManager.GetString("ASSIGN_TARGET_TO_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string ASSIGN_TARGET_TO_LOCATION {
            get {
                return ResourceManager.GetString("ASSIGN_TARGET_TO_LOCATION", resourceCulture);
            }
        }
        
        internal static string ASSIGN_TARGET_TO_PERSON {
            get {
                return ResourceManager.GetString("ASSIGN_TARGET_TO_PERSON", resourceCulture);
            }
        }
        
        internal static string ASSIGN_TARGET_TO_SYSTEM {
            get {
                return ResourceManager.GetString("ASSIGN_TARGET_TO_SYSTEM", resourceCulture);
            }
        }
        
        internal static string CHANGE_ROLE_PERSON_ALLOCATED_TO_EQUIPMENT {
            get {
                return ResourceManager.GetString("CHANGE_ROLE_PERSON_ALLOCATED_TO_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string CHANGE_ROLE_PERSON_ALLOCATED_TO_LOCATION {
            get {
                return ResourceManager.GetString("CHANGE_ROLE_PERSON_ALLOCATED_TO_LOCATION", resourceCulture);
            }
        }
        
        internal static string DEALLOCATE_EQUIPMENT_FROM_EQUIPMENT {
            get {
                return ResourceManager.GetString("DEALLOCATE_EQUIPMENT_FROM_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string DEALLOCATE_PERSON_FROM_EQUIPMENT {
            get {
                return ResourceManager.GetString("DEALLOCATE_PERSON_FROM_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string DEALLOCATE_PERSON_FROM_LOCATION {
            get {
                return ResourceManager.GetString("DEALLOCATE_PERSON_FROM_LOCATION", resourceCulture);
            }
        }
        
        internal static string NOTIFICATION_BLOCKMODELDISPATCH_RESULT {
            get {
                return ResourceManager.GetString("NOTIFICATION_BLOCKMODELDISPATCH_RESULT", resourceCulture);
            }
        }
        
        internal static string NOTIFICATION_LOGGED_FOR_EQUIPMENT {
            get {
                return ResourceManager.GetString("NOTIFICATION_LOGGED_FOR_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string NOTIFICATION_LOGGED_FOR_LOCATION {
            get {
                return ResourceManager.GetString("NOTIFICATION_LOGGED_FOR_LOCATION", resourceCulture);
            }
        }
        
        internal static string NOTIFICATION_LOGGED_FOR_PERSON {
            get {
                return ResourceManager.GetString("NOTIFICATION_LOGGED_FOR_PERSON", resourceCulture);
            }
        }
        
        internal static string NOTIFICATION_MESSAGE_RESPONSE {
            get {
                return ResourceManager.GetString("NOTIFICATION_MESSAGE_RESPONSE", resourceCulture);
            }
        }
        
        internal static string PING_RECEIVED_FOR_EQUIPMENT {
            get {
                return ResourceManager.GetString("PING_RECEIVED_FOR_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string PING_RECEIVED_FOR_PERSON {
            get {
                return ResourceManager.GetString("PING_RECEIVED_FOR_PERSON", resourceCulture);
            }
        }
        
        internal static string RECORD_ATTRIBUTE_AGAINST_EQUIPMENT {
            get {
                return ResourceManager.GetString("RECORD_ATTRIBUTE_AGAINST_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string RECORD_ATTRIBUTE_AGAINST_LOCATION {
            get {
                return ResourceManager.GetString("RECORD_ATTRIBUTE_AGAINST_LOCATION", resourceCulture);
            }
        }
        
        internal static string RECORD_ATTRIBUTE_AGAINST_PERSON {
            get {
                return ResourceManager.GetString("RECORD_ATTRIBUTE_AGAINST_PERSON", resourceCulture);
            }
        }
        
        internal static string RECORD_ATTRIBUTE_SYSTEM_ATTRIBUTE {
            get {
                return ResourceManager.GetString("RECORD_ATTRIBUTE_SYSTEM_ATTRIBUTE", resourceCulture);
            }
        }
        
        internal static string RECORD_COMMENT_AGAINST_EQUIPMENT {
            get {
                return ResourceManager.GetString("RECORD_COMMENT_AGAINST_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string RECORD_COMMENT_AGAINST_LOCATION {
            get {
                return ResourceManager.GetString("RECORD_COMMENT_AGAINST_LOCATION", resourceCulture);
            }
        }
        
        internal static string RECORD_COMMENT_AGAINST_PERSON {
            get {
                return ResourceManager.GetString("RECORD_COMMENT_AGAINST_PERSON", resourceCulture);
            }
        }
        
        internal static string RECORD_COMMENT_AGAINST_SYSTEM {
            get {
                return ResourceManager.GetString("RECORD_COMMENT_AGAINST_SYSTEM", resourceCulture);
            }
        }
        
        internal static string RECORD_CYCLE_STATUS_AGAINST_EQUIPMENT {
            get {
                return ResourceManager.GetString("RECORD_CYCLE_STATUS_AGAINST_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string RECORD_END_CONTINUOUS_LOADING_CYCLE {
            get {
                return ResourceManager.GetString("RECORD_END_CONTINUOUS_LOADING_CYCLE", resourceCulture);
            }
        }
        
        internal static string RECORD_EQUIPMENT_AT_WAYPOINT {
            get {
                return ResourceManager.GetString("RECORD_EQUIPMENT_AT_WAYPOINT", resourceCulture);
            }
        }
        
        internal static string RECORD_EQUIPMENT_POSITION {
            get {
                return ResourceManager.GetString("RECORD_EQUIPMENT_POSITION", resourceCulture);
            }
        }
        
        internal static string RECORD_EQUIPMENT_ZONE_ENTRY_ACKNOWLEDGEMENT {
            get {
                return ResourceManager.GetString("RECORD_EQUIPMENT_ZONE_ENTRY_ACKNOWLEDGEMENT", resourceCulture);
            }
        }
        
        internal static string RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT {
            get {
                return ResourceManager.GetString("RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string RECORD_EXCLUSIVE_STATUS_AGAINST_LOCATION {
            get {
                return ResourceManager.GetString("RECORD_EXCLUSIVE_STATUS_AGAINST_LOCATION", resourceCulture);
            }
        }
        
        internal static string RECORD_EXCLUSIVE_STATUS_AGAINST_PERSON {
            get {
                return ResourceManager.GetString("RECORD_EXCLUSIVE_STATUS_AGAINST_PERSON", resourceCulture);
            }
        }
        
        internal static string RECORD_GRADE_AGAINST_EQUIPMENT {
            get {
                return ResourceManager.GetString("RECORD_GRADE_AGAINST_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string RECORD_GRADE_AGAINST_LOCATION {
            get {
                return ResourceManager.GetString("RECORD_GRADE_AGAINST_LOCATION", resourceCulture);
            }
        }
        
        internal static string RECORD_LOCATION_CURRENT_STOCKS {
            get {
                return ResourceManager.GetString("RECORD_LOCATION_CURRENT_STOCKS", resourceCulture);
            }
        }
        
        internal static string RECORD_MATERIAL_MOVEMENT_DUMPED_AGAINST_EQUIPMENT {
            get {
                return ResourceManager.GetString("RECORD_MATERIAL_MOVEMENT_DUMPED_AGAINST_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string RECORD_MATERIAL_MOVEMENT_LOADED_ON_EQUIPMENT {
            get {
                return ResourceManager.GetString("RECORD_MATERIAL_MOVEMENT_LOADED_ON_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string RECORD_MATERIAL_TYPE_AGAINST_EQUIPMENT {
            get {
                return ResourceManager.GetString("RECORD_MATERIAL_TYPE_AGAINST_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string RECORD_MATERIAL_TYPE_AGAINST_LOCATION {
            get {
                return ResourceManager.GetString("RECORD_MATERIAL_TYPE_AGAINST_LOCATION", resourceCulture);
            }
        }
        
        internal static string RECORD_NONEXCLUSIVE_STATUS_AGAINST_EQUIPMENT {
            get {
                return ResourceManager.GetString("RECORD_NONEXCLUSIVE_STATUS_AGAINST_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string RECORD_NONEXCLUSIVE_STATUS_AGAINST_LOCATION {
            get {
                return ResourceManager.GetString("RECORD_NONEXCLUSIVE_STATUS_AGAINST_LOCATION", resourceCulture);
            }
        }
        
        internal static string RECORD_NONEXCLUSIVE_STATUS_AGAINST_PERSON {
            get {
                return ResourceManager.GetString("RECORD_NONEXCLUSIVE_STATUS_AGAINST_PERSON", resourceCulture);
            }
        }
        
        internal static string RECORD_PERSON_AT_WAYPOINT {
            get {
                return ResourceManager.GetString("RECORD_PERSON_AT_WAYPOINT", resourceCulture);
            }
        }
        
        internal static string RECORD_PERSON_POSITION {
            get {
                return ResourceManager.GetString("RECORD_PERSON_POSITION", resourceCulture);
            }
        }
        
        internal static string RECORD_PERSON_ZONE_ENTRY_ACKNOWLEDGEMENT {
            get {
                return ResourceManager.GetString("RECORD_PERSON_ZONE_ENTRY_ACKNOWLEDGEMENT", resourceCulture);
            }
        }
        
        internal static string RECORD_PRIMARY_STATUS_AGAINST_EQUIPMENT {
            get {
                return ResourceManager.GetString("RECORD_PRIMARY_STATUS_AGAINST_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string RECORD_SET_MATERIAL_MOVEMENT_QUANTITY_ON_EQUIPMENT {
            get {
                return ResourceManager.GetString("RECORD_SET_MATERIAL_MOVEMENT_QUANTITY_ON_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string RECORD_SMU_MEASURE_AGAINST_EQUIPMENT {
            get {
                return ResourceManager.GetString("RECORD_SMU_MEASURE_AGAINST_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string RECORD_SMU_MEASURE_AGAINST_LOCATION {
            get {
                return ResourceManager.GetString("RECORD_SMU_MEASURE_AGAINST_LOCATION", resourceCulture);
            }
        }
        
        internal static string RECORD_SMU_MEASURE_AGAINST_PERSON {
            get {
                return ResourceManager.GetString("RECORD_SMU_MEASURE_AGAINST_PERSON", resourceCulture);
            }
        }
        
        internal static string RECORD_SMU_NEW_METER_INSTALLED_FOR_EQUIPMENT {
            get {
                return ResourceManager.GetString("RECORD_SMU_NEW_METER_INSTALLED_FOR_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string RECORD_SMU_NEW_METER_INSTALLED_FOR_LOCATION {
            get {
                return ResourceManager.GetString("RECORD_SMU_NEW_METER_INSTALLED_FOR_LOCATION", resourceCulture);
            }
        }
        
        internal static string RECORD_SMU_NEW_METER_INSTALLED_FOR_PERSON {
            get {
                return ResourceManager.GetString("RECORD_SMU_NEW_METER_INSTALLED_FOR_PERSON", resourceCulture);
            }
        }
        
        internal static string RECORD_START_CONTINUOUS_LOADING_CYCLE {
            get {
                return ResourceManager.GetString("RECORD_START_CONTINUOUS_LOADING_CYCLE", resourceCulture);
            }
        }
        
        internal static string RECORD_SUMMED_MEASURE_AGAINST_EQUIPMENT {
            get {
                return ResourceManager.GetString("RECORD_SUMMED_MEASURE_AGAINST_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string RECORD_SUMMED_MEASURE_AGAINST_LOCATION {
            get {
                return ResourceManager.GetString("RECORD_SUMMED_MEASURE_AGAINST_LOCATION", resourceCulture);
            }
        }
        
        internal static string RECORD_SUMMED_MEASURE_AGAINST_PERSON {
            get {
                return ResourceManager.GetString("RECORD_SUMMED_MEASURE_AGAINST_PERSON", resourceCulture);
            }
        }
        
        internal static string REMOVE_NONEXCLUSIVE_STATUS_FROM_EQUIPMENT {
            get {
                return ResourceManager.GetString("REMOVE_NONEXCLUSIVE_STATUS_FROM_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string REMOVE_NONEXCLUSIVE_STATUS_FROM_LOCATION {
            get {
                return ResourceManager.GetString("REMOVE_NONEXCLUSIVE_STATUS_FROM_LOCATION", resourceCulture);
            }
        }
        
        internal static string REMOVE_NONEXCLUSIVE_STATUS_FROM_PERSON {
            get {
                return ResourceManager.GetString("REMOVE_NONEXCLUSIVE_STATUS_FROM_PERSON", resourceCulture);
            }
        }
        
        internal static string REQUEST_PING_FOR_EQUIPMENT {
            get {
                return ResourceManager.GetString("REQUEST_PING_FOR_EQUIPMENT", resourceCulture);
            }
        }
        
        internal static string REQUEST_PING_FOR_PERSON {
            get {
                return ResourceManager.GetString("REQUEST_PING_FOR_PERSON", resourceCulture);
            }
        }
        
        internal static string SHIFT_END {
            get {
                return ResourceManager.GetString("SHIFT_END", resourceCulture);
            }
        }
        
        internal static string SHIFT_START {
            get {
                return ResourceManager.GetString("SHIFT_START", resourceCulture);
            }
        }
        
        internal static string SIC_ADD_COMMENT {
            get {
                return ResourceManager.GetString("SIC_ADD_COMMENT", resourceCulture);
            }
        }
        
        internal static string SIC_CLEAR_COMMENT {
            get {
                return ResourceManager.GetString("SIC_CLEAR_COMMENT", resourceCulture);
            }
        }
        
        internal static string SIC_RECORD_INTERVAL_WORKPLAN {
            get {
                return ResourceManager.GetString("SIC_RECORD_INTERVAL_WORKPLAN", resourceCulture);
            }
        }
        
        internal static string SIC_RECORD_TASK_STATUS {
            get {
                return ResourceManager.GetString("SIC_RECORD_TASK_STATUS", resourceCulture);
            }
        }
        
        internal static string SIC_RECORD_TASK_WORKPLAN {
            get {
                return ResourceManager.GetString("SIC_RECORD_TASK_WORKPLAN", resourceCulture);
            }
        }
        
        internal static string SIC_VARIANCE_ADD_ACTION {
            get {
                return ResourceManager.GetString("SIC_VARIANCE_ADD_ACTION", resourceCulture);
            }
        }
        
        internal static string SIC_VARIANCE_ADD_REASON {
            get {
                return ResourceManager.GetString("SIC_VARIANCE_ADD_REASON", resourceCulture);
            }
        }
        
        internal static string SIC_VARIANCE_REMOVE_ACTION {
            get {
                return ResourceManager.GetString("SIC_VARIANCE_REMOVE_ACTION", resourceCulture);
            }
        }
        
        internal static string SIC_VARIANCE_REMOVE_REASON {
            get {
                return ResourceManager.GetString("SIC_VARIANCE_REMOVE_REASON", resourceCulture);
            }
        }
        
        internal static string SYSTEM_CALIBRATE_HAUL_DISTANCE {
            get {
                return ResourceManager.GetString("SYSTEM_CALIBRATE_HAUL_DISTANCE", resourceCulture);
            }
        }
        
        internal static string TEXT_MOBILE_BANNER_MESSAGE {
            get {
                return ResourceManager.GetString("TEXT_MOBILE_BANNER_MESSAGE", resourceCulture);
            }
        }
        
        internal static string UNKNOWN {
            get {
                return ResourceManager.GetString("UNKNOWN", resourceCulture);
            }
        }
    }
}
