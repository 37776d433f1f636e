/*
 * Wraps two JSON libraries: SRF.Json builds and reads loose string-keyed dictionaries, and
 * Newtonsoft.Json handles typed deserialization and formatted output. The dictionary readers never
 * return null, and text whose top level is not read as a dictionary yields an empty one.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Globalization;

/// <summary>
/// JSON関連ユーティリティー
/// </summary>
public class JsonUtility
{
    /// <summary>
    /// 簡素なJSON(連想配列)作成
    /// </summary>
    public static string CreateJsonSimple(string key, string value)
    {
        var dic = new Dictionary<string, object>
        {
            { key, value }
        };
        return SRF.Json.Serialize(dic);
    }

    /// <summary>
    /// 簡素なJSON(連想配列)パーサー
    /// </summary>
    public static Dictionary<string, object> ParseJson(string text)
    {
        return DeserializeJson(text);
    }

    public static Dictionary<string, object> DeserializeJson(string text)
    {
        // Any result that is not a Dictionary<string, object> becomes null through the as cast and
        // is replaced by an empty dictionary below.
        var dic = SRF.Json.Deserialize(text) as Dictionary<string, object>;
        if (dic == null)
        {
            return new Dictionary<string, object>();
        }
        return dic;
    }

    public static TypeT DeserializeJson<TypeT>(string text)
    {
        return JsonConvert.DeserializeObject<TypeT>(text);
    }

    public static string SerializeJson(object jsonObj, bool indented = true)
    {
        // Uses default settings; only the writer's formatting changes between calls.
        var serializer = JsonSerializer.Create(null);

        var sb = new StringBuilder(128);
        var sw = new StringWriter(sb, CultureInfo.InvariantCulture);
        using (var jsonWriter = new JsonTextWriter(sw))
        {
            if (indented)
            {
                jsonWriter.Formatting = Formatting.Indented; //改行するかどうか
            }
            else
            {
                jsonWriter.Formatting = Formatting.None;
            }
            // The indentation width only takes effect with Formatting.Indented.
            jsonWriter.Indentation = 4;

            serializer.Serialize(jsonWriter, jsonObj);
        }
        // This is read after the writer has been disposed, so all buffered output has been flushed
        // into sb.
        return sw.ToString();
    }

    public static bool IsParseJson(string text)
    {
        // Null or empty text counts as parseable; only non-empty text that does not deserialize to
        // a dictionary returns false.
        if (!string.IsNullOrEmpty(text))
        {
            var dic = SRF.Json.Deserialize(text) as Dictionary<string, object>;
            if (dic == null)
            {
                return false;
            }
        }
        return true;
    }
}
