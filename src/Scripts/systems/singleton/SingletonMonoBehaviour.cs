/*
 * Base class for one-per-scene components. Instance finds an existing object of type T or creates
 * a new GameObject for it. Awake keeps the first instance and destroys later duplicate components,
 * and OnDestroy clears the static reference only when it points to this object. Derived setup goes
 * in AwakeSingleton, which runs once per object through reflection on the most derived
 * declaration.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// シーンに一つだけ存在するMonoBehaviour
	/// </summary>
	public class SingletonMonoBehaviour<T> : MonoBehaviour, ISingletonMonoBehaviour where T : MonoBehaviour
	{
		private static T instance;
		private bool awoken;

		public static T Instance {
			get {
				if (instance == null) {
					instance = (T)FindObjectOfType(typeof(T));
					if (instance == null) {
						// 存在しなければ生成する(Awakeでinstanceが設定される)
						T created = new GameObject(typeof(T).Name).AddComponent<T>();
						// Awake on the new component normally sets instance already; this assigns
						// it only if Awake did not.
						if (instance == null) {
							instance = created;
						}
					}
				}
				return instance;
			}
		}

		public static bool DoesInstanceExist() {
			return instance != null;
		}

		public bool isSingletonObject {
			get { return instance != null && (object)instance == (object)this; }
		}

		protected virtual void Awake() {
			if (instance == null) {
				instance = this as T;
			} else if ((object)instance != (object)this) {
				// 二つ目以降は破棄
				Destroy(this);
				return;
			}
			// awoken stops a second Awake on the same object from running AwakeSingleton again.
			if (awoken) {
				return;
			}
			awoken = true;
			CallAwakeSingleton();
		}

		/// <summary>
		/// 派生クラスの初期化処理(一度だけ呼ばれる)
		/// </summary>
		protected virtual void AwakeSingleton() {
		}

		private void CallAwakeSingleton() {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			// Walks from the concrete type up toward this base class and calls the first
			// AwakeSingleton declared on the way. The loop stops before this class, whose empty
			// version is called only when no declaration is found.
			for (Type type = GetType(); type != null && type != typeof(SingletonMonoBehaviour<T>); type = type.BaseType) {
				MethodInfo method = type.GetMethod("AwakeSingleton", flags, null, Type.EmptyTypes, null);
				if (method != null) {
					// DoNotWrapExceptions lets an exception from AwakeSingleton surface as itself
					// rather than wrapped in TargetInvocationException.
					method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
					return;
				}
			}
			AwakeSingleton();
		}

		protected virtual void OnDestroy() {
			// Reference comparison skips Unity's overloaded equality, so only the registered
			// object clears the slot.
			if ((object)instance == (object)this) {
				instance = null;
			}
		}
	}
}
