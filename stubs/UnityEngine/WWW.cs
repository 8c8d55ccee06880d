// Stand-in for Unity's WWW (UnityEngine): a real HTTP GET in the background; WWW_REDIRECT (env) re-targets the host.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		volatile float prog;
		byte[] data;
		string err;
		AssetBundle bundle;

		public WWW(string url)
		{
			Task.Run(() => Fetch(url));
		}

		async Task Fetch(string url)
		{
			try
			{
				Uri uri = new Uri(url);
				string redirect = Environment.GetEnvironmentVariable("WWW_REDIRECT");
				if (!string.IsNullOrEmpty(redirect))
				{
					Uri to = new Uri(redirect);
					uri = new UriBuilder(uri) { Scheme = to.Scheme, Host = to.Host, Port = to.Port }.Uri;
				}
				using (HttpResponseMessage resp = await client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead))
				{
					long? total = resp.Content.Headers.ContentLength;
					MemoryStream ms = new MemoryStream();
					using (Stream s = await resp.Content.ReadAsStreamAsync())
					{
						byte[] buf = new byte[16384];
						int n;
						while ((n = await s.ReadAsync(buf, 0, buf.Length)) > 0)
						{
							ms.Write(buf, 0, n);
							if (total > 0) prog = Math.Min(0.99f, (float)ms.Length / total.Value);
						}
					}
					data = ms.ToArray();
					if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				data = new byte[0];
				err = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			prog = 1f;
			done = true;
		}

		public bool isDone { get { return done; } }
		public float progress { get { return prog; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }
		public AssetBundle assetBundle { get { if (bundle == null && done && err == null) bundle = new AssetBundle(data); return bundle; } }
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
		public void Dispose() { data = null; }

		/// <summary>
		/// The version is ignored and nothing is cached, so each call downloads again; Unity keeps
		/// the bundle in its cache by version and reuses it.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
	}
}
