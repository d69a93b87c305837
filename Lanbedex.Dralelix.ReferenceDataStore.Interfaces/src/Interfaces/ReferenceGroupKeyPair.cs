using System;

namespace Lanbedex.Dralelix.ReferenceDataStore.Interfaces
{
    /// <summary>
    /// This class is used to indentify specific reference groups that are
    /// intended to be managed by the reference data manager instance.
    /// </summary>
    public class ReferenceGroupKeyPair : IComparable
    {
        private string m_referenceName;
        private string m_referenceType;

        /// <summary>
        /// Gets the name of the reference group
        /// </summary>
        public string ReferenceName
        {
            // Names compare case-insensitively through this upper-casing; reading it throws when
            // no name has been set.
            get { return m_referenceName.ToUpper(); }
            set { m_referenceName = value; }
        }

        /// <summary>
        /// Gets the type of reference group refered to
        /// </summary>
        public string ReferenceType
        {
            get { return m_referenceType.ToUpper(); }
            set { m_referenceType = value; }
        }

        /// <summary>
        /// Default Ctor
        /// </summary>
        public ReferenceGroupKeyPair()
        {
        }

        /// <summary>
        /// Ctor that creates a key pair
        /// </summary>
        /// <param name="referenceGroupType"></param>
        /// <param name="referenceGroupName"></param>
        public ReferenceGroupKeyPair(string referenceGroupType, string referenceGroupName)
        {
            m_referenceName = referenceGroupName;
            m_referenceType = referenceGroupType;
        }


        #region IComparable Members

        /// <summary>
        /// Orders pairs by name, then by type, using ordinal comparison of the upper-cased values.
        /// </summary>
        public int CompareTo(object obj)
        {
            int ret = 0;
            ReferenceGroupKeyPair pair = obj as ReferenceGroupKeyPair;

            if (pair == null)
            {
                ret = -1;
            }
            else
            {
                // Names decide the order first; types break ties between equal names.
                ret = string.CompareOrdinal(ReferenceName, pair.ReferenceName);
                if (ret == 0)
                {
                    ret = string.CompareOrdinal(ReferenceType, pair.ReferenceType);
                }
            }

            return ret;
        }

        public override bool Equals(object obj)
        {
            return this.CompareTo(obj) == 0;
        }

        /// <summary>
        /// The hash uses the upper-cased values, so keys differing only in case hash alike,
        /// consistent with Equals. Swapping name and type gives the same hash, because XOR is
        /// symmetric.
        /// </summary>
        public override int GetHashCode()
        {
            int nameHash = m_referenceName == null ? 0 : ReferenceName.GetHashCode();
            int typeHash = m_referenceType == null ? 0 : ReferenceType.GetHashCode();
            return nameHash ^ typeHash;
        }

        #endregion
    }
}
