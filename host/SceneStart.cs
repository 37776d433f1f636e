using System.Collections;
using UnityEngine;

namespace Sentai.Host
{
	// The scene the host opens first: AppBoot, or the scene named on the command line, opened as the editor plays
	// the scene that is open, with Resident loaded beside it as AppBoot loads it.
	public static class SceneStart
	{
		public static void Open(string sceneName)
		{
			if (string.IsNullOrEmpty(sceneName))
			{
				EnginePlayer.LoadScene(LabelAttribute.GetLabel(SceneID.AppBoot));
				return;
			}
			EnginePlayer.LoadScene(sceneName);
			SceneBuilder.Add<ResidentLoader>("ResidentLoader");
		}

		// AppBoot's start without its change to the terms: Resident, then the config.
		class ResidentLoader : MonoBehaviour
		{
			IEnumerator Start()
			{
				Application.LoadLevelAdditive("Resident");
				while (Application.isLoadingLevel)
				{
					yield return 0;
				}
				ConfigSettings.InitConfig();
				SceneManager.DispIndicator = false;
				Destroy(gameObject);
			}
		}
	}
}
