/*
 * Drives the background, camera and effect animators behind the card reveal, plus an optional run
 * of thunder sounds. StartLotteryAnimation and StartLoopAnimation restart all three animators at
 * the named state, pick the normal or rare effect and apply the stored flat ambient lighting.
 * thunderSwitch arms or disarms thunder for the next animation start, and Update then times the
 * sounds. In a test scene Awake starts the lottery by itself.
 */
using UnityEngine;
using System.Collections;

namespace Sentai
{
	public class GetNewCardBackManager : MonoBehaviour {

		[SerializeField]
		private bool isTestScene;

		[SerializeField]
		private bool isRareTest;

		[SerializeField]
		private Animator backgroundAnimator;

		[SerializeField]
		private Animator cameraAnimator;

		[SerializeField]
		private Animator normalEffectAnimator;

		[SerializeField]
		private Animator rareEffectAnimator;

		[SerializeField]
		private Transform cameraTransform;

		/// <summary>
		/// thunder is the running flag read by Update, while isPlayThunder is the armed setting
		/// copied into it at each animation start.
		/// </summary>
		private bool thunder = false;

		private bool isPlayThunder;

		private float playTime;

		private float weightTime;

		private int thunderCount;

		[SerializeField]
		protected Color ambient = Color.white;

		[SerializeField]
		protected float ambientIntensity = 1.0f;

		public void Awake()
		{
			normalEffectAnimator.gameObject.SetActive (false);
			rareEffectAnimator.gameObject.SetActive (false);

			if (isTestScene) {
				StartLotteryAnimation (!isRareTest);
			}
		}
			
		private void Update()
		{
			if (thunder) {
				float deltaTime = Time.deltaTime;
				// After 1.5 seconds of waiting, each frame adds to playTime and starts playThunder
				// until nine sounds have played. Each coroutine waits for playTime to reach 0.4
				// seconds, then resets it and plays one sound.
				if (weightTime < 1.5f) {
					weightTime += deltaTime;
				} else {
					playTime += deltaTime;
					if (thunderCount < 9) {
						StartCoroutine (playThunder ());	
					} else {
						thunder = false;
					}
				}
			}
		}

		private IEnumerator playThunder()
		{
			while (playTime<0.4f)
			{
				yield return 0;
			}
			playTime = 0;
			AtomSoundManager.PlaySe (SeCue.deck_damage);
			thunderCount++;
			yield break;
		}

		public void thunderSwitch()
		{
			// Disarming also resets weightTime and thunderCount, so the next run starts with the
			// full 1.5-second wait and nine sounds.
			if (isPlayThunder) {
				isPlayThunder = false;
				weightTime = 0;
				thunderCount = 0;
			} else {
				isPlayThunder = true;
			}
		}

		public void StartLotteryAnimation(bool isNormal)
		{
			StartAnimation("Lottery", isNormal);
		}

		public void StartLoopAnimation(bool isNormal)
		{
			StartAnimation("Loop", isNormal);
		}

		private void StartAnimation(string animation, bool isNormal)
		{
			thunder = false;

			RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
			RenderSettings.ambientLight = ambient;
			RenderSettings.ambientIntensity = ambientIntensity;
			normalEffectAnimator.gameObject.SetActive(false);
			rareEffectAnimator.gameObject.SetActive(false);

			// Only the chosen effect animator stays active. All three animators restart at time
			// zero of the named state.
			Animator effectAnimator = isNormal ? normalEffectAnimator : rareEffectAnimator;
			effectAnimator.gameObject.SetActive(true);
			effectAnimator.Play(animation, 0, 0f);
			backgroundAnimator.Play(animation, 0, 0f);
			cameraAnimator.Play(animation, 0, 0f);

			if (isPlayThunder) {
				thunder = true;
			} else {
				thunder = false;
			}

		}

		public bool IsEndAnimation()
		{
			AnimatorStateInfo info = backgroundAnimator.GetCurrentAnimatorStateInfo(0);
			// Reports the end once the background state has played fully (normalizedTime ≥ 1) or
			// is already "Loop". After StartLoopAnimation it therefore returns true at once.
			return (1.0f <= info.normalizedTime || info.shortNameHash == Animator.StringToHash("Loop"));
		}
			
		/// <summary>
		/// Editor menu commands: LoadAmbient copies the scene's ambient light into the fields, and
		/// SaveAmbient writes them back in Flat mode as StartAnimation does.
		/// </summary>
		[ContextMenu("LoadAmbient")]
		private void LoadAmbient()
		{
			ambient = RenderSettings.ambientLight;
			ambientIntensity = RenderSettings.ambientIntensity;
		}

		[ContextMenu("SaveAmbient")]
		private void SaveAmbient()
		{
			RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
			RenderSettings.ambientLight = ambient;
			RenderSettings.ambientIntensity = ambientIntensity;
		}
	}
}
