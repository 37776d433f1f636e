// Stands in for the game's server: HTTP on 127.0.0.1, the packed command protocol, master-data and resource downloads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Ionic.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Sentai.Server
{
	/// <summary>
	/// The server: POST /api answers a pack of commands; GET /master/zip|md5/… serves master data;
	/// GET /assetbundles/…, /resource/cpk/…, /movietexture/…, /web/… serve placeholder files.
	/// </summary>
	public class GameServer
	{
		// The password the client unzips answers with (Api.connectPassword): none.
		public const string ConnectPassword = null;

		private readonly object sync = new object();
		private HttpListener listener;
		private Thread thread;

		public MasterStore Master { get; private set; }
		public GameData Game { get; private set; }
		public UserStore Users { get; private set; }
		public int Port { get; private set; }
		public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

		/// <summary>
		/// Billing orders a test has marked as paid (order or transaction id → product id). Empty: every inquiry answers unpaid.
		/// </summary>
		public Dictionary<string, string> PaidOrders { get; private set; }

		// the answers of packs that ran, by their retryid
		private readonly Dictionary<string, JObject> answered = new Dictionary<string, JObject>();
		// For tests: answers to change once, each for the next pack that holds its command.
		private readonly List<KeyValuePair<string, Func<JObject, JObject>>> alterations = new List<KeyValuePair<string, Func<JObject, JObject>>>();

		static GameServer()
		{
			// the zip library names the IBM437 code page
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		}

		public GameServer(string dataDirectory = null)
		{
			string dir = dataDirectory ?? Path.Combine(AppContext.BaseDirectory, "Data");
			Master = new MasterStore(Path.Combine(dir, "Master"));
			Game = new GameData(Path.Combine(dir, "Game.json"));
			Users = new UserStore(Master, Game);
			PaidOrders = new Dictionary<string, string>();
		}

		public void Start(int port)
		{
			if (listener != null) throw new InvalidOperationException("already started");
			Port = port != 0 ? port : FreePort();
			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true, Name = "SentaiServer" };
			thread.Start();
		}

		public void Stop()
		{
			if (listener == null) return;
			HttpListener l = listener;
			listener = null;
			try { l.Stop(); l.Close(); } catch (ObjectDisposedException) {}
			thread.Join(2000);
		}

		/// <summary>
		/// A test marks an order as paid; the next billing inquiry for it grants the product.
		/// </summary>
		public void MarkOrderPaid(string orderId, string productId)
		{
			lock (sync) PaidOrders[orderId] = productId;
		}

		/// <summary>
		/// For tests: the next pack holding the command (className.methodName) runs as usual, then its answer goes
		/// through `change` before it is sent; a null from it drops the connection unanswered.
		/// </summary>
		public void AlterNext(string command, Func<JObject, JObject> change)
		{
			lock (sync) alterations.Add(new KeyValuePair<string, Func<JObject, JObject>>(command, change));
		}

		/// <summary>
		/// Runs an action on the server's state under its lock (tests set a player up or read it back).
		/// </summary>
		public T WithState<T>(Func<UserStore, T> action)
		{
			lock (sync) return action(Users);
		}

		private static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private void Loop()
		{
			HttpListener l = listener;
			while (l != null && l.IsListening)
			{
				HttpListenerContext context;
				try { context = l.GetContext(); }
				catch (HttpListenerException) { break; }
				catch (ObjectDisposedException) { break; }
				catch (InvalidOperationException) { break; }
				ThreadPool.QueueUserWorkItem(_ => Serve(context));
			}
		}

		private void Serve(HttpListenerContext context)
		{
			HttpListenerResponse response = context.Response;
			try
			{
				string path = context.Request.Url.AbsolutePath.TrimStart('/');
				byte[] body;
				if (path == "api" && context.Request.HttpMethod == "POST")
				{
					byte[] request;
					using (MemoryStream ms = new MemoryStream())
					{
						context.Request.InputStream.CopyTo(ms);
						request = ms.ToArray();
					}
					body = Answer(request);
					if (body == null)
					{
						// dropped: the connection closes before the answer
						response.ContentLength64 = 1;
						response.Abort();
						return;
					}
					response.ContentType = "application/octet-stream";
				}
				else
				{
					body = Download(path);
					if (body == null)
					{
						response.StatusCode = 404;
						body = Encoding.UTF8.GetBytes("not found: " + path);
					}
					response.ContentType = path.StartsWith("web/") ? "text/html; charset=utf-8" : "application/octet-stream";
				}
				response.ContentLength64 = body.Length;
				response.OutputStream.Write(body, 0, body.Length);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				try { response.StatusCode = 500; } catch (InvalidOperationException) {}
			}
			finally
			{
				try { response.Close(); } catch (Exception) {}
			}
		}

		#region protocol

		/// <summary>
		/// One POST: the body is base64 text of a zip holding the RequestBase json; the answer is a zip
		/// (with the connect password) holding the ResponseBase json; null when a test has the connection dropped.
		/// </summary>
		public byte[] Answer(byte[] request)
		{
			JObject answer;
			try
			{
				JObject pack = JObject.Parse(Encoding.UTF8.GetString(Unzip(DecodeBody(request), null)));
				string retryid = (string)pack["retryid"];
				lock (sync)
				{
					// a pack sent again with its retryid (its answer was lost) gets the answer it had, without running again
					if (string.IsNullOrEmpty(retryid) || !answered.TryGetValue(retryid, out answer))
					{
						answer = new CommandRunner(this).Run(pack);
						if (!string.IsNullOrEmpty(retryid) && (string)answer["errorcode"] == string.Empty)
						{
							if (answered.Count >= 1000) answered.Clear();
							answered[retryid] = answer;
						}
					}
					answer = (JObject)answer.DeepClone();
					answer["time"] = Clock.NowMs;
					var commands = (pack["commands"] as JArray ?? new JArray()).Select(c => (string)c["className"] + "." + (string)c["methodName"]);
					int i = alterations.FindIndex(a => commands.Contains(a.Key));
					if (i >= 0)
					{
						Func<JObject, JObject> change = alterations[i].Value;
						alterations.RemoveAt(i);
						answer = change(answer);
						if (answer == null) return null;
					}
				}
			}
			catch (Exception e) when (e is JsonException || e is FormatException || e is ZipException || e is IOException)
			{
				answer = Response("BAD_REQUEST", Errors.Fatal("通信エラー", "リクエストを読めませんでした。"), new JArray());
			}
			return Zip(Encoding.UTF8.GetBytes(answer.ToString(Formatting.None)), ConnectPassword, "nextentry");
		}

		public static JObject Response(string errorcode, JObject errorDto, JArray returnData)
		{
			JObject o = new JObject();
			o["time"] = Clock.NowMs;
			o["errorcode"] = errorcode;
			o["errorDto"] = errorDto ?? Errors.None();
			o["returnData"] = returnData;
			return o;
		}

		private static byte[] DecodeBody(byte[] body)
		{
			if (body.Length > 1 && body[0] == 'P' && body[1] == 'K') return body;
			return Convert.FromBase64String(Encoding.UTF8.GetString(body).Trim());
		}

		public static byte[] Zip(byte[] data, string password, string entryName)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (ZipOutputStream zip = new ZipOutputStream(ms, true))
				{
					if (password != null) zip.Password = password;
					zip.AlternateEncoding = Encoding.UTF8;
					zip.PutNextEntry(entryName);
					zip.Write(data, 0, data.Length);
				}
				return ms.ToArray();
			}
		}

		public static byte[] Unzip(byte[] data, string password)
		{
			using (ZipInputStream zip = new ZipInputStream(new MemoryStream(data)))
			{
				if (password != null) zip.Password = password;
				byte[] result = null;
				while (zip.GetNextEntry() != null)
				{
					using (MemoryStream ms = new MemoryStream())
					{
						zip.CopyTo(ms);
						result = ms.ToArray();
					}
				}
				if (result == null) throw new IOException("empty zip");
				return result;
			}
		}

		#endregion

		#region downloads

		private byte[] Download(string path)
		{
			string[] parts = path.Split('/');
			if (parts.Length == 3 && parts[0] == "master")
			{
				// master/zip/MCard_3.bytes, master/md5/MCard_3.txt
				string label = Path.GetFileNameWithoutExtension(parts[2]).Split('_')[0];
				if (parts[1] == "zip") return Master.ZipOf(label);
				if (parts[1] == "md5") return Master.Md5Of(label) == null ? null : Encoding.UTF8.GetBytes(Master.Md5Of(label));
				return null;
			}
			if (parts[0] == "web")
			{
				string title = WebUtility.HtmlEncode(path.Substring(4));
				return Encoding.UTF8.GetBytes("<html><head><meta charset=\"utf-8\"><title>" + title + "</title></head><body>" + title + "</body></html>");
			}
			if (parts.Length > 1 && (parts[0] == "assetbundles" || parts[0] == "resource" || parts[0] == "movietexture"))
			{
				// Any bytes do: the engine gives blank assets for a bundle, and files are only stored.
				return Encoding.UTF8.GetBytes("SENTAI-STANDIN " + path);
			}
			return null;
		}

		#endregion
	}

	public static class Clock
	{
		public static long NowMs { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }
	}
}
