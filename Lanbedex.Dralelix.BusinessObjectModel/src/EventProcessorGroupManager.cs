using System;
using System.Collections;
using System.Reflection;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.EventProcessors.Interfaces;
using System.IO;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// The Event Processor Manager class controls the loading and execution of
    /// EventProcessor packages.
    /// </summary>
    public class EventProcessorGroupManager
    {
        /// <summary>
        /// Every plug-in assembly must expose a public type with exactly this full name; assemblies
        /// without it are skipped silently.
        /// </summary>
        private const string PUBLIC_FACTORY_TYPE_NAME =
            "Lanbedex.Dralelix.EventProcessors.Factory.EventProcessorGroupFactory";
        List<EventProcessorInformation> m_eventProcessorInformation = new List<EventProcessorInformation>();


        /// <summary>
        /// Holds IEventProcessorGroup instances in load order, which is the order validation and
        /// processing run in.
        /// </summary>
        ArrayList m_eventGroupProcessorInstances;
        private EPLogMessageDelegate eventEventProcessorLogMessage;
        public event EPLogMessageDelegate OnLogMessage
        {
            // Synchronized add and remove let handlers attach from several threads while plug-ins
            // are loading.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                eventEventProcessorLogMessage += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                eventEventProcessorLogMessage -= value;
            }
        }


        private string AssemblyFolder
        {
            get
            {
                string x = LocalMachineInformation.DynamicAssemblyFolder;
                // The folder is built with backslash separators, so DynamicAssemblyFolder is
                // expected without a trailing backslash.
                return x + @"\DynamicAssemblies\" + @"EventProcessorAssemblies\";
            }
        }

        /// <summary>
        /// Method used to (re)load all EventProcessor assemblies that have been
        /// placed in the desired folders (determined by the configuration data).
        /// </summary>
        public void LoadAssemblies()
        {
            // Create a new array to store the event processor group instances.
            m_eventGroupProcessorInstances = new ArrayList();

            // get a list of all *.dlls in the event processor folder.
            string[] assemblies =
                Directory.GetFiles(AssemblyFolder, "*.dll");

            string assemblyPath = "";
            // iterates through each assembly found, and attempts to load a
            // public Factory type within it.
            for (int i = 0; i < assemblies.GetLength(0); i++)
            {
                // Each file is loaded independently; a failure in one is logged and does not stop
                // the rest.
                assemblyPath = assemblies[i];
                LoadAssemblyFromFile(assemblyPath);
            }
        }

        public List<EventProcessorInformation> GetLoadedEventProcessorInformation()
        {
            // Returns the live list, not a copy, so callers see later loads and can alter it.
            return m_eventProcessorInformation;
        }

        private void LoadAssemblyFromFile(string filePath)
        {
            IEventProcessorGroup eventProcessorInstance = null;
            IEventProcessorGroupFactory eventProcessorFactory = null;

            try
            {
                MMTrace.TraceInformation("Attempting to load DLL " + filePath);

                // Assemblies loaded with LoadFrom stay in the AppDomain; calling LoadAssemblies
                // again creates new instances but never unloads earlier ones.
                Assembly ea = Assembly.LoadFrom(filePath);
                // CreateInstance returns null when the type is absent, which is treated as "not an
                // event processor" rather than an error.
                eventProcessorFactory =
                    (IEventProcessorGroupFactory)ea.CreateInstance(PUBLIC_FACTORY_TYPE_NAME);

                if (eventProcessorFactory != null)
                {
                    // tell the factory to create one instance of the eventprocessor
                    // we can add any other required methods after the GetInstance method completes

                    eventProcessorFactory.GetInstance(ref eventProcessorInstance);
					// Information is recorded before Initialise, so an assembly whose Initialise
					// throws still appears in the loaded list though no instance is kept.
					StoreLoadedEventProcessorInformation(ea);
                    eventProcessorInstance.Initialise();
                    m_eventGroupProcessorInstances.Add(eventProcessorInstance);
                    // Plug-in log messages are forwarded to this manager's own OnLogMessage
                    // subscribers.
                    eventProcessorInstance.OnLogMessage += new EPLogMessageDelegate(eventProcessorInstance_OnLogMessage);
                    MMTrace.TraceInformation("Successfully loaded " + filePath);
                }
            }
            catch (BadImageFormatException e)
            {
				MMTrace.TraceError("BadImageFormatException while loading assembly: " + filePath);
				LogMessage("BUS_0005", e.ToString(), ErrorConstants.ErrorSeverityLevel.Warning, filePath.ToString());
            }
            catch (FileNotFoundException e)
            {
				MMTrace.TraceError("FileNotFoundException while loading assembly: " + filePath);
				LogMessage("BUS_0005", e.ToString(), ErrorConstants.ErrorSeverityLevel.Warning, filePath.ToString());
            }
            catch (Exception e)
            {
                MMTrace.TraceError("General exception while loading assembly: " + filePath);

				// any other exceptions, well, throw back the message error saying it couldn't be located.
				LogMessage("BUS_0005", e.Message, ErrorConstants.ErrorSeverityLevel.Warning, filePath);
            }
            
        }

		private void StoreLoadedEventProcessorInformation(Assembly eventProcessor)
		{
			try
			{
				string filename = Path.GetFileName(eventProcessor.Location);
				string version = eventProcessor.GetName().Version.ToString();

				EventProcessorInformation epi = new EventProcessorInformation(filename, version);

                // Duplicate suppression depends on EventProcessorInformation equality; reloading
                // the same file does not add a second entry.
                if (!m_eventProcessorInformation.Contains(epi))
                    m_eventProcessorInformation.Add(epi);
			}
			catch (Exception e)
			{
				MMTrace.TraceError(e.ToString());
			}
		}

        void eventProcessorInstance_OnLogMessage(string messageCode, string messageDetails, ErrorConstants.ErrorSeverityLevel severity, params string[] messageParams)
        {
            if (eventEventProcessorLogMessage != null)
                eventEventProcessorLogMessage(messageCode, messageDetails, severity, messageParams);
        }


        /// <summary>
        /// Verifies if the specified event packet is valid against the current set of 
        /// event processors.  
        /// 
        /// The individual event processors are able to map additional properties to the event,
        /// which they can do via calling the Mapping methods on the EventPacket.
        /// </summary>
        /// <param name="eventPacket">
        /// The event packet to validate.
        /// </param>
        public bool ValidateEventPacket(IBusinessModel businessModel, EventPacket eventPacket)
        {
            // With no groups loaded every packet is reported valid.
            bool eventOK = true;
            // iterate through all event processor groups that have been loaded and 
            // tell them to validate the event
            foreach(IEventProcessorGroup eventProcessorGroup in m_eventGroupProcessorInstances)
            {
                // all need to be true for the returned status to be true
                eventOK = eventOK && eventProcessorGroup.ValidateEvent(ref businessModel, eventPacket);
            }
            return eventOK;
        }
        
        
        /// <summary>
        /// Method used to process event packets via the installed event processors.
        /// 
        /// The individual event processors are able to map additional properties to the event (eg. shift termination times),
		/// which they can do via calling the Mapping methods on the EventPacket.
        /// </summary>
        /// <param name="eventPacket">
        /// The event packet to validate, verify and process.
        /// </param>
        public void ProcessEventPacket(IBusinessModel businessModel, EventPacket eventPacket, bool isAnEditedEvent, ref int numberOfProcessorsThatProcessedEvent)
        {
            // Reset once, then each group adds to the shared counter, so the result is the total
            // across all groups.
            numberOfProcessorsThatProcessedEvent = 0;

            // iterate through all event processor groups that have been loaded and 
            // tell them to process the event
            foreach(IEventProcessorGroup eventProcessorGroup in m_eventGroupProcessorInstances)
            {
                eventProcessorGroup.ProcessEvent(ref businessModel, eventPacket, isAnEditedEvent, ref numberOfProcessorsThatProcessedEvent);
            }
        }

        protected void LogMessage(string messageCode, string messageDetails, ErrorConstants.ErrorSeverityLevel severity, params string[] messageParams)
        {
            if (eventEventProcessorLogMessage != null)
                eventEventProcessorLogMessage(messageCode, messageDetails, severity, messageParams);
        }
    }
}
