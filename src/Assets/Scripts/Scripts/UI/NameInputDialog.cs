/*
 * Dialog wrapping a name input field. InputName reads and writes the field text, and the OK button
 * only raises OnClickOkEvent, so checking and closing are left to whoever subscribes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public class NameInputDialog : BaseDialogUi
	{
		const int LIMIT_MAX_TEXT = 8;
		const int LIMIT_MIN_TEXT = 1;

		[SerializeField] private InputField inputField = null;
		[SerializeField] private Button okButton = null;

		public Action OnClickOkEvent;

		public string InputName
		{
			get
			{
				return inputField.text;
			}
			set
			{
				inputField.text = value;
			}
		}

		void Start()
		{
			OnValueChanged();
			// Enabled on start regardless of what the field contains.
			okButton.interactable = true;
		}

		public void OnClickOk()
		{
			if(OnClickOkEvent != null)
			{
				OnClickOkEvent();
			}
		}

		public void OnValueChanged()
		{
		}
	}
}
