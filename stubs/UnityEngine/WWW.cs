// Stand-in for the Unity engine: WWW and UnityWebRequest, fetching file:// and http:// for real on a background task.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	// One fetch: the body is read in the background; it counts as done from the frame after it ends.
	// Host.Frame first waits (up to 10 s) for the fetches of earlier frames, so runs repeat exactly.
	internal sealed class Fetch
	{
		static readonly HttpClient http = new HttpClient();
		static readonly List<Task> pending = new List<Task>();
		readonly int startFrame = Time.frameCount;
		readonly Task task;
		long received;
		public byte[] data;
		public string error;

		public Fetch(string url, byte[] postData)
		{
			task = Task.Run(async () =>
			{
				try
				{
					Uri uri = new Uri(url);
					Stream body;
					if (uri.IsFile) body = File.OpenRead(uri.LocalPath);
					else if (uri.Scheme == "http" || uri.Scheme == "https")
					{
						HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
						if (postData != null) req.Content = new ByteArrayContent(postData);
						HttpResponseMessage res = await http.SendAsync(req, HttpCompletionOption.ResponseHeadersRead);
						if (!res.IsSuccessStatusCode) { error = (int)res.StatusCode + " " + res.ReasonPhrase; return; }
						body = await res.Content.ReadAsStreamAsync();
					}
					else { error = "Unsupported URL"; return; }
					using (body)
					using (MemoryStream m = new MemoryStream())
					{
						byte[] buf = new byte[65536];
						int n;
						while ((n = await body.ReadAsync(buf, 0, buf.Length)) > 0) { m.Write(buf, 0, n); Interlocked.Add(ref received, n); }
						data = m.ToArray();
					}
				}
				catch (Exception e) { error = e is FileNotFoundException || e is DirectoryNotFoundException ? "Couldn't open file " + url : e.Message; }
			});
			pending.Add(task);
		}

		internal static void Settle()
		{
			Task.WaitAll(pending.ToArray(), TimeSpan.FromSeconds(10));
			pending.RemoveAll(t => t.IsCompleted);
		}

		public bool isDone => task.IsCompleted && Time.frameCount > startFrame;
		public long bytesDownloaded => Interlocked.Read(ref received);
	}

	public sealed class WWW : IDisposable
	{
		readonly Fetch fetch;
		public string url { get; }
		public WWW(string url) { this.url = url; fetch = new Fetch(url, null); }
		// With a body the request is a POST.
		public WWW(string url, byte[] postData) { this.url = url; fetch = new Fetch(url, postData); }

		public bool isDone => fetch.isDone;
		public int bytesDownloaded => (int)fetch.bytesDownloaded;
		public string error => isDone ? fetch.error : null;
		public byte[] bytes => isDone && fetch.error == null ? fetch.data : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		// Art is never shipped: the texture is blank, sized from a PNG body.
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2) { name = url };
				t.LoadImage(bytes);
				return t;
			}
		}
		/// <summary>
		/// This is empty here, so an unfinished fetch keeps running and Host.Frame still waits for
		/// it, while Unity's Dispose aborts a download in progress.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);
		public static string EscapeURL(string s, Encoding e) => System.Web.HttpUtility.UrlEncode(s, e);
	}
}

namespace UnityEngine.Experimental.Networking
{
	public sealed class DownloadHandler
	{
		internal Fetch fetch;
		public byte[] data => fetch?.data;
		public string text => data == null ? null : Encoding.UTF8.GetString(data);
	}

	public sealed class UnityWebRequest : IDisposable
	{
		public string url;
		public DownloadHandler downloadHandler = new DownloadHandler();
		public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };
		public AsyncOperation Send() { downloadHandler.fetch = new Fetch(url, null); return new Operation(downloadHandler.fetch); }
		public bool isDone => downloadHandler.fetch?.isDone ?? false;
		public string error => downloadHandler.fetch?.error;
		/// <summary>
		/// This is also empty: the request's fetch runs on after Dispose, unlike Unity, which
		/// aborts an unfinished request.
		/// </summary>
		public void Dispose() { }

		sealed class Operation : AsyncOperation
		{
			readonly Fetch f;
			public Operation(Fetch f) { this.f = f; }
			public override bool isDone => f.isDone;
		}
	}
}
