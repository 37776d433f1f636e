/*
 * Clones a template renderer once per dropped item, gives each clone the item texture and spreads
 * the clones in a ring. Each clone runs its own coroutine that moves it along a hop for dropTime
 * seconds and then places it on its target.
 */
using UnityEngine;
using System.Collections;

namespace Sentai
{
	/// <summary>
	/// 敵撃破時のドロップアイテム演出. アイコンのテクスチャを貼った板を飛び散らせる.
	/// </summary>
	public class DropItemEffect : MonoBehaviour
	{
		[SerializeField]
		private Renderer itemBase;
		[SerializeField]
		private float spreadRadius = 0.5f;
		[SerializeField]
		private float jumpHeight = 1f;
		[SerializeField]
		private float dropTime = 0.6f;

		/// <summary>
		/// num個のアイテムを生成する
		/// </summary>
		public void CreateDropItem(int num, Texture texture)
		{
			for (int i = 0; i < num; i++) {
				// The clone copies the template's active state, so it is switched on explicitly
				// below.
				Renderer item = Instantiate(itemBase);
				item.transform.SetParent(transform, false);
				item.transform.localPosition = Vector3.zero;
				// Setting Renderer.material gives each clone its own material instance, so
				// changing this texture does not affect the template.
				item.material.mainTexture = texture;
				item.gameObject.SetActive(true);

				// The angles are evenly spaced with up to ±15° of jitter. For num 4, the base
				// angles are 0, 90, 180 and 270. A num of 0 never reaches this division.
				float angle = (360f / num) * i + Random.Range(-15f, 15f);
				Vector3 target = Quaternion.Euler(0f, angle, 0f) * Vector3.forward * spreadRadius;
				StartCoroutine(Drop(item.transform, target));
			}
		}

		private IEnumerator Drop(Transform item, Vector3 target)
		{
			float time = 0f;
			while (time < dropTime) {
				float rate = time / dropTime;
				Vector3 position = Vector3.Lerp(Vector3.zero, target, rate);
				// The height 4·h·r·(1−r) is 0 at the start and end and equals jumpHeight at r =
				// 0.5.
				position.y = jumpHeight * 4f * rate * (1f - rate);
				item.localPosition = position;
				time += Time.deltaTime;
				yield return null;
			}
			// The final frame can stop short of rate 1, so the item is placed exactly on its
			// target once the loop ends.
			item.localPosition = target;
		}
	}
}
