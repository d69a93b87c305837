/*
 * Defines one row of a property sheet: a label, plus a value got by running a BusinessObjectQuery
 * against a business model or a business object, with font and layout settings for both.
 * SetBusinessModelReference hooks the row to the model's change and async-result events.
 * RefreshData then submits the query by the route QuerySource selects. Local routes process the
 * result at once, while server routes wait for OnQueryResultReturned to deliver an answer tagged
 * with this row's QueryTag. ProcessQueryResult stores the raw result and raises OnRowChanged with
 * the row number, display name and formatted value only when the result differs from the one
 * stored.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Threading;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    public class BMPropertySheetRowDefinition
    {
        /// <summary>
        /// Backing delegate for OnRowChanged. ProcessQueryResult invokes it directly whenever a
        /// result changes.
        /// </summary>
        private PropertySheetValueChangedDelegate m_onRowChanged;

        public event PropertySheetValueChangedDelegate OnRowChanged
        {
            // Synchronized locks on the instance, so concurrent add and remove calls cannot lose a
            // subscriber while the delegate chain is rebuilt.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onRowChanged = (PropertySheetValueChangedDelegate)Delegate.Combine(m_onRowChanged, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onRowChanged = (PropertySheetValueChangedDelegate)Delegate.Remove(m_onRowChanged, value); }
        }

        /// <summary>
        /// The row number is passed to OnRowChanged subscribers and, appended to the display name,
        /// forms QueryTag.
        /// </summary>
        private int m_rowNumber;
        private string m_localisedRowDisplayName;
        private BusinessObjectQuery m_queryObject;
        /// <summary>
        /// m_queryDataElement filters change notifications down to those relevant to this row.
        /// m_querySource picks the route RefreshData uses.
        /// </summary>
        private BusinessModelDataElement m_queryDataElement;
        private IBusinessObject m_boSourceBusinessObject;
        private IBusinessModelReader m_bm;
        private BMQuerySource m_querySource;
        private int m_businessModelServerTickCounter;

        /// <summary>
        /// The label and value layout values are only stored and exposed through properties;
        /// nothing in this class draws with them.
        /// </summary>
        private string m_rowLabelFontName;
        private int m_rowLabelFontSize;
        private int m_rowLabelLeft;
        private int m_rowLabelTop;
        private int m_rowLabelHeight;
        private int m_rowLabelWidth;
        private string m_rowValueFontName;
        private int m_rowValueFontSize;
        private int m_rowValueLeft;
        private int m_rowValueTop;
        private int m_rowValueHeight;
        private int m_rowValueWidth;
        /// <summary>
        /// Held as a long of 1 or 0 rather than a bool so that Interlocked.Read and
        /// Interlocked.Exchange can be used on it. The starting value of 1 means updates are
        /// allowed.
        /// </summary>
        private long m_allowUpdates = 1;
        /// <summary>
        /// Format used for numeric results in DisplayedResult; "0.0" shows 12.345 as "12.3".
        /// </summary>
        private string m_numericFormatString = "0.0";
        private BOObjectToQuery m_objectQueryMode;
        private bool m_refreshIsPending;
        /// <summary>
        /// The last query result: a string, double, business object, ArrayList or ZoneStatus,
        /// depending on the query's result type. It is null before the first result and after a
        /// business-object route finds no object to query.
        /// </summary>
        private object m_rawQueryResult;

        /// <summary>
        /// The label takes the first 50 units and the value the next 50, both 10 high in 8-point
        /// Courier. Queries go to the source business object itself until ObjectQueryMode is
        /// changed.
        /// </summary>
        public BMPropertySheetRowDefinition(int rowNumber)
        {
            m_rowNumber = rowNumber;
            m_refreshIsPending = false;
            m_rowLabelFontName = "Courier";
            m_rowLabelFontSize = 8;
            m_rowLabelLeft = 0;
            m_rowLabelTop = 0;
            m_rowLabelHeight = 10;
            m_rowLabelWidth = 50;
            m_rowValueFontName = "Courier";
            m_rowValueFontSize = 8;
            m_rowValueLeft = 50;
            m_rowValueTop = 0;
            m_rowValueHeight = 10;
            m_rowValueWidth = 50;
            m_businessModelServerTickCounter = 0;
            m_objectQueryMode = BOObjectToQuery.defaultBusinessObject;
        }

        public string RowDisplayName
        {
            get 
            {
                // Replaces the "%BUSINESSOBJECTNAME%" placeholder with the source object's
                // description, or with "." when no object is set. For example, "Speed of
                // %BUSINESSOBJECTNAME%" with an object described "HT01" gives "Speed of HT01". The
                // stored text keeps the placeholder.
                string displayName = m_localisedRowDisplayName;

                if (displayName.Contains("%BUSINESSOBJECTNAME%"))
                {
                    if (m_boSourceBusinessObject == null)
                    {
                        displayName = displayName.Replace("%BUSINESSOBJECTNAME%", ".");
                    }
                    else
                    {
                        displayName = displayName.Replace("%BUSINESSOBJECTNAME%", m_boSourceBusinessObject.Description);
                    }
                }

                return displayName;
            }
            set 
            {
                m_localisedRowDisplayName = value; 
            }
        }

        /// <summary>
        /// The source object. The defaultBusinessObject mode queries it directly, the
        /// allocated-equipment and allocated-location modes start from it, and the placeholder in
        /// RowDisplayName takes its description.
        /// </summary>
        public IBusinessObject DefaultBusinessObjectToQuery
        {
            get { return m_boSourceBusinessObject; }
            set { m_boSourceBusinessObject = value; }
        }

        /// <summary>
        /// RefreshData overwrites this query's start and end times when it is given a shift. Local
        /// routes read their result back from this same instance.
        /// </summary>
        public BusinessObjectQuery QueryObject
        {
            get { return m_queryObject; }
            set { m_queryObject = value; }
        }

        public string NumericFormatString
        {
            get { return m_numericFormatString; }
            set { m_numericFormatString = value; }
        }

        public string RowLabelFontName
        {
            get { return m_rowLabelFontName; }
            set { m_rowLabelFontName = value; }
        }

        public int RowLabelFontSize
        {
            get { return m_rowLabelFontSize; }
            set { m_rowLabelFontSize = value; }
        }

        public int RowLabelLeft
        {
            get { return m_rowLabelLeft; }
            set { m_rowLabelLeft = value; }
        }

        public int RowLabelTop
        {
            get { return m_rowLabelTop; }
            set { m_rowLabelTop = value; }
        }

        public int RowLabelHeight
        {
            get { return m_rowLabelHeight; }
            set { m_rowLabelHeight = value; }
        }

        public int RowLabelWidth
        {
            get { return m_rowLabelWidth; }
            set { m_rowLabelWidth = value; }
        }

        public string RowValueFontName
        {
            get { return m_rowValueFontName; }
            set { m_rowValueFontName = value; }
        }

        public int RowValueFontSize
        {
            get { return m_rowValueFontSize; }
            set { m_rowValueFontSize = value; }
        }

        public int RowValueLeft
        {
            get { return m_rowValueLeft; }
            set { m_rowValueLeft = value; }
        }

        public int RowValueTop
        {
            get { return m_rowValueTop; }
            set { m_rowValueTop = value; }
        }

        public int RowValueHeight
        {
            get { return m_rowValueHeight; }
            set { m_rowValueHeight = value; }
        }

        public int RowValueWidth
        {
            get { return m_rowValueWidth; }
            set { m_rowValueWidth = value; }
        }

        public BusinessModelDataElement QueryDataElement
        {
            get { return m_queryDataElement; }
            set { m_queryDataElement = value; }
        }

        public BOObjectToQuery ObjectQueryMode
        {
            get
            {
                return m_objectQueryMode;
            }
            set
            {
                m_objectQueryMode = value;
            }
        }

        public BMQuerySource QuerySource
        {
            get { return m_querySource; }
            set { m_querySource = value; }
        }

        /// <summary>
        /// Must be called before RefreshData, which uses m_bm on most routes and in the overload
        /// that looks up a shift. Each call adds one more subscription for each of the three
        /// events.
        /// </summary>
        public void SetBusinessModelReference(IBusinessModelReader bm)
        {
            m_bm = bm;
            m_bm.OnBusinessObjectChangedBulk += new OnBusinessObjectChangedBulkDelegate(OnBusinessObjectChanged);
            m_bm.OnBusinessObjectChanged += new OnBusinessObjectChangedDelegate(m_bm_OnBusinessObjectChanged);
            m_bm.OnQueryResultReturned += new BusinessModelAsyncQueryResultDelegate(OnBusinessObjectQueryResultReturned);
        }

        /// <summary>
        /// Refreshes the row for a single-object change only when the change is recent and touches
        /// this row's data element or the model properties. For the localBusinessObject source, the
        /// change must also come from the very object this row queries; the other sources refresh
        /// on any matching change.
        /// </summary>
        void m_bm_OnBusinessObjectChanged(IBusinessObjectReader sender, BusinessModelChangeNotification changeNotification)
        {
            try
            {
                bool refreshData=false;
                // Do not refresh old records.Event look stale.
                if (changeNotification.ChangedEventDateTime.AddSeconds(10) > DateTime.Now)
                {
                    // Check if any of the props in change object matches with this prop object.
                    refreshData = false;
                    refreshData = changeNotification.HasDataElementChanged(m_queryDataElement)
                                || changeNotification.HasDataElementChanged(BusinessModelDataElement.modelProperties);

                    if (refreshData == true
                        && m_querySource == BMQuerySource.localBusinessObject)
                    {
                        IBusinessObjectReader queryBo=null;
                        DetermineBusinessObjectToQuery(out queryBo);
                        if (queryBo != null)
                        {
                            // Compares by reference. When no object to query can be determined,
                            // refreshData stays true and the row refreshes anyway.
                            refreshData = sender == queryBo;    // Check if the sender is the one we are looking for.
                        }
                    }

                    // Refresh the data
                    if (refreshData == true)
                    {
                        RefreshData(true);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Every row subscribed to the same reader receives every async result, so the QueryTag
        /// match keeps only the answers to this row's own submissions.
        /// </summary>
        private void OnBusinessObjectQueryResultReturned(DateTime querySubmitTime, object queryId, BusinessObjectQuery queryObject)
        {
            if (queryId.ToString() == QueryTag)
            {
                ProcessQueryResult(queryObject);
                MMTrace.TraceInformation("BMQuery: ProcessQueryResult for tag " + QueryTag + " called from OnBusinessObjectQueryResultReturned");
            }
        }

        /// <summary>
        /// Built from the unsubstituted display name and the row number; for example, "Payload" on
        /// row 3 gives "Payload3".
        /// </summary>
        private string QueryTag
        {
            get
            {
                return m_localisedRowDisplayName + m_rowNumber.ToString();
            }
        }

        /// <summary>
        /// Bulk change notifications are received, but they trigger no refresh.
        /// </summary>
        private void OnBusinessObjectChanged(IBusinessObjectReader sender, BusinessModelBulkChangeNotification changeNotification)
        {
        }

        /// <summary>
        /// Gives an empty string for null and the Description for a business object. An ArrayList
        /// becomes its items joined by commas (items 1, 2, 3 give "1,2,3"), a double is formatted
        /// with NumericFormatString, and anything else, such as text or a zone status, uses
        /// ToString.
        /// </summary>
        public string DisplayedResult
        {
            get
            {
                if (m_rawQueryResult == null)
                {
                    return "";
                }

                if (m_rawQueryResult is IBusinessObjectReader)
                {
                    IBusinessObjectReader businessObject = (IBusinessObjectReader)m_rawQueryResult;
                    return businessObject.Description;
                }
                else if (m_rawQueryResult is ArrayList)
                {
                    string result = "";
                    ArrayList arrayList = m_rawQueryResult as ArrayList;
                    for (int ii = 0; ii < arrayList.Count; ii++)
                    {
                        if (result != "")
                        {
                            result = result + ",";
                        }

                        result = result + arrayList[ii].ToString();
                    }

                    return result;
                }
                else if (m_rawQueryResult is double )
                {
                    double value = System.Convert.ToDouble(m_rawQueryResult);
                    return value.ToString(m_numericFormatString);
                }
                else
                {
                    MMTrace.TraceInformation("BMQuery: Display result " + m_rawQueryResult.ToString() + " for prop sheet variable " + m_localisedRowDisplayName);
                    return m_rawQueryResult.ToString();
                }


            }
        }

        /// <summary>
        /// With a null shift, the query keeps whatever start and end times it last had.
        /// </summary>
        public void RefreshData(bool isInResponseToBOChangeEvent)
        {
            Shift shift= null;

            RefreshData(isInResponseToBOChangeEvent, shift);
        }

        /// <summary>
        /// Refreshes over the shift that m_bm.GetShift returns for ceilingTime. Errors are traced
        /// and rethrown here, whereas the overload it calls traces them and returns.
        /// </summary>
        public void RefreshData(bool isInResponseToBOChangeEvent, DateTime ceilingTime)
        {
            try
            { 

                // Construct a shift object
                Shift shift = null;
                m_bm.GetShift(ceilingTime, out shift);

                RefreshData(isInResponseToBOChangeEvent, shift);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Error in PropertySheet::RefreshData: " + ex.ToString());
                throw;
            }
        }

        public void RefreshData(bool isInResponseToBOChangeEvent, Shift shift)
        {
            try
            {
                // Cleared before any early return, so CheckRefreshTimer's flag always reads false
                // once a refresh has started.
                m_refreshIsPending = false;

                // A local business-object route with no source object has nothing to query, so it
                // returns and leaves the stored result unchanged.
                if (m_boSourceBusinessObject == null
                    && m_querySource == BMQuerySource.localBusinessObject)
                {
                    return;
                }

                IBusinessObjectReader objectToQuery = null;
                // A shift narrows the query window to that shift's start and end times.
                if (shift != null)
                {
                    m_queryObject.StartDateTime = shift.ShiftStartDateTime;
                    m_queryObject.EndDateTime = shift.ShiftEndDateTime;
                }

                MMTrace.TraceInformation("BMQuery: query start time: " + m_queryObject.StartDateTime.ToShortTimeString());
                MMTrace.TraceInformation("BMQuery: query end time: " + m_queryObject.EndDateTime.ToShortTimeString());
                MMTrace.TraceInformation("BMQuery: tag = " + QueryTag + " source = " + ((int)m_querySource).ToString());

                // Server routes submit asynchronously under QueryTag and leave the result to
                // OnBusinessObjectQueryResultReturned. Local routes run synchronously and process
                // the result at once. The localThen routes do both, so the row shows the local
                // value straight away and may change again when the server's answer arrives.
                switch (m_querySource)
                {
                    case BMQuerySource.serverBusinessModel:
                        m_bm.SubmitQueryAsync(QueryTag, m_queryObject);
                        break;
                    case BMQuerySource.serverBusinessObject:
                        DetermineBusinessObjectToQuery(out objectToQuery);
                        if (objectToQuery == null)
                        {
                            // Clearing the stored result here raises no OnRowChanged; the row
                            // shows an empty string only when DisplayedResult is next read.
                            m_rawQueryResult = null;
                        }
                        else
                        {
                            // The type sent to the server is location or person according to the
                            // object's interface; otherwise haulUnit is sent.
                            BusinessObjectType objectType = BusinessObjectType.haulUnit;
                            if (objectToQuery is IBusinessObjectLocation)
                                objectType = BusinessObjectType.location;
                            else if (objectToQuery is IBusinessObjectPerson)
                                objectType = BusinessObjectType.person;

                            m_bm.SubmitQueryAsync(QueryTag, objectToQuery.Code, objectType, m_queryObject);
                        }

                        break;

                    case BMQuerySource.localBusinessModel:
                        m_bm.SubmitQuery(m_queryObject);
                        ProcessQueryResult(m_queryObject);
                        MMTrace.TraceInformation("BMQuery: ProcessQueryResult for tag " + QueryTag + " called from RefreshData.LocalBM");
                        break;

                    case BMQuerySource.localBusinessObject:
                        DetermineBusinessObjectToQuery(out objectToQuery);
                        if (objectToQuery == null)
                        {
                            m_rawQueryResult = null;
                        }
                        else
                        {
                            objectToQuery.SubmitQuery(m_queryObject);
                            ProcessQueryResult(m_queryObject);
                            MMTrace.TraceInformation("BMQuery: ProcessQueryResult for tag " + QueryTag + " called from RefreshData.LocalBO");
                        }

                        break;
                    case BMQuerySource.localThenServerBusinessModel:
                        m_bm.SubmitQuery(m_queryObject);
                        ProcessQueryResult(m_queryObject);
                        MMTrace.TraceInformation("BMQuery: ProcessQueryResult for tag " + QueryTag + " called from RefreshData.LocalServerThenBM");

                        m_bm.SubmitQueryAsync(QueryTag, m_queryObject);
                        break;
                    case BMQuerySource.localThenServerBusinessObject:
                        DetermineBusinessObjectToQuery(out objectToQuery);
                        if (objectToQuery == null)
                        {
                            m_rawQueryResult = null;
                        }
                        else
                        {
                            objectToQuery.SubmitQuery(m_queryObject);
                            ProcessQueryResult(m_queryObject);
                            MMTrace.TraceInformation("BMQuery: ProcessQueryResult for tag " + QueryTag + " called from RefreshData.LocalServerThenBO");

                            BusinessObjectType objectType = BusinessObjectType.haulUnit;
                            if (objectToQuery is IBusinessObjectLocation)
                                objectType = BusinessObjectType.location;
                            else if (objectToQuery is IBusinessObjectPerson)
                                objectType = BusinessObjectType.person;

                            m_bm.SubmitQueryAsync(QueryTag, objectToQuery.Code, objectType, m_queryObject);
                        }

                        break;

                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Error occurred in property sheet.RefreshData: " + ex.ToString());
            }
        }

        /// <summary>
        /// Leaves boToQuery null when nothing is found, and callers treat null as no result. The
        /// allocated-equipment and allocated-location modes need a non-null source object. Both ask
        /// for the allocation as of DateTime.MaxValue. The equipment mode looks up the primary
        /// equipment code as a haul unit in m_bm and skips the "--?--" code. Any other mode value
        /// leaves the result null.
        /// </summary>
        private void DetermineBusinessObjectToQuery(out IBusinessObjectReader boToQuery)
        {
            boToQuery = null;
            switch (m_objectQueryMode)
            {
                case BOObjectToQuery.currentlyAllocatedEquipment:
                    CodeDescriptionPair primaryEquipment = m_boSourceBusinessObject.GetPrimaryEquipment(DateTime.MaxValue);
                    if (primaryEquipment != null && primaryEquipment.Code != "--?--")
                    {
                        m_bm.GetBusinessObject(BusinessObjectType.haulUnit, primaryEquipment.Code, ref boToQuery);
                    }

                    break;
                case BOObjectToQuery.currentlyAllocatedLocation:
                    IBusinessObjectLocation location = null;
                    m_boSourceBusinessObject.GetAssignedLocation(DateTime.MaxValue, ref location);
                    if (location != null)
                    {
                        boToQuery = location;
                    }
                    break;
                case BOObjectToQuery.defaultBusinessObject:
                    boToQuery = m_boSourceBusinessObject;
                    break;
            }
        }

        /// <summary>
        /// Reads the result typed by QueryResultDataType, compares it with the stored result, and
        /// on a change stores it and raises OnRowChanged. Text compares by string content and
        /// numbers by value, so a repeated 5.0 raises nothing. Business objects, lists and zone
        /// statuses compare by reference, so a new list holding the same items still counts as a
        /// change.
        /// </summary>
        private void ProcessQueryResult(BusinessObjectQuery boQuery)
        {
            // This untyped read serves only the trace message below.
            object sinkValue = null;
            boQuery.GetResult(ref sinkValue);

            if (sinkValue != null)
            {
                MMTrace.TraceInformation("BMQuery: Set result for " + m_localisedRowDisplayName + " : " + sinkValue.ToString());
            }

            try
            {
                object queryResult = null;
                // For a result type outside the five handled, queryResultChanged stays true and
                // queryResult stays null, so the stored result is cleared and OnRowChanged fires.
                bool queryResultChanged = true;
                if (boQuery.QueryResultDataType == BusinessModelDataTypeEnum.text)
                {
                    string queryResultString = "";
                    boQuery.GetResult(ref queryResultString);
                    queryResult = queryResultString;

                    if (m_rawQueryResult == null)
                    {
                        queryResultChanged = true;
                    }
                    else
                    {
                        queryResultChanged = queryResultString != m_rawQueryResult.ToString();
                    }
                }

                else if (boQuery.QueryResultDataType == BusinessModelDataTypeEnum.numeric)
                {
                    double queryResultValue = 0;
                    boQuery.GetResult(ref queryResultValue);
                    queryResult = queryResultValue;

                    if (m_rawQueryResult == null)
                    {
                        queryResultChanged = true;
                    }
                    else
                    {
                        queryResultChanged = queryResultValue != System.Convert.ToDouble(m_rawQueryResult);
                    }
                }

                else if (boQuery.QueryResultDataType == BusinessModelDataTypeEnum.businessObject)
                {
                    IBusinessObjectReader queryResultBo = null;
                    boQuery.GetResult(ref queryResultBo);
                    queryResult = queryResultBo;

                    if (m_rawQueryResult == null)
                    {
                        queryResultChanged = true;
                    }
                    else
                    {
                        queryResultChanged = queryResultBo != (m_rawQueryResult as IBusinessObjectReader);
                    }
                }

                else if (boQuery.QueryResultDataType == BusinessModelDataTypeEnum.arrayList)
                {
                    ArrayList queryResultArraylist = new ArrayList();
                    boQuery.GetResult(ref queryResultArraylist);
                    queryResult = queryResultArraylist;

                    if (m_rawQueryResult == null)
                    {
                        queryResultChanged = true;
                    }
                    else
                    {
                        queryResultChanged = queryResultArraylist != (m_rawQueryResult as ArrayList);
                    }
                }

                else if (boQuery.QueryResultDataType == BusinessModelDataTypeEnum.zoneStatus)
                {
                    ZoneStatus queryResultStatus = null;
                    boQuery.GetResult(ref queryResultStatus);
                    queryResult = queryResultStatus;

                    if (m_rawQueryResult == null)
                    {
                        queryResultChanged = true;
                    }
                    else
                    {
                        queryResultChanged = queryResultStatus != (m_rawQueryResult as ZoneStatus);
                    }
                }

                if (queryResultChanged == true)
                {
                    m_rawQueryResult = queryResult;
                    m_onRowChanged(m_rowNumber, this.RowDisplayName, this.DisplayedResult);
                }
            }
            catch (Exception processException)
            {
                MMTrace.TraceError("Error processing property sheet query result: " + processException.Message);
                // The error is traced here and passed on to the caller; RefreshData then catches
                // and traces it again.
                throw processException;
            }
        }

        /// <summary>
        /// Each call runs a refresh that is not tied to a change event and uses no shift, so the
        /// query keeps its current window. Errors are traced and asserted instead of being thrown.
        /// </summary>
        public void CheckRefreshTimer()
        {
            try
            {
                m_refreshIsPending = true;
                if (m_refreshIsPending == true)
                {
                    RefreshData(false);
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(TraceCategory.ApplicationStartup, "Error in property sheet refresh timer: " + ex.ToString());
                MMDebug.Assert(false, ex.ToString());
            }
        }

        /// <summary>
        /// Reads and writes go through Interlocked on the long field, so every thread sees either 1
        /// or 0; true maps to 1.
        /// </summary>
        public bool AllowUpdatesInResponseToBOChangeEvents
        {
            get
            {
                if (Interlocked.Read(ref m_allowUpdates) == 1)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value == true)
                    Interlocked.Exchange(ref m_allowUpdates, 1);
                else
                    Interlocked.Exchange(ref m_allowUpdates, 0);
            }
        }
    }
}
