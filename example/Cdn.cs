using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

/// <summary>
/// The game's CDN, played on this machine: serves the files of a folder over HTTP on 127.0.0.1,
/// on a free port, a slice at a time as a phone's connection would bring them.
/// </summary>
public sealed class Cdn : IDisposable
{
	const int Slice = 64 * 1024;

	public readonly string url;
	readonly string folder;
	readonly HttpListener listener = new HttpListener();

	public Cdn(string folder)
	{
		this.folder = folder;
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		listener.Prefixes.Add(url);
		listener.Start();
		Task.Run(Listen);
	}

	async Task Listen()
	{
		while (listener.IsListening)
		{
			HttpListenerContext request;
			try { request = await listener.GetContextAsync(); }
			catch (Exception) { return; }
			_ = Task.Run(() => Send(request));
		}
	}

	async Task Send(HttpListenerContext request)
	{
		HttpListenerResponse response = request.Response;
		string file = Path.Combine(folder, Path.GetFileName(request.Request.Url.AbsolutePath));
		try
		{
			if (!File.Exists(file))
			{
				response.StatusCode = 404;
				return;
			}
			byte[] body = File.ReadAllBytes(file);
			response.ContentLength64 = body.Length;
			for (int sent = 0; sent < body.Length; sent += Slice)
			{
				await response.OutputStream.WriteAsync(body, sent, Math.Min(Slice, body.Length - sent));
				await response.OutputStream.FlushAsync();
				await Task.Delay(40);
			}
		}
		catch (Exception) { }
		finally { response.Close(); }
	}

	public void Dispose()
	{
		listener.Close();
	}
}
