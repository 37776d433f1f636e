/*
 * Keeps battle records as boxed values in a string-keyed dictionary held by a singleton. Init
 * replaces the dictionary, Save writes or accumulates, Load reads with a fallback, and ToJson and
 * LoadAll expose the whole set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
    public class BattleRecordManager
    {
        private Dictionary<string, object> records = new Dictionary<string, object>();

        private BattleRecordManager()
        {
        }

        public static BattleRecordManager Instance
        {
            get { return Singleton<BattleRecordManager>.Instance; }
        }

        public static void Init()
        {
            Instance.records = new Dictionary<string, object>();
        }

        public static void Save<Type>(string key, Type value)
        {
            Instance.records[key] = value;
        }

        public static void Save<Type>(string key, Type value, Type defaultValue)
        {
            // Adds value to the stored or default value for int, float, double and long. If the
            // key holds 3, Save(key, 2, 0) stores 5; a missing key stores 0 + 2. Other types log
            // an error and store nothing.
            var preValue = Load<Type>(key, defaultValue);

            if (typeof(Type) == typeof(int))
            {
                Save(key,
                    (int) Convert.ChangeType(preValue, typeof(int)) + (int) Convert.ChangeType(value, typeof(int)));
            }
            else if (typeof(Type) == typeof(float))
            {
                Save(key,
                    (float) Convert.ChangeType(preValue, typeof(float)) +
                    (float) Convert.ChangeType(value, typeof(float)));
            }
            else if (typeof(Type) == typeof(double))
            {
                Save(key,
                    (double) Convert.ChangeType(preValue, typeof(double)) +
                    (double) Convert.ChangeType(value, typeof(double)));
            }
            else if (typeof(Type) == typeof(long))
            {
                Save(key,
                    (long) Convert.ChangeType(preValue, typeof(long)) +
                    (long) Convert.ChangeType(value, typeof(long)));
            }
            else
            {
                Debug.LogError("セーブする型が間違っています");
            }
        }

        public static Type Load<Type>(string key, Type defaultValue)
        {
            if (Instance.records.ContainsKey(key))
            {
                // The cast unboxes, so it throws InvalidCastException when the stored type differs
                // from Type, for example an int read as long.
                return (Type) Instance.records[key];
            }
            else
            {
                return defaultValue;
            }
        }

        public static string ToJson()
        {
            return JsonUtility.SerializeJson(Instance.records, false);
        }

        public static Dictionary<string, object> LoadAll()
        {
            // Returns the live dictionary; after Init replaces it, the returned reference no
            // longer reflects new records.
            return Instance.records;
        }
    }
}
