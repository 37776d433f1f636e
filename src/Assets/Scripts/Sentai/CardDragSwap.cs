/*
 * Lets the player reorder party cards on a UI canvas by dragging one card onto another. The owning
 * manager gives it the party through Load and then forwards pointer down, drag, drop and up
 * callbacks. Each handler updates the shared drag state (catchObject, offset, isDrag, pressTime)
 * and then raises the matching public event. A press that ends without any drag leaves the pressed
 * card in ClickCard, which the manager reads after calling ReleaseCard. A drop swaps the dragged
 * and target cards on screen and in the partyCardData and partyCards lists, so the two lists stay
 * index-aligned.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sentai
{
    public class CardDragSwap : CustomMonoBehaviour
    {

		#region フィールド
        /// <summary>
        /// Hold time in seconds that Update's pressTime is compared against in ReleaseCard.
        /// </summary>
        private const float LONG_PRESS = 3.0f;   //!< 長押しに必要な秒数
		[SerializeField]
		List<CardData> partyCardData = new List<CardData>();
		[SerializeField]
		CardData[] cardData;
		[SerializeField]
		UnityEngine.UI.CanvasScaler canvasScaler;
		int group = 0;
		/// <summary>
		/// Card currently held by the pointer; set on pointer down and cleared only by OnCardDrop.
		/// </summary>
		GameObject catchObject;
		float pressTime;
		bool isDrag;
		/// <summary>
		/// Pointer position minus card position at the moment of grabbing, in canvas units, so the
		/// card does not jump to the pointer when dragging starts.
		/// </summary>
		Vector3 offset;
		Vector3 oldPosition;
		Transform oldParent;
		List<CardData> selectCardList;
		List<UserCardDto> dispSelectCard;
		GameObject clickCard;
		/// <summary>
		/// The list object passed to Load, in slot order; drops swap its entries in place.
		/// </summary>
		List<UserCardDto> partyCards;
		#endregion

		#region プロパティ

		/// <summary>
		/// Card released without dragging; reset to null on every new press.
		/// </summary>
		public GameObject ClickCard
		{
			get
			{
				return clickCard;
			}
		}
		#endregion

		#region イベント
		/// <summary>
		/// カードの長押しイベント
		/// </summary>
		public System.Action<GameObject> OnCardPointerDownEvent;
		/// <summary>
		/// カードのリリースイベント
		/// </summary>
		public System.Action<GameObject> OnCardPointerUpEvent;
		/// <summary>
		/// カードをドラッグしているときのイベント
		/// </summary>
		public System.Action<GameObject> OnCardDragEvent;
		/// <summary>
		/// カードをドロップしたときのイベント
		/// </summary>
		public System.Action<GameObject> OnCardDropEvent;
		#endregion

		/// <summary>
		/// Last computed drag position in canvas units after removing the grab offset; serialized,
		/// so it appears in the inspector.
		/// </summary>
		[SerializeField]Vector3 mousePosition;
		int dragIndex;

		#region メソッド
		/// <summary>
		/// Hold time grows only while a card is held and has not started moving.
		/// </summary>
		void Update()
		{
			//長押し判定
			if (catchObject != null && !isDrag)
			{
				pressTime += Time.deltaTime;
			}
		}

		/// <summary>
		/// list must hold at least as many entries as cardData. A null entry hides that slot but
		/// still adds its view, so view index i always matches list index i.
		/// </summary>
		public void Load(List<UserCardDto> list)
		{
			partyCards = list;
			partyCardData.Clear();
			for (int i = 0; i < cardData.Length; i++)
			{
				bool isSetup = partyCards[i] != null;
				if(isSetup)
				{
					cardData[i].Initialize(partyCards[i], null);
				}
				cardData[i].gameObject.SetActive(isSetup);
				partyCardData.Add(cardData[i]);
			}
		}

		/// <summary>
		/// Puts the held card back where it was grabbed. When no drag happened, the released object
		/// is recorded as ClickCard, which the manager treats as a tap.
		/// </summary>
		public void ReleaseCard(GameObject obj)
		{
			if (catchObject != null)
			{
				if (!isDrag)
				{
					if(pressTime > LONG_PRESS)
					{
						
					}
					clickCard = obj;
				}
				catchObject.transform.position = oldPosition;
			}
			isDrag = false;
		}

		/// <summary>
		/// 選択中のカードリストにGameObjectがあるかチェック
		/// </summary>
		int GetIndexSelectList(GameObject obj)
		{
			for (int i = 0; i < selectCardList.Count; i++)
			{
				if (selectCardList[i].gameObject == obj)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// パーティーのカードリストにGameObjectがあるかチェック
		/// </summary>
		public int GetIndexParty(GameObject obj)
		{
			// Linear search by GameObject; returns -1 when obj is not one of the party card views.
			for (int i = 0; i < partyCardData.Count; i++)
			{
				if (partyCardData[i].gameObject == obj)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns the slot of ClickCard. When ClickCard matches no slot, the result is 0, not -1.
		/// </summary>
		public int GetClickCardIndex()
		{
			int index = 0;
			for (int i = 0; i < partyCardData.Count; i++)
			{
				if (partyCardData[i].gameObject == clickCard)
				{
					index = i;
				}
			}
			return index;
		}

		/// <summary>
		/// index is a slot in the current partyCardData order, which drops may have changed from
		/// the original cardData order.
		/// </summary>
		public void SetupPartyCard(int index, UserCardDto cardDto)
		{
			partyCardData[index].Initialize(cardDto, null);
			partyCardData[index].gameObject.SetActive(true);
		}

		/// <summary>
		/// 要素長押しイベント
		/// </summary>
		public void OnCardPointerDown(GameObject obj)
		{
			catchObject = obj;
			oldPosition = obj.transform.position;
			clickCard = null;
			pressTime = 0;
			//捕まえた瞬間のpos補正値を作る
			Vector3 cardPos = obj.GetComponent<RectTransform>().anchoredPosition;
			// Converts the pointer to canvas units measured from the top edge. For example, on a
			// 1080x1920 screen with a 720x1280 reference, a touch at (540, 960) becomes (360,
			// -640).
			Vector3 mousePos = Input.mousePosition;
			mousePos.y -= Screen.height;
			mousePos.x = mousePos.x / Screen.width * canvasScaler.referenceResolution.x;
			mousePos.y = mousePos.y / Screen.height * canvasScaler.referenceResolution.y;
			// Stored so that OnCardDrag can keep the same point of the card under the pointer.
			offset = mousePos - cardPos;

			if (OnCardPointerDownEvent != null)
			{
				OnCardPointerDownEvent(obj);
			}
		}


		/// <summary>
		/// 要素をリリースした時のイベント
		/// </summary>
		public void OnCardPointerUp(GameObject obj)
		{
			if (OnCardPointerUpEvent != null)
			{
				OnCardPointerUpEvent(obj);
			}
		}


		/// <summary>
		/// 要素ドラッグ中のイベント
		/// </summary>
		public void OnCardDrag(GameObject obj)
		{
			// Only the card grabbed on pointer down follows the pointer; drags on other cards just
			// raise the event.
			if (catchObject == obj)
			{
				// ドラッグ中のという判定処理後、ドラッグ中はドラッグ対象をマウスポインタ位置に移動
				mousePosition = Input.mousePosition;
				mousePosition.y -= Screen.height;
				mousePosition.x = mousePosition.x / Screen.width * canvasScaler.referenceResolution.x;
				mousePosition.y = mousePosition.y / Screen.height * canvasScaler.referenceResolution.y;
				// Subtracting the grab offset keeps the grabbed point of the card under the
				// pointer instead of its anchor.
				mousePosition.x -= offset.x;
				mousePosition.y -= offset.y;
				catchObject.GetComponent<RectTransform>().anchoredPosition = mousePosition;
				obj.GetComponentInChildren<UIDepthClear>().enabled = false;
				// Records a sibling index for OnCardDrop to restore and moves the card to sibling
				// index 0. Setting isDrag makes ReleaseCard treat the gesture as a drag rather
				// than a tap.
				dragIndex = obj.transform.GetSiblingIndex();
				obj.transform.SetSiblingIndex(0);
				isDrag = true;
			}
			if (OnCardDragEvent != null)
			{
				OnCardDragEvent(obj);
			}
		}

		/// <summary>
		/// 要素ドロップ中のイベント
		/// </summary>
		public void OnCardDrop(GameObject obj)
		{
			// With no party loaded there is nothing to swap, and the drop event is not raised
			// either.
			if(partyCardData.Count == 0)
			{
				return;
			}
			if (catchObject != null)
			{
				catchObject.transform.SetSiblingIndex(dragIndex);
				// Swaps the screen positions of the dragged card and the card it was dropped on.
				Vector3 tmpPos = catchObject.transform.position;
				catchObject.transform.position = obj.transform.position;
				obj.transform.position = tmpPos;
				int dragElementNo = GetIndexParty(catchObject);
				int dropElementNo = GetIndexParty(obj);
				// The same pair of indices is swapped in both lists, so views and data stay
				// aligned.
				CardData tmp1 = partyCardData[dragElementNo];
				partyCardData[dragElementNo] = partyCardData[dropElementNo];
				partyCardData[dropElementNo] = tmp1;
				UserCardDto tmp = partyCards[dragElementNo];
				partyCards[dragElementNo] = partyCards[dropElementNo];
				partyCards[dropElementNo] = tmp;
				// Sibling order is rewritten to match slot order, which replaces the index-0 move
				// made while dragging.
				for (int i = 0; i < partyCardData.Count; i++)
				{
					partyCardData[i].transform.SetSiblingIndex(i);
				}
				catchObject.GetComponentInChildren<UIDepthClear>().enabled = true;
				catchObject = null;
				isDrag = false;
			}
			if (OnCardDropEvent != null)
			{
				OnCardDropEvent(obj);
			}
		}
		#endregion
    }
}
