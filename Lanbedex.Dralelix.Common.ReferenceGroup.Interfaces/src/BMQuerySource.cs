/*
 * Six numbered choices of query source: local, server or local-then-server, each for business
 * object or model.
 */
namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
public enum BMQuerySource
{
        localBusinessObject = 0,
    localBusinessModel = 1,
    serverBusinessObject = 2,
    serverBusinessModel = 3,
    localThenServerBusinessObject = 4,
    localThenServerBusinessModel = 5
}
}
