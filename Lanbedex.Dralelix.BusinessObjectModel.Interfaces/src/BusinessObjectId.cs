using System;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Names one business object by its code and type. Two ids are equal when code and type are.
    /// </summary>
    [Serializable]
    public class BusinessObjectId
    {
        private string m_code;
        private BusinessObjectType m_type;

        /// <summary>
        /// Parameterless constructor for the XML serialiser.
        /// </summary>
        public BusinessObjectId()
        {
        }

        public BusinessObjectId(string code, BusinessObjectType type)
        {
            m_code = code;
            m_type = type;
        }

        public string Code
        {
            get { return m_code; }
            set { m_code = value; }
        }

        public BusinessObjectType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public override bool Equals(object obj)
        {
            BusinessObjectId other = obj as BusinessObjectId;
            if (other == null)
            {
                return false;
            }
            return (m_type == other.m_type) && (m_code == other.m_code);
        }

        public override int GetHashCode()
        {
            return (m_code == null ? 0 : m_code.GetHashCode()) ^ m_type.GetHashCode();
        }
    }
}
