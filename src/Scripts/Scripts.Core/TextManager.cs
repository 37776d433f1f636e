/*
 * Converts an external constant's value to T, giving the caller's default when the entry or its
 * value is null or the conversion throws.
 */
using System;
using System.Globalization;

namespace Sentai
{
	/// <summary>
	/// 外部定義(MExternalConst)の文言・定数。定義が無ければ呼び出し側の既定値
	/// </summary>
	public class TextManager
	{
		public static T GetExternalConstText<T>(string type, T defaultValue)
		{
			MExternalConst data = MasterDataExternalConst.GetExternalConstData(type);
			if (data == null || data.value == null)
			{
				return defaultValue;
			}
			try
			{
				// Invariant culture makes a textual value such as "1.5" parse the same whatever
				// the device culture.
				return (T)Convert.ChangeType(data.value, typeof(T), CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}
	}
}
