namespace Lanbedex.Dralelix.Common.Database
{
    /// <summary>
    /// Required constants for database read/write operations.
    /// </summary>
    public class DatabaseConstants
    {
        /// <summary>
        /// Signifies false in a database boolean field.
        /// </summary>
        public const int DB_FALSE = 0;

        /// <summary>
        /// Signifies true in a database boolean field.
        /// </summary>
        public const int DB_TRUE = 1;

        /// <summary>
        /// Sets the Index which is used in the column by using extended properties
        /// </summary>
        public const string INDEX = "Index";
    }
}
