using System; 

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// Represents constants used for data elements in the database.
    /// </summary>
    [Serializable]
    public class DataElement
    {
        /// <summary>
        /// Element type.
        /// </summary>
        public enum DataType : int
        {
            /// <summary>
            /// Character-based data element.
            /// </summary>
            Text = 0,
            /// <summary>
            /// Numeric data element, either integer or floating point
            /// </summary>
            Numeric = 1,
        }

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// DataElement keyword used for an SIC task ID.
        /// </summary>
        public const string SIC_TASK_ID = "SICTaskID";

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Byte equivalent of the SIC_TASK_ID keyword.
        /// </summary>
        private const byte SIC_TASK_ID_BYTE = (byte)0;

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// DataElement keyword used for an SIC plan value. 
        /// </summary>
        public const string SIC_PLAN_VALUE = "SICPlanValue";
        // ReSharper restore InconsistentNaming

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Byte equivalent of the SIC_PLAN_VALUE keyword.
        /// </summary>
        private const byte SIC_PLAN_VALUE_BYTE = (byte)1;

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// DataElement keyword used for an SIC interval ID. 
        /// </summary>
        public const string SIC_INTERVAL_ID = "SICIntervalID";

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Byte equivalent of the SIC_INTERVAL_ID keyword.
        /// </summary>
        private const byte SIC_INTERVAL_ID_BYTE = (byte)2;

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// DataElement keyword used for an SIC reason. 
        /// </summary>
        public const string SIC_REASON = "SICReason";

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Byte equivalent of the SIC_REASON keyword.
        /// </summary>
        private const byte SIC_REASON_BYTE = (byte)3;

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// DataElement keyword used for an SIC action. 
        /// </summary>
        public const string SIC_ACTION = "SICAction";

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Byte equivalent of the SIC_ACTION keyword.
        /// </summary>
        private const byte SIC_ACTION_BYTE = (byte)4;

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// DataElement keyword used for an SIC task status. 
        /// </summary>
        public const string SIC_TASK_STATUS = "SICTaskStatus";

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Byte equivalent of the SIC_TASK_STATUS keyword.
        /// </summary>
        private const byte SIC_TASK_STATUS_BYTE = (byte)5;

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// DataElement keyword used for an SIC comment text.
        /// </summary>
        public const string SIC_COMMENT_TEXT_1 = "SICCommentText1";

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Byte equivalent of the SIC_COMMENT_TEXT_1 keyword.
        /// </summary>
        private const byte SIC_COMMENT_TEXT_1_BYTE = (byte)6;

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// DataElement keyword used for an SIC comment text.
        /// </summary>
        public const string SIC_COMMENT_TEXT_2 = "SICCommentText2";

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Byte equivalent of the SIC_COMMENT_TEXT_2 keyword.
        /// </summary>
        private const byte SIC_COMMENT_TEXT_2_BTYE = (byte)7;

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// DataElement keyword used for an SIC comment text.
        /// </summary>
        public const string SIC_COMMENT_TEXT_3 = "SICCommentText3";

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Byte equivalent of the SIC_COMMENT_TEXT_3 keyword.
        /// </summary>
        private const byte SIC_COMMENT_TEXT_3_BYTE = (byte)8;

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// DataElement keyword used for an SIC comment text.
        /// </summary>
        public const string SIC_COMMENT_TEXT_4 = "SICCommentText4";

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Byte equivalent of the SIC_COMMENT_TEXT_4 keyword.
        /// </summary>
        private const byte SIC_COMMENT_TEXT_4_BYTE = (byte)9;

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// DataElement keyword used for an SIC comment text.
        /// </summary>
        public const string SIC_COMMENT_TEXT_5 = "SICCommentText5";

        // ReSharper disable once InconsistentNaming
        /// <summary>
        /// Byte equivalent of the SIC_COMMENT_TEXT_5 keyword.
        /// </summary>
        private const byte SIC_COMMENT_TEXT_5_BYTE = (byte)10;



        /// <summary>
        /// DataElement keyword used for an X coordinate of a position.
        /// </summary>
        public const string XPOSITION = "XPOSITION";

        /// <summary>
        /// Byte equivalent of the XPOSITION keyword.
        /// </summary>
        private const byte XPOSITION_BYTE = (byte)15;

        /// <summary>
        /// DataElement keyword used for a Y coordinate of a position.
        /// </summary>
        public const string YPOSITION = "YPOSITION";

        /// <summary>
        /// Byte equivalent of the YPOSITION keyword.
        /// </summary>
        private const byte YPOSITION_BYTE = (byte)16;

        /// <summary>
        /// DataElement keyword used for a Z coordinate of a position.
        /// </summary>
        public const string ZPOSITION = "ZPOSITION";

        /// <summary>
        /// Byte equivalent of the ZPOSITION keyword.
        /// </summary>
        private const byte ZPOSITION_BYTE = (byte)17;

        /// <summary>
        /// DataElement keyword used for describing the position system used.
        /// </summary>
        public const string POSITIONSYSTEM = "POSITIONSYSTEM";

        /// <summary>
        /// Byte equivalent of the POSITIONSYSTEM keyword.
        /// </summary>
        private const byte POSITIONSYSTEM_BYTE = (byte)18;

        /// <summary>
        /// DataElement keyword used for describing the number of visible satellites.
        /// </summary>
        public const string VISIBLE_SATELLITES = "VISIBLESATELLITES";

        /// <summary>
        /// Byte equivalent of the VISIBLESATELLITES keyword.
        /// </summary>
        private const byte VISIBLE_SATELLITES_BYTE = (byte)19;

        /// <summary>
        /// DataElement keyword used for describing the accuracy of the reported position.
        /// </summary>
        public const string POSITION_ACCURACY = "POSITIONACCURACY";

        /// <summary>
        /// Byte equivalent of the POSITIONACCURACY keyword.
        /// </summary>
        private const byte POSITION_ACCURACY_BYTE = (byte)20;

        /// <summary>
        /// DataElement keyword used for a location name provided by the external source.
        /// </summary>
        public const string LOCATION = "LOCATION";

        /// <summary>
        /// Byte equivalent of the LOCATION keyword. 
        /// Corresponds to the Pit (Shovel) in SurpacPBDPLD.
        /// </summary>
        private const byte LOCATION_BYTE = (byte)25;

        /// <summary>
        /// DataElement keyword used for a haulage destination name provided by the external source.
        /// </summary>
        public const string DESTINATION = "DESTINATION";

        /// <summary>
        /// Byte equivalent of the DESTINATION keyword.
        /// Corresponds to Dump in SurpacPBDPLD.
        /// </summary>
        private const byte DESTINATION_BYTE = (byte)26;

        /// <summary>
        /// DataElement keyword used for a measure name provided by the external source.
        /// Corresponds to Load/Trucks in SurpacPBDPLD.
        /// </summary>
        public const string MEASURECODE = "MEASURECODE";

        /// <summary>
        /// Byte equivalent of the MEASURECODE keyword.
        /// </summary>
        private const byte MEASURECODE_BYTE = (byte)30;

        /// <summary>
        /// DataElement keyword used for an optional numeric value related to a given event type, such as 
        /// load count on a truck.
        /// </summary>
        public const string MEASUREVALUE = "MEASUREVALUE";

        /// <summary>
        /// Byte equivalent of the MEASUREVALUE keyword.
        /// </summary>
        private const byte MEASUREVALUE_BYTE = (byte)31;

        /// <summary>
        /// DataElement keyword used to indicate the representation style of metred readings (i.e. re-starting at 0 or not).
        /// Corresponds to the "REL" column in SurpacPBDPLD.
        /// </summary>
        public const string ABSOLUTEREADING = "ABSOLUTEREADING";

        /// <summary>
        /// Byte equivalent of the ABSOLUTEREADING keyword.
        /// </summary>
        private const byte ABSOLUTEREADING_BYTE = (byte)35;

        /// <summary>
        /// DataElement keyword used for the name of an equipment object.
        /// </summary>
        public const string EQUIPMENT = "EQUIPMENT";

        /// <summary>
        /// Byte equivalent of the EQUIPMENT keyword.
        /// </summary>
        private const byte EQUIPMENT_BYTE = (byte)38;

        /// <summary>
        /// DataElement keyword used for the Lanbedex-style role of an equipment object
        /// </summary>
        public const string ROLE = "ROLE";

        /// <summary>
        /// Byte equivalent of the ROLE keyword.
        /// </summary>
        private const byte ROLE_BYTE = (byte)40;

        /// <summary>
        /// DataElement keyword used for metered reading associated with a previous status.
        /// Corresponds to the "OLD READING" column in SurpacPBDPLD.
        /// </summary>
        public const string OLD_METRE_READING = "OLDREADING";

        /// <summary>
        /// Byte equivalent of the OLDREADING keyword.
        /// </summary>
        private const byte OLD_METRE_READING_BYTE = (byte)42;

        /// <summary>
        /// DataElement keyword used for a metered reading associated with the current status.
        /// Corresponds to the "READING" column in SurpacPBDPLD.
        /// </summary>
        public const string NEW_METRE_READING = "NEWREADING";

        /// <summary>
        /// Byte equivalent of the NEWREADING keyword.
        /// </summary>
        private const byte NEW_METRE_READING_BYTE = (byte)44;

        /// <summary>
        /// DataElement keyword used for the value ascribed to a GPS waypoint.
        /// Corresponds to the "ON LINE" column in SurpacPBDPLD.
        /// </summary>
        public const string WAYPOINT = "WAYPOINT";

        /// <summary>
        /// Byte equivalent of the WAYPOINT keyword.
        /// </summary>
        private const byte WAYPOINT_BYTE = (byte)46;

        /// <summary>
        /// DataElement keyword used for the name of a status applicable to an equipment object.
        /// </summary>
        public const string STATUS = "STATUS";

        /// <summary>
        /// Byte equivalent of the STATUS keyword.
        /// </summary>
        private const byte STATUS_BYTE = (byte)50;

        /// <summary>
        /// DataElement keyword used for the value/class of a status applicable to an equipment object.
        /// Corresponds to the "CLASS" column in SurpacPBDPLD.
        /// </summary>
        public const string STATUSCLASS = "STATUSCLASS";

        /// <summary>
        /// Byte equivalent of the STATUSCLASS keyword.
        /// </summary>
        private const byte STATUSCLASS_BYTE = (byte)51;
        
        /// <summary>
        /// DataElement keyword used for the attribute column name of a status event.
        /// </summary>
        public const string ATTRIBUTENAME = "ATTRIBUTENAME";

        /// <summary>
        /// Byte equivalent of the ATTRIBUTENAME keyword.
        /// </summary>
        private const byte ATTRIBUTENAME_BYTE = (byte)55;
        
        /// <summary>
        /// DataElement keyword used for the attribute value of a status event.
        /// </summary>
        public const string ATTRIBUTEVALUE = "ATTRIBUTEVALUE";

        /// <summary>
        /// Byte equivalent of the ATTRIBUTEVALUE keyword.
        /// </summary>
        private const byte ATTRIBUTEVALUE_BYTE = (byte)56;

        /// <summary>
        /// DataElement keyword used for the Zone column associated with an equipment object.
        /// </summary>
        public const string ZONE = "ZONE";

        /// <summary>
        /// Byte equivalent of the ZONE keyword.
        /// </summary>
        private const byte ZONE_BYTE = (byte)60;

        /// <summary>
        /// DataElement keyword used for the Material column associated with an equipment object.
        /// </summary>
        public const string MATERIAL = "MATERIAL";

        /// <summary>
        /// Byte equivalent of the MATERIAL keyword.
        /// </summary>
        private const byte MATERIAL_BYTE = (byte)64;

        /// <summary>
        /// DataElement keyword used for a time-system independant event's database ID in the source system.
        /// </summary>
        public const string SOURCEEVENTID = "SOURCEEVENTID";

        /// <summary>
        /// Byte equivalent of the SOURCEEVENTID keyword.
        /// </summary>
        private const byte SOURCEEVENTID_BYTE = (byte)66;

        /// <summary>
        /// DataElement keyword used for an alarm ID. 
        /// </summary>
        public const string ALARMID = "ALARMID";

        /// <summary>
        /// Byte equivalent of the ALARMID keyword.
        /// </summary>
        private const byte ALARMID_BYTE = (byte)68;

        /// <summary>
        /// DataElement keyword used for shift roster name. 
        /// </summary>
        public const string SHIFTROSTER = "SHIFTROSTER";

        /// <summary>
        /// Byte equivalent of the SHIFTROSTER keyword.
        /// </summary>
        private const byte SHIFTROSTER_BYTE = (byte)70;

        /// <summary>
        /// DataElement keyword used for the shift (1, 2, or 3 only... embedded shifts are not supported at this stage of the project) occurring for a database event.
        /// </summary>
        public const string SHIFTNUMBER = "SHIFTNUMBER";

        /// <summary>
        /// Byte equivalent of the SHIFTNUMBER keyword.
        /// </summary>
        private const byte SHIFTNUMBER_BYTE = (byte)71;


        /// <summary>
        /// DataElement keyword used for the shift key occurring for a database event.
        /// </summary>
        public const string SHIFTKEY = "SHIFTKEY";

        /// <summary>
        /// Byte equivalent of the SHIFTKEY keyword.
        /// </summary>
        private const byte SHIFTKEY_BYTE = (byte)72;

        /// <summary>
        /// DataElement keyword used for a 5-digit numeric representation of a non-metric value indicating the distance unit associated with all coordinates (as offset from -4000000) and metred readings (NEWREADING and OLDREADING) in the dataset.
        /// Corresponds to the "CURRENT" column of SurpacUnitDistance table in SurpacPBDPLD.
        /// </summary>
        public const string DISTANCEUNIT = "DISTANCEUNIT";

        /// <summary>
        /// Byte equivalent of the DISTANCEUNIT keyword.
        /// </summary>
        private const byte DISTANCEUNIT_BYTE = (byte)75;

        /// <summary>
        /// DataElement keyword used for a crew-based event occuring.
        /// </summary>
        public const string CREW = "CREW";

        /// <summary>
        /// Byte equivalent of the CREW keyword.
        /// </summary>
        private const byte CREW_BYTE = (byte)78;
        
        /// <summary>
        /// The value of SenderClient for messages submitted to the Service. This is echoed back with 
        /// notifications to allow correlation of Client-initiated request/response pairs.
        /// </summary>
        public const string NOTIFICATION_SUBMITTING_CLIENT_ID = "NOTIF_CLIENT_ID";

        /// <summary>
        /// Byte equivalent of the NOTIFICATION_SUBMITTING_CLIENT_ID keyword.
        /// </summary>
        private const byte NOTIFICATION_SUBMITTING_CLIENT_ID_BYTE = (byte)82;

        /// <summary>
        /// The notification key which is expected to be echoed back with a corresponding Notification response.
        /// </summary>
        public const string NOTIFICATION_KEY = "NOTIF_KEY";

        /// <summary>
        /// Byte equivalent of the NOTIFICATION_KEY keyword.
        /// </summary>
        private const byte NOTIFICATION_KEY_BYTE = (byte)83;

        /// <summary>
        /// The timestamp of when the request was submitted for ther current batch being sent.
        /// </summary>
        public const string NOTIFICATION_REQUEST_TIME = "NOTIF_TIME";

        /// <summary>
        /// Byte equivalent of the NOTIFICATION_REQUEST_TIME keyword.
        /// </summary>
        private const byte NOTIFICATION_REQUEST_TIME_BYTE = (byte)84;

        /// <summary>
        /// The result code from the operation related to the current batch being sent, normally as an output from the Service.
        /// </summary>
        public const string NOTIFICATION_MESSAGE_RESULT = "NOTIF_MESS_RESULT";

        /// <summary>
        /// Byte equivalent of the NOTIFICATION_MESSAGE_RESULT keyword.
        /// </summary>
        private const byte NOTIFICATION_MESSAGE_RESULT_BYTE = (byte)85;

        /// <summary>
        /// DataElement keyword used for a person-based event occuring.
        /// </summary>
        public const string PERSON = "PERSON";

        /// <summary>
        /// Byte equivalent of the PERSON keyword.
        /// </summary>
        private const byte PERSON_BYTE = (byte)90;
        
        /// <summary>
        /// DataElment keyword used to return success and failures for individual event messages through the interface.
        /// </summary>
        public const string RESULT_SUCCESS = "RESULT_SUCCESS";

        /// <summary>
        /// Byte equivalent of the RESULT_SUCCESS keyword.
        /// </summary>
        private const byte RESULT_SUCCESS_BYTE = (byte)95;

        /// <summary>
        /// DataElement used for exchanging various start dates 
        /// </summary>
        public const string START_DATE = "START_DATE";


        /// <summary>
        /// Byte equivalent of the START_DATE keyword.
        /// </summary>
        private const byte START_DATE_BYTE = (byte)98;

        /// <summary>
        /// DataElement used for exchanging various end dates 
        /// </summary>
        public const string END_DATE = "END_DATE";

        /// <summary>
        /// Byte equivalent of the END_DATE keyword.
        /// </summary>
        private const byte END_DATE_BYTE = (byte)99;


        #region Serial cutting

        /// <summary>
        /// Cutting depth
        /// </summary>
        public const string CUTTING_DEPTH = "CUTTING_DEPTH";
        /// <summary>
        /// Byte equivalent of the CUTTING_DEPTH keyword.
        /// </summary>
        private const byte CUTTING_DEPTH_BYTE = (byte)105;
        /// <summary>
        /// Cutting width.
        /// </summary>
        public const string CUTTING_WIDTH = "CUTTING_WIDTH";
        /// <summary>
        /// Byte equivalent of the CUTTING_WIDTH keyword.
        /// </summary>
        private const byte CUTTING_WIDTH_BYTE = (byte)106;

        #endregion


        #region Error Code

        /// <summary>
        /// DataElement used to return the result of transaction
        /// </summary>
        public const string ERROR_CODE = "ERROR_CODE";

        /// <summary>
        /// Byte equivalent of the ERROR_CODE keyword.
        /// </summary>
        private const byte ERROR_CODE_BYTE = (byte)110;


        #endregion


        #region Silo Functionality

        /// <summary>
        /// DataElement used for exchanging various start level
        /// </summary>
        public const string MIN_LEVEL = "MIN_LEVEL";


        /// <summary>
        /// Byte equivalent of the min level keyword.
        /// </summary>
        private const byte MIN_LEVEL_BYTE = (byte)120;

        /// <summary>
        /// DataElement used for exchanging various end level
        /// </summary>
        public const string MAX_LEVEL = "MAX_LEVEL";

        /// <summary>
        /// Byte equivalent of the end level keyword.
        /// </summary>
        private const byte MAX_LEVEL_BYTE = (byte)121;

        /// <summary>
        /// DataElement used for exchanging current level
        /// </summary>
        public const string CURRENT_LEVEL = "CURRENT_LEVEL";


        /// <summary>
        /// Byte equivalent of the current level keyword.
        /// </summary>
        private const byte CURRENT_LEVEL_BYTE = (byte)122;
        


        #endregion


        /// <summary>
        /// Only one of the two value fields is meaningful at a time, selected by this type; the
        /// other is left at its default.
        /// </summary>
        private DataType m_ElementDataType;
        private string m_ElementName;
        private string m_ValueText;
        private double m_ValueNumeric;

        #region Static Members

        /// <summary>
        /// Converts a string dataElement keyword to it's equivlant Byte value.
        /// </summary>
        /// <param name="dataElement">String DataElement keyword. The string is case sensitive.</param>
        /// <returns>An equivalent of the corresponding Byte value.</returns>
        /// <exception cref="System.ArgumentException">Thrown if no Byte DataElement keyword exists for corresponding string keyword.</exception>
        public static byte ByteFromDataElement(string dataElement)
        {
            // Matching is exact and case sensitive; a null string matches no case and so reaches
            // the default throw. Every keyword added above needs a case here and in
            // DataElementFromByte, or the round trip breaks.
            switch (dataElement)
            {
                case DISTANCEUNIT:
                    { 
                        return DISTANCEUNIT_BYTE;
                    }
                case ABSOLUTEREADING:
                    {
                        return ABSOLUTEREADING_BYTE;
                    }
                case EQUIPMENT:
                    {
                        return EQUIPMENT_BYTE;
                    }
                case LOCATION:
                    {
                        return LOCATION_BYTE;
                    }
                case DESTINATION:
                    {
                        return DESTINATION_BYTE;
                    }
                case MATERIAL:
                    {
                        return MATERIAL_BYTE;
                    }
                case MEASURECODE:
                    {
                        return MEASURECODE_BYTE;
                    }
                case MEASUREVALUE:
                    {
                        return MEASUREVALUE_BYTE;
                    }
                case OLD_METRE_READING:
                    {
                        return OLD_METRE_READING_BYTE;
                    }
                case NEW_METRE_READING:
                    {
                        return NEW_METRE_READING_BYTE;
                    }
                case WAYPOINT:
                    {
                        return WAYPOINT_BYTE;
                    }
                case STATUS:
                    {
                        return STATUS_BYTE;
                    }
                case STATUSCLASS:
                    {
                        return STATUSCLASS_BYTE;
                    }
                case ATTRIBUTENAME:
                    {
                        return ATTRIBUTENAME_BYTE; 
                    }
                case ATTRIBUTEVALUE:
                    {
                        return ATTRIBUTEVALUE_BYTE; 
                    }
                case XPOSITION:
                    {
                        return XPOSITION_BYTE;
                    }
                case YPOSITION:
                    {
                        return YPOSITION_BYTE;
                    }
                case ZPOSITION:
                    {
                        return ZPOSITION_BYTE;
                    }
                case POSITIONSYSTEM:
                    {
                        return POSITIONSYSTEM_BYTE;
                    }
                case VISIBLE_SATELLITES:
                    {
                        return VISIBLE_SATELLITES_BYTE;
                    }
                case POSITION_ACCURACY:
                    {
                        return POSITION_ACCURACY_BYTE;
                    }
                case ZONE:
                    {
                        return ZONE_BYTE;
                    }
                case ROLE:
                    {
                        return ROLE_BYTE;
                    }
                case SOURCEEVENTID: 
                    {
                        return SOURCEEVENTID_BYTE; 
                    }
                case ALARMID:
                    {
                        return ALARMID_BYTE;
                    }
                case SHIFTROSTER:
                    {
                        return SHIFTROSTER_BYTE;
                    }
                case SHIFTNUMBER:
                    {
                        return SHIFTNUMBER_BYTE;
                    }
                case SHIFTKEY:
                    {
                        return SHIFTKEY_BYTE;
                    }
                case CREW:
                    {
                        return CREW_BYTE;
                    }
                case NOTIFICATION_SUBMITTING_CLIENT_ID:
                    {
                        return NOTIFICATION_SUBMITTING_CLIENT_ID_BYTE;
                    }
                case NOTIFICATION_KEY:
                    {
                        return NOTIFICATION_KEY_BYTE;
                    }
                case NOTIFICATION_REQUEST_TIME:
                    {
                        return NOTIFICATION_REQUEST_TIME_BYTE;
                    }
                case NOTIFICATION_MESSAGE_RESULT:
                    {
                        return NOTIFICATION_MESSAGE_RESULT_BYTE;
                    }
                case PERSON:
                    {
                        return PERSON_BYTE;
                    }
                case RESULT_SUCCESS:
                    {
                        return RESULT_SUCCESS_BYTE;
                    }
                case START_DATE:
                    {
                        return START_DATE_BYTE;
                    }
                case END_DATE:
                    {
                        return END_DATE_BYTE;
                    }
                case CUTTING_DEPTH:
                    {
                        return CUTTING_DEPTH_BYTE;
                    }
                case CUTTING_WIDTH:
                    {
                        return CUTTING_WIDTH_BYTE;
                    }
                case ERROR_CODE:
                    {
                        return ERROR_CODE_BYTE;
                    }
                case MIN_LEVEL:
                    {
                        return MIN_LEVEL_BYTE;
                    }
                case MAX_LEVEL:
                    {
                        return MAX_LEVEL_BYTE;
                    }
                case CURRENT_LEVEL:
                    {
                        return CURRENT_LEVEL_BYTE;
                    }
                case SIC_TASK_ID:
                {
                    return SIC_TASK_ID_BYTE;
                }
                case SIC_PLAN_VALUE:
                {
                    return SIC_PLAN_VALUE_BYTE;
                }
                case SIC_INTERVAL_ID:
                {
                    return SIC_INTERVAL_ID_BYTE;
                }
                case SIC_REASON:
                {
                    return SIC_REASON_BYTE;
                }
                case SIC_ACTION:
                {
                    return SIC_ACTION_BYTE;
                }
                case SIC_TASK_STATUS:
                {
                    return SIC_TASK_STATUS_BYTE;
                }
                case SIC_COMMENT_TEXT_1:
                {
                    return SIC_COMMENT_TEXT_1_BYTE;
                }
                case SIC_COMMENT_TEXT_2:
                {
                    return SIC_COMMENT_TEXT_2_BTYE;
                }
                case SIC_COMMENT_TEXT_3:
                {
                    return SIC_COMMENT_TEXT_3_BYTE;
                }
                case SIC_COMMENT_TEXT_4:
                {
                    return SIC_COMMENT_TEXT_4_BYTE;
                }
                case SIC_COMMENT_TEXT_5:
                {
                    return SIC_COMMENT_TEXT_5_BYTE;
                }
                default:
                    {
                        // Any string without a byte code throws here, so callers must only pass
                        // the keyword constants.
                        throw new System.ArgumentException("Unknown data element");
                    }
            }
        }

        /// <summary>
        /// Converts a Byte dataElement keyword to it's string equivlant value.
        /// </summary>
        /// <param name="b">Byte Data element keyword.</param>
        /// <returns>String DataElement keyword.</returns>
        /// <exception cref="System.ArgumentException">Thrown if no string keyword exists for the corresponding Byte value.</exception>
        public static string DataElementFromByte(byte b)
        {
            // Never returned as empty: every path either assigns a keyword or throws.
            string retVal = string.Empty;

            // The byte codes are not contiguous (for example 0 to 10, then 15 to 20, 25, 26), so
            // bytes in the gaps fall to the default and throw.
            switch (b)
            {
                case ATTRIBUTENAME_BYTE:
                    { 
                        retVal = ATTRIBUTENAME; 
                        break; 
                    }
                case ATTRIBUTEVALUE_BYTE:
                    { 
                        retVal = ATTRIBUTEVALUE; 
                        break; 
                    }
                case DISTANCEUNIT_BYTE:
                    {
                        retVal = DISTANCEUNIT;
                        break;
                    }
                case ABSOLUTEREADING_BYTE:
                    {
                        retVal = ABSOLUTEREADING;
                        break;
                    }
                case EQUIPMENT_BYTE:
                    {
                        retVal = EQUIPMENT;
                        break;
                    }
                case LOCATION_BYTE:
                    {
                        retVal = LOCATION;
                        break;
                    }
                case DESTINATION_BYTE:
                    {
                        retVal = DESTINATION;
                        break;
                    }
                case MATERIAL_BYTE:
                    {
                        retVal = MATERIAL;
                        break;
                    }
                case MEASURECODE_BYTE:
                    {
                        retVal = MEASURECODE;
                        break;
                    }
                case MEASUREVALUE_BYTE:
                    {
                        retVal = MEASUREVALUE;
                        break;
                    }
                case OLD_METRE_READING_BYTE:
                    {
                        retVal = OLD_METRE_READING;
                        break;
                    }
                case NEW_METRE_READING_BYTE:
                    {
                        retVal = NEW_METRE_READING;
                        break;
                    }
                case WAYPOINT_BYTE:
                    {
                        retVal = WAYPOINT;
                        break;
                    }
                case STATUS_BYTE:
                    {
                        retVal = STATUS;
                        break;
                    }
                case STATUSCLASS_BYTE:
                    {
                        retVal = STATUSCLASS;
                        break;
                    }
                case XPOSITION_BYTE:
                    {
                        retVal = XPOSITION;
                        break;
                    }
                case YPOSITION_BYTE:
                    {
                        retVal = YPOSITION;
                        break;
                    }
                case ZPOSITION_BYTE:
                    {
                        retVal = ZPOSITION;
                        break;
                    }
                case POSITIONSYSTEM_BYTE:
                    {
                        retVal = POSITIONSYSTEM;
                        break;
                    }
                case VISIBLE_SATELLITES_BYTE:
                    {
                        retVal = VISIBLE_SATELLITES;
                        break;
                    }
                case POSITION_ACCURACY_BYTE:
                    {
                        retVal = POSITION_ACCURACY;
                        break;
                    }
                case ZONE_BYTE:
                    {
                        retVal = ZONE;
                        break;
                    }
                case ROLE_BYTE:
                    {
                        retVal = ROLE;
                        break;
                    }
                case SOURCEEVENTID_BYTE:
                    {
                        retVal = SOURCEEVENTID;
                        break;
                    }
                case ALARMID_BYTE:
                    {
                        retVal = ALARMID;
                        break;
                    }
                case SHIFTROSTER_BYTE:
                    {
                        retVal = SHIFTROSTER;
                        break;
                    }
                case SHIFTNUMBER_BYTE:
                    {
                        retVal = SHIFTNUMBER;
                        break;
                    }
                case SHIFTKEY_BYTE:
                    {
                        retVal = SHIFTKEY;
                        break;
                    }
                case CREW_BYTE:
                    {
                        retVal = CREW;
                        break;
                    }
                case NOTIFICATION_SUBMITTING_CLIENT_ID_BYTE:
                    {
                        retVal = NOTIFICATION_SUBMITTING_CLIENT_ID;
                        break;
                    }
                case NOTIFICATION_KEY_BYTE:
                    {
                        retVal = NOTIFICATION_KEY;
                        break;
                    }
                case NOTIFICATION_REQUEST_TIME_BYTE:
                    {
                        retVal = NOTIFICATION_REQUEST_TIME;
                        break;
                    }
                case NOTIFICATION_MESSAGE_RESULT_BYTE:
                    {
                        retVal = NOTIFICATION_MESSAGE_RESULT;
                        break;
                    }
                case PERSON_BYTE:
                    {
                        retVal = PERSON;
                        break;
                    }
                case RESULT_SUCCESS_BYTE:
                    {
                        retVal = RESULT_SUCCESS;
                        break;
                    }
                case START_DATE_BYTE:
                    {
                        retVal = START_DATE;
                        break;
                    }
                case END_DATE_BYTE:
                    {
                        retVal = END_DATE;
                        break;
                    }
                case CUTTING_DEPTH_BYTE:
                    {
                        retVal = CUTTING_DEPTH;
                        break;
                    }
                case CUTTING_WIDTH_BYTE:
                    {
                        retVal = CUTTING_WIDTH;
                        break;
                    }
                case ERROR_CODE_BYTE:
                    {
                        retVal = ERROR_CODE;
                        break;
                    }
                case MIN_LEVEL_BYTE:
                    {
                        retVal = MIN_LEVEL;
                        break;
                    }
                case MAX_LEVEL_BYTE:
                    {
                        retVal = MAX_LEVEL;
                        break;
                    }
                case CURRENT_LEVEL_BYTE:
                    {
                        retVal = CURRENT_LEVEL;
                        break;
                    }
                
                case SIC_TASK_ID_BYTE:
                {
                    retVal = SIC_TASK_ID;
                    break;
                }
                case SIC_PLAN_VALUE_BYTE:
                {
                    retVal = SIC_PLAN_VALUE;
                    break;
                }
                case SIC_INTERVAL_ID_BYTE:
                {
                    retVal = SIC_INTERVAL_ID;
                    break;
                }
                case SIC_REASON_BYTE:
                {
                    retVal = SIC_REASON;
                    break;
                }
                case SIC_ACTION_BYTE:
                {
                    retVal = SIC_ACTION;
                    break;
                }
                case SIC_TASK_STATUS_BYTE:
                {
                    retVal = SIC_TASK_STATUS;
                    break;
                }
                case SIC_COMMENT_TEXT_1_BYTE:
                {
                    retVal = SIC_COMMENT_TEXT_1;
                    break;
                }
                case SIC_COMMENT_TEXT_2_BTYE:
                {
                    retVal = SIC_COMMENT_TEXT_2;
                    break;
                }
                case SIC_COMMENT_TEXT_3_BYTE:
                {
                    retVal = SIC_COMMENT_TEXT_3;
                    break;
                }
                case SIC_COMMENT_TEXT_4_BYTE:
                {
                    retVal = SIC_COMMENT_TEXT_4;
                    break;
                }
                case SIC_COMMENT_TEXT_5_BYTE:
                {
                    retVal = SIC_COMMENT_TEXT_5;
                    break;
                }
                default:
                    {
                        // Unmapped bytes throw rather than return a placeholder, so a byte from a
                        // newer sender fails here.
                        throw new System.ArgumentException("Unknown byte data element");
                    }
            }

            return retVal;
        }

        #endregion

        #region Properties


        /// <summary>
        /// Get or set the data type of the element.
        /// </summary>
        public DataType ElementDataType
        {
            get
            {
                return m_ElementDataType;
            }

            set
            {
                m_ElementDataType = value;
            }
        }

        /// <summary>
        /// Get or set the data type of the element in Database compatible format. Used for serialising across the interface to systems such as Dome.
        /// </summary>
        public int ElementDataTypeDbDataType
        {
            get
            {
                // Mapped explicitly rather than cast, so the wire values 0 and 1 stay fixed even
                // if the enum values change.
                if (m_ElementDataType == DataType.Text)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            
            set
            {
                // Any non-zero value is read as Numeric, so 2, -1 and similar values all become
                // Numeric.
                if (value == 0)
                {
                    m_ElementDataType = DataType.Text;
                }
                else
                {
                    m_ElementDataType = DataType.Numeric;
                }
            }
        }

        /// <summary>
        /// Get or set the name of the element.
        /// </summary>
        public string Name
        {
            get
            {
                return m_ElementName;
            }

            set
            {
                m_ElementName = value;
            }
        }

        /// <summary>
        /// Get or set the Text value of the element. The data type must be set to text prior to use.
        /// </summary>
        public string ValueText
        {
            get
            {
                return m_ValueText;
            }

            set
            {
                m_ValueText = value;
            }
        }

        /// <summary>
        /// Get or set the Numeric value of the element. The data type must be set to numeric prior to use. This number includes float, double, integer (int,
        /// long, short as well as unsigned variants).
        /// </summary>
        public double ValueNumeric
        {
            get
            {
                return m_ValueNumeric;
            }

            set
            {
                m_ValueNumeric = value;
            }
        }

        #endregion 

        /// <summary>
        /// Prints various information about the data element.
        /// </summary>
        /// <returns>Human readable string for debugging and logging.</returns>
        public override string ToString()
        {
            string valueString = null;

            // A DataType value outside the two defined members matches neither branch and prints
            // "(null)".
            if (m_ElementDataType == DataType.Numeric)
            {
                valueString = m_ValueNumeric.ToString();
            }
            else if (m_ElementDataType == DataType.Text)
            {
                valueString = m_ValueText;
            }

            if (valueString == null)
            {
                valueString = "(null)";
            }

            // Example: name "XPOSITION" with numeric value 12.5 prints "(XPOSITION, 12.5)",
            // formatted with the current culture.
            return string.Format("({0}, {1})", Name, valueString);
        }

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DataElement()
        {
        }

        /// <summary>
        /// Constructor used for specifying a string-based data element.
        /// </summary>
        /// <param name="elementName">Name of the element.</param>
        /// <param name="elementValue">Data element value.</param>
        public DataElement(string elementName, string elementValue)
        {
            Name = elementName;
            ValueText = elementValue;

            m_ElementDataType = DataType.Text;
        }
        
        /// <summary>
        /// Constructor used for specifying a numeric-based data element.
        /// </summary>
        /// <param name="elementName">Name of the element.</param>
        /// <param name="elementValue">Data element value.</param>
        public DataElement(string elementName, float elementValue)
        {
            Name = elementName;
            // Widening from float keeps the float's binary value, so 0.1f becomes
            // 0.100000001490116 and not 0.1.
            ValueNumeric = Convert.ToDouble(elementValue);

            m_ElementDataType = DataType.Numeric;
        }

        /// <summary>
        /// Constructor used for specifying a numeric-based data element.
        /// </summary>
        /// <param name="elementName">Name of the element.</param>
        /// <param name="elementValue">Data element value.</param>
        public DataElement(string elementName, double elementValue)
        {
            Name = elementName;
            ValueNumeric = elementValue;

            m_ElementDataType = DataType.Numeric;
        }

        /// <summary>
        /// Constructor for auto-converting a char to a single character-string.
        /// </summary>
        /// <param name="elementName">Name of the element.</param>
        /// <param name="elementValue">Data element value.</param>
        public DataElement(string elementName, char elementValue)
        {
            Name = elementName;
            ValueText = elementValue.ToString();

            m_ElementDataType = DataType.Text;
        }
        #endregion

        #region Public functions

        /// <summary>
        /// Make a deep copy of this element.
        /// </summary>
        /// <returns>A deep copy/clone of this data element.</returns>
        public DataElement Clone()
        {
            // Every field is a value type or an immutable string, so copying the fields gives a
            // fully independent copy.
            var rtnVal = new DataElement 
            { 
                m_ElementDataType = m_ElementDataType, 
                m_ElementName = m_ElementName, 
                m_ValueText = m_ValueText, 
                m_ValueNumeric = m_ValueNumeric, 
            };

            return rtnVal;
        }

        /// <summary>
        /// Gets the localised string to be used in the UI.
        /// </summary>
        /// <param name="dataElement">Data element to get the localised string for.</param>
        /// <returns>Localised string.</returns>
        public static string GetLocalisedString(string dataElement)
        {
            // SIC keywords are matched exactly as given, since their constants are mixed case and
            // ToUpper would never match them. All other keywords are upper-cased first, so
            // "xposition" matches. A null argument throws on StartsWith.
            switch (dataElement.StartsWith("SIC", StringComparison.Ordinal) ? dataElement : dataElement.ToUpper())
            {
                case ALARMID:
                    {
                        return DataElementResources.String_AlarmID;
                    }
                case ATTRIBUTENAME:
                    {
                        return DataElementResources.String_AttributeName;
                    }
                case ATTRIBUTEVALUE:
                    {
                        return DataElementResources.String_AttributeValue;
                    }
                case MEASUREVALUE:
                    {
                        return DataElementResources.String_MeasVal;
                    }
                case DISTANCEUNIT:
                    {
                        return DataElementResources.String_DistUnit;
                    }
                case NEW_METRE_READING:
                    {
                        return DataElementResources.String_NewMetreReading;
                    }
                case NOTIFICATION_KEY:
                    {
                        return DataElementResources.String_NotificationKey;
                    }
                case NOTIFICATION_MESSAGE_RESULT:
                    {
                        return DataElementResources.String_NotificationMsgResult;
                    }
                case NOTIFICATION_REQUEST_TIME:
                    {
                        return DataElementResources.String_NotificationRequestTime;
                    }
                case NOTIFICATION_SUBMITTING_CLIENT_ID:
                    {
                        return DataElementResources.String_NotificationSubmitClientID;
                    }
                case OLD_METRE_READING:
                    {
                        return DataElementResources.String_OldMetreReading;
                    }
                case POSITION_ACCURACY:
                    {
                        return DataElementResources.String_PosAccuracy;
                    }
                case POSITIONSYSTEM:
                    {
                        return DataElementResources.String_PosSys;
                    }
                case SHIFTKEY:
                    {
                        return DataElementResources.String_ShiftKey;
                    }
                case SHIFTNUMBER:
                    {
                        return DataElementResources.String_ShiftNumber;
                    }
                case SHIFTROSTER:
                    {
                        return DataElementResources.String_ShiftRoster;
                    }
                case SOURCEEVENTID:
                    {
                        return DataElementResources.String_SourceEventId;
                    }
                case STATUSCLASS:
                    {
                        return DataElementResources.String_StatusClass;
                    }
                case VISIBLE_SATELLITES:
                    {
                        return DataElementResources.String_VisSat;
                    }
                case WAYPOINT:
                    {
                        return DataElementResources.String_WayPoint;
                    }
                case XPOSITION:
                    {
                        return DataElementResources.String_XPos;
                    }
                case YPOSITION:
                    {
                        return DataElementResources.String_YPos;
                    }
                case ZONE:
                    {
                        return DataElementResources.String_Zone;
                    }
                case ZPOSITION:
                    {
                        return DataElementResources.String_ZPos;
                    }
                case CREW:
                    {
                        return DataElementResources.String_Crew;
                    }
                case DESTINATION:
                    {
                        return DataElementResources.String_Destination;
                    }
                case EQUIPMENT:
                    {
                        return DataElementResources.String_Equip;
                    }
                case LOCATION:
                    {
                        return DataElementResources.String_Loc;
                    }
                case MATERIAL:
                    {
                        return DataElementResources.String_Material;
                    }
                case MEASURECODE:
                    {
                        return DataElementResources.String_MeasCode;
                    }
                case ROLE:
                    {
                        return DataElementResources.String_Role;
                    }
                case STATUS:
                    {
                        return DataElementResources.String_Status;
                    }
                case PERSON:
                    {
                        return DataElementResources.String_Person;        
                    }
                case DataElement.SIC_ACTION:
                {
                    return DataElementResources.String_SICAction;
                }
                case DataElement.SIC_COMMENT_TEXT_1:
                {
                    return DataElementResources.String_SICCommentText1;
                }
                case DataElement.SIC_COMMENT_TEXT_2:
                {
                    return DataElementResources.String_SICCommentText2;
                }
                case DataElement.SIC_COMMENT_TEXT_3:
                {
                    return DataElementResources.String_SICCommentText3;
                }
                case DataElement.SIC_COMMENT_TEXT_4:
                {
                    return DataElementResources.String_SICCommentText4;
                }
                case DataElement.SIC_COMMENT_TEXT_5:
                {
                    return DataElementResources.String_SICCommentText5;
                }
                case DataElement.SIC_INTERVAL_ID:
                {
                    return DataElementResources.String_SICIntervalID;
                }
                case DataElement.SIC_PLAN_VALUE:
                {
                    return DataElementResources.String_SICPlanValue;
                }
                case DataElement.SIC_REASON:
                {
                    return DataElementResources.String_SICReason;
                }
                case DataElement.SIC_TASK_ID:
                {
                    return DataElementResources.String_SICTaskID;
                }
                case DataElement.SIC_TASK_STATUS:
                {
                    return DataElementResources.String_SICTaskStatus;
                }
                default:
                    // Thrown for any keyword with no localised string, including valid keywords
                    // with no case here, such as START_DATE, ERROR_CODE and the level and cutting
                    // keywords.
                    throw new ArgumentOutOfRangeException();
            }
        }


        #endregion

    }
}
