using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
	/// <summary>
	/// Summary description for ClientSubscribedItem.
	/// </summary>
	[Serializable]
	public class ClientSubscribedItem
	{
		private EventCategory	m_eventCategory;//Category of Event (Mobile,Delay,System)
		private EventType m_eventType;			//Registration Category (Shovel,Truck,System)
		private ClientRequestId m_requestId;
		private string m_primaryToken;			//a token that represents the primary key for the request
		/// <summary>
		/// Read by the hash code, so changing it while the item is in a hashed collection loses the
		/// item.
		/// </summary>
		private string m_primaryTokenReferenceGroup;	//key in [rgType.refGroupName] format for the token
		private bool m_isActive;
		private DateTime m_timeOfSubscription;

		public EventCategory EventCategory
		{
			get
			{
				return m_eventCategory;
			}
			set
			{
				m_eventCategory = value;
			}
		}

		public EventType EventType
		{
			get
			{
				return m_eventType;
			}
			set
			{
				m_eventType = value;
			}
		}

		/// <summary>
		/// Throws if either primary token field is null, so both must be set before hashing.
		/// </summary>
		public override int GetHashCode()
		{
			return (m_eventType.ToString() + "-" + m_eventCategory.ToString() + "-" + m_primaryToken.ToString() + "-" + m_primaryTokenReferenceGroup.ToString()).GetHashCode ();
		}

		public string PrimaryToken
		{
			get
			{
				return m_primaryToken;
			}
			set
			{
				m_primaryToken = value;
			}
		}

		public string PrimaryTokenReferenceGroup
		{
			get
			{
				return m_primaryTokenReferenceGroup;
			}
			set
			{
				m_primaryTokenReferenceGroup = value;
			}
		}

		public bool IsActive
		{
			get
			{
				return m_isActive;
			}
			set
			{
				m_isActive = value;
			}
		}

		public DateTime TimeOfSubscription
		{
			get
			{
				return m_timeOfSubscription;
			}
			set
			{
				m_timeOfSubscription = value;
			}
		}

		public ClientSubscribedItem()
		{
		}

		/// <summary>
		/// A client subscribed item to cater for thepossibility that subscriptions can be targeted, that is, they may
		/// reference a particular vehicle or piece of equipment (shovel / truck)
		/// </summary>
		/// <param name="client"></param>
		/// <param name="eventCategory"></param>
		/// <param name="eventType"></param>
		/// <param name="primaryToken"></param>
		/// <param name="primaryTokenReferenceGroup"></param>
		/// <param name="clientSubscriptionRequestKey"></param>
		public ClientSubscribedItem(ClientId client, EventCategory eventCategory, EventType eventType, string primaryToken, string primaryTokenReferenceGroup,
			string clientSubscriptionRequestKey)
		{
			// This overload always marks the subscription active.
			Construct(client, eventType, eventCategory, primaryToken, primaryTokenReferenceGroup, true, clientSubscriptionRequestKey);
		}

		public ClientSubscribedItem(ClientId client, EventCategory eventCategory, EventType eventType, string primaryToken, string primaryTokenReferenceGroup, bool isActive,
			string clientSubscriptionRequestKey)
		{
			Construct(client, eventType, eventCategory, primaryToken, primaryTokenReferenceGroup, isActive, clientSubscriptionRequestKey);
		}

		/// <summary>
		/// Note the parameter order: event type comes before category here, unlike the public
		/// constructors.
		/// </summary>
		public void Construct(ClientId client, EventType eventType, EventCategory eventCategory, string primaryToken, string primaryTokenReferenceGroup, bool isActive,
			string clientSubscriptionRequestKey)
		{
			EventCategory = eventCategory;

			PrimaryToken = primaryToken;
			PrimaryTokenReferenceGroup = primaryTokenReferenceGroup;
			EventType = eventType;

			// A fresh request id is tagged with the subscription key, which separates
			// subscriptions from the same client.
			m_requestId = new ClientRequestId ( client );
			m_requestId.SubscriptionTypeKey = clientSubscriptionRequestKey;

			IsActive = isActive;
		}

		public ClientRequestId ClientRequestId
		{
			get
			{
				return m_requestId;
			}
			set
			{
				m_requestId = value;
			}
		}
	}
}
