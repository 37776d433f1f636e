using UnityEngine;

namespace Galmeza
{
	public class LayterTest : MonoBehaviour {

		public void OnClickBack()
		{
			SceneChangeManager.SceneChange(SceneID.LayerTest, SceneID.TermsOfService);
		}
	}
}
