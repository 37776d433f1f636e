/*
 * Back button handler that moves from the LayerTest scene to the TermsOfService scene.
 */
using UnityEngine;

namespace Sentai
{
	public class LayterTest : MonoBehaviour {

		public void OnClickBack()
		{
			SceneChangeManager.SceneChange(SceneID.LayerTest, SceneID.TermsOfService);
		}
	}
}
