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
        /// Like CompareTo, this only separates equal from unequal. Null arguments throw because the
        /// properties are read directly.
        /// </summary>
        public int Compare(ReferenceGroupKeyPair x, ReferenceGroupKeyPair y)
        {
            int ret = 0;

            if (x.ReferenceName != y.ReferenceName)
            {
                ret = -1;
            }

            else if (x.ReferenceType != y.ReferenceType)
            {
                ret = 1;
            }

            return ret;
            
        }

        #endregion
    }
}
