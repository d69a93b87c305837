namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    /// <summary>
    /// Names a reference group by its name and type, e.g. a group another group depends on.
    /// </summary>
    public class ReferenceGroupNameTypePair
    {
        private string m_referenceGroupName;
        private string m_referenceGroupType;

        public ReferenceGroupNameTypePair(string referenceGroupName, string referenceGroupType)
        {
            m_referenceGroupName = referenceGroupName;
            m_referenceGroupType = referenceGroupType;
        }

        public string ReferenceGroupName
        {
            get { return m_referenceGroupName; }
        }

        public string ReferenceGroupType
        {
            get { return m_referenceGroupType; }
        }
    }
}
