/*
 * Hands out one shared flash-light object. It is instantiated from the serialized template on the
 * first request and reused afterwards, with its Image sprite switched to red or blue on each call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public class ButtonFlashLightManager : SingletonMonoBehaviour<ButtonFlashLightManager>
	{
		[SerializeField] private GameObject flashLight;
		[SerializeField] private Sprite blueSprite;
		[SerializeField] private Sprite redSprite;

		/// <summary>
		/// Static, so every caller gets the same object. If it is destroyed, Unity's null check
		/// turns true and the next call makes a new one.
		/// </summary>
		private static GameObject clone = null;

		public static GameObject GetFlashLight(bool red = false) {
			if(clone == null)
			{
				clone = (GameObject)GameObject.Instantiate(Instance.flashLight, new Vector3(), Quaternion.identity);
			}
			Image image = clone.GetComponent<Image>();
			if(red == true)
			{
				image.sprite = Instance.redSprite;
			}
			else
			{
				image.sprite = Instance.blueSprite;
			}
			return clone;
		}
	}
}
