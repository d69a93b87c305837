/*
 * Holds a violation event that links an equipment code, a person code and a role code with a flag
 * for whether an override was allowed. The constructor sets these four values and they are
 * read-only after that, so an instance built by the parameterless constructor keeps null codes and
 * false. ShKey starts as an empty string and is the only value callers can change later.
 */
using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
	/// <summary>
	/// Summary description for BMOperatorQualificationViolation.
	/// </summary>
    public class BMOperatorQualificationViolation : IBusinessEvent
    {
        public BMOperatorQualificationViolation()
            : base(null)
        {
        }

        public BMOperatorQualificationViolation(DateTime eventTime, string equipmentCode, string personCode, string roleCode,
            bool wasOverrideAllowed, long eventHashCode, long editTimestamp, ClientId clientId): base(clientId)
        {
            m_editTimestamp = editTimestamp;
            m_eventHashCode = eventHashCode;
            // Starts as "" rather than null, so reading ShKey before it is set gives an empty
            // string.
            m_shKey = "";
            m_eventDateTime = eventTime;
            m_equipmentCode = equipmentCode;
            m_personCode = personCode;
            m_roleCode = roleCode;
            m_wasOverrideAllowed = wasOverrideAllowed;
        }

		public string ShKey
		{
			get
			{
				return m_shKey;
			}
			set
			{
				m_shKey = value;
			}
		}

        public string EquipmentCode
        {
            get
            {
                return m_equipmentCode;
            }
        }

        public string RoleCode
        {
            get
            {
                return m_roleCode;
            }
        }

        public string PersonCode
        {
            get
            {
                return m_personCode;
            }
        }

        /// <summary>
        /// Fixed at construction because it has no setter, like the three code properties above.
        /// </summary>
        public bool WasOverrideAllowed
        {
            get
            {
                return m_wasOverrideAllowed;
            }
        }

        #region Data Members

        string m_shKey;
        string m_equipmentCode;
        string m_roleCode;
        string m_personCode;
        bool m_wasOverrideAllowed;

        #endregion
	}
}
