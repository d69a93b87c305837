/*
 * Keeps a set of status classes keyed by name, each with an exclusive flag and a data token group
 * name, and answers lookups on them. Names are held in a SortedList, so GetAllStatusClassNames
 * returns them sorted and each name occurs at most once. Adding an existing name updates its entry
 * in place. Lookups of unknown names throw InvalidOperationException instead of returning
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

namespace Lanbedex.Dralelix.ReferenceGroup.StatusClassDefinition
{
    /// <summary>
    /// Implementing class of <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IStatusClassDefinition"/>
    /// for the given reference group.
    /// </summary>
    public class StatusClassDefinition : IStatusClassDefinition
    {
        /// <summary>
        /// The key is the class name; each StatusClass also stores its name, and AddStatusClass
        /// keeps the two equal.
        /// </summary>
        private SortedList<string, StatusClass> m_statusClasses;

        public StatusClassDefinition()
        {
            m_statusClasses = new SortedList<string, StatusClass>();
        }

        public void GetAllStatusClassNames(out List<string> statusClassNames )
        {
            // A new list holding a copy of the keys, so the caller can change it freely.
            statusClassNames = new List<string>(m_statusClasses.Keys);
        }

        public bool IsStatusClassExclusive( string statusClassName )
        {
            if (!m_statusClasses.Keys.Contains(statusClassName ))
            {
                throw new InvalidOperationException("The class name " + statusClassName + " does not exist in  the StatusClassDefinition");
            }
            return m_statusClasses[statusClassName].IsExclusive;
        }

        public string GetDataTokenGroupName( string statusClassName )
        {
            if (!m_statusClasses.Keys.Contains(statusClassName))
            {
                throw new InvalidOperationException("The class name " + statusClassName + " does not exist in  the StatusClassDefinition");
            }
            return m_statusClasses[statusClassName].DataTokenGroupName;
        }

        public void AddStatusClass(string statusClassName, bool isExclusive, string dataTokenGroupName)
        {
            // Either empty string is rejected: ("CYCLE", true, "") throws before anything is
            // stored.
            if (statusClassName == string.Empty | dataTokenGroupName == string.Empty)
            {
                throw new InvalidOperationException("Invalid parameters supplied.");
            }
            //
            //  Overwrite
            //
            if (m_statusClasses.Keys.Contains(statusClassName))
            {
                // Updating the existing object keeps the key and its sorted position; adding CYCLE
                // twice leaves one entry holding the second call's flag and group name.
                m_statusClasses[statusClassName].StatusClassName = statusClassName;
                m_statusClasses[statusClassName].DataTokenGroupName = dataTokenGroupName;
                m_statusClasses[statusClassName].IsExclusive = isExclusive;
            }
            else
            {
                m_statusClasses.Add(statusClassName, new StatusClass(statusClassName, isExclusive, dataTokenGroupName));
            }
        }
    }
    /// <summary>
    /// Plain holder for one class's values; the parameterless constructor leaves the name and group
    /// null and the flag false.
    /// </summary>
    internal class StatusClass
    {
        private string m_statusClassName;
        private bool m_isExclusive;
        private string m_dataTokenGroupName;

        public StatusClass()
        {
        }

        public StatusClass(string statusClassName, bool isExclusive, string dataTokenGroupName)
        {
            m_statusClassName = statusClassName;
            m_isExclusive = isExclusive;
            m_dataTokenGroupName = dataTokenGroupName;
        }

        public string StatusClassName
        {
            get { return m_statusClassName; }
            set { m_statusClassName = value; }
        }

        public bool IsExclusive
        {
            get { return m_isExclusive; }
            set { m_isExclusive = value; }
        }

        public string DataTokenGroupName
        {
            get { return m_dataTokenGroupName; }
            set { m_dataTokenGroupName = value; }
        }
    }
}
