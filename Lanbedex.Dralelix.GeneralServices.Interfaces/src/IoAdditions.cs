/*
 * Declares three exception types, each deriving directly from Exception. Only
 * InvalidClientIdentifierException takes a message; the other two use the base default.
 */
using System;

namespace Lanbedex.Dralelix.GeneralServices.Interfaces
{
    public class InvalidClientIdException : Exception
    {
        public InvalidClientIdException() : base()
        {
        }
    }

    public class InvalidClientIdentifierException : Exception
    {
        /// <summary>
        /// The caller's text is passed unchanged to the Exception constructor, so it becomes the
        /// exception's Message.
        /// </summary>
        public InvalidClientIdentifierException(string exceptionMessage) 
            : base(exceptionMessage)
        {
        }
    }

    public class ClientIdAlreadyAssignedException : Exception
    {
        public ClientIdAlreadyAssignedException() : base()
        {
        }
    }
}
