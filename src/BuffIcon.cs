/*
 * Shows one buff or debuff: it picks an icon sprite by buff type, then shows a clamped fill gauge
 * and the remaining turns.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Sentai {
	/// <summary>
	/// ユニットゲージに並ぶバフ・デバフのアイコン
	/// </summary>
	public class BuffIcon : MonoBehaviour {
		[SerializeField]
		private Image icon;
		[SerializeField]
		private Image gauge;
		[SerializeField]
		private Text turnText;
		/// <summary>バフ種別ごとの画像（名前は buff_種別）</summary>
		[SerializeField]
		private List<Sprite> iconSprites = new List<Sprite>();

		public int buffType { get; private set; }

		public void SetIcon(int buffType, int turn, float point) {
			this.buffType = buffType;
			// The lookup matches sprite names against "buff_" plus the type number. If no sprite
			// matches, the sprite set earlier stays on the icon.
			Sprite sprite = iconSprites.Find(x => x != null && x.name == "buff_" + buffType);
			if (sprite != null) {
				icon.sprite = sprite;
			}
			UpdateIcon(turn, point);
		}

		public void UpdateIcon(int turn, float point) {
			// The point value is clamped into 0..1, so 1.5 shows a full gauge and -0.2 an empty
			// one.
			gauge.fillAmount = Mathf.Clamp01(point);
			// Zero or negative turns clear the text rather than showing a number.
			turnText.text = (0 < turn) ? turn.ToString() : string.Empty;
		}
	}
}
