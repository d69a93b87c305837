/*
 * Queries for a property sheet over a time range that defaults to unbounded, from MinValue to
 * MaxValue, and holds its result as an ArrayList.
 */
using System;
using System.Collections;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
  [Serializable]
  public class BusinessObjectQueryPropertySheet : BusinessObjectQuery
  {
    public BusinessObjectQueryPropertySheet()
    {
      this.m_queryType = BusinessObjectQueryType.propertySheet;
    }

    protected override void SetDefaultValues()
    {
      this.SetParameter(BusinessObjectQueryParameters.startDateTime, DateTime.MinValue);
      this.SetParameter(BusinessObjectQueryParameters.endDateTime, DateTime.MaxValue);
    }

    /// <summary>
    /// The cast only tests the type: null passes and is stored, while anything other than an
    /// ArrayList throws InvalidQueryResultType.
    /// </summary>
    public override void SetResult(object result)
    {
      try
      {
        ArrayList arrayList = (ArrayList) result;
      }
      catch (InvalidCastException)
      {
        throw new InvalidQueryResultType();
      }
      this.m_queryResult = result;
    }

    /// <summary>
    /// Never returns null: an unset or null result becomes a new empty ArrayList.
    /// </summary>
    public override void GetResult(ref ArrayList result)
    {
      try
      {
        if (this.m_queryResult == null)
          result = new ArrayList();
        else
          result = (ArrayList) this.m_queryResult;
      }
      catch (InvalidCastException)
      {
        throw new InvalidQueryResultType();
      }
    }
  }
}
