/*
 * Finishes a battle phase by running the optional end callback and, unless combo change mode is
 * active, ending victory mode. When a sentai change event connects, this event calls SetExtinction
 * on it, so that change removes units without playing their exit animation.
 */
namespace Sentai
{
	public class BattleExtinctionEvent : BattleEvent
	{
		protected bool isSentaiChangeWait;
		protected int unitNum;
		private System.Action endEventCallback;

		public BattleExtinctionEvent(System.Action endEventCallback = (System.Action)null)
		{
			this.endEventCallback = endEventCallback;
		}

		public override bool EventConnection(BattleEvent connectEvent)
		{
			// Only a sentai change event is accepted. Any other event type is rejected with false.
			if (connectEvent is BattleSentaiChangeEvent)
			{
				BattleSentaiChangeEvent battleSentaiChangeEvent = connectEvent as BattleSentaiChangeEvent;
				battleSentaiChangeEvent.SetExtinction();
				isSentaiChangeWait = false;
				return true;
			}
			return false;
		}

		protected override System.Collections.IEnumerator EventLoopOverride()
		{
			if (endEventCallback != null)
			{
				endEventCallback();
			}
			if (!BattleComboManager.isChangeMode)
			{
				BattleComboManager.VictoryModeEnd(string.Empty);
			}
			yield return 0;
		}

		public override int EventPriority()
		{
			return 500;
		}
	}
}
