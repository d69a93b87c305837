using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// class BMZoneDefinition
    /// Encapsulates a zone definition used to control
    /// if/how a unit can move within a restricted zone.
    /// </summary>
    public class BMZoneDefinition
    {
        /// <summary>
        /// The allow all material constant
        /// </summary>
        public const string ALLOW_ALL_MATERIAL = "AllowAllMaterial";

        /// <summary>
        /// The excluded equipment codes
        /// </summary>
        public List<string> m_excludedEquipmentCodes;

        /// <summary>
        /// The zone's code
        /// </summary>
        private string m_zoneName;

        /// <summary>
        /// The zone's display name
        /// </summary>
        private string m_zoneDisplayName;

        /// <summary>
        /// The zone border points
        /// </summary>
        private SortedList<long, Point3D> m_zoneBorderPoints;

        /// <summary>
        /// The zone region
        /// </summary>
        private Region m_zoneRegion;

        /// <summary>
        /// The allowed material types
        /// </summary>
        private List<string> m_allowedMaterialTypes = null;

        /// <summary>
        /// OPM-503
        /// The location to which the zone is attached (not used for Zones, only ZoneCrossing is relevant)
        /// </summary>
        private string m_assignedLocationCode;

        /// <summary>
        /// OPM-485
        /// The dump to which the OPM IPC message should be directed when the associated zone is in use
        /// </summary>
        private string m_assignedDumpCode;

        /// <summary>
        /// OPM-753
        /// When object is inside zone but within a different zone than the one that is attributed to the 
        /// destination tag, probably due to zone still being processed by IPC but object is already 
        /// headed to new zone associated with the attributed destination, ignore the entry. This eliminates 
        /// the allocation of unnecessary modules.
        /// </summary>
        private bool m_restrictEntryBasedOnAssignedDestination;

        /// <summary>
        /// Initializes a new instance of the <see cref="BMZoneDefinition"/> class.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        /// <param name="zoneDisplayName">Display name of the zone.</param>
        /// <param name="borderPoints">The border points.</param>
        /// <param name="allowedMaterialCodes">The allowed material codes.</param>
        /// <param name="excludedEquipmentCodes">The excluded equipment codes.</param>
        /// <param name="assignedLocationCode">Assigned location code</param>
        /// <param name="assignedDumpCode">The assigned dump code.</param>
        /// <param name="restrictEntryBasedOnAssignedDestination">Restrict entry based on assigned destination.</param>
        public BMZoneDefinition(string zoneName, string zoneDisplayName, SortedList<long, Point3D> borderPoints, List<string> allowedMaterialCodes, List<string> excludedEquipmentCodes, string assignedLocationCode, string assignedDumpCode, bool restrictEntryBasedOnAssignedDestination)
        {
            m_zoneName = zoneName;
            m_zoneDisplayName = zoneDisplayName;
            m_zoneBorderPoints = borderPoints;
            m_assignedLocationCode = assignedLocationCode;
            m_assignedDumpCode = assignedDumpCode;
            m_restrictEntryBasedOnAssignedDestination = restrictEntryBasedOnAssignedDestination;

            // A null material list becomes an empty list, so every material check later can call
            // Contains without a null test; with an empty list only no material is allowed.
            if (allowedMaterialCodes == null)
            {
                m_allowedMaterialTypes = new List<string>();
            }
            else
            {
                // The caller's list is stored by reference, so later changes the caller makes to
                // it change what this zone allows.
                m_allowedMaterialTypes = allowedMaterialCodes;
            }

            // The region is built lazily on the first point test, from the border points held at
            // that time.
            m_zoneRegion = null;

            // A null exclusion list becomes empty, which means every equipment code is allowed.
            if (excludedEquipmentCodes == null)
            {
                m_excludedEquipmentCodes = new List<string>();
            }
            else
            {
                m_excludedEquipmentCodes = excludedEquipmentCodes;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BMZoneDefinition"/> class.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        /// <param name="displayName">The display name of the zone</param>
        /// <param name="borderPoints">The border points.</param>
        public BMZoneDefinition(string zoneName, string displayName, SortedList<long, Point3D> borderPoints)
        {
            // This constructor leaves the assigned location and dump codes null, so
            // GetAssignedLocation and GetAssignedDump return true with a null code, since null is
            // not equal to "".
            m_zoneName = zoneName;
            m_zoneDisplayName = displayName;
            m_zoneBorderPoints = borderPoints;
            m_allowedMaterialTypes = null;
            m_zoneRegion = null;
            m_excludedEquipmentCodes = new List<string>();
            // Both lists end up empty: no material is allowed unless the list is filled later, and
            // no equipment is excluded.
            m_allowedMaterialTypes = new List<string>();
            m_restrictEntryBasedOnAssignedDestination = false;
        }

        /// <summary>
        /// Gets the code of the zone.
        /// </summary>
        public string ZoneCode
        {
            get
            {
                return m_zoneName;
            }
        }

        /// <summary>
        /// Gets the display name of the zone
        /// </summary>
        public string ZoneDisplayName
        {
            get
            {
                return m_zoneDisplayName;
            }
        }

        /// <summary>
        /// Points is within zone.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>System.Boolean.</returns>
        public bool PointIsWithinZone(double x, double y)
        {
            try
            {
                bool returnVal = false;

                // The region is created once and cached; a zone with too few border points retries
                // creation on every call and keeps returning false.
                if (m_zoneRegion == null)
                {
                    CreateRegionObject();
                }

                // CreateRegionObject leaves the region null when there are no border points or
                // fewer than three, because those cannot enclose an area.
                if (m_zoneRegion == null)// no available data to define region
                {
                    return false;
                }

                // Coordinates are narrowed to float to suit System.Drawing, so very large or very
                // precise coordinates lose precision near the border.
                returnVal = m_zoneRegion.IsVisible(new PointF((float)x, (float)y));

                return returnVal;
            }
            catch (Exception ee)
            {
                MMTrace.TraceError("Error testing whether point falls within a zone: " + ee.ToString());
                // Rethrowing with "throw ee" resets the stack trace to this method; the error is
                // traced first so the full original trace is still logged.
                throw ee;
            }

        }

        /// <summary>
        /// return whether the the supplied material code is allowed to enter the zone.
        /// </summary>
        /// <param name="zoneCode">The zone code.</param>
        /// <returns>System.Boolean.</returns>
        public bool IsMaterialAllowedInZone(string zoneCode)
        {
            // The ALLOW_ALL_MATERIAL marker in the list allows every material, whatever code is
            // passed.
            if (m_allowedMaterialTypes.Contains(ALLOW_ALL_MATERIAL))
            {
                return true;
            }

            // The argument is compared with the allowed material codes, so a material code is
            // expected here despite the parameter's name.
            if (m_allowedMaterialTypes.Contains(zoneCode))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Equipments the is allowed in zone.
        /// </summary>
        /// <param name="equipmentCode">The equipment code.</param>
        /// <returns>System.Boolean.</returns>
        public bool IsEquipmentAllowedInZone(string equipmentCode)
        {
            // Equipment is allowed unless its code is listed; the comparison is exact and
            // case-sensitive.
            if (m_excludedEquipmentCodes.Contains(equipmentCode))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Indicates whether the supplied Dump Code is equal to the Assigned Dump
        /// </summary>
        /// <param name="destnCode">The code of the destination dump.</param>
        /// <returns></returns>
        public bool IsAssignedDestinationAllowedInZone(string destnCode)
        {
            // Entry is allowed when the restriction is off or no dump is assigned. Otherwise the
            // destination has to match the assigned dump exactly. A null assigned dump is not
            // treated as "none" and matches only a null destination.
            if ( !m_restrictEntryBasedOnAssignedDestination ||(m_assignedDumpCode == "") || (destnCode == m_assignedDumpCode) )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates the region object.
        /// </summary>
        private void CreateRegionObject()
        {
            if (m_zoneBorderPoints == null)
            {
                return;
            }

            // At least three points are needed to enclose an area; with fewer, no region is built.
            if (m_zoneBorderPoints.Count < 3)
            {
                return;
            }

            GraphicsPath zonePath = new GraphicsPath();

            // Points are joined in ascending key order of the SortedList, so the keys set the
            // order of the border. For example, keys 1, 2, 3 and 4 give the edges 1-2, 2-3, 3-4
            // and then the closing edge 4-1.
            Point3D firstPoint = m_zoneBorderPoints.Values[0]; ;
            Point3D previousPoint = null;
            Point3D thisPoint = null;

            for (int i = 1; i < m_zoneBorderPoints.Count; i++)
            {
                previousPoint = m_zoneBorderPoints.Values[i - 1];
                thisPoint = m_zoneBorderPoints.Values[i];
                zonePath.AddLine((float)previousPoint.XCoordinate, (float)previousPoint.YCoordinate, (float)thisPoint.XCoordinate, (float)thisPoint.YCoordinate);
            }

            // This closing edge joins the last point back to the first, so the path is always
            // closed even when the first point is not repeated at the end.
            zonePath.AddLine((float)thisPoint.XCoordinate, (float)thisPoint.YCoordinate, (float)firstPoint.XCoordinate, (float)firstPoint.YCoordinate);

            m_zoneRegion = new Region(zonePath);
        }

        /// <summary>
        /// Get the assigned location, if any, for a ZoneCrossing
        /// </summary>
        /// <param name="locationCode">The location code.</param>
        /// <returns>System.Boolean indicating whether the zone is attached to a Location</returns>
        public bool GetAssignedLocation(out string locationCode)
        {
            locationCode = m_assignedLocationCode;
            // An empty string means that no location is attached. Any other value, including null,
            // makes this return true.
            return (locationCode != "");
        }

        /// <summary>
        /// Get the Assigned Dump, if any, for a ZoneCrossing
        /// </summary>
        /// <param name="dumpCode"></param>
        /// <returns></returns>
        public bool GetAssignedDump(out string dumpCode)
        {
            dumpCode = m_assignedDumpCode;
            // An empty string means that no dump is assigned, the same convention used by
            // IsAssignedDestinationAllowedInZone.
            return (dumpCode != "");
        }
    }
}
