/*
 * Holds one persistent root object and exposes its Transform and GameObject through static
 * properties that read from Instance.
 */
using UnityEngine;

namespace Sentai
{
	public class ResidentRoot : SingletonMonoBehaviour<ResidentRoot> {
		private Transform	rootResindentTrans;
		public static Transform RootResindentTrans {
			get {
				return SingletonMonoBehaviour<ResidentRoot>.Instance.rootResindentTrans;
			}
		}
		public static GameObject RootResindentObj {
			get {
				return SingletonMonoBehaviour<ResidentRoot>.Instance.rootResindentTrans.gameObject;
			}
		}

		/// <summary>
		/// 起動時の処理
		/// </summary>
		private void AwakeSingleton() {
			DontDestroyOnLoad (this.gameObject);
			// The field is null until this runs, and RootResindentObj then returns this same
			// GameObject.
			rootResindentTrans = this.gameObject.transform;
		}
	}
}
