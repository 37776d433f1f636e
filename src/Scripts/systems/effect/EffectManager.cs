/*
 * Creates effects by spawning their prefab from the object pool and playing it through an
 * EffectPlayer, which is added if the prefab has none. Prefabs are looked up per Effect value,
 * first in the effects asset bundle and then under Resources/Effects, and the singleton instance
 * caches the result. CreateEffectDelay runs the same creation on that instance after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Sentai
{
	/// <summary>
	/// エフェクトの生成(プールから取り出して再生する)
	/// </summary>
	public class EffectManager : SingletonMonoBehaviour<EffectManager>
	{
		private const string ResourcesPath = "Effects/";

		private Dictionary<Effect, GameObject> prefabs = new Dictionary<Effect, GameObject>();

		public static EffectPlayer CreateEffect(Effect effect, Vector3 position)
		{
			return CreateEffect(effect, position, Quaternion.identity);
		}

		public static EffectPlayer CreateEffect(Effect effect, Vector3 position, Quaternion rotation)
		{
			return CreateEffect(Instance.GetPrefab(effect), position, rotation);
		}

		public static EffectPlayer CreateEffect(GameObject prefab, Vector3 position, Quaternion rotation)
		{
			// A missing prefab returns null, so callers get no player rather than a spawned
			// object.
			if (prefab == null) {
				return null;
			}
			GameObject effectObject = ObjectPoolManager.Spawn(prefab, position, rotation);
			EffectPlayer player = effectObject.GetComponent<EffectPlayer>();
			if (player == null) {
				player = effectObject.AddComponent<EffectPlayer>();
			}
			player.Play();
			return player;
		}

		/// <summary>
		/// 指定秒数後にエフェクトを生成する
		/// </summary>
		public static void CreateEffectDelay(Effect effect, Vector3 position, Quaternion rotation, float delay)
		{
			// The delay is measured in scaled time, because WaitForSeconds is used.
			Instance.StartCoroutine(Instance.CreateEffectDelayCoroutine(effect, position, rotation, delay));
		}

		private IEnumerator CreateEffectDelayCoroutine(Effect effect, Vector3 position, Quaternion rotation, float delay)
		{
			yield return new WaitForSeconds(delay);
			CreateEffect(effect, position, rotation);
		}

		/// <summary>
		/// プレハブはアセットバンドル(effects)から読み込み済みならそれを、なければResourcesから取得する
		/// </summary>
		private GameObject GetPrefab(Effect effect)
		{
			GameObject prefab;
			// A cached entry that is null or destroyed is looked up again, so a prefab that was
			// missing earlier is retried on the next call.
			if (prefabs.TryGetValue(effect, out prefab) && prefab != null) {
				return prefab;
			}
			// The enum value's name is the asset name: a value named Hit would load Effects/Hit
			// from Resources.
			string name = effect.ToString();
			prefab = AssetBundleUtility.GetAsset<GameObject>(AssetBundleType.effects, name);
			if (prefab == null) {
				prefab = Resources.Load<GameObject>(ResourcesPath + name);
			}
			if (prefab == null) {
				Debug.LogError("Effect not found: " + name);
			}
			prefabs[effect] = prefab;
			return prefab;
		}
	}
}
