using System;

namespace Lanbedex.Dralelix.ClientLayerObjectBuilder.Exceptions
{
    /// <summary>
    /// Thrown when there are duplicate building component definitions being loaded.
    /// </summary>
    public class DuplicateClientComponentDefinitionException : Exception
    {
             
    }
    
    /// <summary>
    /// Exception thrown when multiple client layers are detected
    /// </summary>
    public class DuplicateClientLayerDefinitionException : Exception
    {
        #region PUBLIC ACCESSORS

         /// <summary>
         /// Used by the exception handler to display the reason for the error
         /// </summary>
         public override String Message
         {
             // The text is fixed, so every instance reports the same reason and no message passed
             // at construction would show.
             get
             {
                 // Names IClientLayerObjectBuilder, so it applies when more than one assembly
                 // exposes that interface.
                 return "A duplicate assembly exposing the IClientLayerObjectBuilder interface has been detected";
             }
         }

        #endregion
    }

     /// <summary>
     /// Thrown when there are problems with the building of the client side business objects.
     /// </summary>
    public class ClientDataComponentBuilderException : Exception
    {
        /// <summary>
        /// The caller's message is handed to the base class, so Message returns it unchanged.
        /// </summary>
        public ClientDataComponentBuilderException(string message) : base(message)
        {
            
        }
    }
    
    /// <summary>
    /// Exception thrown when the assembly containing the client-side 
    /// reimplementation of the component interface cant be found
    /// </summary>
    public class ClientComponentInterfaceMissingException : Exception
    {
        /// <summary>
        /// The interface name to be logged as a part of the exception
        /// </summary>
        private String m_interfaceName;

         /// <summary>
         /// Constructor for exception of assembly not loaded to reference
         /// </summary>
         /// <param name="interfaceName">The name of the interface that controls the assembly we 
         /// are looking for</param>
         public ClientComponentInterfaceMissingException(String interfaceName)
        {
            // Stored as given; a null name leaves the message ending at "interface ".
            m_interfaceName = interfaceName;
        }

         /// <summary>
         /// Used by the exception handler to display the reason for the error
         /// </summary>
         public override String Message
         {
             // Message is built on each read rather than passed to the base class, so the base
             // constructor receives no text.
             get
             {
                 return "Unable to load client component interface " + m_interfaceName;
             }
         }
    }

}
