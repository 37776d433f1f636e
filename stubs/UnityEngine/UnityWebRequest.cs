// Stands in for the Unity engine (UnityEngine.dll): UnityWebRequest, a real HTTP request made in the background.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		internal byte[] bytes = new byte[0];
		public byte[] data { get { return bytes; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public bool isDone { get; internal set; }
		public void Dispose() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler { }

	public class UploadHandler : IDisposable
	{
		internal byte[] bytes;
		public byte[] data { get { return bytes; } }
		public string contentType { get; set; }
		public void Dispose() { }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { bytes = data; }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class UnityWebRequest : IDisposable
	{
		public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

		readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
		HttpCall call;
		UnityWebRequestAsyncOperation operation;

		public UnityWebRequest() { }
		public UnityWebRequest(string url) { this.url = url; }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public string url { get; set; }
		public string method { get; set; } = "GET";
		public int timeout { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public bool isDone { get { return call != null && call.isDone; } }
		public string error { get { return isDone ? call.error : null; } }
		public long responseCode { get { return isDone ? call.status : -1; } }
		public bool isNetworkError { get { return isDone && call.status == 0 && call.error != null; } }
		public bool isHttpError { get { return isDone && call.status >= 400; } }
		/// <summary>
		/// This stub never reports DataProcessingError, which Unity gives when the download handler
		/// fails to process the data.
		/// </summary>
		public Result result { get { return !isDone ? Result.InProgress : isNetworkError ? Result.ConnectionError : isHttpError ? Result.ProtocolError : Result.Success; } }
		public ulong downloadedBytes { get { return isDone ? (ulong)call.body.Length : 0; } }
		/// <summary>
		/// Both progress values jump straight from 0 to 1 in this stub; Unity reports values in
		/// between as bytes move.
		/// </summary>
		public float downloadProgress { get { return isDone ? 1f : 0f; } }
		public float uploadProgress { get { return isDone ? 1f : 0f; } }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null); }
		public static UnityWebRequest Post(string uri, string postData)
		{
			var r = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(WWW.EscapeURL(postData ?? ""))));
			r.uploadHandler.contentType = "application/x-www-form-urlencoded";
			return r;
		}
		public static UnityWebRequest Post(string uri, WWWForm form)
		{
			var r = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(form.data));
			foreach (var h in form.headers) r.SetRequestHeader(h.Key, h.Value);
			return r;
		}

		public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }
		public string GetRequestHeader(string name) { return requestHeaders.TryGetValue(name, out var v) ? v : null; }
		public string GetResponseHeader(string name) { return isDone && call.headers.TryGetValue(name, out var v) ? v : null; }
		public Dictionary<string, string> GetResponseHeaders() { return isDone ? new Dictionary<string, string>(call.headers) : null; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			// A second send returns the same operation in this stub, while Unity throws
			// InvalidOperationException for a request that was already sent.
			if (operation != null) return operation;
			operation = new UnityWebRequestAsyncOperation { webRequest = this };
			call = new HttpCall();
			call.Start(method, url, uploadHandler?.data, requestHeaders, uploadHandler?.contentType ?? "application/octet-stream", timeout);
			PlayerLoop.Watch(() => call.isDone, () =>
			{
				if (downloadHandler != null)
				{
					downloadHandler.bytes = call.body;
					downloadHandler.isDone = true;
				}
				operation.Finish();
			});
			return operation;
		}
		public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }
		public void Abort() { call?.Abort(); }
		/// <summary>
		/// Dispose only aborts in this stub; the handlers are kept, while Unity by default also
		/// disposes the download and upload handlers.
		/// </summary>
		public void Dispose() { Abort(); }
	}
}
