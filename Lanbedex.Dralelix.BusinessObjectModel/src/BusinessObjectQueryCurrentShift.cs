/*
 * Queries for the current shift, defaulting to the current time, code-description output and a
 * roster name parameter. It accepts only a CodeDescriptionPair result and returns it, or null when
 * none was set.
 */
using System;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
  [Serializable]
  public class BusinessObjectQueryCurrentShift : BusinessObjectQuery
  {
    public BusinessObjectQueryCurrentShift()
    {
      this.m_queryType = BusinessObjectQueryType.shift;
      this.m_queryResultDataType = BusinessModelDataTypeEnum.text;
    }

    protected override void SetDefaultValues()
    {
      this.SetParameter(BusinessObjectQueryParameters.queryDateTime, DateTime.Now);
      this.SetParameter(BusinessObjectQueryParameters.queryReturnFormat, BusinessObjectQueryReturnFormat.codeDescription);
      this.SetParameter(BusinessObjectQueryParameters.rosterName, "");
    }

    /// <summary>
    /// A null result fails the type test and throws as well.
    /// </summary>
    public override void SetResult(object result)
    {
      if (result is CodeDescriptionPair)
      {
        this.m_queryResult = result;
      }
      else
      {
        throw new InvalidQueryResultType();
      }
    }

    /// <summary>
    /// A stored value of any other type throws InvalidQueryResultType.
    /// </summary>
    public override void GetResult(ref CodeDescriptionPair result)
    {
      if (this.m_queryResult == null)
        result = null;
      else if (this.m_queryResult is CodeDescriptionPair)
      {
        result = this.m_queryResult as CodeDescriptionPair;
      }
      else
      {
        throw new InvalidQueryResultType();
      }
    }

    /// <summary>
    /// Reads the rosterName parameter as a char, giving 'P' when GetParameter reports failure.
    /// </summary>
    public char RosterName
    {
      get
      {
        char result = 'P';
        if (!this.GetParameter(BusinessObjectQueryParameters.rosterName, ref result))
          result = 'P';
        return result;
      }
    }
  }
}
