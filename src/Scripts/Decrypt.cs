using System.Text;

namespace aa
{
	/// <summary>
	/// ソースに埋め込んだ文字列リテラルの復元
	/// </summary>
	public static class Decrypt
	{
		/// <summary>
		/// バイト列を文字列に戻す. wide が false なら UTF-8、true なら UTF-16LE として読む.
		/// 末尾の終端(0)は除く. 何も残らない場合は null(指定なし)を返す.
		/// </summary>
		public static string DecryptLiteral(byte[] literal, bool wide)
		{
			if (literal == null) {
				return null;
			}
			int unit = wide ? 2 : 1;
			// For wide input a trailing odd byte is dropped: 5 bytes become 4.
			int length = literal.Length - literal.Length % unit;
			// Strips every trailing zero unit, not just one. For example, 3 narrow bytes ending in
			// two zeros give length 1.
			while (length >= unit && IsTerminator(literal, length - unit, unit)) {
				length -= unit;
			}
			// Empty or all-zero input returns null rather than an empty string.
			if (length == 0) {
				return null;
			}
			return wide ? Encoding.Unicode.GetString(literal, 0, length) : Encoding.UTF8.GetString(literal, 0, length);
		}

		private static bool IsTerminator(byte[] literal, int index, int unit)
		{
			for (int i = 0; i < unit; ++i) {
				if (literal[index + i] != 0) {
					return false;
				}
			}
			return true;
		}
	}
}
