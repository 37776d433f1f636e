/*
 * Keeps its GameObject alive across scene loads, marking it in Awake.
 */
using UnityEngine;

namespace Sentai
{
	public class ResidentObject : CustomMonoBehaviour {
		private void Awake() {
			DontDestroyOnLoad (this.gameObject);
		}
	}
}
