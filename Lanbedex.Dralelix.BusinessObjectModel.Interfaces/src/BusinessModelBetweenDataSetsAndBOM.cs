using System;

using System.Collections;



using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

using Lanbedex.Dralelix.Common;



namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>

    /// Represents a location measure recorded at some point in time 

    /// (that does not depend upon movement or equipment usage)

    /// </summary>

    public class LocationMeasureTransaction
    {
        /// <summary>

        /// Constructor

        /// </summary>

        public LocationMeasureTransaction()

        {

        }



        /// <summary>

        /// Thew unique shift identifier 

        /// (Required to identify the shift instance against the measure)

        /// </summary>

        public string ShKey

        {

            get

            {

                return m_shKey;

            }

            set

            {

                m_shKey = value;

            }

        }



        /// <summary>

        /// The date and time this transaction occurred

        /// </summary>

        public DateTime EventDateTime

        {

            get

            {

                return m_eventDateTime;

            }

            set

            {

                m_eventDateTime = value;

            }

        }



        /// <summary>

        /// The location that this measure if for.

        /// </summary>

        public string Location

        {

            get

            {

                return m_locationCode;

            }

            set

            {

                m_locationCode = value;

            }

        }



        /// <summary>

        /// The measure code that identifies the measure of interest

        /// </summary>

        public string MeasureCode

        {

            get { return m_measureCode; }

            set { m_measureCode = value; }

        }



        /// <summary>

        /// The value of the measure of interest

        /// </summary>

        public double MeasureValue

        {

            get { return m_measureValue; }

            set { m_measureValue = value; }

        }



        /// <summary>

        /// The business object (Equipment, Operator etc.) the measure is associated with

        /// </summary>

        public string OriginatingBusinessObject

        {

            get { return m_originatingBusinessObjectCode; }

            set { m_originatingBusinessObjectCode = value; }

        }



        /// <summary>
        /// Every field starts at its default: null strings, DateTime.MinValue and a measure value
        /// of zero, until a caller sets them.
        /// </summary>
        private string m_shKey;

        private DateTime m_eventDateTime;

        private string m_locationCode;

        private string m_measureCode;

        private double m_measureValue;

        private string m_originatingBusinessObjectCode;

    }





    /// <summary>

    /// Exception class used to indicate a duplicate key is attempted 

    /// to be entered into a bulk query object

    /// </summary>

    public class DuplicateQueryObjectKey : Exception { }



    /// <summary>

    /// Represents a bulk query to be processed.  Allows multiple queries to be sent

    /// to the IBusinessModelQueryHandler to be processed and returned, typically 

    /// for large data loads.

    /// </summary>

    public class BusinessObjectBulkQuery

    {

        /// <summary>

        /// Constructor

        /// </summary>

        public BusinessObjectBulkQuery()

        {

            // Both tables are checked for a key clash on every add, so a key may appear in only
            // one of them.
            m_businessModelQueries = new Hashtable();

            m_businessObjectQueries = new Hashtable();

            m_syncLock = new object();

        }



        /// <summary>

        /// Adds a query object to the bulk query (to be returned by IBusinessModelQueryHandler.ProcessBulkQuery())

        /// The uniqueKey value(s) is used to identify the object in the bulk query list.  IT MUST BE UNIQUE.

        /// </summary>

        /// <param name="query">The actual query object </param>

        /// <param name="uniqueKey">The unique key associated with the query object</param>

        public void AddQueryObject(BusinessObjectQuery query, object uniqueKey)

        {

            // The duplicate check and the insert run under one lock, so two threads cannot both
            // pass the check with the same key.
            lock (m_syncLock)

            {

                //Check the key doesn't already exist

                if (m_businessModelQueries.ContainsKey(uniqueKey) ||

                    m_businessObjectQueries.ContainsKey(uniqueKey))

                {

                    //Throw duplicate key

                    throw new DuplicateQueryObjectKey();

                }

                // The plain query is stored directly, while the overload below wraps it in a
                // mapper, so stored values can be either type.
                m_businessModelQueries.Add(uniqueKey, query);

            }

        }



        /// <summary>

        /// Adds a query object to the bulk query (to be returned by IBusinessModelQueryHandler.ProcessBulkQuery())

        /// The uniqueKey value(s) is used to identify the object in the bulk query list.  IT MUST BE UNIQUE.

        /// </summary>

        /// <param name="query">The actual query object </param>

        /// <param name="uniqueKey">The unique key associated with the query object</param>

        public void AddQueryObject(BusinessObjectType objectType, string tokenCode, BusinessObjectQuery query, object uniqueKey)

        {

            // Keys are compared with the Hashtable's equality rules, so two distinct objects that
            // are Equal count as duplicates. A null key throws from ContainsKey before any check.
            lock (m_syncLock)

            {

                //Check the key doesn't already exist

                if (m_businessModelQueries.ContainsKey(uniqueKey) ||

                    m_businessObjectQueries.ContainsKey(uniqueKey))

                {

                    //Throw duplicate key

                    throw new DuplicateQueryObjectKey();

                }



                // The wrapper keeps the business object type and token code next to the query, so
                // results can be linked back to that object.
                BusinessObjectQueryMapper queryMapper = new BusinessObjectQueryMapper(objectType, tokenCode, query);

                m_businessModelQueries.Add(uniqueKey, queryMapper);

            }

        }



        /// <summary>

        /// Clear's all query objects

        /// </summary>

        public void ClearAllQueryObjects()

        {

            // The clears take the same lock as the adds, so they cannot run alongside an add.
            lock (m_syncLock)
            {
                m_businessModelQueries.Clear();

                m_businessObjectQueries.Clear();
            }

        }



        //Class to create object mapping information for the query object (b.o type and business object code)

        internal class BusinessObjectQueryMapper

        {

            /// <summary>
            /// This holds type, code and query with no public accessors, so only this class can see
            /// the stored values.
            /// </summary>
            public BusinessObjectQueryMapper(BusinessObjectType objectType, string objectCode, BusinessObjectQuery query)

            {

                m_objectType = objectType;

                m_businessObjectCode = objectCode;

                m_queryObject = query;

            }



            private BusinessObjectType m_objectType;

            private string m_businessObjectCode;

            private BusinessObjectQuery m_queryObject;

        }



        private Hashtable m_businessModelQueries;

        private Hashtable m_businessObjectQueries;

        private object m_syncLock;

    }

}
