/*
 * Runs the survival top scene. During scene initialization it loads the survival party if none is
 * set, loads the common sound effects and starts the BGM. While enabled, it maps each
 * SurvivalTopUi button event to a scene change or a dialog. Reward and detail open the same
 * SurvivalDialogUi after re-initializing it with the matching pattern. Back clears the party
 * before leaving, which pairs with the load done on entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
    /// <summary>
    /// [SurvivalTopManager]
    /// サバイバルTOPシーンマネージャー
    /// </summary>
    public class SurvivalTopManager : SingletonMonoBehaviour<SurvivalTopManager>, SceneInitializer
    {
        [SerializeField]
        SurvivalTopUi ui;

        [SerializeField]
        SurvivalDialogUi dialogUi;

        IEnumerator SceneInitializer.Initialize()
        {
            // LoadParty runs only when IsPartyMember returns false, so an existing party is left
            // as it is.
            if (!PartyManager.IsPartyMember())
            {
                PartyManager.LoadParty(PartyManager.PartyType.SUVIVAL, 0);
            }

            AtomSoundManager.LoadSe(SeCueSheet.Common, true);
            SceneChangeManager.PlayBgm(BgmID.BGM_08_48);
            // Nothing is awaited; yield break ends the coroutine once the synchronous setup is
            // done.
            yield break;
        }

        IEnumerator SceneInitializer.OnStart()
        {
            yield break;
        }

        void OnEnable()
        {
            ui.OnClickMapSelectEvent += OnClickMapSelect;
            ui.OnClickEditEvent += OnClickEdit;
            ui.OnClickStartEvent += OnClickStart;
            ui.OnClickRewardEvent += OnClickReward;
            ui.OnClickDetailEvent += OnClickDetail;
            ui.OnClickBackEvent += OnClickBack;
            ui.OnClickShopEvent += OnClickShop;
        }

        void OnDisable()
        {
            ui.OnClickMapSelectEvent -= OnClickMapSelect;
            ui.OnClickEditEvent -= OnClickEdit;
            ui.OnClickStartEvent -= OnClickStart;
            ui.OnClickRewardEvent -= OnClickReward;
            ui.OnClickDetailEvent -= OnClickDetail;
            ui.OnClickBackEvent -= OnClickBack;
            ui.OnClickShopEvent -= OnClickShop;
        }

        void OnClickMapSelect()
        {
            SceneChangeManager.SceneChange(SceneID.SurvivalTop, SceneID.MapSelect);
        }

        void OnClickEdit()
        {
            SceneChangeManager.SceneChange(SceneID.SurvivalTop, SceneID.SurvivalCardView);
        }

        void OnClickStart()
        {
            SceneChangeManager.SceneChange(SceneID.SurvivalTop, SceneID.Survival);
        }

        void OnClickShop()
        {
            // Shop mode and return page are set before the scene change, so they are already in
            // place when the shop scene starts.
            SceneChangeManager.SetShopMode = SceneChangeManager.ShopMode.Survival;
            SceneChangeManager.ShopReturnPage = SceneID.SurvivalTop;
            SceneChangeManager.SceneChange(SceneID.SurvivalTop, SceneID.Shop);
        }

        void OnClickReward()
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            // Initialize runs before the object is activated, so the title and rows are already
            // set when the dialog appears.
            dialogUi.Initialize(SurvivalDialogUi.SurvivalDialogPattern.REWARD);
            dialogUi.gameObject.SetActive(true);
        }

        void OnClickDetail()
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            dialogUi.Initialize(SurvivalDialogUi.SurvivalDialogPattern.DETAIL);
            dialogUi.gameObject.SetActive(true);
        }

        void OnClickBack()
        {
            PartyManager.ClearParty();
            SceneChangeManager.SceneChange(SceneID.SurvivalTop, SceneID.WarsTop);
        }
    }
}
