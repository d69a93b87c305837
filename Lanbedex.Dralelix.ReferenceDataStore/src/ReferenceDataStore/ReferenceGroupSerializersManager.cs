/*
 * Loads plugin assemblies from a folder and keeps, for each reference group type, one serialiser
 * and one factory. Both are created from each DLL by fixed type names. They are stored in two
 * sorted lists under the upper-cased type string that the serialiser reports. Lookups upper-case
 * the requested type the same way, so matching ignores case. LoadSerialiserAssemblies must run
 * first because it creates both lists; until then every lookup dereferences a null list.
 */
using System;
using System.Collections;
using System.Reflection;
using System.IO;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

namespace Lanbedex.Dralelix.ReferenceDataStore
{

	internal class ReferenceGroupSerializersManager
	{
		/// <summary>
		/// Serialisers keyed by upper-cased reference group type.
		/// </summary>
		private SortedList m_referenceGroupSerialiserObjects;
		/// <summary>
		/// Factories under the same keys as the serialiser list; a key is added to both lists
		/// together.
		/// </summary>
		private SortedList m_referenceGroupFactoryObjects;


		public void LoadSerialiserAssemblies(string assemblyFolderPath)
		{
            // Both lists are recreated on every call, so a reload discards earlier registrations.
            // This happens before the folder check, so a missing folder leaves empty lists rather
            // than null ones.
            m_referenceGroupSerialiserObjects = new SortedList();
            m_referenceGroupFactoryObjects = new SortedList();

			// The folder is built with backslashes; they become the platform's separator here
			// (Mono on Linux lists no files under a backslashed path).
			assemblyFolderPath = assemblyFolderPath.Replace('\\', Path.DirectorySeparatorChar);
			if (!Directory.Exists(assemblyFolderPath))
				return;		// no plugins directory

			// Only DLLs directly in this folder are considered, not those in subfolders.
			string [] filesInPluginsDir = Directory.GetFiles(assemblyFolderPath, "*.dll");
			string filePath = "";

			for (int i = 0; i < filesInPluginsDir.GetLength(0); i++)
			{
				filePath = filesInPluginsDir[i];
				// Each file is handled on its own; its failures are caught inside, so the loop
				// continues to the next file.
				LoadSerialiserAssemblyFromFile(filePath);
			}

		}

        /// <summary>
        /// Failures from a file are traced and then swallowed, so the caller never sees an
        /// exception from here.
        /// </summary>
        private void LoadSerialiserAssemblyFromFile(string filePath)
        {

            // attempt to load dll and also construct an IReferenceGroupSerialiser & IReferenceGroupFactory instance from it.
            IReferenceGroupSerialiser referenceGroupSerialiser = null;
            string referenceGroupType = "";
            IReferenceGroupFactory factory = null;

            try
            {
                MMTrace.TraceInformation("Attempting to load DLL " + filePath);

                System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom(filePath);
                referenceGroupSerialiser = assembly.CreateInstance("Lanbedex.Dralelix.ReferenceGroup.ReferenceGroupSerialiser") as IReferenceGroupSerialiser;

                if (referenceGroupSerialiser == null)
                {
                    MMTrace.TraceError("Error loading " + filePath);
                }
                else
                {
                    // Upper-casing the reported type makes keys case-insensitive; "Foo" and "foo"
                    // both become "FOO".
                    referenceGroupType = referenceGroupSerialiser.GetSupportedReferenceGroupType().ToUpper();

                    factory = assembly.CreateInstance("Lanbedex.Dralelix.ReferenceGroup.ReferenceGroupFactory") as IReferenceGroupFactory;
                    if (factory == null)
                    {
                        MMTrace.TraceError("Error loading " + filePath);
                    }
                    else
                    {
                        // A second assembly reporting an already-registered type throws here. The
                        // general catch below logs it, and the first registration is kept.
                        if (( m_referenceGroupSerialiserObjects.Contains( referenceGroupType ) ) ||
                            ( m_referenceGroupFactoryObjects.Contains( referenceGroupType ) ) )
                        {
                            throw new Exception( ":" );
                        }
                        // success !
                        m_referenceGroupSerialiserObjects.Add(referenceGroupType, referenceGroupSerialiser);
                        m_referenceGroupFactoryObjects.Add(referenceGroupType, factory);
                    }
                }
                MMTrace.TraceInformation("Successfully loaded " + filePath);
            }
            catch (System.BadImageFormatException)
            {
                MMTrace.TraceError("BadImageFormatException while loading assembly: " + filePath);
            }
            catch (System.IO.FileNotFoundException)
            {
                MMTrace.TraceError("FileNotFoundException while loading assembly: " + filePath);
            }
            catch (System.Exception)
            {
                MMTrace.TraceError("General exception while loading assembly: " + filePath);
            }
        }

        /// <summary>
        /// Returns false with a null out value when the type is unknown. The lookup upper-cases
        /// refGroupType, so a null argument throws.
        /// </summary>
        public bool GetSerialiserInterface(string refGroupType, out IReferenceGroupSerialiser serilaiser)
        {
            if (m_referenceGroupSerialiserObjects.Contains(refGroupType.ToUpper()) == false)
            {
                serilaiser = null;
                return false;
            }
            else
            {
                serilaiser = (IReferenceGroupSerialiser)m_referenceGroupSerialiserObjects[refGroupType.ToUpper()];
                return true;
            }
        }

        /// <summary>
        /// Works like GetSerialiserInterface, but reads the factory list.
        /// </summary>
        public bool GetFactoryInterface(string refGroupType, out IReferenceGroupFactory factory)
        {
            if (m_referenceGroupFactoryObjects.Contains(refGroupType.ToUpper()) == false)
            {
                factory = null;
                return false;
            }
            else
            {
                factory = (IReferenceGroupFactory)m_referenceGroupFactoryObjects[refGroupType.ToUpper()];
                return true;
            }
        }

        /// <summary>
        /// True only when both lists hold the type; the loader adds to both together.
        /// </summary>
        public bool KnowsReferenceGroupType(string refGroupType)
        {
            if ((m_referenceGroupSerialiserObjects.Contains(refGroupType.ToUpper()) == true) &&
                (m_referenceGroupFactoryObjects.Contains(refGroupType.ToUpper()) == true))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the internal list itself, so changes made by a caller alter the registry.
        /// </summary>
        public SortedList GetSerialisers()
        {
            return m_referenceGroupSerialiserObjects;
        }
    }
}
