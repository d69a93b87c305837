namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    /// <summary>
    /// Constants of grid transformations.
    /// </summary>
    public class IGridTransformationConstants
    {
        /// <summary>
        /// The conversion a grid transformation performs: GPS latitude/longitude to the local grid.
        /// </summary>
        public enum TransformationType
        {
            GPSLLToLocalLL
        }
    }
}
