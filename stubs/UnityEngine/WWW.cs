// Stand-in for the Unity engine: WWW, a background HTTP GET.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Starts an HTTP GET when made; isDone turns true once it has finished or failed. Hosts listed
	/// in HostMap are sent to the mapped address instead, keeping the original Host header.
	/// </summary>
	public class WWW
	{
		/// <summary>Host name to "addr" or "addr:port" on this machine.</summary>
		public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

		volatile bool done;
		volatile int received;
		byte[] data;

		public string url { get; }
		public bool isDone => done;
		public string error { get; private set; }
		public int bytesDownloaded => received;
		public byte[] bytes => done ? data ?? new byte[0] : new byte[0];

		/// <summary>The body as UTF-8, without a leading byte-order mark.</summary>
		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		/// <summary>The body as a texture when it is a PNG, otherwise null.</summary>
		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(0, 0);
				return t.LoadImage(bytes) ? t : null;
			}
		}

		/// <summary>Parses "host=addr:port[,host2=addr2:port2...]" into HostMap.</summary>
		public static void AddHostMap(string spec)
		{
			foreach (string entry in spec.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
			{
				int eq = entry.IndexOf('=');
				if (eq <= 0 || eq == entry.Length - 1) throw new FormatException("Expected host=addr:port, got " + entry);
				HostMap[entry.Substring(0, eq).Trim()] = entry.Substring(eq + 1).Trim();
			}
		}

		public WWW(string url)
		{
			this.url = url;
			Task.Run(() => Fetch(url));
		}

		async Task Fetch(string address)
		{
			try
			{
				var request = new HttpRequestMessage(HttpMethod.Get, Rewrite(address, out string originalHost));
				if (originalHost != null) request.Headers.Host = originalHost;
				using HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				using Stream body = await response.Content.ReadAsStreamAsync();
				var buffer = new MemoryStream();
				var chunk = new byte[16384];
				int n;
				while ((n = await body.ReadAsync(chunk)) > 0)
				{
					buffer.Write(chunk, 0, n);
					received += n;
				}
				data = buffer.ToArray();
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			finally
			{
				done = true;
			}
		}

		// The URL with its host replaced from HostMap; originalHost is the Host header to keep, or null.
		static Uri Rewrite(string address, out string originalHost)
		{
			var uri = new Uri(address);
			originalHost = null;
			if (!HostMap.TryGetValue(uri.Host, out string target)) return uri;
			var mapped = new Uri(uri.Scheme + "://" + target);
			var b = new UriBuilder(uri) { Host = mapped.Host };
			if (!mapped.IsDefaultPort) b.Port = mapped.Port;
			originalHost = uri.IsDefaultPort ? uri.Host : uri.Authority;
			return b.Uri;
		}
	}
}
