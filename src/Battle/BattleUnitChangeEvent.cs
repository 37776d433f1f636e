/*
 * Swaps a field player unit for the given card. The player picks a unit from a card list.
 * Cancelling, or picking no match, shows the hand card again and ends the card action with false.
 * On a pick, the card is used as a unit change, and the chosen unit walks back 10 on Z, flashing
 * black and running, for 1 s. The unit is then removed, and this event is replaced by an entry
 * event for the new card.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
public class BattleUnitChangeEvent : BattleEvent
{
	private BattleCard card;

	public BattleUnitChangeEvent(BattleCard card, System.Func<BattleEvent, bool> callback = null)
	{
		this.card = card;
		if (callback != null)
		{
			initCallback += callback;
		}
	}

	protected override System.Collections.IEnumerator EventLoopOverride()
	{
		List<BattleUnit> playerUnits = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player);
		List<BattleCard> cards = playerUnits.ConvertAll((BattleUnit x) => x.battleCard);
		BattleUnit selectUnit = null;
		bool isSelectCard = false;
		BattleManager.UIControl.cardSelectUi.Init("誰と交代しますか？", cards, delegate(BattleCard selectCard)
		{
			isSelectCard = true;
			// Matching is by battleCard reference, so selectUnit stays null when no unit holds the
			// selected card.
			selectUnit = playerUnits.Find((BattleUnit x) => x.battleCard == selectCard);
		}, delegate
		{
			isSelectCard = true;
		});
		while (!isSelectCard)
		{
			yield return 0;
		}
		if (selectUnit == null)
		{
			BattleCardUi cardUi = HandsUi.GetHandsCardUi(card);
			if (cardUi != null)
			{
				cardUi.ShowCard();
			}
			BattleCardManager.EndCardAction(false);
			yield break;
		}
		BattleCardManager.EndCardAction(true);
		BattleCardManager.UseBattleCard(card, BattleCard.ActionType.UNIT_CHANGE);
		Vector3 move = new Vector3(0f, 0f, -10f);
		Vector3 position = selectUnit.transform.position;
		selectUnit.SetBasePosition(position + move, 180f);
		selectUnit.MoveBasePosition(1f, false);
		selectUnit.modelAccessor.color.AddFlashEffect(1f, Color.black, ColorBlender.BlendType.Add);
		selectUnit.modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.Run), 0f);
		BattleEvent.EventTimer timer = CreateTimer(1f, 1f);
		while (!timer.isEnd)
		{
			yield return 0;
		}
		BattleManager.RemoveUnit(selectUnit);
		yield return 0;
		BattleManager.ChangeBattleEvent(this, new BattleEntryEvent(card, true));
		yield return 0;
	}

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
