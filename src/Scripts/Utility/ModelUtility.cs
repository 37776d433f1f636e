/*
 * Caches one shader property ID per MaterialParamHash member, built once on first use by Init in
 * Enum.GetValues order. GetHash indexes that cache by the enum's integer value, which lines up
 * only when the values run 0, 1, 2 and so on without gaps. CheckHash compares a given ID with the
 * cached one.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Sentai
{
    public static class ModelUtility
    {
        // listのアクセス用tag
        static bool isInit = false;
        static List<int> materialParamTagHashList = new List<int>();

        static void Init()
        {
            if (isInit == false)
            {
                foreach (MaterialParamHash m in Enum.GetValues(typeof(MaterialParamHash)))
                {
                    // PropertyToID receives the member's name, so each enum name has to match the
                    // shader property name.
                    materialParamTagHashList.Add(Shader.PropertyToID(m.ToString()));
                }
                isInit = true;
            }
        }

        // マテリアルの設定名のハッシュを取得
        public static int GetHash(MaterialParamHash hashType)
        {
            Init();
            return materialParamTagHashList[(int)hashType];
        }

        // マテリアルの設定のハッシュと値を比較
        public static bool CheckHash(MaterialParamHash hashType, int hash)
        {
            return GetHash(hashType) == hash;
        }
    }
}
