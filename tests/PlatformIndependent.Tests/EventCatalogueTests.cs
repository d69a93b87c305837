/*
 * Checks that the STATUS category is described as Status and lists the exclusive status event
 * type, while UNKNOWN lists no types.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Xunit;

public class EventCatalogueTests
{
    [Fact]
    public void CategoryListsItsEventTypesWithLocalisedName()
    {
        var status = new EventCategory(EventCategoryCode.STATUS);
        Assert.Equal("Status", status.Description);
        Assert.Contains(EventType.GetEventTypesInCategory(status), t => t.EventTypeCode == EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT);
        Assert.Empty(EventType.GetEventTypesInCategory(new EventCategory(EventCategoryCode.UNKNOWN)));
    }
}
