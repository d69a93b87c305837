using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    /// <summary>
    /// Status classes by name. An exclusive class allows only one status per tree.
    /// </summary>
    public interface IStatusClassDefinition
    {

        // Get all status class names
        void GetAllStatusClassNames(out List<string> statusClassNames);

        // For a given status class is it exclusive - only one status per tree?
        bool IsStatusClassExclusive(string statusClassName);

        // Get datatokengroupname
        string GetDataTokenGroupName(string statusClassName);

        // AddStatus class
        void AddStatusClass(string statusClassName, bool isExclusive, string dataTokenGroupName);
    }

}
