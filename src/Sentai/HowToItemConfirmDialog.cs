/*
 * Fills a dialog's level and count texts in Initialize and closes the dialog through the base
 * class when the close button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai {
	public class HowToItemConfirmDialog : BaseDialogUi {
		[SerializeField]
		private Button closeButton;

		[SerializeField]
		private Text Level;

		[SerializeField]
		private Text Quantity;

		private string[] lank = {"初級", "中級", "上級"};

		public void Initialize(int id, int num)
		{
			// Only ids 0 to 2 index lank; any other value throws.
			Level.text = lank[id] + "：";
			Quantity.text = num + "回";
		}
		public void onClickClose (){
			CloseDialog ();
		}
	}
}
