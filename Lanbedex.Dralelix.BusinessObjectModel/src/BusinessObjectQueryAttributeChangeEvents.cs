using System;
using System.Collections;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// This class is the query type for BOM queries to get the attribute changes on a group of business
    /// objects for a given time interval
    /// </summary>
    [Serializable]
    public class BusinessObjectQueryAttributeChangeEvents : BusinessObjectQuery
    {
        /// <summary>
        /// The constructor
        /// </summary>
        public BusinessObjectQueryAttributeChangeEvents()
        {
            this.m_queryType = BusinessObjectQueryType.attributeChangeEvents;
        }

        /// <summary>
        /// implements super SetDefaultValues
        /// </summary>
        protected override void SetDefaultValues()
        {
            // The list of objects to query is stored under the QUERY_RESULT_LIST parameter key, so
            // the default is an empty list of objects.
            this.SetParameter(BusinessObjectQueryParameters.listOfBusinessObjectReaders, new ArrayList());
        }

        /// <summary>
        /// get set for the list of business object owners to retrieve events
        /// </summary>
        public List<IBusinessObjectReader> BusinessObjectsToQuery
        {
            get
            {
                // Entries that are not IBusinessObjectReader are silently dropped, and the
                // returned list is a new copy each time.
                ArrayList array = new ArrayList();
                this.GetParameter(BusinessObjectQueryParameters.listOfBusinessObjectReaders, ref array);

                List<IBusinessObjectReader> resultList = new List<IBusinessObjectReader>();
                foreach (object item in array)
                {
                    if (item is IBusinessObjectReader)
                    {
                        resultList.Add(item as IBusinessObjectReader);
                    }
                }

                return resultList;
            }
            set
            {
                // The ArrayList constructor throws on a null value, so callers must pass a list,
                // which may be empty.
                ArrayList array = new ArrayList(value);
                this.SetParameter(BusinessObjectQueryParameters.listOfBusinessObjectReaders, array);
            }
        }

        /// <summary>
        /// implements super SetResult(object)
        /// </summary>
        /// <exception cref="Lanbedex.Dralelix.BusinessObjectModel.Interfaces.InvalidQueryResultType">If result is not an AttributeChangeEvents</exception>
        public override void SetResult(object result)
        {
            // A null result is rejected along with results of any other type.
            if (result is AttributeChangeEvents)
            {
                this.m_queryResult = result;
            }
            else
            {
                throw new InvalidQueryResultType();
            }
        }

        /// <summary>
        /// implements super GetResult(out AttributeChangeEvents)
        /// </summary>
        /// <param name="result">out returns the results of the query</param>
        /// <exception cref="Lanbedex.Dralelix.BusinessObjectModel.Interfaces.InvalidQueryResultType">Thrown when there is no result available</exception>
        public override void GetResult(out AttributeChangeEvents result)
        {
            // An unset result, or one of the wrong type, throws rather than returning null.
            result = this.m_queryResult as AttributeChangeEvents;
            if (result == null)
            {
                throw new InvalidQueryResultType();
            }
        }

    }
}
