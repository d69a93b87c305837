namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    /// <summary>
    /// Carries one point through IGridTransformation.ConvertGridCoordinates: the GPS position
    /// (degrees) goes in, the local grid position comes out.
    /// </summary>
    public class IGridTransformationConversionObject
    {
        public double GPSLong { get; set; }
        public double GPSLat { get; set; }
        public double GPSHeight { get; set; }

        public double LocalEasting { get; set; }
        public double LocalNorthing { get; set; }
        public double LocalHeight { get; set; }
    }
}
