/*
 * Runs the legendia check scene. Initialization loads two tutorial bundles, sets up the tab UI and
 * the filtered list, and reopens the status dialog for SceneChangeManager.SelectLegendiaId when it
 * is nonzero. OnEnable and OnDisable pair up the subscriptions to UI, dialog and list events. The
 * tab type and the chosen legendia id live in SceneChangeManager, so they survive scene changes
 * and are read back by the UI, the list filter and the equip handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Sentai
{
	public class LegendiaCheckManager : SingletonMonoBehaviour<LegendiaCheckManager>, SceneInitializer
	{
		#region member variable

		[SerializeField]
		private LegendiaCheckUI ui;

		[SerializeField]
		private LegendiaCheckBrowse diaCheckBrowse;

		[SerializeField]
		private LegendiaStatusDialog legendiaStatusDialog;

		private UserLgdDto selectMLegendia;

		private bool backKeyStart = false;
		#endregion member variable

		IEnumerator SceneInitializer.Initialize()
		{
			// チュートリアルデータ読み込み
			var pathList = new List<string>();
			pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.tutorial, "tutorial_19"));
			pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.tutorial, "tutorial_20"));

			yield return StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray()));

			// Back-key handling stays off until OnStart, so the key cannot leave the scene while
			// it is still initializing.
			backKeyStart = false;
			//ui取得
			ui.Initialize();

			//ダイア一覧初期化
			diaCheckBrowse.Load();

			if (SceneChangeManager.SelectLegendiaId != 0) {
				var dia = DeckManager.GetLegendia(SceneChangeManager.SelectLegendiaId);

				legendiaStatusDialog.Initialize(dia);
				legendiaStatusDialog.OpenDialog();
			}

			AtomSoundManager.LoadSe (SeCueSheet.Common, true);

			yield break;
		}

		IEnumerator SceneInitializer.OnStart()
		{
			backKeyStart = true;
			yield break;
		}
		private void Update()
		{
		}
			
		/// <summary>
		/// Makes the back key edge-triggered: OnClickBack runs once per press, not on every frame
		/// the key is held.
		/// </summary>
		private bool isPushBackKey = false;
		private void BackKeyInput()
		{
			if (!backKeyStart) {
				return;
			}
			if (SystemDialog.IsOpen) {
				return;
			}
			if(Input.GetKey(KeyCode.Escape))
			{
				if(!isPushBackKey){
					//Back
					OnClickBack();
					isPushBackKey = true;
				}
			}else{
				isPushBackKey = false;
			}
		}

		private void OnEnable()
		{
			ui.OnClickBackEvent += OnClickBack;
			ui.OnClickTabEvent += OnClickTab;

			legendiaStatusDialog.OnClickCloseEvent += OnClickBack;
			legendiaStatusDialog.OnClickEquipEvent += OnClickEquip;

			diaCheckBrowse.OnClicLegendiaIconEvent += OnClickDiaStatus;
		}

		private void OnDisable()
		{
			ui.OnClickBackEvent -= OnClickBack;
			ui.OnClickTabEvent -= OnClickTab;

			legendiaStatusDialog.OnClickCloseEvent -= OnClickBack;
			legendiaStatusDialog.OnClickEquipEvent -= OnClickEquip;

			diaCheckBrowse.OnClicLegendiaIconEvent -= OnClickDiaStatus;
		}

		//戻る
		private void OnClickBack()
		{
			//戻る
			if(legendiaStatusDialog.IsOpen){
				// With the dialog open, back only closes it; otherwise the scene returns to
				// SceneChangeManager.LegendiaCheckReturnScene.
				legendiaStatusDialog.CloseDialog();
			}else{
				SceneChangeManager.SceneChange(SceneID.LegendiaCheck, SceneChangeManager.LegendiaCheckReturnScene);
			}

			AtomSoundManager.PlaySe (SeCue.button_cancel);
		}

		//タブ
		private void OnClickTab(int type)
		{
			AtomSoundManager.PlaySe (SeCue.button_touch);
			// Stored before rebuilding because ui.Initialize and diaCheckBrowse.Load both read
			// this type to pick the active tab and the filter.
			SceneChangeManager.LegendiaCheckSceneType = type;
			ui.Initialize ();
			diaCheckBrowse.Load();
		}

		//ダイアステータスWindow表示
		private void OnClickDiaStatus(UserLgdDto lgd)
		{
			AtomSoundManager.PlaySe (SeCue.button_touch);
			// Saved so OnClickEquip and a later scene initialization can look the legendia up
			// again.
			SceneChangeManager.SelectLegendiaId = lgd.tUserLegendia.lgdId;
			legendiaStatusDialog.Initialize(lgd);
			legendiaStatusDialog.OpenDialog();
		}

		private void OnClickEquip()
		{
			AtomSoundManager.PlaySe (SeCue.button_touch);
			var lgd = DeckManager.GetLegendia(SceneChangeManager.SelectLegendiaId);
			if (lgd == null) {
				return;
			}

			// Acts as a toggle: an unequipped legendia goes in as SetLegendia's first argument and
			// an equipped one as its second, with EquipComplate as the callback.
			if (!DeckManager.IsEquipDia (lgd)) {
				DeckManager.SetLegendia (lgd, null, EquipComplate);
			} else {
				DeckManager.SetLegendia (null, lgd, EquipComplate);
			}
		}

		private void OnClickDeEquip()
		{
			AtomSoundManager.PlaySe (SeCue.button_touch);
			var lgd = DeckManager.GetLegendia(SceneChangeManager.SelectLegendiaId);
			if (lgd == null) {
				return;
			}
			if (DeckManager.IsEquipDia (lgd)) {
				DeckManager.SetLegendia (null, lgd, EquipComplate);
			} 
		}
			
		public void EquipComplate()
		{
			// Reloads the list so the equip markers reflect the new deck.
			diaCheckBrowse.Load ();
			legendiaStatusDialog.CloseDialog ();

			if(legendiaStatusDialog.IsOpen){
				legendiaStatusDialog.CloseDialog();
			}else{
				SceneChangeManager.SceneChange(SceneID.LegendiaCheck, SceneChangeManager.LegendiaCheckReturnScene);
			}

			var lgd = DeckManager.GetLegendia(SceneChangeManager.SelectLegendiaId);
			if (lgd == null) {
				return;
			}
		}
	}
}
