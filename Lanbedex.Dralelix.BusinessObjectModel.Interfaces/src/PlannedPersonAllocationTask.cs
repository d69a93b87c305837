using System;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// One planned allocation of a person to an equipment in a role, as returned by the planned
    /// personnel allocation enquiry. The server fills the codes; the descriptions and
    /// abbreviations are looked up by the client.
    /// </summary>
    [Serializable]
    public class PlannedPersonAllocationTask
    {
        public string PersonTokenCode { get; set; }
        public string PersonTokenDescription { get; set; }
        public string PersonTokenAbbreviation { get; set; }

        public string EquipmentTokenCode { get; set; }
        public string EquipmentTokenDescription { get; set; }
        public string EquipmentTokenAbbreviation { get; set; }

        public string RoleTokenCode { get; set; }
        public string RoleTokenDescription { get; set; }
        public string RoleTokenAbbreviation { get; set; }
    }
}
