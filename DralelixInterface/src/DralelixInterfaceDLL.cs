// The native half of DralelixInterface.dll. In the original it is C++ (MFC) compiled into the same
// mixed-mode module as the managed proxies; here it is C# with the members the proxies use and the
// entry the host (VIZEX) calls. The native objects live in unmanaged memory as they did there, and
// each keeps its managed partners through GCHandles (what a C++/CLI gcroot<> holds).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Loader;
using Lanbedex.Dralelix.Common;

namespace DralelixInterface
{
    //==============================================================
    // The host's client layer: the connection, the historic-data notifier and the host's callbacks.
    internal struct DralelixClientLayer
    {
        public IntPtr m_connection;         // gcroot<DralelixConnectionManager>
        public IntPtr m_notify;             // gcroot<DralelixNotifyManager>
        public IntPtr m_onStatus;           // gcroot<Action<string>>
        public IntPtr m_onConnectionState;  // gcroot<Action<bool, bool, bool>>
    }

    //==============================================================
    // The host's list of equipment, filled from the business model.
    internal unsafe struct DralelixEquipmentList
    {
        public IntPtr m_proxy;              // gcroot<EquipmentListProxy>, also the list's lock
        public IntPtr m_onAdded;            // gcroot<Action<IntPtr>>
        public IntPtr m_onChanged;          // gcroot<Action<IntPtr, int>>
        public std.DralelixObjectLists m_equipment;   // DralelixEquipment*

        public void UpdateAutoValues(int flags)
        {
            lock (Module1.Target(m_proxy))
            {
                for (std.Node* node = m_equipment.head->next; node != m_equipment.head; node = node->next)
                {
                    ((DralelixEquipment*)node->value)->UpdateAutoValues(flags);
                }
            }
        }
    }

    //==============================================================
    // One equipment of a list: its business object (as a GCHandle) and its managed partners.
    internal unsafe struct DralelixEquipment
    {
        public void* m_pBusinessObject;     // GCHandle of the IBusinessObjectReader
        public IntPtr m_data;               // gcroot<EquipmentData>
        public IntPtr m_proxy;              // gcroot<DralelixEquipmentProxy>
        public _RTL_CRITICAL_SECTION* m_pCriticalSection;
        public DralelixEquipmentList* m_pList;

        public IBusinessObjectReader BusinessObject
        {
            get { return (IBusinessObjectReader)GCHandle.FromIntPtr(new IntPtr(m_pBusinessObject)).Target; }
        }

        // flags: 1 property-sheet definition, 2 properties, 4 a property-sheet row value, 16 all
        public void UpdateAutoValues(int flags)
        {
            Module1.EnterCriticalSection(m_pCriticalSection);
            try
            {
                fixed (DralelixEquipment* self = &this)
                {
                    ((Action<IntPtr, int>)Module1.Target(m_pList->m_onChanged))((IntPtr)self, flags);
                }
            }
            finally
            {
                Module1.LeaveCriticalSection(m_pCriticalSection);
            }
        }
    }

    //==============================================================
    // The host's reference-data observer.
    internal struct IReferenceDataObserver
    {
        public IntPtr m_proxy;                      // gcroot<ReferenceDataProxy>
        public IntPtr m_onObjectChanged;            // gcroot<Action<string, string, long>>
        public IntPtr m_onMajorVersionPublished;    // gcroot<Action<long, DateTime>>

        public void OnReferenceGroupObjectChanged(string referenceGroupName, string referenceGroupType, long referenceGroupVersion)
        {
            ((Action<string, string, long>)Module1.Target(m_onObjectChanged))(referenceGroupName, referenceGroupType, referenceGroupVersion);
        }

        public void OnReferenceGroupMajorVersionPublished(long majorVersionNumber, DateTime publishTime)
        {
            ((Action<long, DateTime>)Module1.Target(m_onMajorVersionPublished))(majorVersionNumber, publishTime);
        }
    }

    //==============================================================
    // The host's observer of one historic-data load.
    internal struct IHistoricDataObserver
    {
        public IntPtr m_onLoaded;           // gcroot<Action>

        public void OnHistoricDataLoaded()
        {
            ((Action)Module1.Target(m_onLoaded))();
        }
    }

    //==============================================================
    // Win32 CRITICAL_SECTION: here a monitor on a managed object.
    internal struct _RTL_CRITICAL_SECTION
    {
        public IntPtr m_lock;               // gcroot<object>
    }

    //==============================================================
    internal static unsafe class std
    {
        // std::map of the notifier's equipment.
        internal struct TEquipmentMap
        {
            private IntPtr m_map;           // gcroot<Dictionary<string, IntPtr>>

            public void Construct()
            {
                m_map = Module1.GcRoot(new Dictionary<string, IntPtr>());
            }

            public void Destroy()
            {
                Module1.FreeGcRoot(m_map);
                m_map = IntPtr.Zero;
            }
        }

        internal struct Node
        {
            public Node* next;
            public Node* prev;
            public void* value;
        }

        // std::list<void*> with its head node.
        internal struct DralelixObjectLists
        {
            public Node* head;
            public int count;

            public Node* CreateHeadNode()
            {
                Node* node = (Node*)Module1.@new(sizeof(Node));
                node->next = node;
                node->prev = node;
                return node;
            }

            public void push_back(void* value)
            {
                Node* node = (Node*)Module1.@new(sizeof(Node));
                node->value = value;
                node->next = head;
                node->prev = head->prev;
                head->prev->next = node;
                head->prev = node;
                count++;
            }

            public void remove(void* value)
            {
                for (Node* node = head->next; node != head; node = node->next)
                {
                    if (node->value == value)
                    {
                        node->prev->next = node->next;
                        node->next->prev = node->prev;
                        Module1.delete(node);
                        count--;
                        return;
                    }
                }
            }

            public void Destroy()
            {
                while (head->next != head)
                {
                    remove(head->next->value);
                }
                Module1.delete(head);
                head = null;
            }
        }
    }

    //==============================================================
    // Module-level functions.
    internal static unsafe class Module1
    {
        public static void* @new(int size)
        {
            byte* p = (byte*)Marshal.AllocHGlobal(size);
            for (int i = 0; i < size; i++)
            {
                p[i] = 0;
            }
            return p;
        }

        public static void delete(void* p)
        {
            Marshal.FreeHGlobal((IntPtr)p);
        }

        public static IntPtr GcRoot(object target)
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(target));
        }

        public static object Target(IntPtr gcRoot)
        {
            return GCHandle.FromIntPtr(gcRoot).Target;
        }

        public static void FreeGcRoot(IntPtr gcRoot)
        {
            if (gcRoot != IntPtr.Zero)
            {
                GCHandle.FromIntPtr(gcRoot).Free();
            }
        }

        public static void InitializeCriticalSection(_RTL_CRITICAL_SECTION* pSection)
        {
            pSection->m_lock = GcRoot(new object());
        }

        public static void EnterCriticalSection(_RTL_CRITICAL_SECTION* pSection)
        {
            Monitor.Enter(Target(pSection->m_lock));
        }

        public static void LeaveCriticalSection(_RTL_CRITICAL_SECTION* pSection)
        {
            Monitor.Exit(Target(pSection->m_lock));
        }

        public static void DeleteCriticalSection(_RTL_CRITICAL_SECTION* pSection)
        {
            FreeGcRoot(pSection->m_lock);
            pSection->m_lock = IntPtr.Zero;
        }

        // Adds an equipment the business model holds to a list and tells the host.
        public static void AddEquipment(DralelixEquipmentList* pList, IBusinessObjectReader businessObject)
        {
            lock (Target(pList->m_proxy))
            {
                for (std.Node* node = pList->m_equipment.head->next; node != pList->m_equipment.head; node = node->next)
                {
                    if (((DralelixEquipment*)node->value)->BusinessObject == businessObject)
                    {
                        return;
                    }
                }
                DralelixEquipment* pEquipment = (DralelixEquipment*)@new(sizeof(DralelixEquipment));
                pEquipment->m_pList = pList;
                pEquipment->m_pBusinessObject = GCHandle.ToIntPtr(GCHandle.Alloc(businessObject)).ToPointer();
                pEquipment->m_proxy = GcRoot(new DralelixEquipmentProxy(pEquipment));
                pEquipment->m_data = GcRoot(new EquipmentData(pEquipment, true));
                pList->m_equipment.push_back(pEquipment);
                ((Action<IntPtr>)Target(pList->m_onAdded))((IntPtr)pEquipment);
            }
        }

        public static void DeleteEquipment(DralelixEquipment* pEquipment)
        {
            ((EquipmentData)Target(pEquipment->m_data)).Dispose();
            FreeGcRoot(pEquipment->m_data);
            ((DralelixEquipmentProxy)Target(pEquipment->m_proxy)).Dispose();
            FreeGcRoot(pEquipment->m_proxy);
            GcHandleWrapper.ReleaseHandle((GcHandleWrapper*)&pEquipment->m_pBusinessObject);
            delete(pEquipment);
        }
    }

    //==============================================================
    /// <summary>
    /// The DLL's exported functions: what the host calls, and the module functions the managed half
    /// calls back. Handles given to the host are the native objects' addresses.
    /// </summary>
    public static unsafe class DralelixInterfaceDLL
    {
        internal static void CheckConnectionState(DralelixClientLayer* pClientLayer)
        {
            if (pClientLayer == null)
            {
                return;
            }
            DralelixConnectionManager connection = (DralelixConnectionManager)Module1.Target(pClientLayer->m_connection);
            ((Action<bool, bool, bool>)Module1.Target(pClientLayer->m_onConnectionState))(connection.EventServerConnected, connection.GeneralServicesConnected, connection.ReferenceDataConnected);
        }

        internal static void ShowStatusMessage(DralelixClientLayer* pClientLayer, string message)
        {
            ((Action<string>)Module1.Target(pClientLayer->m_onStatus))(message);
        }

        // The MFC module-state guard ends here; managed code keeps no module state.
        internal static void AFX_MANAGE_STATE_Deconstructor()
        {
        }

        private static DralelixNotifyManager Notify(IntPtr clientLayer)
        {
            return (DralelixNotifyManager)Module1.Target(((DralelixClientLayer*)clientLayer)->m_notify);
        }

        /// <summary>
        /// Creates the client layer; the host's folders (LocalMachineInformation.ApplicationFolder,
        /// DynamicAssemblyFolder) must be set first. onConnectionState gets the event server, general
        /// services and reference data connection flags whenever one changes.
        /// </summary>
        public static IntPtr CreateClientLayer(Action<string> onStatus, Action<bool, bool, bool> onConnectionState)
        {
            DralelixClientLayer* pClientLayer = (DralelixClientLayer*)Module1.@new(sizeof(DralelixClientLayer));
            pClientLayer->m_onStatus = Module1.GcRoot(onStatus);
            pClientLayer->m_onConnectionState = Module1.GcRoot(onConnectionState);
            pClientLayer->m_connection = Module1.GcRoot(new DralelixConnectionManager(pClientLayer));
            return (IntPtr)pClientLayer;
        }

        /// <summary>
        /// Starts the client layer and connects to the servers.
        /// </summary>
        public static void Connect(IntPtr clientLayer)
        {
            DralelixClientLayer* pClientLayer = (DralelixClientLayer*)clientLayer;
            ((DralelixConnectionManager)Module1.Target(pClientLayer->m_connection)).Connect();
            pClientLayer->m_notify = Module1.GcRoot(new DralelixNotifyManager(pClientLayer));
        }

        /// <summary>
        /// The equipment of the real-time business model: onEquipmentAdded for each one there is and
        /// each one added later, onEquipmentChanged(equipment, flags) when its values change.
        /// </summary>
        public static IntPtr CreateEquipmentList(IntPtr clientLayer, Action<IntPtr> onEquipmentAdded, Action<IntPtr, int> onEquipmentChanged)
        {
            DralelixEquipmentList* pList = (DralelixEquipmentList*)Module1.@new(sizeof(DralelixEquipmentList));
            pList->m_onAdded = Module1.GcRoot(onEquipmentAdded);
            pList->m_onChanged = Module1.GcRoot(onEquipmentChanged);
            pList->m_equipment.head = pList->m_equipment.CreateHeadNode();
            IBusinessModel model = ClientLayerObjectBuilderLoader.Instance().GetBusinessModelManagerInstance().GetRealTimeBusinessModel();
            EquipmentListProxy proxy = new EquipmentListProxy(pList, model);
            pList->m_proxy = Module1.GcRoot(proxy);
            model.OnBusinessObjectAdded += new BusinessObjectIdentificationDelegate(proxy.OnBusinessObjectAdded);
            List<IBusinessObjectEquipment> equipment;
            model.GetAllEquipmentBusinessObjects(out equipment);
            foreach (IBusinessObjectEquipment businessObject in equipment)
            {
                proxy.OnBusinessObjectAdded(model, BusinessObjectType.haulUnit, businessObject);
            }
            Notify(clientLayer).AddEquipmentList(pList);
            return (IntPtr)pList;
        }

        public static string GetEquipmentCode(IntPtr equipment)
        {
            return ((DralelixEquipment*)equipment)->BusinessObject.Code;
        }

        /// <summary>
        /// The equipment's current property values by property name.
        /// </summary>
        public static SortedList<string, string> GetEquipmentValues(IntPtr equipment)
        {
            DralelixEquipment* pEquipment = (DralelixEquipment*)equipment;
            SortedList<string, string> values = new SortedList<string, string>();
            Module1.EnterCriticalSection(pEquipment->m_pCriticalSection);
            try
            {
                List<IBMProperty> properties;
                pEquipment->BusinessObject.Properties.GetSupportedProperties(out properties);
                foreach (IBMProperty property in properties)
                {
                    string value;
                    property.GetPropertyValue(out value);
                    values[property.PropertyName] = value;
                }
            }
            finally
            {
                Module1.LeaveCriticalSection(pEquipment->m_pCriticalSection);
            }
            return values;
        }

        public static void ReleaseEquipmentList(IntPtr clientLayer, IntPtr equipmentList)
        {
            DralelixEquipmentList* pList = (DralelixEquipmentList*)equipmentList;
            Notify(clientLayer).RemoveEquipmentList(pList);
            EquipmentListProxy proxy = (EquipmentListProxy)Module1.Target(pList->m_proxy);
            proxy.m_model.OnBusinessObjectAdded -= new BusinessObjectIdentificationDelegate(proxy.OnBusinessObjectAdded);
            proxy.Release();
            lock (proxy)
            {
                for (std.Node* node = pList->m_equipment.head->next; node != pList->m_equipment.head; node = node->next)
                {
                    Module1.DeleteEquipment((DralelixEquipment*)node->value);
                }
                pList->m_equipment.Destroy();
            }
            Module1.FreeGcRoot(pList->m_proxy);
            Module1.FreeGcRoot(pList->m_onAdded);
            Module1.FreeGcRoot(pList->m_onChanged);
            Module1.delete(pList);
        }

        /// <summary>
        /// Tells the host of reference data changes until released.
        /// </summary>
        public static IntPtr CreateReferenceDataObserver(Action<string, string, long> onObjectChanged, Action<long, DateTime> onMajorVersionPublished)
        {
            IReferenceDataObserver* pObserver = (IReferenceDataObserver*)Module1.@new(sizeof(IReferenceDataObserver));
            pObserver->m_onObjectChanged = Module1.GcRoot(onObjectChanged);
            pObserver->m_onMajorVersionPublished = Module1.GcRoot(onMajorVersionPublished);
            pObserver->m_proxy = Module1.GcRoot(new ReferenceDataProxy(pObserver));
            return (IntPtr)pObserver;
        }

        public static void ReleaseReferenceDataObserver(IntPtr observer)
        {
            IReferenceDataObserver* pObserver = (IReferenceDataObserver*)observer;
            ((ReferenceDataProxy)Module1.Target(pObserver->m_proxy)).Release();
            Module1.FreeGcRoot(pObserver->m_proxy);
            Module1.FreeGcRoot(pObserver->m_onObjectChanged);
            Module1.FreeGcRoot(pObserver->m_onMajorVersionPublished);
            Module1.delete(pObserver);
        }

        /// <summary>
        /// Requests the events of a past time range; onLoaded runs once they have all been processed.
        /// </summary>
        public static void LoadHistoricData(IntPtr clientLayer, DateTime startTime, DateTime endTime, Action onLoaded)
        {
            IHistoricDataObserver* pObserver = (IHistoricDataObserver*)Module1.@new(sizeof(IHistoricDataObserver));
            pObserver->m_onLoaded = Module1.GcRoot(onLoaded);
            Notify(clientLayer).LoadHistoricData(startTime, endTime, pObserver);
        }

        public static bool IsHistoricDataLoaded(IntPtr clientLayer)
        {
            return Notify(clientLayer).IsDataLoaded();
        }

        /// <summary>
        /// Passes every listed equipment's values to the host again (onEquipmentChanged with flags 16).
        /// </summary>
        public static void DoHistoricNotify(IntPtr clientLayer, DateTime startTime, DateTime endTime)
        {
            Notify(clientLayer).DoHistoricNotify(startTime, endTime);
        }

        public static void UnloadHistoricData(IntPtr clientLayer)
        {
            Notify(clientLayer).UnloadHistoricData();
        }

        /// <summary>
        /// Disconnects and disposes the client layer; release the host's lists and observers first.
        /// </summary>
        public static void ReleaseClientLayer(IntPtr clientLayer)
        {
            DralelixClientLayer* pClientLayer = (DralelixClientLayer*)clientLayer;
            DralelixConnectionManager connection = (DralelixConnectionManager)Module1.Target(pClientLayer->m_connection);
            if (pClientLayer->m_notify != IntPtr.Zero)
            {
                ((DralelixNotifyManager)Module1.Target(pClientLayer->m_notify)).Dispose();
                Module1.FreeGcRoot(pClientLayer->m_notify);
                connection.Release();
            }
            connection.Dispose();
            Module1.FreeGcRoot(pClientLayer->m_connection);
            Module1.FreeGcRoot(pClientLayer->m_onStatus);
            Module1.FreeGcRoot(pClientLayer->m_onConnectionState);
            Module1.delete(pClientLayer);
        }
    }
}
