/*
 * Plays one of three attack navigation states from their start and shows a cost. A negative cost
 * hides it. SetColor tints the cost text and every listed image alike.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// カード上のアタックのナビゲーションとコスト
	/// </summary>
	public class NavigationAttack : CustomMonoBehaviour
	{
		[SerializeField]
		private Animator animator;

		[SerializeField]
		private Text costText;

		[SerializeField]
		private Image[] images;

		public readonly string Attack00StateName = "NavigationAttack00";
		public readonly string Attack01StateName = "NavigationAttack01";
		public readonly string Attack02StateName = "NavigationAttack02";

		public int cost { get; private set; }

		public void PlayNavigationAttack00Animation()
		{
			Play(Attack00StateName);
		}

		public void PlayNavigationAttack01Animation()
		{
			Play(Attack01StateName);
		}

		public void PlayNavigationAttack02Animation()
		{
			Play(Attack02StateName);
		}

		private void Play(string stateName)
		{
			// The object is switched on first because an Animator on an inactive object does not
			// play.
			gameObject.SetActive(true);
			// Layer -1 plays the first state with this name, and time 0 restarts it even if it is
			// already playing.
			animator.Play(stateName, -1, 0f);
		}

		/// <summary>負の値ならコストを出さない</summary>
		public void SetCost(int cost)
		{
			this.cost = cost;
			// A negative cost both hides the label and clears it, while the value is still stored
			// in cost, so -1 reads back as -1.
			costText.gameObject.SetActive(0 <= cost);
			costText.text = (0 <= cost) ? cost.ToString() : string.Empty;
		}

		public void SetColor(Color color)
		{
			costText.color = color;
			if (images == null)
			{
				return;
			}
			// A missing image array is tolerated, but each listed entry must be assigned.
			for (int i = 0; i < images.Length; i++)
			{
				images[i].color = color;
			}
		}
	}
}
