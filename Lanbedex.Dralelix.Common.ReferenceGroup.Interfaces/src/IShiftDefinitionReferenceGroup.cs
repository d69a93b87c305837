using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    //**************************************
    // This interface defines a reference group that defines the shift pattern
    // and layout of the site.
    //**************************************
    public interface IShiftDefinitionReferenceGroup : IReferenceGroup
    {
        //Method to get the rosters - if they don't exist then we'll return an empty list.  
        void GetRosterDefinitions(out List<ShiftRoster> rosterDefinitions);
    }
}
