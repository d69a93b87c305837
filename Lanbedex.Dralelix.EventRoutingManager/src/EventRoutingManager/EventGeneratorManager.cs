/*
 * Loads event generator plug-ins from a folder of assemblies and fans each routed packet out to
 * them. Initialise records the application id, creates the generator list and loads every dll in
 * the folder, creating each generator through a factory class found by its full type name. All
 * loaded generators are then initialised with the same factory, model, id and services.
 * GenerateEvents must follow Initialise; it passes one packet in turn to each generator, which
 * adds to the shared output set.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.EventGenerator.Interfaces;


namespace Lanbedex.Dralelix.EventRoutingManager
{
    /// <summary>
    /// Holds the plug-in generators for one application id.
    /// </summary>
    class EventGeneratorManager
    {
        private const string EVENT_GENERATOR_FOLDER = "\\DynamicAssemblies\\EventGeneratorAssemblies";
        /// <summary>
        /// Null until Initialise runs, so calling GenerateEvents before it fails when enumerating.
        /// </summary>
        private List<IEventGenerator> m_eventGenerators;
        private string m_applicationId;


        internal void Initialise(
            IEventPacketFactory eventPacketFactory, 
            IBusinessModel businessModel,
            string applicationId,
            IGeneralServicesManager generalServicesManager)
        {
            m_applicationId = applicationId;
            m_eventGenerators = new List<IEventGenerator>();

            // Load any EventGenerators from the default directory:
            LoadEventGenerators(eventPacketFactory, businessModel, applicationId, generalServicesManager);
        }

        private void LoadEventGenerators(
            IEventPacketFactory eventPacketFactory, 
            IBusinessModel businessModel,
            string applicationId,
            IGeneralServicesManager generalServicesManager)
        {
            // Load all EventGenerator assemblies:
            string eventGeneratorPath = LocalMachineInformation.DynamicAssemblyFolder + EVENT_GENERATOR_FOLDER;
            // Generators are loaded from every file first and only then initialised; an exception
            // from any generator's Initialise is not caught here and stops the loop.
            LoadEventGeneratorAssemblies(eventGeneratorPath);

            // Initialise any loaded EventGenerators:
            foreach (IEventGenerator eventGenerator in m_eventGenerators)
            {
                eventGenerator.Initialise(
                    eventPacketFactory, 
                    businessModel, 
                    applicationId,
                    generalServicesManager);
            }

        }

        /// <summary>
        /// A missing folder only traces and leaves the list empty; each file is loaded
        /// independently, so one bad file does not stop the rest.
        /// </summary>
        private void LoadEventGeneratorAssemblies(string assemblyFolderPath)
        {
            // Check whether the Assembly folder exists and do nothing if it does not:
            if (Directory.Exists(assemblyFolderPath))
            {
                // Get a list of all dll files in the manager assembly folder:
                string[] assemblyFileList = Directory.GetFiles(assemblyFolderPath, "*.dll");

                // add any manager assemblies in this folder to the list:
                string assemblyFileName = "";
                for (int fileIndex = 0; fileIndex < assemblyFileList.GetLength(0); fileIndex++)
                {
                    assemblyFileName = assemblyFileList[fileIndex];
                    LoadEventGeneratorAssemblyFromFile(assemblyFileName);
                }//end:for (int fileIndex = 0; fileIndex < assemblyFileList.GetLength(0); fileIndex++)
            }
            else//else:the Assembly folder does not exist
            {
                MMTrace.TraceInformation("Event Generator Manager did not find the Event Generator Folder.", TraceCategory.EVENTGENERATORDETAIL);
            }//end:else:the Assembly folder does not exist
        }

        private void LoadEventGeneratorAssemblyFromFile(
            string fullFilePath)
        {
            IEventGenerator eventGenerator = null;

            try
            {
                MMTrace.TraceInformation("Attempting to load EventGenerator dll " + fullFilePath, TraceCategory.EVENTGENERATORDETAIL);

                // LoadFrom loads the file into the current application domain, where the assembly
                // stays loaded.
                Assembly assembly = Assembly.LoadFrom(fullFilePath);

                // Rather than using a reference to the assembly we simply call its properties
                // and methods across a late-bound interface.
                IEventGeneratorFactory eventGeneratorFactory =
                    assembly.CreateInstance(
                    "Lanbedex.Dralelix.EventGenerator.EventGeneratorFactory")
                    as IEventGeneratorFactory;

                // A file with no such type, or whose type does not implement
                // IEventGeneratorFactory, yields null from the as cast and adds nothing.
                if (eventGeneratorFactory == null)
                {
                    MMTrace.TraceError("Error loading EventGenerator dll " + fullFilePath, TraceCategory.EVENTGENERATORDETAIL);
                }
                else
                {
                    eventGeneratorFactory.GetInstance(out eventGenerator);
                    m_eventGenerators.Add(eventGenerator);
                }

                MMTrace.TraceInformation("Successfully loaded EventGenerator dll " + fullFilePath, TraceCategory.EVENTGENERATORDETAIL);
            }
            catch (BadImageFormatException)
            {
                // Each failure is traced with the file path and the file is skipped; the exception
                // detail itself is not recorded.
                MMTrace.TraceError("BadImageFormatException while loading assembly: " + fullFilePath, TraceCategory.EVENTGENERATORDETAIL);
                return;
            }
            catch (FileNotFoundException)
            {
                MMTrace.TraceError("FileNotFoundException while loading assembly: " + fullFilePath, TraceCategory.EVENTGENERATORDETAIL);
                return;
            }
            catch (Exception)
            {
                MMTrace.TraceError("General exception while loading assembly: " + fullFilePath, TraceCategory.EVENTGENERATORDETAIL);
                return;
            }
        }


        /// <summary>
        /// No events are generated for the EVENTEDITOR application id or for packets flagged
        /// deleted, such as those sent by RemoveEventsFromBusinessModel.
        /// </summary>
        internal void GenerateEvents(
            EventPacket packetToGenerateFrom,
            ref EventPacketSet generatedEvents)
        {
            if (m_applicationId == "EVENTEDITOR")
            {
                return;
            }

            if (packetToGenerateFrom.HasBeenDeleted)
            {
                return;
            }

            foreach (IEventGenerator eventGenerator in m_eventGenerators)
            {
                // generatedEvents is passed by reference, so each generator sees whatever set the
                // previous one left, including a replaced instance.
                eventGenerator.GenerateEvents(packetToGenerateFrom, ref generatedEvents);
            }
        }
    }
}
