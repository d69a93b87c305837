/*
 * A business event recording an operator's role name, built on the IBusinessEvent base whose
 * fields the full constructor fills. The XmlType attribute sets the short type name used when the
 * event is XML-serialised.
 */
#region Using Directives

using System;
using System.Xml.Serialization;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

#endregion

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    [Serializable]
    [XmlType(TypeName = "ORBE")]
    public class OperatorRoleEvent : IBusinessEvent
    {
        #region Instance Variables

        private string m_roleName = "";

        #endregion

        #region Instance Constructors

        /// <summary>
        /// A public parameterless constructor, which XmlSerializer requires. It passes a null
        /// client id to the base and leaves the role name empty.
        /// </summary>
        public OperatorRoleEvent() : base(null)
        {
        }

        /// <summary>
        /// Passes clientId to the base and copies the hash code, time, flags and edit timestamp
        /// into fields the base declares.
        /// </summary>
        public OperatorRoleEvent(long eventHashcode, DateTime eventTime, bool isLocallyGeneratedEvent, bool eventWasEdited, string roleName, long editTimestamp, ClientId clientId)
            : base(clientId)
        {
            m_eventHashCode = eventHashcode;
            m_eventDateTime = eventTime;
            m_roleName = roleName;
            m_isAnEditedEvent = eventWasEdited;
            m_isLocallyGeneratedEvent = isLocallyGeneratedEvent;
            m_editTimestamp = editTimestamp;
        }

        #endregion

        #region External Interface
        #region Properties

        public string RoleName
        {
            get { return m_roleName; }
            set { m_roleName = value; }
        }

        #endregion
        #endregion
    }
}
