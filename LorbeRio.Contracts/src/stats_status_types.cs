/*
 * Two enumerations: severity levels (error, warning, info) and status kinds such as connect,
 * disconnect and ready.
 */
namespace LorbeRio
{
	public enum stat_type
	{
		none,
		error,
		warning,
		info
	}

	public enum status
	{
		none,
		connect,
		disconnect,
		error,
		info,
		serializerset,
		ready
	}
}
