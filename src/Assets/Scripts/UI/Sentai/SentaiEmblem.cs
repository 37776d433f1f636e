/*
 * Looks up small team logos and their light overlays by team ID, which is used directly as an
 * index into two serialized sprite arrays. Each array needs an entry at every ID used, because an
 * out-of-range ID throws IndexOutOfRangeException instead of returning null.
 */
using UnityEngine;

namespace Sentai
{
    public class SentaiEmblem : CustomMonoBehaviour
    {
        [SerializeField]
        Sprite[] smallLogoSprites;
        [SerializeField]
        Sprite[] smallLogoLightSprites;

        /// <summary>
        /// 小さいロゴを取得
        /// </summary>
        /// <param name="sentaiId">戦隊ID</param>
        public Sprite GetSmallLogo(int sentaiId)
        {
            Sprite logo = null;

            logo = smallLogoSprites[sentaiId];

            return logo;
        }

        /// <summary>
        /// 小さいロゴの光を取得
        /// </summary>
        public Sprite GetSmallLogoLight(int sentaiId)
        {
            Sprite logoLight = null;

            // Uses the same index as GetSmallLogo, so a logo and its light match only if both
            // arrays are in the same order.
            logoLight = smallLogoLightSprites[sentaiId];

            return logoLight;
        }
    }
}
