/*
 * Fills one row of an item list from a user item record and master item data, and wires a use
 * button that sends a use request and then rebuilds the parent screen's tab. The icon loads in a
 * coroutine, and the sprite is set when the asset arrives.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
public class ItemData : CustomMonoBehaviour
{
	[SerializeField]
	private PresentUi ui;

	[SerializeField]
	private Text itemName;

	[SerializeField]
	private Image icon;

	[SerializeField]
	private Text quantity;

	[SerializeField]
	private Sprite[] iconImage;

	[SerializeField]
	private GameObject description;

	[SerializeField]
	private Button useButton;

	private static PresentUi.DispType dispType;

	public void Initialize(UserItemDto itemData)
	{
		// The one-element array gives the load call its path list, and the callback reads the same
		// path back.
		string[] iconPass = new string[]
		{
			string.Empty
		};
		iconPass[0] = IconManager.largeIconTextureAssetPath("ITEM", itemData.iid);
		base.StartCoroutine(ResourceManager.LoadAssets(iconPass, delegate
		{
			this.icon.sprite = IconManager.GetItemIcon(iconPass[0]);
		}));
		MItem itemData2 = MasterDataItem.GetItemData(itemData.iid);
		// A visibleFlag of 1 picks Normal and any other non-zero value picks Event. A value of 0
		// leaves the static dispType, shared by every row, at whatever an earlier row set.
		if (itemData2.visibleFlag == 1)
		{
			ItemData.dispType = PresentUi.DispType.Normal;
		}
		else if (itemData2.visibleFlag != 0)
		{
			ItemData.dispType = PresentUi.DispType.Event;
		}
		this.itemName.text = itemData2.name;
		this.quantity.text = itemData.quantity.ToString();
		if (itemData2.description.Length > 0)
		{
			this.description.SetActive(true);
			this.description.GetComponentInChildren<Text>().text = itemData2.description;
		}
		else
		{
			this.description.SetActive(false);
		}
		if (itemData2.useFlag == 1)
		{
			this.useButton.gameObject.SetActive(true);
			this.useButton.onClick.AddListener(delegate
			{
				base.StartCoroutine(this.useItem(itemData.iid, 1, ItemData.dispType));
				AtomSoundManager.PlaySe(SeCue.button_touch);
			});
		}
		else
		{
			this.useButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// One request pack both uses the item and reloads the user item list. The loop yields each
	/// frame until the pack's completion callback clears isLoading, so SetupTab sees the updated
	/// items.
	/// </summary>
	private IEnumerator useItem(int itemId, int quantity, PresentUi.DispType type)
	{
		bool isLoading = true;
		RequestQueuePack pack = Api.CreateReqeustQueuePack(delegate
		{
			isLoading = false;
		}, null);
		PlayerManager.useItem(pack, itemId, quantity);
		PlayerManager.LoadUserItem(pack);
		Api.StartReqeustQueuePack(pack);
		while (isLoading)
		{
			yield return 0;
		}
		this.ui.SetupTab(type);
		yield break;
	}
}
}
