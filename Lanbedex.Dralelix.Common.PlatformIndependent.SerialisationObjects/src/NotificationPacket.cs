using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// Identity of a notification. Equality, hashing and ordering all use the creation ticks string
    /// plus the numeric key.
    /// </summary>
    [Serializable]
    public class NotificationPacketKey : IComparable
    {
        private string m_createTimeString;
        private DateTime m_notificationTime;
        private ClientId m_clientId;
        private long m_notificationKey;
        private long m_sequenceId;

        public NotificationPacketKey()
            : base()
        { }

        public NotificationPacketKey(DateTime notificationTime, long sequenceId, ClientId clientId)
        {
            this.m_notificationTime = notificationTime;
            // Local time ticks when the key is created. Two keys built from the same inputs at
            // different moments are not equal.
            this.m_createTimeString = System.DateTime.Now.Ticks.ToString();
            this.m_clientId = clientId;
            this.m_sequenceId = sequenceId;

            // we need to make a unique key here - 
            // the key is made from the client identifier, the notification time and the sequence id.
            // we use the epoch 2006/01/01 to get a positive value within an int32.

            System.DateTime epoch = new DateTime(2006, 1, 1);
            TimeSpan span = notificationTime.Subtract(epoch);
            // The key is the digits of client id, then seconds since 2006-01-01 as 10 digits, then
            // the sequence modulo 10000 as 4 digits, joined as text. For example, id 12, 86400
            // seconds and sequence 5 give 1200000864000005. The fixed widths keep different parts
            // from joining into the same digits, and the key fits Int64 for client ids up to 92232.
            // A time before the epoch, adding a minus sign, throws.
            string keyString = this.ClientId.Identifier.ToString() +
                               Convert.ToInt32(Math.Floor(span.TotalSeconds)).ToString("0000000000") +
                               (sequenceId % 10000).ToString("0000");
            m_notificationKey = Convert.ToInt64(keyString);
        }


        /// <summary>
        /// Gets or sets LTCS of this packet
        /// </summary>
        public DateTime NotificationTime
        {
            get { return m_notificationTime; }
            set { m_notificationTime = value; }

        }

        /// <summary>
        /// Gets the key for this notification packet
        /// </summary>
        public long Key
        {
            get
            {
                return m_notificationKey;
            }
            set
            {
                m_notificationKey = value;
            }
        }

        public long SequenceId
        {
            get
            {
                return m_sequenceId;
            }
            set
            {
                m_sequenceId = value;
            }

        }

        /// <summary>
        /// Gets the client Id for this notification
        /// </summary>
        public ClientId ClientId
        {
            get
            {
                return m_clientId;
            }
            set
            {
                m_clientId = value;
            }
        }

        /// <summary>
        /// TimeStamp (real) of when the notification has been created.
        /// </summary>
        public string CreateTimeString
        {
            get { return m_createTimeString; }
            set { m_createTimeString = value; }
        }

        public override bool Equals(Object obj)
        {
            // Null goes to reference equality and gives false. A non-key object throws when it is
            // cast.
            if (obj == null)
                return base.Equals(obj);

            NotificationPacketKey newEventPacketKey = (NotificationPacketKey)obj;

            return m_createTimeString == newEventPacketKey.m_createTimeString &&
               m_notificationKey == newEventPacketKey.m_notificationKey;
        }

        public override int GetHashCode()
        {
            // A key built by the parameterless constructor has a null ticks string, so hashing it
            // throws.
            string strKey = m_notificationKey.ToString()+ m_createTimeString.ToString();

            return (strKey.GetHashCode());
        }

        public int CompareTo(object obj)
        {
            NotificationPacketKey target = (NotificationPacketKey)obj;

            // Compares the ticks strings as text. This matches numeric order only while both
            // strings have the same number of digits.
            int retVal = m_createTimeString.CompareTo(target.m_createTimeString);

            if (retVal != 0) // they exist at different points in time.
                return retVal;
            return this.Key.CompareTo(target.Key); // use the actual numeric value of the key
        }

    }

    /// <summary>
    /// A notification sent to a target equipment and application type, carrying a key and loosely
    /// typed extra data.
    /// </summary>
    [Serializable]
    public class NotificationPacket : IComparable
    {
 
        private NotificationType m_notficationType;           

        private ClientId m_submittingClientId;
        private DateTime m_raisedDateTime;
        private DateTime m_notificationExpiryDateTime;
        private string m_targetEquipmentId;
        private string m_targetApplicationType;
        private Dictionary<string, object> m_additionalData;

        private NotificationPacketKey m_notificationKey;


        /// <summary>
        /// The parameterless constructor leaves AdditionalDataElements and Key null.
        /// </summary>
        public NotificationPacket() : base() { }

        public NotificationPacket(
            NotificationType notificationType,
            
            ClientId submittingClient,
            DateTime notificationDateTime,
            string targetEquipmentCode,
            string targetApplicationType,
            long notificationSequence,
            DateTime expiryDate)
        {
            m_submittingClientId = submittingClient;
            m_raisedDateTime = notificationDateTime;
            m_notificationExpiryDateTime = expiryDate;
            m_targetEquipmentId = targetEquipmentCode;
            m_targetApplicationType = targetApplicationType;
            m_additionalData = new Dictionary<string, object>();            
            m_notficationType = notificationType;
            // The key comes from the raised time, sequence and submitting client.
            // SubmittingClientId must not be null.
            m_notificationKey = new NotificationPacketKey(notificationDateTime, notificationSequence, submittingClient);
        }



        /// <summary>
        /// Gets the ticks of the date and time this notification was raised
        /// </summary>
        public long NotificationKey
        {
            // Despite its name, this is the raised time in ticks and is not linked to Key.
            get
            {
                long ticks = m_raisedDateTime.Ticks;
                return ticks;
            }
        }

        /// <summary>
        /// The following properties are untyped because any specific notification
        /// will have a different structure and as such should be handled appropriately.
        /// </summary>

        public Dictionary<string, Object> AdditionalDataElements
        {
            get
            {
                return m_additionalData;
            }
        }

        public NotificationPacketKey Key
        {
            get { return this.m_notificationKey; }
            set { this.m_notificationKey = value; }
        }



        public NotificationType PacketNotificationType
        {
            get
            {
                return m_notficationType;
            }
            set
            {
                m_notficationType = value;
            }
        }

       
        /// <summary>
        /// The ID of the client that submitted this notification
        /// </summary>
        public ClientId SubmittingClientId
        {
            get
            {
                return m_submittingClientId;
            }
            set
            {
                m_submittingClientId = value;
            }
        }

        /// <summary>
        /// The date and time this notification was raised
        /// </summary>
        public DateTime RaisedDateTime
        {
            get
            {
                return m_raisedDateTime;
            }
            set
            {
                m_raisedDateTime = value;
            }
        }

        /// <summary>
        /// The date after which this notification should no longer be processed
        /// </summary>
        public DateTime ExpirationDateTime
        {
            get
            {
                return m_notificationExpiryDateTime;
            }
            set
            {
                m_notificationExpiryDateTime = value;
            }
        }

        /// <summary>
        /// The distinct, unique, equipment Id of the targeted receiving machine for this notification
        /// </summary>
        public string TargetEquipment
        {
            get
            {
                return m_targetEquipmentId;
            }
            set
            {
                m_targetEquipmentId = value;
            }
        }

        /// <summary>
        /// The receiving application type to process this notification
        /// </summary>
        public string TargetAppplicationType
        {
            get
            {
                return m_targetApplicationType;
            }
            set
            {
                m_targetApplicationType = value;
            }
        }

        public int CompareTo(object obj)
        {
            // Orders by raised time. A non-packet always sorts after this one, which makes the
            // ordering asymmetric.
            if (obj is NotificationPacket)
                return this.NotificationKey.CompareTo((obj as NotificationPacket).NotificationKey);
            else
                return -1;
        }


        /// <summary>
        /// Utility method used for collections management of messages.
        /// </summary>
        public static NotificationType ConvertStringToNotificationType(string notificationTypeString)
        {
            NotificationType retVal = NotificationType.displayMessage;

            // Case-insensitive. An unknown string maps to displayMessage, and a null string
            // throws.
            switch (notificationTypeString.ToUpper())
            {
                case "DISPLAYMESSAGE":
                    retVal = NotificationType.displayMessage;
                    break;
                case "DISPLAYMESSAGEOK":
                    retVal = NotificationType.displayMessageOK;
                    break;
                case "DISPLAYMESSAGEYESNO":
                    retVal = NotificationType.displayMessageYesNo;
                    break;
                case "REBOOTPC":
                    retVal = NotificationType.rebootPC;
                    break;
                case "REQUESTMEASURE":
                    retVal = NotificationType.requestMeasure;
                    break;
                case "EMPTYEVENTSTORE": 
                    retVal = NotificationType.emptyEventStore;
                    break;
                case "PINGGPS":
                    retVal = NotificationType.pingGPS;
                    break;
                default:
                    retVal = NotificationType.displayMessage;
                    break;
            }

            return retVal;
        }
    }
}
