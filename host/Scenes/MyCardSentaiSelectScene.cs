using UnityEngine;
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// The sentai filter: an icon per sentai (and all, recently used, by acquisition, favourites), each a copy of
	// the icon prefab whose button calls MyCardSentaiSelectUI.OnClickIconSentai with the icon's own object.
	public static class MyCardSentaiSelectScene
	{
		public static void Build()
		{
			MyCardSentaiSelectManager manager = SceneBuilder.Add<MyCardSentaiSelectManager>("MyCardSentaiSelectManager");
			SceneRoot root = SceneBuilder.Root("MyCardSentaiSelect", manager);
			MyCardSentaiSelectUI ui = SceneBuilder.Add<MyCardSentaiSelectUI>("MyCardSentaiSelectUI", root.SsOverlayUiRoot);
			ScrollRect scroll = SceneBuilder.Add<ScrollRect>("SentaiScrollView", ui.transform);
			scroll.content = SceneBuilder.Object("Content", scroll.transform).GetComponent<RectTransform>();
			SceneBuilder.Set(ui, "scrollRect", scroll);
			SceneBuilder.Set(ui, "sentaiIconPrefab", SentaiIcon(scroll.content, ui).gameObject);
			SceneBuilder.Set(ui, "backButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("BackButton", ui.transform), ui.OnClickBack));
			Button badge = SceneBuilder.OnClick(SceneBuilder.Add<Button>("BadgeButton", ui.transform), ui.OnClickDispBadge);
			SceneBuilder.Set(ui, "badgeButton", badge);
			SceneBuilder.Set(ui, "badgeButtonText", SceneBuilder.Add<Text>("Text", badge.transform));
			SceneBuilder.Set(manager, "ui", ui);
		}

		// The icon prefab: its emblem under a frame of its own (shown only in badge mode), logo, names and counts.
		static SentaiEmblemFrame SentaiIcon(Transform parent, MyCardSentaiSelectUI ui)
		{
			SentaiEmblemFrame frame = SceneBuilder.Add<SentaiEmblemFrame>("SentaiIcon", parent);
			Button button = frame.gameObject.AddComponent<Button>();
			UnityEditor.Events.UnityEventTools.AddObjectPersistentListener<GameObject>(button.onClick, ui.OnClickIconSentai, frame.gameObject);
			SceneBuilder.Set(frame, "sentaiButton", button);
			GameObject emblemRoot = SceneBuilder.Object("EmblemRoot", frame.transform);
			SceneBuilder.Set(frame, "emblemModel", SceneBuilder.Add<EmblemModel>("Emblem", emblemRoot.transform));
			return frame;
		}
	}
}
