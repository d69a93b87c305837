/*
 * Carries a validation message's level, the business object that raised it and a 64-bit event hash
 * code, all set by the constructor; only the source object is exposed here, and it can be replaced
 * afterwards.
 */
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public partial class BusinessModelValidationMessage
    {
        ValidationMessageLevel m_messageType;
        IBusinessObject m_sourceBusinessObject;
        long m_eventHashCode;

        public BusinessModelValidationMessage(ValidationMessageLevel messageType, IBusinessObject sourceObject, long eventHashCode)
        {
            m_eventHashCode = eventHashCode;
            m_messageType = messageType;
            m_sourceBusinessObject = sourceObject;
        }

        public IBusinessObject SourceBusinessObject
        {
            get { return m_sourceBusinessObject; }
            set { m_sourceBusinessObject = value; }
        }
    }
}
