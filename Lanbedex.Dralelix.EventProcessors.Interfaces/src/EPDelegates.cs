/*
 * Signature for OnLogMessage handlers: a message code, its details, a severity and optional string
 * parameters.
 */
using Lanbedex.Dralelix.Common.ErrorCodes;

namespace Lanbedex.Dralelix.EventProcessors.Interfaces
{
    public delegate void EPLogMessageDelegate(
        string messageCode,
        string messageDetails,
        ErrorConstants.ErrorSeverityLevel severity,
        params string[] messageParams
        );
}
