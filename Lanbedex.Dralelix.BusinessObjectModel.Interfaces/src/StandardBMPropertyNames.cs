namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// This class defines the statically availabile property names which are generic accross
    /// all of the different BO types, each individual BO type has an addition defintion file
    /// full of more specific propertyt names.
    /// </summary>
    public class StandardBMPropertyNames
    {
        // Equipment / Location business object property names.
        /// <summary>
        /// The current equipment - business object property name.
        /// </summary>
        public const string BO_CODE = "CODE";

        /// <summary>
        /// The equipment description - business object property name.
        /// </summary>
        public const string BO_DESCRIPTION = "DESCRIPTION";

        /// <summary>
        /// The equipment abbreviation - business object property name.
        /// </summary>
        public const string BO_ABBREVIATION = "ABBREVIATION";

        /// <summary>
        /// Equipment location - business object property name.
        /// </summary>
        public const string BO_LOCATION = "LOCATION";

        /// <summary>
        /// Primary Operator - business object property name.
        /// </summary>
        public const string BO_PRIMARYOPERATOR = "PRIMARYOPERATOR";

        /// <summary>
        /// Operators - business object property name.
        /// </summary>
        public const string BO_OPERATORS = "OPERATORS";

        /// <summary>
        /// Primary Status - business object property name.
        /// </summary>
        public const string BO_PRIMARYSTATUS   = "PRIMARYSTATUS";

        /// <summary>
        /// Primary Status type - business object property name.
        /// </summary>
        public const string BO_PRIMARYSTATUSTYPE = "PRIMARYSTATUSTYPE";

        /// <summary>
        /// equipment primary status group - business object property name
        /// </summary>
        public const string BO_PRIMARYSTATUSGROUP = "PRIMARYSTATUSGROUP";

        /// <summary>
        /// equipment primary status category - business object property name
        /// </summary>
        public const string BO_PRIMARYSTATUSCATEGORY = "PRIMARYSTATUSCATEGORY";

        /// <summary>
        /// Material - business object property name.
        /// </summary>
        public const string BO_MATERIAL = "MATERIAL";

        /// <summary>
        /// Role - business object property name.
        /// </summary>
        public const string BO_ROLE = "ROLE";

        /// <summary>
        /// Cycle status - business object property name.
        /// </summary>
        public const string BO_CYCLESTATUS = "CYCLESTATUS";


        /// <summary>
        /// This is the BO list of the allocated equipments string.
        /// </summary>
        public const string BO_ALLOCATEDEQUIPMENT = "ALLOCATEDEQUIPMENT";
    }
}
