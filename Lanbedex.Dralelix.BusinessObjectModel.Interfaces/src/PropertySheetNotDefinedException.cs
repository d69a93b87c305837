/*
 * An exception that carries only a message, named for a property sheet that is not defined.
 */
using System;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    public class PropertySheetNotDefinedException : Exception
    {
        public PropertySheetNotDefinedException(string message)
            : base(message)
        { }
    }
}
