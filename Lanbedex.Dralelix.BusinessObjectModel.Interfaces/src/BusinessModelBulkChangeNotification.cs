/*
 * Merges many change notifications into one combined record: the earliest start and latest end of
 * their change windows, the bitwise union of their changed data-element flags, each event key in
 * arrival order, and a list of distinct values for each parameter name. Callers feed notifications
 * through AddNotification, then read the accumulated range, flags and parameter values. Event keys
 * and parameter values are guarded by locks on their own collections, while the dates and flags
 * are updated without a lock. Exceptions raised while adding or reading are passed to
 * MMDebug.Assert instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// This class represents a request to make changes to the business object model. It contains the range of dates that are requested to be modified as well as the method for modifying the object model
    /// </summary>
    public class BusinessModelBulkChangeNotification
    {
       
        // Copy of change request data
        private DateTime m_startDate;
        private DateTime m_endDate;
        private Dictionary<BusinessModelChangeNotification.ParameterName, List<object>> m_parameterValues;
        /// <summary>
        /// Holds the enum's zero value, meaning no flags, until the first notification ORs its
        /// flags in.
        /// </summary>
        private Common.BusinessModelDataElement m_changedDataElements;
        private List<Int64> m_eventKeys;


        public BusinessModelBulkChangeNotification()
        {
            m_eventKeys = new List<long>();
            // Starting at the extreme opposite values lets the first notification's dates replace
            // both; with no notifications added, MinDateTime is later than MaxDateTime.
            m_startDate = DateTime.MaxValue;
            m_endDate = DateTime.MinValue;
            m_parameterValues = new Dictionary<BusinessModelChangeNotification.ParameterName, List<object>>();
        }

        public void AddNotification(BusinessModelChangeNotification notification)
        {
            try
            {
                // Start Date
                if (notification.ChangeWindowStartDateTime < m_startDate)
                {
                    m_startDate = notification.ChangeWindowStartDateTime;
                }

                // End Date
                if (notification.ChangeWindowEndDateTime > m_endDate)
                {
                    m_endDate = notification.ChangeWindowEndDateTime;
                }

                // Data Element Changes
                m_changedDataElements |= notification.ChangedDataElements;

                // Event Keys
                lock (m_eventKeys)
                {
                    m_eventKeys.Add(notification.EventKey);
                }

                Dictionary<BusinessModelChangeNotification.ParameterName, object > parameterDictionary;
                // The notification fills a dictionary that holds one value per parameter name.
                notification.GetParameterArray(out parameterDictionary);
                lock (m_parameterValues)         
                { 
                    foreach(KeyValuePair <BusinessModelChangeNotification.ParameterName, object > kvp in parameterDictionary)
                    {
                        if (!m_parameterValues.ContainsKey(kvp.Key))
                        {    
                            m_parameterValues.Add(kvp.Key, new List<object>());
                        }

                        // Contains compares with Equals, so a value repeated across notifications
                        // is stored once; for example, two notifications that both carry 5 for the
                        // same name leave the list as [5].
                        if (!m_parameterValues[kvp.Key].Contains(kvp.Value))
                        {
                            m_parameterValues[kvp.Key].Add(kvp.Value);
                        }
                    }
                }  
            }
            catch (Exception ex)
            {
                // Steps completed before the exception, such as date and flag updates, stay in
                // place.
                MMDebug.Assert(false, ex.ToString());
            }
        }

        public DateTime MinDateTime
        {
            get
            {
                return m_startDate;
            }
        }

        public DateTime MaxDateTime
        {
            get
            {
                return m_endDate;
            }
        }

        public bool HasDataElementChanged(Common.BusinessModelDataElement changedElement)
        {
            //  invalidate everything means invalidate everything
            if (changedElement == Common.BusinessModelDataElement.InvalidateEverythingBusinessModelDataElement)
            {
                return true;
            }

            // must affect field 
            return ((m_changedDataElements & changedElement) > 0);
        }

        public bool HasOnlyThisDataElementChanged(Common.BusinessModelDataElement changedElement)
        {
            // Requires an exact match; for example, accumulated flags A|B with a query of A
            // returns false.
            return m_changedDataElements == changedElement;
        }
        
        public void GetParameterArray(BusinessModelChangeNotification.ParameterName parameter, out List<object> valueArray)
        {
            valueArray = null;
            try
            {
                lock (m_parameterValues)
                {
                    if (m_parameterValues.ContainsKey(parameter))
                    {
                        // The caller gets a copy, so changing it does not alter the stored values.
                        valueArray = new List<object> (m_parameterValues[parameter]);
                    }
                }
                if (valueArray == null)
                {
                    // A parameter name that was never added yields an empty list.
                    valueArray = new List<object>();
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
            }
        }

        /// <summary>
        /// returns a string representation of all evnt keys past through this notification, for debug purposes only.
        /// </summary>
        public string EventKeyString
        {
            get 
            {
                string retVal = "";
                lock (m_eventKeys)
                {
                    foreach (Int64 eventKey in m_eventKeys)
                    {
                        // The separator is added only before the second and later keys, so keys 3
                        // and 7 give "3, 7", and no keys give an empty string.
                        if (retVal != "")
                        {
                            retVal += ", ";
                        }
                        retVal += eventKey.ToString();
                    }
                }
                return retVal; 
            }
        }
    
    }
}
