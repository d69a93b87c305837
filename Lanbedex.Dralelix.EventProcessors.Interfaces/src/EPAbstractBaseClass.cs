/*
 * Gives event processors a shared way to report log messages: subclasses call LogMessage, which
 * passes the code, details, severity and parameters to any handlers attached to OnLogMessage.
 */
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.EventProcessors.Interfaces
{
    public abstract class EPAbstractBaseClass
    {
        protected const string MODULE_ID = "Event Processor";

        public event EPLogMessageDelegate OnLogMessage;

        protected void LogMessage(
            string messageCode,
            string messageDetails,
            ErrorConstants.ErrorSeverityLevel severity,
            params string[] messageParams
            )
        {
            // With no subscriber the message is dropped, since invoking a null event would throw.
            if (OnLogMessage != null)
            {
                OnLogMessage(messageCode, messageDetails, severity, messageParams);
            }
        }

    }
}
