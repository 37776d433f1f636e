/*
 * On start, if the boot scene is running, it loads the Resident scene additively, waits for it to
 * finish, initializes the config and moves to the terms-of-service scene. The object then destroys
 * itself in every case.
 */
using System.Collections;

using UnityEngine;

namespace Sentai {
	public class AppBoot : CustomMonoBehaviour
	{
		IEnumerator Start()
		{
			Input.multiTouchEnabled = false;
			
			string bootSceneName = LabelAttribute.GetLabel(SceneID.AppBoot);
			if(Application.loadedLevelName == bootSceneName)
			{
				// Bootシーンの場合はResidentを読み込んでからシーンを遷移する
				Application.LoadLevelAdditive("Resident");
				while(Application.isLoadingLevel)
				{
					yield return 0;
				}
				ConfigSettings.InitConfig();
				SceneManager.DispIndicator = false;
				SceneManager.ChangeScene(SceneID.TermsOfService, true, null, false, new object[0]);
			}
			
			Destroy(gameObject);
			yield break;
		}
	}
}
