/*
 * Keeps one IClientLayerObjectBuilder in a static field and returns it from Instance, creating a
 * ClientLayerObjectBuilder only while the field is null. A private scan clears that field, loads
 * every DLL in the dynamic-assembly folder and lets a factory type found in each fill the field by
 * reference.
 */
using System;
using System.IO;
using System.Reflection;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Exceptions;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Factory;

namespace Lanbedex.Dralelix.ClientLayerObjectBuilder.Loader
{
	public class ClientLayerObjectBuilderLoader
	{
		/// <summary>
		/// Shared by Instance and the DLL scan.
		/// </summary>
		private static IClientLayerObjectBuilder m_singletonReference;
		public static IClientLayerObjectBuilder Instance()
		{
			try
			{
				if (m_singletonReference == null)
				{
					m_singletonReference = new ClientLayerObjectBuilder();
					MMTrace.TraceInformation("IClientLayerObjectBuilder created");
				}
			}
			catch (Exception e)
			{
				MMTrace.TraceInformation("Error creating IClientLayerObjectBuilder" + e.Message);
				throw e;
			}
			return m_singletonReference;
		}
		private static string AssemblyFolder
		{
			get
			{
				string dynamicAssemblyFolder = LocalMachineInformation.DynamicAssemblyFolder;
				MMTrace.TraceInformation("Local assembly path is " + dynamicAssemblyFolder);
				// The result keeps a trailing separator, e.g. C:\App becomes
				// C:\App\DynamicAssemblies\.
				return dynamicAssemblyFolder + "\\DynamicAssemblies\\";
			}
		}
		private static void LoadClientLayerObjectInterface()
		{
			MMTrace.TraceInformation("Start of LoadClientLayerObjectInterface");
			string assemblyFolder = AssemblyFolder;
			MMTrace.TraceInformation("Assembly folder: " + assemblyFolder);
			// Only top-level *.dll files are matched.
			string[] files = Directory.GetFiles(AssemblyFolder, "*.dll");
			// Clearing the field first lets the duplicate check treat the first factory found as
			// the one kept.
			string fileName = ""; m_singletonReference = null;
			for( int i = 0; i < files.GetLength(0); ++i)
			{
				fileName = files[i];
				LoadAssemblyFromFile(fileName);
			}
		}

		private static void LoadAssemblyFromFile(string filePath)
		{
			IClientLayerInterfaceFactory factory = null;
				try
				{
					MMTrace.TraceInformation("Attempting to load DLL " + filePath);
					Assembly clientLayerInterface;
					clientLayerInterface = Assembly.LoadFrom(filePath);

					// Assemblies without this type yield null and are skipped quietly.
					factory = (IClientLayerInterfaceFactory)clientLayerInterface.CreateInstance("Lanbedex.Dralelix.Factory.ClientLayerInterfaceFactory");
					if (factory != null)
					{
						// A second defining assembly throws here; the general catch below only
						// logs it, so the first interface stays and scanning continues.
						if (m_singletonReference != null)
						{
							throw new DuplicateClientLayerDefinitionException();
						}
						factory.GetInterface(ref m_singletonReference);
						MMTrace.TraceInformation("Successfully loaded " + filePath);
					}
				}
				catch (BadImageFormatException bifexc)
				{
					MMTrace.TraceError("BadImageFormatException while loading assembly: " + filePath + "\n" + bifexc.ToString());
				}
				catch (FileNotFoundException fnfe)
				{
					MMTrace.TraceError("FileNotFoundException while loading assembly: " + filePath + "\n" + fnfe.ToString());
				}
				catch (Exception exc)
				{
					// No load error escapes, so one bad file never stops the loop.
					MMTrace.TraceError("General exception while loading assembly: " + filePath + "\n" + exc.ToString());
				}
			}
}
}
