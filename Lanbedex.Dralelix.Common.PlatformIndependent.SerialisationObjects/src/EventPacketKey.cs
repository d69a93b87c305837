using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
	/// <summary>
	/// Summary description for EventPacketKey.
	/// </summary>
	[Serializable]
	public class EventPacketKey : IComparable
	{
		private string m_createTimeString;
		private System.DateTime m_eventTime;
		private long m_eventSequenceId;
		private ClientId m_clientId;

        //compacted version of the event key... these bits can be combined with the
        //timestamp to create a unique hashkey for comparing events
		private long m_eventKey;	

		public EventPacketKey()
		{
		}

		public EventPacketKey( DateTime eventTime, long eventSequenceId, ClientId clientId )
		{
			m_eventTime = eventTime;
			m_eventSequenceId = eventSequenceId;
			// Ticks at construction; equality, hashing and ordering all depend on this string as
			// well as on the event key.
			m_createTimeString = DateTime.Now.Ticks.ToString();
			m_clientId = clientId;

			//construct a compacted version from the Client ID and Sequence ID
			//
			// compacted key = client Id + milliseconds this month + sequence ID

			//convert identifier to 4 digit string format 0000
			string  tmpClientIdentifier = m_clientId.Identifier.ToString("0000");
				
			//find the number of milliseconds this month
			DateTime dt = DateTime.Now;
			// Uses the current clock, not eventTime, so two keys for the same event built at
			// different moments differ.
			DateTime startOfMonth = new DateTime( dt.Year, dt.Month, 1 );
			TimeSpan ts = DateTime.Now - startOfMonth;

			//the millisecond portion of the unique key is 10 digits
			string	millisecondsPortion = ((Int64)(ts.TotalMilliseconds)).ToString("0000000000");

			// Example: identifier 12, 5000 ms into the month, sequence 7 gives "0012" +
			// "0000005000" + "0007", which is 1200000050000007.
			string uniqueKeyPortion = tmpClientIdentifier +
				millisecondsPortion +
				(eventSequenceId % 10000).ToString("0000");

			m_eventKey = Convert.ToInt64( uniqueKeyPortion );
		}

		public DateTime EventTime
		{
			get
			{
				return m_eventTime;
			}
			set
			{
				m_eventTime = value;
			}
		}

		public long EventSequenceId
		{
			get
			{
				return m_eventSequenceId;
			}
			set
			{
				m_eventSequenceId = value;
			}
		}

		public long EventKey
		{
			get
			{
				return m_eventKey;
			}
			set
			{
				m_eventKey = value;
			}
		}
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

		public string CreateTimeString
		{
			get
			{
				return m_createTimeString;
			}
			set
			{
				m_createTimeString = value;
			}
		}

		public override string ToString()
		{
			return m_eventKey.ToString();
		}
	
		public override bool Equals(object obj)
		{
			// A null argument falls through to reference equality, which returns false.
			if ( obj == null )
			{
				return base.Equals (obj);
			}
			else
			{
				// Any other type throws an invalid cast here instead of returning false.
				EventPacketKey epk = (EventPacketKey)obj;
				return m_createTimeString == epk.m_createTimeString
					&& m_eventKey == epk.m_eventKey;
			}
		}
		
		public override int GetHashCode()
		{
			string temp = m_eventKey.ToString() + m_createTimeString.ToString();

			return temp.GetHashCode();
		}

		/// <summary>
		/// Orders by creation tick string first, compared as text, then by event key.
		/// </summary>
		public int CompareTo(object obj)
		{
			EventPacketKey epk = (EventPacketKey)obj;
			
			int timeCompare = m_createTimeString.CompareTo( epk.m_createTimeString );
			if ( timeCompare != 0 )
			{
				return timeCompare;
			}

			return EventKey.CompareTo( epk.EventKey );
		}
	}
}
