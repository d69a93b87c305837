/*
 * Declares three exception types that derive from Exception, each with only a parameterless
 * constructor, so instances carry no custom message or inner exception.
 */
using System;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    public class InvalidBusinessObjectQueryType : Exception
    {
        public InvalidBusinessObjectQueryType()
        {

        }
    }


    public class InvalidQueryResultType : Exception
    {
        public InvalidQueryResultType()
        {
        }
    }

    public class InvalidQueryParameterType : Exception
    {
        public InvalidQueryParameterType()
        {
        }
    }
}
