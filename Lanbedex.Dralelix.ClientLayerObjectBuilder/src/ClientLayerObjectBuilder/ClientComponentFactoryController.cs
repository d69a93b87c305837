using System;
using System.IO;
using System.Collections;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Factory;
using Lanbedex.Dralelix.ClientLayerObjectBuilder;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Exceptions;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Interfaces;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;

namespace Lanbedex.Dralelix.ClientLayerObjectBuilder
{
    /// <summary>
    /// This class is used to control and manage all client layer components 
    /// that are part of each client layer host. The callers of the
    /// client layer will request for the creation of a component by providing
    /// an interface name. The client layer component factory controller will then
    /// return the client component associated to the name given.
    /// 
    /// All the data related to the client layer component factories are held
    /// in memory since the assemblies stating the client layer component factories
    /// will be present permanently in the hard drive i.e. the data will be static 
    /// in use case.
    /// 
    /// The client layer component factory assemblies will be copied to the relevant
    /// folder (DynamicAssemblies\ClientComponentAssemblies\ under the dynamic
    /// assembly folder of the local machine) during the process of
    /// the installation which is outside the scope of Dralelix. Hence, the directories
    /// will be hard-coded (through a use of internal function) in this class.
    /// </summary>
    internal class ClientComponentFactoryController
    {
        /// <summary>
        /// Every plug-in assembly must expose a public type with exactly this full name; assemblies
        /// without it are skipped.
        /// </summary>
        const string PUBLIC_FACTORY_TYPE_NAME = "Lanbedex.Dralelix.Factory.ClientComponentFactory";

        #region Members

        /// <summary>
        /// Keys are package interface names and values are the factory instances; a name may appear
        /// only once.
        /// </summary>
        SortedList m_clientComponentPackageAssemblies;      // Contains a list of client component factory assemblies

        #endregion

        #region Properties

	    private string AssemblyFolder
	    {
            get
            {
                string instanceBasePath = LocalMachineInformation.DynamicAssemblyFolder;

                // The folder path always ends in a backslash.
                return instanceBasePath + @"\DynamicAssemblies\ClientComponentAssemblies\";
            }
	    }

        #endregion

        /// <summary>
        /// This method loads the client layer component factory assemblies.
        /// </summary>
        public void LoadAssemblies()
        {
            // Initialise the sorted array
            m_clientComponentPackageAssemblies = new SortedList();

            // Load all assembiles from a predefined folder location
            string[] assemblies = Directory.GetFiles( AssemblyFolder, "*.dll" );

            string dllfile = "";

            // Directory.GetFiles throws if the folder does not exist, and that exception is not
            // caught here.
            for ( int i = 0; i < assemblies.GetLength( 0 ); i++ )
            {
                dllfile = assemblies[i];

                LoadAssemblyFromFile( dllfile );
            }
        }

        /// <summary>
        /// This private method loads the individual assembly from the dll file.
        /// </summary>
        /// <param name="filePath">The file path to the dynamic link library</param>
        private void LoadAssemblyFromFile(string filePath)
        {
            IPackageInterface packageInterface = null;
            IClientComponentFactory clientComponentFactory = null;

            try
            {
                MMTrace.TraceInformation( "Attempting to load DLL " + filePath );

                // LoadFrom keeps the assembly loaded for the life of the application domain, so
                // factories stay valid after loading.
                System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom( filePath );

                // CreateInstance returns null when the type is absent, and such files are silently
                // ignored. The cast throws if the type exists but does not implement
                // IClientComponentFactory, and that failure is only logged.
                clientComponentFactory = (IClientComponentFactory)assembly.CreateInstance(PUBLIC_FACTORY_TYPE_NAME);

                if ( clientComponentFactory != null )
                {
                    string interfaceName = clientComponentFactory.GetPackageInterfaceName;

                    // This package instance is used only for its name in the log message below.
                    clientComponentFactory.GetPackageInterface( interfaceName, ref packageInterface );

                    // A duplicate interface name stops the whole load, and LoadAssemblies ends
                    // without reading the remaining files.
                    if ( m_clientComponentPackageAssemblies.Contains( interfaceName ) )
                    {
                        throw new DuplicateClientComponentDefinitionException();
                    }
                    else
                    {
                        m_clientComponentPackageAssemblies.Add( interfaceName, clientComponentFactory );   // Save factories for later use.
                        MMTrace.TraceInformation( "Successfully loaded " + packageInterface.PackageName );
                    }
                }
            }
            catch (DuplicateClientComponentDefinitionException ex)
            {
                MMTrace.TraceError("DuplicateClientComponentDefinitionException while loading assembly: " + filePath);
                // Rethrowing with "throw ex" resets the stack trace to this method.
                throw ex;
            }
            catch (BadImageFormatException)
            {
                // Native or otherwise non-.NET DLLs in the folder land here and are skipped.
                MMTrace.TraceError("BadImageFormatException while loading assembly: " + filePath);
            }
            catch (FileNotFoundException fnfEx)
            {
                MMTrace.TraceError("FileNotFoundException while loading assembly (" + filePath + "): " + fnfEx.Message);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("General exception while loading assembly: " + filePath + "\n" + ex.Message);
            }
        }


        /// <summary>
        /// This method creates a client component by means of the interface name.
        /// The corresponding client component package interface will be wrapped together
        /// with the relevant contents that make a found event plug-in.
        /// </summary>
        /// <param name="interfaceName">The interface name</param>
        /// <param name="packageInterface">The client component package interface that will be containing the interface name</param>
        /// <returns>A flag, indicating a success in creation of the plug-in</returns>
        public bool CreateInterface(string interfaceName, ref IPackageInterface packageInterface)
        {
            bool success = false;

            // Returns false until LoadAssemblies has run.
            if ( m_clientComponentPackageAssemblies == null )
            {
                return false;
            }

            if ( m_clientComponentPackageAssemblies.Contains( interfaceName ) )
            {
                IClientComponentFactory factory = (IClientComponentFactory)m_clientComponentPackageAssemblies[interfaceName];
                
                // The factory decides whether it can supply the interface; a false return leaves
                // the result false.
                if ( factory.GetPackageInterface( interfaceName, ref packageInterface ) )
                {
                    success = true;
                }
            }

            return success;
        }
    }
}
