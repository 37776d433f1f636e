using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// Adds nothing to MonoBehaviour. CameraShake derives from it.
	/// </summary>
	public class CustomMonoBehaviour :MonoBehaviour
	{
	}
}
