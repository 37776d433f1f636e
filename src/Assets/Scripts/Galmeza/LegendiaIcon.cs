/*
 * Fills one legendia icon with its name, a model or sprite, an emblem and an equip marker, and
 * reports clicks with its stored UserLgdDto. The MLegendia overload fills the same visuals from
 * master data and clears the stored UserLgdDto.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Sentai
{
	public class LegendiaIcon : CustomMonoBehaviour
	{
		[SerializeField]
		private Image legendiaImage;

		[SerializeField]
		private Text nameText;

		[SerializeField]
		private GameObject equipText;

		[SerializeField]
		private EmblemModel emblemModel;

		[SerializeField]
		private LegendiaModel legendiaModel;

		private UserLgdDto legendia;
		public UserLgdDto Legendia
		{
			get{
				return legendia;
			}
		}

		//クリックイベント
		private Action<UserLgdDto> selectCallback;

		//初期化
		public void Initialize(UserLgdDto lgd, System.Action<UserLgdDto> selectCallback)
		{
			legendia = lgd;

			if (legendia != null) 
			{
				//専用武器名前
				if (nameText != null) {
					nameText.text = legendia.mLegendia.name;
				}
				// A 3D model takes priority and the flat image is then disabled; the sprite is
				// used only when no model exists.
				if (legendiaModel != null) {
					legendiaModel.SetLegendia(lgd.mLegendia);
					legendiaImage.enabled = false;
				} else if (legendiaImage != null) {
					var lgdId = legendia.mLegendia.lgdId;

					//ダイヤパネルのイメージ
					legendiaImage.sprite = LegendiaSpritManager.GetSprite (lgdId);
				}
				if(emblemModel != null){
					emblemModel.SetEmblem(Character.Color.RED, legendia.mLegendia.sid);
				}

				// The equip marker appears only while SceneChangeManager.AddDeckFlag is set and
				// the legendia is equipped.
				if (SceneChangeManager.AddDeckFlag) {
					//装備
					if (equipText != null) {
						var obj = DeckManager.IsEquipDia (lgd);
						equipText.SetActive (obj);
					}
				}else{
					equipText.SetActive (false);
				}
			}
		
			// Stored even when lgd is null, so a click then passes null.
			this.selectCallback = selectCallback;
		}

		public void Initialize(MLegendia lgd)
		{
			legendia = null;

			//ダイア武器名前
			if (nameText != null) {
				nameText.text = lgd.name;
			}

			if (legendiaModel != null) {
				legendiaModel.SetLegendia(lgd);
				legendiaImage.enabled = false;
			} else if (legendiaImage != null) {
				//ダイアパネルのイメージ
				legendiaImage.sprite = LegendiaSpritManager.GetSprite(lgd.lgdId);
			}
			if(emblemModel != null){
				emblemModel.SetEmblem(Character.Color.RED, lgd.sid);
			}
		}

		//名前テキスト表示
		public void DispName(bool enable)
		{
			nameText.gameObject.SetActive (enable);
		}

		//クリックイベント
		public void OnClick()
		{
			if (selectCallback != null)
			{
				// After the MLegendia overload legendia is null, so any earlier callback receives
				// null.
				selectCallback(legendia);
			}
		}
	}
}
