/*
 * Supplies the table names, column names and integer codes that the grid transformation reference
 * group uses to store its data. GetTableName builds a table name by adding a per-table suffix to a
 * shared prefix. GetTransformationValue and GetTransformationType convert between the
 * TransformationType enum and its stored integer, in opposite directions. Each of the two
 * converters traces an error and throws for any value it has no case for, so the two switches must
 * be kept in step.
 */
using System;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.ReferenceGroup.GridTransformationGroup
{
    class GridTransformationConstants
    {
        #region Constants

        /// <summary>
        /// The suffix that GetTableName appends for the gridTransformation table, giving
        /// "RD_GRIDTRANSFORMATION_GridTransformation".
        /// </summary>
        public const string GRID_TRANSFORMATION_TYPE = "GridTransformation";

        /// <summary>
        /// Delimiter for 2 commn point grid transformation
        /// </summary>
        internal const int TWO_COMMON_POINTS = 3;
        /// <summary>
        /// Bearing Coordinate Scale
        /// </summary>
        internal const int BEARING_COORDINATE_SCALE = 2;


        /// <summary>
        /// Selects a table for GetTableName; metadataTable is 0 and gridTransformation is 1. The
        /// serialiser lists them in that order when it builds its query and delete statements.
        /// </summary>
        public enum GridTransformationGroupTable : int { metadataTable = 0, gridTransformation };

        

        /// <summary>
        /// Column names of the main table. Each string is identical to a literal that
        /// CreateMainTable and the default insert statement use, so renaming a column means
        /// changing those literals as well, with the spelling kept exactly as written.
        /// </summary>
        public const string GRID_FIELDNAME_TRANSFORM_NAME = "TransformationName";
        public const string GRID_FIELDNAME_VERSION = "ReferenceGroupVersion";
        public const string GRID_FIELDNAME_SYSTEM_FROM = "PositionSystemFrom";
        public const string GRID_FIELDNAME_SYSTEM_TO = "PositionSystemTo";
        public const string GRID_FIELDNAME_MAJOR_SEMI = "MajorSemiAxisMetre";
        public const string GRID_FIELDNAME_FLATTENING = "Flattening";
        public const string GRID_FIELDNAME_DELTA_X = "DeltaXMetres";
        public const string GRID_FIELDNAME_DELTA_Y = "DeltaYMetres";
        public const string GRID_FIELDNAME_DELTA_Z = "DeletaZMetres";
        public const string GRID_FIELDNAME_CENTRAL_SCALE = "CentralScaleFactor";
        public const string GRID_FIELDNAME_FALSE_EAST = "FalseEast";
        public const string GRID_FIELDNAME_FALSE_NORTH = "FalseNorth";
        public const string GRID_FIELDNAME_CENTRAL_MEDIAN = "CentralMedianRad";
        public const string GRID_FIELDNAME_LAT_ORIGIN = "LatOriginRad";
        public const string GRID_FIELDNAME_FROM_GRID1_EAST = "FromGridPt1East";
        public const string GRID_FIELDNAME_FROM_GRID1_NORTH = "FromGridPt1North";
        public const string GRID_FIELDNAME_FROM_GRID2_EAST = "FromGridPt2East";
        public const string GRID_FIELDNAME_FROM_GRID2_NORTH = "FromGridPt2North";
        public const string GRID_FIELDNAME_TO_GRID1_EAST = "ToGridPt1East";
        public const string GRID_FIELDNAME_TO_GRID1_NORTH = "ToGridPt1North";
        public const string GRID_FIELDNAME_TO_GRID2_EAST = "ToGridPt2East";
        public const string GRID_FIELDNAME_To_GRID2_NORTH = "ToGridPt2North";

        public const string GRID_FIELDNAME_HEIGHT_ADJUST = "HeightAdjustment";
        public const string GRID_FIELDNAME_TRANSFORMATION_TYPE = "TransformationType";


        //metadata fieldnames
        public const string METDATA_FIELDNAME_LASTUPDATEDATETIME = "LastUpdateDateTime";
        /// <summary>
        /// Column names of the metadata table, identical to the literals that CreateMetaDataTable
        /// uses for its columns.
        /// </summary>
        public const string METDATA_FIELDNAME_CREATEDATETIME = "CreateDateTime";
        public const string METDATA_FIELDNAME_LASTUPDATEUSER = "LasUpdateUser";
        public const string METDATA_FIELDNAME_LASTUPDATEMACHINE = "LastUpdateMachine";

        /// <summary>
        /// The same "PK_" literal that the serialiser puts before a table name to name that table's
        /// primary key constraint.
        /// </summary>
        public const string PRIMARY_KEY_PREFIX = "PK_";
        #endregion Constants

        public static string GetTableName(GridTransformationGroupTable tableType)
        {

            // Example: gridTransformation gives "RD_GRIDTRANSFORMATION_GridTransformation" and
            // metadataTable gives "RD_GRIDTRANSFORMATION_MetaData". An enum value outside the two
            // cases matches nothing, so only the prefix is returned.
            string returnValue = "";
            returnValue = "RD_GRIDTRANSFORMATION_";

            switch (tableType)
            {
                case GridTransformationGroupTable.gridTransformation:
                    returnValue += GRID_TRANSFORMATION_TYPE;
                    break;
                case GridTransformationGroupTable.metadataTable:
                    returnValue += "MetaData";
                    break;

            }



            return returnValue;
        }

        /// <summary>
        /// Gets the transformation value.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static int GetTransformationValue(IGridTransformationConstants.TransformationType type)
        {
            // The -1 never reaches a caller, because the only case sets 0 and the default throws.
            int returnValue = -1;

            switch (type)
            {

                // GPSLLToLocalLL is stored as 0, and GetTransformationType must map it back the same
                // way.
                case IGridTransformationConstants.TransformationType.GPSLLToLocalLL:
                    returnValue = 0;
                    break;

                // Every enum member other than GPSLLToLocalLL ends here. A new transformation type
                // needs a case here and a matching case in GetTransformationType.
                default:
                    // unmapped value, drop a trace level error and raise an exception
                    string theErr = "Unmapped IGridTransformationConstants.TransformType passed in. Type " + type.ToString();
                    MMTrace.TraceError(theErr);
                    throw new Exception(theErr);
            }


            return returnValue;
        }

        /// <summary>
        /// Gets the type of the transformation.
        /// </summary>
        /// <param name="typeValue">The type value.</param>
        /// <returns></returns>
        public static IGridTransformationConstants.TransformationType GetTransformationType(int typeValue)
        {
            // This starting value is not a fallback: case 0 assigns it and every other input
            // throws.
            IGridTransformationConstants.TransformationType returnValue = IGridTransformationConstants.TransformationType.GPSLLToLocalLL;

            switch (typeValue)
            {

                case 0:
                    returnValue = IGridTransformationConstants.TransformationType.GPSLLToLocalLL;
                    break;

                // Any integer other than 0, such as -1, is traced through MMTrace.TraceError and
                // then raised as a plain Exception with the same message.
                default:
                    // unmapped value, drop a trace level error and raise an exception
                    string theErr = "Unmapped IGridTransformationConstants.TransformType value passed in. Type value " + typeValue.ToString();
                    MMTrace.TraceError(theErr);
                    throw new Exception(theErr);
            }


            return returnValue;
        }
    }
}
