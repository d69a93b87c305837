/*
 * Holds an enquiry sent to a publisher: an enquiry type plus a dictionary of parameters keyed by
 * EnquiryParameters. SetParameter stores values, turning lists of position readings, planned
 * allocation tasks and SIC tasks into arrays. The GetParameter overloads read them back,
 * rebuilding lists from those arrays or converting scalars, and fall back to a default when a key
 * is absent. ValidateParametersExist checks the keys each supported type needs.
 * SerialiseInternalData and DeSerialiseInternalData write and read the type name and then the
 * parameters, using a counted keyed layout for short interval control task enquiries and two
 * parallel arrays for every other type, so the two methods must change together.
 */
using System;
using System.Collections.Generic;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// this is the subscriber enquiry class - a class that can be sent to a publisher to request information or request that the
    /// publisher takes action.  It is designed to cover a variety of tasks without needing to implement new services 
    /// or new message classes and methods.
    /// 
    /// a couple of tasks that would be implemented by this are publishers enquiring:
    /// 1) of business model subscribers for additional business model information (such as equipment relations).
    /// </summary>
    public class BusinessModelEnquiry
    {
        /// <summary>
        /// Starts as unknown; DeSerialiseInternalData overwrites it from the stream.
        /// </summary>
        private EnquiryType m_enquiryType;
        /// <summary>
        /// SetParameter and every GetParameter overload lock on this dictionary itself while
        /// touching it.
        /// </summary>
        private Dictionary<EnquiryParameters, Object> m_parameters;
        /// <summary>
        /// Shared by all enquiries; created on first use by EnquiryFactory.
        /// </summary>
        private static BusinessModelEnquiryFactory m_enquiryFactory;

        /// <summary>
        /// factory for producing business model enquiries
        /// </summary>
        /// <returns>a business model enquiry factory</returns>
        public static BusinessModelEnquiryFactory EnquiryFactory()
        {
            // The first call creates the factory; later calls return that same instance.
            if (m_enquiryFactory == null)
            {
                m_enquiryFactory = new BusinessModelEnquiryFactory();
            }

            return m_enquiryFactory;
        }


        /// <summary>
        /// default construct of the enquiries (the properties are initialised at contruction)
        /// </summary>
        public BusinessModelEnquiry()
        {
            m_enquiryType = EnquiryType.unknown;
            m_parameters = new Dictionary<EnquiryParameters,object>();
        }

        #region Properties
        /// <summary>
        /// the type of this enquiry
        /// </summary>
        public EnquiryType BusinessModelEnquiryType
        {
            get { return m_enquiryType; }
            set { m_enquiryType = value; }
        }
        #endregion

        /// <summary>
        /// Returns true only when the type is one of the three checked here and every key it needs
        /// is present; values are not inspected, so a key holding null still counts. Any other
        /// type, including unknown, returns false. For example, a requestPlannedPersonnelAllocation
        /// enquiry holding only startPlanDateTime returns false.
        /// </summary>
        public bool ValidateParametersExist()
        {
            // A trace-based truck destination enquiry needs five keys: loading unit, position
            // trace, cutting depth, cutting width and event time.
            if (m_enquiryType == EnquiryType.assignTruckDestinationBasedOnLoadersGPSTrace)
            {
                if ((m_parameters.ContainsKey(EnquiryParameters.loadingUnitCode)) &&
                    (m_parameters.ContainsKey(EnquiryParameters.positionTrace)) &&
                    (m_parameters.ContainsKey(EnquiryParameters.cuttingDepth)) &&
                    (m_parameters.ContainsKey(EnquiryParameters.cuttingWidth)) &&
                    (m_parameters.ContainsKey(EnquiryParameters.eventDateTime)))
                {
                    return true;
                }
            }
            else if(m_enquiryType == EnquiryType.requestPlannedPersonnelAllocation)
            {
                // Planned personnel allocation needs both plan window times.
                if((m_parameters.ContainsKey(EnquiryParameters.startPlanDateTime))&&
                    (m_parameters.ContainsKey(EnquiryParameters.endPlanDateTime)))
                {
                    return true;
                }
            }
            else if (m_enquiryType == EnquiryType.requestShortIntervalControlTasks)
            {
                // Short interval control task requests need the same two plan times; the
                // serialisation methods also depend on these being DateTime values.
                if ((m_parameters.ContainsKey(EnquiryParameters.startPlanDateTime)) &&
                    (m_parameters.ContainsKey(EnquiryParameters.endPlanDateTime)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// set the parameters used for this enquiry
        /// </summary>
        /// <param name="paramType">the type of parameter to set</param>
        /// <param name="paramValue">the parameter value</param>
        public void SetParameter(EnquiryParameters paramType, Object paramValue)
        {
            // Values of any other type, including null, which matches none of the checks below,
            // are stored as given.
            Object saveValue = paramValue;

            try
            {
                // special processing for position reading to serialise them through the bus
                if (paramValue is List<PositionReading>)
                {
                    // List<T>.ToArray copies the elements into a new array, so later changes to
                    // the caller's list do not reach the stored value.
                    List<PositionReading> positionTrace = paramValue as List<PositionReading>;
                    PositionReading[] serialisablePositions = positionTrace.ToArray();
                    saveValue = serialisablePositions;
                }
                else if (paramValue is List<PlannedPersonAllocationTask>)
                {
                    List<PlannedPersonAllocationTask> ppTasks = paramValue as List<PlannedPersonAllocationTask>;
                    PlannedPersonAllocationTask[] serialisableTasks = ppTasks.ToArray();
                    saveValue = serialisableTasks;
                }
                else if (paramValue is DOMESICTaskList)
                {
                    DOMESICTaskList sicTasks = paramValue as DOMESICTaskList;
                    DOMESICTask[] serialisableTasks = sicTasks.ToArray();
                    saveValue = serialisableTasks;
                }
                
                // Setting a key that already exists replaces its value, so each key holds at most
                // one value.
                lock (m_parameters)
                {
                    if (m_parameters.ContainsKey(paramType))
                    {
                        m_parameters[paramType] = saveValue;
                    }
                    else
                    {
                        m_parameters.Add(paramType, saveValue);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void GetParameter(EnquiryParameters paramType, out double paramValue)
        {
            paramValue = 0.0;

            try
            {
                lock (m_parameters)
                {
                    if (m_parameters.ContainsKey(paramType))
                    {
                        try
                        {
                            paramValue = Convert.ToDouble(m_parameters[paramType]);
                        }
                        catch (Exception)
                        {
                            // gulp!
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns DateTime.MinValue when the key is missing or the stored value cannot be
        /// converted, so callers cannot tell that apart from a stored MinValue; Convert.ToDateTime
        /// on a null value also gives MinValue.
        /// </summary>
        public void GetParameter(EnquiryParameters paramType, out DateTime paramValue)
        {
            paramValue = DateTime.MinValue;

            try
            {
                lock (m_parameters)
                {
                    if (m_parameters.ContainsKey(paramType))
                    {
                        try
                        {
                            paramValue = Convert.ToDateTime(m_parameters[paramType]);
                        }
                        catch (Exception)
                        {
                            // gulp!
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns an empty string when the key is missing; any other stored value comes back
        /// through ToString, so a double comes back as text. A key holding null makes ToString
        /// throw, and that exception reaches the caller.
        /// </summary>
        public void GetParameter(EnquiryParameters paramType, out string paramValue)
        {
            paramValue = "";

            try
            {
                lock (m_parameters)
                {
                    if (m_parameters.ContainsKey(paramType))
                    {
                        paramValue = m_parameters[paramType].ToString();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns a new list built from the stored PositionReading array, so editing it does not
        /// change the stored parameter; a missing key gives an empty list. If the key holds
        /// something other than that array, as yields null, GetLength throws and the exception
        /// reaches the caller.
        /// </summary>
        public void GetParameter(EnquiryParameters paramType, out List<PositionReading> paramValue)
        {
            paramValue = new List<PositionReading>();

            try
            {
                lock (m_parameters)
                {
                    if (m_parameters.ContainsKey(paramType))
                    {
                        PositionReading[] serialisedPositions = m_parameters[paramType] as PositionReading[];

                        paramValue = new List<PositionReading>();
                        for (int index = 0; index < serialisedPositions.GetLength(0); index++)
                        {
                            paramValue.Add(serialisedPositions[index]);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Same rebuild as the position overload, for planned allocation tasks stored as an array
        /// by SetParameter.
        /// </summary>
        public void GetParameter(EnquiryParameters paramType, out List<PlannedPersonAllocationTask> paramValue)
        {
            paramValue = new List<PlannedPersonAllocationTask>();

            try
            {
                lock (m_parameters)
                {
                    if (m_parameters.ContainsKey(paramType))
                    {
                        PlannedPersonAllocationTask[] serialisedTasks = m_parameters[paramType] as PlannedPersonAllocationTask[];

                        paramValue = new List<PlannedPersonAllocationTask>();
                        for (int index = 0; index < serialisedTasks.GetLength(0); index++)
                        {
                            paramValue.Add(serialisedTasks[index]);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same rebuild for SIC tasks, which SetParameter and DeSerialiseInternalData both store as
        /// a DOMESICTask array.
        /// </summary>
        public void GetParameter(EnquiryParameters paramType, out DOMESICTaskList paramValue)
        {
            paramValue = new DOMESICTaskList();

            try
            {
                lock (m_parameters)
                {
                    if (m_parameters.ContainsKey(paramType))
                    {
                        DOMESICTask[] serialisedTasks = m_parameters[paramType] as DOMESICTask[];

                        paramValue = new DOMESICTaskList();
                        for (int index = 0; index < serialisedTasks.GetLength(0); index++)
                        {
                            paramValue.Add(serialisedTasks[index]);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// serialise the enquiry data appropriately for delivery to a subscriber
        /// </summary>
        public void SerialiseInternalData(System.Runtime.Serialization.IFormatter parent, System.IO.Stream stream)
        {
            // put the key of the dictionary first - then each value
            parent.Serialize(stream, m_enquiryType.ToString());

            // The reader loops exactly as many times as the count says, so the count must match
            // the entries written by the second loop.
            if(m_enquiryType == EnquiryType.requestShortIntervalControlTasks)
            {
                // more complex serialisation of parameters for security and SIC 
                // The count is of the entries written below: the plan times and a task list.
                int writtenCount = 0;
                // Counts only the two plan times and a sicTaskList key holding a DOMESICTask
                // array; the second loop writes exactly these and skips everything else. Example:
                // start, end, an SIC array and a cuttingDepth entry give a count of 3.
                foreach (KeyValuePair<EnquiryParameters, Object> item in m_parameters)
                {
                    if ((item.Key == EnquiryParameters.startPlanDateTime) || (item.Key == EnquiryParameters.endPlanDateTime)
                        || ((item.Key == EnquiryParameters.sicTaskList) && (item.Value is DOMESICTask[])))
                    {
                        writtenCount++;
                    }
                }
                parent.Serialize(stream, writtenCount);

                foreach (KeyValuePair<EnquiryParameters, Object> item in m_parameters)
                {
                    // the common parameters will just need serialisation
                    if ((item.Key == EnquiryParameters.startPlanDateTime) || (item.Key == EnquiryParameters.endPlanDateTime))
                    {
                        // Written as key then raw value; the reader casts the value straight to
                        // DateTime, so these keys must hold DateTime values.
                        parent.Serialize(stream, item.Key);
                        parent.Serialize(stream, item.Value);
                    }
                    // sic tasks will need to be serialised as part of a serialisation object
                    else if (item.Key == EnquiryParameters.sicTaskList)
                    {
                        // A sicTaskList value of another type gives null here and is skipped,
                        // matching the count taken above.
                        DOMESICTask[] sicTasks = item.Value as DOMESICTask[];

                        if (sicTasks != null)
                        {
                            parent.Serialize(stream, item.Key);
                            // The tasks are wrapped in a list whose SerialiseListOut writes them;
                            // the reader expects the list object and then its records in that
                            // order.
                            DOMESICTaskList serialisedSicTasks = new DOMESICTaskList();
                            serialisedSicTasks.AddRange(sicTasks);
                            serialisedSicTasks.SerialiseListOut(stream, parent);
                        }
                    }
                }

            }// end if SIC tasks serialise
            else
            {
                // default condition (just serialise the dictionary simply
                // serialise the dictionary (as two arrays
                EnquiryParameters[] keys = new EnquiryParameters[m_parameters.Keys.Count];
                // Dictionary Keys and Values enumerate in the same order, so index i in both
                // arrays refers to the same entry.
                m_parameters.Keys.CopyTo(keys, 0);

                Object[] values = new Object[m_parameters.Values.Count];
                m_parameters.Values.CopyTo(values, 0);

                // The formatter must be able to serialise every stored value; storing lists as
                // arrays in SetParameter is done for this.
                parent.Serialize(stream, keys);
                parent.Serialize(stream, values);
            }

        }

        public void DeSerialiseInternalData(System.Runtime.Serialization.IFormatter parent, System.IO.Stream stream)
        {
            // Reads the type name written first; an unknown name makes Enum.Parse throw, and
            // nothing here catches it.
            string enquiryType = parent.Deserialize(stream).ToString();
            m_enquiryType = (EnquiryType)Enum.Parse(typeof(EnquiryType), enquiryType);

            if(m_enquiryType == EnquiryType.requestShortIntervalControlTasks)
            {
                // Each of these iterations reads one key and then its value.
                int parameterCount = (int)parent.Deserialize(stream);

                for (int loop = 0; loop < parameterCount; loop++)
                {
                    Object deSerialisedParam = null;
                    // Any key other than the two plan times is read as an SIC task list, matching
                    // the only three kinds the writer emits.
                    EnquiryParameters parameterKey = (EnquiryParameters)parent.Deserialize(stream);

                    // the common parameters will just need serialisation
                    if ((parameterKey == EnquiryParameters.endPlanDateTime) || (parameterKey == EnquiryParameters.startPlanDateTime))
                    {
                        // Used for both start and end times despite its name.
                        DateTime startTime = (DateTime)parent.Deserialize(stream);
                        deSerialisedParam = startTime;
                    }
                    else
                    {
                        DOMESICTaskList serialisedSicTasks = (DOMESICTaskList)parent.Deserialize(stream);
                        // The tasks follow as their own records, so any the list object carried
                        // are dropped rather than read twice.
                        serialisedSicTasks.Clear();
                        // After the records are read they are copied into an array, so the stored
                        // shape matches what SetParameter stores and what GetParameter(out
                        // DOMESICTaskList) expects.
                        serialisedSicTasks.DeserialiseListIn(stream, parent);

                        DOMESICTask[] sicTasks = new DOMESICTask[serialisedSicTasks.Count];
                        serialisedSicTasks.CopyTo(sicTasks, 0);

                        deSerialisedParam = sicTasks;
                    }

                    // enter it into the key
                    if (m_parameters.ContainsKey(parameterKey))
                    {
                        // Deserialisation merges into the existing dictionary: keys from the
                        // stream overwrite, and keys already present but absent from the stream
                        // are kept.
                        m_parameters[parameterKey] = deSerialisedParam;
                    }
                    else
                        m_parameters.Add(parameterKey, deSerialisedParam);
                }

            }// end if SIC
            else
            {
                // default action
                EnquiryParameters[] keys = (EnquiryParameters[])parent.Deserialize(stream);
                // The values array is read right after the keys and paired with them by index.
                Object[] values = (Object[])parent.Deserialize(stream);

                // Same merge rule as the SIC path: overwrite keys that exist, add the rest, keep
                // keys absent from the stream.
                for (int index = 0; index < keys.Length; ++index)
                {
                    // enter it into the key
                    if (m_parameters.ContainsKey(keys[index]))
                    {
                        m_parameters[keys[index]] = values[index];
                    }
                    else
                        m_parameters.Add(keys[index], values[index]);
                }
            }


        }
    }
}
