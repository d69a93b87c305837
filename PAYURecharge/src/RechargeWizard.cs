using System;
using System.Windows.Forms;

using TSWizards;

namespace PAYURecharge
{
	/// <summary>
	/// The PAYU recharge wizard: login (PAYULogin), recharge details (RechargeInfo) and purchase
	/// (RechargeProgress), for the PAYU dongle found on this machine (MMBoxName, 0 when none).
	/// The steps call its members from worker threads too, so each one runs on the UI thread.
	/// </summary>
	public class RechargeWizard : BaseWizard
	{
		private static RechargeWizard instance;

		public uint MMBoxName;
		private uint GBISBoxName;
		private string nextLabel;

		public RechargeWizard()
		{			// Start of Constructor
			instance = this;
			Text = "PAYU Recharge";
			nextLabel = next.Text;

			// Both box names stay 0 when no PAYU dongle is attached
			PAYU_Utilities.marxFindPAYUDongles(out MMBoxName, out GBISBoxName);

			AddStep("PAYULogin", new PAYULogin());
			AddStep("RechargeInfo", new RechargeInfo());
			AddStep("RechargeProgress", new RechargeProgress());
			FirstStepName = "PAYULogin";
			ShowBack(false);
		}			// End of Constructor

		public static RechargeWizard Instance
		{
			get { return instance; }
		}

		public void EnableNext(bool enable)
		{
			OnUIThread(delegate { next.Enabled = enable; });
		}

		public void EnableCancel(bool enable)
		{
			OnUIThread(delegate { cancel.Enabled = enable; });
		}

		public void ShowBack(bool show)
		{
			OnUIThread(delegate { back.Visible = show; });
		}

		public void SetNextLabel(string label)
		{
			OnUIThread(delegate { next.Text = label; });
		}

		public void ResetNextLabel()
		{
			SetNextLabel(nextLabel);
		}

		private void OnUIThread(MethodInvoker call)
		{
			if (InvokeRequired)
				Invoke(call);
			else
				call();
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new RechargeWizard());
		}
	}
}
