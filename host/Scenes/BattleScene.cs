using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai.Host.Scenes
{
	// A stage's battle: the sequences, the field's units and cards, the hand, the gadget and the battle UI.
	public static class BattleScene
	{
		public static void Build()
		{
			SequenceManager sequence = SceneBuilder.Add<SequenceManager>("SequenceManager");
			BattleManager battle = SceneBuilder.Add<BattleManager>("BattleManager");
			SceneRoot root = SceneBuilder.Root("Battle", sequence, battle, sequence);
			BattleUiControl ui = SceneBuilder.Add<BattleUiControl>("BattleUiControl", root.SsOverlayUiRoot);
			SceneBuilder.Set(battle, "uiControl", ui);
			CameraControl camera = SceneBuilder.Add<CameraControl>("CameraControl", root.GameRoot);
			Camera main = SceneBuilder.Add<Camera>("MainCamera", camera.transform);
			SceneBuilder.Set(camera, "mainCamera", main);
			SceneBuilder.Set(camera, "_postEffect", main.gameObject.AddComponent<PostEffectManager>());
			SceneBuilder.Set(battle, "cameraControl", camera);
			Gadget(ui.transform);
			HandsUi hands = Hands(ui.transform);
			SentaiChange(ui.transform);
		}

		// The sentai change trigger: its gauge, arrow and hand icon, each with the tween that moves or flashes it.
		static SentaiChangeUi SentaiChange(Transform parent)
		{
			SentaiChangeUi change = SceneBuilder.Add<SentaiChangeUi>("SentaiChangeUi", parent);
			change.gameObject.AddComponent<Animator>();
			foreach (string field in new[] { "fullGauge", "gadgetFlash", "batonTouch" })
			{
				Image image = SceneBuilder.Add<Image>(field, change.transform);
				image.gameObject.AddComponent<uTweenAlpha>().enabled = false;
				SceneBuilder.Set(change, field, image);
			}
			foreach (string field in new[] { "arrow", "handIcon" })
			{
				Image image = SceneBuilder.Add<Image>(field, change.transform);
				image.gameObject.AddComponent<uTweenAnchoredPosition>().enabled = false;
				SceneBuilder.Set(change, field, image);
			}
			SceneBuilder.Add<Text>("Text", change.transform.Find("batonTouch"));
			Image trigger = SceneBuilder.Add<Image>("trigger", change.transform);
			trigger.gameObject.AddComponent<uTweenRotation>().enabled = false;
			SceneBuilder.Set(change, "trigger", trigger);
			Text error = SceneBuilder.Add<Text>("errorText", change.transform);
			error.gameObject.AddComponent<uTweenAlpha>().enabled = false;
			SceneBuilder.Set(change, "errorText", error);
			Text pop = SceneBuilder.Add<Text>("popText", change.transform);
			pop.gameObject.AddComponent<uTweenAnchoredPosition>().enabled = false;
			SceneBuilder.Set(change, "popText", pop);
			return change;
		}

		// The gadget: deck HP, soul and combo gauges, a medal for each unit on the field.
		static GadgetUi Gadget(Transform parent)
		{
			GadgetUi gadget = SceneBuilder.Add<GadgetUi>("GadgetUi", parent);
			var medals = new EmblemModel[BattleManager.UNIT_NUM];
			var medalPos = new RectTransform[BattleManager.UNIT_NUM];
			for (int i = 0; i < medals.Length; i++)
			{
				medalPos[i] = SceneBuilder.Object("MedalPos" + i, gadget.transform).GetComponent<RectTransform>();
				medals[i] = SceneBuilder.Add<EmblemModel>("Medal" + i, medalPos[i]);
			}
			SceneBuilder.Set(gadget, "medals", medals);
			SceneBuilder.Set(gadget, "medalPos", medalPos);
			SceneBuilder.Set(gadget, "soulFonts", new[] { new Font("Soul"), new Font("SoulMax") });
			SceneBuilder.Set(gadget, "soulHighlightFonts", new[] { new Font("SoulHighlight"), new Font("SoulHighlightMax") });
			return gadget;
		}

		static Sprite[] Sprites(string name, int count)
		{
			var sprites = new Sprite[count];
			for (int i = 0; i < count; i++)
			{
				sprites[i] = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
				sprites[i].name = name + i;
			}
			return sprites;
		}

		// A card of the hand as its prefab holds it: its own navigation arrows and animations.
		static BattleCardUi CardUi(Transform parent)
		{
			GameObject go = SceneBuilder.Object("BattleCardUiPrefab", parent);
			go.AddComponent<CanvasGroup>();
			go.AddComponent<uTweenAnchoredPosition>().enabled = false;
			go.AddComponent<uTweenAlpha>().enabled = false;
			BattleCardUi card = go.AddComponent<BattleCardUi>();
			EnableSenatiChangeNaviAnimControl change = SceneBuilder.Add<EnableSenatiChangeNaviAnimControl>("EnableSentaiChange", go.transform);
			change.gameObject.AddComponent<Animator>();
			SceneBuilder.Set(card, "enableSentaiChange", change);
			foreach (string arrow in new[] { "navigationArrowEntry", "navigationArrowEntryRed", "navigationArrowChange", "navigationSentaiChange", "navigationSentaiChangeCharge" })
				SceneBuilder.Set(card, arrow, SceneBuilder.Add<NavigationAnimation>(arrow, go.transform));
			SceneBuilder.Set(card, "navigationAttack", SceneBuilder.Add<NavigationAttack>("NavigationAttack", go.transform));
			SceneBuilder.Set(card, "frameEdgeOrangeSprites", Sprites("FrameEdgeOrange", System.Enum.GetValues(typeof(CARD_RARITY)).Length));
			SceneBuilder.Set(card, "ssEffectSprites", Sprites("SsEffect", 4));
			return card;
		}

		// The hand: the cards dealt from the deck, one draw animator for each card of a full hand.
		static HandsUi Hands(Transform parent)
		{
			GameObject go = SceneBuilder.Object("HandsUi", parent, false);
			go.AddComponent<Mask>();
			go.AddComponent<CanvasGroup>();
			HandsUi hands = go.AddComponent<HandsUi>();
			var animators = new DrawCardAnimator[BattleCardManager.HAND_NUM];
			for (int i = 0; i < animators.Length; i++) animators[i] = SceneBuilder.Add<DrawCardAnimator>("DrawCardAnimator" + i, go.transform, false);
			SceneBuilder.Set(hands, "animatorInstances", animators);
			SceneBuilder.Set(hands, "maskScrollAnimation", SceneBuilder.Tween<uTweenAnchoredPosition>("MaskScroll", go.transform, 0.3f));
			GameObject prefabs = SceneBuilder.Object("Prefabs", go.transform, false);
			SceneBuilder.Set(hands, "cardUiPrefab", CardUi(prefabs.transform).gameObject);
			SentaiEmblem emblem = SceneBuilder.Add<SentaiEmblem>("SentaiEmblem", go.transform);
			int sentais = 1;
			foreach (MSentai sentai in MasterDataSentai.GetAllSentaiData()) sentais = Mathf.Max(sentais, sentai.sid + 1);
			SceneBuilder.Set(emblem, "smallLogoSprites", Sprites("SmallLogo", sentais));
			SceneBuilder.Set(emblem, "smallLogoLightSprites", Sprites("SmallLogoLight", sentais));
			SceneBuilder.Set(hands, "sentaiEmblem", emblem);
			go.SetActive(true);
			return hands;
		}
	}
}
