/*
 * Fills a legendia detail dialog from a user legendia record and forwards its close, upgrade and
 * equip clicks to events the caller assigns. Initialize reloads the record through DeckManager by
 * id and writes name, level, descriptions and mode into whichever text fields are assigned. It
 * lays out one emblem slot per badge-bearing progress entry, then picks the equip label and the
 * visible frame from flags in SceneChangeManager.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Sentai
{
	public class LegendiaStatusDialog : BaseDialogUi
	{
		#region UIに登録するオブジェクト

		[SerializeField]
		private LegendiaModel legendiaModel;

		[SerializeField]
		private Text nameText;

		[SerializeField]
		private EmblemModel emblemModel;

		[SerializeField]
		private Text lvText;

		[SerializeField]
		private Text description;

		[SerializeField]
		private Text eDescription;

		[SerializeField]
		private Text modeText;

		[SerializeField]
		private Text rDescription;

		[SerializeField]
		private EmblemModel[] organizationEmblemModels;

		[SerializeField]
		private Text[] organizationEmblemTexts;

		[SerializeField]
		private Text[] organizationEffectTexts;

		[SerializeField]
		private Button equipButton;
		[SerializeField]
		private Text equipButtonText;

		[SerializeField]
		private GameObject effectFrame;

		[SerializeField]
		private GameObject equipFrame;

		#endregion

		#region イベント登録変数

		// 画面を閉じる時のイベントを登録
		public System.Action OnClickCloseEvent;
		// レベルアップ画面に遷移する時のイベントを登録
		public System.Action OnClickUpgradeEvent;

		public System.Action OnClickEquipEvent;

		#endregion

		#region 本体の変数

		// 選択したレジェンディアを退避
		[SerializeField]
		UserLgdDto selectLegendia;

		private Dictionary<string, object> dict;

		#endregion

		public void Initialize(UserLgdDto lgd)
		{
			// Most displayed fields come from DeckManager's copy, found by the record's id, rather
			// than from the passed object.
			selectLegendia = DeckManager.GetUserLegendiaDataFromId(lgd.tUserLegendia.id);
			if (nameText != null)
			{
				nameText.text = selectLegendia.mLegendia.name;
			}
			if (lvText != null)
			{
				// The level is shown against a fixed cap of 10, for example "Lv3/10".
				lvText.text = "Lv" + selectLegendia.tUserLegendia.level + "/" + 10;
			}
			if (legendiaModel != null)
			{
				legendiaModel.SetLegendia(lgd.mLegendia);
			}
			if (emblemModel != null)
			{
				
				emblemModel.SetEmblem(Character.Color.RED, selectLegendia.mLegendia.sid);
			}
			if (description != null)
			{
				description.text = selectLegendia.mLegendia.description;
			}
			if (rDescription != null)
			{
				rDescription.text = selectLegendia.mLegendia.rDescription;
			}
			if (eDescription != null)
			{
				eDescription.text = selectLegendia.mLegendia.eDescription;
			}
			if (modeText != null)
			{
				modeText.text = LabelAttribute.GetLabel((Stage.Type)selectLegendia.mLegendia.hvStgType);
			}

			// All organization slots are hidden first, so slots filled by a previous call do not
			// stay visible. organizationEffectTexts are only hidden here.
			for (int i = 0; i < organizationEmblemModels.Length; ++i)
			{
				organizationEmblemModels[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < organizationEmblemTexts.Length; ++i)
			{
				organizationEmblemTexts[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < organizationEffectTexts.Length; ++i)
			{
				organizationEffectTexts[i].gameObject.SetActive(false);
			}

			List<Legendia.LegendiaProgress> progresses = LegendiaUtility.GetProgresses(selectLegendia.mLegendia);
			int emblemCnt = 0;
			int nonEmblemCnt = 0;
			for (int i = 0; i < progresses.Count; ++i)
			{
				// A badgeSentaiId of -1 marks an entry without a badge. Each other entry fills the
				// next emblem slot in order, so the number of such entries must not exceed the
				// length of organizationEmblemModels or organizationEmblemTexts.
				if (progresses[i].badgeSentaiId != -1)
				{
					organizationEmblemModels[emblemCnt].gameObject.SetActive(true);
					organizationEmblemModels[emblemCnt].SetEmblem(Character.Color.RED, progresses[i].badgeSentaiId);
					organizationEmblemTexts[emblemCnt].gameObject.SetActive(true);
					organizationEmblemTexts[emblemCnt].text = progresses[i].max.ToString();
					++emblemCnt;
				}
				else
				{
					++nonEmblemCnt;
				}
			}

			// セットボタンの有効化
			equipButton.gameObject.SetActive(SceneChangeManager.AddDeckFlag);
			// The label offers removal when the legendia is already equipped, and setting it
			// otherwise.
			bool isEquip = DeckManager.IsEquipDia(lgd);
			if (isEquip)
			{
				equipButtonText.text = TextManager.GetExternalConstText("LegendiaDeckRemove", "デッキから外す");
			}
			else
			{
				equipButtonText.text = TextManager.GetExternalConstText("LegendiaDeckSet", "セットする");
			}

			// フレームの切り替え
			if (SceneChangeManager.LegendiaCheckSceneType == 1)
			{
				effectFrame.SetActive(true);
				equipFrame.SetActive(false);
			}
			else if (SceneChangeManager.LegendiaCheckSceneType == 2)
			{
				effectFrame.SetActive(false);
				equipFrame.SetActive(true);
			}
			else
			{
				effectFrame.SetActive(false);
				equipFrame.SetActive(false);
			}
		}

		#region 画面を閉じるボタンが押された時に通るメソッド

		/// <summary>
		/// Each click handler invokes its event only if one is assigned, so an unassigned event
		/// makes the click do nothing.
		/// </summary>
		public void OnClickClose()
		{
			if (OnClickCloseEvent != null)
			{
				OnClickCloseEvent();
			}
		}

		#endregion

		#region 画面を上昇ボタンが押された時に通るメソッド

		public void OnClickUpgrade()
		{
			if (OnClickUpgradeEvent != null)
			{
				OnClickUpgradeEvent();
			}
		}

		#endregion

		#region 装着ボタンを押した際の処理

		public void OnClickEquip()
		{
			if (OnClickEquipEvent != null)
			{
				OnClickEquipEvent();
			}
		}

		#endregion
	}
}
