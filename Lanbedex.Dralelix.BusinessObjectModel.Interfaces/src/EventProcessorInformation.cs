using System;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// File name and version of one loaded event processor assembly. Two are equal when both
    /// are, so one file loaded twice is listed once.
    /// </summary>
    [Serializable]
    public class EventProcessorInformation
    {
        private string m_fileName;
        private string m_version;

        public EventProcessorInformation(string fileName, string version)
        {
            m_fileName = fileName;
            m_version = version;
        }

        public string FileName
        {
            get { return m_fileName; }
        }

        public string Version
        {
            get { return m_version; }
        }

        public override bool Equals(object obj)
        {
            EventProcessorInformation other = obj as EventProcessorInformation;
            if (other == null)
            {
                return false;
            }
            return (m_fileName == other.m_fileName) && (m_version == other.m_version);
        }

        public override int GetHashCode()
        {
            return (m_fileName == null ? 0 : m_fileName.GetHashCode()) ^ (m_version == null ? 0 : m_version.GetHashCode());
        }
    }
}
