/*
 * Shows a mission's reward in a confirmation dialog. Initialize parses the reward JSON from the
 * mission master data and sets the large icon. It then builds a label from the item, card or
 * legendia master entry plus the quantity. OK plays a touch sound and closes the dialog.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// ミッション報酬確認基底ダイアログ
	/// </summary>
	public class MissionRewardDialog : BaseDialogUi
	{
        [SerializeField]
        private Image rewardImg;
        [SerializeField]
        private Text rewardText;

		public void Initialize(UserMissionDto missionData)
		{
			MissionReward reward = JsonUtility.DeserializeJson<MissionReward>(missionData.mMission.bonusInfo);

			// id (int) is parsed only for items, for the icon path; idl (long) is parsed for every
			// reward with a non-null id and drives the master lookups. Both stay 0 when the id is
			// null.
			int id = 0;
			long idl = 0;
			if (reward.id != null)
			{
				if(reward.type == RewardType.ITEM)
				{
					id = int.Parse(reward.id);
				}
				
				idl = long.Parse(reward.id);
			}
			string path = string.Empty;
            if (reward.type == RewardType.ITEM)
            {
				path = IconManager.largeIconTextureAssetPath(reward.type, id);
				rewardImg.sprite = IconManager.GetItemIcon(path);
				MItem item =MasterDataItem.GetItemData(idl);
				rewardText.text = item.name + " × " + reward.quantity;
			}
			else if (reward.type == RewardType.GEM || reward.type == RewardType.CARD || reward.type == RewardType.LGD)
            {
				path = IconManager.largeIconTextureAssetPath(reward.type, 0);
				rewardImg.sprite = IconManager.GetItemIcon(path);
				// Gem rewards get a fixed label. Card labels add a rarity tag, the name and the
				// card number: rarity R, number 12, quantity 3 gives "【R】<name>(No.12) × 3". A
				// rarity outside the six cases leaves the tag empty.
				switch (reward.type)
				{
					case RewardType.GEM:
						rewardText.text = "Vジェム × " + reward.quantity;
						break;
					case RewardType.CARD:
						MCard card = MasterDataCard.GetCardData(idl);
						string kind = string.Empty;
						switch (card.rarity)
						{
							case (int)CARD_RARITY.N:
								kind = "【N】";
								break;
							case (int)CARD_RARITY.N_PLUS:
								kind = "【N+】";
								break;
							case (int)CARD_RARITY.R:
								kind = "【R】";
								break;
							case (int)CARD_RARITY.H:
								kind = "【H】";
								break;
							case (int)CARD_RARITY.L:
								kind = "【L】";
								break;
							case (int)CARD_RARITY.V:
								kind = "【V】";
								break;
						}
						rewardText.text = kind + card.name + "(No." + card.cardNo + ") × " + reward.quantity;
						break;
					case RewardType.LGD:
						MLegendia legendia =MasterDataLegendia.GetLegendiaData(idl);
						rewardText.text = legendia.name + " × " + reward.quantity;
						break;
				}
			
			}

		}


		/// <summary>
		/// OKボタン押下イベント。
		/// </summary>
		public void onClickOk()
		{
			// Plays the touch sound, then closes through BaseDialogUi.
			AtomSoundManager.PlaySe(SeCue.button_touch);
			CloseDialog();
		}

	}
}
