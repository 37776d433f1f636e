namespace Sentai
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// フェード管理クラス.
	/// </summary>
	public class FadeManager : SingletonMonoBehaviour<FadeManager>
	{
		/// <summary>
		/// フェード用パネル.
		/// </summary>
		[SerializeField]
		private Image fadePanel;

		/// <summary>
		/// アニメータ.
		/// </summary>
		private Animator anim;

		/// <summary>
		/// フェードイン用アニメーション
		/// </summary>
		private static readonly string FadeInAnimation = "FadeIn";
		/// <summary>
		/// フェードアウト用アニメーション
		/// </summary>
		private static readonly string FadeOutAnimation = "FadeOut";

		/// <summary>
		/// フェード中か.
		/// </summary>
		public static bool Fading
		{
			get;
			private set;
		}

		
		/// <summary>
		/// AwakeSingleton.
		/// </summary>
		private void AwakeSingleton()
		{
			anim = GetComponent<Animator> ();
			Fading = false;
			// Speed 0 holds the animator still until FadeIn or FadeOut gives it a speed.
			anim.speed = 0f;
		}
	
	
		/// <summary>
		/// フェードイン
		/// </summary>
		/// <param name="duration">フェードイン時間.</param>
		public static void FadeIn(float duration = 1.0f)
		{
			// The object is activated before the trigger is set, because an animator on an
			// inactive object does not play.
			Instance.gameObject.SetActive(true);
			Fading		= true;
			Animator	instanceAnim = Instance.anim;
			// Speed is 1/duration, so a one-second clip lasts duration seconds. For example, 0.5
			// gives speed 2. The duration must be above zero.
			instanceAnim.speed = (1.0f / duration);
			instanceAnim.SetTrigger ("fadeIn");
		}
		
		/// <summary>
		/// フェードアウト
		/// </summary>
		/// <param name="duration">フェードアウト時間.</param>
		public static void FadeOut(float duration = 1.0f)
		{
			Instance.gameObject.SetActive(true);
			Fading		= true;
			Animator instanceAnim = Instance.anim;
			instanceAnim.speed = (1.0f / duration);
			instanceAnim.SetTrigger ("fadeOut");
		}

		
		/// <summary>
		/// フェードイン開始.
		/// </summary>
		public void OnStartFadeIn()
		{
			Fading = true;
		
            Debug.Log(" ---- OnStartFadeIn");
        }

		/// <summary>
		/// フェードイン終了.
		/// </summary>
        public void OnFinishFadeIn()
		{
            // Called by an animation event at the end of the fade-in clip. It hides the panel and
            // freezes the animator again.
            fadePanel.gameObject.SetActive(false);
			Fading = false;
			anim.speed = 0f;

            Debug.Log(" ---- OnFinishFadeIn");
        }
		
		
		/// <summary>
		/// フェードアウト開始.
		/// </summary>
		private void OnStartFadeOut()
		{
			Fading = true;
		}
		
		/// <summary>
		/// フェードアウト終了.
		/// </summary>
		private void OnFinishFadeOut()
		{
			// Fading stays true until this end-of-clip event fires.
			Fading = false;
			anim.speed = 0f;
		}
		
	}
}
