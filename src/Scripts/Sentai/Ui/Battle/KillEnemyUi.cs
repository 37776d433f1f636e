/*
 * Shows defeated enemies out of the stage's total enemy count. It polls the battle record every
 * frame and rewrites the text only when the count changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 倒した敵の数の表示
	/// </summary>
	public class KillEnemyUi : CustomMonoBehaviour
	{
		[SerializeField]
		private GameObject killEnemyRoot;

		[SerializeField]
		private Text killNumText;

		public int killNum { get; private set; }

		public void Init()
		{
			// No count can equal -1, so the first update always writes the text.
			killNum = -1;
			UpdateKillNum();
		}

		public void SetEnableKillEnemyUi(bool enable)
		{
			killEnemyRoot.SetActive(enable);
		}

		void Update()
		{
			UpdateKillNum();
		}

		private void UpdateKillNum()
		{
			// 倒した敵はバトル記録に残っている
			string ids = BattleRecordManager.Load("DOWN_ENEMY_IDS", string.Empty);
			// Counts comma-separated ids: "3,7,9" gives 3, and an empty or missing record gives 0.
			int num = string.IsNullOrEmpty(ids) ? 0 : ids.Split(',').Length;
			if (num != killNum)
			{
				killNum = num;
				killNumText.text = string.Format("{0}/{1}", killNum, BattleStageManager.GetAllEnemy().Count);
			}
		}
	}
}
