#region File Header

/***********************************************************************

Purpose :       Creates a collection of points that define a polygonal zone along
                with the list of material that can be dumped there and cannot be
                dumped there. (Or other types of zone that have other properties).
                Can be queried so that materials can be matched up to the zones
                they would be dumped in.

***********************************************************************/

#endregion

#region Using Statements...

using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;

#endregion

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// Holds the zone definitions keyed by zone code. RefreshZoneReferenceGroup rebuilds them all
    /// at once, and the query methods read them. Every read and the rebuild lock the same list, so
    /// a query either waits for a reload to finish or sees the previous complete set.
    /// </summary>
    public class BMZoneManager
    {
        /// <summary>
        /// This list is also the lock object for every member. SortedList keeps Values in zone-code
        /// order, so GetContainingZones returns matches in that order. Its Add throws on a
        /// duplicate or null code.
        /// </summary>
        private SortedList<string, BMZoneDefinition>    m_zoneDefinitions;

        public BMZoneManager ()
        {
            m_zoneDefinitions = new SortedList<string, BMZoneDefinition>();
        }

        /// <summary>
        /// Clears the list and refills it under one lock, and a null zone group leaves the manager
        /// empty. Faults in a single zone are logged inside ReadZoneDataTokenObject and that zone
        /// is skipped. Only a failure of the group read itself reaches the catch below, where it is
        /// logged and rethrown, and by then the list has already been cleared.
        /// </summary>
        public void RefreshZoneReferenceGroup(IDataTokenReferenceGroup zoneRefGroup, IDataTokenReferenceGroup materialRefGroup, IDataTokenReferenceGroup equipmentRefGroup)
        {
            ArrayList zoneTokens = new ArrayList();
            try
            {
                lock (m_zoneDefinitions)
                {
                    m_zoneDefinitions.Clear();

                    if (zoneRefGroup != null)
                    {
                        // The tokens are returned into the ArrayList passed by ref. Each entry is
                        // then cast to IDataToken by the foreach.
                        zoneRefGroup.GetAllTokenObjects(ref zoneTokens);
                        foreach (IDataToken zoneToken in zoneTokens)
                        {
                            ReadZoneDataTokenObject(zoneToken, materialRefGroup, equipmentRefGroup);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                MMTrace.TraceError("Error reading ZONE data token group: " + err.ToString());
                throw;
            }
        }

        /// <summary>
        /// Builds one BMZoneDefinition from the token's attributes and adds it under the token
        /// code. Any exception is logged and swallowed, so the remaining zones still load. This
        /// includes Add rejecting a code that is already loaded, in which case the first zone with
        /// that code is kept.
        /// </summary>
        private void ReadZoneDataTokenObject(IDataToken zoneDataToken, IDataTokenReferenceGroup materialRefGroup, IDataTokenReferenceGroup equipmentRefGroup)
        {
            try
            {
                string zoneDescription = "";
                List<string> materials = new List<string>();
                List<string> equipmentExclusions = new List<string>();

                // Get the token description for the current culture.
                zoneDataToken.GetTokenDescription(LocalMachineInformation.CurrentCulture, out zoneDescription);

                // Get the border points
                SortedList<Int64, Point3D> borderPoints = null;
                zoneDataToken.GetAttributeValue("BorderPoints", out borderPoints);

                // Get the two location, material and equipment lists that constrain or define the zone
                string allocatedLocation = "";
                zoneDataToken.GetAttributeValue("AllocatedLocation", out allocatedLocation);
                string allocatedDumpLocation = "";
                zoneDataToken.GetAttributeValue("AllocatedDumpLocation", out allocatedDumpLocation);

                bool assignedDestinationOnly = false;
                double dAssignedDestinationOnly = 0;
                zoneDataToken.GetAttributeValue("AssignedDestinationOnly", out dAssignedDestinationOnly);
                // The flag is stored as a number. Any nonzero value, such as 1.0 or -1, gives
                // true, and 0 gives false.
                assignedDestinationOnly = (dAssignedDestinationOnly!=0);

                string allowedMaterials = "";
                zoneDataToken.GetAttributeValue("AllowedMaterials", out allowedMaterials);
                // When the zone has no allowed-material list, or there is no material group to
                // resolve one, the zone receives the single entry "AllowAllMaterial" instead of
                // material codes.
                if (allowedMaterials == "" || materialRefGroup == null)
                {
                    materials.Add("AllowAllMaterial");
                }
                else
                {
                    List<string> materialsList = new List<string>();
                    // If the named list cannot be resolved, the call returns false and materials
                    // stays empty.
                    if (materialRefGroup.GetActiveListContents(allowedMaterials, out materialsList))
                    {
                        foreach (string materialCode in materialsList)
                        {
                            materials.Add(materialCode);
                        }
                    }
                }
                
                string excludedEquipment = "";
                zoneDataToken.GetAttributeValue("ExcludedEquipment", out excludedEquipment);
                // Exclusions are read only when both the list name and the equipment group are
                // present. Otherwise, or when the list does not resolve, the zone has no
                // exclusions.
                if (excludedEquipment != "" && equipmentRefGroup != null)
                {
                    List<string> equipmentList = new List<string>();
                    if (equipmentRefGroup.GetActiveListContents(excludedEquipment, out equipmentList))
                    {
                        foreach (string equipmentCode in equipmentList)
                        { 
                            equipmentExclusions.Add(equipmentCode); 
                        }                        
                    }
                }

                // Construct the zone from the token code, description, and the read attribute values
                BMZoneDefinition zdef = new BMZoneDefinition(zoneDataToken.TokenCode, zoneDescription, borderPoints, materials, equipmentExclusions, allocatedLocation, allocatedDumpLocation, assignedDestinationOnly);

                
                // Save it against the zone definison zone code
                m_zoneDefinitions.Add(zoneDataToken.TokenCode, zdef);
            }
            catch (Exception err)
            {
                // Something bad happened - we have no actual healthy way of handling this ... Its not critical to the operation of
                // the SM - and we need to be able to keep going at this point .. so we don't actually want to through an exception
                // out to the creating code. We'll jst log it as an error..

                MMTrace.TraceError("Unable to load zone " + zoneDataToken.TokenCode + ": " + err.ToString());
            }
        }

        /// <summary>
        /// Scans every zone and tests only (x, y). A point inside overlapping zones yields each of
        /// them, and a point inside none yields an empty list rather than null.
        /// </summary>
        public void GetContainingZones(double x, double y, out List<BMZoneDefinition> zones)
        {
            zones = new List<BMZoneDefinition>();
            lock (m_zoneDefinitions)
            {
                foreach (BMZoneDefinition zone in m_zoneDefinitions.Values)
                {
                    if (zone.PointIsWithinZone(x,y))
                    {
                        zones.Add(zone);
                    }
                }
            }
        }

        /// <summary>
        /// The compiler picks this overload over the other one by the out-parameter type. For
        /// example, a point inside zones "A" and "C" gives ["A", "C"]. The codes are copied after
        /// the other overload has released its lock.
        /// </summary>
        public void GetContainingZones(double x, double y, out List<string> zoneCodes)
        { 
            zoneCodes = new List<string>();
            List<BMZoneDefinition> zones = null;
            GetContainingZones(x, y, out zones);
            foreach (BMZoneDefinition zone in zones)
            {
                zoneCodes.Add(zone.ZoneCode);
            }
        }

        /// <summary>
        /// An empty material code returns true before any lookup, even for a zone code that is not
        /// loaded. Otherwise an unknown zone gives false. A null zoneCode makes ContainsKey throw.
        /// </summary>
        public bool IsMaterialAllowedInZone(string materialCode, string zoneCode)
        {
            bool isAllowed = false;
            
            // blank is allowed - safety condition to allow cross-over between 3.4 and 3.5..
            if (materialCode == "")
            {
                return true;
            }
            
            lock (m_zoneDefinitions)
            {
                if (m_zoneDefinitions.ContainsKey(zoneCode))
                {
                    isAllowed = m_zoneDefinitions[zoneCode].IsMaterialAllowedInZone(materialCode);
                }
            }
            return isAllowed;
        }

        /// <summary>
        /// An unknown zone code gives false. Returning from inside the lock block still releases
        /// the lock.
        /// </summary>
        public bool IsAssignedDestinationAllowedInZone(string destnCode, string zoneCode)
        {
            bool isAllowed = false;
            lock (m_zoneDefinitions)
            {
                if (m_zoneDefinitions.ContainsKey(zoneCode))
                {
                    isAllowed = m_zoneDefinitions[zoneCode].IsAssignedDestinationAllowedInZone(destnCode);
                    return isAllowed;
                }
            }
            return false;
        }

        /// <summary>
        /// For an unknown zone this returns false and dumpLocationCode stays "--?--". For a known
        /// zone, both the result and the code come from the zone's GetAssignedDump.
        /// </summary>
        public bool GetAssignedDumpLocation(string zoneCode, out string dumpLocationCode)
        {
            bool isAllowed = false;
            dumpLocationCode = "--?--";
            lock (m_zoneDefinitions)
            {
                if (m_zoneDefinitions.ContainsKey(zoneCode))
                {
                    isAllowed = m_zoneDefinitions[zoneCode].GetAssignedDump(out dumpLocationCode);
                }
            }
            return isAllowed;
        }

        /// <summary>
        /// Unlike the material check, this starts at true, so any equipment is allowed in a zone
        /// code that is not loaded.
        /// </summary>
        public bool IsEquipmentAllowedInZone(string equipmentCode, string zoneCode)
        {
            bool isAllowed = true;
            lock (m_zoneDefinitions)
            {
                if (m_zoneDefinitions.ContainsKey(zoneCode))
                {
                    isAllowed = m_zoneDefinitions[zoneCode].IsEquipmentAllowedInZone(equipmentCode);
                }
            }
            return isAllowed;
        }

        /// <summary>
        /// Returns an empty string for an unknown zone code.
        /// </summary>
        public string ZoneDisplayName(string zoneCode)
        {
            string displayName = "";
            lock (m_zoneDefinitions)
            {
                if (m_zoneDefinitions.ContainsKey(zoneCode))
                {
                    displayName = m_zoneDefinitions[zoneCode].ZoneDisplayName;
                }
            }
            return displayName;
        }
    }
}
