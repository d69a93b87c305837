/*
 * Checks that the PAYU service, started on a local port, refuses a login inside a helper
 * transaction, and how module flags become text.
 */
using PAYURecharge;
using Xunit;

public class RechargeTests
{
	[Fact]
	public void LoginIsRefusedByThePAYUService()
	{
		using (var service = new PAYUService.PAYURechargeService("http://127.0.0.1:18057/"))
		{
			service.Start();
			WebServiceHelper.Instance.BeginTransaction();
			try
			{
				Assert.False(WebServiceHelper.Instance.Login("alice", "secret", out string error));
				Assert.Contains("refused", error);
			}
			finally { WebServiceHelper.Instance.EndTransaction(); }
		}
	}

	[Fact]
	public void ModuleTextStartsWithCoreOrNone()
	{
		// 0x3 sets the two lowest bits; 0x40 leaves the lowest clear and gives None first.
		Assert.Equal("Core, Plotting", PAYU_Utilities.ConvertModulesToString(0x3));
		Assert.Equal("None, Mining", PAYU_Utilities.ConvertModulesToString(0x40));
	}
}
