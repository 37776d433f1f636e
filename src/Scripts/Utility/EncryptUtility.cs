/*
 * Encrypts and decrypts with AES through RijndaelManaged, defaulting to a 256-bit key, 128-bit
 * blocks, CBC and PKCS7. Encrypt returns the IV followed by the ciphertext, and Decrypt reads the
 * first 16 bytes of its input back as the IV. Only output of Encrypt made with a 16-byte IV can
 * therefore go to Decrypt, together with the same key bytes. The one-argument overloads take the
 * key from EncryptKey and, when encrypting, a fresh 16-character IV from GeneratePassword. The
 * string overloads wrap UTF-8 text and Base64 around the byte versions.
 */
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Sentai
{
	/// <summary>
	/// 暗号化関連ユーティリティ
	/// </summary>
	public class EncryptUtility
	{
        /// <summary>
        /// 16 characters from the set below encode to 16 UTF-8 bytes, the IV length for a 128-bit
        /// block.
        /// </summary>
        private static readonly int EncryptPasswordCount = 16; //暗号化パスワード作成数
        private static readonly string PasswordChars = "0123456789" + "abcdefghijklmnopqrstuvwxyz" + "ABCDEFGHIJKLMNOPQRSTUVWXYZ"; //パスワードで使用する英数
        /// <summary>
        /// 62 in all: ten digits and 26 letters in each case.
        /// </summary>
        private static readonly int PasswordCharsLength = PasswordChars.Length; //パスワードの文字数

		/// <summary>
		/// Supplies the key text that the one-argument Encrypt and Decrypt turn into UTF-8 bytes.
		/// </summary>
		private static string EncryptKey()
		{
			return "YOUR-32-BYTE-ENCRYPTION-KEY-HERE";
		}

        public static byte[] Encrypt(byte[] src)
        {
            // Each call draws a new random IV, so equal input encrypts to different output; the IV
            // travels in the first 16 bytes of the result.
            byte[] iv = Encoding.UTF8.GetBytes(GeneratePassword(EncryptPasswordCount));
            byte[] key = Encoding.UTF8.GetBytes(EncryptKey());
            return Encrypt(src, key, iv, 256, 128, CipherMode.CBC, PaddingMode.PKCS7);
        }

        public static string Encrypt(string text)
        {
            byte[] src = Encoding.UTF8.GetBytes(text);
            // Base64 lets the binary IV and ciphertext be stored as text, and Decrypt(string)
            // reverses it.
            return System.Convert.ToBase64String(Encrypt(src));
        }

        public static byte[] Decrypt(byte[] src)
        {
            byte[] key = Encoding.UTF8.GetBytes(EncryptKey());
            return Decrypt(src, key, 256, 128, CipherMode.CBC, PaddingMode.PKCS7);
        }

        public static string Decrypt(string text)
        {
            byte[] src = System.Convert.FromBase64String(text);
            return Encoding.UTF8.GetString(Decrypt(src));
        }

		/// <summary>
		/// 文字列 AES暗号化
		/// </summary>
		public static string Encrypt(string text, string key, byte[] iv, [Optional, DefaultParameterValue(256)] int keySize, [Optional, DefaultParameterValue(128)] int blockSize, [Optional, DefaultParameterValue(CipherMode.CBC)] CipherMode cipherMode, [Optional, DefaultParameterValue(PaddingMode.PKCS7)] PaddingMode paddingMode)
		{
            byte[] src = Encoding.UTF8.GetBytes(text);
            byte[] key2 = Encoding.UTF8.GetBytes(key);
			// The key string's bytes reach rijndael.Key unchanged, unlike Decrypt, which pads or
			// cuts them to 32 bytes.
			return System.Convert.ToBase64String(Encrypt(src, key2, iv, keySize, blockSize, cipherMode, paddingMode));
		}

		/// <summary>
		/// 文字列 AES複合
		/// </summary>
		public static string Decrypt(string text, string key, [Optional, DefaultParameterValue(256)] int KeySize, [Optional, DefaultParameterValue(128)] int blockSize, [Optional, DefaultParameterValue(CipherMode.CBC)] CipherMode ciphermode, [Optional, DefaultParameterValue(PaddingMode.PKCS7)] PaddingMode paddingmode)
		{
			byte[] src = System.Convert.FromBase64String(text);
			byte[] key2 = Encoding.UTF8.GetBytes(key);
            return Encoding.UTF8.GetString(Decrypt(src, key2, KeySize, blockSize, ciphermode, paddingmode));
		}

		// 暗号化キー、初期化ベクトルはバイト配列
		public static byte[] Encrypt(byte[] src, byte[] key, byte[] iv, [Optional, DefaultParameterValue(256)] int keySize, [Optional, DefaultParameterValue(128)] int blockSize, [Optional, DefaultParameterValue(CipherMode.CBC)] CipherMode cipherMode, [Optional, DefaultParameterValue(PaddingMode.PKCS7)] PaddingMode paddingMode)
		{
			// 暗号化器を作成
			using (var rijndael = new RijndaelManaged())
			{
				// 暗号化サイズ
				rijndael.KeySize = keySize;
				// 暗号化キー
				rijndael.Key = key;
				// ブロック長
				rijndael.BlockSize = blockSize;
				// 初期化ベクトル
				if (iv != null)
				{
					rijndael.IV = iv;
				}
				// モードの指定
				rijndael.Mode = cipherMode;
				// パディングの指定
				rijndael.Padding = paddingMode;

				using (var encryptor = rijndael.CreateEncryptor())
				{
					// 暗号化されたもののバイト配列
					var encrypted = encryptor.TransformFinalBlock(src, 0, src.Length);
					// 以下はIVを先頭に付加する為の処理
					var ivAndEncrypted = new List<byte>(iv);
					ivAndEncrypted.AddRange(encrypted);
					// IVと暗号化データのバイト配列を返却
					return ivAndEncrypted.ToArray();
				}
			}
		}

		// 暗号化キー、初期化ベクトルはバイト配列
		public static byte[] Decrypt(byte[] src, byte[] key, [Optional, DefaultParameterValue(256)] int KeySize, [Optional, DefaultParameterValue(128)] int blockSize, [Optional, DefaultParameterValue(CipherMode.CBC)] CipherMode ciphermode, [Optional, DefaultParameterValue(PaddingMode.PKCS7)] PaddingMode paddingmode)
		{
			using (var rijndael = new RijndaelManaged())
			{
				rijndael.BlockSize = blockSize;
				rijndael.KeySize = KeySize;

				rijndael.Mode = ciphermode;
				rijndael.Padding = paddingmode;

				// 渡した32バイトの配列を入れ直すことで32バイトない場合は0を入れる、超える場合は無視する
				byte[] keyBytes = new byte[32];
				byte[] tmpBytes = key;
				for (int i = 0; i < keyBytes.Length; i++)
				{
					if (i < tmpBytes.Length)
					{
						keyBytes[i] = tmpBytes[i];
					}
					else
					{
						keyBytes[i] = 0;
					}
				}
				rijndael.Key = keyBytes;

				byte[] ivBytes = new byte[16];
				// Input shorter than 16 bytes makes Array.Copy throw ArgumentException.
				System.Array.Copy(src, 0, ivBytes, 0, 16);
				if (ivBytes != null)
				{
					rijndael.IV = ivBytes;
				}

                using (var decryptor = rijndael.CreateDecryptor())
				{
                    // Everything after the 16-byte IV is ciphertext; a wrong key or altered data
                    // typically shows up here as a CryptographicException from the padding check.
                    return decryptor.TransformFinalBlock(src, 16, src.Length - 16);
				}

			}

		}

		/*** Encrypt関連ここまで ***/

        public static string GeneratePassword(int count)
        {
            var builder = new StringBuilder(count);

            using (var rng = new RNGCryptoServiceProvider())
            {
                byte[] buffer = new byte[4];
                // The loop runs count times and its direction does not affect the result; count 0
                // gives an empty string.
                for (int i = count - 1; 0 <= i; --i)
                {
                    rng.GetBytes(buffer);
                    // Each character uses 4 random bytes reduced modulo 62. A value of 100 gives
                    // index 38, which is C, since digits take 0–9, lowercase 10–35 and uppercase
                    // 36–61.
                    int index = (int)(System.BitConverter.ToUInt32(buffer, 0) % (uint)PasswordCharsLength);
                    char c = PasswordChars[index];
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }
	}
}
