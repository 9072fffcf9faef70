// Stand-in for the TORMENEX API: HTTP on 127.0.0.1 for the app's two calls, the version check and the device-token registration; while the device is offline its calls fail (503).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Stubs.Api
{
	public class ApiServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly List<string> Tokens = new List<string>();
		public string LatestVersion { get; set; }
		public string BaseUrl { get; }

		public ApiServer(string latestVersion)
		{
			LatestVersion = latestVersion;
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			BaseUrl = "http://127.0.0.1:" + port;
			listener.Prefixes.Add(BaseUrl + "/");
			listener.Start();
			Task.Run(Serve);
		}

		async Task Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				Answer(context);
			}
		}

		void Answer(HttpListenerContext context)
		{
			var request = context.Request;
			int status = 200;
			string body;
			if (!Phone.NetworkOn)
			{
				status = 503;
				body = "{\"error\":\"the device is offline\"}";
			}
			else if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/api/version")
			{
				body = "{\"OS_Type\":\"" + request.QueryString["osType"] + "\",\"Version\":\"" + LatestVersion + "\"}";
			}
			else if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/api/devicetoken")
			{
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					var token = reader.ReadToEnd();
					lock (Tokens) Tokens.Add(token);
					Phone.Record("api: device token " + token);
				}
				body = "{\"success\":true}";
			}
			else
			{
				status = 404;
				body = "{\"error\":\"not found\"}";
			}
			var bytes = Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		public void Dispose()
		{
			if (listener.IsListening) listener.Close();
		}
	}
}
