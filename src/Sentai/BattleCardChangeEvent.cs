/*
 * Lets the player choose between a unit's current card and an offered card. The selection UI's
 * callback records the pick and the leftover card, and the coroutine polls each frame until that
 * callback has run. It then re-initialises the unit with the picked card, trashes the other card
 * and waits one second.
 */
using System.Collections;
using System.Collections.Generic;

namespace Sentai {
  public class BattleCardChangeEvent : BattleEvent {
    private BattleCard changeCard;

    public BattleCardChangeEvent(BattleUnit unit, BattleCard card, System.Func<BattleEvent, bool> callback = null) {
      units.Add(unit);
      changeCard = card;
      if (callback != null) {
        base.initCallback += callback;
      }
    }

    protected override IEnumerator EventLoopOverride() {
      List<BattleUnit> playerUnits = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player);
      List<BattleCard> cards = new List<BattleCard>(new BattleCard[] { mainUnit.battleCard, changeCard });
      BattleCard selectCard = null;
      BattleCard dontSelectCard = null;
      bool isSelectCard = false;
      BattleManager.UIControl.cardSelectUi.Init("どちらのカードを使いますか？", cards, delegate(BattleCard card) {
        isSelectCard = true;
        selectCard = card;
        // If the offered card was picked, the unit's current card is discarded. Otherwise the
        // offered card is discarded.
        dontSelectCard = (selectCard == changeCard) ? mainUnit.battleCard : changeCard;
      }, null);
      // Only the selection callback sets this flag, so the event cannot advance until the player
      // picks.
      while (!isSelectCard) {
        yield return 0;
      }
      mainUnit.ChangeInit(selectCard);
      BattleCardManager.ToTrash(dontSelectCard);
      EventTimer timer = CreateTimer(1f, 1f);
      while (!timer.isEnd) {
        yield return 0;
      }
    }

    public override int EventPriority() {
      return 200;
    }

    public override bool IsStackCountEvent() {
      return true;
    }
  }
}
