using System;
using System.Configuration;
using System.Data;
using System.Net;
using System.Threading;

using PAYURecharge.PAYUWebService;

namespace PAYURecharge
{
	/// <summary>
	/// The one connection to the PAYU Recharge Service. A step brackets its calls with
	/// BeginTransaction and EndTransaction, so the steps' worker threads use it one at a time.
	/// Commands are sent with the parameters gathered since ResetAquireData.
	/// </summary>
	public class WebServiceHelper
	{
		private static readonly WebServiceHelper instance = new WebServiceHelper();

		private readonly PAYURechargeService service;
		private readonly object transaction = new object();
		private DataSet aquireData;

		private WebServiceHelper()
		{			// Start of Constructor
			// The address is read before the proxy is made: under Mono, making it switches
			// ConfigurationManager over to web.config, which has no such setting.
			string url = ConfigurationManager.AppSettings["PAYURecharge.PAYUWebService.PAYURechargeService"];
			service = new PAYURechargeService();
			service.Url = url;
			// The service keeps the login in its session, carried by a cookie
			service.CookieContainer = new CookieContainer();
			aquireData = new DataSet();
		}			// End of Constructor

		public static WebServiceHelper Instance
		{
			get { return instance; }
		}

		public void BeginTransaction()
		{
			Monitor.Enter(transaction);
		}

		public void EndTransaction()
		{
			Monitor.Exit(transaction);
		}

		/// <summary>
		/// Logs the user in; false with the service's reason in error when it refuses.
		/// </summary>
		public bool Login(string username, string password, out string error)
		{			// Start of Login
			DOMEUserCredentials credentials = new DOMEUserCredentials();
			credentials.Username = username;
			credentials.Password = password;

			return service.Login(credentials, out error);
		}			// End of Login

		public void Logout()
		{
			service.Logout();
		}

		public void ResetAquireData()
		{
			aquireData = new DataSet();
		}

		/// <summary>
		/// Sets table.column to value. Each table holds one row, so the parameters of one table
		/// (e.g. Dongle.Id and Dongle.Transaction) stand side by side.
		/// </summary>
		public void AddAquireDataParameter(string table, string column, string value)
		{			// Start of AddAquireDataParameter
			DataTable dt = aquireData.Tables[table];
			if (dt == null)
				dt = aquireData.Tables.Add(table);
			if (!dt.Columns.Contains(column))
				dt.Columns.Add(column, typeof(string));
			if (dt.Rows.Count == 0)
				dt.Rows.Add(dt.NewRow());

			dt.Rows[0][column] = value;
		}			// End of AddAquireDataParameter

		/// <summary>
		/// Runs the named service command with the gathered parameters and returns its tables.
		/// </summary>
		public DataSet AquireData(string command)
		{			// Start of AquireData
			CommandProfile profile = new CommandProfile();
			profile.CommandName = command;
			profile.CommandParams = aquireData;

			return service.AquireData(profile);
		}			// End of AquireData
	}
}
