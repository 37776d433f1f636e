// Stands in for the Unity engine (UnityEngine.dll): Instantiate's copy of an object and what it holds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(Object).Assembly;

		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Pose? pose)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var copy = original.Copy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = null;
			PlayerLoop.Build(() =>
			{
				root = CopyTree(src, map);
				foreach (var pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
				root.name = src.name + "(Clone)";
				if (worldSpace && pose == null)
				{
					root.tf.localPosition = src.tf.position;
					root.tf.localRotation = src.tf.rotation;
					root.tf.localScale = src.tf.lossyScale;
				}
				if (parent != null) root.tf.SetParent(parent, worldSpace && pose == null);
				if (pose != null) root.tf.SetPositionAndRotation(pose.Value.position, pose.Value.rotation);
			});
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			var g = src.tf is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
			map[src] = g;
			map[src.tf] = g.tf;
			g.active = src.active;
			g.tag = src.tag;
			g.layer = src.layer;
			g.placeholder = src.placeholder;
			g.tf.CopyFrom(src.tf);
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.isEnabled;
				map[c] = copy;
				g.Attach(copy);
			}
			foreach (var child in src.tf.children)
			{
				if (child.destroyed) continue;
				var cg = CopyTree(child.go, map);
				cg.tf.parentTf = g.tf;
				g.tf.children.Add(cg.tf);
			}
			return g;
		}

		// The fields the engine would serialize: for the game's types those public or [SerializeField];
		// for the engine's own types all they hold.
		internal static IEnumerable<FieldInfo> Serialized(Type type)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool own = t.Assembly == engine;
				foreach (var f in t.GetFields(Fields))
				{
					if (f.IsLiteral || f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					if (!own && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (Serializable(f.FieldType)) yield return f;
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t == typeof(object) || t.IsPointer) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(object).Assembly || t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			if (t.IsValueType) return true;
			return !t.IsAbstract && (t.Assembly == engine || (t.Attributes & TypeAttributes.Serializable) != 0);
		}

		static bool Element(Type t) { return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && Serializable(t); }

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
		{
			foreach (var f in Serialized(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case string _: return v;
				case Array a:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth), i);
					return arr;
				case IList list when v.GetType().IsGenericType:
					var l = (IList)Activator.CreateInstance(v.GetType());
					foreach (var x in list) l.Add(CopyValue(x, map, depth));
					return l;
			}
			var type = v.GetType();
			if (type.IsValueType) return v;
			if (depth >= 10) return null;
			object copy;
			try { copy = Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(type); }
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}

	// A scene or a prefab holds the objects its components' serialized fields point at; here they are made
	// when the component is built: a blank child for an engine type, the scene's one object for a game type (made
	// as a child of the first that holds it, so it goes with that scene).
	// A field of a game's [Serializable] class is never null, as the serializer makes it; its fields are filled too.
	internal static class References
	{
		static readonly Assembly engine = typeof(Object).Assembly;

		internal static void Fill(Component c)
		{
			var type = c.GetType();
			if (type.Assembly == engine) return;
			Fill(c, c, type, 0);
		}

		static void Fill(Component c, object target, Type type, int depth)
		{
			foreach (var f in Cloner.Serialized(type))
			{
				var ft = f.FieldType;
				object held = f.GetValue(target);
				if (ft.IsClass && !ft.IsArray && !ft.IsGenericType && ft != typeof(string) && ft.Assembly != engine && !typeof(Object).IsAssignableFrom(ft))
				{
					if (depth >= 7 || ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) continue;
					if (held == null) f.SetValue(target, held = Activator.CreateInstance(ft, true));
					Fill(c, held, ft, depth + 1);
					continue;
				}
				if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
				if (held != null) continue;
				// Unity leaves an unassigned GameObject or Component field null. Here such a field
				// is filled when the component is built: an engine type gets a new child named
				// after the field, and a game type gets the first object of that type found, or
				// else a new child holding one.
				var value = ft.Assembly == engine ? Child(c, f.Name, ft) : SceneObject(c, ft);
				if (value != null) f.SetValue(target, value);
			}
		}

		static Object Child(Component owner, string name, Type type)
		{
			var concrete = Concrete.Of(type);
			if (concrete == null) return null;
			bool rect = owner.transform is RectTransform || concrete == typeof(RectTransform) || concrete.Namespace == "UnityEngine.UI";
			var g = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
			g.tf.SetParent(owner.transform, false);
			if (type == typeof(GameObject)) return g;
			if (typeof(Transform).IsAssignableFrom(concrete)) return g.tf;
			return g.AddComponent(concrete);
		}

		// A UI behaviour's reference is a UI object too.
		static Object SceneObject(Component owner, Type type)
		{
			foreach (var o in PlayerLoop.FindObjects(type, true)) return o;
			var concrete = Concrete.Of(type);
			if (concrete == null) return null;
			var g = owner.transform is RectTransform ? new GameObject(concrete.Name, typeof(RectTransform)) : new GameObject(concrete.Name);
			g.tf.SetParent(owner.transform, false);
			return g.AddComponent(concrete);
		}
	}
}
