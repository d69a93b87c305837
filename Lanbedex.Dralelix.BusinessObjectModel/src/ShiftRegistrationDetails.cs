/*
 * Holds a registration time and a flag for whether notifications are raised, both settable after
 * construction. The class is internal, so only code in this assembly can use it.
 */
using System;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    internal class ShiftRegistrationDetails
    {
        private DateTime m_registrationTime;
        private bool m_raiseNotifications;

        public ShiftRegistrationDetails(DateTime registrationTime, bool raiseNotifications)
        {
            m_registrationTime = registrationTime;
            m_raiseNotifications = raiseNotifications;
        }

        public DateTime RegistrationTime
        {
            get { return m_registrationTime; }
            set { m_registrationTime = value; }
        }

        public bool RaiseNotifications
        {
            get { return m_raiseNotifications; }
            set { m_raiseNotifications = value; }
        }
    }
}
