/*
 * Bridges a native client layer to the managed Dralelix object builder. DralelixNotifyManager
 * allocates a native equipment map and list in unmanaged memory and hooks sync-state and
 * reference-data events on the builder singleton. DralelixConnectionManager configures that
 * singleton, starts communications, subscribes to all event categories and reports each connection
 * change back to native code. EquipmentData recovers a business object from a GCHandle, keeps a
 * value history per property and forwards bulk changes to the native equipment through
 * UpdateAutoValues. Dispose() is the path into each class's Destruct; Dispose(false) does nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Interfaces;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Loader;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using System.Windows.Forms;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;


namespace DralelixInterface
{
    //==============================================================
    partial class DralelixNotifyManager : IDisposable
    {
        private unsafe _RTL_CRITICAL_SECTION* m_pCriticalSection;
        private unsafe DralelixClientLayer* m_pClientLayer;
        /// <summary>
        /// Starts true in the constructor; EnableRealTimeNotify overwrites it.
        /// </summary>
        private bool m_bRealTimeNotify;
        /// <summary>
        /// Guards the map and list pointers while Destruct destroys, frees and nulls them.
        /// </summary>
        private readonly object m_equipmentLock = new object();
        private unsafe std.TEquipmentMap* m_pEquipmentMap;
        private unsafe std.DralelixObjectLists* m_pEquipmentLists;

        // time (starttime, endtime) for historic animation; ignored for live data
        private DateTime m_startTime;
        private DateTime m_endTime;
        private List<string> m_tags;
        private string m_tagBase;
        private unsafe IHistoricDataObserver* m_pObserver;
        private int m_nNextTagId;

        public unsafe DralelixNotifyManager(DralelixClientLayer* pClientLayer)
        {
            m_bRealTimeNotify = true;
            m_pClientLayer = pClientLayer;
            m_tags = new List<string>();
            m_tagBase = "vxh_";
            m_pObserver = null;
            m_nNextTagId = 1;

            // create blank
            m_pEquipmentMap = (std.TEquipmentMap*)Marshal.AllocHGlobal(sizeof(std.TEquipmentMap));
            // bMessy turns true only once Construct returns; if Construct throws, the finally
            // block frees the raw block before the exception leaves the constructor, so the
            // AllocHGlobal memory is not kept with a half-built map.
            bool bMessy = false;
            try
            {
                m_pEquipmentMap->Construct();
                bMessy = true;
            }
            finally
            {
                if (!bMessy)
                    Marshal.FreeHGlobal((IntPtr)m_pEquipmentMap);
            }

            // Same pattern for the list: the head node is created and the count zeroed inside the
            // try, and the block is freed in finally if either step throws.
            m_pEquipmentLists = (std.DralelixObjectLists*)Marshal.AllocHGlobal(sizeof(std.DralelixObjectLists));
            bMessy = false;
            try
            {
                m_pEquipmentLists->head = m_pEquipmentLists->CreateHeadNode();
                m_pEquipmentLists->count = 0;
                bMessy = true;
            }
            finally
            {
                if (!bMessy)
                    Marshal.FreeHGlobal((IntPtr)m_pEquipmentLists);
            }

            // The handlers are attached to the singleton returned by Instance(), so that singleton
            // references this object until Destruct removes the same three handlers.
            ClientLayerObjectBuilderLoader.Instance().OnEventServerSynchronisationStateChanged
                += new SyncStateChangedDelegate(this.OnSyncStateChanged);
            IReferenceDataReader pRef = ClientLayerObjectBuilderLoader.Instance().GetReferenceDataReaderInstance();
            pRef.OnReferenceGroupObjectChanged += new OnReferenceGroupObjectChangedDelegate(OnReferenceGroupObjectChanged);
            pRef.OnReferenceGroupMajorVersionPublished += new OnReferenceGroupMajorVersionPublishedDelegate(this.OnReferenceGroupMajorVersionPublished);
        }

        //--------------------------------------------------------------
        unsafe void Destruct()
        {
            // kill event handler for sync state change
            ClientLayerObjectBuilderLoader.Instance().OnEventServerSynchronisationStateChanged
                -= new SyncStateChangedDelegate(this.OnSyncStateChanged);
            // A new delegate for the same target and method compares equal to the one added in the
            // constructor, so each -= removes that registration.
            IReferenceDataReader pRef = ClientLayerObjectBuilderLoader.Instance().GetReferenceDataReaderInstance();
            pRef.OnReferenceGroupObjectChanged -= new OnReferenceGroupObjectChangedDelegate(OnReferenceGroupObjectChanged);
            pRef.OnReferenceGroupMajorVersionPublished -= new OnReferenceGroupMajorVersionPublishedDelegate(this.OnReferenceGroupMajorVersionPublished);

            // The map and the list are destroyed and freed under m_equipmentLock and the pointers
            // nulled, so a second Destruct call skips the release.
            lock (m_equipmentLock)
            {
                // callee of this function doesn't deallocate e-table, allocated in constructor, so do it here
                if (m_pEquipmentMap != null)
                {
                    // Destroy tears down the native contents before FreeHGlobal releases the block
                    // they live in; the reverse order would run Destroy on freed memory.
                    m_pEquipmentMap->Destroy();
                    Marshal.FreeHGlobal((IntPtr)m_pEquipmentMap);
                    m_pEquipmentMap = null;
                }
                if (m_pEquipmentLists != null)
                {
                    m_pEquipmentLists->Destroy();
                    Marshal.FreeHGlobal((IntPtr)m_pEquipmentLists);
                    m_pEquipmentLists = null;
                }
            }
        }

        //--------------------------------------------------------------
        public void UnloadHistoricData()
        {
            // Emptying the tag list makes IsDataLoaded return true afterwards.
            m_tags.Clear();
            DralelixInterfaceDLL.AFX_MANAGE_STATE_Deconstructor();
        }

        //--------------------------------------------------------------
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsDataLoaded()
        {
            // m_tags holds the tags of requests still loading (LoadHistoricData adds, OnSyncStateChanged
            // removes the finished ones), so an empty list means the requested data is loaded.
            return m_tags.Count == 0;
        }

        //--------------------------------------------------------------
        public void DoHistoricNotify(DateTime startTime, DateTime endTime)
        {
            // The window is stored before the DoNotifyAll overload runs; DoNotifyAll() below
            // passes the same 16 without touching these fields, so they keep the last window set
            // here.
            m_startTime = startTime;
            m_endTime = endTime;
            const int kAll = 16;
            DoNotifyAll(kAll);
        }

        //--------------------------------------------------------------
        public void DoNotifyAll()
        {
            const int kAll = 16;
            DoNotifyAll(kAll);
        }

        //==============================================================
        public void EnableRealTimeNotify([MarshalAs(UnmanagedType.U1)] bool bEnable)
        {
            // Only stores the new value; nothing here subscribes or sends a notification.
            if (bEnable != m_bRealTimeNotify)
            {
                m_bRealTimeNotify = bEnable;
            }
        }
		
		//==============================================================
        #region IDisposable Pattern

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // With bDisposing false nothing is released, so the native map and list are freed only
            // through Dispose().
            if (bDisposing)
            {
                // free managed resources
                Destruct();
            }

            return;
        }

        //--------------------------------------------------------------
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this); // tells engine not check the Finalizer
        }
        #endregion

    }

    //==============================================================
    partial class DralelixConnectionManager : IDisposable
    {
        /// <summary>
        /// Native parent handed to CheckConnectionState on every connection change; Release sets it
        /// to null.
        /// </summary>
        private unsafe DralelixClientLayer* m_pParent;
        private IClientLayerObjectBuilder m_pComponentBuilder;
        /// <summary>
        /// Per-subsystem flags, each set by OnConnectionEstablished and cleared by OnConnectionLost
        /// for the matching subsystem.
        /// </summary>
        public bool EventServerConnected = false;
        public bool GeneralServicesConnected = false;
        public bool ReferenceDataConnected = false;

        //--------------------------------------------------------------
        public unsafe DralelixConnectionManager(DralelixClientLayer* pParent)
        {
            m_pParent = pParent;

            //This line needs to be run at the app initialization before the referenceDataStore singleton is created.
            Lanbedex.Dralelix.Common.ConfigurationManager.SetDefaultConfigurationFolderPath();

            m_pComponentBuilder = ClientLayerObjectBuilderLoader.Instance();
        }

        //--------------------------------------------------------------
        private void Destruct()
        {
            // This disposes the object obtained from ClientLayerObjectBuilderLoader.Instance(),
            // the same accessor DralelixNotifyManager uses for its event subscriptions.
            if (m_pComponentBuilder != null)
            {
                m_pComponentBuilder.Dispose();
            }
        }

        //==============================================================
        public unsafe void Release()
        {
            // Detaches from the native parent and removes the two connection handlers Connect
            // added; delegates with the same target and method compare equal, so -= finds them.
            m_pParent = null;

            m_pComponentBuilder.GetCommunicationsManagerInstance().OnConnectionEstablished -= new Lanbedex.Dralelix.CommunicationsManager.Interfaces.ConnectionStateDelegate(OnConnectionEstablished);
            m_pComponentBuilder.GetCommunicationsManagerInstance().OnConnectionLost -= new Lanbedex.Dralelix.CommunicationsManager.Interfaces.ConnectionStateDelegate(OnConnectionLost);
        }

        /// <summary>
        /// Order matters here: reference groups are registered before Initialise, connection
        /// handlers are attached before Start so events raised once communications begin are
        /// received, and the status handler is attached only for the duration of this call.
        /// </summary>
        public void Connect()
        {
            List<ReferenceGroupKeyPair> refList = new List<ReferenceGroupKeyPair>();
            refList.Add(new ReferenceGroupKeyPair("DataTokenGroup", "Equipment"));
            refList.Add(new ReferenceGroupKeyPair("PropertySheetDefinitionGroup", "PropertySheetDefinitionGroup"));
            IClientLayerObjectBuilder pClientBuilder = m_pComponentBuilder;
            pClientBuilder.OnStatusMessage += new StatusMessageDelegate(this.OnStatusMessage);
            pClientBuilder.RegisterRequiredReferenceGroups(refList);
            pClientBuilder.Initialise("VIZEX", "Default", false);

            // register to be informed when a connection or loss of connection to required sub-systems is made or lost
            pClientBuilder.GetCommunicationsManagerInstance().OnConnectionEstablished += new 
                Lanbedex.Dralelix.CommunicationsManager.Interfaces.ConnectionStateDelegate(this.OnConnectionEstablished);
            pClientBuilder.GetCommunicationsManagerInstance().OnConnectionLost += new
                Lanbedex.Dralelix.CommunicationsManager.Interfaces.ConnectionStateDelegate(this.OnConnectionLost);

            // connect to server
            pClientBuilder.GetCommunicationsManagerInstance().Start();

            // subscribe to every event category
            EventCategory category = new EventCategory(EventCategoryCode.ALL);
            // The subscription is made after the communications manager has been started.
            pClientBuilder.GetSubscriptionManager().Subscribe(category);

            // Status messages are observed only while Connect runs; after this line the builder no
            // longer calls OnStatusMessage on this object.
            pClientBuilder.OnStatusMessage -= new StatusMessageDelegate(this.OnStatusMessage);

        }
        //==============================================================
        private unsafe void OnConnectionEstablished(Lanbedex.Dralelix.CommunicationsManager.Interfaces.ConnectionSubsystem connectionSubsystem)
        {
            // Only Events, GeneralServices and ReferenceData change a flag; any other subsystem
            // value still reaches CheckConnectionState with all flags unchanged.
            if (connectionSubsystem == Lanbedex.Dralelix.CommunicationsManager.Interfaces.ConnectionSubsystem.Events)
            {
                EventServerConnected = true;
            }
            else if (connectionSubsystem == Lanbedex.Dralelix.CommunicationsManager.Interfaces.ConnectionSubsystem.GeneralServices)
            {
                GeneralServicesConnected = true;
            }
            else if (connectionSubsystem == Lanbedex.Dralelix.CommunicationsManager.Interfaces.ConnectionSubsystem.ReferenceData)
            {
                ReferenceDataConnected = true;
            }

            DralelixInterfaceDLL.CheckConnectionState(m_pParent);
        }

        //--------------------------------------------------------------
        private unsafe void OnConnectionLost(Lanbedex.Dralelix.CommunicationsManager.Interfaces.ConnectionSubsystem connectionSubsystem)
        {
            // Mirror of OnConnectionEstablished: clears the matching flag, then lets native code
            // re-evaluate the overall state.
            if (connectionSubsystem == Lanbedex.Dralelix.CommunicationsManager.Interfaces.ConnectionSubsystem.Events)
            {
                EventServerConnected = false;
            }
            else if (connectionSubsystem == Lanbedex.Dralelix.CommunicationsManager.Interfaces.ConnectionSubsystem.GeneralServices)
            {
                GeneralServicesConnected = false;
            }
            else if (connectionSubsystem == Lanbedex.Dralelix.CommunicationsManager.Interfaces.ConnectionSubsystem.ReferenceData)
            {
                ReferenceDataConnected = false;
            }

            DralelixInterfaceDLL.CheckConnectionState(m_pParent);
        }

        //==============================================================
        #region IDisposable Pattern

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // Dispose(false) does nothing, so the builder singleton is disposed only by Dispose().
            if (bDisposing)
            {
                // free managed resources
                Destruct();
            }
        }

        //--------------------------------------------------------------
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this); // tells engine not check the Finalizer
        }
        #endregion
    }

    //==============================================================
    class EquipmentData : IDisposable
    {
        /// <summary>
        /// Value history for one property: m_times[i] is when m_values[i] became the current value,
        /// and both lists grow and clear together under the lock on m_values.
        /// </summary>
        public class AttributeValues
        {
            private IBMProperty m_pProperty;
            private List<DateTime> m_times;
            private List<string> m_values;

            public AttributeValues(IBMProperty pProperty)
            {
                m_pProperty = pProperty;
                m_times = new List<DateTime>();
                m_values = new List<string>();
            }

            //==============================================================
            public void LoadValues(List<BusinessModelChangeNotification> notificationList)
            {
                // Appends an entry only when the value at a notification's time differs from the
                // value at the previous notification, or when the history is empty. Example:
                // values A, A, B, A at t1..t4 give (t1,A), (t3,B), (t4,A). A null property or null
                // list leaves the history untouched.
                string pLastValue = null;
                string szValue = null;
                if (m_pProperty != null && notificationList != null)
                {
                    lock (m_values)
                    {
                        object[] args = new object[1];
                        args[0] = m_pProperty.DisplayName;
                        MMTrace.TraceInformation("VIZEX: Loading Attribute Values for ({0}).", args);
                        foreach (var notification in notificationList)
                        {
                            DateTime tempTime = notification.ChangedEventDateTime;
                            m_pProperty.GetPropertyValue(tempTime, out szValue);
                            if ((m_values.Count == 0) || (szValue.CompareTo(pLastValue) != 0))
                            {
                                m_times.Add(tempTime);
                                m_values.Add(szValue);
                            }
                            pLastValue = szValue;
                        }
                        args = new object[1];
                        args[0] = m_values.Count;
                        MMTrace.TraceInformation("VIZEX: {0} Attributes loaded.", args);
                    }
                }
            }

            //==============================================================
            [return: MarshalAs(UnmanagedType.U1)]
            public bool UpdateValues(BusinessModelBulkChangeNotification changeNotification, [MarshalAs(UnmanagedType.U1)] bool bClear)
            {
                string szValue = null;
                bool bChanged = false;
                if (m_pProperty != null)
                {
                    // The value is read at the bulk change's MaxDateTime; when it equals the
                    // newest stored value the history is left as is and false is returned.
                    DateTime tempTime = changeNotification.MaxDateTime;
                    DateTime time = tempTime;
                    m_pProperty.GetPropertyValue(tempTime, out szValue);
                    bChanged = true;
                    lock (m_values)
                    {
                        if (m_values.Count > 0 && szValue.CompareTo(m_values[m_values.Count - 1]) == 0)
                        {
                            bChanged = false;
                        }
                        else
                        {
                            if (tempTime == DateTime.MaxValue)
                            {
                                // can't show time in the future, so use current time
                                time = DateTime.Now;
                            }
                            // With bClear the history collapses to this one entry, e.g.
                            // [(t1,X),(t2,Y)] plus Z becomes [(time,Z)].
                            if (bClear)
                            {
                                m_times.Clear();
                                m_values.Clear();
                            }
                            m_times.Add(time);
                            m_values.Add(szValue);
                        }
                    }
                }
                // False also when no property is attached.
                return bChanged;
            }
        }

        //==============================================================
        protected unsafe DralelixEquipment* m_pEquipment;
        /// <summary>
        /// True for live equipment: the constructor then subscribes to bulk changes and Destruct
        /// takes the locked path.
        /// </summary>
        protected bool m_bLiveData;
        protected DateTime m_startTime;
        /// <summary>
        /// Whether the bulk-change handler is attached; EnableNotify and Destruct keep it in step
        /// with the subscription, and both change handlers call native code only while it is true.
        /// </summary>
        protected bool m_bNotify;
        /// <summary>
        /// Held by Destruct while it unsubscribes and by the change handlers, which use a
        /// zero-timeout TryEnter so they skip their work instead of waiting.
        /// </summary>
        protected readonly object m_destructorLock = new object();
        protected IBusinessObjectReader m_businessObject;
        protected List<DateTime> m_changeTimes;
        protected List<BusinessModelChangeNotification> m_notificationList = null;
        /// <summary>
        /// Property name to value history; built once in the constructor and locked while live
        /// updates run.
        /// </summary>
        protected Dictionary<string, AttributeValues> m_pPropertyMap;
        protected BMPropertySheet m_bmPropSheet;
        
        //==============================================================
        public unsafe EquipmentData(DralelixEquipment* pEquipment, [MarshalAs(UnmanagedType.U1)] bool bLive)
        {
            m_pEquipment = pEquipment;
            m_bLiveData = bLive;
            m_bNotify = false;
            m_bmPropSheet = null;
            // m_pBusinessObject holds a GCHandle as an integer. The handle must still be allocated
            // here, because FromIntPtr turns it back into the business object.
            m_businessObject = (IBusinessObjectReader)GCHandle.FromIntPtr(new IntPtr(pEquipment->m_pBusinessObject)).Target;
            m_notificationList = null;
            m_pPropertyMap = new Dictionary<string, AttributeValues>();
            // One value history for each property the business object supports.
            List<IBMProperty> properties;
            m_businessObject.Properties.GetSupportedProperties(out properties);
            // A repeated PropertyName replaces the earlier entry, so the last property with that
            // name wins.
            foreach (IBMProperty property in properties)
            {
                m_pPropertyMap[property.PropertyName] = new AttributeValues(property);
            }

            // Only live data subscribes here; historic equipment keeps m_bNotify false until
            // EnableNotify(true) is called.
            bool bNotify = true;
            if (m_bLiveData && m_bNotify != bNotify)
            {
                m_bNotify = true;
                m_businessObject.OnBusinessObjectChangedBulk += new OnBusinessObjectChangedBulkDelegate(this.OnEquipmentChanged);
            }
        }

        //--------------------------------------------------------------
        private void Destruct()
        {
            // Historic equipment that never enabled notification has nothing to undo and skips the
            // lock.
            if (m_bLiveData || m_bNotify)
            {
                // Taking the lock waits until a handler currently holding it has finished before
                // the handler is removed.
                lock (m_destructorLock)
                {
                    if (m_bNotify)
                    {
                        m_bNotify = false;
                        m_businessObject.OnBusinessObjectChangedBulk -= new OnBusinessObjectChangedBulkDelegate(this.OnEquipmentChanged);
                    }

                    // kill registered property sheet
                    if (m_bmPropSheet != null)
                    {
                        m_bmPropSheet.OnRowValueChanged -= new PropertySheetValueChangedDelegate(this.OnPropertySheetRowValueChanged);                        
                    }
                }
            }
        }


        //==============================================================
        public unsafe void OnPropertySheetRowValueChanged(int rowNumber, string labelText, string valueText)
        {
            // The row number and texts are not used; any row change passes 4 to UpdateAutoValues
            // while notification is on.
            if (m_bNotify)
            {
                // if destructor in progress, attempting to lock
                // m_destructorLock will block on virtual destructor
                // thereby causing a Pure Virtual Method Called (runtime lib error)
                if (Monitor.TryEnter(m_destructorLock, 0))
                {
                    try
                    {
                        m_pEquipment->UpdateAutoValues(4);
                    }
                    finally
                    {
                        Monitor.Exit(m_destructorLock);
                    }
                }
            }
        }

        //==============================================================
        public unsafe void OnEquipmentChanged(IBusinessObjectReader sender, BusinessModelBulkChangeNotification changeNotification)
        {
            // The trace is written before the lock, so it appears even for changes dropped below.
            object[] args = new object[1];
            args[0] = sender.Code;
            MMTrace.TraceInformation("VIZEX: EquipmentData::OnEquipmentChanged({0})", args);

            // A zero timeout returns at once: while Destruct or another handler holds the lock,
            // this change is dropped, not queued.
            if (!Monitor.TryEnter(m_destructorLock, 0))
            {
                return;
            }
            try
            {
                // See http://support.microsoft.com/kb/815808 for calls like OnEquipmentChanged coming in after close to purecall
                // Variable (m_bNotify) can change 'between' setting to true and first call to Change Notification Methods (HasDataElementChanged)
                // to protect against this we've locked the destructorLock mutex and double checked m_bNotify here.
                int nChanges = 0;
                // nChanges is a bit set: 1 for model property changes, 2 when some attribute
                // history actually changed; both together give 3.
                if (changeNotification.HasDataElementChanged(BusinessModelDataElement.modelProperties))
                {
                    nChanges = 1;
                }
                if (changeNotification.HasDataElementChanged(BusinessModelDataElement.attributeValue))
                {
                    if (UpdateLiveAttributes(changeNotification))
                    {
                        nChanges |= 2;
                    }
                }
                // Attribute histories were already updated above even when notification is off;
                // only the call into native code is skipped, as it is when nothing changed.
                if (!m_bNotify || nChanges == 0)
                {
                    return;
                }
                m_pEquipment->UpdateAutoValues(nChanges);
            }
            finally
            {
                Monitor.Exit(m_destructorLock);
            }
        }

        //==============================================================
        [return: MarshalAs(UnmanagedType.U1)]
        public bool UpdateLiveAttributes(BusinessModelBulkChangeNotification changeNotification)
        {
            bool bChanged = false;
            lock (m_pPropertyMap)
            {
                foreach (var pValue in m_pPropertyMap.Values)
                {
                    if (pValue != null)
                    {
                        // The call comes first in the expression so every property is updated;
                        // with bChanged first, short-circuiting would skip the rest after the
                        // first change. bClear true keeps only the latest value in each history.
                        bChanged = pValue.UpdateValues(changeNotification, true) || bChanged;
                    }
                }
            }
            return bChanged;
        }

        //==============================================================
        public void EnableNotify([MarshalAs(UnmanagedType.U1)] bool bNotify)
        {
            // The equality check keeps the handler from being added twice; after a live
            // constructor has subscribed, EnableNotify(true) does nothing.
            if (m_bNotify != bNotify)
            {
                m_bNotify = bNotify;
                if (bNotify)
                {
                    m_businessObject.OnBusinessObjectChangedBulk += new OnBusinessObjectChangedBulkDelegate(this.OnEquipmentChanged);
                }
                else
                {
                    m_businessObject.OnBusinessObjectChangedBulk -= new OnBusinessObjectChangedBulkDelegate(this.OnEquipmentChanged);
                }
            }
        }

        //==============================================================
        #region IDisposable Pattern

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // Dispose(false) skips Destruct, leaving the subscription in place.
            if (bDisposing)
            {
                // free managed resources
                Destruct();
            }
        }

        //--------------------------------------------------------------
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this); // tells engine not check the Finalizer
        }
        #endregion
    }
}
