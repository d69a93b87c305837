namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// The Reference Group Checksum Validation Packet
    /// </summary>
    [Serializable]
    public class ReferenceGroupChecksumValidationPacket
    {
        /// <summary>
        /// Reference Group Checksum Details object
        /// </summary>
        [Serializable]
        public class ReferenceGroupChecksumDetails
        {
            #region Global variables
            /// <summary>
            /// Reference Group Name
            /// </summary>
            private string m_groupName;

            /// <summary>
            /// Reference Group Type
            /// </summary>
            private string m_groupType;

            /// <summary>
            /// Reference Group version
            /// </summary>
            private long m_groupVersion;

            /// <summary>
            /// Checksum value.
            /// </summary>
            private long m_checksum;
            #endregion

            #region Constructors
            /// <summary>
            /// Initializes a new instance of the ReferenceGroupChecksumDetails class.
            /// </summary>
            public ReferenceGroupChecksumDetails()
            {
            }

            /// <summary>
            /// Initializes a new instance of the ReferenceGroupChecksumDetails class.
            /// </summary>
            /// <param name="groupName">The group name</param>
            /// <param name="groupType">The group type</param>
            /// <param name="groupVersion">The group version</param>
            /// <param name="checksum">The checksum</param>
            public ReferenceGroupChecksumDetails(string groupName, string groupType, long groupVersion, long checksum)
            {
                m_groupName = groupName;
                m_groupType = groupType;
                m_groupVersion = groupVersion;
                m_checksum = checksum;
            }
            #endregion

            #region Properties
            /// <summary>
            /// Gets or sets the reference group name
            /// </summary>
            public string ReferenceGroupName
            {
                get
                {
                    return m_groupName;
                }

                set
                {
                    m_groupName = value;
                }
            }

            /// <summary>
            /// Gets or sets the reference group type
            /// </summary>
            public string ReferenceGroupType
            {
                get
                {
                    return m_groupType;
                }

                set
                {
                    m_groupType = value;
                }
            }

            /// <summary>
            /// Gets or sets the reference group version
            /// </summary>
            public long ReferenceVersion
            {
                get
                {
                    return m_groupVersion;
                }

                set
                {
                    m_groupVersion = value;
                }
            }

            /// <summary>
            /// Gets or sets the check sum value
            /// </summary>
            public long Checksum
            {
                get
                {
                    return m_checksum;
                }

                set
                {
                    m_checksum = value;
                }
            }

            /// <summary>
            /// Gets the generated identifier.
            /// </summary>
            public string Identifier
            {
                get
                {
                    // The identifier is the upper-cased name, the version and the upper-cased
                    // type, e.g. "pit", 3, "ore" gives "PIT_3_ORE". Case therefore does not
                    // separate groups, and the name and type must both be set.
                    return m_groupName.ToUpper() + "_" + m_groupVersion + "_" + m_groupType.ToUpper();
                }
            }
            #endregion
        }

        #region Global Variables
        /// <summary>
        /// Identifier
        /// </summary>
        private long m_identifier;

        /// <summary>
        /// SortedList used indexed by checksum details
        /// </summary>
        private SortedList<string, ReferenceGroupChecksumDetails> m_checksumDetailsList;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the packet identifier
        /// </summary>
        public long Indentifier
        {
            get
            {
                return m_identifier;
            }

            set
            {
                m_identifier = value;
            }
        }

        /// <summary>
        /// Gets the value at the key index.
        /// </summary>
        public ReferenceGroupChecksumDetails this[string key]
        {
            get
            {
                // A key that is not in the list throws KeyNotFoundException; call Contains first
                // if the key may be missing.
                return m_checksumDetailsList[key];
            }

            set
            {
                // The setter adds or replaces under the given key without checking that it matches
                // the details' Identifier.
                m_checksumDetailsList[key] = value;
            }
        }
        #endregion

        /// <summary>
        /// Add method, accepts checksum validation data and sorts on this data
        /// </summary>
        /// <param name="checksumDetails">Checksum details</param>        
        public void Add(ReferenceGroupChecksumDetails checksumDetails)
        {
            // Duplicates are dropped quietly, so the first details added under an identifier are
            // kept and later ones are ignored.
            if (!m_checksumDetailsList.ContainsKey(checksumDetails.Identifier))
            {
                m_checksumDetailsList.Add(checksumDetails.Identifier, checksumDetails);
            }
        }

        /// <summary>
        /// Determines if this list contains a particular key
        /// </summary>
        /// <param name="key">The key to be tested</param>
        /// <returns>True if the key is found in the list</returns>
        public bool Contains(string key)
        {
            return m_checksumDetailsList.ContainsKey(key);
        }
                                    
        /// <summary>
        /// Gets the count of checksum details in the list
        /// </summary>
        public int Count
        {
            get
            {
                return m_checksumDetailsList.Count;
            }
        }

        /// <summary>
        /// Removes the item at the particular key
        /// </summary>
        /// <param name="key">The key of the item to be removed</param>
        public void Remove(string key)
        {
            if (m_checksumDetailsList.ContainsKey(key))
            {
                // Removing a key that is not present does nothing.
                m_checksumDetailsList.Remove(key);
            }
        }

        /// <summary>
        /// Clears the collection
        /// </summary>
        public void Clear()
        {
            m_checksumDetailsList.Clear();
        }

        /// <summary>
        /// Get the item by index.
        /// </summary>
        /// <param name="index">Index value</param>
        /// <returns>Reference Group Checksum details object</returns>
        public ReferenceGroupChecksumDetails GetByIndex(int index)
        {             
            // The index counts through the keys in sorted order, not in the order items were
            // added; an index outside 0 to Count-1 throws.
            return m_checksumDetailsList[m_checksumDetailsList.Keys[index]];
        }

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the ReferenceGroupChecksumValidationPacket class.
        /// </summary>
        public ReferenceGroupChecksumValidationPacket()
        {
            // The SortedList keeps entries ordered by identifier string, which fixes the order
            // GetByIndex returns.
            m_checksumDetailsList = new SortedList<string, ReferenceGroupChecksumDetails>();
            // Each new packet takes the current tick count as its identifier.
            m_identifier = DateTime.Now.Ticks;
        }
        #endregion
    }
}
