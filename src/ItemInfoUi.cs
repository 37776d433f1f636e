using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// ホームの所持品の説明吹き出し
	/// </summary>
	public class ItemInfoUi : CustomMonoBehaviour
	{
		[SerializeField]
		private Text nameText;
		[SerializeField]
		private Text descriptionText;
		[SerializeField]
		private Image iconImage;

		/// <summary>
		/// Fills the info bubble. The icon is looked up through IconManager from the small-icon
		/// asset path built for this item type and ID.
		/// </summary>
		public void Initialize(string itemName, string description, string type, int id)
		{
			nameText.text = itemName;
			descriptionText.text = description;
			iconImage.sprite = IconManager.GetItemIcon(IconManager.smallIconTextureAssetPath(type, id));
		}
	}
}
