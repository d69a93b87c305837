/*
 * Holds how long messages are kept, stored as a tick count and readable as a TimeSpan. New
 * instances start at 24 hours, which is 864,000,000,000 ticks. The setter clamps values to
 * TimeSpan's range, so GetMessageHoldTimeSpan can always build a TimeSpan from the stored ticks.
 */
using System;

using Lanbedex.Dralelix.GeneralServices.Interfaces;

namespace Lanbedex.Dralelix.GeneralServices
{
    public class GeneralServicesStoreConfiguration
    {
        public GeneralServicesStoreConfiguration()
        {
            MessageHoldTimespanTicks = new TimeSpan(24, 0, 0).Ticks;
        }

        private long m_messageHoldTimespanTicks;
        public long MessageHoldTimespanTicks
        {
            get
            {
                return m_messageHoldTimespanTicks;
            }
            set
            {
                if (value < TimeSpan.MinValue.Ticks)
                {
                    m_messageHoldTimespanTicks = TimeSpan.MinValue.Ticks;
                }
                else if (value > TimeSpan.MaxValue.Ticks)
                {
                    m_messageHoldTimespanTicks = TimeSpan.MaxValue.Ticks;
                }
                else
                {
                    m_messageHoldTimespanTicks = value;
                }
            }
        }

        public TimeSpan GetMessageHoldTimeSpan()
        {
            return new TimeSpan(m_messageHoldTimespanTicks);
        }
    }
}
