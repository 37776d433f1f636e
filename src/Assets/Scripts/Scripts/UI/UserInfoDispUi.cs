/*
 * Copies the player's energy, gem and mana counts into three text fields when UpdateUserInfo is
 * called; it does not refresh on its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public class UserInfoDispUi : CustomMonoBehaviour
	{
		[SerializeField] Text energyText = null;
		[SerializeField] Text gemText = null;
		[SerializeField] Text manaText = null;

		public void UpdateUserInfo()
		{
			energyText.text = PlayerManager.VEnergy.ToString();
			gemText.text = PlayerManager.UserInfo.gemQuantity.ToString();
			manaText.text = PlayerManager.UserInfo.manaQuantity.ToString();
		}
	}
}
