using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common
{
    /// <summary>
    /// Monitors a message's time taken between comms outwards and the response.
    /// </summary>
    public class MessageMonitor
    {
        #region Properties, Member Variables

            #region Class Definitions

            /// <summary>
            /// Timestamps for one message key; each send appends to m_timeOut and each reply to
            /// m_timeIn.
            /// </summary>
            public class Item
            {
              /// <summary>
              /// Whole seconds between the first reply and the first send; later entries never
              /// affect it. Throws if either list is empty.
              /// </summary>
              public int Difference
              {
                get
                {
                  // Sent at 10:00:00 and answered at 10:00:12.7 gives 12, because the cast
                  // truncates.
                  return (int)(m_timeIn[0] - m_timeOut[0]).TotalSeconds;
                }
              }
              public List<System.DateTime> m_timeOut = new List<DateTime>();
              public List<System.DateTime> m_timeIn = new List<DateTime>();
            }

            #endregion

          /// <summary>
          /// One entry per EventPacketKey, so lookups rely on that type's equality and hash code.
          /// </summary>
          private Dictionary<EventPacketKey, Item> m_messages;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public MessageMonitor()
        {
          m_messages = new Dictionary<EventPacketKey, Item>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Indicate outgoing from display.
        /// </summary>
        public void AddOutgoing(EventPacketKey epk)
        {
          Item item = null;
          // A repeated send for a known key only appends a time, so Difference keeps using the
          // first send.
          if (m_messages.ContainsKey(epk))
          {
            item = m_messages[epk];
            item.m_timeOut.Add(System.DateTime.Now);
          }
          else
          {
            item = new Item();
            item.m_timeOut.Add(System.DateTime.Now);
            m_messages.Add(epk, item);
          }
        }
        /// <summary>
        /// Indicate incoming to display.
        /// </summary>
        public void AddIncoming(EventPacketKey epk)
        {
          Item item = null;
          // A reply with no recorded send creates an entry holding only an incoming time, and no
          // timing is logged for it.
          if (m_messages.ContainsKey(epk))
          {
            item = m_messages[epk];
            item.m_timeIn.Add(System.DateTime.Now);
            // Difference is read here only after this branch has added a reply, so m_timeIn is
            // never empty at this point. If the key first arrived as an incoming message,
            // m_timeOut is still empty and no timing is logged.
            if (item.m_timeOut.Count == 0)
              return;
            MMTrace.TraceInformation("^^^^^^^^^^ Time taken is " + item.Difference.ToString(), TraceCategory.Communications);

            // The warning threshold is strictly greater than 10 whole seconds, so 10.9 seconds
            // truncates to 10 and is not reported.
            if (item.Difference > 10)
            {
              MMTrace.TraceWarning("~~~~~~~~~~~~~~~~~~ Greater than 10 secs! " + epk.ToString(), TraceCategory.Communications);
            }
          }
          else
          {
            item = new Item();
            item.m_timeIn.Add(System.DateTime.Now);
            m_messages.Add(epk, item);
          }
        }
        #endregion
    }
}
