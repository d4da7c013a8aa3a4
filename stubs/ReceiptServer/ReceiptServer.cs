// Stand-in for the game server's receipt check, on loopback only: answers the two verify pages IAPHandler posts to,
// verificationResult "1" for an order or token not seen before and "0" for a repeat.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Web;

public class ReceiptServer
{
	private const string GOOGLE_PAGE = "/android_verify_iap_prime31.php";
	private const string AMAZON_PAGE = "/amazon_verify_iap_rvs.php";

	private readonly HttpListener listener = new HttpListener();
	private readonly HashSet<string> seenReceipts = new HashSet<string>();

	// Returns the base URL for ServerHandler.baseGHServerURL.
	public string Start()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		listener.Prefixes.Add(url);
		listener.Start();
		listener.BeginGetContext(Answer, null);
		return url;
	}

	public void Stop()
	{
		listener.Close();
	}

	// One request at a time: the next is taken once this one is answered.
	private void Answer(IAsyncResult iResult)
	{
		if (!listener.IsListening)
			return;
		HttpListenerContext context = listener.EndGetContext(iResult);
		string page = context.Request.Url.AbsolutePath;
		if (page != GOOGLE_PAGE && page != AMAZON_PAGE)
			context.Response.StatusCode = 404;
		else
		{
			var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
			bool isGoogle = page == GOOGLE_PAGE;
			string receipt = isGoogle ? form["orderID"] : form["token"];
			string product = isGoogle ? form["productID"] : form["sku"];
			string result = receipt != null && seenReceipts.Add(receipt) ? "1" : "0";
			byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new Dictionary<string, string>
			{
				{ "verificationResult", result },
				{ "iapProduct", product ?? "" },
				{ "iapLog", (result == "1" ? "new receipt " : "repeated receipt ") + receipt },
				{ "ghLog", "GHID " + form["GHID"] }
			}));
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(body, 0, body.Length);
		}
		context.Response.Close();
		listener.BeginGetContext(Answer, null);
	}
}
