/*
 * Thin wrappers over Unity PlayerPrefs, plus two encodings. Int lists are stored as one string in
 * which each value is followed by '|', and bools are stored as the ints 1 and 0. Save flushes
 * pending changes to disk.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// プレイヤーデータに関するユーティリティー
/// </summary>
public class PlayerPrefsUtility
{
    public static void Save()
    {
        PlayerPrefs.Save();
    }

    public static void Delete(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// int配列
    /// intの要素数は整合性をとるため事前のデータ入力が必要
    /// </summary>
    public static void GetIntArray(string key, ref List<int> list, int defaultValue)
    {
        // NULLの場合レファレンス作成
        if (list == null)
        {
            // list is passed by ref, so a list created here reaches the caller even when the key
            // is missing.
            list = new List<int>();
        }

        if (PlayerPrefs.HasKey(key))
        {
            // "1|2|3|" splits into 1, 2, 3 and a trailing empty piece, which the Length − 1 bound
            // skips.
            string[] array = PlayerPrefs.GetString(key).Split('|');
            for (int i = 0; i < array.Length - 1; ++i)
            {
                int value = defaultValue;
                // 空データの場合は初期値をいれる
                if (array[i] != string.Empty)
                {
                    // int.Parse throws FormatException on a piece that is not a number.
                    value = int.Parse(array[i]);
                }
                else
                {
                    Debug.LogWarning("空データ");
                }

                // 要素数以上は追加する
                if (i < list.Count)
                {
                    // Stored values overwrite list entries in order, and extra values are
                    // appended. Entries past the stored count keep their old values, so a list of
                    // five read from "4|9|" holds 4, 9 and its last three old values.
                    list[i] = value;
                }
                else
                {
                    list.Add(value);
                }
            }
        }
    }

    /// <summary>
    /// int配列
    /// intの要素数は整合性をとるため事前のデータ入力が必要
    /// </summary>
    public static void SetIntArray(string key, List<int> list)
    {
        // リスト回して文字列でぶっこむ
        string arg = string.Empty;
        for (int i = 0, count = list.Count; i < count; ++i)
        {
            // [5, 7] becomes "5|7|". An empty list stores an empty string, which GetIntArray reads
            // as no values.
            arg += list[i].ToString() + "|";
        }
        PlayerPrefs.SetString(key, arg);
    }

    /// <summary>
    /// boolをintとして保存する変換用
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="value">If set to <c>true</c> value.</param>
    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static bool GetBool(string key)
    {
        // Only a stored 1 is true; a missing key reads as 0 and so returns false.
        return PlayerPrefs.GetInt(key) == 1 ? true : false;
    }

    /// <summary>
    /// intとして保存したboolを取得する変換用
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="defaultValue">Default value.</param>
    public static bool GetBool(string key, bool defaultValue)
    {
        // The key check lets a missing key return defaultValue instead of false.
        if (PlayerPrefs.HasKey(key))
        {
            return GetBool(key);
        }
        return defaultValue;
    }

    /// <summary>
    /// intの値を取得するユーティリティメソッド
    /// </summary>
    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }
    /// <summary>
    /// intの値を設定するユーティリティメソッド
    /// </summary>
    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
    /// <summary>
    /// floatの値を取得するユーティリティメソッド
    /// </summary>
    public static float GetFloat(string key, float defaultValue = 0.0f)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }
    /// <summary>
    /// floatの値を設定するユーティリティメソッド
    /// </summary>
    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }
    /// <summary>
    /// stringの値を取得するユーティリティメソッド
    /// </summary>
    public static string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }
    /// <summary>
    /// stringの値を設定するユーティリティメソッド
    /// </summary>
    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
}
