/*
 * Reads the attached security key's licence, modules and remaining time through PAYU_Utilities,
 * then fetches the recharge packages that can be bought from the web service on a worker thread
 * and lists them for selection. OnShowStep runs when the step appears. It either routes Next to
 * "FINISHED", when the key's time is over the limit or the read fails, or starts GetPackages
 * through BeginInvoke with GetPackagesComplete as its callback. AddPackage and GetPackagesComplete
 * hop back to the UI thread with Invoke. OnValidateStep copies the selected row into the public
 * Recharge* fields, and the RechargeProgress step reads them from there.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using ActivityBar;
using TSWizards;

namespace PAYURecharge
{
	public class RechargeInfo : BaseInteriorStep
	{
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ListView ProductList;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.Windows.Forms.GroupBox PAYUDongleInfo;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label LicenceID;
		private System.Windows.Forms.Label Modules;
		private System.Windows.Forms.Label TimeRemaining;
		private ActivityBar.ActivityBar activityBar1;
		private System.Windows.Forms.Label StatusText;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Filled in two stages: OnShowStep sets the box, app, product and module values from the
		/// key, and OnValidateStep sets the package id, description and price from the selected
		/// row.
		/// </summary>
		public string	RechargePackageId;
		public uint		RechargeAppId;
		public uint		RechargeBoxName;
		public uint		RechargeProductId;
		public uint		RechargeProductModules;
		public string	RechargePackageDesc;
		public uint		RechargePackagePrice;

		/// <summary>
		/// Stays true until a failure path or an error row clears it. While true, OnValidateStep
		/// blocks Next when no row is selected. AddPackage overwrites it with the Status of each
		/// row it adds.
		/// </summary>
		bool			bStatus;

		public RechargeInfo()
		{
			InitializeComponent();

			Name = "RechargeInfo";
			// Failure paths below replace this with "FINISHED", so Next ends the wizard instead of
			// starting a purchase.
			NextStep = "RechargeProgress";

			StepDescription = "Please select the Recharge Package you would like to purchase";
			StepTitle = "PAYU Recharge Details";

			ShowStep		+= new ShowStepEventHandler(OnShowStep);
			ValidateStep	+= new System.ComponentModel.CancelEventHandler(OnValidateStep);

			bStatus = true;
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
			this.ProductList = new System.Windows.Forms.ListView();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.PAYUDongleInfo = new System.Windows.Forms.GroupBox();
			this.TimeRemaining = new System.Windows.Forms.Label();
			this.Modules = new System.Windows.Forms.Label();
			this.LicenceID = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.activityBar1 = new ActivityBar.ActivityBar();
			this.StatusText = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.PAYUDongleInfo.SuspendLayout();
			this.SuspendLayout();
			// 
			// Description
			// 
			this.Description.Name = "Description";
			this.Description.Text = "What would you like to order?";
			// 
			// ProductList
			// 
			this.ProductList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.columnHeader6,
																						  this.columnHeader1,
																						  this.columnHeader2,
																						  this.columnHeader3,
																						  this.columnHeader4,
																						  this.columnHeader5});
			this.ProductList.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.ProductList.FullRowSelect = true;
			this.ProductList.GridLines = true;
			this.ProductList.HideSelection = false;
			this.ProductList.Location = new System.Drawing.Point(24, 112);
			this.ProductList.MultiSelect = false;
			this.ProductList.Name = "ProductList";
			this.ProductList.Scrollable = false;
			this.ProductList.Size = new System.Drawing.Size(424, 104);
			this.ProductList.TabIndex = 1;
			this.ProductList.View = System.Windows.Forms.View.Details;
			this.ProductList.Visible = false;
			this.ProductList.SelectedIndexChanged += new System.EventHandler(this.ProductList_SelectedIndexChanged);
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "Application";
			this.columnHeader6.Width = 72;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Product";
			this.columnHeader1.Width = 276;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Price (US$)";
			this.columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeader2.Width = 73;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "PackageId";
			this.columnHeader3.Width = 0;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "BoxName";
			this.columnHeader4.Width = 0;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "AppId";
			this.columnHeader5.Width = 2;
			// 
			// PAYUDongleInfo
			// 
			this.PAYUDongleInfo.Controls.Add(this.TimeRemaining);
			this.PAYUDongleInfo.Controls.Add(this.Modules);
			this.PAYUDongleInfo.Controls.Add(this.LicenceID);
			this.PAYUDongleInfo.Controls.Add(this.label3);
			this.PAYUDongleInfo.Controls.Add(this.label2);
			this.PAYUDongleInfo.Controls.Add(this.label1);
			this.PAYUDongleInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.PAYUDongleInfo.Location = new System.Drawing.Point(24, 0);
			this.PAYUDongleInfo.Name = "PAYUDongleInfo";
			this.PAYUDongleInfo.Size = new System.Drawing.Size(424, 106);
			this.PAYUDongleInfo.TabIndex = 2;
			this.PAYUDongleInfo.TabStop = false;
			this.PAYUDongleInfo.Text = "PAYU Security Key Information";
			// 
			// TimeRemaining
			// 
			this.TimeRemaining.Location = new System.Drawing.Point(112, 80);
			this.TimeRemaining.Name = "TimeRemaining";
			this.TimeRemaining.Size = new System.Drawing.Size(304, 24);
			this.TimeRemaining.TabIndex = 5;
			// 
			// Modules
			// 
			this.Modules.Location = new System.Drawing.Point(112, 40);
			this.Modules.Name = "Modules";
			this.Modules.Size = new System.Drawing.Size(304, 32);
			this.Modules.TabIndex = 4;
			// 
			// LicenceID
			// 
			this.LicenceID.Location = new System.Drawing.Point(112, 16);
			this.LicenceID.Name = "LicenceID";
			this.LicenceID.Size = new System.Drawing.Size(272, 16);
			this.LicenceID.TabIndex = 3;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 80);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 16);
			this.label3.TabIndex = 2;
			this.label3.Text = "Time Remaining";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = "Modules";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Licence Id";
			// 
			// activityBar1
			// 
			this.activityBar1.BorderStyle = System.Windows.Forms.Border3DStyle.Flat;
			this.activityBar1.CycleSpeed = 1000;
			this.activityBar1.Enabled = false;
			this.activityBar1.ForeColor = System.Drawing.Color.ForestGreen;
			this.activityBar1.Location = new System.Drawing.Point(24, 184);
			this.activityBar1.Name = "activityBar1";
			this.activityBar1.ShapeSize = 5;
			this.activityBar1.ShapeSpacing = 5;
			this.activityBar1.ShapeToDraw = ActivityBar.ElementStyle.Square;
			this.activityBar1.Size = new System.Drawing.Size(424, 16);
			this.activityBar1.TabIndex = 3;
			this.activityBar1.Text = "activityBar1";
			// 
			// StatusText
			// 
			this.StatusText.Location = new System.Drawing.Point(24, 136);
			this.StatusText.Name = "StatusText";
			this.StatusText.Size = new System.Drawing.Size(424, 40);
			this.StatusText.TabIndex = 4;
			this.StatusText.Text = "Downloading Recharge Package Information...";
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.label4.Location = new System.Drawing.Point(24, 216);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(424, 24);
			this.label4.TabIndex = 5;
			this.label4.Text = "Note: All prices exclude any applicable country taxes which may need to be added" +
				"";
			// 
			// RechargeInfo
			// 
			this.Controls.Add(this.label4);
			this.Controls.Add(this.StatusText);
			this.Controls.Add(this.PAYUDongleInfo);
			this.Controls.Add(this.activityBar1);
			this.Controls.Add(this.ProductList);
			this.Name = "RechargeInfo";
			this.StepDescription = "What would you like to order?";
			this.Controls.SetChildIndex(this.ProductList, 0);
			this.Controls.SetChildIndex(this.activityBar1, 0);
			this.Controls.SetChildIndex(this.Description, 0);
			this.Controls.SetChildIndex(this.PAYUDongleInfo, 0);
			this.Controls.SetChildIndex(this.StatusText, 0);
			this.Controls.SetChildIndex(this.label4, 0);
			this.PAYUDongleInfo.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void OnShowStep(object sender, ShowStepEventArgs e)
		{
			RechargeWizard rw = RechargeWizard.Instance;
			
			rw.SetNextLabel("Purchase");
			rw.ShowBack(false);

			// When MMBoxName is zero nothing is loaded: the list stays hidden and the Next button
			// keeps whatever state the wizard gave it.
			if (rw.MMBoxName > 0)
			{
				try
				{
					uint Time   = 0;
					string LicenceStr = "0123456789";
					byte[] pLicenceStr = new byte[ 10 ];
	
					RechargeBoxName		= rw.MMBoxName;
					RechargeAppId		= 411;

					/* get current PAYU data */
					PAYU_Utilities.marxGetPAYUDongleInfo(
						RechargeBoxName,
						RechargeAppId, 
						out RechargeProductId,
						out RechargeProductModules, 
						pLicenceStr, 
						out Time);

					/* convert Licence string to consnamble output */
					LicenceStr = System.Text.Encoding.UTF8.GetString(pLicenceStr);

					uint Hours = 0;
					uint Minutes = 0;

					// Time is split as minutes, so 125 shows "2 Hours and 5 Minutes".
					Hours = (Time / 60);
					Minutes = (Time % 60);

					LicenceID.Text		= LicenceStr;
					Modules.Text		= PAYU_Utilities.ConvertModulesToString(
															RechargeProductModules);
					TimeRemaining.Text	= System.Convert.ToString(Hours) + " Hours and " +
								          System.Convert.ToString(Minutes) + " Minutes";

					// A key holding more than 12300 ends the step here. No package lookup runs,
					// and Next is enabled so the user can only finish.
					if (Time > 12300)
					{
						TimeRemaining.Text = TimeRemaining.Text + " (Exceeded maximum recharge limit)";
						NextStep    = "FINISHED";		
						bStatus = false;
						activityBar1.Enabled	= false;
						activityBar1.Hide();
						StatusText.Text        = "Unable to continue recharge. The PAYU Security Key recharge credits exceed the maximum limit";
						rw.EnableNext(true);
					}
					else
					{
						ProductList.Hide();
						activityBar1.Enabled	= true;
						activityBar1.Show();
						StatusText.Show();
						ProductList.Items.Clear();

						// Next stays disabled while packages load; GetPackagesComplete re-enables
						// it.
						rw.EnableNext(false);

						MethodInvoker	InvokeGetPackages = new MethodInvoker(GetPackages);
						// Runs GetPackages on a thread-pool thread. GetPackagesComplete is called
						// when it returns, on that same worker thread.
						InvokeGetPackages.BeginInvoke(new AsyncCallback(GetPackagesComplete), null);
					}
				}
				catch (Exception Ex)
				{
					// Any exception from the key read or the label formatting ends the wizard,
					// with the message shown in StatusText.
					NextStep				= "FINISHED";		
					bStatus					= false;
					activityBar1.Enabled	= false;
					activityBar1.Hide();
					StatusText.Text			= "Error :" + Ex.Message;
					rw.EnableNext(true);
				}
			}
			
		}

		private void OnValidateStep(object sender, System.ComponentModel.CancelEventArgs e)
		{
			RechargeWizard rw = RechargeWizard.Instance;

			ListView.SelectedListViewItemCollection	list =
				ProductList.SelectedItems;

			if (list.Count > 0)
			{
				ListViewItem item = list[0];

				if (item != null)
				{
					// Sub-item indexes follow the order GetPackages adds them: 1 is the
					// description, 2 the price, 3 the package id.
					RechargePackageId	= item.SubItems[3].Text;
					RechargePackageDesc = item.SubItems[1].Text;
					// The price text must be a whole unsigned number: "25" gives 25, while "25.50"
					// makes ToUInt32 throw FormatException.
					RechargePackagePrice = System.Convert.ToUInt32(item.SubItems[2].Text);
					rw.ResetNextLabel();
				}
			}
			else
			{
				// After a failure bStatus is false, so Next goes on to "FINISHED" without a
				// selection.
				if (bStatus)
					e.Cancel = true;
			}
		}

		private void GetPackages()
		{
			string  strBoxName;
	
			strBoxName	= "LANBEDEX";
		
			// Cancel is disabled during the server call; the finally block turns it back on
			// whatever the outcome.
			RechargeWizard.Instance.EnableCancel(false);

			WebServiceHelper.Instance.BeginTransaction();

			try
			{
				WebServiceHelper.Instance.ResetAquireData();
				WebServiceHelper.Instance.AddAquireDataParameter("Application", 
										"Id", 
										System.Convert.ToString(RechargeAppId));
				WebServiceHelper.Instance.AddAquireDataParameter("Product", 
										"Id", 
										System.Convert.ToString(RechargeProductId));
				WebServiceHelper.Instance.AddAquireDataParameter("Module", 
										"Id", 
										System.Convert.ToString(RechargeProductModules));
				// The application, product and module ids come from the key; the state id is fixed
				// at 1.
				WebServiceHelper.Instance.AddAquireDataParameter("State", 
										"Id", 
										System.Convert.ToString(1));
				DataSet dataset = WebServiceHelper.Instance.AquireData("FetchPackageInformation");
	
				DataTable packageinfo = dataset.Tables["FetchPackageInformation"];
	
				// A missing or empty table adds no rows, and GetPackagesComplete then inserts the
				// error row.
				if (packageinfo != null && packageinfo.Rows.Count > 0)
				{
					for (int i = 0; i < packageinfo.Rows.Count; i++)
					{
						ListViewItem item = new ListViewItem( strBoxName );  
	
						item.SubItems.Add(System.Convert.ToString(packageinfo.Rows[i]["Description"]));
						item.SubItems.Add(System.Convert.ToString(packageinfo.Rows[i]["Price"]));
						item.SubItems.Add(System.Convert.ToString(packageinfo.Rows[i]["Package_Id"]));

						// Columns 4 and 5 repeat the box and app ids. The designer gives them
						// widths of 0 and 2, so they are effectively hidden.
						item.SubItems.Add(System.Convert.ToString(RechargeBoxName)); 
						item.SubItems.Add(System.Convert.ToString(RechargeAppId)); 
											
						// The first row is preselected, so Next validates without the user
						// clicking a row.
						if (i == 0)
						{
							item.Selected = true;
							item.Focused = true;
						}
	
						AddPackage(item, true);
					}

					RechargeWizard.Instance.SetNextLabel("Purchase");
				}
			}
			catch (Exception Ex)
			{
				// NextStep "FINISHED" also tells GetPackagesComplete to leave this error text
				// visible.
				NextStep = "FINISHED";
				StatusText.Text = "Error :" + Ex.Message;
				StatusText.BackColor = Color.Red;
			}
			finally
			{
				// Always pairs with the BeginTransaction above, including when the lookup throws.
				WebServiceHelper.Instance.EndTransaction();
				RechargeWizard.Instance.EnableCancel(true);
			}
		}

		private void GetPackagesComplete(IAsyncResult result)
		{
			// The callback arrives on the worker thread, so it re-posts itself to the UI thread
			// before touching any controls.
			if (this.InvokeRequired == true)
			{
				this.Invoke(new AsyncCallback(GetPackagesComplete), new object[ 1 ] { result});

				return;
			}

			activityBar1.Enabled = false;
			activityBar1.Hide();
			// A failed lookup (GetPackages routed Next to FINISHED) keeps its error text shown
			if (NextStep != "FINISHED")
				StatusText.Hide();
			ProductList.Show();
			ProductList.Focus();

			// Shows a single error row when nothing loaded or bStatus was cleared. AddPackage with
			// false then disables the list and clears bStatus, so validation lets Next through.
			if (ProductList.Items.Count <= 0 || bStatus == false)
			{
				NextStep = "FINISHED";
				ListViewItem error = new ListViewItem( "Error" );  
				error.SubItems.Add("Unable to find Recharge Package information");
				AddPackage(error, false);
			}

			// Next is enabled in every outcome; NextStep decides whether it purchases or finishes.
			RechargeWizard.Instance.EnableNext(true);
		}


		private delegate void AddPackageDelegate(ListViewItem item, bool bStatus);

		private void AddPackage(ListViewItem item, bool Status)
		{
			// Rows can be added from GetPackages on the worker thread, so the call is marshalled
			// to the UI thread.
			if (this.InvokeRequired == true)
			{
				this.Invoke(new AddPackageDelegate(AddPackage), new object[ 2 ] { item, Status});

				return;
			}

			ProductList.Items.Add(item);

			if (Status == false)
				ProductList.Enabled = false;

			// After a batch, bStatus reflects only the last row added.
			bStatus = Status;
		}

		private void ProductList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}

	}
}
