/*
 * Defines the string codes that identify log and error messages across the program's subsystems,
 * plus a severity enum and a delegate signature for logging one message. Each code is a public
 * const string whose text starts with a short subsystem tag, an underscore and a number, such as
 * BUS_0004. A caller passes a code, its parameter strings, an ErrorConstants.ErrorSeverityLevel
 * and free-text details through a LogMessageDelegate. Because these are constants, the compiler
 * copies their values into every assembly that uses them, so changing a value takes effect only
 * after those assemblies are rebuilt.
 */
using System.Resources;

namespace Lanbedex.Dralelix.Common.ErrorCodes
{
    /// <summary>
    /// Holds only constants and one nested enum, so it is used through its type name, such as
    /// ErrorConstants.BUS_GETOBJECT_EXCEPTION. No two constants in it share a value. Check a new
    /// value against the whole class before adding it, because callers tell messages apart by the
    /// string alone.
    /// </summary>
    public class ErrorConstants
    {
		//Error Codes
		public const string EXCEPTION_ERROR_INITIALISING_CONNECTION_MESSAGE_SERVICE = "ISC_0001";
		public const string EXCEPTION_ERROR_CLEARING_MESSAGE_STORE = "ISC_0002";
		public const string EXCEPTION_ERROR_REMOTING = "ISC_0003";
		public const string EXCEPTION_ERROR_SOCKETS = "ISC_0004";

		/// <summary>
		/// The BUS group is numbered BUS_0001 to BUS_0023 with no gaps, so the next free value is
		/// BUS_0024. The constant names keep their spelling as written, and code refers to them by
		/// those exact names.
		/// </summary>
		public const string BUS_UNABLE_TO_CREATE_BUSINESS_OBJECTS = "BUS_0001";
		public const string	BUS_EVENT_PACKET_MISSING_DATA_ELEMENTS = "BUS_0002";
		public const string BUS_EXCEPTION_WHILE_PROCESSING_EVENT = "BUS_0003";
		public const string BUS_INVALID_POSITION_READING="BUS_0004";
		public const string BUS_UNABLE_TO_LOAD_EP = "BUS_0005";
		public const string BUS_UNSUPPORTED_QUERY_TYPE = "BUS_0006";
		public const string BUS_QUERY_GENERAL_EXCEPTION = "BUS_0007";
		public const string BUS_EVENT_NOT_PROCESSED_BY_EPS="BUS_0008";
		public const string BUS_GETOBJECT_EXCEPTION="BUS_0009";
		public const string BUS_NO_REFERENCE_DATA="BUS_0010";
		public const string BUS_PENDING_EVENT_PROCESSED = "BUS_0011";
		public const string BUS_UNABLE_TO_READ_CONFIG_FILE = "BUS_0012";
		public const string BUS_MISSING_ENQUIRY_PARAMETERS = "BUS_0013";
		public const string BUS_GENERAL_ENQUIRY_FAILURE = "BUS_0014";
		public const string BUS_ERROR_TALKING_TO_RESOURCEMODELSERVER = "BUS_0015";
		public const string BUS_NO_MATCHING_GRADE_RULES = "BUS_0016";
		public const string BUS_ENQUIRY_UNKNOWN_LOADING_UNIT = "BUS_0017";
		public const string BUS_NO_TRUCK_CURRENTLY_LOADING = "BUS_0018";
		public const string BUS_NO_GRADE_TO_DESTINATION_MAPPING_REFRENCE_DATA_FOUND = "BUS_0019";
		public const string BUS_ERROR_SUBMITTING_PERSONAL_ALLOC_REQUEST = "BUS_0020";
		public const string BUS_ERROR_PROCESS_PERSONNAL_ALLOC_RESULT= "BUS_0021";
		public const string BUS_ERROR_TRUCK_DISPATCH_NO_POINTS = "BUS_0022";
		public const string BUS_NO_VALID_DESTINATION_OBTAINED = "BUS_0023";

		/// <summary>
		/// This group runs from ESS_0001 to ESS_0004 and ES_0005 to ES_0013. The text of each
		/// value, not the name of its constant, is what reaches the log, so filters must match the
		/// value exactly as written.
		/// </summary>
		public const string ESS_IEM_CALLBACK="ESS_0001";
		public const string	ESS_IEM_EVENT_NOT_LOGGED="ESS_0002";
		public const string ESS_EQM_CALLBACK="ESS_0003";
		public const string ESS_DBREADER_EVENTS_EXCEPTION = "ESS_0004";
		public const string ESS_DBREADER_CREATE_EVENT_PACKET_EXCEPTION = "ES_0005";
		public const string ESS_DBREADER_ASYNCH_CALLBACK_EXCEPTION = "ES_0006";
		public const string ESS_DBWRITER_EVENTS_EXCEPTION = "ESS_0007";
		public const string ESS_DBWRITER_ASYNCH_CALLBACK_EXCEPTION = "ES_0008";
		public const string ESS_DBWRITER_REJECTED_EVENTS_EXCEPTION = "ES_0009";
		public const string ESS_DBWRITER_UPDATE_EVENTS_EXCEPTION = "ES_0010";
		public const string ESS_BUILDER_CONSTRUCTION_EXCEPTION = "ES_0011";
		public const string ESS_RIM_INCOMING_CLIENT_EVENT_EXCEPTION = "ES_0012";
		public const string ESS_QUERY_FAILURE = "ES_0013";

		/// <summary>
		/// The names of the first six constants here start with GENERIC_ or BUILDER_, yet their
		/// values carry the GSS tag. A name's prefix therefore does not always match its code's
		/// prefix, so look up the value itself before grouping messages by subsystem.
		/// </summary>
		public const string GENERIC_DATABASE_READ_ASYNC_EXCEPTION="GSS_0001";
		public const string GENERIC_DATABASE_READ_EXCEPTION="GSS_0002";
		public const string GENERIC_DATABASE_READ_EVENT_CREATION_EXCEPTION = "GSS_0003";
		public const string GENERIC_CREATE_GENERAL_SERVICES_BUILDER_EXCEPTION = "GSS_0004";
		public const string BUILDER_FAILED_GET_SERVICE_TO_CLIENT = "GSS_0005";
		public const string BUILDER_FAILED_INIT_MESSAGE_SERVICE = "GSS_0006";
		public const string GSS_GENERAL_SERVICE_FAILED_LOG_INTERSERVER_MESSAGE = "GSS_0007";
		public const string GSS_GENERAL_STORE_FAILED_DELETE_MESSAGES = "GSS_0008";
        public const string GSS_GENERAL_SERVICES_FAILED_REMOTE_LOG_REQUEST = "GSS_0009";
        public const string GSS_GENERAL_SERVICES_FAILED_UPDATE_CLIENT_PARAMETERS = "GSS_0010";
        public const string GSS_GENERAL_SERVICES_FAILED_SUBMIT_NOTIFICATION = "GSS_0011";
        public const string GSS_GENERAL_SERVICES_FAILED_REQUEST_CONNECTED_CLIENT = "GSS_0012";
        public const string GSS_GENERAL_SERVICES_FAILED_CLIENT_DISCONNECT = "GSS_0013";
        public const string GSS_GENERAL_MAANGER_FAILED_HANDLE_NOTIFICATION_ACK = "GSS_0014";
        public const string GSS_GENERAL_SERVICES_FAILED_CREATE_ISS_COMMS = "GSS_0015";
        public const string GSS_GENERAL_SERVICES_FAILED_CREATE_MESSAGE = "GSS_0016";

		/// <summary>
		/// The SCM group runs from SCM_0001 to SCM_0004.
		/// </summary>
		public const string SCM_DISPOSE_EXCEPTION="SCM_0001";
		public const string SCM_STATUSHANDLER_EXCEPTION="SCM_0002";
		public const string SCM_DATAHANDLER_EXCEPTION="SCM_0003";
		public const string SCM_MISC_EXCEPTION="SCM_0004";

		//Client Communications Manager
		public const string MESSAGE_CODE_CLIENT_COMMUNICATIONS = "CCM";
		/// <summary>
		/// Unlike the constant above it, which holds only the bare tag CCM with no number, the
		/// codes from here on are full numbered codes. The group runs from CCM_0001 to CCM_0008.
		/// </summary>
		public const string CCM_MISC_EXCEPTION="CCM_0001";
		public const string CCM_WRONG_INCOMING_EVENTPACKET="CCM_0002";
		public const string CCM_WRONG_INCOMING_GEN_SERVICES_PACKET="CCM_0003";
		public const string CCM_WRONG_INCOMING_BUSINESSMODEL_PACKET="CCM_0004";
		public const string CCM_CHECK_CONNECTION_PING_CONFIG="CCM_0005";
		public const string CCM_COMMS_STATUS_ERROR_MESSAGE="CCM_0006";
		public const string CCM_COMMS_SYNCHRONISE_TIMEOUT="CCM_0007";
		public const string CCM_COMMS_UNEXPECTED_SYNCHRONISE_RESULT="CCM_0008";


		/// <summary>
		/// Severity passed alongside a code. It is nested in ErrorConstants, so outside code names
		/// it ErrorConstants.ErrorSeverityLevel, as the delegate below does.
		/// </summary>
		public enum ErrorSeverityLevel
		{
			/// <summary>
			/// Only the first member is given a value. Warning and Critical then take 1 and 2, so
			/// the order of declaration is also the numeric order. A test such as level &gt;=
			/// Warning selects Warning and Critical, and inserting a member between them would
			/// shift Critical's number.
			/// </summary>
			Information=0,
			Warning,
			Critical
		};

		//Reference Data Service
		public const string THE_TRUTH="RDS_0001";
		/// <summary>
		/// The RDS group runs without gaps from RDS_0001, the value of THE_TRUTH above, to
		/// RDS_0043. The next free value is RDS_0044.
		/// </summary>
		public const string RDS_FAILED_MAJORVERSION = "RDS_0002";
		public const string RDS_FAILED_INITIALISE = "RDS_0003";
		public const string RDS_INITIALISATION_INCOMPLETE = "RDS_0004";
		public const string RDS_FAILED_FIND_REFERENCE_GROUP = "RDS_0005";
		public const string RDS_FAILED_RETRIEVING_REFERENCE_GROUP = "RDS_0006";
		public const string RDS_FAILED_FIND_SPECIFIED_REFERENCE_GROUP = "RDS_0007";
		public const string RDS_FAILED_SUBMIT_REF_GROUP = "RDS_0008";
		public const string RDS_SUBMIT_UNKNOWN_REF_GROUP = "RDS_0009";
		public const string RDS_REQUEST_UNKNOW_REF_GROUP = "RDS_0010";
		public const string RDS_ERROR_FINDING_REF_GROUP = "RDS_0011";
		public const string RDS_ERROR_STORING_VERSION_INFO = "RDS_0012";
		public const string RDS_ERROR_VALIDATING_MAJOR_VERSION_LOADED = "RDS_0013";
		public const string RDS_ERROR_OBTAINING_REFGROUP_REQUESTS = "RDS_0014";
		public const string RDS_ERROR_OBTAINING_MAJOR_VERSION_REQUESTS = "RDS_0015";
		public const string RDS_ERROR_COLLATING_REFERENCE_CHECKSUMS = "RDS_0016";
		public const string RDS_EXCEPTION_CHECKING_REFERENCE_TABLES = "RDS_0017";
		public const string RDS_WARNING_SERIALISATION_FOLDER_NONEXSITANT = "RDS_0018";
		public const string RDS_EXCEPTION_FAILED_INITIALISATION = "RDS_0019";
		public const string RDS_EXCEPTION_STORING_REFERENCE_GROUP = "RDS_0020";
		public const string RDS_EXCEPTION_SENDING_ACKNOWLEDGEMENT = "RDS_0021";
		public const string RDS_EXCEPTION_GETTING_REFERENCE_GROUP = "RDS_0022";
		public const string RDS_EXCEPTION_RETRIEVING_MAJOR_VERSION_MAPPING = "RDS_0023";
		public const string RDS_EXCEPTION_SENDING_MAPPING = "RDS_0024";
		public const string RDS_EXCEPTION_GETTING_LATEST_MAJOR_VERSION = "RDS_0025";
		public const string RDS_EXCEPTION_SENDING_MAJOR_VERSION = "RDS_0026";
		public const string RDS_EXCEPTION_GETTING_MAJOR_VERSION_BY_DATE = "RDS_0027";
		public const string RDS_EXCEPTION_STORING_MAPPING = "RDS_0028";
		public const string RDS_EXCEPTION_BROADCASTING_MAJORVERSION_PUBLISH = "RDS_0029";
		public const string RDS_EXCEPTION_RETRIEVING_REF_GROUP_CHECKSUM = "RDS_0030";
		public const string RDS_EXCEPTION_SENDING_REF_GROUP_CHECKSUM = "RDS_0031";
		public const string RDS_ERROR_FAILED_PUBLISH_MAJOR_VERSION = "RDS_0032";
		public const string RDS_EXCEPTION_PUBLISHING_MAJOR_VERSION = "RDS_0033";
		public const string RDS_FAILED_STORING_REFERENCE_GROUP = "RDS_0034";
		public const string RDS_EXCEPTION_STORING_REFERENCE_GROUP_SERVER = "RDS_0035";
		public const string RDS_FAILED_UPDATING_REFERENCE_GROUP = "RDS_0036";
		public const string RDS_EXCEPTION_UPDATING_REFERENCE_GROUP = "RDS_0037";
		public const string RDS_EXCEPTION_START_ASYNC_CALL = "RDS_0038";
		public const string RDS_EXCEPTION_OBTAINING_SLIPSTREAM_GROUPS = "RDS_0039";
		public const string RDS_EXCEPTION_VALIDATING_SLIPSTREAM_TABLE = "RDS_0040";
		public const string RDS_EXCPETION_SENDING_MAJOR_VERSION_PUBLISHED = "RDS_0041";
		public const string RDS_ERROR_FINDING_GROUP_ASSEMBLY = "RDS_0042";
		public const string RDS_ERROR_CLIENT_SUBMIT_REF_GROUP = "RDS_0043";

		/// <summary>
		/// MDU codes start at MDU_0002 and leave gaps, for example 0008 to 0019 and 0029 to 0032.
		/// Their order in this file also does not follow their numbers, so the highest one in use
		/// cannot be read from the last MDU line. Search every MDU value before choosing a new one.
		/// </summary>
		public const string MDU_DASHBOARD_ERROR_HANDLING_ZONE_CHANGE = "MDU_0002";
		public const string MDU_CONTROLLER_ERROR_BUSINESS_MODEL_CHANGE = "MDU_0003";
		public const string MDU_CONTROLLER_ERROR_PROCESSING_ZONE_CHANGE = "MDU_0004";
		public const string MDU_STARTING_UP = "MDU_0005";
		public const string MDU_EXCEPTION_INVALID_MENU_DATAELEMENTS = "MDU_0006";
		public const string MDU_EXCEPTION_FAILED_RETURN_REQUIRED_DATAELEMENTS = "MDU_0007";
		
		/// <summary>
		/// The dashboard and GPS codes from here take MDU_0020 to MDU_0024, skip MDU_0025, and
		/// resume at MDU_0026.
		/// </summary>
		public const string MDU_DASHBOARD_INITIALISING = "MDU_0020";
		public const string MDU_DASHBOARD_INIT_COMPLETE = "MDU_0021";
		public const string MDU_GPS_STARTED = "MDU_0022";
		public const string MDU_GPS_UNABLE_TO_START = "MDU_0023";
		public const string MDU_GPS_STOPPED = "MDU_0024";
		public const string MDU_EXCEPTION_FAILED_MENUITEM_SHORTCUTBUTTON_CLICK = "MDU_0026";
		public const string MDU_EXCPETION_MENUITEM_SHORTCUTBUTTON_INIT = "MDU_0027";
		public const string MDU_EXCPETION_MENUITEM_SHORTCUTBUTTON_NULL_HANDLER = "MDU_0028";

		public const string MDU_MENU_SYSTEM_NOT_INITIALISED = "MDU_0033";	
		public const string MDU_MENU_SYSTEM_ERROR_SHOWING = "MDU_0034";	
		public const string MDU_MENU_SYSTEM_INITIALISATION_ERROR = "MDU_0038";
		public const string MDU_SHORTCUT_TOOLBAR_INIT_ERROR = "MDU_0039";
		public const string MDU_ERROR_MENU_SYS_INVALID_TOKEN_SCREEN = "MDU_0040";

		/// <summary>
		/// Codes MDU_0041 to MDU_0064 run in sequence, except the entry that holds MDU_0100. That
		/// entry sits among the 0040s and 0050s here, but numerically it belongs with the MDU_0101
		/// block further down.
		/// </summary>
		public const string MDU_ERROR_EEI_FAILED_RETRIVE_MENUITEM ="MDU_0041";
		public const string MDU_ERROR_EEI_FAILED_RETRIVE_MENUGROUP="MDU_0042";
		public const string MDU_ERROR_EEI_FAILED_RETRIVE_MAINMENU="MDU_0043";
		public const string MDU_ERROR_EEI_FAILED_SEND_EVENT="MDU_0044";
		public const string MDU_ERROR_EEI_FAILED_TIMER_CALLBACK="MDU_0045";
		public const string MDU_EXCEPTION_EEI_FAILED_GENERATE_ALLOCATE_EVENT="MDU_0046";
		public const string MDU_EXCEPTION_EEI_FAILED_GENERATE_DEALLOCATE_EVENT="MDU_0047";
		public const string MDU_EXCEPTION_EEI_FAILED_GENERATE_LOAD_EVENT="MDU_0048";
		public const string MDU_EXCEPTION_EEI_FAILED_GENERATE_DEF_SYS_EVENT="MDU_0049";
		public const string MDU_EXCEPTION_EEI_FAILED_GENERATE_DUMP_EVENT="MDU_0050";					
		/// <summary>
		/// Its value, MDU_0100, comes just before the MDU_0101 to MDU_0105 block below, even though
		/// it is declared here between MDU_0050 and MDU_0051.
		/// </summary>
		public const string MDU_ERROR_EEI_FAILED_RETRIEVE_DUMP_INFO="MDU_0100";
		public const string MDU_EXCEPTION_EEI_FAILED_GENERATE_EQUIP_POSITION="MDU_0051";
		public const string MDU_EXCEPTION_EEI_GENERIC_CALLBACK= "MDU_0052";
		public const string MDU_EXCPETION_EEI_HANDLE_DUMP_LOCATION_REQUEST = "MDU_0053";
		public const string MDU_EXCPETION_EEI_HANDLE_ENG_HOURS_REQUEST = "MDU_0054";
		public const string MDU_EXCPETION_EEI_HANDLE_LOADER_REQUEST = "MDU_0055";
		public const string MDU_EXCPETION_EEI_HANDLE_MAINT_DELAY_REQUEST= "MDU_0056";
		public const string MDU_EXCEPTION_EEI_BODY_LIFT_OFF_STATS = "MDU_0057";
		public const string MDU_EXCEPTION_EEI_EMPTY_HAULING_STATS   = "MDU_0058";
		public const string MDU_EXCEPTION_EEI_FRAME_TORQUE_STATS= "MDU_0059";
		public const string MDU_EXCEPTION_EEI_LOADED_HAULING_STATS    = "MDU_0060";
		public const string MDU_EXCEPTION_EEI_LAODING_STATS= "MDU_0061";
		public const string MDU_EXCEPTION_EEI_SPRUNG_LOAD_STATS    = "MDU_0062";
		public const string MDU_EXCEPTION_EEI_SWING_STATS= "MDU_0063";
		public const string MDU_EXCEPTION_TKPH_TYRE_SWING_STATS= "MDU_0064";

		/// <summary>
		/// These three codes, MDU_0065 to MDU_0067, continue on from MDU_0064 above.
		/// </summary>
		public const string MDU_EXCEPTION_CONFIGURATION_SINGLE_SELECT = "MDU_0065";
		public const string MDU_EXCEPTION_CONFIGURATION_MULTIPLE_SELECT = "MDU_0066";
		public const string MDU_EXCEPTION_CONFIGURATION_LOAD = "MDU_0067";

		/// <summary>
		/// Together with MDU_0100 above, these codes cover 0100 to 0105. MDU_0106 and MDU_0107 are
		/// declared further down among the GPS codes, after MDU_0108 and MDU_0109.
		/// </summary>
		public const string MDU_EXCEPTION_EEI_FAILED_RETRIEVE_DUMP_ZONE_LOCATION="MDU_0101";
		public const string MDU_ERROR_EEI_UNABLE_TO_DETERMINE_DUMP_ZONE = "MDU_0102";
		public const string MDU_EEI_BOTH_DUMP_FLAGS_FALSE= "MDU_0103";
		public const string MDU_EEI_NOT_IN_A_VALID_DUMP_ZONE="MDU_0104";
		public const string MDU_EEI_PROMPTING_USER_FOR_DUMP_ZONE = "MDU_0105";
		public const string MDU_ERROR_OBTAINING_POSITION_FROM_BM="MDU_0108";

		/// <summary>
		/// Numbers in this GPS block run in the order 0109, 0106, 0107 and then 0110 to 0115. Sort
		/// by value, not by line, when working out which codes are used.
		/// </summary>
		public const string MDU_DASHBOARD_ERROR_HANDLING_GPS_FIX_CHANGE = "MDU_0109";
		public const string MDU_GPS_ERROR_CREATING_STREAM_AND_INTERPRETER="MDU_0106";
		public const string MDU_GPS_ERROR_STARTING_INTERPRETER="MDU_0107";
		public const string MDU_GPS_ERROR_UPDATING_DATA="MDU_0110";
		public const string MDU_GPS_ERROR_FIRING_POSITIONCHANGED="MDU_0111";
		public const string MDU_GPS_ERROR_FIRING_FIXCHANGED="MDU_0112";
		public const string MDU_GPS_ERROR_UPDATING_POSITION="MDU_0113";
		public const string MDU_GPS_ERROR_COMPUTING_CUMULATIVE_DISTANCE="MDU_0114";
		public const string MDU_GPS_TIMED_OUT = "MDU_0115";

		/// <summary>
		/// From here the numbers continue in sequence from MDU_0116 to MDU_0132. The only exception
		/// is the MDU_0075 entry, which sits among them.
		/// </summary>
		public const string MDU_EEI_USING_FALLBACK_CODE_FOR_DUMP = "MDU_0116";
		public const string MDU_GPS_DISCONNECTED = "MDU_0117";
		public const string MDU_HARDWARE_DEVICE_WATCHDOG_STARTING="MDU_0118";
		public const string MDU_HARDWARE_DEVICE_WATCHDOG_RESTARTING_DEVICE="MDU_0119";
		public const string MDU_HARDWARE_DEVICE_WATCHDOG_ERROR_RESTARTING_DEVICE="MDU_0120";
		public const string MDU_HARDWARE_DEVICE_WATCHDOG_ERROR_MAINLOOP="MDU_0121";
		public const string MDU_GPS_ALREADY_STARTING="MDU_0122";
		public const string MDU_GPS_ALREADY_STOPPING="MDU_0123";
		public const string MDU_GPS_ERROR_FIRING_SENTENCERECEIVED="MDU_0124";
		public const string MDU_EVENT_WRAPPER_PLAYBACK_EVENT="MDU_0125";
		/// <summary>
		/// This value, MDU_0075, falls well below its neighbours, which are in the 0120s. It shares
		/// the 0075 to 0084 range with the VIMS codes under DAQ Hardware further down.
		/// </summary>
		public const string MDU_HARDWARE_MANAGER_VIMS_RECEIVED_EVENT = "MDU_0075";
		//Playback
		public const string MDU_EVENT_PLAYBACK_THREAD_RUN="MDU_0126";
		/// <summary>
		/// The playback codes here take MDU_0126 to MDU_0128, after MDU_0125 above. The separate
		/// EPB group at the end of the class uses its own numbering.
		/// </summary>
		public const string MDU_EVENT_PLAYBACK_FORM_PROCESS_EVENTS = "MDU_0127";
		public const string MDU_EVENT_PLAYBACK_FORM_FILL_CONTROLS = "MDU_0128";

		//Shortcut toolbar
		public const string MDU_SHORTCUT_TOOLBAR_ERROR_ENABLING_SHORTCUTS= "MDU_0129";
		/// <summary>
		/// The shortcut toolbar codes are MDU_0129 to MDU_0131. The earlier toolbar code,
		/// MDU_SHORTCUT_TOOLBAR_INIT_ERROR, uses MDU_0039.
		/// </summary>
		public const string MDU_SHORTCUT_TOOLBAR_ERROR_DISABLING_SHORTCUTS = "MDU_0130";
		public const string MDU_SHORTCUT_TOOLBAR_ERROR_STARTING_EXTERNAL_APPS = "MDU_0131";

		/// <summary>
		/// This is the highest MDU number in use, so the next free value above the whole MDU range
		/// is MDU_0133.
		/// </summary>
		public const string MDU_CLIENT_DBASE_WRONG_RECOVERY_MODEL = "MDU_0132";

		/*ERTEvent Generator*/
		public const string ERT_EVENT_GENERATOR_GENERAL="ERT_0001";
		/// <summary>
		/// The ERT group runs from ERT_0001 to ERT_0005.
		/// </summary>
		public const string ERT_EVENT_GENERATOR_BOM_ERROR="ERT_0002";
		public const string ERT_EVENT_GENERATOR_MIDPOINT_CALCULATION_ERROR="ERT_0003";
		public const string ERT_EVENT_GENERATOR_VALIDATE_LOAD_CYCLE_ERROR ="ERT_0004";
		public const string ERT_EVENT_GENERATOR_NO_LOADER_ERROR = "ERT_0005";

		//DAQ Hardware
		public const string MDU_HARDWARE_MANAGER_VIMS_DUMP = "MDU_0080";
		public const string MDU_HARDWARE_MANAGER_VIMS_HAUL = "MDU_0081";
		public const string MDU_HARDWARE_MANAGER_VIMS_LOAD = "MDU_0082";
		public const string MDU_HARDWARE_MANAGER_VIMS_ENGINE_HOURS = "MDU_0083";
		public const string MDU_HARDWARE_MANAGER_VIMS_FUEL_LEEVL = "MDU_0084";
		/// <summary>
		/// This is the only code here numbered 0000, and the only one with the DAQ tag.
		/// </summary>
		public const string DAQ_TEST_MESSAGE="DAQ_0000";

		// Event Playback
		public const string EVENT_PLAYBACK_MODULE = "EPB";
		/// <summary>
		/// The constant above this one holds only the bare tag EPB. The numbered EPB codes start
		/// here and run to EPB_0007.
		/// </summary>
		public const string EPB_MODULE_ID = "EPB_0001";
		public const string EPB_ERROR_PARAMETER_VALUES = "EPB_0002";
		public const string EPB_ERROR_CHANGE_EVENT_PARAMETERS = "EPB_0003";
		public const string EPB_ERROR_SETTING_PARAMETERS = "EPB_0004";
		public const string EPB_ERROR_RUN_OPTION_VALUES = "EPB_0005";
		public const string EPB_ERROR_SHOW_DIALOG = "EPB_0006";
		public const string EPB_EXCEPTION_PLAYBACK_THREAD = "EPB_0007";

    }

    /// <summary>
    /// Signature for a logging callback. The first argument is a code string such as one of the
    /// constants above, followed by its parameter strings, an ErrorConstants.ErrorSeverityLevel and
    /// free-text details. Any method with this exact parameter list and a void return can be
    /// assigned to it.
    /// </summary>
    public delegate void LogMessageDelegate(string messageCode, string[] messageParams, ErrorConstants.ErrorSeverityLevel severityLevel,
    	                                    string messageDetails);
}
