// Stand-in for UnityEngine.WWW (Unity 4 engine): fetches a URL in the background: `file://` from
// disk, `http://` with an HTTP GET. A coroutine may yield it until isDone.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient();

		readonly string url;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		volatile float fetched;
		string m_Error;
		byte[] m_Bytes;
		AssetBundle bundle;

		public WWW(string url)
		{
			this.url = url;
			Task.Run(() => Fetch(cancel.Token));
		}

		async Task Fetch(CancellationToken token)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = Uri.UnescapeDataString(url.Substring("file://".Length));
					m_Bytes = await File.ReadAllBytesAsync(path, token);
				}
				else
				{
					using (HttpResponseMessage response = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token))
					{
						if ((int)response.StatusCode >= 400)
						{
							m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
							return;
						}
						long? total = response.Content.Headers.ContentLength;
						MemoryStream body = new MemoryStream();
						using (Stream stream = await response.Content.ReadAsStreamAsync(token))
						{
							byte[] buffer = new byte[81920];
							int n;
							while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
							{
								body.Write(buffer, 0, n);
								if (total > 0) fetched = (float)body.Length / total.Value;
							}
						}
						m_Bytes = body.ToArray();
					}
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			finally
			{
				done = true;
			}
		}

		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : fetched; } }
		public string error { get { return done ? m_Error : null; } }
		public byte[] bytes { get { return done ? m_Bytes : null; } }

		// The bundle registered under the URL's file name, once the fetch succeeded.
		public AssetBundle assetBundle
		{
			get
			{
				// The downloaded bytes play no part: the bundle is the one registered under the
				// URL's last path segment, unlike Unity, which builds it from the fetched data.
				if (bundle == null && done && m_Error == null)
					bundle = AssetBundle.Open(url.Substring(url.LastIndexOf('/') + 1));
				return bundle;
			}
		}

		public void Dispose()
		{
			cancel.Cancel();
			m_Bytes = null;
		}
	}
}
