/*
 * Holds the name, type and version number of one reference group as a plain data object. The
 * constructor fills all three values, and the properties can change them later.
 */
using System;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.ReferenceDataStore
{
    internal class ReferenceGroupDetailsObject
    {

        #region Private attributes
        private string m_groupType;
        private string m_groupName;
        private Int64 m_versionNumber;
        #endregion
               
        public string GroupType
        {
            set { m_groupType = value; }
            get { return m_groupType; }
        }

        public string GroupName
        {
            set { m_groupName = value; }
            get { return m_groupName; }
        }

        public Int64 VersionNumber
        {
            set { m_versionNumber = value; }
            get { return m_versionNumber; }
        }


        #region Constructors
        /// <summary>
        /// Being private, the parameterless constructor forces code outside the class to supply all
        /// three values at creation.
        /// </summary>
        private ReferenceGroupDetailsObject() { }

        /// <summary>
        /// Arguments come in name, type, version order, so callers must not swap the two strings,
        /// which share a type and would compile either way.
        /// </summary>
        public ReferenceGroupDetailsObject(string name, string type, Int64 version)
        {
            m_versionNumber = version;
            m_groupType = type;
            m_groupName = name;
        }
        #endregion
    }
}
