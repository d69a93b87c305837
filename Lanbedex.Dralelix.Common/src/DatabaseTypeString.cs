/*
 * Maps logical column kinds to .NET type names, for use with Type.GetType. BOOLEAN maps to a
 * 16-bit integer, and BLOB and IMAGE share the byte-array type.
 */
using System;

namespace Lanbedex.Dralelix.Common
{
    public class DatabaseTypeString
    {
      public const string INTEGER = "System.Int32";
      public const string LONG = "System.Int64";
      public const string TEXT = "System.String";
      public const string CHAR = "System.Char";
      public const string DATE = "System.DateTime";
      public const string BOOLEAN = "System.Int16";
      public const string FLOAT = "System.Double";
      public const string BLOB = "System.Byte[]";
      public const string IMAGE = "System.Byte[]";
      public const string OBJECT = "System.Object";
    }
}
