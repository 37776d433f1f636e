/*
 * Fills a reward dialog with clear bonuses, one ItemList slot per bonus, using master data and
 * IconManager to get each bonus type's icon and label. It also sets up the resume button to close
 * the dialog. getIconPath builds the same icon paths without touching the UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public class RewardDialogUi : BaseDialogUi
	{
		[SerializeField]
		private Text TitleText = null;

		[SerializeField]
		private Text RemunerationText = null;

		[SerializeField]
		private Button ResumeButton = null;

		[SerializeField]
		private GameObject[] ItemList = null;
		private Action closeEvent;
		private static Dictionary< string , int > epv;

		public void Initialize(string title, List<BonusDto> clearBonus, Action setEvent = null)
		{
			// All slots are hidden first. A slot reappears only when the bonus at the same index
			// is non-null and has a known type, so empty slots can sit between filled ones.
			for ( int i = 0; i < ItemList.Length; i++ )
			{
				ItemList[ i ].SetActive( false );
			}

			TitleText.text = title;

			if ( clearBonus != null )
			{
				for ( int i = 0; i < clearBonus.Count; i++ )
				{
					if ( clearBonus[ i ] == null )
					{
						continue;
					}

					ItemList[ i ].SetActive( true );
					// ITEM gets its icon from the item's iid and is labelled name×quantity. If the
					// item is missing from master data, the slot stays visible with its previous
					// contents.
					if ( clearBonus[ i ].type == "ITEM" )
					{
						MItem item = MasterDataItem.GetItemData( ( int )clearBonus[ i ].id );
						if ( item != null)
						{
							ItemList[i].transform.FindChild("Item").GetComponentInChildren<Image>().sprite = IconManager.GetItemIcon(
								IconManager.smallIconTextureAssetPath(clearBonus[i].type, item.iid));
							ItemList[ i ].transform.FindChild( "RemunerationText" ).GetComponent<Text>().text = item.name + "×" + clearBonus[ i ].quantity;
						}
					}
					else if ( clearBonus[ i ].type == "GEM" )
					{
						ItemList[i].transform.FindChild("Item").GetComponentInChildren<Image>().sprite = IconManager.GetItemIcon(
								IconManager.smallIconTextureAssetPath(clearBonus[i].type, 0));
						ItemList[ i ].transform.FindChild( "RemunerationText" ).GetComponent<Text>().text = "Vジェム×" + clearBonus[ i ].quantity;
					}
					else if ( clearBonus[ i ].type == "CARD" )
					{
						ItemList[i].transform.FindChild("Item").GetComponentInChildren<Image>().sprite = IconManager.GetItemIcon(
								IconManager.smallIconTextureAssetPath(clearBonus[i].type, 0));
						MCard card = MasterDataCard.GetCardData( clearBonus[ i ].id );
						string rarityText = string.Empty;
						// Rarity values 1 to 6 map to a bracketed tag placed before the name. Any
						// other value leaves the tag empty.
						switch ( card.rarity )
						{
						case 1:
							rarityText = "【N】";
							break;
						case 2:
							rarityText = "【N+】";
							break;
						case 3:
							rarityText = "【R】";
							break;
						case 4:
							rarityText = "【H】";
							break;
						case 5:
							rarityText = "【L】";
							break;
						case 6:
							rarityText = "【V】";
							break;
						}
						ItemList[ i ].transform.FindChild( "RemunerationText" ).GetComponent<Text>().text = rarityText + card.name + "（No." + card.cardNo + "）";
					}
					else if ( clearBonus[ i ].type == "LGD" )
					{
						ItemList[i].transform.FindChild("Item").GetComponentInChildren<Image>().sprite = IconManager.GetItemIcon(
								IconManager.smallIconTextureAssetPath(clearBonus[i].type, 0));
						MLegendia legendia = MasterDataLegendia.GetLegendiaData( ( int )clearBonus[ i ].id );
						ItemList[ i ].transform.FindChild( "RemunerationText" ).GetComponent<Text>().text = legendia.name;
					}
					else
					{
						ItemList[ i ].SetActive( false );
					}
				}
			}

			ResumeButton.onClick.AddListener(() =>
			{
				AtomSoundManager.PlaySe( SeCue.button_touch );
				// Closing comes before setEvent, so the callback runs with the dialog already
				// closed.
				Action act = () =>
				{
					CloseDialog();
					if ( setEvent != null )
					{
						setEvent();
					}
				};

				// On the first tutorial stage, after the battle-2 victory step and before the
				// Legendia dialog step, the close is routed through TutorialManager.SetTutorial.
				// Otherwise the dialog closes at once.
				if ( BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1 &&
				     TutorialManager.flags.Contains( TutorialManager.TutorialType.TutorialStageBattle2Victory ) &&
				     !TutorialManager.flags.Contains( TutorialManager.TutorialType.TutorialStageLegendiaDialog ) )
				{
					TutorialManager.SetTutorial( TutorialManager.TutorialType.TutorialStageLegendiaDialog, act );
					
				}
				else
				{
					act();
				}
			} );
		}

		public string[] getIconPath(List<BonusDto> clearBonus)
		{
			List<string> results = new List<string>();
			for (int i = 0, imax = clearBonus.Count; i < imax; i++)
			{
				switch (clearBonus[i].type)
				{
				case "ITEM":
					MItem item = MasterDataItem.GetItemData( ( int )clearBonus[i].id );
					results.Add(IconManager.smallIconTextureAssetPath(clearBonus[i].type, item.iid));
					break;
				case "GEM":
				case "CARD":
				case "LGD":
					results.Add(IconManager.smallIconTextureAssetPath(clearBonus[i].type, 0));
					break;
				default:
					break;
				}
			}
			// Unknown types add nothing. If no path was added, a one-element array is returned
			// instead of an empty one.
			if ( results.Count < 1 )
			{
				return new string[]{""};
			}
			return results.ToArray();
		} 
    }
}
