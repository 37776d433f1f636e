// Stands in for SRDebugger's SRF.Json (a MiniJSON): objects as Dictionary<string, object>, arrays as List<object>.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SRF
{
	public static class Json
	{
		/// <summary>Parses JSON into dictionaries, lists, long, double, bool, string and null; null when the text is not JSON.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					return ToObject(JToken.ReadFrom(reader));
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		private static object ToObject(JToken token)
		{
			switch (token.Type)
			{
			case JTokenType.Object:
				var dict = new Dictionary<string, object>();
				foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = ToObject(p.Value);
				return dict;
			case JTokenType.Array:
				var list = new List<object>();
				foreach (JToken t in (JArray)token) list.Add(ToObject(t));
				return list;
			case JTokenType.Integer: return token.Value<long>();
			case JTokenType.Float: return token.Value<double>();
			case JTokenType.Boolean: return token.Value<bool>();
			case JTokenType.Null:
			case JTokenType.Undefined: return null;
			default: return token.ToString();
			}
		}
	}
}
