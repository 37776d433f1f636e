using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai.Host.Scenes
{
	// My collection: how many of the cards and legendia the player holds, hero power and its next bonus;
	// buttons to the card list and the legendia list. The window scales in as the scene starts.
	public static class MyCollectionScene
	{
		public static void Build()
		{
			MyCollectionManager manager = SceneBuilder.Add<MyCollectionManager>("MyCollectionManager");
			SceneRoot root = SceneBuilder.Root("MyCollection", manager);
			MyCollectionUi ui = SceneBuilder.Add<MyCollectionUi>("MyCollectionUi", root.SsOverlayUiRoot);
			Transform t = ui.transform;
			foreach (string text in new[] { "cardParsent", "cardCount", "cardCountMax", "legendiaParsent", "legendiaCount", "legendiaCountMax", "heroPowerBonus" })
				SceneBuilder.Set(ui, text, SceneBuilder.Add<Text>(char.ToUpper(text[0]) + text.Substring(1), t));
			NumberSetting heroPower = SceneBuilder.Add<NumberSetting>("HeroPower", t);
			SceneBuilder.Set(heroPower, "numberText", SceneBuilder.Add<Text>("Number", heroPower.transform));
			SceneBuilder.Set(ui, "heroPower", heroPower);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("CloseButton", t), ui.OnClickClose);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("VCardButton", t), ui.OnClickVCard);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("DiaButton", t), ui.OnClickDia);

			WindowTweenUi window = SceneBuilder.Add<WindowTweenUi>("Window", t);
			SceneBuilder.Set(window, "windowTweens", new[] { SceneBuilder.Tween<uTweenScale>("WindowScale", window.transform, 0.2f) });
			SceneBuilder.Set(window, "windowCanvasGroups", new[] { window.gameObject.AddComponent<CanvasGroup>() });
			SceneBuilder.Set(manager, "ui", ui);
			SceneBuilder.Set(manager, "windowTweenUi", window);
		}
	}
}
