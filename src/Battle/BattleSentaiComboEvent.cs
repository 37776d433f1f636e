/*
 * Plays the whole sentai combo sequence for the player units and then hands off to the finishing
 * attack. It picks a leader, records combo use and plays the start pose, flash and slide logo.
 * When enough members are present, it adds an extended three-burst explosion sequence. A scripted
 * camera zoom and zoom logo follow, then victory mode starts and a nested legend memory event
 * runs. After medals are shown, it nests either a special combo skill taken from a
 * CHANGE_COMBO_SKILL legend effect or the standard rengeki attack. It ends victory mode after that
 * attack and restores the UI.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
public class BattleSentaiComboEvent : BattleEvent
{
	private const float TOTAL_EVENT_TIME = 4f;

	private BattleCard card;

	private BattleUnit leader;

	private int sentaiId;

	private bool isSpecial;

	protected bool isSentaiChangeWait;

	public BattleSentaiComboEvent()
	{
	}

	/// <summary>
	/// Only a sentai change event connects, clearing isSentaiChangeWait, which the loop sets to
	/// true near its start.
	/// </summary>
	public override bool EventConnection(BattleEvent connectEvent)
	{
		if (connectEvent is BattleSentaiChangeEvent)
		{
			isSentaiChangeWait = false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Spawns one color explosion per unit, tinted with the character's color. Each is placed 4
	/// back along Z and pushed out by half the unit's own X, so a unit at x = 2 gets its effect at
	/// x = 3. When a list is passed, the effects are added to it so the caller can despawn them.
	/// </summary>
	protected void CreateColorExplosions(List<BattleUnit> units, List<EffectPlayer> effects = null)
	{
		int count = units.Count;
		for (int i = 0; i < count; i++)
		{
			EffectPlayer effectPlayer = EffectManager.CreateEffect(Effect.eff_color_explosion, units[i].transform.position + new Vector3(units[i].transform.position.x * 0.5f, 0f, -4f), Quaternion.identity);
			effectPlayer.SetColor((Character.Color)units[i].card.mCharacter.color);
			if (effects != null)
			{
				effects.Add(effectPlayer);
			}
		}
	}

	protected override System.Collections.IEnumerator EventLoopOverride()
	{
		List<BattleUnit> sentaiComboUnits = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player);
		leader = null;
		int max = sentaiComboUnits.Count;
		// The last RED unit found becomes leader. With none, the middle unit is used, e.g. index 2
		// of 5 units or index 2 of 4, so at least one player unit is required.
		for (int i = 0; i < max; i++)
		{
			if (sentaiComboUnits[i].card.mCharacter.color == (int)Character.Color.RED)
			{
				leader = sentaiComboUnits[i];
			}
		}
		if (leader == null)
		{
			leader = sentaiComboUnits[sentaiComboUnits.Count / 2];
		}
		// Later steps of this loop and the medal animation read units, the base event's list,
		// rather than the local list.
		units.AddRange(sentaiComboUnits);
		sentaiId = leader.card.mSentai.sid;
		isSentaiChangeWait = true;
		BattleRecordManager.Save<int>("USE_VCOMBO", 1, 0);
		BattleRecordManager.Save<int>("USE_VCOMBO_SENTAI_" + BattleManager.FieldMasterSentai.sid, 1, 0);
		leader.modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.SentaiComboStart), 0f);
		BattleEvent.EventTimer timer = CreateTimer(1f, 1f);
		while (!timer.isEnd)
		{
			yield return 0;
		}
		Vector3 zoomPosition = new Vector3(0f, 2f, 2.5f);
		Vector3 zoomPositionNew = new Vector3(0f, 1.5f, 0.25f);
		Vector3 zoomRotation = new Vector3(5f, 180f, 0f);
		Vector3 zoomRotationNew = new Vector3(0f, 180f, 0f);
		int baseMemberCount = 0;
		max = units.Count;
		for (int i = 0; i < max; i++)
		{
			baseMemberCount += units[i].card.mCharacter.scMemberFlag;
		}
		// Full direction requires the members' summed scMemberFlag to reach the field sentai's
		// possibleQuantity. For example, five flagged members against a quantity of 5 pass, and
		// four do not.
		bool isFullDirection = baseMemberCount >= BattleManager.FieldMasterSentai.possibleQuantity;
		bool wait = true;
		// The flash callback hides the UI, sets the camera, starts every unit's single pose and
		// chains the slide logo, whose completion clears wait. The loop below therefore waits for
		// the whole chain.
		BattleManager.UIControl.sentaiComboUi.PlayComboFlashAnimation(0.2f, delegate
		{
			BattleManager.UIControl.SetDisplayMainUi(false);
			BattleManager.UIControl.SetDisplayGaugeUi(false);
			if (isFullDirection)
			{
				BattleManager.CameraControl.SetFixedCamera();
				BattleManager.CameraControl.SetFixedCameraTransform(new Vector3(-2.5f, 1f, -0.5f), Quaternion.Euler(357f, 155f, 0f));
			}
			else
			{
				BattleManager.CameraControl.SetFixedCameraTransform(zoomPosition, Quaternion.Euler(zoomRotation));
			}
			max = units.Count;
			for (int j = 0; j < max; j++)
			{
				units[j].modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.SentaiComboSingle), 0f);
			}
			BattleManager.UIControl.sentaiComboUi.PlaySlideLogoAnimation(0.6f, sentaiId, false, delegate
			{
				wait = false;
			});
		});
		while (wait)
		{
			yield return 0;
		}
		// Three bursts follow. The first two are tracked and despawned after 0.7 s each, with the
		// fixed camera moved to the mirrored side in between. The third uses double shake
		// amplitude and is not tracked.
		if (isFullDirection)
		{
			List<EffectPlayer> effects = new List<EffectPlayer>();
			BattleManager.CameraControl.shake.Shake(0.025f, 0.00125f, 0f);
			AtomSoundManager.PlaySe(SeCue.battle_bomL);
			CreateColorExplosions(units, effects);
			timer = CreateTimer(0.7f, 1f);
			while (!timer.isEnd)
			{
				yield return 0;
			}
			int effectMax = effects.Count;
			for (int i = 0; i < effectMax; i++)
			{
				effects[i].Despawn();
			}
			effects.Clear();
			BattleManager.CameraControl.shake.Shake(0.025f, 0.00125f, 0f);
			AtomSoundManager.PlaySe(SeCue.battle_bomL);
			CreateColorExplosions(units, effects);
			int unitMax = units.Count;
			for (int i = 0; i < unitMax; i++)
			{
				units[i].modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.SentaiComboSingle), 0.2f);
			}
			BattleManager.CameraControl.SetFixedCameraTransform(new Vector3(2.5f, 1f, -0.5f), Quaternion.Euler(357f, -155f, 0f));
			timer = CreateTimer(0.7f, 1f);
			while (!timer.isEnd)
			{
				yield return 0;
			}
			effectMax = effects.Count;
			for (int i = 0; i < effectMax; i++)
			{
				effects[i].Despawn();
			}
			effects.Clear();
			BattleManager.CameraControl.shake.Shake(0.05f, 0.00125f, 0f);
			AtomSoundManager.PlaySe(SeCue.battle_bomL);
			CreateColorExplosions(units);
			unitMax = units.Count;
			for (int i = 0; i < unitMax; i++)
			{
				units[i].modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.SentaiComboSingle), 0f);
			}
		}
		BattleEventCamera.StartCameraAnimation(BattleEventCamera.CA_SENTAI_COMBO_ZOOM, null, null, 0.5f);
		// The zoom is advanced by world delta time, and the loop ends once UpdateCameraAnimation
		// returns true.
		while (!BattleEventCamera.UpdateCameraAnimation(BattleTimeControl.WorldDeltaTime))
		{
			yield return 0;
		}
		BattleManager.UIControl.sentaiComboUi.PlayZoomLogoAnimation(0.6f, sentaiId, delegate
		{
			UIManager.UiSsCameraRootCanvas.worldCamera = UIManager.DefaultRenderCamera;
			UIManager.UiSsCameraRootCanvas.planeDistance = 100f;
		});
		timer = CreateTimer(2.5f, 1f);
		while (!timer.isEnd)
		{
			yield return 0;
		}
		BattleManager.UIControl.sentaiComboUi.RemoveZoomLogo();
		// Victory mode and the looping wait SE start before the legend memory event is nested. The
		// SE is stopped only after the finishing attack.
		BattleLegendMemoryEvent legendMemoryEvent = new BattleLegendMemoryEvent();
		BattleComboManager.VictoryModeStart();
		AtomSoundManager.PlayLoopSe(SeCue.battle_vsswait);
		NestEvent(legendMemoryEvent);
		while (!legendMemoryEvent.IsLoopEnd())
		{
			yield return 0;
		}
		BattleManager.UIControl.PlaySentaiComboMedalAnimation(units);
		BattleManager.UIControl.SetDisplayMainUi(true);
		BattleManager.CameraControl.ResetDefaultCamera();
		max = units.Count;
		for (int i = 0; i < max; i++)
		{
			units[i].ResetIdleMotion(0f);
		}
		timer = CreateTimer(2f, 1f);
		while (!timer.isEnd)
		{
			yield return 0;
		}
		List<MLegendiaEffect> mlEffects = LegendiaManager.GetEffects(Legendia.Effect.CHANGE_COMBO_SKILL, null);
		// Only the first CHANGE_COMBO_SKILL effect is used. All three args must parse as integers
		// (skillId, wmId, attr), and any parse failure falls back to the standard attack.
		MLegendiaEffect mlEffect = (mlEffects.Count <= 0) ? null : mlEffects[0];
		isSpecial = false;
		int skillId = 0;
		int wmId = 0;
		int attr = 0;
		if (mlEffect != null)
		{
			isSpecial = true;
			if (!int.TryParse(mlEffect.effectArg1, out skillId))
			{
				isSpecial = false;
			}
			if (!int.TryParse(mlEffect.effectArg2, out wmId))
			{
				isSpecial = false;
			}
			if (!int.TryParse(mlEffect.effectArg3, out attr))
			{
				isSpecial = false;
			}
		}
		BattleManager.UIControl.SetDisplayMainUi(false);
		if (isSpecial)
		{
			// Every unit except the leader is passed as a sub unit of the leader's special skill.
			List<BattleUnit> subUnits = units.FindAll((BattleUnit x) => x != leader);
			BattleActionEvent newEvent2 = leader.CreateActionBattleEvent(BattleActionEvent.ActionEventSkillType.ComboSpecial, skillId, wmId, 0, (Weapon.Attribute)attr, false, null, subUnits);
			BattleManager.CameraControl.Crossfade(0.6f);
			NestEvent(newEvent2);
			while (!newEvent2.IsLoopEnd())
			{
				yield return 0;
			}
			BattleComboManager.VictoryModeEnd(string.Empty);
		}
		else
		{
			BattleActionEvent newEvent2 = BattleUnit.CreateSCRengekiBattleEvent(leader, units);
			BattleManager.CameraControl.Crossfade(0.6f);
			// The special background is used only for the standard attack and is set back to base
			// after it.
			BattleManager.SetBackgroundType(BattleManager.BackgroundType.Special);
			NestEvent(newEvent2);
			while (!newEvent2.IsLoopEnd())
			{
				yield return 0;
			}
			BattleComboManager.VictoryModeEnd(string.Empty);
			BattleManager.SetBackgroundType(BattleManager.BackgroundType.Base);
		}
		AtomSoundManager.StopLoopSe(SeCue.battle_vsswait);
		BattleManager.CameraControl.ResetDefaultCamera();
		BattleManager.UIControl.SetDisplayMainUi(true);
		BattleManager.UIControl.SetDisplayGaugeUi(true);
		// Outside the BATTLE sequence, the main and gauge UI just shown are hidden again. Inside
		// it, a pinch-mode message appears and card dealing and the sentai change button are
		// re-enabled.
		if (SequenceManager.GetCurrentSequenceType() == SequenceManager.SequenceType.BATTLE)
		{
			BattleManager.UIControl.pinchModeUi.SetActive(true, "力を使い果たした！\n戦隊チェンジだ！");
			HandsUi.EnableDealCard(true, "SentaiCombo");
			BattleManager.UIControl.SetEnableSentaiChangeButton(true);
		}
		else
		{
			BattleManager.UIControl.SetDisplayGaugeUi(false);
			BattleManager.UIControl.SetDisplayMainUi(false);
		}
	}

	public override int EventPriority()
	{
		return 300;
	}
}
}
