/*
 * Describes one scheduled shift: roster code, shift number, scheduled start and end, a flag for
 * automatic start, and descriptions per locale with a default as fallback. Only ShiftNumber can
 * change after construction. Descriptions are added and read under a lock on their dictionary, so
 * threads can share one instance. Description and ToString choose the text for the current
 * thread's culture.
 */
using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    [Serializable]
    public class ShiftDefinition
    {

        private Dictionary<string, string> m_localisedDescriptions;
        private DateTime m_scheduledStartDate;
        private DateTime m_scheduledEndDate;
        private string m_defaultDescription;
        private char m_rosterCode;
        private int m_shiftNumber;
        private bool m_automaticShiftStart;
       
        /// <summary>
        /// The defaults give an open-ended schedule from DateTime.MinValue to DateTime.MaxValue,
        /// roster code '-', shift 0 and an empty default description.
        /// </summary>
        public ShiftDefinition()
        {
            m_localisedDescriptions = new Dictionary<string, string>();
            m_scheduledStartDate = DateTime.MinValue;
            m_scheduledEndDate = DateTime.MaxValue;
            m_automaticShiftStart = false;
            m_defaultDescription = "";
            m_rosterCode = '-';
            m_shiftNumber = 0;
        }

        /// <summary>
        /// Start and end are stored as given, with no check that start comes before end.
        /// </summary>
        public ShiftDefinition(
            char rosterCode,
            int shiftNumber,
            DateTime scheduledStart,
            DateTime scheduledEnd,
            string defaultDescription,            
            bool autoamticShiftStart
            )
        {
            m_localisedDescriptions = new Dictionary<string, string>();
            m_scheduledStartDate = scheduledStart;
            m_scheduledEndDate = scheduledEnd;         
            m_automaticShiftStart = autoamticShiftStart;
            m_defaultDescription = defaultDescription;
            m_rosterCode = rosterCode;
            m_shiftNumber = shiftNumber;
        }

        public int ShiftNumber
        {
            get
            {
                return m_shiftNumber;
            }
            set
            {
                m_shiftNumber = value;
            }
        }

        public char RosterCode
        {
            get
            {
                return m_rosterCode;
            }
        }

        /// <summary>
        /// Adding a locale that is already present replaces its text, so each locale keeps only one
        /// description. A null locale throws from the dictionary.
        /// </summary>
        public void AddLocalisedDescription(string locale, string description)
        {
            lock (m_localisedDescriptions)
            {
                if (m_localisedDescriptions.ContainsKey(locale))
                    m_localisedDescriptions[locale] = description;
                else
                    m_localisedDescriptions.Add(locale, description);
            }
        }

        /// <summary>
        /// Locale keys must match exactly with the default comparer, so en-AU and en-au are
        /// different keys. An unknown locale returns the default description.
        /// </summary>
        public string GetDescription(string locale)
        {
            lock (m_localisedDescriptions)
            {
                if (m_localisedDescriptions.ContainsKey(locale))
                    return m_localisedDescriptions[locale];
                else
                    return m_defaultDescription;
            }
        }

        public string Description
        {
            get
            {
                try
                {
                    // Looks up the culture name of the calling thread, for example en-AU. Any
                    // exception is swallowed, and an empty string is returned.
                    return this.GetDescription(LocalMachineInformation.CurrentCulture);
                }
                catch (Exception)
                {
                   // do nothing
                }
                return "";
            }
        }


        /// <summary>
        /// Display text follows the current culture through Description, not any fixed field.
        /// </summary>
        public override string ToString()
        {
            return this.Description;
        }

        public bool AutomaticShiftStart
        {
            get
            {
                return m_automaticShiftStart;
            }
        }

        public DateTime ScheduledShiftStart
        {
            get
            {
                return m_scheduledStartDate;
            }
        }
        public DateTime ScheduledShiftEnd
        {
            get
            {
                return m_scheduledEndDate;
            }
        }
      
    }
}
