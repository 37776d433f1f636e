// Stands in for the game's server: the master data it ships (Data/Master/<label>.json) and serves packed as the client unpacks it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using MessagePack;
using MessagePack.Resolvers;
using Newtonsoft.Json.Linq;

namespace Sentai.Server
{
	/// <summary>
	/// Each table is a json array of records whose field names are the client's M* record fields.
	/// Served as a zip (no password) of the MessagePack array of maps, beside the md5 of that zip.
	/// </summary>
	public class MasterStore
	{
		private readonly Dictionary<string, JArray> tables = new Dictionary<string, JArray>();
		private readonly Dictionary<string, byte[]> zips = new Dictionary<string, byte[]>();
		private readonly Dictionary<string, string> md5s = new Dictionary<string, string>();

		public int Version { get; private set; }

		public MasterStore(string directory)
		{
			using (MD5 all = MD5.Create())
			{
				foreach (string file in Directory.GetFiles(directory, "*.json").OrderBy(f => f, StringComparer.Ordinal))
				{
					string label = Path.GetFileNameWithoutExtension(file);
					JArray records = JArray.Parse(File.ReadAllText(file, Encoding.UTF8));
					tables[label] = records;
					byte[] packed = MessagePackSerializer.Serialize(typeof(object[]), ToPlain(records), ContractlessStandardResolver.Options);
					byte[] zip = GameServer.Zip(packed, null, label);
					zips[label] = zip;
					md5s[label] = Hex(MD5.HashData(zip));
					byte[] text = Encoding.UTF8.GetBytes(label + records.ToString());
					all.TransformBlock(text, 0, text.Length, null, 0);
				}
				all.TransformFinalBlock(new byte[0], 0, 0);
				// a data set's version follows its content, so a changed set is downloaded again
				Version = 1 + (int)(BitConverter.ToUInt32(all.Hash, 0) % 1000000);
			}
		}

		public IEnumerable<string> Labels { get { return tables.Keys; } }

		public byte[] ZipOf(string label) { byte[] z; return zips.TryGetValue(label, out z) ? z : null; }

		public string Md5Of(string label) { string m; return md5s.TryGetValue(label, out m) ? m : null; }

		public JArray Table(string label)
		{
			JArray t;
			return tables.TryGetValue(label, out t) ? t : new JArray();
		}

		public JObject Find(string label, string key, long id)
		{
			return Table(label).OfType<JObject>().FirstOrDefault(r => (long?)r[key] == id);
		}

		public IEnumerable<JObject> Where(string label, Func<JObject, bool> match)
		{
			return Table(label).OfType<JObject>().Where(match);
		}

		public string ConstValue(string type, string defaultValue)
		{
			JObject c = Where("MExternalConst", r => (string)r["type"] == type).FirstOrDefault();
			return c != null ? (string)c["value"] : defaultValue;
		}

		private static string Hex(byte[] hash)
		{
			return BitConverter.ToString(hash).ToLowerInvariant().Replace("-", string.Empty);
		}

		private static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> map = new Dictionary<string, object>();
					foreach (JProperty p in ((JObject)token).Properties()) map[p.Name] = ToPlain(p.Value);
					return map;
				case JTokenType.Array: return token.Select(ToPlain).ToArray();
				case JTokenType.Integer: return (long)token;
				case JTokenType.Float: return (double)token;
				case JTokenType.Boolean: return (bool)token;
				case JTokenType.Null: return null;
				default: return (string)token;
			}
		}
	}

	/// <summary>
	/// The server's own tables (Data/Game.json): starting goods, gasha, shop, battles, events, quiz, login bonus, notices.
	/// </summary>
	public class GameData
	{
		public JObject Root { get; private set; }

		public GameData(string file)
		{
			Root = JObject.Parse(File.ReadAllText(file, Encoding.UTF8));
		}

		public JObject Start { get { return (JObject)Root["start"]; } }

		public JArray List(string name)
		{
			return Root[name] as JArray ?? new JArray();
		}

		public IEnumerable<JObject> Objects(string name)
		{
			return List(name).OfType<JObject>();
		}
	}
}
