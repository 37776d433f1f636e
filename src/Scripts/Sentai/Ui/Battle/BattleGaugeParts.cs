using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// ボス用のユニットゲージ(画面上部に固定表示するため追従しない)
	/// </summary>
	public class BossGaugeUi : UnitGaugeUi
	{
	}

	/// <summary>
	/// バトル開始のカウントダウン表示
	/// </summary>
	public class CountDownUi : MonoBehaviour
	{
	}

	/// <summary>
	/// レジェンディアアイコンの詳細表示
	/// </summary>
	public class LegendiaIconDetailUi : MonoBehaviour
	{
	}
}
