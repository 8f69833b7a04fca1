// Stand-in for the game's server: the HTTP API under /public/ and the push channel at /ws, on 127.0.0.1, all in memory.
//
// Start:  dotnet run --project stubs/Server -- 5080      (or -- --port 5080)
// In a test: StandInServer.Program.Start(port) returns the running app (StopAsync/DisposeAsync it after).
// The client keeps its URLs; GAME_HOSTS maps them here:
//   GAME_HOSTS="api.server.example=http://127.0.0.1:5080,xmpp.chatserver.example=http://127.0.0.1:5080"
// Requests: POST or GET, fields as query string, form (urlencoded or multipart) or a JSON object body.
// The session token (from user/signup, user/login, user/relogin) travels as the header
// "Authorization: Bearer <token>" or "X-Auth-Token: <token>", or as the field authtoken (or token).
// Replies: always HTTP 200 with a JSON object whose "c"/"status"/"result" hold the real status (see View.Status);
// an unknown path gets HTTP 404. GAME_HOSTS may also map bundles.example here (an empty bundle catalogue).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Json = System.Collections.Generic.Dictionary<string, object>;

namespace StandInServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 0;
			for (int i = 0; i < args.Length; i++)
			{
				string text = args[i] == "--port" && i + 1 < args.Length ? args[++i] : args[i];
				if (int.TryParse(text, out port))
					break;
			}
			if (port <= 0 || port > 65535)
			{
				Console.Error.WriteLine("usage: Server PORT   or   Server --port PORT");
				return 2;
			}
			WebApplication app = Start(port);
			Console.WriteLine("server stand-in listening on http://127.0.0.1:" + port);
			app.WaitForShutdown();
			return 0;
		}

		public static WebApplication Start(int port)
		{
			return Start(port, Path.Combine(AppContext.BaseDirectory, "data"));
		}

		/// <summary>Loads the data files (fresh state) and starts listening on 127.0.0.1:port.</summary>
		public static WebApplication Start(int port, string dataFolder)
		{
			State.Load(dataFolder);
			WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
			builder.WebHost.UseUrls("http://127.0.0.1:" + port);
			builder.Logging.ClearProviders();
			WebApplication app = builder.Build();
			app.UseWebSockets();
			app.Map("/ws", Push.Accept);
			app.Map("/public/{**path}", Serve);
			// The asset-bundle catalogue (bundles.example/bundles-json/<platform>.json): no bundles, the client uses its Resources.
			app.MapGet("/bundles-json/{name}", () => Results.Text("{\"bundles\":[]}", "application/json"));
			app.Start();
			return app;
		}

		static async Task Serve(HttpContext context)
		{
			string path = ((context.Request.RouteValues["path"] as string) ?? "").Trim('/').ToLowerInvariant();
			Dictionary<string, string> fields = await ReadFields(context.Request);
			var call = new Call { Fields = fields, Token = TokenOf(context.Request, fields) };
			Json reply;
			lock (State.Gate)
			{
				call.User = State.ByToken(call.Token);
				reply = Api.Handle(path, call);
			}
			Console.WriteLine(context.Request.Method + " public/" + path + " -> " + (reply != null ? reply["c"] : 404));
			if (reply == null)
			{
				context.Response.StatusCode = 404;
				return;
			}
			context.Response.ContentType = "application/json; charset=utf-8";
			await context.Response.WriteAsync(JsonSerializer.Serialize(reply));
		}

		static async Task<Dictionary<string, string>> ReadFields(HttpRequest request)
		{
			var fields = new Dictionary<string, string>();
			foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> pair in request.Query)
				fields[pair.Key] = pair.Value.ToString();
			if (request.HasFormContentType)
			{
				IFormCollection form = await request.ReadFormAsync();
				foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> pair in form)
					fields[pair.Key] = pair.Value.ToString();
				return fields;
			}
			string body;
			using (var reader = new StreamReader(request.Body))
				body = (await reader.ReadToEndAsync()).Trim();
			if (body.StartsWith("{"))
			{
				try
				{
					using (JsonDocument document = JsonDocument.Parse(body))
						foreach (JsonProperty property in document.RootElement.EnumerateObject())
							fields[property.Name] = FieldText(property.Value);
				}
				catch (JsonException) { }
			}
			else if (body != "")
			{
				foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> pair in QueryHelpers.ParseQuery(body))
					fields[pair.Key] = pair.Value.ToString();
			}
			return fields;
		}

		// A JSON field as the client's form would carry it: strings as they are, numbers and nested JSON as text.
		static string FieldText(JsonElement value)
		{
			switch (value.ValueKind)
			{
				case JsonValueKind.String: return value.GetString();
				case JsonValueKind.True: return "true";
				case JsonValueKind.False: return "false";
				case JsonValueKind.Null: return "";
				default: return value.GetRawText();
			}
		}

		static string TokenOf(HttpRequest request, Dictionary<string, string> fields)
		{
			string header = request.Headers["Authorization"].ToString();
			if (header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
				return header.Substring(7).Trim();
			if (!string.IsNullOrEmpty(request.Headers["X-Auth-Token"].ToString()))
				return request.Headers["X-Auth-Token"].ToString();
			string token;
			foreach (string key in new[] { "authtoken", "authToken", "token" })
				if (fields.TryGetValue(key, out token) && !string.IsNullOrEmpty(token))
					return token;
			return null;
		}
	}
}
