using System.Collections.Generic;

namespace Lanbedex.Dralelix.ReferenceDataStore.Interfaces
{
    /// <summary>
    /// Comparer to determine if two reference group key pairs are the same or not
    /// </summary>
    public class ReferenceGroupKeyPairComparer : IComparer<ReferenceGroupKeyPair>
    {
        #region IComparer<ReferenceGroupKeyPair> Members

        /// <summary>
        /// The same order as CompareTo: by name, then by type. A null x throws.
        /// </summary>
        public int Compare(ReferenceGroupKeyPair x, ReferenceGroupKeyPair y)
        {
            return x.CompareTo(y);
            
        }

        #endregion
    }
}
