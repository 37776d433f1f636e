/*
 * Presents a one-card choice. Init rebuilds one button per card under cardRoot, labels each with
 * its card name, and turns off card dealing in HandsUi under the key "cardSelect" until Close
 * turns it back on. A card click or a cancel closes the panel first and only then runs the stored
 * callback, so a callback that calls Init again is not undone by Close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// カードを１枚選ばせる画面
	/// </summary>
	public class CardSelectUi : CustomMonoBehaviour
	{
		[SerializeField]
		private Text titleText;

		[SerializeField]
		private Transform cardRoot;

		[SerializeField]
		private Button cardButtonPrefab;

		[SerializeField]
		private Button cancelButton;

		private List<BattleCard> cards = new List<BattleCard>();
		private List<Button> cardButtons = new List<Button>();
		private Action<BattleCard> onSelect;
		private Action onCancel;

		public void Init(string title, List<BattleCard> cards, Action<BattleCard> onSelect, Action onCancel = null)
		{
			titleText.text = title;
			// Copied so that later changes to the caller's list do not shift the indexes the
			// buttons were bound to.
			this.cards = new List<BattleCard>(cards);
			this.onSelect = onSelect;
			this.onCancel = onCancel;

			for (int i = 0; i < cardButtons.Count; i++)
			{
				Destroy(cardButtons[i].gameObject);
			}
			cardButtons.Clear();
			for (int i = 0; i < this.cards.Count; i++)
			{
				// Captured per iteration so each listener keeps its own index rather than the loop
				// variable's final value.
				int index = i;
				Button button = Instantiate(cardButtonPrefab);
				button.transform.SetParent(cardRoot, false);
				button.gameObject.SetActive(true);
				Text label = button.GetComponentInChildren<Text>();
				if (label != null)
				{
					label.text = this.cards[i].card.mCard.name;
				}
				button.onClick.AddListener(() => OnClickCard(index));
				cardButtons.Add(button);
			}
			// The cancel button appears only when a cancel callback was given.
			cancelButton.gameObject.SetActive(onCancel != null);
			gameObject.SetActive(true);
			HandsUi.EnableDealCard(false, "cardSelect");
		}

		public bool IsActive()
		{
			return gameObject.activeSelf;
		}

		public void OnClickCard(int index)
		{
			// Indexes such as -1 or cards.Count are ignored, with no sound and without closing.
			if (index < 0 || cards.Count <= index)
			{
				return;
			}
			AtomSoundManager.PlaySe(SeCue.button_touch);
			// The callback and card are read before Close, which clears onSelect.
			Action<BattleCard> callback = onSelect;
			BattleCard card = cards[index];
			Close();
			if (callback != null)
			{
				callback(card);
			}
		}

		public void OnClickCancel()
		{
			AtomSoundManager.PlaySe(SeCue.button_cancel);
			Action callback = onCancel;
			Close();
			if (callback != null)
			{
				callback();
			}
		}

		private void Close()
		{
			onSelect = null;
			onCancel = null;
			gameObject.SetActive(false);
			HandsUi.EnableDealCard(true, "cardSelect");
		}
	}
}
