/*
 * Builds the legendia list scene in code: a manager, a root given that manager, and a
 * LegendiaCheckUI under the overlay root with the back button, two tab pairs, the scroll view and
 * one icon. The browse gets that icon and the no-possession text. The manager gets the UI, the
 * browse and a status dialog that StatusDialog assembles and leaves inactive. Each object is
 * created first and then wired in with SceneBuilder.Set under a string name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// The legendia list: the battle and normal tabs, one icon per legendia the player holds (a template the
	// browse copies), and the status dialog with the release conditions and the button that sets it into the deck.
	public static class LegendiaCheckScene
	{
		public static void Build()
		{
			// The manager is created before the root because SceneBuilder.Root takes it as an
			// argument.
			LegendiaCheckManager manager = SceneBuilder.Add<LegendiaCheckManager>("LegendiaCheckManager");
			SceneRoot root = SceneBuilder.Root("LegendiaCheck", manager);
			LegendiaCheckUI ui = SceneBuilder.Add<LegendiaCheckUI>("LegendiaCheckUi", root.SsOverlayUiRoot);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("BackButton", ui.transform), ui.OnClickBack);
			var enableTabs = new List<GameObject>();
			var disableTabs = new List<GameObject>();
			// Two passes build tab pair 0 and 1: each pass adds an EnableTab with its text to
			// enableTabs and a clickable DisableTab to disableTabs, so both lists hold the tabs in
			// the same index order.
			for (int i = 0; i < 2; i++)
			{
				// The lambda below needs this per-pass copy: C# shares the for loop's i across
				// passes, so capturing i directly would make both tabs call OnClickTab(2).
				int index = i;
				// Add returns the Text, so .transform.parent.gameObject climbs back to the
				// EnableTab object, and the list gets the tab rather than its label.
				enableTabs.Add(SceneBuilder.Add<Text>("Text", SceneBuilder.Object("EnableTab" + i, ui.transform).transform).transform.parent.gameObject);
				GameObject tab = SceneBuilder.Object("DisableTab" + i, ui.transform);
				SceneBuilder.Add<Text>("Text", tab.transform);
				SceneBuilder.OnClick(tab.AddComponent<Button>(), () => ui.OnClickTab(index));
				disableTabs.Add(tab);
			}
			SceneBuilder.Set(ui, "enableTab", enableTabs);
			SceneBuilder.Set(ui, "disableTab", disableTabs);

			ScrollRect scroll = SceneBuilder.Add<ScrollRect>("ScrollView", ui.transform);
			SceneBuilder.Set(ui, "scrollRect", scroll);
			LegendiaCheckBrowse browse = SceneBuilder.Add<LegendiaCheckBrowse>("LegendiaCheckBrowse", ui.transform);
			// Content is a child of the ScrollView, and the single icon is placed inside it.
			Transform content = SceneBuilder.Object("Content", scroll.transform).transform;
			LegendiaIcon icon = SceneBuilder.Add<LegendiaIcon>("LegendiaIcon", content);
			SceneBuilder.Set(icon, "legendiaImage", SceneBuilder.Add<Image>("LegendiaImage", icon.transform));
			SceneBuilder.Set(icon, "nameText", SceneBuilder.Add<Text>("Name", icon.transform));
			SceneBuilder.Set(icon, "equipText", SceneBuilder.Object("EquipText", icon.transform));
			SceneBuilder.Set(icon, "emblemModel", SceneBuilder.Add<EmblemModel>("Emblem", icon.transform));
			SceneBuilder.Set(icon, "legendiaModel", SceneBuilder.Add<LegendiaModel>("Legendia", icon.transform));
			SceneBuilder.OnClick(icon.gameObject.AddComponent<Button>(), icon.OnClick);
			SceneBuilder.Set(browse, "legendiaIconObject", icon.gameObject);
			SceneBuilder.Set(browse, "nonePossessionText", SceneBuilder.Add<Text>("NonePossessionText", ui.transform).gameObject);

			SceneBuilder.Set(manager, "ui", ui);
			SceneBuilder.Set(manager, "diaCheckBrowse", browse);
			SceneBuilder.Set(manager, "legendiaStatusDialog", StatusDialog(ui.transform));
		}

		static LegendiaStatusDialog StatusDialog(Transform parent)
		{
			LegendiaStatusDialog dialog = SceneBuilder.Add<LegendiaStatusDialog>("LegendiaStatusDialog", parent);
			Transform t = dialog.transform;
			SceneBuilder.Set(dialog, "tweenScale", SceneBuilder.Tween<WindowAnimation>("Window", t, 0.2f));
			SceneBuilder.Set(dialog, "tweenAlpha", SceneBuilder.Tween<uTools.uTweenAlpha>("Back", t, 0.2f));
			SceneBuilder.Set(dialog, "legendiaModel", SceneBuilder.Add<LegendiaModel>("Legendia", t));
			SceneBuilder.Set(dialog, "emblemModel", SceneBuilder.Add<EmblemModel>("Emblem", t));
			// Each field name becomes the child's name with its first letter raised: nameText
			// gives NameText, lvText gives LvText and eDescription gives EDescription. Every name
			// here is non-empty, which text[0] requires.
			foreach (string text in new[] { "nameText", "lvText", "description", "eDescription", "modeText", "rDescription" })
				SceneBuilder.Set(dialog, text, SceneBuilder.Add<Text>(char.ToUpper(text[0]) + text.Substring(1), t));
			// the release conditions: up to three emblems with the count each needs, and the other conditions' texts
			var emblems = new EmblemModel[3];
			var emblemTexts = new Text[3];
			var effectTexts = new Text[3];
			// Index i ties the three arrays together: ConditionEmblem0, ConditionCount0 and
			// ConditionText0 form the first condition slot, and so on up to index 2.
			for (int i = 0; i < 3; i++)
			{
				emblems[i] = SceneBuilder.Add<EmblemModel>("ConditionEmblem" + i, t);
				emblemTexts[i] = SceneBuilder.Add<Text>("ConditionCount" + i, t);
				effectTexts[i] = SceneBuilder.Add<Text>("ConditionText" + i, t);
			}
			SceneBuilder.Set(dialog, "organizationEmblemModels", emblems);
			SceneBuilder.Set(dialog, "organizationEmblemTexts", emblemTexts);
			SceneBuilder.Set(dialog, "organizationEffectTexts", effectTexts);
			// The Button that OnClick returns is stored as equipButton and also used as the parent
			// of its label text.
			Button equip = SceneBuilder.OnClick(SceneBuilder.Add<Button>("EquipButton", t), dialog.OnClickEquip);
			SceneBuilder.Set(dialog, "equipButton", equip);
			SceneBuilder.Set(dialog, "equipButtonText", SceneBuilder.Add<Text>("Text", equip.transform));
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("StatusCloseButton", t), dialog.OnClickClose);
			SceneBuilder.Set(dialog, "effectFrame", SceneBuilder.Object("EffectFrame", t));
			SceneBuilder.Set(dialog, "equipFrame", SceneBuilder.Object("EquipFrame", t));
			// The dialog is deactivated last, after every child is attached, so it starts hidden
			// with all its parts in place.
			dialog.gameObject.SetActive(false);
			return dialog;
		}
	}
}
