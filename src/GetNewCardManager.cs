/*
 * Relays taps on the present screen to the card loop UI and lets that loop UI switch between the
 * base panel and the get-card panel. Handlers are added in OnEnable and removed in OnDisable.
 * Removing a freshly built delegate works because delegates compare equal by target and method.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Sentai
{
public class GetNewCardManager : CustomMonoBehaviour
{
	[SerializeField]
	private PresentUi ui;

	[SerializeField]
	private RectTransform baseUi;

	[SerializeField]
	private RectTransform getCardUi;

	[SerializeField]
	private GetNewCardLoopUi getNewCardLoopUi;

	private void OnEnable()
	{
		this.ui.OnClickScreenEvent += new Action(this.getNewCardLoopUi.OnClickScreen);
		this.getNewCardLoopUi.GetNewCardUiRootEnableEvent += new Action<bool>(this.GetNewCardUiRootEnable);
		this.getNewCardLoopUi.GetCardFinishScreenOnClickEvent += new Action(this.FinishScreenOnClick);
	}

	private void OnDisable()
	{
		this.ui.OnClickScreenEvent -= new Action(this.getNewCardLoopUi.OnClickScreen);
		this.getNewCardLoopUi.GetNewCardUiRootEnableEvent -= new Action<bool>(this.GetNewCardUiRootEnable);
		this.getNewCardLoopUi.GetCardFinishScreenOnClickEvent -= new Action(this.FinishScreenOnClick);
	}

	private void GetNewCardUiRootEnable(bool enable)
	{
		// Exactly one of the two roots is active after each call.
		this.baseUi.gameObject.SetActive(!enable);
		this.getCardUi.gameObject.SetActive(enable);
	}

	public void FinishScreenOnClick()
	{
	}
}
}
