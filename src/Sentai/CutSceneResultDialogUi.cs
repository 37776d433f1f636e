/*
 * Shows the clear rewards of a cut scene in a dialog, filling one pre-placed ItemList slot per
 * bonus. ITEM and GEM rewards get a name with quantity and an icon loaded asynchronously, CARD and
 * LGD rewards get text only, and unknown types stay hidden. The OK button closes the dialog and
 * then raises onClickButtonOKEvent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Sentai
{
    public class CutSceneResultDialogUi : BaseDialogUi
    {
		public event Action onClickButtonOKEvent;

		[SerializeField]
		GameObject[] ItemList;

		public void Initialize(List<BonusDto> clearBonus)
		{
			// Every slot is hidden first, so slots left unused by a shorter bonus list stay
			// hidden.
			for (int i = 0; i < ItemList.Length; ++i)
			{
				ItemList[i].SetActive(false);
			}

			if (clearBonus != null)
			{
				// Bonus i always goes to slot i, so the list must not have more entries than
				// ItemList; a null entry leaves its slot hidden.
				for (int i = 0; i < clearBonus.Count; ++i)
				{
					if (clearBonus[i] != null)
					{
						// A per-iteration copy, because the icon callbacks run after loading
						// finishes, when i has moved on.
						int index = i;
						ItemList[i].SetActive(true);
						if (clearBonus[i].type == "ITEM")
						{
							MItem item = MasterDataItem.GetItemData((int)clearBonus[i].id);

                            // If the item is missing from master data, the slot stays visible with
                            // its existing text and icon.
                            if (item != null)
							{
                                // LoadAssets takes an array, so the single icon path sits in a
                                // one-element array that the callback reads back.
                                string[] iconPass = { "" };
                                iconPass[0] = IconManager.smallIconTextureAssetPath(clearBonus[i].type, item.iid);
                                StartCoroutine(ResourceManager.LoadAssets(iconPass, () => { ItemList[index].GetComponentInChildren<Image>().sprite = IconManager.GetItemIcon(iconPass[0]); }));
                                ItemList[i].GetComponent<Text>().text = item.name + "×" + clearBonus[i].quantity;
							}
						}
						else if (clearBonus[i].type == "GEM")
						{
                            string[] iconPass = { "" };
                            iconPass[0] = IconManager.smallIconTextureAssetPath(clearBonus[i].type, 0);
                            StartCoroutine(ResourceManager.LoadAssets(iconPass, () => { ItemList[index].GetComponentInChildren<Image>().sprite = IconManager.GetItemIcon(iconPass[0]); }));
                            ItemList[i].GetComponent<Text>().text = "Vジェム×" + clearBonus[i].quantity;
						}
						else if (clearBonus[i].type == "CARD")
						{
							// Cards and LGD rewards have no icon here, so the slot's image object
							// is switched off.
							ItemList[i].GetComponentInChildren<Image>().gameObject.SetActive(false);

							MCard cardMaster = MasterDataCard.GetCardData(clearBonus[i].id);
							ItemList[i].GetComponent<Text>().text = cardMaster.name + "×" + clearBonus[i].quantity;
						}
						else if (clearBonus[i].type == "LGD")
						{
							ItemList[i].GetComponentInChildren<Image>().gameObject.SetActive(false);

							MLegendia lgdControlMaster = MasterDataLegendia.GetLegendiaData((int)clearBonus[i].id);
							ItemList[i].GetComponent<Text>().text = lgdControlMaster.name;
						}
						else
						{
							// Any other bonus type leaves its slot hidden.
							ItemList[i].SetActive(false);
						}
					}
				}
			}
		}

		public void onClickOK()
		{
			// The dialog closes before subscribers hear about the click.
			CloseDialog();
			onClickButtonOKEvent();
		}
	}
}
