// Stands in for the PAYU recharge web service, a licence server reached over SOAP 1.1 (namespace
// http://tempuri.org/, methods Login, Logout and AquireData). It reads each request as the service
// would and always refuses: no login is accepted, so no session is ever opened, and every data
// command is answered with a "not logged in" SOAP fault. Binds to 127.0.0.1 only.
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace PAYUService
{
	public class PAYURechargeService : IDisposable
	{
		private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
		private const string ServiceNs = "http://tempuri.org/";

		private readonly HttpListener listener = new HttpListener();
		private Thread thread;

		/// <param name="prefix">e.g. http://127.0.0.1:8057/</param>
		public PAYURechargeService(string prefix)
		{
			listener.Prefixes.Add(prefix);
		}

		public void Start()
		{
			listener.Start();
			thread = new Thread(Serve) { IsBackground = true, Name = "PAYU service stand-in" };
			thread.Start();
		}

		public void Dispose()
		{
			listener.Close();
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }	// closed
				try { Answer(context); }
				catch (Exception e) { Console.Error.WriteLine("PAYU stand-in: " + e.Message); }
				finally { context.Response.Close(); }
			}
		}

		private void Answer(HttpListenerContext context)
		{
			XmlDocument request = new XmlDocument();
			request.Load(context.Request.InputStream);
			XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
			ns.AddNamespace("soap", SoapNs);
			ns.AddNamespace("s", ServiceNs);
			XmlElement call = request.SelectSingleNode("/soap:Envelope/soap:Body/*", ns) as XmlElement;
			string method = call == null ? "" : call.LocalName;

			switch (method)
			{
				case "Login":
					string user = Text(call.SelectSingleNode("s:Credentials/s:Username", ns));
					Console.WriteLine("PAYU stand-in: login of '" + user + "' refused");
					Reply(context, 200, "<LoginResponse xmlns=\"" + ServiceNs + "\"><LoginResult>false</LoginResult>" +
						"<ErrorMessage>" + SecurityElement.Escape("Login refused: user '" + user +
						"' is not registered with the PAYU Recharge Service") + "</ErrorMessage></LoginResponse>");
					break;
				case "Logout":
					Reply(context, 200, "<LogoutResponse xmlns=\"" + ServiceNs + "\" />");
					break;
				case "AquireData":
					string command = Text(call.SelectSingleNode("s:Profile/s:CommandName", ns));
					Console.WriteLine("PAYU stand-in: command '" + command + "' refused");
					Fault(context, "Not logged in: command '" + command + "' refused");
					break;
				default:
					Fault(context, "Unknown method '" + method + "'");
					break;
			}
		}

		private static string Text(XmlNode node)
		{
			return node == null ? "" : node.InnerText;
		}

		private static void Fault(HttpListenerContext context, string message)
		{
			Reply(context, 500, "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>" +
				SecurityElement.Escape(message) + "</faultstring></soap:Fault>");
		}

		private static void Reply(HttpListenerContext context, int status, string body)
		{
			byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
				"<soap:Envelope xmlns:soap=\"" + SoapNs + "\"><soap:Body>" + body + "</soap:Body></soap:Envelope>");
			context.Response.StatusCode = status;
			context.Response.ContentType = "text/xml; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		}
	}

	internal static class Program
	{
		/// <summary>Usage: PAYUService.exe [prefix], default http://127.0.0.1:8057/</summary>
		private static void Main(string[] args)
		{
			using (PAYURechargeService service = new PAYURechargeService(args.Length > 0 ? args[0] : "http://127.0.0.1:8057/"))
			{
				service.Start();
				Console.WriteLine("PAYU recharge service stand-in listening (refuses every login)");
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
