/*
 * Fills the deck panel from DeckManager with one red emblem per sentai in the current deck,
 * empty-slot icons for the remaining slots, and one icon per legendia. Taps on emblems, empty
 * slots and the legendia frame are passed on as events. OnClickEmblem turns a slot index into a
 * sentai id through the list cached by Setup, so Setup must run before taps are handled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// 編成中デッキの戦隊エンブレムとレジェンディアの表示
	/// </summary>
	public class DeckDetailUi : CustomMonoBehaviour
	{
		[SerializeField]
		private EmblemModel[] emblems = new EmblemModel[0];
		[SerializeField]
		private GameObject[] emptyIcons = new GameObject[0];
		[SerializeField]
		private LegendiaIcon[] legendiaIcons = new LegendiaIcon[0];

		private List<int> sentaiList = new List<int>();

		public event Action<int> OnClickEmblemEvent;
		public event Action OnClickEmblemEmptyIconEvent;
		public event Action OnClickLegendiaFrameEvent;

		public void Setup()
		{
			sentaiList = DeckManager.GetSentaiList() ?? new List<int>();
			for (int i = 0; i < emblems.Length; i++)
			{
				// Slots past the deck's sentai count hide their emblem and show the empty icon
				// instead. emptyIcons may be shorter than emblems, which is why it is
				// bounds-checked below.
				bool has = i < sentaiList.Count;
				emblems[i].gameObject.SetActive(has);
				if (has)
				{
					emblems[i].SetEmblem(Character.Color.RED, sentaiList[i]);
				}
				if (i < emptyIcons.Length)
				{
					emptyIcons[i].SetActive(!has);
				}
			}

			List<UserLgdDto> lgds = DeckManager.GetCurrentDeckDia() ?? new List<UserLgdDto>();
			for (int i = 0; i < legendiaIcons.Length; i++)
			{
				// A legendia slot counts as filled only when the deck entry and its master
				// legendia both exist; otherwise the icon is hidden.
				bool has = i < lgds.Count && lgds[i] != null && lgds[i].mLegendia != null;
				legendiaIcons[i].gameObject.SetActive(has);
				if (has)
				{
					legendiaIcons[i].Initialize(lgds[i].mLegendia);
					legendiaIcons[i].DispName(false);
				}
			}
		}

		/// <summary>
		/// エンブレム(並び順)のタップ
		/// </summary>
		public void OnClickEmblem(int index)
		{
			// Tapping a slot that has no sentai behaves the same as tapping an empty icon.
			if (index < sentaiList.Count)
			{
				if (OnClickEmblemEvent != null) OnClickEmblemEvent(sentaiList[index]);
			}
			else if (OnClickEmblemEmptyIconEvent != null)
			{
				OnClickEmblemEmptyIconEvent();
			}
		}

		public void OnClickEmblemEmptyIcon()
		{
			if (OnClickEmblemEmptyIconEvent != null) OnClickEmblemEmptyIconEvent();
		}

		public void OnClickLegendiaFrame()
		{
			if (OnClickLegendiaFrameEvent != null) OnClickLegendiaFrameEvent();
		}
	}
}
