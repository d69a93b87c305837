/*
 * Serializable packet that carries one reference data server message: a message type, an untyped
 * parameter array, a numeric key and a lifetime. The message type and parameters are fixed by the
 * constructor. Key and LifeTime can be changed later and start at 0 and TimeSpan.Zero.
 */
using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    [Serializable]
    public class ReferenceDataServerTransportPacket : ICommonPacket
    {

        // these are in order because they are for serialization
        public enum MessageType
        {
            /// <summary>
            /// Values count up from 0 in the order listed, ending at 19 for
            /// UnsubscribeFromNotifications. Inserting or moving a member renumbers every member
            /// after it.
            /// </summary>
            MajorVersionPublishedNotification,
            ReferenceGroupChangedNotification,
            SubmitReferenceGroupAck,
            MajorVersionPublishedAck,
            SendReferenceVersionMapping,
            SendLastPublishedMajorVersion,
            SendMajorVersion,
            SendReferenceGroupChecksum,
            SubscriptionAck,
            UnsubscriptionAck,
            SendReferenceGroup,
            SubmitReferenceGroup,
            PublishMajorVersion,
            RequestReferenceVersionMapping,
            GetLastPublishedMajorVersion,
            GetMajorVersionForShift,
            RequestReferenceGroup,
            RequestReferenceGroupChecksum,
            SubscribeToNotifications,
            UnsubscribeFromNotifications
        }

        private MessageType m_messageType;
        private object[] m_data;
        private long m_key;

        public long Key
        {
            get
            {
                return m_key;
            }
            set
            {
                m_key = value;
            }
        }
        private TimeSpan m_lifeTime = TimeSpan.Zero;

        /// <summary>
        /// Copies the params array into a new array, so later changes to the caller's array leave
        /// the packet alone. The elements themselves are shared, not cloned.
        /// </summary>
        public ReferenceDataServerTransportPacket(MessageType messageType, params object[] array)
        {
            m_messageType = messageType;
            // A null or empty argument list leaves m_data null, so Parameters then returns null
            // rather than an empty array.
            if (array != null && array.GetLength(0) > 0)
            {
                m_data = new object[array.GetLength(0)];
                array.CopyTo(m_data, 0);
            }
        }

        public MessageType Message
        {
            get
            {
                return m_messageType;
            }
        }

        public object[] Parameters
        {
            get
            {
                // Returns the internal array itself, so a caller that changes an element changes
                // the packet.
                return m_data;
            }
        }

        public TimeSpan LifeTime
        {
            get
            {
                return m_lifeTime;
            }
            set
            {
                m_lifeTime = value;
            }
        }
    }


}
