/*
 * Command kinds: none, or remote calls that need, give or skip a response.
 */
namespace LorbeRio
{
	public enum Commands
	{
		none,
		rpc_no_response_required,
		rpc_response,
		rpc_response_required
	}
}
