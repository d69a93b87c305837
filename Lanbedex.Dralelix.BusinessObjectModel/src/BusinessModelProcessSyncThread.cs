/*
 * Declares an internal class that holds no state and has only an empty constructor.
 */
namespace Lanbedex.Dralelix.BusinessObjectModel
{
	internal class BusinessModelProcessSyncThread
	{
		public BusinessModelProcessSyncThread()
		{
		}
	}
}
