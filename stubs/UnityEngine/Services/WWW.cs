// Stand-in for Unity's WWW (not Unity): a GET through HttpClient only to GAME_WWW_HOST on this machine; unset, it fails at once.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };
		volatile bool done;
		Task fetch;

		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
		/// <summary>Frames are simulated, so a poll waits for the pending answer (at most the 10 s timeout) to keep runs repeatable.</summary>
		public bool isDone { get { if (!done && fetch != null) fetch.Wait(); return done; } }
		public override bool keepWaiting { get { return !isDone; } }

		/// <summary>The URL's scheme, host and port are replaced by GAME_WWW_HOST's; its path and query are kept.</summary>
		public WWW(string url)
		{
			string host = Environment.GetEnvironmentVariable("GAME_WWW_HOST");
			Uri target, local;
			if (string.IsNullOrEmpty(host)) Finish("no network (stand-in)");
			else if (!Uri.TryCreate(host, UriKind.Absolute, out local) || !local.IsLoopback) Finish("GAME_WWW_HOST must be on this machine (stand-in)");
			else if (!Uri.TryCreate(url, UriKind.Absolute, out target)) Finish("invalid URL: " + url);
			else fetch = Fetch(new UriBuilder(target) { Scheme = local.Scheme, Host = local.Host, Port = local.Port }.Uri);
		}

		void Finish(string message) { error = message; done = true; }

		async Task Fetch(Uri target)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(target).ConfigureAwait(false))
				{
					bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.Message; }
			done = true;
		}
	}
}
