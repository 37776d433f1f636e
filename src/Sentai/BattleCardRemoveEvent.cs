/*
 * When built with isWait true, waits 1.2 seconds on a timer. Otherwise it ends after one frame,
 * reporting priority 100 and counting toward the event stack.
 */
using System.Collections;
using System.Collections.Generic;

namespace Sentai {

  public class BattleCardRemoveEvent : BattleEvent {

    private bool isWait;

    public BattleCardRemoveEvent(bool isWait) {
      this.isWait = isWait;
    }

    protected override IEnumerator EventLoopOverride() {

      if (isWait) {
        EventTimer timer = CreateTimer(1.2f, 1f);
        while (!timer.isEnd) {
          yield return 0;
        }
      }

      yield return 0;
    }

    public override int EventPriority() {
      return 100;
    }

    public override bool IsStackCountEvent() {
      return true;
    }
  }
}
