/*
 * Exposes click methods for the power-up selection buttons. Each one raises its matching event
 * when a handler is attached and does nothing otherwise, and sounds and scene changes are left to
 * the subscriber.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
public class PowerupSelectUi : CustomMonoBehaviour
{
	[SerializeField]
	private Button closeButton;

	[SerializeField]
	private Button legendiaButton;

	[SerializeField]
	private Button sentaiButton;

	[SerializeField]
	private Button deckButton;

	public event Action OnClickCloseEvent;

	public event Action OnClickLegendiaEvent;

	public event Action OnClickSentaiEvent;

	public event Action OnClickDeckEvent;

	public void Initialize()
	{
	}

	/// <summary>
	/// The null check matters because raising an event that has no subscribers would throw.
	/// </summary>
	public void OnClickClose()
	{
		if (this.OnClickCloseEvent != null)
		{
			this.OnClickCloseEvent();
		}
	}

	public void OnClickLegendia()
	{
		if (this.OnClickLegendiaEvent != null)
		{
			this.OnClickLegendiaEvent();
		}
	}

	public void OnClickSentai()
	{
		if (this.OnClickSentaiEvent != null)
		{
			this.OnClickSentaiEvent();
		}
	}

	public void OnClickDeck()
	{
		if (this.OnClickDeckEvent != null)
		{
			this.OnClickDeckEvent();
		}
	}
}
}
