using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    //**************************************
    // A shift roster: its code, its descriptions (default and per locale)
    // and the shifts defined for it.
    //**************************************
    [Serializable]
    public class ShiftRoster
    {
        private char m_rosterCode;
        private string m_defaultDescription;
        private Dictionary<string, string> m_localisedDescriptions;
        private List<ShiftDefinition> m_shiftDefinitions;

        public ShiftRoster(char rosterCode, string description)
        {
            m_rosterCode = rosterCode;
            m_defaultDescription = description;
            m_localisedDescriptions = new Dictionary<string, string>();
            m_shiftDefinitions = new List<ShiftDefinition>();
        }

        public char RosterCode
        {
            get
            {
                return m_rosterCode;
            }
        }

        // A later description for the same locale replaces the earlier one.
        public void AddRosterDescription(string locale, string description)
        {
            m_localisedDescriptions[locale] = description;
        }

        public void AddShift(ShiftDefinition shift)
        {
            m_shiftDefinitions.Add(shift);
        }

        // Hands out a copy, so the caller cannot change the roster's shifts.
        public void GetShiftDefinitions(out List<ShiftDefinition> shiftDefinitions)
        {
            shiftDefinitions = new List<ShiftDefinition>(m_shiftDefinitions);
        }
    }
}
