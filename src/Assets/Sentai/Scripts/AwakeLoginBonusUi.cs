/*
 * Shows the awakening-card login bonus dialog. Initialize loads the icon assets for the first
 * DTO's views, and only when loading finishes creates one AwakeBonusData panel per DTO. It then
 * hooks the open event to mark each panel's current day, and the close event to hide the fade
 * object and show the monthly bonus dialog. Panels and DTOs share indices, so bonusDatas[count]
 * pairs with bonusData[count].
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 覚醒カードログインボーナス UIクラス
	/// </summary>
	public class AwakeLoginBonusUi : BaseDialogUi
	{
		[SerializeField]
		private HomeUi ui;

		[SerializeField]
		private Text title;
		
		[SerializeField]
		private ScrollRect scrollRect;
		
		[SerializeField]
		private GameObject bonusArea;
		
		[SerializeField]
		private GameObject loginBonusPrefab;
		
		private List<AwakeBonusData> bonusDatas = new List<AwakeBonusData>();

		private static Dictionary<string, int> ctz;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(List<LoginBonusDto> bonusData)
		{
			bonusDatas.Clear();
			tweenAlpha.gameObject.SetActive(true);
			scrollRect.verticalNormalizedPosition = 1.0f;

			// bonusData must be non-empty, and only the first DTO's views decide which assets are
			// loaded before the panels are built.
			StartCoroutine(ResourceManager.LoadAssets(getIconPath(bonusData[0].listLoginBonusViewDto), () =>
			{
				for (int count=0; count < bonusData.Count; count++)
				{
					GameObject loginBonusObj = Instantiate (loginBonusPrefab) as GameObject;
					loginBonusObj.transform.SetParent (bonusArea.transform);
					loginBonusObj.transform.localScale = Vector3.one;
					loginBonusObj.SetActive (true);
					AwakeBonusData loginBonus = loginBonusObj.GetComponent<AwakeBonusData>();
					loginBonus.Initialize (bonusData[count]);
					bonusDatas.Add (loginBonus);
				}
				
				OnDialogOpenEvent += () =>
				{
					for (int count=0; count < bonusDatas.Count; count++)
					{
						bonusDatas[count].dialogOpen(bonusData[count]);
					}
				};

				OnDialogCloseEvent += () => 
				{
					tweenAlpha.gameObject.SetActive(false);
					ui.ShowLoginBonusDialog(HomeUi.LoginBonusType.MONTHLY);
				};
			}));
		}

		public void onClickClose()
		{
			CloseDialog();
		}

		public string[] getIconPath(List<LoginBonusViewDto> loginBonus)
		{
			List<string> metadatas = new List<string>();
			for(int count=0; count<loginBonus.Count; count++)
			{
				// Only each view's first bonus is considered. LGD and unknown types add no path,
				// and an ITEM missing from master data is skipped by continue, which moves on to
				// the next view.
				switch(loginBonus[count].listBonusDto[0].type)
				{
				case "ITEM":
					MItem temp = MasterDataItem.GetItemData((int)loginBonus[count].listBonusDto[0].id);
					if(temp == null)
					{
						continue;
					}
					metadatas.Add(IconManager.largeIconTextureAssetPath(loginBonus[count].listBonusDto[0].type, temp.iid));
					break;
				case "GEM":
					metadatas.Add(IconManager.largeIconTextureAssetPath(loginBonus[count].listBonusDto[0].type, 0));
					break;
				case "CARD":
					metadatas.Add("assets/sentai/assetbundles/cards/" + loginBonus[count].listBonusDto[0].id + ".png");
					break;
				case "LGD":
					break;
				}
			}
			// Never returns an empty array: when no path was collected, a single empty-string
			// entry is returned instead.
			if(metadatas.Count < 1)
			{
				return new string[]{ string.Empty };
			}
			return metadatas.ToArray();
		}
	}
}
