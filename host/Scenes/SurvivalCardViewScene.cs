using UnityEngine;
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// The survival party's card view: the eight party cards (each a frame whose empty slot opens the card choice),
	// the three legendia slots (an empty slot's button, the legendia set there, which taken out empties it) with their texts, the card and legendia choice dialogs (each choice a button), the decision and cancel buttons.
	public static class SurvivalCardViewScene
	{
		public static void Build()
		{
			SurvivalCardViewManager manager = SceneBuilder.Add<SurvivalCardViewManager>("SurvivalCardViewManager");
			SurvivalCardViewUi ui = SceneBuilder.Add<SurvivalCardViewUi>("SurvivalCardViewUi");
			SceneRoot root = SceneBuilder.Root("SurvivalCardView", manager, ui);
			Transform t = root.SsOverlayUiRoot;
			ui.transform.SetParent(t, false);
			SceneBuilder.Set(manager, "ui", ui);

			DojoPartyScene.PartyCards(t, manager, PartyManager.SURVIVAL_PARTY_COUNT, ui.OnClickEmptyCard);

			var icons = new LegendiaIcon[PartyManager.SURVIVAL_LEGENDIA_COUNT];
			var empties = new Button[icons.Length];
			var texts = new Text[icons.Length];
			for (int i = 0; i < icons.Length; i++)
			{
				int no = i;
				GameObject frame = SceneBuilder.Object("LegendiaFrame" + i, t);
				empties[i] = SceneBuilder.Button(frame.transform, "EmptyLegendiaButton" + i, () => ui.OnClickEmptyLegendia(no));
				icons[i] = SceneBuilder.Add<LegendiaIcon>("SelectedLegendia" + i, frame.transform, false);
				SceneBuilder.OnClick(icons[i].gameObject.AddComponent<Button>(), icons[i].OnClick);
				texts[i] = SceneBuilder.Add<Text>("LegendiaText" + i, frame.transform);
			}
			SceneBuilder.Set(ui, "selectedLegendia", icons);
			SceneBuilder.Set(ui, "legendiaEmptyButton", empties);
			SceneBuilder.Set(ui, "legendiaText", texts);
			SceneBuilder.Set(manager, "decisionButton", SceneBuilder.Button(t, "SurvivalDecisionButton", ui.OnClickDecision));
			SceneBuilder.Button(t, "SurvivalCancelButton", ui.OnClickCancel);

			DojoPartyScene.SelectDialogs(t, manager);
		}
	}
}
