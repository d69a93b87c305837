/*
 * Stores configuration objects so that their settings persist between runs: each Get/Set pair
 * picks a folder (machine, user or profile) and hands it to Read or Write. Read copies each stored
 * property element back into the caller's object. Write rebuilds one type-and-tag entry from the
 * object's properties and saves the whole file again. All file access goes through one static
 * lock, and property serializers are built once and cached. Calling
 * SetDefaultConfigurationFolderPath fixes the folder; without that call, every access asks
 * LocalMachineInformation for the path again.
 */
namespace Lanbedex.Dralelix.Common
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Reflection;
  using System.Xml;
  using System.Xml.Serialization;

  /// <summary>
  /// Reads and writes configuration objects as XML files in the configuration folder
  /// (LocalMachineInformation.ConfigurationFolderPath unless set otherwise). Each type has one file,
  /// "&lt;TypeName&gt;.xml", holding one element per tag:
  /// &lt;Configuration&gt;&lt;TypeName label="tag"&gt;&lt;Property&gt;value&lt;/Property&gt;...&lt;/TypeName&gt;&lt;/Configuration&gt;.
  /// A read fills the public read/write properties found in the file into the object passed in, so
  /// whatever the file leaves out keeps the value the caller gave.
  /// </summary>
  public class ConfigurationManager
  {
    public delegate void ConfigurationChangedDelegate(object configurationObject, string tag);

    /// <summary>
    /// Raised after a machine configuration object has been written.
    /// </summary>
    public static event ConfigurationChangedDelegate OnMachineConfigurationChange;

    private const string ROOT_ELEMENT = "Configuration";
    private const string LABEL_ATTRIBUTE = "label";

    /// <summary>
    /// Null means no folder has been fixed, so each call falls back to
    /// LocalMachineInformation.ConfigurationFolderPath.
    /// </summary>
    private static string m_machineConfigurationFolderPath = null;
    /// <summary>
    /// One lock covers every folder and type, so within this process a read never overlaps a
    /// rewrite of the same file.
    /// </summary>
    private static readonly object m_fileLock = new object();
    /// <summary>
    /// XmlSerializer instances built with an XmlRootAttribute are not reused by the framework, so
    /// they are cached here instead of building a new one for each property on every call.
    /// </summary>
    private static readonly Dictionary<string, XmlSerializer> m_serializers = new Dictionary<string, XmlSerializer>();

    /// <summary>
    /// Fixes the configuration folder at LocalMachineInformation.ConfigurationFolderPath as it is now.
    /// </summary>
    public static void SetDefaultConfigurationFolderPath()
    {
      m_machineConfigurationFolderPath = LocalMachineInformation.ConfigurationFolderPath;
    }

    public static string GetMachineConfigurationFolderPath()
    {
      // The folder paths are built with backslashes; on other systems they become the local separator.
      string path = (m_machineConfigurationFolderPath ?? LocalMachineInformation.ConfigurationFolderPath)
                      .Replace('\\', Path.DirectorySeparatorChar);
      // The machine folder exists after every call; the user and profile subfolders are created
      // only by Write.
      Directory.CreateDirectory(path);
      return path;
    }

    public static object GetMachineConfiguration(object configuration, string tag)
    {
      return Read(GetMachineConfigurationFolderPath(), configuration, tag);
    }

    public static void SetMachineConfiguration(object configuration, string tag)
    {
      Write(GetMachineConfigurationFolderPath(), configuration, tag);

      // The handler is copied first, so an unsubscribe between the null check and the call cannot
      // cause a null call; if Write throws, no event is raised.
      ConfigurationChangedDelegate handler = OnMachineConfigurationChange;
      if (handler != null)
      {
        handler(configuration, tag);
      }
    }

    public static object GetCurrentUserConfiguration(object configuration, string tag)
    {
      return Read(UserFolder, configuration, tag);
    }

    public static void SetCurrentUserConfiguration(object configuration, string tag)
    {
      Write(UserFolder, configuration, tag);
    }

    public static object GetCurrentProfileConfiguration(object configuration, string tag)
    {
      return Read(ProfileFolder, configuration, tag);
    }

    public static void SetCurrentProfileConfiguration(object configuration, string tag)
    {
      Write(ProfileFolder, configuration, tag);
    }

    private static string UserFolder
    {
      get { return Path.Combine(GetMachineConfigurationFolderPath(), "User", Environment.UserName); }
    }

    private static string ProfileFolder
    {
      get { return Path.Combine(GetMachineConfigurationFolderPath(), "Profile"); }
    }

    private static object Read(string folder, object configuration, string tag)
    {
      Type type = configuration.GetType();
      string fileName = Path.Combine(folder, type.Name + ".xml");

      lock (m_fileLock)
      {
        // With no file or no matching entry, the object comes back unchanged, keeping the caller's
        // defaults.
        if (!File.Exists(fileName))
        {
          return configuration;
        }

        XmlDocument document = Load(fileName);
        XmlElement entry = FindEntry(document, type.Name, tag);
        if (entry == null)
        {
          return configuration;
        }

        foreach (XmlNode node in entry.ChildNodes)
        {
          PropertyInfo property = type.GetProperty(node.Name, BindingFlags.Public | BindingFlags.Instance);
          // Elements without a matching public property that has a getter and a setter are
          // skipped, so stale or unknown entries do no harm.
          if (node.NodeType != XmlNodeType.Element || property == null || !property.CanRead || !property.CanWrite)
          {
            continue;
          }

          using (XmlNodeReader reader = new XmlNodeReader(node))
          {
            // If a value fails to deserialize, the exception leaves Read with the earlier
            // properties already set.
            property.SetValue(configuration, GetSerializer(property).Deserialize(reader), null);
          }
        }
      }

      return configuration;
    }

    private static void Write(string folder, object configuration, string tag)
    {
      Type type = configuration.GetType();
      string fileName = Path.Combine(folder, type.Name + ".xml");

      lock (m_fileLock)
      {
        Directory.CreateDirectory(folder);

        XmlDocument document;
        if (File.Exists(fileName))
        {
          document = Load(fileName);
        }
        else
        {
          document = new XmlDocument();
          document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
          document.AppendChild(document.CreateElement(ROOT_ELEMENT));
        }

        // Only this type-and-tag entry is replaced; entries for other tags in the same file are
        // kept.
        XmlElement entry = FindEntry(document, type.Name, tag);
        if (entry == null)
        {
          entry = document.CreateElement(type.Name);
          entry.SetAttribute(LABEL_ATTRIBUTE, tag ?? "");
          document.DocumentElement.AppendChild(entry);
        }

        // RemoveAll also strips the label attribute, which is why it is set again straight after.
        entry.RemoveAll();
        entry.SetAttribute(LABEL_ATTRIBUTE, tag ?? "");

        foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
          // Indexers are skipped because GetValue with no index arguments would throw on them.
          if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length != 0)
          {
            continue;
          }

          // Each property is serialized into its own document and then imported, since a node from
          // another document cannot be appended directly.
          XmlDocument propertyDocument = new XmlDocument();
          using (XmlWriter writer = propertyDocument.CreateNavigator().AppendChild())
          {
            // The empty namespace mapping stops xsi and xsd declarations from being written on
            // every property element.
            XmlSerializerNamespaces noNamespaces = new XmlSerializerNamespaces();
            noNamespaces.Add("", "");
            GetSerializer(property).Serialize(writer, property.GetValue(configuration, null), noNamespaces);
          }
          entry.AppendChild(document.ImportNode(propertyDocument.DocumentElement, true));
        }

        // FileMode.Create truncates the file, so the whole document is written again; other
        // readers may still open it.
        using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
        {
          document.Save(stream);
        }
      }
    }

    private static XmlDocument Load(string fileName)
    {
      XmlDocument document = new XmlDocument();
      using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      {
        document.Load(stream);
      }
      return document;
    }

    private static XmlElement FindEntry(XmlDocument document, string typeName, string tag)
    {
      foreach (XmlNode node in document.DocumentElement.ChildNodes)
      {
        XmlElement element = node as XmlElement;
        // A null tag and an empty tag find the same entry, because Write stores null as label="".
        if (element != null && element.Name == typeName && element.GetAttribute(LABEL_ATTRIBUTE) == (tag ?? ""))
        {
          return element;
        }
      }
      return null;
    }

    private static XmlSerializer GetSerializer(PropertyInfo property)
    {
      // The key holds both type and name because the serializer's root element is the property
      // name; for example, two int properties need two serializers.
      string key = property.PropertyType.AssemblyQualifiedName + "|" + property.Name;
      // This lock is taken while m_fileLock is already held, always in that order.
      lock (m_serializers)
      {
        XmlSerializer serializer;
        if (!m_serializers.TryGetValue(key, out serializer))
        {
          serializer = new XmlSerializer(property.PropertyType, new XmlRootAttribute(property.Name));
          m_serializers.Add(key, serializer);
        }
        return serializer;
      }
    }
  }
}
