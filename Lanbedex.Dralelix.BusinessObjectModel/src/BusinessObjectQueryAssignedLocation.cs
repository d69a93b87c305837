/*
 * Queries for an assigned location. The result is a business object reader, kept either as the
 * object itself or reduced to a code, description and abbreviation pair, depending on the return
 * format parameter. SetResult stores the result in the chosen shape and the matching GetResult
 * overload reads it back, throwing InvalidQueryResultType on a mismatch.
 */
using System;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
  [Serializable]
  public class BusinessObjectQueryAssignedLocation : BusinessObjectQuery
  {
    public BusinessObjectQueryAssignedLocation()
    {
      this.m_queryType = BusinessObjectQueryType.location;
      this.m_queryResultDataType = BusinessModelDataTypeEnum.businessObject;
    }

    protected override void SetDefaultValues()
    {
      this.SetParameter(BusinessObjectQueryParameters.queryDateTime, DateTime.MaxValue);
      this.SetParameter(BusinessObjectQueryParameters.queryReturnFormat, BusinessObjectQueryReturnFormat.businessObject);
    }
    /// <summary>
    /// The result data type follows the format even when the result is null. A reader with a format
    /// other than the two handled leaves the previous result in place, and any non-reader throws.
    /// </summary>
    public override void SetResult(object result)
    {
      if (QueryResultFormat == BusinessObjectQueryReturnFormat.businessObject)
      {
        this.m_queryResultDataType = BusinessModelDataTypeEnum.businessObject;
      }
      else
      {
        this.m_queryResultDataType = BusinessModelDataTypeEnum.text;
      }

      if (result == null)
      {
        m_queryResult = null;
      }
      else
      {
        if (result is IBusinessObjectReader)
        {
          if (QueryResultFormat == BusinessObjectQueryReturnFormat.businessObject)
          {
            m_queryResult = result;
          }
          else if (QueryResultFormat == BusinessObjectQueryReturnFormat.codeDescription)
          {
            m_queryResult = new CodeDescriptionPair((result as IBusinessObjectReader).Code, (result as IBusinessObjectReader).Description, (result as IBusinessObjectReader).Abbreviation);
          }
        }
        else
        {
          throw new InvalidQueryResultType();
        }
      }
    }
    /// <summary>
    /// Returns the stored object, possibly null, only in business object format; other formats
    /// throw. If the format changed after a pair was stored, the cast throws InvalidCastException
    /// instead.
    /// </summary>
    public override void GetResult(ref IBusinessObjectReader result)
    {
      if (QueryResultFormat == BusinessObjectQueryReturnFormat.businessObject)
      {
        if (result != null || result == null)
        {
          result = (IBusinessObjectReader) m_queryResult;
          return;
        }
      }

      throw new InvalidQueryResultType();
    }

    /// <summary>
    /// Throws when a business object rather than a pair is stored.
    /// </summary>
    public override void GetResult(ref CodeDescriptionPair result)
    {
      if (this.m_queryResult == null)
        result = null;
      else if (this.m_queryResult is CodeDescriptionPair)
        result = this.m_queryResult as CodeDescriptionPair;
      else
        throw new InvalidQueryResultType();
    }
  }
}
