using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Lanbedex.Dralelix.Common
{
    /// <summary>
    /// A Hashtable kept in a file: every Add and Remove writes the table back, so the values
    /// (the last event id per shift) survive a restart of the program.
    /// </summary>
    public class PersistentHashTable
    {
        private Hashtable m_table;
        private string m_filePath;

        private PersistentHashTable(string filePath, Hashtable table)
        {
            m_filePath = filePath;
            m_table = table;
        }

        /// <summary>
        /// Opens the table stored as file name in folder, or an empty one if there is none yet.
        /// </summary>
        public static PersistentHashTable Initialise(string name, string folder)
        {
            Directory.CreateDirectory(folder);
            string filePath = Path.Combine(folder, name);
            Hashtable table = new Hashtable();
            if (File.Exists(filePath))
            {
                using (FileStream stream = File.OpenRead(filePath))
                {
                    table = (Hashtable)new BinaryFormatter().Deserialize(stream);
                }
            }
            return new PersistentHashTable(filePath, table);
        }

        public bool ContainsKey(object key)
        {
            return m_table.ContainsKey(key);
        }

        public object this[object key]
        {
            get { return m_table[key]; }
        }

        public void Add(object key, object value)
        {
            m_table.Add(key, value);
            Save();
        }

        public void Remove(object key)
        {
            m_table.Remove(key);
            Save();
        }

        private void Save()
        {
            using (FileStream stream = File.Create(m_filePath))
            {
                new BinaryFormatter().Serialize(stream, m_table);
            }
        }
    }
}
