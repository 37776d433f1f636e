/*
 * Renders one login-bonus day with its icon and quantity, stamping past days and framing today.
 * setCleared marks today as received and plays the stamp's scale tween if one is attached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// ログインボーナスの1日分
	/// </summary>
	public class LoginBonusData : CustomMonoBehaviour
	{
		[SerializeField]
		private Text dayText;
		[SerializeField]
		private Image iconImage;
		[SerializeField]
		private Text quantityText;
		[SerializeField]
		private GameObject clearStamp;
		[SerializeField]
		private GameObject todayFrame;

		/// <summary>
		/// offsetは今日からの日数(負:受取済み 0:今日 正:これから)
		/// </summary>
		public void Initialize(BonusDto bonus, int day, int offset)
		{
			dayText.text = day + "日目";
			quantityText.text = "×" + bonus.quantity;
			// Without a resolvable icon path, the sprite is left as it was.
			string path = GetIconPath(bonus);
			if (!string.IsNullOrEmpty(path))
			{
				iconImage.sprite = IconManager.GetItemIcon(path);
			}
			// For example, offset -2 shows the stamp, 0 shows the frame, and 3 shows neither.
			clearStamp.SetActive(offset < 0);
			todayFrame.SetActive(offset == 0);
		}

		/// <summary>
		/// 今日の分を受取済みにする
		/// </summary>
		public void setCleared()
		{
			clearStamp.SetActive(true);
			uTools.uTweenScale tween = clearStamp.GetComponent<uTools.uTweenScale>();
			if (tween != null)
			{
				tween.enabled = true;
				tween.Play(uTools.PlayDirection.Forward);
			}
		}

		public static string GetIconPath(BonusDto bonus)
		{
			// ITEM needs a master item and gives null if it is missing; GEM uses id 0; any other
			// type has no icon.
			switch (bonus.type)
			{
				case "ITEM":
					MItem item = MasterDataItem.GetItemData((int)bonus.id);
					return item != null ? IconManager.largeIconTextureAssetPath(bonus.type, item.iid) : null;
				case "GEM":
					return IconManager.largeIconTextureAssetPath(bonus.type, 0);
				case "CARD":
					return "assets/sentai/assetbundles/cards/" + bonus.id + ".png";
			}
			return null;
		}
	}
}
