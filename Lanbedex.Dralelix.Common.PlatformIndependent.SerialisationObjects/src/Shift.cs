using System;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using System.IO;

using CompactFormatter;
using CompactFormatter.Attributes;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    [System.Serializable]
    [CompactFormatter.Attributes.Serializable(Custom = true)]
    public class Shift : IComparable
    {
        public const string SHKEY_NO_SHIFT = "0000000000";
        public const string DESCRIPTION_NO_SHIFT = "NoCurrentShift";

        private ShiftDefinition m_shiftDefinition;

        private DateTime m_shiftStartDateTime;
        private DateTime m_shiftEndDateTime;
        private char m_rosterCode;
        private int m_shiftNumber;
        private string m_shiftCrew;
    
        #region Constructors

        public Shift(
            DateTime shiftStartTime,
            DateTime shiftEndTime,
            char rosterCode,
            int shiftNumber,
            ShiftDefinition shiftDefinition,
            string shiftCrew)
        {
            m_shiftStartDateTime = shiftStartTime;
            m_shiftEndDateTime = shiftEndTime;
            m_rosterCode = rosterCode;
            m_shiftNumber = shiftNumber;
            m_shiftDefinition = shiftDefinition;
            m_shiftCrew = shiftCrew;
        }

        #endregion

        #region Serialisation methods
        public void SerialiseInternalData(System.Runtime.Serialization.IFormatter parent, Stream stream)
        {
            // The write order must match the read order in DeserialiseInternalData. The shift
            // definition is not written.
            parent.Serialize(stream, m_shiftStartDateTime);
            parent.Serialize(stream, m_shiftEndDateTime);
            parent.Serialize(stream, m_rosterCode);
            parent.Serialize(stream, m_shiftNumber);
            parent.Serialize(stream, m_shiftCrew);
        }

        public static void DeserialiseInternalData(System.Runtime.Serialization.IFormatter parent, Stream stream, out Shift shift)
        {
            shift = null;
            try
            {
                DateTime shiftStartDateTime = (DateTime)parent.Deserialize(stream);
                DateTime shiftEndDateTime = (DateTime)parent.Deserialize(stream);
                char rosterCode = (char)parent.Deserialize(stream);
                int shiftNumber = (int)parent.Deserialize(stream);
                string shiftCrew = (string)parent.Deserialize(stream);
                // No definition is carried in the stream, so descriptions of this shift read
                // "Unknown Shift" until one is supplied.
                shift = new Shift(
                    shiftStartDateTime,
                    shiftEndDateTime,
                    rosterCode,
                    shiftNumber,
                    null,
                    shiftCrew);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Comparator Members
        public int CompareTo(object obj)
        {
            // Orders by start time only. obj must be a non-null Shift, or the cast or the call
            // throws.
            return ShiftStartDateTime.CompareTo(((Shift)obj).ShiftStartDateTime);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the shift start date time.
        /// </summary>
        /// <value>The shift start date time.</value>
        public DateTime ShiftStartDateTime
        {
            get { return m_shiftStartDateTime; }
        }

        /// <summary>
        /// Gets the shift end date time.
        /// </summary>
        /// <value>The shift end date time.</value>
        public DateTime ShiftEndDateTime
        {
            get { return m_shiftEndDateTime; }
        }

        /// <summary>
        /// Gets the scheduled end time.
        /// </summary>
        /// <value>The scheduled end time.</value>
        public DateTime ScheduledEndTime
        {
            get
            {
                DateTime result;
                DateTime dtOneDayFromStart;

                // Takes the date of the start and the time of day from the definition. Sub-second
                // parts are dropped. This needs a shift definition, and a deserialised shift has
                // none.
                result = new DateTime(ShiftStartDateTime.Year, ShiftStartDateTime.Month, ShiftStartDateTime.Day, m_shiftDefinition.ScheduledShiftEnd.Hour, m_shiftDefinition.ScheduledShiftEnd.Minute, m_shiftDefinition.ScheduledShiftEnd.Second);
                // A scheduled end of 01:00 against a start of 23:00 lands on the same calendar day
                // before the start. Moving it one day on gives 01:00 the next morning.
                if (result < ShiftStartDateTime)
                {
                    // If the scheduled end time is before the shift start (e.g. "01:00" vs the start of "23:00"),
                    // set the result to 24 hours later, as shift end time is "01:00" next day.
                    result = result.AddDays(1);
                }

                dtOneDayFromStart = ShiftStartDateTime.AddHours(24);
                if (dtOneDayFromStart < result)
                {
                    // The scheduled end is limited to 24 hours after the shift start.
                    result = dtOneDayFromStart;
                }

                return result;
            }
        }

        /// <summary>
        /// the roster code of the shift
        /// </summary>
        public char RosterCode
        {
            get { return m_rosterCode; }
        }

        /// <summary>
        /// the shift number
        /// </summary>
        public int ShiftNumber
        {
            get { return m_shiftNumber; }
        }

        /// <summary>
        /// Gets the shift crew.
        /// </summary>
        /// <value>The shift crew.</value>
        public string ShiftCrew
        {
            get { return m_shiftCrew; }
        }    

        /// <summary>
        /// Returns a description of the shift.
        /// </summary>
        public string ShiftDescription
        {
            get { return GetShiftDescription(LocalMachineInformation.CurrentCulture); }
        }
        #endregion

        /// <summary>
        /// Gets the shift key.
        /// </summary>
        /// <returns></returns>
        public string GetShiftKey()
        {
            // Eight date digits, the roster character, then the shift number without padding. A
            // number of 10 or more makes the key longer, and such keys then sort before
            // single-digit numbers in string order.
            string shiftKey =
               ShiftStartDateTime.ToString("yyyyMMdd") +
               RosterCode +
               ShiftNumber.ToString();
            return shiftKey;
        }

        /// <summary>
        /// Gets the shift definition description.
        /// </summary>
        /// <param name="locale">The locale.</param>
        /// <returns></returns>
        public string GetShiftDefinitionDescription(string locale)
        {
            string strDescription = "";
            if (m_shiftDefinition == null)
            {
                strDescription = "Unknown Shift";
            }
            else
            {
                strDescription = m_shiftDefinition.GetDescription(locale);
            }
            return strDescription;
        }

        /// <summary>
        /// Gets a long description describing the shift.
        /// </summary>
        /// <param name="locale">the locale identifier string, e.g. "en-AU"</param>
        /// <returns></returns>
        public string GetShiftDescription(string locale)
        {
            string strDescription = "";
            if (m_shiftDefinition == null)
            {
                strDescription = "Unknown Shift";
            }
            else
            {
                strDescription = m_shiftDefinition.GetDescription(locale);
            }

            // The date text follows the current thread culture, not locale.
            return strDescription + " " + ShiftStartDateTime.ToLongDateString();
        }

        /// <summary>
        /// Gets an abbreviated description describing the shift.
        /// </summary>
        /// <param name="locale">the locale identifier string, e.g. "en-AU"</param>
        /// <returns>abbreviated description of the shift</returns>
        public string GetShiftAbbreviation(string locale)
        {
            string strDescription = "";
            if (m_shiftDefinition == null)
            {
                strDescription = "Unknown Shift";
            }
            else
            {
                strDescription = m_shiftDefinition.GetDescription(locale);
            }

            // The date text follows the current thread culture, not locale.
            return strDescription + " " + ShiftStartDateTime.ToShortDateString();
        }
        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Shift objAsShift = obj as Shift;
            if (objAsShift == null)
            {
                return false;
            }

            // Equality uses start, number and roster code, the same fields as GetShiftKey. Equal
            // shifts therefore hash alike, and crew and end time are ignored.
            return ShiftStartDateTime == objAsShift.ShiftStartDateTime && ShiftNumber == objAsShift.ShiftNumber && RosterCode == objAsShift.RosterCode;
        }

        /// <summary>
        /// Equality operator
        /// </summary>
        /// <param name="shift1"></param>
        /// <param name="shift2"></param>
        /// <returns></returns>
        public static bool operator ==(Shift shift1, Shift shift2)
        {
            // The casts to object avoid calling this operator again. Two nulls compare equal, and
            // a single null compares unequal.
            if (((object)shift1 == null) || ((object)shift2 == null))
            {
                return Object.Equals(shift1, shift2);
            }

            return shift1.Equals(shift2);
        }

        /// <summary>
        /// Not equals operator
        /// </summary>
        /// <param name="shift1"></param>
        /// <param name="shift2"></param>
        /// <returns></returns>
        public static bool operator !=(Shift shift1, Shift shift2)
        {
            return !(shift1 == shift2);
        }


        /// <summary>
        /// Get the hash code for the shift
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Built from the same fields as Equals, so equal shifts give equal hash codes.
            string strShiftHashString = GetShiftKey();
            return strShiftHashString.GetHashCode();
        }

        /// <summary>
        /// Returns a display string form of the shift
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
              return string.Format ("{0}: {1}" , ShiftNumber , ShiftDescription);
        }
    }

/// <summary>
/// Client request identification
/// </summary>
[System.Serializable]
[CompactFormatter.Attributes.Serializable(Custom = true)]
public class ClientRequestId : IComparable
{
    #region Variables
    /// <summary>
    /// Unique key generation sequence.
    /// </summary>
    static long m_uniqueKeySeq = 0;

    /// <summary>
    /// A lock for the unique key generation.
    /// </summary>
    static object m_lock = new object();

    /// <summary>
    /// The unique identifier for a client request packet.
    /// </summary>
    private Int64 m_requestPacketKey;

    private object m_subscriptionTypeKey;

    /// <summary>
    /// Tag text
    /// </summary>
    private string m_tag;

    /// <summary>
    /// The unique client identifier of the client requesting the data.
    /// </summary>
    private ClientId m_clientId = new ClientId(0);
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor.
    /// </summary>
    public ClientRequestId()
    {
    }

    /// <summary>
    /// Tag text
    /// </summary>
    public string Tag
    {
        get { return m_tag; }
        set { m_tag = value; }
    }

    /// <summary>
    /// Subscription type key
    /// </summary>
    public object SubscriptionTypeKey
    {
        get { return m_subscriptionTypeKey; }
        set { m_subscriptionTypeKey = value; }
    }

    public long RequestPacketKey
    {
        get { return m_requestPacketKey; }
        set { m_requestPacketKey = value; }
    }

    /// <summary>
    /// Overloaded constructor to create a new tag from the given client id.
    /// </summary>
    /// <param name="clientId"></param>
    public ClientRequestId(ClientId clientId)
    {
        m_clientId = clientId;
        m_requestPacketKey = GenerateUniqueKey();
        m_tag = "";
        m_subscriptionTypeKey = "";
    }
    #endregion

    #region Properties

    /// <summary>
    /// The client id
    /// </summary>
    public ClientId ClientId { get { return m_clientId; } }

    #endregion

    #region Equals Operator Overload

    /// <summary>
    /// Overloaded equals operator
    /// </summary>
    /// <param name="obj1"></param>
    /// <param name="obj2"></param>
    /// <returns></returns>
    public static bool operator ==(ClientRequestId obj1, ClientRequestId obj2)
    {
        bool isTheSame = false;
        // The casts to object avoid calling this operator again. Two nulls compare equal, and a
        // single null compares unequal.
        if (((object)obj1 == null) || ((object)obj2 == null))
        {
            return Object.Equals(obj1, obj2);
        }

        try
        {
            isTheSame = (obj1.m_requestPacketKey == obj2.m_requestPacketKey);
        }
        catch (Exception)
        {
            isTheSame = false;
        }

        return isTheSame;
    }

    /// <summary>
    /// Not equals operator
    /// </summary>
    /// <param name="obj1"></param>
    /// <param name="obj2"></param>
    /// <returns></returns>
    public static bool operator !=(ClientRequestId obj1, ClientRequestId obj2)
    {
        return !(obj1 == obj2);
    }

    /// <summary>
    /// Equals method
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
        ClientRequestId other = obj as ClientRequestId;
        // Identity is the packet key alone. Client id, tag and subscription key play no part,
        // which keeps this consistent with GetHashCode and CompareTo.
        return ((object)other != null) && (other.m_requestPacketKey == m_requestPacketKey);
    }

    /// <summary>
    /// Get hash code
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
        return m_requestPacketKey.GetHashCode();
    }
    #endregion

    #region IComparable Members
    /// <summary>
    /// Compare To method
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public int CompareTo(object obj)
    {
        return this.m_requestPacketKey.CompareTo(((ClientRequestId)obj).m_requestPacketKey);
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Generate a unique key
    /// </summary>
    /// <returns></returns>
    private Int64 GenerateUniqueKey()
    {
        // Identifiers up to 9999 keep the 18-digit layout. Wider ones lengthen the string and
        // shift the other parts.
        string clId = (m_clientId.Identifier).ToString("0000");
        DateTime now = DateTime.Now;
        // Offset from midnight on the 1st of the month; it restarts every month, so uniqueness
        // holds only within one month. The largest offset, 31 days or 2,678,400,000 ms, still fits
        // the ten digits.
        TimeSpan diff = DateTime.Now - new DateTime(now.Year, now.Month, 1);
        string ms = ((Int64)diff.TotalMilliseconds).ToString("0000000000");
        
        //  Lock the sequence generator to obtain a unique sequence number
        string strSeq;
        // The lock makes reading and advancing the shared sequence one step, so two threads never
        // take the same number.
        lock (m_lock)
        {
            // Key digits are 4 for client id, 10 for milliseconds and 4 for sequence, 18 in all,
            // which fits Int64. For example, client 12, 1,234,567 ms and sequence 5 give
            // "001200012345670005", which is 1200012345670005.
            strSeq = clId + ms + m_uniqueKeySeq.ToString("0000");
            // The sequence is static, so all instances share it. It wraps after 9999, so keys stay
            // distinct only while fewer than 10000 are made for one client within the same
            // millisecond.
            m_uniqueKeySeq = (m_uniqueKeySeq + 1) % 10000;
        }

        return Convert.ToInt64(strSeq);
    }
    #endregion

    #region Serialisation methods
        /// <summary>
        /// The write order must match the read order in DeserialiseInternalData. Whatever object is
        /// in the subscription key must be serialisable by the formatter.
        /// </summary>
        public void SerialiseInternalData(System.Runtime.Serialization.IFormatter parent, Stream stream)
        {
            parent.Serialize(stream, m_clientId);
            parent.Serialize(stream, m_requestPacketKey);
            parent.Serialize(stream, m_subscriptionTypeKey);
            parent.Serialize(stream, m_tag);
        }

        public static void DeserialiseInternalData(System.Runtime.Serialization.IFormatter parent, Stream stream, out ClientRequestId clientRequestId)
        {
            clientRequestId = null;
            try
            {
                ClientId cId = (ClientId)parent.Deserialize(stream);
                long requestPacketKey = (long)parent.Deserialize(stream);
                object subscriptionTypeKey = (object)parent.Deserialize(stream);
                string tag = (string)parent.Deserialize(stream);

                // This constructor draws a fresh key and advances the shared sequence. The stored
                // key then replaces it.
                clientRequestId = new ClientRequestId(cId);
                clientRequestId.m_requestPacketKey = requestPacketKey;
                clientRequestId.m_subscriptionTypeKey = subscriptionTypeKey;
                clientRequestId.m_tag = tag;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
}

}
