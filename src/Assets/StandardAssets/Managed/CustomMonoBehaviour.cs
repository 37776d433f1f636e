using UnityEngine;

namespace Galmeza
{
	public class CustomMonoBehaviour :MonoBehaviour
	{
	}
}
