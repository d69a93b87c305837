/*
 * Records, for one event time, the zone codes currently contained, three lists of exclusion
 * alarms, and the zones just entered and just left. SubtractPreviousZoneStatus fills the two delta
 * lists by set difference against an earlier status, using only the contained zone codes.
 * IsZoneStatusEqual compares the contained zones and the alarm lists but not the deltas. CompareTo
 * orders statuses by event time.
 */
using System;
using System.Collections.Generic;

using CompactFormatter.Attributes;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    [System.Serializable]
    // make serialisable by compact formatter rather than .net ..
    [CompactFormatter.Attributes.SerializableAttribute()]
    public class ZoneStatus : IComparable
    {
        /// <summary>
        /// The only value CompareTo uses for ordering.
        /// </summary>
        private DateTime m_eventTime;
        private List<string> m_currentlyContainedZoneCodes;
        private List<string> m_currentAlarmsBasedOnEquipmentExclusion;
        private List<string> m_currentAlarmsBasedOnMaterialExclusion;
        private List<string> m_currentAlarmsBasedOnDestinationExclusion;
        private List<string> m_deltaZonesJustEntered;
        private List<string> m_deltaZonesJustLeft;

        /// <summary>
        /// Creates a zone status for a given event time
        /// </summary>
        /// <param name="eventTime"></param>
        public ZoneStatus(DateTime eventTime)
        {
            // Every list starts empty rather than null, so Count and Contains can be called on a
            // fresh instance.
            m_eventTime = eventTime;
            m_currentlyContainedZoneCodes = new List<string>();
            m_currentAlarmsBasedOnEquipmentExclusion = new List<string>();
            m_currentAlarmsBasedOnMaterialExclusion = new List<string>();
            m_currentAlarmsBasedOnDestinationExclusion = new List<string>();
            m_deltaZonesJustEntered = new List<string>();
            m_deltaZonesJustLeft = new List<string>();
        }

        public DateTime EventDateTime
        {
            get { return m_eventTime; }
            set { m_eventTime = value; }
        }

        public List<string> CurrentlyContainedZones
        {
            get { return m_currentlyContainedZoneCodes; }
            // The setter also makes DeltaZonesJustEntered the very same list instance. All
            // assigned zones therefore read as just entered, and edits to one list show in the
            // other, until SubtractPreviousZoneStatus replaces the delta lists.
            set { m_currentlyContainedZoneCodes = value; m_deltaZonesJustEntered = value; }
        }

        public List<string> EquipmentExclusionAlarms
        {
            get { return m_currentAlarmsBasedOnEquipmentExclusion; }
            set { m_currentAlarmsBasedOnEquipmentExclusion = value; }
        }

        public List<string> MaterialExclusionAlarms
        {
            get { return m_currentAlarmsBasedOnMaterialExclusion; }
            set { m_currentAlarmsBasedOnMaterialExclusion = value; }
        }

        public List<string> DestinationExclusionAlarms
        {
            get { return m_currentAlarmsBasedOnDestinationExclusion; }
            set { m_currentAlarmsBasedOnDestinationExclusion = value; }
        }

        public List<string> DeltaZonesJustEntered
        {
            get { return m_deltaZonesJustEntered; }
            set { m_deltaZonesJustEntered = value; }
        }

        public List<string> DeltaZonesJustLeft
        {
            get { return m_deltaZonesJustLeft; }
            set { m_deltaZonesJustLeft = value; }
        }


        /// <summary>
        /// Convenience function for testing of other functions
        /// Note zones are duplicated (incorrectly) in here - yet 'equal' is determined by CountS-- this is not really a comparison just an ' isEqual', 
        /// in that if a zone is added twice it does not register as unequal.
        /// </summary>
        /// <param name="otherZone"></param>
        /// <returns></returns>
        public bool IsZoneStatusEqual(ZoneStatus otherZone)
        {
            // Counts are checked first so that most mismatches return early. Then each entry here
            // must appear in the other list, so order does not matter: ["A","B"] equals ["B","A"].
            // The delta lists and event time are not compared.
            bool equal = true;
            if (m_currentlyContainedZoneCodes.Count != otherZone.m_currentlyContainedZoneCodes.Count)
                return false;
            if (m_currentAlarmsBasedOnEquipmentExclusion.Count != otherZone.m_currentAlarmsBasedOnEquipmentExclusion.Count)
                return false;
            if (m_currentAlarmsBasedOnMaterialExclusion.Count != otherZone.m_currentAlarmsBasedOnMaterialExclusion.Count)
                return false;
            if (m_currentAlarmsBasedOnDestinationExclusion.Count != otherZone.m_currentAlarmsBasedOnDestinationExclusion.Count)
                return false;
            foreach (string str in m_currentlyContainedZoneCodes)
            {
                if (!otherZone.m_currentlyContainedZoneCodes.Contains(str))
                    return false;
            }
            foreach (string str in m_currentAlarmsBasedOnEquipmentExclusion)
            {
                if (!otherZone.m_currentAlarmsBasedOnEquipmentExclusion.Contains(str))
                    return false;
            }
            foreach (string str in m_currentAlarmsBasedOnMaterialExclusion)
            {
                if (!otherZone.m_currentAlarmsBasedOnMaterialExclusion.Contains(str))
                    return false;
            }
            foreach (string str in m_currentAlarmsBasedOnDestinationExclusion)
            {
                if (!otherZone.m_currentAlarmsBasedOnDestinationExclusion.Contains(str))
                    return false;
            }
            return equal;
        }

        /// <summary>
        /// Subtract previous zone status from this zone status to obtain the difference set of zones just entered / exited
        /// ignores difference in the alarmas, only works on the zone code itself.
        /// </summary>
        /// <param name="previousStatus"></param>
        public void SubtractPreviousZoneStatus(ZoneStatus previousStatus)
        {
            // With no previous status the delta lists are left as they were.
            if (previousStatus == null)
                return;
            // Fresh lists replace the old ones, so any list a caller obtained earlier from
            // DeltaZonesJustEntered or DeltaZonesJustLeft keeps its old contents.
            m_deltaZonesJustLeft = new List<string>();
            m_deltaZonesJustEntered = new List<string>();
            
            lock (m_deltaZonesJustEntered)
            {
                // Just entered means current but not previous. Example: previous {A,B} and current
                // {B,C} give entered {C}.
                foreach (string str in m_currentlyContainedZoneCodes)
                {
                    if (!previousStatus.m_currentlyContainedZoneCodes.Contains(str))
                        m_deltaZonesJustEntered.Add(str);
                }
            }
            lock (m_deltaZonesJustLeft)
            {
                // Just left means previous but not current. For the same example this gives left
                // {A}.
                foreach (string str in previousStatus.m_currentlyContainedZoneCodes)
                {
                    if (!m_currentlyContainedZoneCodes.Contains(str))
                        m_deltaZonesJustLeft.Add(str);
                }
            }
        }

        public override string ToString()
        {
            string strZone = "";
            // Returns an empty string when the list is null or empty.
            if (m_currentlyContainedZoneCodes != null)
            {
                lock (m_currentlyContainedZoneCodes)
                {
                    foreach (string z in m_currentlyContainedZoneCodes)
                    {
                        // Writes a comma only between codes, so ["Z1","Z2"] gives "Z1,Z2" with no
                        // trailing comma.
                        if (strZone != "")
                            strZone += ",";
                        strZone += z;
                    }
                }
            }
            return strZone;
        }

        public int CompareTo(object obj)
        {
            // Orders by event time, with a null argument sorting first.
            ZoneStatus other = (ZoneStatus)obj;
            if (other == null)
                return 1;
            // Ties on event time return 0 whatever the zone contents. An argument that is not a
            // ZoneStatus fails the cast above with InvalidCastException.
            return m_eventTime.CompareTo(other.m_eventTime);
        }

    }
}
