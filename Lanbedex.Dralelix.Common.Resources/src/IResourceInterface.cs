namespace Lanbedex.Dralelix.Common.Resources
{
    /// <summary>
    /// Interface used to access functionalities in the .Resource dll.
    /// </summary>
    public interface IResourceInterface
    {
        /// <summary>
        /// Returns the resource module id for the resource dll.
        /// </summary>
        /// <returns>The module id of the resource dll.</returns>
        string GetResourceModuleId();

        /// <summary>
        /// Returns the resource dll path resource referencer. This is used in conjunction with <see cref="Lanbedex.Dralelix.Common.Resources.ResourceUtility"/>.
        /// </summary>
        /// <returns>A string containing the path resource referencer (see MSDN for ResourceManager for more information).</returns>
        string GetResourceAssemblyResource();
    }
}
