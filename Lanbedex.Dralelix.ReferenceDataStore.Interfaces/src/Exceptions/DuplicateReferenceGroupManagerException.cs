using System;

namespace Lanbedex.Dralelix.ReferenceDataStore.Exceptions
{
    /// <summary>
    /// This class describes a duplicate reference group manager exception that is thrown
    /// when two implementations of the IReferenceDataStore interface are loaded at once.
    /// </summary>
    public class DuplicateReferenceGroupManagerException : Exception
    {
        /// <summary>
        /// The stored name is used only in Message. The base message passed to Exception stays the
        /// default.
        /// </summary>
        private string
            m_intefaceName = "";


        /// <summary>
        /// Ctor for a duplicate reference group manager exception
        /// </summary>
        /// <param name="interfaceName">Name of the package interface</param>
        public DuplicateReferenceGroupManagerException(string interfaceName)
        {
            m_intefaceName = interfaceName;
        }

        /// <summary>
        /// Gets the message string
        /// </summary>
        public override string Message
        {
            // Message is overridden rather than handed to the base constructor, so it is built
            // fresh on each read from the stored interface name.
            get
            {
                return "Multiple ReferenceDataGroupManager assemblies have been loaded that support the " +
                    m_intefaceName + " interface.";
            }
        }
    }
}
