/*
 * Exception type with no members of its own beyond those of Exception.
 */
using System;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
  public class NotSupportedByLightweightBusinessModel : Exception
  {
  }
}
