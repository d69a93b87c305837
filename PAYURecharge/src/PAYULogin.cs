using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using TSWizards;

using PAYURecharge.PAYUWebService;

namespace PAYURecharge
{
	/// <summary>
	/// Wizard step that logs the user in to the PAYU Recharge Service.
	/// </summary>
	public class PAYULogin : BaseInteriorStep
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox username;
		private System.Windows.Forms.TextBox password;
		private System.Windows.Forms.Label 	 status;
		private ActivityBar.ActivityBar activityBar1;
		private System.ComponentModel.IContainer components;

		private bool bLoginStatus;

		public PAYULogin()
		{											// Start of Constructor
			// Set up status
			bLoginStatus		= false;

			// Required for Windows Forms Designer support
			InitializeComponent();

			// Initialise the wizard step
			this.Name 			= "PAYULogin";
			this.NextStep 		= "RechargeInfo";
			this.StepDescription= "Enter your PAYU username and password to login";
			this.StepTitle 		= "PAYU Recharge Service Login";

			// Hook into the ValidateStep event
			ValidateStep 	   += new CancelEventHandler(OnValidateStep);

			// Hook into the ShowStep event
			ShowStep 		   += new ShowStepEventHandler(OnShowStep);
		}											// End of Constructor

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose( disposing );
		}

		#region Windows Form Designer Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		///
		private void InitializeComponent()
		{			// Start of InitializeComponent
			this.username = new System.Windows.Forms.TextBox();
			this.password = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.status = new System.Windows.Forms.Label();
			this.activityBar1 = new ActivityBar.ActivityBar();
			this.SuspendLayout();
			// 
			// Description
			// 
			this.Description.Name = "Description";
			this.Description.Text = "Login to the PAYU Recharge Service";
			// 
			// username
			// 
			this.username.Location = new System.Drawing.Point(144, 50);
			this.username.Name = "username";
			this.username.Size = new System.Drawing.Size(184, 20);
			this.username.TabIndex = 1;
			this.username.Text = "";
			// 
			// password
			// 
			this.password.Location = new System.Drawing.Point(144, 90);
			this.password.Name = "password";
			this.password.PasswordChar = '*';
			this.password.Size = new System.Drawing.Size(184, 20);
			this.password.TabIndex = 2;
			this.password.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(64, 92);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Password";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(64, 52);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 16);
			this.label2.TabIndex = 4;
			this.label2.Text = "Username";
			// 
			// status
			// 
			this.status.Location = new System.Drawing.Point(56, 146);
			this.status.Name = "status";
			this.status.Size = new System.Drawing.Size(360, 30);
			this.status.TabIndex = 5;
			// 
			// activityBar1
			// 
			this.activityBar1.BorderStyle = System.Windows.Forms.Border3DStyle.Flat;
			this.activityBar1.CycleSpeed = 1000;
			this.activityBar1.Enabled = false;
			this.activityBar1.ForeColor = System.Drawing.Color.ForestGreen;
			this.activityBar1.Location = new System.Drawing.Point(56, 184);
			this.activityBar1.Name = "activityBar1";
			this.activityBar1.ShapeSize = 5;
			this.activityBar1.ShapeSpacing = 5;
			this.activityBar1.ShapeToDraw = ActivityBar.ElementStyle.Circle;
			this.activityBar1.Size = new System.Drawing.Size(360, 16);
			this.activityBar1.TabIndex = 6;
			this.activityBar1.TabStop = false;
			this.activityBar1.Text = "activityBar1";
			this.activityBar1.Visible = false;
			// 
			// PAYULogin
			// 
			this.Controls.Add(this.activityBar1);
			this.Controls.Add(this.status);
			
			this.Controls.Add(this.password);
			this.Controls.Add(this.username);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Name = "PAYULogin";
			this.StepDescription = "Login to the PAYU Recharge Service";
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.username, 0);
			this.Controls.SetChildIndex(this.password, 0);
			this.Controls.SetChildIndex(this.status, 0);
			this.Controls.SetChildIndex(this.activityBar1, 0);
			this.Controls.SetChildIndex(this.Description, 0);
			this.ResumeLayout(false);

		}			// End of InitializeComponent
		#endregion

		/// <summary>
		/// Runs on the UI thread when Next is pressed. The step is always cancelled here, and
		/// LoginComplete calls MoveNext itself only after the background login succeeds.
		/// </summary>
		private void OnValidateStep(object sender, CancelEventArgs e)
		{			// Start of OnValidateStep
			// Disable controls
			RechargeWizard.Instance.EnableNext(false);
			this.username.Enabled					= false;
			this.password.Enabled					= false;

			// Enable and show and start the activity bar
			this.activityBar1.Enabled				= true;
			this.activityBar1.Show();

			// Start a background thread to do all the internet stuff
			System.Windows.Forms.MethodInvoker invoker = new MethodInvoker(ProcessLogin);
			AsyncCallback callback					= new AsyncCallback(LoginComplete);
			
			// ProcessLogin runs on a thread-pool thread. LoginComplete is then called on that same
			// pool thread, not on the UI thread.
			invoker.BeginInvoke(callback, null);


			// Without this the wizard would move on at once, before the login result is known.
			e.Cancel								= true;
		}			// End of OnValidateStep

		/// <summary>
		/// Runs off the UI thread, so every control update has to go through LoginStatus or
		/// GetUsername. Only the path that reaches "Login OK" leaves bLoginStatus true.
		/// </summary>
		private void ProcessLogin()
		{			// Start of ProcessLogin
			string	errMsg;
			bool	blogin = false;
			bool    bIsRechargeOk;

			bIsRechargeOk  = false;

			WebServiceHelper.Instance.BeginTransaction();
			// Cancel stays disabled while the transaction is open and is turned back on in
			// finally, whether the login worked or not.
			RechargeWizard.Instance.EnableCancel(false);

			try
			{			// Start of try
				// login to the webservice
				LoginStatus(false, "Attempting to login to PAYU Server...");
				if((blogin = WebServiceHelper.Instance.Login(username.Text, password.Text, out errMsg)) == true)
					LoginStatus(false, "Logged In");
				else
					LoginStatus(false, errMsg);

				// Check if logged in and MMboxName has been set
				if ( blogin && RechargeWizard.Instance.MMBoxName > 0)
				{
						LoginStatus(false, "Verifying security key and account details...");
						WebServiceHelper.Instance.ResetAquireData();
						WebServiceHelper.Instance.AddAquireDataParameter("Dongle", 
															"Id", Convert.ToString(RechargeWizard.Instance.MMBoxName));
						DataSet ds=WebServiceHelper.Instance.AquireData("FetchDongles");

						// Check that the results of the query we got correspond to the
						// user that is currently logged in and that the dongle has
						// a valid state.
						DataTable dt = ds.Tables["FetchDongles"];
						// Exactly one row is accepted. Zero rows or duplicate rows are both
						// reported as an unregistered key.
						if (dt != null && dt.Rows.Count == 1)
						{
							string name = Convert.ToString(dt.Rows[0]["DongleUser_Name"]);
							string state = Convert.ToString(dt.Rows[0]["Dongle_State"]);
							string description = Convert.ToString(dt.Rows[0]["Dongle_Description"]);

							// Compared with the text box through GetUsername, so the read happens
							// on the UI thread. The match is ordinal and case-sensitive.
							if (name != GetUsername())
							{
								errMsg = "The username supplied does not have access to the connected dongle";
							}
							else
							{
								// Any state other than exactly "UNBLOCKED" blocks the recharge,
								// and the service's description is shown to the user.
								if(state != "UNBLOCKED")
								{
									errMsg = "Recharge Blocked : " + description;
									bIsRechargeOk = false;
								}
								else
								{
									bIsRechargeOk  = true;
									LoginStatus(true, "Login OK");
								}
							}
						}
						else
						{
							errMsg = "Error finding Security Key information: PAYU dongle not registered";
							bIsRechargeOk  = false;
						}
				}

				// Logout if something wrong happened while getting
				// the security key
				if(blogin && !bIsRechargeOk)
				{
					WebServiceHelper.Instance.Logout();
					LoginStatus(false, errMsg);
					blogin = false;
				}
			}			// End of try
			catch(Exception exp)
			{			// Start of catch
				if(blogin == false)
					LoginStatus(false, "Login Failed: " + exp.Message);
				else
					LoginStatus(false, "Error: Unable to login: " + exp.Message);
				RechargeWizard.Instance.EnableCancel(true);
			}			// End of catch
			finally
			{			// Start of finally
				WebServiceHelper.Instance.EndTransaction();
				RechargeWizard.Instance.EnableCancel(true);
			}			// End of finally

		}			// End of ProcessLogin

		private void LoginComplete(IAsyncResult result) 
		{		// Start of LoginComplete

			// Comes back on the pool thread, so it re-posts itself to the UI thread before
			// touching any controls.
			if(this.InvokeRequired)
			{
				AsyncCallback callback	= new AsyncCallback(LoginComplete);
				this.Invoke(callback, new object[]{result});
				return;
			}

			// Re-enable the next and previous buttons
			RechargeWizard.Instance.EnableNext(true);

			// Update controls
			this.activityBar1.Enabled= false;
			this.activityBar1.Hide();

			// Check the status of the login
			if(bLoginStatus)
			{
				this.Wizard.MoveNext();
				RechargeWizard.Instance.ResetNextLabel();
			}
			else
			{
				// On failure the fields are unlocked so the user can edit them and press Login
				// again.
				this.password.Enabled	= true;
				this.username.Enabled	= true;
			}
		}		// End of LoginComplete

		
		private delegate void LoginStatusDelegate(bool status, string str);

		/// <summary>
		/// Sets the status text and the success flag together on the UI thread. A later call with
		/// false clears an earlier true.
		/// </summary>
		private void LoginStatus(bool bstatus, string message)
		{			// Start of LoginStatus
			if(this.InvokeRequired)
			{
				LoginStatusDelegate call = new LoginStatusDelegate(LoginStatus);
				this.Invoke(call, bstatus, message);
			}
			else
			{
				this.status.Text = message;
				bLoginStatus = bstatus;
			}
			

		}			// End of LoginStatus

		private delegate void StringDelegate(bool status, string str);

		private void OnShowStep(object sender, ShowStepEventArgs e)
		{			// Start of OnShowStep
			RechargeWizard.Instance.SetNextLabel("Login");
		}			// End of OnShowStep

		public delegate string function();

		public string GetUsername()
		{
			if(this.InvokeRequired)
			{
				return ((string)this.Invoke(new function(GetUsername)));
			}
			else
			return username.Text;
		}

	}
}
