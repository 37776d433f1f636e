using System;
using System.Reflection;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using uTools;

namespace Sentai.Host
{
	// What every scene holds, since no scene files exist.
	// A scene is a static class `<Name>Scene` in namespace Sentai.Host.Scenes (one file in host/Scenes/) with a
	// `public static void Build()`; RegisterAll registers it under <Name>. Build makes the scene's root objects as
	// the scene file holds them: Root(...) for the SceneRoot and its UI roots, Add<T> for the behaviours, Set for
	// a private serialized field, OnClick/OnFinished for what the scene wires. Serialized fields left null are
	// filled by the engine after Build (a blank child, or the scene's one object of a game behaviour type).
	public static class SceneBuilder
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static void RegisterAll()
		{
			foreach (Type t in typeof(SceneBuilder).Assembly.GetTypes())
			{
				if (t.Namespace != "Sentai.Host.Scenes" || !t.Name.EndsWith("Scene")) continue;
				MethodInfo build = t.GetMethod("Build", BindingFlags.Static | BindingFlags.Public);
				if (build == null) continue;
				EnginePlayer.RegisterScene(t.Name.Substring(0, t.Name.Length - "Scene".Length), (Action)Delegate.CreateDelegate(typeof(Action), build));
			}
		}

		// A new object (under parent, or a root of the scene being built).
		public static GameObject Object(string name, Transform parent = null, bool active = true)
		{
			var go = new GameObject(name, typeof(RectTransform));
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(active);
			return go;
		}

		// A new object holding T.
		public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
		{
			return Object(name, parent, active).AddComponent<T>();
		}

		// The scene's SceneRoot: game root, and each UI root under its own canvas (SceneManager moves the root
		// under the resident UI and destroys the canvas left behind). The scene's initializer and pre-load
		// setting objects are the objects that hold them.
		public static SceneRoot Root(string sceneName, Component initializer = null, params Component[] preLoadAssetSettingEvents)
		{
			var root = Add<SceneRoot>(sceneName);
			Set(root, "gameRoot", Object("GameRoot").transform);
			Set(root, "ssOverlayUiRoot", UiRoot("SsOverlayCanvas", "SsOverlayUiRoot", RenderMode.ScreenSpaceOverlay));
			Set(root, "ssCameraUiRoot", UiRoot("SsCameraCanvas", "SsCameraUiRoot", RenderMode.ScreenSpaceCamera));
			Set(root, "ssCameraUiForegroundRoot", UiRoot("SsCameraForegroundCanvas", "SsCameraUiForegroundRoot", RenderMode.ScreenSpaceCamera));
			Set(root, "defaultSSCamera", Add<Camera>("SceneCamera"));
			Set(root, "modelCamera", Add<Camera>("ModelCamera", root.GameRoot));
			Set(root, "preLoadAssets", new string[0]);
			Set(root, "SceneInitalizer", initializer != null ? initializer.gameObject : null);
			Set(root, "preLoadAssetSettingEventObjects", Array.ConvertAll(preLoadAssetSettingEvents, c => c.gameObject));
			return root;
		}

		static RectTransform UiRoot(string canvasName, string name, RenderMode mode)
		{
			var canvas = Add<Canvas>(canvasName);
			canvas.renderMode = mode;
			return Object(name, canvas.transform).GetComponent<RectTransform>();
		}

		// Sets a serialized field (any access level, declared on the type or a base).
		public static void Set(object target, string field, object value)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, Flags | BindingFlags.DeclaredOnly);
				if (f == null) continue;
				f.SetValue(target, value);
				return;
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}

		// A dialog as the scene holds it: closed, with its window and back tweens.
		public static T Dialog<T>(string name, Transform parent) where T : BaseDialogUi
		{
			T dialog = Add<T>(name, parent, false);
			Set(dialog, "tweenScale", Tween<WindowAnimation>("Window", dialog.transform, 0.2f));
			Set(dialog, "tweenAlpha", Tween<uTweenAlpha>("Back", dialog.transform, 0.2f));
			return dialog;
		}

		// The window's slide-in as a scene's WindowTweenUi holds it.
		public static WindowTweenUi WindowTween(Transform window)
		{
			WindowTweenUi tween = Add<WindowTweenUi>("WindowTweenUi", window);
			Set(tween, "windowTweens", new[] { Tween<uTweenScale>("WindowScale", window, 0.2f) });
			Set(tween, "windowCanvasGroups", new[] { window.gameObject.AddComponent<CanvasGroup>() });
			return tween;
		}

		// A button wired to its handler.
		public static Button Button(Transform parent, string name, UnityAction handler)
		{
			return OnClick(Add<Button>(name, parent), handler);
		}

		// A handler of the scene's objects is wired as the scene file holds it (a copy of a prefab calls its copy's).
		public static Button OnClick(Button button, UnityAction handler)
		{
			if (handler.Target is UnityEngine.Object) UnityEventTools.AddPersistentListener(button.onClick, handler);
			else button.onClick.AddListener(handler);
			return button;
		}

		// A card icon's button, passing the card to its OnClick.
		public static CardData CardButton(CardData card)
		{
			UnityEventTools.AddObjectPersistentListener<CardData>(card.gameObject.AddComponent<Button>().onClick, card.OnClick, card);
			return card;
		}

		// An animation clip as an animator controller holds it: its length, and a message sent when it ends.
		public static AnimationClip Clip(string name, float length, string endEvent = null)
		{
			var clip = new AnimationClip { name = name, length = length };
			if (endEvent != null) clip.AddEvent(new AnimationEvent { functionName = endEvent, time = length });
			return clip;
		}

		// A tween as the scene holds it: disabled until played, calling handler when it ends.
		public static T Tween<T>(string name, Transform parent, float duration, UnityAction onFinished = null) where T : uTweener
		{
			var tween = Add<T>(name, parent);
			tween.duration = duration;
			tween.enabled = false;
			if (onFinished != null) tween.onFinished.AddListener(onFinished);
			return tween;
		}
	}
}
