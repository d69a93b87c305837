namespace Lanbedex.Dralelix.Common.Database
{
    /// <summary>
    /// Degree of difference between two table structures.
    /// </summary>
    public enum TableDifference
    {
        /// <summary>
        /// The tables are structured the same.
        /// </summary>
        noDifference = 0,

        /// <summary>
        /// Only the field sizes differ.
        /// </summary>
        fieldSizeDifferOnly = 1,

        /// <summary>
        /// The tables are structured differently.
        /// </summary>
        structuredDifferently = 2
    }
}
