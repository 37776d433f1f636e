/*
 * Converts bools to ints, and converts string arrays to and from one string in which each element
 * is followed by '|', the same layout PlayerPrefsUtility uses for int lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 永続データ(PlayerPerfsラッパー)に関するユーティリティー
/// </summary>
public class PrefsUtility
{
	public static int ConvertBoolToInt(bool value)
	{
		return value ? 1 : 0;
	}

	public static bool ConvertIntToBool(int value)
	{
		// Any non-zero value is true, whereas PlayerPrefsUtility.GetBool accepts only 1.
		return value == 0 ? false : true;
	}

	public static string ConvertStringArrayToSplitString(string[] array)
	{
		var arraySplitString = string.Empty;
		if (array.Length > 0)
		{
			for (int i = 0; i < array.Length; i++)
			{
				// ["a","b"] gives "a|b|", and an element containing '|' reads back as several
				// elements.
				arraySplitString += array[i] + "|";
			}
		}
		return arraySplitString;
	}

    /// <summary>
	/// 自作専用(中でデリミタを発行しているから使ってね。)
	/// よくある文字列を‘|’区切りで配列化してくれるConvert
	/// 自分達が使う順番を維持させる(ペシナビ系の機能)などのために使用
    /// </summary>
    public static string[] ConvertSplitStringToStringArray(string splitString)
    {
        var arrayColectionSettingsCharacter = new List<string>();
        if (!string.IsNullOrEmpty(splitString))
        {
            var tempArray = splitString.Split('|');
            // The last piece is dropped as the empty tail after the final '|', so "a|b|" gives a
            // and b, while "a|b" gives only a.
            for (int i = 0; i < tempArray.Length - 1; i++)
            {
                arrayColectionSettingsCharacter.Add(tempArray[i]);
            }
        }
        return arrayColectionSettingsCharacter.ToArray();
    }
}
