/*
 * Thrown when no loaded reference-data group factory supports a requested interface. The interface
 * name given to the constructor appears in the overridden Message; the base exception gets no
 * message of its own.
 */
using System;

namespace Lanbedex.Dralelix.ReferenceDataService.Exceptions
{
    public class MissingReferenceGroupFactoryException : Exception
    {
        private string m_interfaceName = "";

        public MissingReferenceGroupFactoryException(string interfaceName)
        {
            m_interfaceName = interfaceName;
        }

        public override string Message
        {
            get
            {
                string message = "No ReferenceDataGroupFactory assemblies have been loaded that support the " + m_interfaceName + " interface.";
                return message;
            }
        }
    }
}
