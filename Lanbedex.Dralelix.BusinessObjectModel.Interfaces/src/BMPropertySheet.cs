/*
 * Builds and maintains a property sheet. A named definition is read from reference data, and each
 * detail row becomes a BMPropertySheetRowDefinition with its label, layout, query object and
 * configured query parameters; box definitions are wrapped alongside. Initialise must succeed
 * before the other methods are used: it subscribes to business model and reference data events and
 * starts a background poller, and a later change to the definition group reruns it and raises
 * OnStructureChanged. Row changes are relayed through OnRowValueChanged, ChangeQueryParameters
 * retargets business-object rows and refreshes them, and m_syncLock guards the row list across
 * rebuilds, refreshes, flag changes and reads.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

#endregion

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    public class BMPropertySheet
    {
        private const int REFRESHDATATIMERINTERVAL = 10*1000; // 10000 milliseconds = 10 seconds

        /// <summary>
        /// Raised with the row number, label and value text whenever a row built by
        /// ConstructPropertySheetRows reports a change, relayed through
        /// OnRowDefinitionObjectChanged.
        /// </summary>
        public event PropertySheetValueChangedDelegate OnRowValueChanged;
        /// <summary>
        /// Raised after a change to the definition group has rebuilt the rows and boxes, so
        /// listeners know that rows and boxes they fetched earlier are stale.
        /// </summary>
        public event PropertySheetStructureChangedDelegate OnStructureChanged;

        private IReferenceDataReader m_referenceDataStore;
        /// <summary>
        /// Row definitions in definition order, numbered from 1. It stays null until Initialise has
        /// built rows, so the row methods below need a successful Initialise first. Each rebuild
        /// replaces it as a whole, under m_syncLock.
        /// </summary>
        private ArrayList m_rowDefinitions;
        private List<BMPropertySheetBox> m_boxes;
        private IBusinessModelReader m_businessModel;
        /// <summary>
        /// Name and type of the business object that business-object-sourced rows bind to. It
        /// starts as "Default" with the type's default value, and ChangeQueryParameters overwrites
        /// both, so later rebuilds use the latest values. An empty name leaves those rows without a
        /// query object.
        /// </summary>
        private string m_businessObjectToQuery = "Default";
        private BusinessObjectType m_businessObjectToQueryType;
        private readonly object m_syncLock = new object();
        private string m_currentLocale;
        private object m_refreshLoopTimerLock = new object();
        private Timer m_refreshRowDataTimer;
        private BMPropertySheetRefreshThread m_propSheetRefreshThread;
        private Thread m_threadObject;
        string m_propertySheetId = null;
        /// <summary>
        /// Held as a long of 1 or 0 because Interlocked.Read only accepts 64-bit values. It starts
        /// at 1, so updates are allowed by default.
        /// </summary>
        private long m_allowUpdates = 1;

        public BMPropertySheet()
        {
        }

        /// <summary>
        /// Loads the sheet definition, builds the rows and boxes, subscribes to model and
        /// reference-data changes and starts a polling thread. Any failure is traced and rethrown.
        /// Each call stops the polling thread of the call before and starts another.
        /// </summary>
        public void Initialise(string propertySheetId, IReferenceDataReader referenceDataStore,
                               IBusinessModelReader businessModel, string currentLocale)
        {
            try
            {
                Console.WriteLine("Start initialise");
                m_businessModel = businessModel;
                m_referenceDataStore = referenceDataStore;
                m_propertySheetId = propertySheetId;
                m_currentLocale = currentLocale;
                m_boxes = new List<BMPropertySheetBox>();

                IReferenceGroup referenceGroup = null;
                IPropertySheetReferenceGroup propertySheetReferenceGroup = null;
                IPropertySheetDefinition propertySheetDef = null;

                long majorVer = -1;
                // The major version read here selects which version of the definition group is
                // loaded.
                referenceDataStore.GetMajorVersion(out majorVer);

                // Three different failures end in the same PropertySheetNotDefinedException: the
                // group is absent, the group is not a property sheet group, or it has no
                // definition for propertySheetId. Fields assigned above are already updated when
                // this throws.
                if (!referenceDataStore.GetReferenceGroup("PropertySheetDefinitionGroup",
                                                          "PropertySheetDefinitionGroup", majorVer, out referenceGroup))
                    throw new PropertySheetNotDefinedException("Property sheet not defined");

                propertySheetReferenceGroup = referenceGroup as IPropertySheetReferenceGroup;
                if (propertySheetReferenceGroup == null)
                    throw new PropertySheetNotDefinedException("Property sheet not defined");

                if (propertySheetReferenceGroup.GetPropertySheetDefinition(propertySheetId, out propertySheetDef))
                {
                    // Rows are built before boxes, so if a later step throws, the new rows stay in
                    // place.
                    ConstructPropertySheetRows(propertySheetDef, currentLocale);
                }
                else
                    throw new PropertySheetNotDefinedException("Property sheet not defined");


                // Get box definitions
                // =====================
                List<IPropertySheetBox> boxes = null;
                propertySheetDef.GetBoxes(out boxes);

                m_boxes = new List<BMPropertySheetBox>();
                // Each box definition is wrapped in a BMPropertySheetBox, in the same order.
                foreach (IPropertySheetBox box in boxes)
                {
                    m_boxes.Add(new BMPropertySheetBox(box));
                }


                // Register interest in changes to business objects
                // =================================================
                m_businessModel.OnBusinessObjectChangedBulk -=
                    new OnBusinessObjectChangedBulkDelegate(OnBusinessObjectChanged);
                // Both subscriptions remove the handler before adding it. Delegates to the same
                // method on the same instance compare equal, so a repeated Initialise on the same
                // source keeps exactly one subscription per handler.
                m_businessModel.OnBusinessObjectChangedBulk +=
                    new OnBusinessObjectChangedBulkDelegate(OnBusinessObjectChanged);

                // Register interest in changes to reference group objects
                m_referenceDataStore.OnReferenceGroupObjectChanged -=
                    new Lanbedex.Dralelix.ReferenceDataStore.Interfaces.OnReferenceGroupObjectChangedDelegate(
                        OnReferenceGroupObjectChanged);
                m_referenceDataStore.OnReferenceGroupObjectChanged +=
                    new Lanbedex.Dralelix.ReferenceDataStore.Interfaces.OnReferenceGroupObjectChangedDelegate(
                        OnReferenceGroupObjectChanged);

                // setup refresh thread

                Console.WriteLine("Start Timer");
                // The poller started by the previous call is told to stop before its reference is
                // overwritten; once overwritten, it could no longer be reached through this field.
                if (m_propSheetRefreshThread != null)
                    m_propSheetRefreshThread.StopPolling();
                BMPropertySheetRefreshThread propSheetRefreshThread = new BMPropertySheetRefreshThread(GetTimerRefreshInterval(),this);
                m_propSheetRefreshThread = propSheetRefreshThread;
                ThreadStart threadDelegate = new ThreadStart(propSheetRefreshThread.StartPolling);
                m_threadObject = new Thread(threadDelegate);
                m_threadObject.Name = "MobileRefreshThread";
                // A background thread does not keep the process alive once the foreground threads
                // have ended.
                m_threadObject.IsBackground = true;
                m_threadObject.Start();
                Console.WriteLine("Timer Started");

            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception in property sheet" + ex.ToString());
                string msg = "Exception thrown during initialisation of BMPropertySheet: " + ex.Message;
                MMTrace.TraceError(msg, TraceCategory.BO);
                // The bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        private Int32 GetTimerRefreshInterval()
        {
            // The default is used when the setting is absent. Configured seconds are scaled to
            // milliseconds and clamped to the range 1 second to 5 minutes: 0.5 becomes 500 and
            // then 1000, 30 becomes 30000, and 600 becomes 600000 and then 300000.
            Int32 intervalMilliseconds = 20000; // 20 seconds

            // Any exception is swallowed, such as Convert.ToInt32 overflowing on a very large
            // setting. The assignment has not happened at that point, so the 20000 default is
            // returned.
            try
            {
                double refreshInterval = 0;
                if (m_businessModel.GetBMSettingValue("MOBILE", "PSRefreshIntervalSecs", out refreshInterval))
                {
                    intervalMilliseconds = Convert.ToInt32(refreshInterval * 1000);
                }

                if (intervalMilliseconds < 1000)
                    intervalMilliseconds = 1000;

                if (intervalMilliseconds > 5 * 60 * 1000)
                    intervalMilliseconds = 5 * 60 * 1000;
            }
            catch (Exception)
            {
            }

            return intervalMilliseconds;
        }

        public bool AllowUpdates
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
                if (value)
                    Interlocked.Exchange(ref m_allowUpdates, 1);
                else
                    Interlocked.Exchange(ref m_allowUpdates, 0);

                // Only rows present when the flag is set receive it; ConstructPropertySheetRows
                // does not copy it onto rows built later.
                SetAllowUpdateFlag(value);

            }
        }

        /// <summary>
        /// Timer callback that lets each row decide whether its own refresh is due. It waits at
        /// most 200 ms for the loop lock and skips the pass if another pass holds it. Errors are
        /// traced and asserted but not rethrown, so a failing row ends the pass without escaping to
        /// the timer thread. It takes m_refreshLoopTimerLock, not m_syncLock.
        /// </summary>
        private void RefreshDataTimerFired(Object target)
        {
            Console.WriteLine("++++++++++++++++++Timer Fired");
            // Get lock on timer as BO enquiry object is not multi-thread or re-entrant safe
            if (Monitor.TryEnter(m_refreshLoopTimerLock, 200))
            {
                try
                {
                    foreach (BMPropertySheetRowDefinition rowDef in m_rowDefinitions)
                    {
                        rowDef.CheckRefreshTimer();
                    }
                }
                catch (Exception ex)
                {
                    string msg = string.Format("BMPropertySheet.RefreshDataTimerFired: error: {0}", ex);
                    MMTrace.TraceError(TraceCategory.BO, msg);
                    MMDebug.Assert(false, msg);
                }
                finally
                {
                    Monitor.Exit(m_refreshLoopTimerLock);
                }

            }
            else
            {
                MMTrace.TraceInformation(TraceCategory.BO, "BMPropertySheet.RefreshDataTimerFired: refresh timer skipped");
            }
        }

        private void OnReferenceGroupObjectChanged(string referenceGroupName, string referenceGroupType,
                                                   long referenceGroupVersion)
        {
            // Only changes to the definition group matter; any other group type is ignored.
            if (referenceGroupType == "PropertySheetDefinitionGroup")
            {
                try
                {
                    // Initialise replaces the polling thread each time it runs.
                    Initialise(m_propertySheetId, m_referenceDataStore, m_businessModel, m_currentLocale);

                    // Listeners are told only after a successful rebuild, because a failed
                    // Initialise jumps to the catch first.
                    if (OnStructureChanged != null)
                        OnStructureChanged();
                }
                catch (Exception ex)
                {
                    MMTrace.TraceError("Error handling OnReferenceGroupChanged event in BMPropertySheet: " + ex.Message,
                                       TraceCategory.BO);
                    // The error is rethrown to whoever raised the reference-data change.
                    throw ex;
                }
            }
        }

        private void OnBusinessObjectChanged(IBusinessObjectReader sender, BusinessModelBulkChangeNotification changeNotification)
        {
        }

        private void ConstructPropertySheetRows(IPropertySheetDefinition propertySheetDef, string currentLocale)
        {
            // Holding m_syncLock while the list is replaced keeps the refresh, flag and read
            // methods from walking a half-built list.
            Monitor.Enter(m_syncLock);
            try
            {
                ArrayList detailDefs = null;
                propertySheetDef.GetDetailRowDefinitions(out detailDefs);

                // A new list replaces the old one, and row numbers start again at 1 in the order
                // of the detail definitions.
                m_rowDefinitions = new ArrayList();
                BMPropertySheetRowDefinition rowDef = null;
                string displayName = "";
                BusinessObjectQueryType queryType = BusinessObjectQueryType.undefined;
                BusinessModelDataElement dataElement = BusinessModelDataElement.unknown;
                int rowNumber = 0;

                foreach (IPropertySheetDetail detailDef in detailDefs)
                {
                    rowNumber++;
                    // Each row gets its number before it is filled in. Its change event,
                    // subscribed below, is relayed through OnRowValueChanged carrying that number.
                    rowDef = new BMPropertySheetRowDefinition(rowNumber);
                    // displayName is passed by ref and reused across iterations; it also feeds the
                    // trace message for an invalid query type.
                    detailDef.GetLocalisedDetailName(currentLocale, ref displayName);
                    rowDef.RowDisplayName = displayName;

                    rowDef.SetBusinessModelReference(m_businessModel);
                    rowDef.NumericFormatString = detailDef.NumericFormatString;

                    // Layout data
                    // ============

                    rowDef.RowLabelFontName = detailDef.RowLabelFontName;
                    rowDef.RowLabelFontSize = detailDef.RowLabelFontSize;
                    rowDef.RowLabelHeight = detailDef.RowLabelHeight;
                    rowDef.RowLabelLeft = detailDef.RowLabelLeft;
                    rowDef.RowLabelTop = detailDef.RowLabelTop;
                    rowDef.RowLabelWidth = detailDef.RowLabelWidth;

                    rowDef.RowValueFontName = detailDef.RowValueFontName;
                    rowDef.RowValueFontSize = detailDef.RowValueFontSize;
                    rowDef.RowValueHeight = detailDef.RowValueHeight;
                    rowDef.RowValueLeft = detailDef.RowValueLeft;
                    rowDef.RowValueTop = detailDef.RowValueTop;
                    rowDef.RowValueWidth = detailDef.RowValueWidth;

                    rowDef.ObjectQueryMode = detailDef.ObjectQueryMode;

                    // ==================


                    rowDef.OnRowChanged += new PropertySheetValueChangedDelegate(OnRowDefinitionObjectChanged);

                    dataElement =
                        BusinessObjectQuery.GetDataElementFromString(detailDef.BusinessQueryObjectCategory);
                    rowDef.QueryDataElement = dataElement;

                    queryType =
                        BusinessObjectQuery.GetQueryObjectFromString(detailDef.BusinessQueryObjectType);
                    // An unrecognised query type leaves the row with no query object and no
                    // QuerySource, but the row is still added, so numbering stays aligned with the
                    // definition.
                    if (queryType == BusinessObjectQueryType.undefined)
                    {
                        // undefined query type specified

                        MMTrace.TraceInformation("Invalid query type defined for property sheet row " + displayName,
                                                 TraceCategory.BO);
                        rowDef.QueryObject = null;
                    }
                    else
                    {
                        rowDef.QuerySource = detailDef.QuerySource;
                        // Business model rows query without a fixed business object; the
                        // business object sources bind to the currently selected object.
                        if ((detailDef.QuerySource == BMQuerySource.localBusinessModel)
                            || (detailDef.QuerySource == BMQuerySource.serverBusinessModel)
                            || (detailDef.QuerySource == BMQuerySource.localThenServerBusinessModel))
                        {
                            // No default BO is to be associated with the definition
                            rowDef.QueryObject = m_businessModel.CreateQueryObject(queryType);
                        }
                        else
                        {
                            // Rows sourced from a business object use the sheet's current target.
                            // An empty name leaves both the default object and the query null.
                            // Otherwise the object is looked up, and the query is created against
                            // the same name and type.
                            if (m_businessObjectToQuery == "")
                            {
                                rowDef.DefaultBusinessObjectToQuery = null;
                                rowDef.QueryObject = null;
                            }
                            else
                            {
                                IBusinessObjectReader bo = null;

                                m_businessModel.GetBusinessObject(m_businessObjectToQueryType,
                                                                  m_businessObjectToQuery, ref bo);
                                // The looked-up reader is cast to IBusinessObject, so a reader
                                // that does not implement it throws here and aborts the whole
                                // rebuild.
                                rowDef.DefaultBusinessObjectToQuery = (IBusinessObject)bo;
                                rowDef.QueryObject = m_businessModel.CreateQueryObject(m_businessObjectToQuery,
                                                                                       m_businessObjectToQueryType,
                                                                                       queryType);
                            }
                        }

                        // Defaults are set before the configured parameters, so a configured value
                        // for the same parameter, such as queryDateTime, replaces the default.
                        if (rowDef.QueryObject != null)
                        {
                            // set defaults
                            rowDef.QueryObject.SetParameter(BusinessObjectQueryParameters.queryDateTime, DateTime.MaxValue);
                            rowDef.QueryObject.UseCurrentShiftTimeRange = true;
                            rowDef.QueryObject.ShiftRosterCode = '@';
                            rowDef.QueryObject.QueryResultFormat = BusinessObjectQueryReturnFormat.codeDescription;

                            SetConfiguredQueryParameters(detailDef, ref rowDef);
                        }
                    }
                    m_rowDefinitions.Add(rowDef);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                Monitor.Exit(m_syncLock);
            }
        }

        /// <summary>
        /// Copies each named parameter from the definition onto the row's query, converting the
        /// value by the parameter's data type: time spans and text stay strings, numerics become
        /// Int32, and every other type is read as a DateTime. Unknown names are skipped; a conversion error is
        /// asserted and rethrown, which stops the whole rebuild.
        /// </summary>
        private void SetConfiguredQueryParameters(IPropertySheetDetail detailDef, ref BMPropertySheetRowDefinition bmRowDefinition)
        {
            SortedList sl = null;
            string paramName = "";
            BusinessObjectQueryParameters paramValue = BusinessObjectQueryParameters.undefined;
            detailDef.GetQueryParametersCollection(out sl);

            try
            {
                // SortedList keeps its keys sorted, so parameters are applied in key order rather
                // than definition order. If the collection comes back null, sl.Count throws inside
                // the try and is asserted and rethrown.
                for (int i = 0; i < sl.Count; i++)
                {
                    paramName = sl.GetKey(i).ToString();
                    paramValue = BusinessObjectQuery.GetQueryParameterNameFromString(paramName);
                    if (paramValue != BusinessObjectQueryParameters.undefined)
                    {
                        if (BusinessObjectQuery.GetQueryParameterDataType(paramValue) == BusinessModelDataTypeEnum.timeSpan)
                        {
                            string spanString = sl.GetByIndex(i).ToString();
                            bmRowDefinition.QueryObject.SetParameter(paramValue, spanString);                       
                        }
                        else if (BusinessObjectQuery.GetQueryParameterDataType(paramValue) == BusinessModelDataTypeEnum.numeric)
                        {
                            // Convert.ToInt32 accepts a string or a number: "15" gives 15, and 2.5
                            // gives 2 because halves round to even.
                            int paramVal = Convert.ToInt32(sl.GetByIndex(i));
                            bmRowDefinition.QueryObject.SetParameter(paramValue, paramVal);
                        }
                        else if (BusinessObjectQuery.GetQueryParameterDataType(paramValue) == BusinessModelDataTypeEnum.text)
                        {
                            bmRowDefinition.QueryObject.SetParameter(paramValue, sl.GetByIndex(i).ToString());
                        }
                        else
                        {
                            DateTime paramVal = Convert.ToDateTime(sl.GetByIndex(i));
                            bmRowDefinition.QueryObject.SetParameter(paramValue, paramVal);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Relays a row's change to sheet subscribers; nothing is raised when nobody has
        /// subscribed.
        /// </summary>
        private void OnRowDefinitionObjectChanged(int rowNumber, string labelText, string valueText)
        {
            if (OnRowValueChanged != null)
            {
                OnRowValueChanged(rowNumber, labelText, valueText);
            }
        }

        /// <summary>
        /// Retargets the sheet at another business object. The name and type are stored for later
        /// rebuilds, and each row with a query object and a business-object source gets that object
        /// as its default. All rows are then refreshed.
        /// </summary>
        public void ChangeQueryParameters(string boName, BusinessObjectType boType)
        {
            Monitor.Enter(m_syncLock);
            try
            {
                m_businessObjectToQuery = boName;
                m_businessObjectToQueryType = boType;

                IBusinessObjectReader bo = null;

                foreach (BMPropertySheetRowDefinition rowDef in m_rowDefinitions)
                {
                    // Each row's own monitor is held while its default object is swapped. The lock
                    // order here is m_syncLock first, then the row.
                    lock (rowDef)
                    {
                        // Rows without a query object get no default object here, including rows
                        // built while the target name was empty; only a rebuild creates their
                        // query.
                        if (rowDef.QueryObject != null)
                        {
                            if ((rowDef.QuerySource == BMQuerySource.localBusinessObject)
                                || (rowDef.QuerySource == BMQuerySource.serverBusinessObject)
                                || (rowDef.QuerySource == BMQuerySource.localThenServerBusinessObject))
                            {
                                // This row requires an interesting default BO to be associated
                                m_businessModel.GetBusinessObject(boType, boName, ref bo);
                                // The same lookup, with the same arguments, is repeated for every
                                // matching row.
                                rowDef.DefaultBusinessObjectToQuery = (IBusinessObject)bo;
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                Monitor.Exit(m_syncLock);
            }

            // The refresh runs after m_syncLock is released, and RefreshAllData takes it again
            // itself. It is skipped if the loop above threw.
            RefreshAllData();
        }

        public void RefreshAllData()
        {
            Monitor.Enter(m_syncLock);
            try
            {
                MMTrace.TraceInformation("Refresh Property Sheet: " + DateTime.Now.ToLongTimeString());
                foreach (BMPropertySheetRowDefinition rowDef in m_rowDefinitions)
                {
                    // Rows are refreshed in order while m_syncLock is held. An exception from one
                    // row stops the pass and reaches the caller, and the finally block releases
                    // the lock.
                    rowDef.RefreshData(false);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                Monitor.Exit(m_syncLock);
            }
        }

        private void SetAllowUpdateFlag(bool value)
        {
            Monitor.Enter(m_syncLock);
            try
            {
                MMTrace.TraceInformation("Setting property sheet update mode = " + value.ToString(), TraceCategory.BO);
                foreach (BMPropertySheetRowDefinition rowDef in m_rowDefinitions)
                {
                    rowDef.AllowUpdatesInResponseToBOChangeEvents = value;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                Monitor.Exit(m_syncLock);
            }
        }

        /// <summary>
        /// Returns a new list of KeyValuePair entries, each mapping a label to its current
        /// displayed result, in row order. Later changes to the sheet do not alter the list.
        /// </summary>
        public void GetDisplayedRows(out ArrayList rows)
        {
            Monitor.Enter(m_syncLock);
            try
            {
                rows = new ArrayList();

                KeyValuePair<string, string> nameValuePair;


                foreach (BMPropertySheetRowDefinition def in m_rowDefinitions)
                {
                    nameValuePair = new KeyValuePair<string, string>(def.RowDisplayName, def.DisplayedResult);
                    rows.Add(nameValuePair);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                Monitor.Exit(m_syncLock);
            }
        }

        /// <summary>
        /// Copies the row references into a new list under the lock. The row objects themselves are
        /// shared with the sheet, so changes made through them affect it.
        /// </summary>
        public void GetPropertyRowDefinitions(out List<BMPropertySheetRowDefinition> rowDefinitions)
        {
            Monitor.Enter(m_syncLock);
            try
            {
                rowDefinitions = new List<BMPropertySheetRowDefinition>();
                BMPropertySheetRowDefinition[] defArray = new BMPropertySheetRowDefinition[m_rowDefinitions.Count];
                m_rowDefinitions.CopyTo(defArray);
                rowDefinitions.AddRange(defArray);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Error obtaining property row definition objects: " + ex.Message, TraceCategory.BO);
                throw;
            }
            finally
            {
                Monitor.Exit(m_syncLock);
            }
        }

        /// <summary>
        /// Returns the internal box list itself, without taking the lock. Initialise replaces the
        /// list, so a caller holding an earlier reference still sees the old boxes.
        /// </summary>
        public void GetBoxes(out List<BMPropertySheetBox> boxes)
        {
            boxes = m_boxes;
        }
    }
}
