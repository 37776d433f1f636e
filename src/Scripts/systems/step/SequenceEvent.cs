/*
 * Event-system handler with a pair of coroutine hooks for a sequence's start and end.
 */
using System.Collections;
using UnityEngine.EventSystems;

namespace Sentai
{
	// シーケンシャルイベントトリガーの為のインターフェース
	public interface SequenceEvent : IEventSystemHandler
	{
		IEnumerator OnSequenceStart();
		IEnumerator OnSequenceEnd();
	}
}
