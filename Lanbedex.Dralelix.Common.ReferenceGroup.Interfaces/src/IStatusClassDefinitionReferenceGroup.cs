namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    //**************************************
    // This interface is the reference group definining involved in caching status class
    // definitions.
    //**************************************
    public interface IStatusClassDefinitionReferenceGroup : IReferenceGroup
    {

        // Get the status class definition
        bool GetStatusDefinition(out IStatusClassDefinition statusDefintion);

        // Store the status class definition
        bool StoreStatusDefintion(IStatusClassDefinition statusDefinition);

        // Create a new status class definition
        IStatusClassDefinition CreateNewStatusDefinition();

    }
}
