using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai.Host.Scenes
{
	// The managers that live for the whole run. Those that keep themselves (DontDestroyOnLoad) are roots;
	// the others sit under ResidentRoot, which keeps them.
	public static class ResidentScene
	{
		public static void Build()
		{
			SceneBuilder.Add<SceneManager>("SceneManager");
			SceneBuilder.Add<UIManager>("UIManager");
			SceneBuilder.Add<LayerManager>("LayerManager");
			SceneBuilder.Add<AtomSoundManager>("AtomSoundManager");
			SceneBuilder.Add<SystemDialog>("SystemDialog");
			Transform root = SceneBuilder.Add<ResidentRoot>("ResidentRoot").transform;
			SceneBuilder.Add<SceneChangeManager>("SceneChangeManager", root);
			FadeManager fade = SceneBuilder.Add<FadeManager>("FadeManager", root);
			fade.gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(
				new[] { SceneBuilder.Clip("FadeIn", 1f, "OnFinishFadeIn"), SceneBuilder.Clip("FadeOut", 1f, "OnFinishFadeOut") },
				"fadeIn", "FadeIn", "fadeOut", "FadeOut");
			SceneBuilder.Add<ProgressManager>("ProgressManager", root);
			SceneBuilder.Add<Request>("Request", root);
			SceneBuilder.Add<MasterData>("MasterData", root);
			SceneBuilder.Add<CRILoader>("CRILoader", root);
			SceneBuilder.Add<TutorialManager>("TutorialManager", root);
			TutorialUi tutorial = SceneBuilder.Add<TutorialUi>("TutorialUi", root);
			Image backAlpha = SceneBuilder.Add<Image>("BackAlpha", tutorial.transform);
			backAlpha.gameObject.AddComponent<InstantTextureMask>();
			SceneBuilder.Set(tutorial, "backAlpha", backAlpha);
			foreach (string navi in new[] { "naviAnimation", "naviLongAnimation", "naviLeftAnimation" })
				SceneBuilder.Set(tutorial, navi, SceneBuilder.Tween<uTweenAnchoredPosition>(navi, tutorial.transform, 0.5f).gameObject);
			SceneBuilder.Set(tutorial, "descriptionBigGameObject", SceneBuilder.Tween<uTweenAlpha>("DescriptionBig", tutorial.transform, 0.5f).gameObject);
			SceneBuilder.Add<WebViewManager>("WebViewManager", root);
		}
	}
}
