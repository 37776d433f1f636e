/*
 * Plays the combo formation sequence for the field master team. It hides the main and gauge UI,
 * puts each player unit into the combo pose, and plays a camera shake, sound, effect and zoom
 * camera animation. It then shows the team logo, calls BattleComboManager.CorrectMember and holds
 * for 1.5 s. Afterwards units return to idle, the logo is removed, camera and UI are restored, and
 * the member-point animation plays. EntryUnit is a per-unit entry coroutine with the same body as
 * BattleEntryEvent's.
 */
using System.Collections.Generic;

namespace Sentai
{
    public class BattleCorrectMemberEvent : BattleEvent
    {
        private const float ENTRY_TIME = 0.5f;
        private const float SERIF_TIME = 0.5f;
        private const float END_WAIT_TIME = 1f;
        private bool isCounterCheck = false;
        private bool isCameraAnimation = false;
        private bool canChain;
        private bool isNextChain = false;
        private bool isChainEntry = false;
        private List<BattleCard> cards = new List<BattleCard>();
        private List<System.Collections.IEnumerator> entryEvents = new List<System.Collections.IEnumerator>();

        public BattleCorrectMemberEvent()
        {

        }

        protected override System.Collections.IEnumerator EventLoopOverride()
        {
            BattleManager.UIControl.SetDisplayMainUi(false);
            BattleManager.UIControl.SetDisplayGaugeUi(false);
            int sentaiId = BattleManager.FieldMasterSentai.sid;
            List<BattleUnit> unitList = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player);
            int count = unitList.Count;
            for (int i = 0; i < count; i++)
            {
                unitList[i].modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.SentaiComboSingle), 0f);
            }
            BattleManager.CameraControl.shake.Shake(0.05f, 0.00125f, 0f);
            AtomSoundManager.PlaySe(SeCue.battle_bomL);
            EffectManager.CreateEffect(Effect.eff_firewall, new UnityEngine.Vector3(0f, 0f, -5f), UnityEngine.Quaternion.identity);
            BattleEventCamera.StartCameraAnimation(BattleEventCamera.CA_SENTAI_COMBO_ZOOM, null, null, 0.5f);

            // The camera animation is stepped by hand with world delta time each frame until
            // UpdateCameraAnimation returns true.
            while (!BattleEventCamera.UpdateCameraAnimation(BattleTimeControl.WorldDeltaTime))
            {
                yield return 0;
            }

            // The callback points the screen-space camera canvas at the default render camera with
            // a plane distance of 100 and plays the telop sound.
            BattleManager.UIControl.sentaiComboUi.PlayZoomLogoAnimation(0.6f, sentaiId, () =>
            {
                UIManager.UiSsCameraRootCanvas.worldCamera = UIManager.DefaultRenderCamera;
                UIManager.UiSsCameraRootCanvas.planeDistance = 100f;

                AtomSoundManager.PlaySe(SeCue.battle_telop);
            });
            BattleComboManager.CorrectMember();
            // This hold is counted in world time by the base EventLoop, so 1.5 s follows
            // BattleTimeControl speed.
            EventTimer timer = CreateTimer(1.5f, 1f);
            while (!timer.isEnd)
            {
                yield return 0;
            }
            unitList = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player);
            int max = unitList.Count;
            for (int j = 0; j < max; j++)
            {
                unitList[j].ResetIdleMotion(0f);
            }
            BattleManager.UIControl.sentaiComboUi.RemoveZoomLogo();
            BattleManager.CameraControl.ResetDefaultCamera();
            BattleManager.UIControl.SetDisplayMainUi(true);
            BattleManager.UIControl.SetDisplayGaugeUi(true);
            BattleManager.UIControl.PlayGetCorrectMemberPointAnimation(1);
        }

        protected System.Collections.IEnumerator EntryUnit(BattleUnit unit, float wait)
        {
            // The wait argument delays only this unit's start, which lets several entries run
            // staggered side by side.
            EventTimer timer = CreateTimer(wait, 1f);
            while (!timer.isEnd)
            {
                yield return 0;
            }
            // The card effect appears at the main unit's base position (units[0]), while the flash
            // below appears at the entering unit itself.
            EffectManager.CreateEffect(Effect.eff_entry_card, mainUnit.basePosition, UnityEngine.Quaternion.identity);
            timer = CreateTimer(0.5f, 1f);
            while (!timer.isEnd)
            {
                yield return 0;
            }
            EffectManager.CreateEffect(Effect.eff_entry_flash, unit.transform.position, UnityEngine.Quaternion.identity);
            unit.modelAccessor.SetDisplay(true);
            unit.modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.Nanori), 0f);
            unit.modelAccessor.emission.AddFlashEffect(0.5f, UnityEngine.Color.white, ColorBlender.BlendType.Add);
            unit.modelAccessor.UpdateColor(0f);
            unit.UpdateModeState();

            // One frame passes after the model is shown before the deck heals by 3% of max HP,
            // truncated to an int: max HP 1000 heals 30, and max HP 20 heals 0.
            yield return 0;
            BattleManager.SetHealDeckHp((int)(BattleManager.DeckMaxHp * 0.03f));

            timer = CreateTimer(0.5f, 1f);
            while (!timer.isEnd)
            {
                yield return 0;
            }
            // The fallback line is the card name cut at the first ASCII or full-width opening
            // parenthesis, plus "!", so "Red (Ver2)" becomes "Red !". A parenthesis at index 0 is
            // kept because the check is > 0. The fallback is used when the entry line is empty or
            // the random draw is below 1.
            string serif = Serif.getSerif(unit.card.mCard.chid, Serif.Type.ENTRY);
            if (serif.Equals(string.Empty) || (UnityEngine.Random.Range(0f, 1f) < 1f))
            {
                string name = unit.card.mCard.name;
                if (name.IndexOf("(") > 0)
                {
                    name = name.Remove(name.IndexOf("("));
                }
                else if (name.IndexOf("（") > 0)
                {
                    name = name.Remove(name.IndexOf("（"));
                }
                serif = name + "!";
            }
            BattleManager.UIControl.CreateSerifText(unit.transform, new UnityEngine.Vector3(0f, 2f, 0f), serif, new UnityEngine.Color(0.5f, 0.96f, 1f), 0f, 1f, 1f, 0f, false);
            timer = CreateTimer(1f, 1f);
            while (!timer.isEnd)
            {
                yield return 0;
            }
            yield return 0;
            unit.ResetIdleMotion(0f);
            yield break;
        }

        /// <summary>
        /// Returns 200, above the base default of 100; BattleEnemyEntryEvent returns 400.
        /// </summary>
        public override int EventPriority()
        {
            return 200;
        }

        public override bool IsStackCountEvent()
        {
            return true;
        }
    }
}
