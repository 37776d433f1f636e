// Stands in for the Unity engine (UnityEngine.dll): WWW and WWWForm, real HTTP requests made in the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	// One HTTP exchange on a background task; its fields are read once done is set.
	internal sealed class HttpCall
	{
		static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
		static readonly List<Task> inFlight = new List<Task>();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		public byte[] body = new byte[0];
		public string error;
		public long status;
		public string statusLine;
		public readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public float progress;
		public bool isDone { get { return done; } }

		public void Start(string method, string url, byte[] data, IDictionary<string, string> requestHeaders, string defaultContentType, int timeoutSeconds = 0)
		{
			if (timeoutSeconds > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
			var task = Task.Run(async () =>
			{
				try
				{
					var req = new HttpRequestMessage(new HttpMethod(method), url);
					string contentType = defaultContentType;
					if (requestHeaders != null)
						foreach (var h in requestHeaders)
						{
							if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
							else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					if (data != null)
					{
						req.Content = new ByteArrayContent(data);
						if (contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
					}
					using (var res = await client.SendAsync(req, cancel.Token))
					{
						status = (long)res.StatusCode;
						statusLine = "HTTP/" + res.Version.ToString(2) + " " + status + " " + res.ReasonPhrase;
						headers["STATUS"] = statusLine;
						foreach (var h in res.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						foreach (var h in res.Content.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						body = await res.Content.ReadAsByteArrayAsync(cancel.Token);
						if (status >= 400) error = status + " " + res.ReasonPhrase;
					}
				}
				catch (OperationCanceledException) { error = cancel.IsCancellationRequested ? "Request timeout" : "Aborted"; }
				catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
				progress = 1f;
				done = true;
			});
			lock (inFlight) inFlight.Add(task);
		}

		// With simulated time a response is awaited before the frame runs, so it comes within one frame.
		internal static void AwaitInFlight(TimeSpan limit)
		{
			Task[] tasks;
			lock (inFlight)
			{
				inFlight.RemoveAll(t => t.IsCompleted);
				tasks = inFlight.ToArray();
			}
			if (tasks.Length > 0) Task.WaitAll(tasks, limit);
		}

		public void Abort()
		{
			if (done) return;
			cancel.Cancel();
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly HttpCall call = new HttpCall();
		Texture2D tex;

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			call.Start(postData == null ? "GET" : "POST", url, postData, headers, "application/x-www-form-urlencoded");
		}

		public string url { get; private set; }
		public bool isDone { get { return call.isDone; } }
		/// <summary>
		/// The call sets progress only at the end, so this stays 0 until it becomes 1; Unity
		/// reports partial progress during the download.
		/// </summary>
		public float progress { get { return call.progress; } }
		public float uploadProgress { get { return call.isDone ? 1f : 0f; } }
		public int bytesDownloaded { get { return call.isDone ? call.body.Length : 0; } }
		public string error { get { return call.isDone ? call.error : null; } }
		public byte[] bytes { get { return call.isDone ? call.body : new byte[0]; } }
		public string text { get { return call.isDone ? Encoding.UTF8.GetString(call.body) : ""; } }
		public Dictionary<string, string> responseHeaders
		{
			get { return call.isDone ? new Dictionary<string, string>(call.headers, StringComparer.OrdinalIgnoreCase) : new Dictionary<string, string>(); }
		}
		public Texture2D texture
		{
			get
			{
				// This stub builds the texture once and returns that same object on every later
				// read; Unity allocates a new Texture2D on each read of texture.
				if (tex == null && call.isDone)
				{
					tex = new Texture2D(2, 2);
					tex.LoadImage(call.body);
				}
				return tex;
			}
		}
		public override bool keepWaiting { get { return !call.isDone; } }

		public void Dispose() { call.Abort(); }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> fields = new List<KeyValuePair<string, byte[]>>();
		readonly List<string> fileNames = new List<string>();
		readonly List<string> types = new List<string>();
		readonly string boundary = "----" + Guid.NewGuid().ToString("N");
		bool multipart;

		public void AddField(string fieldName, string value) { Add(fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType = "application/octet-stream")
		{
			multipart = true;
			Add(fieldName, contents, fileName, mimeType);
		}

		void Add(string name, byte[] value, string fileName, string type)
		{
			fields.Add(new KeyValuePair<string, byte[]>(name, value));
			fileNames.Add(fileName);
			types.Add(type);
		}

		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string> { { "Content-Type", multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" } };
			}
		}

		public byte[] data
		{
			get
			{
				var ms = new MemoryStream();
				void Write(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
				for (int i = 0; i < fields.Count; i++)
				{
					var f = fields[i];
					if (!multipart)
					{
						if (i > 0) Write("&");
						Write(WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.Value)));
						continue;
					}
					Write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"");
					if (fileNames[i] != null) Write("; filename=\"" + fileNames[i] + "\"\r\nContent-Type: " + types[i]);
					Write("\r\n\r\n");
					ms.Write(f.Value, 0, f.Value.Length);
					Write("\r\n");
				}
				if (multipart) Write("--" + boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}
}
