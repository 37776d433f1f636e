/*
 * Loops the "Navi" animator state: it starts from time zero on enable and starts again whenever
 * layer 0 reaches or passes the end of its clip.
 */
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// 表示中ずっと繰り返す案内のアニメーション
	/// </summary>
	public class NaviAnimation : MonoBehaviour
	{
		[SerializeField]
		private Animator animator;

		public readonly string NaviStateName = "Navi";

		void OnEnable()
		{
			animator.Play(NaviStateName, -1, 0f);
		}

		void Update()
		{
			if (1f <= animator.GetCurrentAnimatorStateInfo(0).normalizedTime)
			{
				animator.Play(NaviStateName, -1, 0f);
			}
		}
	}
}
