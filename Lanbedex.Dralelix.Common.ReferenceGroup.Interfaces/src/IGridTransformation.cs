/*
 * Holds the parameters of a coordinate conversion between two named grid systems and performs that
 * conversion. The parameters cover an ellipsoid, a three-axis datum shift, projection constants,
 * two control point pairs and a height adjustment. Initialise and ConvertGridCoordinates both
 * report failure through a false return and an error message.
 */
namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    public interface IGridTransformation
    {
        /// <summary>
        /// The ellipsoid is given by its major semi-axis in metres and its flattening.
        /// </summary>
        double MajorSemiAxisMetres
        {
            get;
            set;
        }
        double Flattening
        {
            get;
            set;
        }

        /// <summary>
        /// Datum shift offsets in metres along three axes.
        /// </summary>
        double DeltaXMetres
        {
            get;
            set;
        }

        double DeltaYMetres
        {
            get;
            set;
        }

        double DeltaZMetres
        {
            get;
            set;
        }

        /// <summary>
        /// Projection constants: the scale factor, false easting and false northing offsets, and
        /// angles in radians rather than degrees, so a 31 degree meridian is stored as about
        /// 0.5411.
        /// </summary>
        double CentralScaleFactor
        {
            get;
            set;
        }

        double FalseEast
        {
            get;
            set;
        }

        double FalseNorth
        {
            get;
            set;
        }

        double CentralMeridianRad
        {
            get;
            set;
        }

        double LatOriginRad
        {
            get;
            set;
        }

        /// <summary>
        /// Two control points, each with an easting and northing in the from-grid and matching
        /// values in the to-grid.
        /// </summary>
        double FromGridPt1East
        {
            get;
            set;
        }

        double FromGridPt1North
        {
            get;
            set;
        }

        double FromGridPt2East
        {
            get;
            set;
        }

        double FromGridPt2North
        {
            get;
            set;
        }

        double ToGridPt1East
        {
            get;
            set;
        }

        double ToGridPt1North
        {
            get;
            set;
        }

        double ToGridPt2East
        {
            get;
            set;
        }

        double ToGridPt2North
        {
            get;
            set;
        }

        double HeightAdjustment
        {
            get;
            set;
        }

        string ToGridSystem
        {
            get;
            set;
        }

        string FromGridSystem
        {
            get;
            set;
        }

        string GridTransformationName
        {
            get;
            set;
        }

        IGridTransformationConstants.TransformationType TransformationType
        {
            get;
            set;
        }

        bool Initialise(out string errorMessage);
        /// <summary>
        /// convObject is passed by ref, so an implementation may replace the caller's object
        /// reference and not just change its fields.
        /// </summary>
        bool ConvertGridCoordinates(ref IGridTransformationConversionObject convObject, out string errorMessage);
    }
}
