using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// This represents a MiningEvent. The essential WHO, WHAT, WHERE, WHEN, WHICH, HOW.
    /// WHICH describes the transaction count, the edit timestamp, and who from, and has unique key with WHEN 
    /// WHICH can also have an associated source. source is null unless all business logic rules have been applied on that client.
    /// Null would indicate that a packet is from the client, from an MMI paxton, or, a Client that was not bound to run business logic
    /// will always have null as it's source.
    /// HOW describes the EventType.
    /// WHERE describes the position and other sanity parameters - filterings etc.
    /// </summary>
    [Serializable]
    public class EventPacket: IComparable
    {
        // EventTime and EventSequence are actually described in the EventPacketKey.

        private ClientId							m_clientId;						// Who responsible.
        private String m_primaryToken;					// What is unique
        private String m_primaryTokenReferenceGroup;		// The source?
        private long								m_referenceDataVersion;			// Version of cached reference data known when event created.
        private EventType							m_eventType;					// How categorised.
        private String m_eventSource;					// Sourced From 
        private EventPacketKey						m_eventPacketkey;				// When and Which Sequence
        private bool								m_hasBeenDeleted;				// Optional flag to declare the event has been deleted.
        private PositionReading						m_positionReading;				// Position and Sanity Parameters for Position (Mostly from a RDT)
        private DataElement[]						m_DataElement;					// Parameters for the Event.
        private long								m_lastEditTimestamp;			// To allow concurrency control.

        /// <summary>
        /// Falls back to the default type name if any part of the text cannot be built, such as a
        /// null client id, key or event type, so logging an incomplete packet never throws.
        /// </summary>
        public override string ToString()
        {
            string ret;

            try
            {
                // EventKey is read from the same key object that is printed next, so both values
                // always describe this packet's own key.
                ret = "DRALELIX client: " + m_clientId.ToString() + "; Event Id: " + EventKey.ToString() + "; Event Packet Key: " + m_eventPacketkey.ToString() + "; Primary token: " +
                    m_primaryToken + "; Event type: " + m_eventType.EventTypeId.ToString() + "; Edit Timestamp: " + m_lastEditTimestamp.ToString();
            }
            catch (Exception) { ret = base.ToString(); }

            return ret;
        }

        #region Public Getters/Setters

        /// <summary>
        /// The unique key (ie which). Must have Event Time & Sequence
        /// </summary>
        public long EventKey
        {
            // Reads through the key object; a packet whose Key was set to null throws here instead
            // of returning a default.
            get 
            { return this.m_eventPacketkey.EventKey; }
            set 
            { this.m_eventPacketkey.EventKey = value; }
        }

        /// <summary>
        /// Allows for concurrency control ... test - if my edit timestamp equals the ? edit timestamp then re-save, else noop.
        /// </summary>
        public long EditTimestamp
        {
            // Callers compare this value against a stored one to decide whether an edit may be
            // saved, so copies must carry it over unchanged.
            get 
            { return this.m_lastEditTimestamp; }
            set
            { this.m_lastEditTimestamp = value; }
        }

        /// <summary>
        /// Source from which this packet was created. NULL means wasn't created by rules.
        /// </summary>
        public String EventSource
        {
            get 
            { return this.m_eventSource; }
            set
            { this.m_eventSource = value; }
        }

        /// <summary>
        /// Event Time part of the key.
        /// </summary>
        public DateTime EventTime
        {
            // Passes straight through to the key, so setting the time changes the key that
            // ordering and CompareTo use.
            get { return m_eventPacketkey.EventTime; }
            set
            {
                this.m_eventPacketkey.EventTime = value;
            }
        }

        /// <summary>
        /// Access to the key to then access sub properties ....
        /// </summary>
        public EventPacketKey Key
        {
            get { return m_eventPacketkey; }
            set
            {
                // Replaces the key wholesale; m_clientId is not updated here, so the key's client
                // id and ClientId can differ afterwards.
                this.m_eventPacketkey = value;
            }
        }

        /// <summary>
        /// Pass through access to the client Id of the key for convenience.
        /// </summary>
        public ClientId ClientId
        {
            get { return this.m_clientId; }
            set
            {
                // Both copies are written so that the key and the packet agree on the client after
                // a set through this property.
                this.m_clientId = value;
                this.m_eventPacketkey.ClientId = value;
            }
        }

        /// <summary>
        /// Pass through access to the key's sequence for convenience
        /// </summary>
        public long EventSequence
        {
            get { return this.m_eventPacketkey.EventSequenceId; }
            set
            {
                this.m_eventPacketkey.EventSequenceId = value;
            }
        }

        /// <summary>
        /// Access to the receveid event type of the this event (ie HOW)
        /// </summary>
        public EventType EventType
        {
            get { return this.m_eventType; }
            set
            {
                this.m_eventType = value;
            }
        }

        /// <summary>
        /// Provides a way for Serialisers to only have to handle simple types
        /// </summary>
        public int EventTypeByInt
        {
            // Throws if EventType is null; the setter always builds a new EventType from the id,
            // so a round trip keeps the id alone.
            get { return m_eventType.EventTypeId; }
            set
            {
                this.m_eventType = new EventType(value);
            }
        }

        /// <summary>
        /// The Unique key represented by a token, from the source represented by the TokenReferenceGroup.
        /// </summary>
        public string PrimaryTokenReferenceGroup
        {
            get { return this.m_primaryTokenReferenceGroup; }
            set
            {
                this.m_primaryTokenReferenceGroup = value;
            }
        }

        /// <summary>
        /// The unique key represented by a token ...
        /// </summary>
        public string PrimaryToken
        {
            get { return this.m_primaryToken; }
            set
            {
                this.m_primaryToken = value;
            }
        }

        /// <summary>
        /// Version of cached reference data known when event created.
        /// </summary>
        public long ReferenceDataVersion
        {
            get { return this.m_referenceDataVersion; }
            set
            {
                this.m_referenceDataVersion = value;
            }
        }

        /// <summary>
        /// A flag ot say that a key with the provided unique factors has been deleted.
        /// </summary>
        public bool HasBeenDeleted
        {
            get { return this.m_hasBeenDeleted; }
            set
            {
                this.m_hasBeenDeleted = value;
            }
        }

        /// <summary>
        /// An optional time/position (for RDTs at least) ...
        /// </summary>
        public PositionReading PositionReading
        {
            get { return this.m_positionReading; }
            set
            {
                this.m_positionReading = value;
            }
        }

        /// <summary>
        /// The data ....
        /// </summary>
        public DataElement[] DataElement
        {
            get { return this.m_DataElement; }
            set
            {
                this.m_DataElement = value;
            }
        }

        #endregion

        #region Public

        //public Constructor needed for Serialisation
        public EventPacket()
        {
            // Ticks start from the moment of construction, so a fresh packet already holds a
            // concurrency stamp before any edit.
            this.m_lastEditTimestamp = DateTime.Now.Ticks; // Allows concurrency control.
            // The key is created up front because EventKey, EventTime, EventSequence and ClientId
            // all write through to it.
            this.m_eventPacketkey = new EventPacketKey();
        }

        /// <summary>
        /// The main constructor - in which we pass the parameters required to construct an event from the client ...
        /// </summary>
        /// <param name="clientId"></param>
        /// <param name="eventSequence"></param>
        /// <param name="eventDateTime"></param>
        /// <param name="primaryToken"></param>
        /// <param name="eventType"></param>
        /// <param name="positionReading"></param>
        /// <param name="dataElement"></param>
        public EventPacket(DateTime eventDateTime,
            ClientId clientId,
            int eventSequence,
            String primaryToken,
            String primaryReferenceGroup,
            long referenceDataVersion,
            EventType eventType,
            String eventSource,
            PositionReading positionReading,
            DataElement[] dataElement)
        {
            // The key takes its own reference to clientId, and m_clientId is set to that same
            // reference, so both start out matching.
            this.m_eventPacketkey = new EventPacketKey(eventDateTime, eventSequence, clientId);
            this.m_clientId = clientId;
            this.m_primaryToken = primaryToken;
            this.m_primaryTokenReferenceGroup = primaryReferenceGroup;
            this.m_referenceDataVersion = referenceDataVersion;
            this.m_eventType = eventType;
            this.m_eventSource = eventSource;
            this.m_DataElement = dataElement;
            this.m_hasBeenDeleted = false;
            this.m_positionReading = positionReading;
            // Stamped with the local clock, so two packets built within one tick can carry the
            // same edit stamp.
            this.m_lastEditTimestamp = DateTime.Now.Ticks;
        }

        /// <summary>
        /// Check to see if an event if this type has this data element.
        /// </summary>
        /// <param name="dataElementName"></param>
        /// <returns></returns>
        public bool ContainsDataElement(string dataElementName)
        {
            bool found;
            int idx;

            found = false;

            // The DataElement array must not be null, and the lookup is linear by exact,
            // case-sensitive name, where the first match wins if names repeat.
            for (idx = 0; idx < this.m_DataElement.Length; idx++)
            {
                if (this.m_DataElement[idx].Name == dataElementName)
                {
                    found = true;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// filling the data element value text value (reference...)
        /// </summary>
        /// <param name="dataElementName"></param>
        /// <param name="dataElementValue"></param>
        /// <returns>success (whether theelement was foung)</returns>
        public bool GetDataElementValue(string dataElementName, ref string dataElementValue)
        {
            bool found;
            int idx;

            found = false;
            for (idx = 0; idx < this.m_DataElement.Length; idx++)
            {
                if (this.m_DataElement[idx].Name == dataElementName)
                {
                    // The ref value is changed only when a match is found, so on false the caller
                    // keeps whatever value it passed in.
                    dataElementValue = this.m_DataElement[idx].ValueText;
                    found = true;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// filling the data element value character reference value ...
        /// </summary>
        /// <param name="dataElementName"></param>
        /// <param name="dataElementValue"></param>
        /// <returns>success of element being found</returns>
        public bool GetDataElementValue(string dataElementName, ref char dataElementValue)
        {
            bool found;
            int idx;
            string ret;

            found = false;
            for (idx = 0; idx < this.m_DataElement.Length; idx++)
            {
                if (this.m_DataElement[idx].Name == dataElementName)
                {
                    ret = this.m_DataElement[idx].ValueText;
                    // A null or empty text both yield a single space, so the caller cannot tell a
                    // missing value from an actual space.
                    if (ret == null)
                    {
                        dataElementValue = ' ';
                    }
                    else if (ret.Length == 0)
                    {
                        dataElementValue = ' ';
                    }
                    else
                    {
                        dataElementValue = this.m_DataElement[idx].ValueText.ToCharArray()[0];
                    }
                    found = true;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Get the double version of an element
        /// </summary>
        /// <param name="dataElementName"></param>
        /// <param name="dataElementValue"></param>
        /// <returns></returns>
        public bool GetDataElementValue(string dataElementName, ref double dataElementValue)
        {
            bool found;
            int idx;

            found = false;
            for (idx = 0; idx < this.m_DataElement.Length; idx++)
            {
                if (this.m_DataElement[idx].Name == dataElementName)
                {
                    dataElementValue = this.m_DataElement[idx].ValueNumeric;
                    found = true;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// get the int version of the data element
        /// </summary>
        /// <param name="dataElementName"></param>
        /// <param name="dataElementValue"></param>
        /// <returns></returns>
        public bool GetDataElementValue(string dataElementName, ref int dataElementValue)
        {
            double doubleValue;

            doubleValue = 0.0;

            if (!GetDataElementValue(dataElementName, ref doubleValue))
            {
                return false;
            }

            // Convert.ToInt32 rounds to the nearest even value, so 2.5 gives 2 and 3.5 gives 4;
            // values outside the int range throw OverflowException.
            dataElementValue = Convert.ToInt32(doubleValue);
            return true;
        }

        /// <summary>
        /// Get the long version of the data element
        /// </summary>
        /// <param name="dataElementName"></param>
        /// <param name="dataElementValue"></param>
        /// <returns></returns>
        public bool GetDataElementValue(string dataElementName, ref long dataElementValue)
        {
            bool found;
            int idx;

            found = false;
            for (idx = 0; idx < this.m_DataElement.Length; idx++)
            {
                if (this.m_DataElement[idx].Name == dataElementName)
                {
                    // Rounds the same way as the int overload; for example 7.5 gives 8, and values
                    // beyond the long range throw.
                    dataElementValue = Convert.ToInt64(this.m_DataElement[idx].ValueNumeric);
                    found = true;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Get the data element with the type of the data element maintained...
        /// </summary>
        /// <param name="dataElementName"></param>
        /// <param name="dataElementValue"></param>
        /// <returns></returns>
        public bool GetDataElementValue(string dataElementName, ref object dataElementValue)
        {
            bool found;
            int idx;

            found = false;
            for (idx = 0; idx < this.m_DataElement.Length; idx++)
            {
                if (this.m_DataElement[idx].Name == dataElementName)
                {
                    // The boxed result is a double for numeric elements and a string for every
                    // other data type.
                    if (this.m_DataElement[idx].ElementDataType == global::Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.DataElement.DataType.Numeric)
                    {
                        dataElementValue = this.m_DataElement[idx].ValueNumeric;
                    }
                    else
                    {
                        dataElementValue = this.m_DataElement[idx].ValueText;
                    }

                    found = true;
                    break;
                }
            }

            return found;
        }

        //----------------------------------------------------
        public bool EditDataElementValue(string dataElementName,
                                            string dataElementValue)
        {
            int i;
            bool found;

            found = false;

            // The text is written only to the first element with a matching name; returns false
            // and changes nothing when the name is absent.
            for (i = 0; i < this.m_DataElement.Length; i++)
            {
                if (this.m_DataElement[i].Name == dataElementName)
                {
                    this.m_DataElement[i].ValueText = dataElementValue;
                    found = true;
                    break;
                }
            }

            return found;
        }

        //----------------------------------------------------
        public bool EditDataElementValue(string dataElementName,
                                            double dataElementValue)
        {
            int i;
            bool found;

            found = false;

            for (i = 0; i < this.m_DataElement.Length; i++)
            {
                if (this.m_DataElement[i].Name == dataElementName)
                {
                    this.m_DataElement[i].ValueNumeric = dataElementValue;
                    found = true;
                    break;
                }
            }

            return found;
        }

        //----------------------------------------------------
        public bool EditDataElementValue(string dataElementName,
                                            long dataElementValue)
        {
            int i;
            bool found;

            found = false;

            for (i = 0; i < this.m_DataElement.Length; i++)
            {
                if (this.m_DataElement[i].Name == dataElementName)
                {
                    // Longs above 2^53 lose precision when they are stored as a double, for
                    // example 9007199254740993 becomes 9007199254740992.
                    this.m_DataElement[i].ValueNumeric = Convert.ToDouble(dataElementValue);
                    found = true;
                    break;
                }
            }

            return found;
        }

        //----------------------------------------------------
        public bool EditDataElementValue(string dataElementName,
                                            int dataElementValue)
        {
            int i;
            bool found;

            found = false;

            for (i = 0; i < this.m_DataElement.Length; i++)
            {
                if (this.m_DataElement[i].Name == dataElementName)
                {
                    this.m_DataElement[i].ValueNumeric = Convert.ToDouble(dataElementValue);
                    found = true;
                    break;
                }
            }

            return found;
        }

        //----------------------------------------------------
        public bool EditDataElementValue(string dataElementName,
                                            char dataElementValue)
        {
            int i;
            bool found;

            found = false;

            for (i = 0; i < this.m_DataElement.Length; i++)
            {
                if (this.m_DataElement[i].Name == dataElementName)
                {
                    // The char is stored as a one-character string, so the char getter reads the
                    // same character back.
                    this.m_DataElement[i].ValueText = dataElementValue.ToString();
                    found = true;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Deep copy ...
        /// </summary>
        /// <returns></returns>
        public EventPacket Clone()
        {
            EventPacket eventPacket;
            int i;

            // The default constructor sets a fresh edit stamp and a new key; both are overwritten
            // below so that the copy matches the source.
            eventPacket = new EventPacket();

            eventPacket.m_clientId = new ClientId(this.m_clientId.Identifier);
            // GetUpperBound(0) + 1 equals the array length, so an empty array gives an empty copy;
            // a null array, client id or position reading throws.
            eventPacket.m_DataElement = new DataElement[this.m_DataElement.GetUpperBound(0) + 1];

            for (i = 0; i <= this.m_DataElement.GetUpperBound(0); i++)
            {
                eventPacket.m_DataElement[i] = this.m_DataElement[i].Clone();
            }

            eventPacket.m_eventPacketkey = new EventPacketKey(this.m_eventPacketkey.EventTime, this.m_eventPacketkey.EventSequenceId, new ClientId(this.m_eventPacketkey.ClientId.Identifier));
            eventPacket.m_eventSource = this.m_eventSource;
            // The event type is shared with the source by reference and not copied.
            eventPacket.m_eventType = this.m_eventType;
            eventPacket.m_hasBeenDeleted = this.m_hasBeenDeleted;
            eventPacket.m_lastEditTimestamp = this.m_lastEditTimestamp;
            eventPacket.m_positionReading = new PositionReading(this.m_positionReading);
            eventPacket.m_primaryToken = this.m_primaryToken;
            eventPacket.m_primaryTokenReferenceGroup = this.m_primaryTokenReferenceGroup;
            eventPacket.m_referenceDataVersion = this.m_referenceDataVersion;

            return eventPacket;
        }

        /// <summary>
        /// Just passes to the event key to do the comparison.
        /// Notes derived structures which push to an IComparable interface ...
        /// by delegation to the EventPacketKey
        /// </summary>
        /// <param name="obj">Comparison object</param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // Throws InvalidCastException for objects that are not EventPackets and
            // NullReferenceException for null; ordering is defined by the key alone.
            return this.m_eventPacketkey.CompareTo(((EventPacket)obj).m_eventPacketkey);
        }

        #endregion

    }
}
