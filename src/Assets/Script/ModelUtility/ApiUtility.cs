/*
 * Helpers for server communication. Request bodies become JSON, are encrypted with a fresh random
 * IV, and have their '+', '=' and '/' replaced by '.', '-' and '^'; DecodeEncryptString reverses
 * that mapping before decrypting. Other helpers cover zip-plus-Base64 packing, byte-range decoding
 * of text, typed reads from parsed response dictionaries, an 8-hex-character id and logging of WWW
 * errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

using Ionic.Zlib;

namespace Sentai
{
    /// <summary>
    /// Api疎通用Util.
    /// </summary>
    class ApiUtility
    {
        /// <summary>
        /// APIを通信待ちする
        /// </summary>
        public static IEnumerator RequestWaitFinished(MonoBehaviour behaviour, ApiID api, object param, Action<string, WWW> onSuccess, Action<string, WWW> onFailed, string optionParam = "")
        {
            yield break;
        }

        /// <summary>
        /// Steps: UTF-8 bytes, then ZipUtility.Zip with a null password, then Base64.
        /// </summary>
        public static string EncodeZipBase64(string text)
        {
            var now = System.Text.Encoding.UTF8.GetBytes(text);
            var after = ZipUtility.Zip(now, null);
            // Base64に変換
            return System.Convert.ToBase64String(after);
        }

        /// <summary>
        /// Takes raw bytes rather than Base64 text and unzips them with the password from
        /// Api.connectPassword before decoding them as UTF-8.
        /// </summary>
        public static string DecodeZipBase64(byte[] bytes)
        {
            // Unzip
            var after = ZipUtility.Unzip(bytes, Api.connectPassword());
            return System.Text.Encoding.UTF8.GetString(after);
        }

        public static string EncodeBase64(string text)
        {
            var now = System.Text.Encoding.UTF8.GetBytes(text);
            return System.Convert.ToBase64String(now);
        }

        public static string DecodeBase64(string text)
        {
            var now = System.Convert.FromBase64String(text);
            return System.Text.Encoding.UTF8.GetString(now);
        }

        /// <summary>
        /// Decodes from startIndex to the end of the array.
        /// </summary>
        public static string MidB(byte[] target, int startIndex, string encode = "utf-8")
        {
            var enc = System.Text.Encoding.GetEncoding(encode);
            return enc.GetString(target, startIndex, target.Length - startIndex);
        }

        /// <summary>
        /// Example: for a 10-byte array, start 4 and count 8 give 4 + 8 = 12 &gt;= 10, so count
        /// becomes 6. Slicing through a multi-byte UTF-8 character yields a replacement character.
        /// </summary>
        public static string MidB(byte[] target, int startIndex, int byteCount, string encode = "utf-8")
        {
            var enc = System.Text.Encoding.GetEncoding(encode);

            //--- 対象のバイト数がオーバーしていたら、オーバー分は削る
            var count = byteCount;
            if (startIndex + count >= target.Length)
            {
                count = target.Length - startIndex;
            }
            return enc.GetString(target, startIndex, count);
        }

        public static string LeftB(byte[] target, int byteCount, string encode = "utf-8")
        {
            return MidB(target, 0, byteCount, encode);
        }

        /// <summary>
        /// Example: a 10-byte array with byteCount 4 decodes bytes 6 to 9; a byteCount of 10 or
        /// more decodes the whole array.
        /// </summary>
        public static string RightB(byte[] target, int byteCount, string encode = "utf-8")
        {
            var enc = System.Text.Encoding.GetEncoding(encode);
            //--- 対象のバイト数がオーバーしていたら全体を対象にする
            var startIndex = target.Length - byteCount;
            var count = byteCount;
            if (count >= target.Length)
            {
                startIndex = 0;
                count = target.Length;
            }

            return enc.GetString(target, startIndex, count);
        }

        /// <summary>
        /// An Int64 value goes through its string form, so a value outside int range throws
        /// OverflowException; a string value that is not a number throws FormatException. Any other
        /// type, such as a double, or a null dictionary or missing key, returns defaultParam.
        /// </summary>
        public static int ParseToInt(Dictionary<string, object> dic, string key, int defaultParam)
        {
            int value = defaultParam;

            if (dic == null) return defaultParam;

            if (!dic.ContainsKey(key)) return defaultParam;

            if (dic[key] is System.Int64)
            {
                value = int.Parse(dic[key].ToString());
            }
            else if (dic[key] is System.String)
            {
                // こちらでStringで結果を返してくるパターンが出てきた？
                value = int.Parse((string)dic[key]);
            }
            
            return value;
        }

        /// <summary>
        /// Only Int64 and string values are converted; any other type, including a null value,
        /// returns defaultParam.
        /// </summary>
        public static string ParseToString(Dictionary<string, object> dic, string key, string defaultParam)
        {
            string value = defaultParam;

            if (dic == null) return defaultParam;

            if (!dic.ContainsKey(key)) return defaultParam;

            if (dic[key] is System.Int64 || dic[key] is System.String)
            {
                value = dic[key].ToString();
            }
            return value;
        }


        /// <summary>
        /// The substitutions undo those made in CreateRequestValue ('.' back to '+', '-' to '=',
        /// '^' to '/') so the text is standard Base64 again before decryption.
        /// </summary>
        public static string DecodeEncryptString(string response, string key, int keySize, int blockSize, CipherMode ciphermode = CipherMode.CBC, PaddingMode paddingMode = PaddingMode.PKCS7, bool isInitSession = false)
        {
            string plainText = string.Empty;

            // レスポンスの文字列をURLスコープ実装
            response = response.Replace('.', '+');
            response = response.Replace('-', '=');
            response = response.Replace('^', '/');

            // response を使って復号する
            plainText = EncryptUtility.Decrypt(response, key, keySize, blockSize, ciphermode, paddingMode);

            return plainText;
        }

        /// <summary>
        /// Serializes the parameter, encrypts it with a new random IV (key size 256, block size
        /// 128, CBC, PKCS7), then masks the URL-sensitive Base64 characters.
        /// </summary>
        public static string CreateRequestValue(System.Object paramObject, string key)
        {
            string json = CreateRequestParamsString(paramObject);

            // 暗号化
            var iv = GenerateIv();
            string value = EncryptUtility.Encrypt(json, key, iv, 256, 128, CipherMode.CBC, PaddingMode.PKCS7);

            // 暗号化文字列に含まれているURLスコープしたい文字をマスク
            value = value.Replace('+', '.');
            // After this mapping, '+', '=' and '/' no longer appear in the string, so it can
            // travel in a URL.
            value = value.Replace('=', '-');
            value = value.Replace('/', '^');

            return value;
        }

        /// <summary>
        /// Null gives an empty string, a string is sent as-is as prebuilt JSON, and anything else
        /// is serialized by JsonUtility.SerializeJson.
        /// </summary>
        public static string CreateRequestParamsString(System.Object paramObject)
        {
            string paramStr = string.Empty;

            if (paramObject != null)
            {
                if (paramObject.GetType() == typeof(System.String))
                {
                    // Jsonモデルを直接送信する際のハンドリング.
                    paramStr = (string)paramObject;
                }
                else
                {
                    // そうでなければ json化する.
                    paramStr = JsonUtility.SerializeJson(paramObject, false);
                }
            }

            return paramStr;
        }

        /// <summary>
        /// 16 bytes from the cryptographic random generator, one AES block.
        /// </summary>
        private static byte[] GenerateIv()
        {
            // ランダム生成
            var iv = new byte[16];
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(iv);
            }

            return iv;
        }


        /// <summary>
        /// 一意のIDを取得する
        /// </summary>
        public static string GetUniqueId()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Hashes a new GUID string with CRC32 and prints each hash byte in hex without padding, so
        /// a byte below 0x10 gives one digit. The loop repeats until the result is exactly 8
        /// characters, which for a four-byte CRC-32 means every byte printed two digits.
        /// </summary>
        public static string GenerateUuid()
        {
            string uuid = string.Empty;
            while (true)
            {
                string uniqueId = GetUniqueId();
                byte[] bytes = Encoding.Default.GetBytes(uniqueId);
                CRC32 crc32 = new CRC32();

                byte[] hash = crc32.ComputeHash(bytes);
                uuid = string.Empty;
                for (int i = 0; i < hash.Length; ++i)
                {
                    // Example: the byte 0x0A prints "A", not "0A", which shortens the string and
                    // forces another attempt.
                    uuid += hash[i].ToString("X");
                }

                // 文字列長をチェック.
                if (Encoding.UTF8.GetByteCount(uuid) == 8) break;
            }
            return uuid;
        }

        ///--------------------------------------------------------------------------------
        /// WWW エラーログ表示

        public static void LogWWWError(WWW www)
        {
            // Writes one error entry with the error text and six response headers; a missing
            // header prints as empty.
            Debug.LogError("==== www error :" +
               "\n    www.error : " + www.error +
               "\n    www.responseHeaders[\"STATUS\"] : " + GetHeader(www, "STATUS") +
               "\n    www.responseHeaders[\"SERVER\"] : " + GetHeader(www, "SERVER") +
               "\n    www.responseHeaders[\"DATE\"] : " + GetHeader(www, "DATE") +
               "\n    www.responseHeaders[\"CONTENT-TYPE\"] : " + GetHeader(www, "CONTENT-TYPE") +
               "\n    www.responseHeaders[\"CONTENT-LENGTH\"] : " + GetHeader(www, "CONTENT-LENGTH") +
               "\n    www.responseHeaders[\"CONNECTION\"] : " + GetHeader(www, "CONNECTION") + "\n"
            );
        }

        private static string GetHeader(WWW www, string name)
        {
            string v;
            // Returns null when the header is absent.
            return www.responseHeaders.TryGetValue(name, out v) ? v : null;
        }
    }
}
