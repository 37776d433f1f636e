/*
 * Shows the result of acquiring a deck: a title built from the deck name, plus two scrolling
 * lists, one of card labels and one of legendia names, each filled by cloning a hidden template
 * object. Initialize has to run before the dialog is opened through the base class, because it
 * registers the open-complete handler that plays a sound and starts whichever of the two deck-get
 * tutorials is not yet flagged on the server. Clones are kept in two lists, so a later Initialize
 * destroys the previous rows first. OnClickOk closes the dialog through the base animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public class AddDeckDialog : BaseDialogUi
	{
		/// <summary>
		/// Clones made for the current card rows; DestroyAllObject empties this list so rows never
		/// pile up across Initialize calls.
		/// </summary>
		private List<GameObject> cardObjectList = new List<GameObject>();
		private List<GameObject> legendiaObjectList = new List<GameObject>();

		[SerializeField] private Text titleText = null;
		[SerializeField] private Text cardNoneText = null;
		[SerializeField] private Text legendiaNoneText = null;
		[SerializeField] private GameObject cardArea = null;
		[SerializeField] private GameObject cardPrefab = null;
		[SerializeField] private ScrollRect cardScrollRect = null;
		[SerializeField] private GameObject legendiaArea = null;
		[SerializeField] private GameObject legendiaPrefab = null;
		[SerializeField] private ScrollRect legendiaScrollRect = null;
		[SerializeField] private GameObject cardListView = null;
		[SerializeField] private GameObject legendiaListView = null;

		/// <summary>
		/// Null lists are treated as empty. Each card is looked up through DeckManager before it is
		/// shown, so entries without master data are dropped rather than shown blank.
		/// </summary>
		public void Initialize(string deckName, List<UserCardDto> cardList, List<UserLgdDto> lgdList)
		{
			titleText.text = "【" + deckName + "】を獲得しました。";

			// Runs after the open animation. On the first open it sets Tutorial_DeckGet and shows
			// the first tutorial. Once that flag is set, the next open sets Tutorial_DeckGet2 and
			// shows the second. After both are set, it only plays the sound.
			OnDialogOpenComplateEvent += () =>
			{
				AtomSoundManager.PlaySe(SeCue.button_touch);
				if (ServerData.Get<bool>("Tutorial_DeckGet", false) == false)
				{
					ServerData.RequestAddData("Tutorial_DeckGet", true, () => { });
					TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckGet, () => { });
				}
				else if (ServerData.Get<bool>("Tutorial_DeckGet2", false) == false)
				{
					ServerData.RequestAddData("Tutorial_DeckGet2", true, () => { });
					TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckGet2, () => { });
				}
			};

			DestroyAllObject();

			var newCardList = new List<UserCardDto>();

			if (cardList != null)
			{
				for (int i = 0; i < cardList.Count; i++)
				{
					// Only the cid of each incoming entry is used; the displayed data comes from
					// this lookup.
					UserCardDto userCardDto = DeckManager.GetUserCardDataFromId(cardList[i].tUserCard.cid);
					if (userCardDto != null && userCardDto.mCard != null)
					{
						newCardList.Add(userCardDto);
					}
				}
			}

			// Sorts ascending by card number by subtraction: cardNo 12 against 5 gives 7, so the 5
			// sorts first.
			newCardList.Sort((a, b) => { return a.mCard.cardNo - b.mCard.cardNo; });


			// The template stays hidden, so only the activated clones appear in the list.
			cardPrefab.SetActive(false);
			if (newCardList != null)
			{
				for (int i = 0; i < newCardList.Count; i++)
				{
					if (newCardList[i].tUserCard == null)
					{
						continue;
					}
					UserCardDto userCardDto = DeckManager.GetUserCardDataFromId(newCardList[i].tUserCard.cid);
					if(userCardDto == null)
					{
						continue;
					}
					if(userCardDto.mCard == null)
					{
						continue;
					}

					GameObject clone = GameObject.Instantiate(cardPrefab);

					clone.transform.SetParent(cardArea.transform);
					// Set after SetParent so each row keeps unit scale under the card area.
					clone.transform.localScale = Vector3.one;
					clone.SetActive(true);

					string rareStr = string.Empty;

					// Rarity 1 to 6 selects a bracketed tag; any other value leaves the prefix
					// empty.
					switch (userCardDto.mCard.rarity)
					{
						case 1: rareStr = "【N】"; break;
						case 2: rareStr = "【N+】"; break;
						case 3: rareStr = "【R】"; break;
						case 4: rareStr = "【H】"; break;
						case 5: rareStr = "【L】"; break;
						case 6: rareStr = "【V】"; break;
					}

					// For rarity 3, a name X and cardNo 42 this gives 【R】X（No.42）.
					string cardName = rareStr + userCardDto.mCard.name + "（No." + userCardDto.mCard.cardNo + "）";
					clone.GetComponentInChildren<Text>().text = cardName;

					cardObjectList.Add(clone);
				}
			}

			// With no rows, the placeholder text keeps whatever active state the layout gave it.
			if (cardObjectList.Count > 0)
			{
				cardNoneText.gameObject.SetActive(false);
			}

			legendiaPrefab.SetActive(false);
			if (lgdList != null)
			{
				for (int i = 0; i < lgdList.Count; i++)
				{
					GameObject clone = GameObject.Instantiate(legendiaPrefab);

					clone.transform.SetParent(legendiaArea.transform);
					clone.transform.localScale = Vector3.one;
					clone.SetActive(true);
					// The displayed name comes from the lookup by the entry's tUserLegendia id,
					// not from the passed entry itself.
					UserLgdDto userLgdDto = DeckManager.GetUserLegendiaDataFromId(lgdList[i].tUserLegendia.id);
					clone.GetComponentInChildren<Text>().text = userLgdDto.mLegendia.name;

					legendiaObjectList.Add(clone);
				}
			}

			// An empty legendia list hides its whole view instead of showing the placeholder.
			if (legendiaObjectList.Count > 0)
			{
				legendiaNoneText.gameObject.SetActive(false);
			}
			else
			{
				legendiaListView.SetActive(false);
			}

			// In the Opening scene the legendia view is hidden even when it has rows.
			if (SceneManager.CurrentSceneId == SceneID.Opening)
			{
				legendiaListView.SetActive(false);
			}

			// A vertical normalized position of 1 is the top, so both lists start at their first
			// row.
			cardScrollRect.verticalNormalizedPosition = 1;
			legendiaScrollRect.verticalNormalizedPosition = 1;
		}

		private void DestroyAllObject()
		{
			int cnt = cardObjectList.Count;
			for (int i = 0; i < cnt; i++)
			{
				Destroy(cardObjectList[i]);
			}
			cardObjectList.Clear();

			cnt = legendiaObjectList.Count;
			for (int i = 0; i < cnt; i++)
			{
				Destroy(legendiaObjectList[i]);
			}
			legendiaObjectList.Clear();
		}

		public void OnClickOk()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			CloseDialog();
		}
	}
}
