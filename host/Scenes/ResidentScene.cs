/*
 * Creates the scene objects that exist for the whole run, then fills each component's named fields
 * with the children, tweens, animator controllers and lists made for it. Build adds the
 * self-keeping managers and dialogs at the top level first. It then creates ResidentRoot and hangs
 * the remaining managers under its transform, so ResidentRoot has to exist before any of those
 * calls. CardModels and SentaiSprites are helpers that Build calls to assemble list-valued fields:
 * one frame per rarity, an emblem colour list, and one sprite list per logo field.
 */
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
			SceneBuilder.Add<com.adjust.sdk.Adjust>("Adjust");
			SystemDialog dialog = SceneBuilder.Add<SystemDialog>("SystemDialog");
			// The system dialog's Window and Back children each get a 0.2-second tween, stored in
			// its tweenScale and tweenAlpha fields. ShopIntroductionDialog and
			// RecoverVenergyDialog below repeat this same pair.
			SceneBuilder.Set(dialog, "tweenScale", SceneBuilder.Tween<WindowAnimation>("Window", dialog.transform, 0.2f));
			SceneBuilder.Set(dialog, "tweenAlpha", SceneBuilder.Tween<uTweenAlpha>("Back", dialog.transform, 0.2f));
			// Every Add or Object call given root as its parent from here on puts its object under
			// ResidentRoot rather than at the top level.
			Transform root = SceneBuilder.Add<ResidentRoot>("ResidentRoot").transform;
			SceneBuilder.Add<SceneChangeManager>("SceneChangeManager", root);
			FadeManager fade = SceneBuilder.Add<FadeManager>("FadeManager", root);
			// The fade animator's controller is built from two one-second clips, FadeIn and
			// FadeOut, each passed a callback name (OnFinishFadeIn, OnFinishFadeOut). The four
			// strings after the array are handed to the controller along with the clips.
			fade.gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(
				new[] { SceneBuilder.Clip("FadeIn", 1f, "OnFinishFadeIn"), SceneBuilder.Clip("FadeOut", 1f, "OnFinishFadeOut") },
				"fadeIn", "FadeIn", "fadeOut", "FadeOut");
			ProgressManager progress = SceneBuilder.Add<ProgressManager>("ProgressManager", root);
			// the loading tips, shown while a scene loads (ProgressManager.SetHelp)
			GameObject help = SceneBuilder.Object("HelpBg", progress.transform, false);
			SceneBuilder.Set(progress, "helpBg", help);
			// HelpText is a child of HelpBg, which is created inactive, so the text shows only
			// while that background is active.
			SceneBuilder.Set(progress, "helpText", SceneBuilder.Add<Text>("HelpText", help.transform));
			SceneBuilder.Add<Request>("Request", root);
			SceneBuilder.Add<MasterData>("MasterData", root);
			SceneBuilder.Add<CRILoader>("CRILoader", root);
			SceneBuilder.Add<TutorialManager>("TutorialManager", root);
			TutorialUi tutorial = SceneBuilder.Add<TutorialUi>("TutorialUi", root);
			Image backAlpha = SceneBuilder.Add<Image>("BackAlpha", tutorial.transform);
			// The mask component shares BackAlpha's object with the Image, and that Image is what
			// the tutorial's backAlpha field holds.
			backAlpha.gameObject.AddComponent<InstantTextureMask>();
			SceneBuilder.Set(tutorial, "backAlpha", backAlpha);
			GameObject picture = SceneBuilder.Object("imageObject", tutorial.transform, false);
			SceneBuilder.Set(tutorial, "imageObject", picture);
			// The OK button is a child of imageObject, which starts inactive, so the button
			// appears only while that picture object is active.
			SceneBuilder.Set(tutorial, "buttonOk", SceneBuilder.Button(picture.transform, "buttonOk", tutorial.OnClickOk));
			// Each of the three fields receives the GameObject of a 0.5-second anchored-position
			// tween whose object name equals the field name.
			foreach (string navi in new[] { "naviAnimation", "naviLongAnimation", "naviLeftAnimation" })
				SceneBuilder.Set(tutorial, navi, SceneBuilder.Tween<uTweenAnchoredPosition>(navi, tutorial.transform, 0.5f).gameObject);
			// the big caption stays after the guide's words close (SetEnd hides it only when forced): beside the guide, not in it
			GameObject caption = SceneBuilder.Tween<uTweenAlpha>("DescriptionBig", root, 0.5f).gameObject;
			// Starts hidden. The tutorial reaches this object only through the
			// descriptionBigGameObject and descriptionBigText fields set next.
			caption.SetActive(false);
			SceneBuilder.Set(tutorial, "descriptionBigGameObject", caption);
			SceneBuilder.Set(tutorial, "descriptionBigText", SceneBuilder.Add<Text>("DescriptionBigText", caption.transform));
			WebViewManager webView = SceneBuilder.Add<WebViewManager>("WebViewManager", root);
			// the web view's close button, shown while a web view is open
			SceneBuilder.Set(webView, "webViewCloseButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("webViewCloseButton", webView.transform, false), webView.OnClickWebViewClose));
			SentaiLogoManager logos = SceneBuilder.Add<SentaiLogoManager>("SentaiLogoManager", root);
			// Each field gets its own list from SentaiSprites, named after the field, e.g.
			// sentaiLogos0 to sentaiLogos99.
			foreach (string list in new[] { "sentaiLogos", "sentaiEmblems", "sentaiClearEmblems" })
				SceneBuilder.Set(logos, list, SentaiSprites(list));
			// CardModels adds CardModelManager and CardTextureLoader at the top level, not under
			// ResidentRoot.
			CardModels();
			ShopIntroductionDialog shopIntroduction = SceneBuilder.Add<ShopIntroductionDialog>("ShopIntroductionDialog");
			SceneBuilder.Set(shopIntroduction, "tweenScale", SceneBuilder.Tween<WindowAnimation>("Window", shopIntroduction.transform, 0.2f));
			SceneBuilder.Set(shopIntroduction, "tweenAlpha", SceneBuilder.Tween<uTweenAlpha>("Back", shopIntroduction.transform, 0.2f));
			// The purchase and cancel buttons are only wired to their handlers; neither Button is
			// stored in a field.
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("ShopIntroductionPurchaseButton", shopIntroduction.transform), shopIntroduction.OnClickPurchase);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("ShopIntroductionCancelButton", shopIntroduction.transform), shopIntroduction.OnClickCancel);
			RecoverVenergyDialog recover = SceneBuilder.Add<RecoverVenergyDialog>("RecoverVenergyDialog");
			SceneBuilder.Set(recover, "tweenScale", SceneBuilder.Tween<WindowAnimation>("Window", recover.transform, 0.2f));
			SceneBuilder.Set(recover, "tweenAlpha", SceneBuilder.Tween<uTweenAlpha>("Back", recover.transform, 0.2f));
			// The recover dialog has three wired buttons (recover, box, cancel), none of them
			// stored.
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("RecoverVenergyRecoverButton", recover.transform), recover.OnClickRecover);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("RecoverVenergyBoxButton", recover.transform), recover.OnClickBox);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("RecoverVenergyCancelButton", recover.transform), recover.OnClickCancel);
		}

		// The card models' shared assets: a frame prefab per rarity, the emblem and legendia prefabs, the emblem base colour.
		static void CardModels()
		{
			CardModelManager models = SceneBuilder.Add<CardModelManager>("CardModelManager");
			// Prefabs is created inactive, so the frames, emblem and legendia made under it are
			// held as inactive objects.
			Transform prefabs = SceneBuilder.Object("Prefabs", models.transform, false).transform;
			var frames = new System.Collections.Generic.List<CardFrameAccessor>();
			// One frame per CardModel.Rarity value, in the order Enum.GetValues returns them
			// (ascending by value). So cardPrefabs[i] is the i-th rarity by value, and a value
			// added to the enum gets a frame here with no further change.
			foreach (CardModel.Rarity rarity in System.Enum.GetValues(typeof(CardModel.Rarity)))
			{
				CardFrameAccessor frame = SceneBuilder.Add<CardFrameAccessor>("CardFrame" + rarity, prefabs);
				SceneBuilder.Set(frame, "_rarity", rarity);
				var ssTypes = new System.Collections.Generic.List<Texture>();
				// Each frame's ssTypeTextures list holds one 1×1 texture per
				// CardFrameAccessor.SSType value, in the same enum order and named "sstype_" plus
				// the value.
				foreach (CardFrameAccessor.SSType ssType in System.Enum.GetValues(typeof(CardFrameAccessor.SSType))) ssTypes.Add(new Texture2D(1, 1) { name = "sstype_" + ssType });
				SceneBuilder.Set(frame, "ssTypeTextures", ssTypes);
				frames.Add(frame);
			}
			SceneBuilder.Set(models, "cardPrefabs", frames);
			SceneBuilder.Set(models, "emblemPrefab", SceneBuilder.Add<EmblemAccessor>("Emblem", prefabs));
			SceneBuilder.Set(models, "legendiaPrefab", SceneBuilder.Add<LegendiaAccessor>("Legendia", prefabs));
			// Pool is a separate inactive child of the manager, apart from Prefabs.
			SceneBuilder.Set(models, "poolingRoot", SceneBuilder.Object("Pool", models.transform, false).transform);
			// EmblemBaseColor is a non-public nested type, so it is reached by reflection.
			// MakeGenericType builds a List of it, and that list is filled through the non-generic
			// IList. If the type were renamed or made public, GetNestedType with only NonPublic
			// would return null and MakeGenericType would throw.
			System.Type colorType = typeof(CardModelManager).GetNestedType("EmblemBaseColor", System.Reflection.BindingFlags.NonPublic);
			var colors = (System.Collections.IList)System.Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(colorType));
			// The true argument lets Activator use a non-public parameterless constructor.
			object none = System.Activator.CreateInstance(colorType, true);
			SceneBuilder.Set(none, "color", Character.Color.NONE);
			// The list gets a single entry: NONE with a material on UI/Default. If Shader.Find
			// cannot find that shader it returns null, and the Material constructor throws.
			SceneBuilder.Set(none, "material", new Material(Shader.Find("UI/Default")));
			colors.Add(none);
			SceneBuilder.Set(models, "emblemBaseColors", colors);
			SceneBuilder.Add<CardTextureLoader>("CardTextureLoader");
		}

		// One sprite per sentai id (the logo and emblem art the manager holds, below 100).
		static System.Collections.Generic.List<Sprite> SentaiSprites(string name)
		{
			var sprites = new System.Collections.Generic.List<Sprite>();
			// The list index equals sid, so element n is the sprite for id n. Each sprite uses a
			// 1×1 texture with the full rect and a centre pivot.
			for (int sid = 0; sid < 100; sid++)
			{
				Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
				sprite.name = name + sid;
				sprites.Add(sprite);
			}
			return sprites;
		}
	}
}
