/*
 * Queues one-time tutorial popups in deck battles. SetTutorial adds an event only if the type is
 * not yet in TutorialManager.flags, and marks it at once, so repeat calls return null. The close
 * callback is kept in a static field shared by all instances, so each successful SetTutorial
 * overwrites the callback any pending event will run. The loop shows the main UI, waits for any
 * open tutorial, shows the message and waits until it closes.
 */
namespace Sentai
{
public class BattleTutorialEvent : BattleEvent
{
	private TutorialManager.TutorialType type;

	private static System.Action closeCallback = null;

	protected BattleTutorialEvent(TutorialManager.TutorialType type)
	{
		this.type = type;
	}

	public static BattleTutorialEvent SetTutorial(TutorialManager.TutorialType type, System.Action callback = null, bool isAsync = false)
	{
		BattleTutorialEvent battleTutorialEvent = null;
		if (!TutorialManager.flags.Contains(type) && BattleStageManager.IsDeckBattle())
		{
			battleTutorialEvent = new BattleTutorialEvent(type);
			BattleManager.AddBattleEvent(battleTutorialEvent, isAsync);
			TutorialManager.flags.Add(type);
			closeCallback = callback;
		}
		return battleTutorialEvent;
	}

	protected override System.Collections.IEnumerator EventLoopOverride()
	{
		BattleManager.UIControl.SetDisplayGaugeUi(true);
		BattleManager.UIControl.SetDisplayMainUi(true);
		bool isClose = false;
		TutorialManager.flags.Add(type);
		while (TutorialUi.IsActive())
		{
			yield return 0;
		}
		TutorialUi.Init(TutorialManager.GetTutorialMessage(type), delegate
		{
			isClose = true;
		});
		while (!isClose)
		{
			yield return 0;
		}
		if (closeCallback != null)
		{
			closeCallback();
		}
		yield return 0;
	}

	public override int EventPriority()
	{
		return 10;
	}
}
}
