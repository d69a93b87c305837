using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Loader;
using Lanbedex.Dralelix.Common;

namespace DralelixInterface
{
    //==============================================================
    partial class DralelixNotifyManager
    {
        //--------------------------------------------------------------
        public unsafe void AddEquipmentList(DralelixEquipmentList* pList)
        {
            lock (m_equipmentLock)
            {
                // Only the raw pointer is stored. The caller must remove the list before freeing
                // it, because DoNotifyAll calls every stored entry.
                m_pEquipmentLists->push_back(pList);
            }
        }

        //--------------------------------------------------------------
        public unsafe void RemoveEquipmentList(DralelixEquipmentList* pList)
        {
            lock (m_equipmentLock)
            {
                m_pEquipmentLists->remove(pList);
            }
        }

        //--------------------------------------------------------------
        // Requests the events of [startTime, endTime] under a new tag; the data counts as loaded
        // once the sync-state event reports that tag finished.
        public unsafe void LoadHistoricData(DateTime startTime, DateTime endTime, IHistoricDataObserver* pObserver)
        {
            // The first request is tagged vxh_1, the next vxh_2, and so on.
            string tag = m_tagBase + m_nNextTagId++;
            m_startTime = startTime;
            m_endTime = endTime;
            // A later call replaces the observer, so only the most recent one is called back.
            m_pObserver = pObserver;
            lock (m_tags)
            {
                m_tags.Add(tag);
            }
            ClientLayerObjectBuilderLoader.Instance().LoadHistoricData(startTime, endTime, tag);
        }

        //--------------------------------------------------------------
        unsafe void OnSyncStateChanged(bool flag, List<string> requestTags)
        {
            // Only a false flag with a tag list can finish pending requests.
            if (flag || requestTags == null)
            {
                return;
            }
            bool bLoaded;
            lock (m_tags)
            {
                // Loaded only if this event finished at least one pending tag and none remain.
                // With vxh_1 and vxh_2 pending, finishing vxh_1 alone gives false.
                bLoaded = m_tags.RemoveAll(requestTags.Contains) > 0 && m_tags.Count == 0;
            }
            IHistoricDataObserver* pObserver = m_pObserver;
            if (bLoaded && pObserver != null)
            {
                // Cleared before the callback, so a later sync event finds null and does not call
                // or free the observer again.
                m_pObserver = null;
                pObserver->OnHistoricDataLoaded();
                // Its GC root and native block are both released after the callback, so the
                // observer must not be used afterwards.
                Module1.FreeGcRoot(pObserver->m_onLoaded);
                Module1.delete(pObserver);
            }
        }

        //--------------------------------------------------------------
        // A changed reference object may change the property-sheet definitions.
        void OnReferenceGroupObjectChanged(string referenceGroupName, string referenceGroupType, long referenceGroupVersion)
        {
            if (m_bRealTimeNotify)
            {
                DoNotifyAll(1);
            }
        }

        //--------------------------------------------------------------
        void OnReferenceGroupMajorVersionPublished(long majorVersionNumber, DateTime publishTime)
        {
            if (m_bRealTimeNotify)
            {
                const int kAll = 16;
                DoNotifyAll(kAll);
            }
        }

        //--------------------------------------------------------------
        unsafe void DoNotifyAll(int flags)
        {
            lock (m_equipmentLock)
            {
                // The list is circular with a sentinel head. The walk starts at head->next and
                // stops on returning to head, so an empty list updates nothing.
                for (std.Node* node = m_pEquipmentLists->head->next; node != m_pEquipmentLists->head; node = node->next)
                {
                    ((DralelixEquipmentList*)node->value)->UpdateAutoValues(flags);
                }
            }
        }
    }

    //==============================================================
    partial class DralelixConnectionManager
    {
        //--------------------------------------------------------------
        unsafe void OnStatusMessage(string message)
        {
            MMTrace.TraceInformation("VIZEX: " + message);
            // Copied to a local so that a Release nulling m_pParent between the check and the call
            // cannot pass null.
            DralelixClientLayer* pParent = m_pParent;
            if (pParent != null)
            {
                DralelixInterfaceDLL.ShowStatusMessage(pParent, message);
            }
        }
    }
}
