/*
 * Displays the chain-attack count text with an optional colour-combo marker, plus a row of emblems
 * showing the card name at each chain position. Emblems are kept in a sorted dictionary keyed by
 * position and reused when the same position is played again. FinishAttackChain destroys them all,
 * resets the count and hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 連携攻撃の「○連携」表示と、連携したカードの記章
	/// </summary>
	public class ChainReactionTextUi : CustomMonoBehaviour
	{
		[SerializeField]
		private Text chainText;

		[SerializeField]
		private GameObject colorComboObject;

		[SerializeField]
		private Transform emblemRoot;

		[SerializeField]
		private Text emblemPrefab;

		[SerializeField]
		private Animator animator;

		public readonly string ChainStateName = "AttackChain";
		public readonly string RemoveStateName = "AttackChainRemove";

		/// <summary>連携の順番ごとの記章</summary>
		private SortedDictionary<int, Text> emblems = new SortedDictionary<int, Text>();

		public int chainCount { get; private set; }

		public void PlayAttackChainAnimation(int chainCount, bool isColorCombo)
		{
			this.chainCount = chainCount;
			gameObject.SetActive(true);
			chainText.text = chainCount + "連携";
			colorComboObject.SetActive(isColorCombo);
			// Layer -1 with normalized time 0 restarts the state from its beginning even if it is
			// already playing.
			animator.Play(ChainStateName, -1, 0f);
		}

		public void PlayAttackChainEmblemAnimation(int index, MCard card)
		{
			Text emblem;
			if (!emblems.TryGetValue(index, out emblem))
			{
				emblem = Instantiate(emblemPrefab);
				emblem.transform.SetParent(emblemRoot, false);
				emblems.Add(index, emblem);
			}
			emblem.gameObject.SetActive(true);
			emblem.text = card.name;
			// Reorders every emblem by ascending key, so positions added out of order still line
			// up: keys added as 2 then 0 end up as children 0 then 2.
			int sibling = 0;
			foreach (Text x in emblems.Values)
			{
				x.transform.SetSiblingIndex(sibling++);
			}
		}

		public void PlayAttackChainRemoveAnimation()
		{
			animator.Play(RemoveStateName, -1, 0f);
		}

		public void FinishAttackChain()
		{
			foreach (Text emblem in emblems.Values)
			{
				Destroy(emblem.gameObject);
			}
			emblems.Clear();
			chainCount = 0;
			gameObject.SetActive(false);
		}
	}
}
