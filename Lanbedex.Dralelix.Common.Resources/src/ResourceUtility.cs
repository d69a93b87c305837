namespace Lanbedex.Dralelix.Common.Resources
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Text;

    #endregion

    /// <summary>
    /// This is a delegate for an message event. Called when a debug message should be traced. 
    /// </summary>
    /// <param name="message">The text to trace.</param>
    /// <param name="args">The format parameters</param>
    public delegate void OnTraceMessageDelegate(string message, params object[] args);

    /// <summary>
    /// This class provides a method to trace message to the interested parties.
    /// </summary>
    public class ResourceUtility
    {
        #region Members

        /// <summary>
        /// This is the error event handler. This event is fired when an error message
        /// must be outputted.
        /// </summary>
        /// <remarks>
        /// This event provides a message and a set of parameters for formatting
        /// </remarks>
        public event OnTraceMessageDelegate OnTraceError;

        /// <summary>
        /// This is the information event handler. This event is fired when an information message
        /// must be outputted.
        /// </summary>
        /// <remarks>
        /// This event provides a message and a set of parameters for formatting
        /// </remarks>
        public event OnTraceMessageDelegate OnTraceInformation;

        /// <summary>
        /// Hashtable containing all resource managers, keyed by their corresponding resource assembly GUID as returned by IResourceInterface.
        /// </summary>
        private Hashtable m_resourceManagers;

        /// <summary>
        /// Location to parse for resources.
        /// </summary>
        private string m_location;
        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// Creates an HashTable of ResourceManagers (see MSDN for information about ResourceManager class).
        /// The HashTable is keyed on the Resource assembly's Id as returned by the IResourceInterface class.
        /// </summary>
        /// <param name="location">directory of the resource assemblies.</param>
        public void InitResourceList(string location)
        {
            m_resourceManagers = new Hashtable();
            m_location = location;

            // A missing folder leaves an empty table, so every later lookup falls back to the key.
            if (!Directory.Exists(location))
            {
                return;
            }

            string[] resourceFiles = Directory.GetFiles(location, "*.Resource.dll");

            foreach (string resourceFile in resourceFiles)
            {
                try
                {
                    if (OnTraceInformation != null)
                    {
                        OnTraceInformation("Loading resource dll: " + resourceFile);
                    }

                    Assembly assembly = Assembly.LoadFrom(resourceFile);

                    // Each pack must expose a public type with this exact full name implementing
                    // IResourceInterface; a pack without it is reported and skipped rather than
                    // stopping the load.
                    IResourceInterface resourceInterface = assembly.CreateInstance("Lanbedex.Dralelix.Common.Resources.ResourceInterface.ResourceInterface") as IResourceInterface;

                    if (resourceInterface == null)
                    {
                        TraceError("Error loading " + resourceFile);
                        continue;
                    }

                    string resourceId = resourceInterface.GetResourceModuleId();
                    string assemblyResource = resourceInterface.GetResourceAssemblyResource();
                    ResourceManager resourceManager = new ResourceManager(assemblyResource, assembly);

                    // The first pack loaded for a module id wins; files are taken in the order the
                    // directory listing returns them, so which duplicate is kept depends on that
                    // order.
                    if (m_resourceManagers.ContainsKey(resourceId))
                    {
                        TraceError("A resource with an identical identifier has been loaded and discarded. Resource Id : " + resourceId);
                    }
                    else
                    {
                        m_resourceManagers.Add(resourceId, resourceManager);
                    }
                }
                catch (Exception ex)
                {
                    TraceError(ex.Message);
                    // Any other failure stops loading the remaining files after reporting it;
                    // managers already added stay in the table. Rethrowing this way resets the
                    // stack trace to this method.
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Return the string corresponding to the key for specified culture.
        /// Return the key (without the parameters resolved) if not found.
        /// </summary>
        /// <param name="key">Key of the message in resource file.</param>
        /// <param name="moduleId">The resource id of the specify the resource module.</param>
        /// <param name="parameters">Array of parameter replacing the indexed parameters ({0},{1},{2}...) in resource file.
        /// Can be empty if no parameters</param>
        /// <param name="culture">Culture the culture to get the error messages from, for example en-US, fr-CA, de-CH.</param>
        /// <returns>The message with all the indexed parameters replaced.</returns>
        public string GetString(string key, string moduleId, string[] parameters, string culture)
        {
            string resourceString = key;
            CultureInfo cultureInfo = null;

            try
            {
                cultureInfo = new CultureInfo(culture);
            }
            catch (Exception ex)
            {
                TraceError("An exception occurred while trying to determine the culture. : " + ex.ToString());
            }

            try
            {
                // An invalid or unknown culture name leaves cultureInfo null, so lookups use the
                // installed UI culture instead of failing.
                if (cultureInfo == null)
                {
                    cultureInfo = CultureInfo.InstalledUICulture;
                }

                // An unknown module id leaves the key as the text, so callers get the raw key
                // rather than an error.
                if (m_resourceManagers.ContainsKey(moduleId))
                {
                    resourceString = ((ResourceManager)m_resourceManagers[moduleId]).GetString(key, cultureInfo);
                }

                // ResourceManager returns null when the key is absent from both the culture and
                // its fallbacks; the key is used instead so the result is never null here.
                if (resourceString == null)
                {
                    resourceString = key;
                }

                // Formatting happens only when parameters are given, so a key or message
                // containing braces is returned untouched for a call without parameters.
                if (parameters != null && parameters.GetLength(0) > 0)
                {
                    try
                    {
                        resourceString = string.Format(resourceString, parameters);
                    }
                    catch (FormatException)
                    {
                        TraceError("Logged error message has wrong number of parameters (" + key + ")");
                    }
                }
            }
            catch (Exception ex)
            {
                TraceError(ex.Message);
                throw ex;
            }

            return resourceString;
        }

        /// <summary>
        /// Extracts the module id from an error code.
        /// </summary>
        /// <param name="errorCode">The error code from which extract the module id.</param>
        /// <returns>the module id.</returns>
        public string GetModuleIdFromErrorCode(string errorCode)
        {
            // Assumes the first two characters are the module id, so "AB1234" gives "AB"; a code
            // shorter than two characters throws.
            return errorCode.Substring(0, 2);
        }

        /// <summary>
        /// Traces a message from the error message stack.
        /// </summary>
        /// <param name="message">The string to trace.</param>
        /// <param name="args">The format parameters.</param>
        private void TraceError(string message, params object[] args)
        {
            // Copying the event to a local first would avoid a race if a handler unsubscribes
            // between the check and the call.
            if (OnTraceError != null)
            {
                OnTraceError(message, args);
            }
        }

        #endregion

        #endregion
    }
}
