/*
 * Holds the Inspector references for one sentai selection icon: the number and possession texts,
 * the emblem, frame and title logo images, and an emblem sprite array.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// メンバーアイコンクラス
	/// </summary>
	public class IconSentaiSelect : MonoBehaviour
	{
		#region 参照
		public Text SentaiNoText;
		public Text SentaiPossessionText;
		public Image sentaiEmblem; //!< アイコン
		public Image sentaiEmblemFlame; //!< アイコンのフレーム
		public Image sentaiTitleLogoImage; //!< タイトルロゴイメージ
		public Sprite[] sentaiEmblemLiblaly;
        #endregion
    }
}
