using System;
using System.Collections.Generic;
using System.Threading;

namespace Lanbedex.Dralelix.ReferenceDataStore
{
    /// <summary>
    /// Holds the major version mappings received from the server until all their reference
    /// groups are stored, keyed by ReferenceVersionMappingWrapper.UniqueKey. It also carries the
    /// flag that pauses the mapping check while a reference group is being inserted.
    /// </summary>
    internal class MajorVersionMappingManager
    {
        private Dictionary<string, ReferenceDataStoreManager.ReferenceVersionMappingWrapper> m_wrappers =
            new Dictionary<string, ReferenceDataStoreManager.ReferenceVersionMappingWrapper>();
        private int m_insertingCount;

        /// <summary>
        /// A second mapping for the same major version replaces the first.
        /// </summary>
        public void Add(string key, ReferenceDataStoreManager.ReferenceVersionMappingWrapper wrapper)
        {
            lock (m_wrappers)
            {
                m_wrappers[key] = wrapper;
            }
        }

        public string[] GetMappingVersionKeys()
        {
            lock (m_wrappers)
            {
                string[] keys = new string[m_wrappers.Count];
                m_wrappers.Keys.CopyTo(keys, 0);
                return keys;
            }
        }

        public ReferenceDataStoreManager.ReferenceVersionMappingWrapper GetMapppingWrapper(string key)
        {
            lock (m_wrappers)
            {
                ReferenceDataStoreManager.ReferenceVersionMappingWrapper wrapper;
                m_wrappers.TryGetValue(key, out wrapper);
                return wrapper;
            }
        }

        public bool IsWrappingCompleted(string key)
        {
            ReferenceDataStoreManager.ReferenceVersionMappingWrapper wrapper = GetMapppingWrapper(key);
            return wrapper != null && wrapper.Completed;
        }

        public void SetCompletedState(string key, bool completed)
        {
            ReferenceDataStoreManager.ReferenceVersionMappingWrapper wrapper = GetMapppingWrapper(key);
            if (wrapper != null)
            {
                wrapper.Completed = completed;
            }
        }

        /// <summary>
        /// Set and unset in pairs around each insert; inserts may overlap.
        /// </summary>
        public void SetInsertingRefGroupFlag()
        {
            Interlocked.Increment(ref m_insertingCount);
        }

        public void UnSetRefGroupFlag()
        {
            Interlocked.Decrement(ref m_insertingCount);
        }

        public bool InsertingReferenceData
        {
            get { return Interlocked.CompareExchange(ref m_insertingCount, 0, 0) > 0; }
        }
    }
}
