/*
 * Builds the Friend scene's object tree and wires it: the manager and scene root first, then the
 * FriendUi with its tab, option and search controls, the two list areas, a hidden node prefab, and
 * the search dialog. The search dialog's target is built by the same Node helper as the list's
 * prefab. Parts are handed to their owners through SceneBuilder.Set under string names. The
 * manager gets its ui and window tween last. Build is the only caller of Sort and Node.
 */
using System;
using System.Collections.Generic;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// Friends: the list tabs (FriendListButton, RecommendUserButton, SendRequestButton, ReceiveRequestButton),
	// the id search (SearchText, FriendUi.OnClickSearch) and its dialog (FriendSearchDialogUi.onClickRequest);
	// each listed player is a FriendNode under NormalArea or SearchArea; SortDropdown orders the list (FriendUi.ChangeDropdown).
	public static class FriendScene
	{
		public static void Build()
		{
			FriendManager manager = SceneBuilder.Add<FriendManager>("FriendManager");
			SceneRoot root = SceneBuilder.Root("Friend", manager);
			FriendUi ui = SceneBuilder.Add<FriendUi>("FriendUi", root.SsOverlayUiRoot);

			SceneBuilder.Set(ui, "closeButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("CloseButton", ui.transform), ui.OnClickClose));
			SceneBuilder.Set(ui, "friendListButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("FriendListButton", ui.transform),
				() => ui.OnClickFriendList((int)FriendUi.ShowType.SHOW)));
			SceneBuilder.Set(ui, "recommendUserButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("RecommendUserButton", ui.transform),
				() => ui.OnClickRecommendUser((int)FriendUi.ShowType.SEARCH)));
			SceneBuilder.Set(ui, "sendRequestButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("SendRequestButton", ui.transform),
				() => ui.OnClickSendRequest((int)FriendUi.ShowType.SENDED)));
			SceneBuilder.Set(ui, "receiveRequestButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("ReceiveRequestButton", ui.transform),
				() => ui.OnClickReceiveRequest((int)FriendUi.ShowType.RESPOND)));
			// the invitation the game doesn't offer (FriendManager takes no invitation event): held hidden
			SceneBuilder.Set(ui, "invitationButton", SceneBuilder.Add<Button>("InvitationButton", ui.transform, false));
			// The option button is kept in a local so its Label child can be added before the ui
			// stores it.
			Button option = SceneBuilder.OnClick(SceneBuilder.Add<Button>("OptionButton", ui.transform), ui.OnClickOption);
			SceneBuilder.Add<Text>("Label", option.transform);
			SceneBuilder.Set(ui, "optionButton", option);
			SceneBuilder.Set(ui, "searchButton", SceneBuilder.OnClick(SceneBuilder.Add<Button>("SearchButton", ui.transform), ui.OnClickSearch));
			SceneBuilder.Set(ui, "searchText", SceneBuilder.Add<InputField>("SearchText", ui.transform));
			SceneBuilder.Set(ui, "sortDropdown", Sort(ui));

			// The normal and search lists are built alike: an outer area the ui stores, a
			// ScrollRect named Scroll inside it, and an inner object stored as normalArea or
			// searchArea.
			GameObject normalList = SceneBuilder.Object("NormalListArea", ui.transform);
			SceneBuilder.Set(ui, "normalListArea", normalList);
			SceneBuilder.Set(ui, "normalArea", SceneBuilder.Object("NormalArea", SceneBuilder.Add<ScrollRect>("Scroll", normalList.transform).transform));
			GameObject searchList = SceneBuilder.Object("SearchListArea", ui.transform);
			SceneBuilder.Set(ui, "searchListArea", searchList);
			SceneBuilder.Set(ui, "searchArea", SceneBuilder.Object("SearchArea", SceneBuilder.Add<ScrollRect>("Scroll", searchList.transform).transform));
			Transform prefabs = SceneBuilder.Object("Prefabs", ui.transform, false).transform;
			// Node returns the FriendData, and the ui stores its GameObject, which sits under the
			// Prefabs holder.
			SceneBuilder.Set(ui, "friendNode", Node("FriendNode", prefabs, ui, manager).gameObject);

			FriendSearchDialogUi search = SceneBuilder.Dialog<FriendSearchDialogUi>("FriendSearchDialog", root.SsOverlayUiRoot);
			SceneBuilder.Set(search, "ui", ui);
			// The dialog's target is a full node like the list prefab, with the same buttons and
			// the same manager.
			SceneBuilder.Set(search, "target", Node("Target", search.transform, ui, manager));
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("RequestButton", search.transform), search.onClickRequest);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("CloseButton", search.transform), search.onClickClose);
			SceneBuilder.Set(ui, "searchDialog", search);

			SceneBuilder.Set(manager, "ui", ui);
			SceneBuilder.Set(manager, "windowTweenUi", SceneBuilder.WindowTween(ui.transform));
		}

		// The list's order, as CreateFriendProduct takes it (0 hero power, 1 last login), handed to ChangeDropdown.
		static Dropdown Sort(FriendUi ui)
		{
			Dropdown sort = SceneBuilder.Add<Dropdown>("SortDropdown", ui.transform);
			sort.AddOptions(new List<string> { "パワー順", "ログイン順" });
			// AddObjectPersistentListener stores the call in the event's serialized listener list
			// and passes the dropdown itself rather than the chosen index. It is an editor API, so
			// this builder needs the editor.
			UnityEventTools.AddObjectPersistentListener<Dropdown>(sort.onValueChanged, ui.ChangeDropdown, sort);
			return sort;
		}

		// A listed player (its buttons call FriendData's handlers: OnClickRequest, OnClickApproval, OnClickRemove, …;
		// its HomeButton calls the FriendManager's OnClickHome, which opens FriendHome), each copy calling its own.
		static FriendData Node(string name, Transform parent, FriendUi ui, FriendManager manager)
		{
			FriendData node = SceneBuilder.Add<FriendData>(name, parent);
			Transform t = node.transform;
			SceneBuilder.Set(node, "ui", ui);
			// CreateDelegate binds OnClickHome by name on this one manager, so every node's
			// HomeButton reaches the same manager. A missing or mismatched method throws
			// ArgumentException.
			SceneBuilder.Set(node, "HomeButton", SceneBuilder.Button(t, "HomeButton", (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), manager, "OnClickHome")));
			// The remaining buttons call methods of this node itself.
			SceneBuilder.Set(node, "RemoveButton", SceneBuilder.Button(t, "RemoveButton", node.OnClickRemove));
			SceneBuilder.Set(node, "RequestButton", SceneBuilder.Button(t, "RequestButton", node.OnClickRequest));
			SceneBuilder.Set(node, "CancelButton", SceneBuilder.Button(t, "CancelButton", node.OnClickCancel));
			SceneBuilder.Set(node, "ApprovalButton", SceneBuilder.Button(t, "ApprovalButton", node.OnClickApproval));
			SceneBuilder.Set(node, "DenialButton", SceneBuilder.Button(t, "DenialButton", node.OnClickDenial));
			return node;
		}
	}
}
