using System;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Class definition which is used to defien a type name that can be passed from the dralelix server to the client packages
    /// and client packages to the server which will keep the COBRA marshallign layer from failing when passing a null object
    /// using anyscalars.
    /// </summary>
    [Serializable]
    public class NullObjectPlaceHolder
    {
        /// <summary>
        /// The class has no state. An instance stands in for a null value, so only its type matters
        /// at the receiving end.
        /// </summary>
        public NullObjectPlaceHolder()
        { }
    }
}
