/*
 * Maps attack indices to motion types and builds motion clip names by replacing tokens in a file
 * name.
 */
using UnityEngine;

namespace Sentai
{
    public class SentaiUtility
    {
        /// <summary>
        /// BSのインデックス値から必要なモーションタイプの値を返す
        /// </summary>
        public static int GetBSAttackMotionType(int bsIndex)
        {
            // Caps the index at 2: 0 and 1 pass through, and 5 gives 2.
            return Mathf.Min(bsIndex, 2);
        }

        /// <summary>
        /// SSのインデックス値から必要なモーションタイプの値を返す
        /// </summary>
        public static int GetSSAttackMotionType(int ssIndex)
        {
            // Returns 2 for every index.
            return 2;
        }

        /// <summary>
        /// モーションのクリップ名からパスを生成
        /// </summary>
        public static string GetClipName(string fileName, bool isMale, int attackMotionType = -1)
        {
            // motionTypeの設定(1010のみ)
            if (attackMotionType > 0)
            {
                // Type 2 turns ch00_!mf_1010 into ch00_!mf_1012, and the sex replacement below
                // then gives ch00_ml_1012 for a male. 0 and the default −1 leave the name
                // unchanged.
                fileName = fileName.Replace("ch00_!mf_1010", "ch00_!mf_101" + attackMotionType);
            }

            //男性なら"ml"、女性なら"fl"に!mfを置き換える
            return fileName.Replace("!mf", (isMale) ? "ml" : "fl");
        }
    }
}
