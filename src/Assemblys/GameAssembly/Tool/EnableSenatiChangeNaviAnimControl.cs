/*
 * Keeps every copy of one looping arrow animation in step. The first instance to find the static
 * animator null claims it with its own Animator. Only that owner records the playback position in
 * LateUpdate. Each instance starts from that position, and all of them restart together once the
 * owner finishes a cycle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public class EnableSenatiChangeNaviAnimControl : CustomMonoBehaviour
	{
		public static Animator animator;
		private static float time = 0;
		private static bool	isStart;
		private	Animator myAnimator;
        public Animator MyAnimator { get { return myAnimator; } }

		[SerializeField]
		private Image logoImage;

		private void Start()
		{
			if(animator == null)
			{
				animator = GetComponent<Animator>();
			}

			myAnimator = GetComponent<Animator>();
			
			myAnimator.Play("NavigationSentaiChangeArrowDetailCard",0,time);

		}

		private void Update()
		{
			if(animator == null)
			{
				animator = GetComponent<Animator>();
			}

			if(isStart)
			{
				myAnimator.Play("NavigationSentaiChangeArrowDetailCard",0,0);
				
			}
			
		}

		private void LateUpdate()
		{
			if(animator == myAnimator)
			{
				AnimatorStateInfo currentInfo = animator.GetCurrentAnimatorStateInfo(0);
				
				time = currentInfo.normalizedTime;

				// normalizedTime reaches 1 at the end of one pass. isStart then stays true for the
				// next Update of every instance, so all of them replay from 0 in the same frame.
				if(1f <= time)
				{
					time = 0;
					isStart = true;
				}	
				else
				{
					isStart = false;	
				}

			}
		}

		private void OnDisable()
		{
			if(animator == myAnimator)
			{
				animator = null;
			}
		}

		public void ChanageLogoSprite(Sprite sprite)
		{		
			logoImage.sprite = sprite;
		}
	}
}
