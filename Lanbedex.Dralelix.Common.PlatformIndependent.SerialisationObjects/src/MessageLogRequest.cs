/*
 * Declares four named values; All is first, so it is the default zero value.
 */
namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    public enum MessageLogRequest
    {
        All,
        UnProcessed,
        Processed,
        RequireProcessing
    }
}
