namespace Lanbedex.Dralelix.Common
{
  /// <summary>
  /// Integer codes for flags and data types as stored in the database. Changing a value breaks data
  /// that has already been stored.
  /// </summary>
  public class DatabaseCommonConstants
  {
    /// <summary>
    /// 0
    /// </summary>
    public const int DB_FALSE = 0;

    /// <summary>
    /// 1
    /// </summary>
    public const int DB_TRUE = 1;

    /// <summary>
    /// 0
    /// </summary>
    public const int DB_DATATYPE_TEXT = 0;

    /// <summary>
    /// 1
    /// </summary>
    public const int DB_DATATYPE_NUMERIC = 1;

    /// <summary>
    /// 2
    /// </summary>
    public const int DB_DATATYPE_POINT3D = 2;

    /// <summary>
    /// 3
    /// </summary>
    public const int DB_DATATYPE_COLOUR = 3;

      /// <summary>
      /// 4
      /// </summary>
      public const int DB_DATATYPE_DATE = 4;

      ///<summary>
      ///5
      ///</summary>
      public const int DB_DATATYPE_ACTLISTNAME = 5;

      /// <summary>
      /// 6
      /// </summary>
      public const int DB_DATATYPE_IMAGE = 6;

      /// <summary>
      /// A marker string used for missing text values.
      /// </summary>
      public const string NULL_TEXT = "--?--";
    }
}
