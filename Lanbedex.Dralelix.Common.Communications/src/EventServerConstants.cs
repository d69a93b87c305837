/*
 * Declares an empty class holding only a parameterless constructor.
 */
namespace Lanbedex.Dralelix.Common.Communications
{
    public class EventServerConstants
    {
        public EventServerConstants()
        {
        }
    }
}
