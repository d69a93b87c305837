/*
 * Confirms the chosen package and runs the purchase. The purchase button starts ProcessTransaction
 * on a worker thread. It reads the key's time, has PAYU_Utilities generate a recharge request,
 * sends it base64-encoded to the web service, applies the returned activation code to the key, and
 * acknowledges the outcome to the server. Progress and errors reach the screen through the
 * Invoke-marshalling helpers. TransactionComplete re-enables Next and routes it to "FINISHED".
 * Package details come from the RechargeInfo step's public fields.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using TSWizards;

namespace PAYURecharge
{
	public class RechargeProgress : BaseInteriorStep
	{
		private System.Windows.Forms.ProgressBar progress;
		private System.Windows.Forms.Label status;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label PackageDesc;
		private System.Windows.Forms.Label PackagePrice;
		private System.Windows.Forms.Label RechargeError;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button purchase;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Set true by the purchase button; any TransactionFailed call clears it.
		/// </summary>
		bool		bTransactionStatus;

		public RechargeProgress()
		{
			InitializeComponent();

			// Progress controls stay hidden until the purchase button is clicked.
			status.Hide();
			progress.Hide();
			Name = "RechargeProgress";

			StepDescription = "Please confirm and start the recharge transaction now.";
			StepTitle = "Processing Recharge Request";

			ShowStep		+= new ShowStepEventHandler(OnShowStep);

			PreviousStep = "RechargeInfo";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.progress = new System.Windows.Forms.ProgressBar();
			this.status = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.PackagePrice = new System.Windows.Forms.Label();
			this.PackageDesc = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.RechargeError = new System.Windows.Forms.Label();
			this.purchase = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// Description
			// 
			this.Description.Name = "Description";
			this.Description.Text = "Processing PAYU transaction, Please Wait!";
			// 
			// progress
			// 
			this.progress.Location = new System.Drawing.Point(24, 184);
			this.progress.Name = "progress";
			this.progress.Size = new System.Drawing.Size(424, 16);
			this.progress.TabIndex = 1;
			// 
			// status
			// 
			this.status.Location = new System.Drawing.Point(24, 168);
			this.status.Name = "status";
			this.status.Size = new System.Drawing.Size(320, 16);
			this.status.TabIndex = 2;
			this.status.Text = "Connecting to Lanbedex PAYU Recharge Server...";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.PackagePrice);
			this.groupBox1.Controls.Add(this.PackageDesc);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox1.Location = new System.Drawing.Point(24, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(424, 112);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Recharge Details";
			// 
			// PackagePrice
			// 
			this.PackagePrice.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.PackagePrice.Location = new System.Drawing.Point(136, 48);
			this.PackagePrice.Name = "PackagePrice";
			this.PackagePrice.Size = new System.Drawing.Size(216, 16);
			this.PackagePrice.TabIndex = 3;
			this.PackagePrice.Text = "PackagePrice";
			// 
			// PackageDesc
			// 
			this.PackageDesc.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.PackageDesc.Location = new System.Drawing.Point(136, 24);
			this.PackageDesc.Name = "PackageDesc";
			this.PackageDesc.Size = new System.Drawing.Size(224, 16);
			this.PackageDesc.TabIndex = 2;
			this.PackageDesc.Text = "PackageDesc";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 48);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(112, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = "Price (US$) ex GST";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Package";
			// 
			// RechargeError
			// 
			this.RechargeError.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.RechargeError.ForeColor = System.Drawing.Color.Red;
			this.RechargeError.Location = new System.Drawing.Point(16, 200);
			this.RechargeError.Name = "RechargeError";
			this.RechargeError.Size = new System.Drawing.Size(448, 32);
			this.RechargeError.TabIndex = 4;
			// 
			// purchase
			// 
			this.purchase.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.purchase.Location = new System.Drawing.Point(24, 128);
			this.purchase.Name = "purchase";
			this.purchase.Size = new System.Drawing.Size(152, 32);
			this.purchase.TabIndex = 5;
			this.purchase.Text = "Purchase Recharge Now";
			this.purchase.Click += new System.EventHandler(this.button1_Click);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(32, 80);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(408, 32);
			this.label3.TabIndex = 6;
			this.label3.Text = "Note: This recharge purchase will be processed using the payment details current" +
				"ly on record. To change your payment details please contact Lanbedex.";
			// 
			// RechargeProgress
			// 
			this.Controls.Add(this.label3);
			this.Controls.Add(this.RechargeError);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.progress);
			this.Controls.Add(this.status);
			this.Controls.Add(this.purchase);
			this.Name = "RechargeProgress";
			this.StepDescription = "Processing PAYU transaction, Please Wait!";
			this.StepTitle = "Connecting to Recharge Service";
			this.Controls.SetChildIndex(this.purchase, 0);
			this.Controls.SetChildIndex(this.status, 0);
			this.Controls.SetChildIndex(this.progress, 0);
			this.Controls.SetChildIndex(this.groupBox1, 0);
			this.Controls.SetChildIndex(this.RechargeError, 0);
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this.Description, 0);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void OnShowStep(object sender, ShowStepEventArgs e)
		{
			RechargeWizard	rw = RechargeWizard.Instance;
			
			// Next stays disabled here; only TransactionComplete, after a purchase attempt,
			// enables it.
			rw.EnableNext(false);

			RechargeInfo ri =
				Wizard.GetStep("RechargeInfo") as RechargeInfo;

			PackageDesc.Text		= ri.RechargePackageDesc;
			// The price is shown as whole dollars, so 25 displays as "$25.00".
			PackagePrice.Text		= "$" + System.Convert.ToString(ri.RechargePackagePrice) + ".00";

			rw.ShowBack(true);
		}

		private delegate void BoolDelegate(bool status);
		private delegate void IntDelegate(int num);
		private delegate void StringDelegate(string str);

		private void ProcessTransaction()
		{
			// Back and Next are locked for the whole run; Next returns in TransactionComplete.
			RechargeWizard.Instance.ShowBack(false);
			RechargeWizard.Instance.EnableNext(false);
	
			WebServiceHelper.Instance.BeginTransaction();

			RechargeInfo ri = Wizard.GetStep("RechargeInfo") as RechargeInfo;
	
			if (ri == null)
			{
				throw new ApplicationException("Unable to start transaction: ProductId invalid");
			}
	
			// Extract key bits of information from the selected product
			string	 PackageId		= ri.RechargePackageId;
			uint	 BoxName		= ri.RechargeBoxName;
			uint	 AppId			= ri.RechargeAppId;
	
			uint	 Time			= 0;
			// The request buffer holds up to 1024 bytes; only the first TransLen bytes are sent.
			byte[]	 Trans			= new byte[1024];
			
			uint	 TransLen		= 0;
			bool	 Status			= false;

			try 
			{	
				BeginTransaction(6);
	
				TransactionStep("Preparing Transaction...");			
				TransactionStepComplete();
				
				// The remaining time is read from the key again, rather than taken from the value
				// the earlier step showed.
				PAYU_Utilities.marxGetPAYUInfo(AppId, BoxName, out Time);
				
				PAYU_Utilities.marxGeneratePAYURecharge(BoxName, 
														AppId, 
														Time, 
														Trans, 
														out TransLen);
				
				TransactionStepComplete();
				TransactionStep("Sending Transaction...");
				
				WebServiceHelper.Instance.ResetAquireData();
				WebServiceHelper.Instance.AddAquireDataParameter("Dongle", "Id", System.Convert.ToString(BoxName));
				WebServiceHelper.Instance.AddAquireDataParameter("App", "Id", System.Convert.ToString(AppId));
				WebServiceHelper.Instance.AddAquireDataParameter("Package", "Id", System.Convert.ToString(PackageId));
				WebServiceHelper.Instance.AddAquireDataParameter("Dongle", "Transaction",System.Convert.ToBase64String(Trans, 0 , (int)TransLen));
				WebServiceHelper.Instance.AddAquireDataParameter("Time", "Remaining", System.Convert.ToString(Time));
				DataSet dataset = WebServiceHelper.Instance.AquireData("PAYU_RECHARGE");
				
				TransactionStepComplete();

				DataTable packagechange = dataset.Tables["PAYU_Recharge_Activation"];
			
				// Exactly one activation row is required; any other count fails the transaction
				// without touching the key.
				if (packagechange.Rows.Count == 1)
				{
					int			err = -1;
					byte[]		pResp = System.Convert.FromBase64String(System.Convert.ToString(packagechange.Rows[0]["RFP_Activation_Code"])); 
					string		Id	  = System.Convert.ToString(packagechange.Rows[0]["Transaction_Id"]);

					TransactionStep("Processing Transaction...");

					// Status becomes true only when the key accepts the activation code; otherwise
					// err holds the error code.
					if (PAYU_Utilities.marxApplyPAYURecharge(BoxName, pResp, (uint)pResp.Length, out err))
					{
						Status		= true;
					}

					TransactionStepComplete();

					if (Status == true)  
					{
						TransactionStep("Finalising Transaction...");
					}
					else
					{
						TransactionStep("Transaction Failed");
					}
					
					// The acknowledgement is sent whether or not the key applied the code, so the
					// server records either outcome.
					WebServiceHelper.Instance.ResetAquireData();
					WebServiceHelper.Instance.AddAquireDataParameter("Transaction", "Id", System.Convert.ToString(Id));
					WebServiceHelper.Instance.AddAquireDataParameter("Client", "Timestamp", System.Convert.ToString(DateTime.Now));
					if (Status == true)  
					{
						WebServiceHelper.Instance.AddAquireDataParameter("Transaction", "Status", "BILLING PENDING");
					}
					else
					{
						// The error code is written in hex, so an err of 255 gives "CLIENT ERROR:
						// 0xFF".
						WebServiceHelper.Instance.AddAquireDataParameter("Transaction", "Status", "CLIENT ERROR: 0x" + err.ToString("X"));
					}
					WebServiceHelper.Instance.AquireData("PAYU_TRANSACTION_ACK");
				
					TransactionStepComplete();
						
					if (Status == true)
					{
						TransactionStep("Transaction Completed");
					}

					TransactionStepComplete();

					if (Status  == false)
					{
						TransactionFailed("Error 0x" + err.ToString("X") + " occured trying to recharge the PAYU dongle. " +
							              "Transaction Canceled!");
					}
				}
				else
				{
					TransactionFailed("Server Failed to return a valid PAYU Recharge. " +
						"Transaction Canceled!");
				}
			} 
			catch (Exception Ex)
			{
				// Status tells the two cases apart: a failure before the key was recharged, or one
				// after it, such as a failed acknowledgement.
				if (Status == false)
				{
					TransactionFailed("Transaction Failed: " + Ex.Message);
				}
				else
				{
					TransactionFailed("Error: Transaction not finalised after recharge. " + Ex.Message);
				}

				// Cancel is re-enabled only on this exception path.
				RechargeWizard.Instance.EnableCancel(true);
			}
			finally
			{
				WebServiceHelper.Instance.EndTransaction();
			}
		}
		
		#region Multithreaded functions
		private void BeginTransaction(int items)
		{
			if (this.InvokeRequired == true)
			{
				this.Invoke(new IntDelegate(BeginTransaction), new object[ 1 ] {items});
				return;
			}

			// Each step is worth 10, assuming the ProgressBar's default Step of 10.
			// BeginTransaction(6) gives a maximum of 60, matching the six TransactionStepComplete
			// calls on the success path.
			progress.Maximum = ( items * 10 );
			progress.Value   = 0;
		}

		private void TransactionStep(string item)
		{
			if (this.InvokeRequired == true)
			{
				this.Invoke(new StringDelegate(TransactionStep), new object[ 1 ] { item});
				return;
			}

			status.Text = item;
		}
	
		private void TransactionStepComplete()
		{
			if (this.InvokeRequired == true)
			{
				// Progress updates come from the worker thread, so each helper re-posts itself
				// with Invoke before changing controls.
				this.Invoke(new MethodInvoker(TransactionStepComplete));
				return;
			}

			progress.PerformStep();
		}
		
		private void TransactionFailed(string item)
		{
			if (this.InvokeRequired == true)
			{
				this.Invoke(new StringDelegate(TransactionFailed), new object[ 1 ] { item});
				return;
			}

			// Any failure clears the flag set by the purchase button.
			bTransactionStatus = false;
			RechargeError.Text = item;
		}

		/// <summary>
		/// Completion callback of ProcessTransaction; it runs on the UI thread, Next then ends the
		/// wizard, and bTransactionStatus decides whether the progress bar stays shown.
		/// </summary>
		private void TransactionComplete(IAsyncResult result)
		{
			if (this.InvokeRequired == true)
			{
				this.Invoke(new AsyncCallback(TransactionComplete), new object[ 1 ] {result});
				return;
			}

			RechargeWizard.Instance.EnableNext(true);

			// Both branches end the wizard. Success hides the progress bar; failure leaves it
			// visible beside the RechargeError text.
			if (bTransactionStatus == true)
			{
				NextStep = "FINISHED";
				progress.Hide();
			}
			else
			{
				NextStep = "FINISHED";
			}

		} 
		#endregion

		private void button1_Click(object sender, System.EventArgs e)
		{
			// Set before the worker starts, so any TransactionFailed during the run can clear it.
			bTransactionStatus = true;

			status.Show();
			progress.Show();
			// Disabling the button keeps a second purchase from starting while one runs.
			purchase.Enabled = false;
			RechargeWizard.Instance.EnableCancel(false);
			
			MethodInvoker method = new MethodInvoker(ProcessTransaction);
			method.BeginInvoke(new AsyncCallback(TransactionComplete), null);
		}
	}			
}
