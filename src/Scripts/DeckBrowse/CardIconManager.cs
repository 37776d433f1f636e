/*
 * CardIconPool keeps inactive CardData icons under a root transform and returns them when asked,
 * creating new ones from the prefab when it is empty. CardIconManager creates its pool on first
 * use, tracks every icon it hands out and returns them all at once with ReleaseAll. It routes each
 * tap to the empty-slot handler or to the card handlers, depending on whether the icon holds a
 * card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// 使い終わったアイコンの置き場
	/// </summary>
	public class CardIconPool
	{
		private GameObject prefab;
		private Transform root;
		private Stack<CardData> pool = new Stack<CardData>();

		public CardIconPool(GameObject prefab, Transform root)
		{
			this.prefab = prefab;
			this.root = root;
		}

		public int PoolIconNum { get { return pool.Count; } }

		/// <summary>
		/// A pooled icon is reused before a new one is made; fresh clones get a CardData component
		/// if the prefab lacks one.
		/// </summary>
		public CardData Get(Transform parent)
		{
			CardData data;
			if (pool.Count > 0)
			{
				data = pool.Pop();
			}
			else
			{
				GameObject obj = UnityEngine.Object.Instantiate(prefab);
				data = obj.GetComponent<CardData>();
				if (data == null)
				{
					data = obj.AddComponent<CardData>();
				}
			}
			// The false argument keeps local layout values, so an icon fits its new parent the
			// same way whether it is new or reused.
			data.transform.SetParent(parent, false);
			data.gameObject.SetActive(true);
			return data;
		}

		public void Release(CardData data)
		{
			// Released icons are hidden and moved under the pool root so they leave the visible
			// layout.
			data.gameObject.SetActive(false);
			data.transform.SetParent(root, false);
			pool.Push(data);
		}
	}

	/// <summary>
	/// カード一覧のアイコン(CardData)を使い回しながら並べ、タップを呼び出し側へ渡す
	/// </summary>
	public class CardIconManager : CustomMonoBehaviour
	{
		[SerializeField]
		private GameObject cardIconPrefab;
		[SerializeField]
		private Transform poolRoot;

		private CardIconPool pool;
		private List<CardData> cardList = new List<CardData>();

		/// <summary>カードのタップ</summary>
		public Action<CardData> selectCallback;
		/// <summary>空き枠のタップ</summary>
		public Action<CardData> emptyCallback;
		/// <summary>ガシャのラインナップでのカードのタップ</summary>
		public Action<UserCardDto> OnClickLineupCardEvent;

		public CardIconPool cardIconPool
		{
			get
			{
				// The pool is created on first use from the serialized prefab and root, so those
				// fields must be set before any icon is requested.
				if (pool == null)
				{
					pool = new CardIconPool(cardIconPrefab, poolRoot);
				}
				return pool;
			}
		}

		/// <summary>
		/// 表示中のアイコン
		/// </summary>
		public List<CardData> CardList { get { return cardList; } }

		/// <summary>
		/// カード(nullなら空き枠)のアイコンを並べる
		/// </summary>
		public CardData CreateIcon(UserCardDto card, Transform parent)
		{
			// A null card yields an empty-slot icon, whose tap goes to emptyCallback.
			CardData data = cardIconPool.Get(parent);
			data.Initialize(card, OnSelect);
			cardList.Add(data);
			return data;
		}

		public void ReleaseAll()
		{
			// Every tracked icon goes back to the pool before the list is cleared, so ReleaseAll
			// followed by CreateIcon reuses those objects.
			for (int i = 0; i < cardList.Count; i++)
			{
				cardIconPool.Release(cardList[i]);
			}
			cardList.Clear();
		}

		private void OnSelect(CardData data)
		{
			// An empty slot stops here; a real card goes to selectCallback and then to the lineup
			// event.
			if (data.uCard == null)
			{
				if (emptyCallback != null) emptyCallback(data);
				return;
			}
			if (selectCallback != null) selectCallback(data);
			if (OnClickLineupCardEvent != null) OnClickLineupCardEvent(data.uCard);
		}
	}
}
