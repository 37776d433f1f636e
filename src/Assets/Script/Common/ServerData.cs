/*
 * Keeps a static, process-wide cache of per-user records, each a key with a JSON string value.
 * SetRecords replaces the cache from a server list, Get deserializes one entry on demand, and the
 * Request methods serialize a value, queue an AddUserRecordDto and change the cache only when the
 * response arrives.
 */
using System;
using System.Collections.Generic;

namespace Sentai
{
	/// <summary>
	/// サーバーに保存するユーザー毎の記録(キーと値)
	/// </summary>
	public class ServerData
	{
		private static Dictionary<string, string> records = new Dictionary<string, string>();

		/// <summary>
		/// サーバーから受け取った記録で置き換える
		/// </summary>
		public static void SetRecords(List<UserRecordDto> list)
		{
			// A null list leaves the current cache intact; an empty list clears it.
			if (list == null) return;
			records.Clear();
			foreach (UserRecordDto record in list)
			{
				// Indexer assignment, so a duplicated type keeps its last value instead of
				// throwing.
				records[record.type] = record.value;
			}
		}

		public static T Get<T>(string key, T defaultValue)
		{
			string value;
			// A missing key, an empty string and a value that fails to deserialize all yield
			// defaultValue.
			if (!records.TryGetValue(key, out value) || string.IsNullOrEmpty(value))
			{
				return defaultValue;
			}
			try
			{
				return JsonUtility.DeserializeJson<T>(value);
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// 記録を追加してすぐに送信する
		/// </summary>
		public static void RequestAddData<T>(string key, T value, Action complete = null)
		{
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete);
			RequestAddDataPack(pack, key, value);
			Api.StartReqeustQueuePack(pack);
		}

		/// <summary>
		/// 記録の追加をパックに積む
		/// </summary>
		public static void RequestAddDataPack<T>(RequestQueuePack pack, string key, T value)
		{
			AddUserRecordDto dto = new AddUserRecordDto();
			dto.type = key;
			dto.value = JsonUtility.SerializeJson(value, false);
			Api.AddReqeustQueueData<UserForm>(pack, dto, (UserForm form) =>
			{
				// Until this callback runs, Get still returns the old value for the key.
				if (form.listUserRecordDto != null)
				{
					SetRecords(form.listUserRecordDto);
				}
				else
				{
					records[dto.type] = dto.value;
				}
			});
		}
	}
}
