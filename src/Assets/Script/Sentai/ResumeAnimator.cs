/*
 * Records the base-layer Animator state every frame and replays it when the object is enabled
 * again, so the animation continues from its last position.
 */
using UnityEngine;

namespace Sentai
{
	public class ResumeAnimator : CustomMonoBehaviour
	{
		[SerializeField]
		UnityEngine.Animator	anim;

		/// <summary>
		/// Stays false until the first LateUpdate, so the first OnEnable does not call Play.
		/// </summary>
		bool					isResume= false;
		int						stateHash = 0;
		float					normalizeTime = 0.0f;


		//------------------------------------------------------------------------------------
		void OnEnable()
		{
			Debug.Log ("OnEnable");
			if (isResume) {
				// A saved time of 1.5 on a looping state, for example, restarts playback halfway
				// through its second loop.
				anim.Play (stateHash, 0, normalizeTime);
				isResume = false;
			}
		}

		//------------------------------------------------------------------------------------
		void LateUpdate()
		{
			// Animatorのステートを取り出し
			AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);	// 0 : Base Layerの情報を取り出し

			// 現在のステートのハッシュ値と正規化された再生時間を取り出しておく
			stateHash = state.shortNameHash;
			normalizeTime = state.normalizedTime;

			// The flag is set on every frame, so any later OnEnable resumes.
			isResume = true;
		}
	}
}
