/*
 * Cue sheet names are held as Label strings; None, at zero, has an empty label.
 */
using UnityEngine;

namespace Sentai
{
	public enum SeCueSheet
	{
		[Label("")] None, // 計算対象外の無理やりEnum

		[Label("StartupCueSheet")] Startup, // キューシート
		[Label("CommonCueSheet")] Common, // キューシート
		[Label("BattleCueSheet")] Battle, // キューシート
	}
}
