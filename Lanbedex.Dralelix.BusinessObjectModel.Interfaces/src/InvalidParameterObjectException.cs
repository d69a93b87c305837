using System;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Custom exception, used to denote that a provided object to the BusinessModelChangeNotification object was pointed to an object of the incorrect type
    /// </summary>
    public class InvalidParameterObjectException:Exception
    {
        /// <summary>
        /// Carries no message or inner exception; the type alone tells the caller the object was of
        /// the wrong type.
        /// </summary>
        public InvalidParameterObjectException()
        {
        }
    }
}
