// Part of the stand-in for the Unity engine: WWW and WWWForm (real HTTP through HttpClient) and the host
// mapping UnityEngine.Internal.HostMap (GAME_HOSTS), which also serves the XMPP replacement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Internal;

namespace UnityEngine.Internal {
	// GAME_HOSTS="host=http://127.0.0.1:PORT,host2=..." points the client's hosts at this machine. URLs keep
	// their path and query; https/wss to a mapped host goes as http/ws. 127.0.0.1 and localhost are reachable
	// as they are. Any other host is not contacted: Map returns null.
	public static class HostMap {
		// The mapped base (e.g. http://127.0.0.1:5000/) of a host name, or null when the host is not mapped.
		public static Uri Base(string host) {
			string setting = Environment.GetEnvironmentVariable("GAME_HOSTS") ?? string.Empty;
			foreach (string entry in setting.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)) {
				int eq = entry.IndexOf('=');
				if (eq <= 0) continue;
				if (string.Equals(entry.Substring(0, eq).Trim(), host, StringComparison.OrdinalIgnoreCase))
					return new Uri(entry.Substring(eq + 1).Trim());
			}
			if (host == "127.0.0.1" || host == "localhost") return new Uri("http://" + host + "/");
			return null;
		}

		// The URL to contact for `url`, or null when its host may not be contacted.
		public static string Map(string url) {
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) return null;
			if (uri.Host == "127.0.0.1" || uri.Host == "localhost") return url;
			Uri target = Base(uri.Host);
			if (target == null) return null;
			string scheme = uri.Scheme == "ws" || uri.Scheme == "wss" ? "ws" : "http";
			UriBuilder builder = new UriBuilder(scheme, target.Host, target.Port);
			builder.Path = target.AbsolutePath.TrimEnd('/') + uri.AbsolutePath;
			builder.Query = uri.Query.TrimStart('?');
			return builder.Uri.ToString();
		}
	}
}

namespace UnityEngine {
	// Redirects are not followed, so no address outside the mapping is reached.
	public sealed class WWW : IDisposable {
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false });
		static readonly List<WWW> inFlight = new List<WWW>();

		readonly Task<HttpResponseMessage> request;
		readonly DateTime started = DateTime.UtcNow;
		byte[] body = new byte[0];
		string failure;
		Dictionary<string, string> headers = new Dictionary<string, string>();
		AssetBundle bundle;
		Texture2D image;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			this.url = url;
			string target = HostMap.Map(url);
			if (target == null) {
				failure = "Cannot resolve destination host";
				lock (inFlight) inFlight.Add(this);
				return;
			}
			HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
			if (postData != null) message.Content = new ByteArrayContent(postData);
			if (headers != null) {
				foreach (KeyValuePair<string, string> h in headers) {
					if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && message.Content != null)
						message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					else message.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			}
			if (postData != null && message.Content.Headers.ContentType == null)
				message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			request = client.SendAsync(message);
			lock (inFlight) inFlight.Add(this);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public string url { get; private set; }

		// Becomes true at the start of a frame after the response has arrived (see PlayerLoop).
		public bool isDone { get; private set; }
		public float progress { get { return isDone ? 1f : 0f; } }

		public string error {
			get { return isDone ? failure : null; }
		}

		public byte[] bytes { get { return isDone ? body : new byte[0]; } }

		public string text {
			get {
				if (!isDone) return string.Empty;
				string s = Encoding.UTF8.GetString(body);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public Dictionary<string, string> responseHeaders { get { return headers; } }

		public Texture2D texture {
			get {
				if (image == null) {
					image = new Texture2D(2, 2);
					image.LoadImage(bytes);
				}
				return image;
			}
		}

		public AssetBundle assetBundle {
			get {
				if (bundle == null && isDone && failure == null) bundle = new AssetBundle();
				return bundle;
			}
		}

		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? string.Empty); }

		// Called by the player loop at the start of every frame: waits for the requests in flight (up to
		// PlayerLoop.WebTimeout real seconds after each started) and marks them done.
		internal static void Settle() {
			WWW[] pending;
			lock (inFlight) pending = inFlight.ToArray();
			foreach (WWW w in pending) {
				TimeSpan left = TimeSpan.FromSeconds(PlayerLoop.WebTimeout) - (DateTime.UtcNow - w.started);
				if (left > TimeSpan.Zero && w.request != null) {
					try { w.request.Wait(left); } catch (AggregateException) { }
				}
				if (w.request != null && !w.request.IsCompleted && left > TimeSpan.Zero) continue;
				w.Finish();
				lock (inFlight) inFlight.Remove(w);
			}
		}

		void Finish() {
			isDone = true;
			if (request == null) return;
			if (!request.IsCompleted) {
				failure = "Request timeout";
				return;
			}
			if (request.IsFaulted || request.IsCanceled) {
				Exception e = request.Exception == null ? null : request.Exception.GetBaseException();
				failure = e == null ? "Request cancelled" : e.Message;
				return;
			}
			HttpResponseMessage response = request.Result;
			body = response.Content.ReadAsByteArrayAsync().Result;
			headers["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
			foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
			foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
			if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
		}
	}

	public class WWWForm {
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public Dictionary<string, string> headers {
			get {
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data {
			get {
				StringBuilder b = new StringBuilder();
				foreach (KeyValuePair<string, string> f in fields) {
					if (b.Length > 0) b.Append('&');
					b.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				}
				return Encoding.UTF8.GetBytes(b.ToString());
			}
		}
	}
}
