/*
 * Builds and sends batched server requests. A caller creates a RequestQueuePack and adds commands
 * with AddReqeustQueueData, which pairs each command with a typed receiver in the same order.
 * StartReqeustQueuePack then wraps the commands with the saved session values into JSON, encodes
 * it through ApiUtility.EncodeZipBase64 and hands the pack to Request. The server base URL is
 * picked by a saved index from a list read from an environment variable, and every endpoint is
 * built from that base.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Sentai
{
	public enum ApiID
	{
		InitSession,
		InitConnection,
	}

	/// <summary>
	/// サーバー通信の窓口
	/// </summary>
	public class Api
	{
		// リトライ回数毎のタイムアウト秒数
		public static readonly float[] ApiTimeOutSeconds = { 15f, 20f, 30f };
		public static readonly int Retry = 2;

		public const string kCpkPath = "cpk/";

		// 接続先の設定(";"区切りで複数指定可)
		private const string ServerUrlSetting = "SENTAI_SERVER_URL";
		private const string DefaultServerUrl = "http://127.0.0.1:18080/";

		private static string[] serverUrls;

		private Api() {}

		public static Api Instance
		{
			get { return Singleton<Api>.Instance; }
		}

		private static string[] ServerUrls
		{
			get
			{
				if (serverUrls == null)
				{
					// The list is read once and cached, so later changes to the variable are
					// ignored. For example, "A; B/ ;" gives "A/" and "B/". Empty pieces are
					// dropped, and if nothing remains the default URL is used.
					string setting = Environment.GetEnvironmentVariable(ServerUrlSetting);
					if (string.IsNullOrEmpty(setting)) setting = DefaultServerUrl;
					List<string> urls = new List<string>();
					foreach (string url in setting.Split(';'))
					{
						string u = url.Trim();
						if (u.Length == 0) continue;
						urls.Add(u.EndsWith("/") ? u : u + "/");
					}
					if (urls.Count == 0) urls.Add(DefaultServerUrl);
					serverUrls = urls.ToArray();
				}
				return serverUrls;
			}
		}

		private static int ServerIndex
		{
			// The saved index is clamped to the list: with two URLs, a saved 5 reads as 1 and -1
			// reads as 0.
			get { return Mathf.Clamp(Data.Load(Data.Key.SERVERURL_INDEX, 0), 0, ServerUrls.Length - 1); }
		}

		public static void SetServerIndex(int index)
		{
			// The index is clamped before saving, so an out-of-range value stores the nearest
			// valid index.
			Data.Save<int>(Data.Key.SERVERURL_INDEX, Mathf.Clamp(index, 0, ServerUrls.Length - 1));
		}

		public static string InitApiServerName
		{
			// The name is one-based, so index 0 shows as "Server1" followed by the URL.
			get { return "Server" + (ServerIndex + 1) + " " + InitApiServerUrl; }
		}

		public static string InitApiServerUrl
		{
			get { return ServerUrls[ServerIndex]; }
		}

		public static string ApiUrl
		{
			// Every URL in the list ends in "/", so these suffixes join cleanly.
			get { return InitApiServerUrl + "api"; }
		}

		public static string master
		{
			get { return InitApiServerUrl + "master/"; }
		}

		public static string WebUrl
		{
			get { return InitApiServerUrl + "web/"; }
		}

		public static string ResourceCpkDownloadingURL
		{
			get { return InitApiServerUrl + "resource/"; }
		}

		// 通信データのzipパスワード (クライアントに鍵は同梱されていないので、マスターのzipと同じくパスワードなし)
		public static string connectPassword()
		{
			return null;
		}

		public bool IsSessionInitialized()
		{
			// A missing UID loads as -1, which means no session yet.
			return Data.Load(Data.Key.UID, -1) != -1;
		}

		public bool IsConnectionInitialized()
		{
			return !string.IsNullOrEmpty(Data.Load(Data.Key.UUID, string.Empty));
		}

		public static RequestQueuePack CreateReqeustQueuePack(Action onSuccess, Action<ErrorDto> onFailed = null)
		{
			RequestQueuePack pack = new RequestQueuePack();
			pack.onSuccess = onSuccess;
			// The failure callback may be left null.
			pack.onFailed = onFailed;
			return pack;
		}

		public static void AddReqeustQueueData<TForm>(RequestQueuePack pack, RequestTemplate param, Action<TForm> complete) where TForm : BaseForm
		{
			// Commands and receivers are added in pairs, so the nth receiver in queue belongs to
			// the nth command; adding to either list alone breaks that match.
			pack.commands.Add(param);
			pack.queue.Enqueue(new RequestQueueData<TForm>(complete));
		}

		public static void StartReqeustQueuePack(RequestQueuePack pack)
		{
			RequestBase requestBase = new RequestBase();
			// The commands are copied at send time, so commands added to the pack later are not
			// sent.
			requestBase.commands = pack.commands.ToArray();
			// Missing values go out as -1 or as an empty string.
			requestBase.uid = Data.Load(Data.Key.UID, -1);
			requestBase.uuid = Data.Load(Data.Key.UUID, string.Empty);
			requestBase.retryid = ApiUtility.GetUniqueId();
			requestBase.msversion = Data.Load(Data.Key.MASTER_VERSION, -1);

			pack.url = ApiUrl;
			pack.method = RequestMethod.Post;
			pack.header["Content-Type"] = "text/plain";
			string json = ApiUtility.CreateRequestParamsString(requestBase);
			pack.paramData = System.Text.Encoding.UTF8.GetBytes(ApiUtility.EncodeZipBase64(json));

			Request.EnqueueRequestPack(pack);
		}
	}

	/// <summary>
	/// 一度に送るリクエストのまとまり
	/// </summary>
	public class RequestQueuePack
	{
		public string url;
		public RequestMethod method = RequestMethod.Post;
		public Dictionary<string, string> header = new Dictionary<string, string>();
		public byte[] paramData;
		public List<RequestTemplate> commands = new List<RequestTemplate>();
		// コマンド毎の受け取り
		public Queue<object> queue = new Queue<object>();
		public Action onSuccess;
		public Action<ErrorDto> onFailed;
		public ErrorDto rError;
		public int requestCount;
		public bool retry;
		public bool finished;
		public bool noneErrorDialog;
		public float waitSecond;
	}

	/// <summary>
	/// コマンド一つ分の戻りデータの受け取り
	/// </summary>
	public class RequestQueueData<TForm> where TForm : BaseForm
	{
		private Action<TForm> complete;

		public RequestQueueData(Action<TForm> complete)
		{
			this.complete = complete;
		}

		public TForm DeserializeJson(object data)
		{
			// A string is parsed as it is. Null becomes an empty JSON object, and any other value
			// is parsed from its ToString text.
			string json = data as string ?? (data == null ? "{}" : data.ToString());
			TForm form = JsonUtility.DeserializeJson<TForm>(json);
			// errorDto is made non-null so a completion handler can read it without checking.
			if (form.errorDto == null) form.errorDto = new ErrorDto();
			return form;
		}

		public void Complete(TForm form)
		{
			// A receiver built with a null callback simply ignores its form.
			if (complete != null)
			{
				complete(form);
			}
		}
	}

	[Serializable]
	public class ResponseBase
	{
		public long time;
		public string errorcode = string.Empty;
		public ErrorDto errorDto = new ErrorDto();
		/// <summary>
		/// These defaults keep errorDto and returnData non-null when a response omits them.
		/// </summary>
		public object[] returnData = new object[0];
	}
}
