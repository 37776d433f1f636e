/*
 * Drives a press-and-hold badge spending button. While the button is held past a short delay,
 * Update adds a fixed slice of the next level's badge cost to UseBadge at a steady tick and
 * launches a coloured projectile for each slice. The pointer handlers set the shared isPress flag,
 * reset the total on each new press, and toggle a reused charge effect and a looping sound.
 * Projectiles are enumerators that Update steps by hand. Each one flies along a random curve and
 * spawns a hit effect when it lands.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sentai
{
	public class UpgradeBadgeButton : CustomMonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		private float defaultMax = 0.5f;
		private int addBadge = 1;
		/// <summary>
		/// Projectile enumerators in flight. Update advances each one step per frame and drops it
		/// once MoveNext reports it finished.
		/// </summary>
		private List<IEnumerator> projectileUpdates = new List<IEnumerator>();

		private const float PROJECTILE_TIME = 0.5f;

		private float defaultTime = 1.5f;
		private int split = 25;

		[SerializeField]
		private EffectPlayer chargeEffectBase;
		[SerializeField]
		private EffectPlayer projectileEffectBase;
		[SerializeField]
		private EffectPlayer hitEffectBase;
		[SerializeField]
		private RectTransform projectileStartPos;
		[SerializeField]
		private RectTransform projectileEndPos;

		private float countTime;
		private float countTimeMax;
		private bool isPress;
		private float useBadge;
		private bool enableAddBadge;
		private Character.Color color;
		private EffectPlayer chargeEffect;

		private int nextBadgeCount;
		private float defaultUseBadge;

		//長押しし始めて増え始めるまでの時間
		private float startInterval = 0f;

		//長押しし始めて増え始めるまでにかかかる時間
		private float startIntervalMax = 0.5f;

		public bool IsPress {
			get {
				return this.isPress;
			}
		}

		public float UseBadge
		{
			get{
				return this.useBadge;
			}
		}

		public void SetColor(Character.Color color)
		{
			this.color = color;
		}

		public void EnableAddBadge(bool enable)
		{
			enableAddBadge = enable;
		}

		public void SetNextBadgeCount(int value)
		{
			this.nextBadgeCount = value;
		}

		void Update()
		{
			if(nextBadgeCount == 0)
			{
				//上限のレベルに達しているかレベルアップを行え無いので処理を抜ける
				return;
			}
			// With defaultTime 1.5 and split 25, a tick is 0.06 s. With nextBadgeCount 100, each
			// tick adds 4, so about 1.5 s of holding after the start delay adds the full 100.
			// countTime is reset to zero on each tick, so leftover time is dropped and ticks run
			// slightly slower.
			float interpolatTime = defaultTime / split;

			//MAXのレベルから考慮して必要なバッチ数を調整する
			defaultUseBadge = (float)nextBadgeCount / (float)split;

			// 押すと増えていく
			// だんだん増えるスピードを速める
			if (isPress)
			{
				//指押し始めて値が上昇し始めるまで待つ処理
				//押し始めてすぐに長押し判定になるので、一瞬押したくらいでは上昇しないようにしている。
				startInterval += Time.deltaTime;

				if(startInterval < startIntervalMax)
				{
					return;
				}

				countTime += Time.deltaTime;
				if (interpolatTime <= countTime)
				{
					countTime = 0;
					// When adding is disabled, the tick timer still resets, but nothing is added
					// and no projectile is launched.
					if (enableAddBadge)
					{
						useBadge += defaultUseBadge;

						//上限値はInt32の最大値文を一で納める。
						//たまにサーバー側で限界値のエラーが発生する
						int maxValue = 999999999;
						useBadge = System.Math.Min(useBadge, maxValue);
						projectileUpdates.Add(UpgradeProjectile());
					}
				}
			}
			else
			{
				countTime = 0;
				startInterval = 0;
			}

			// This line runs only when Update reaches its end. During the start delay, or while
			// nextBadgeCount is zero, projectiles in flight do not advance.
			projectileUpdates.RemoveAll(x => !x.MoveNext());
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			isPress = true;
			if (!GetComponent<Button>().interactable)
			{
				return;
			}
			countTimeMax = defaultMax;
			// Each press starts the total from zero, so UseBadge reflects only the current hold.
			useBadge = 0;
			addBadge = 1;
			// The charge effect is created once and kept as a child. Later presses only recolour
			// it and turn its emission back on.
			if (chargeEffect == null)
			{
				chargeEffect = Instantiate(chargeEffectBase);
				chargeEffect.transform.SetParent(transform, false);
				chargeEffect.transform.position = projectileStartPos.position;
				chargeEffect.Play();
			}
			chargeEffect.SetColor(color);
			chargeEffect.SetEnableEmission(true);
			AtomSoundManager.PlayLoopSe(SeCue.strengthen_badge);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			isPress = false;
			if (!GetComponent<Button>().interactable)
			{
				return;
			}
			if (chargeEffect != null)
			{
				chargeEffect.SetEnableEmission(false);
			}
			AtomSoundManager.StopLoopSe(SeCue.strengthen_badge);
		}

		private IEnumerator UpgradeProjectile()
		{
			var projectile = Instantiate(projectileEffectBase);
			projectile.SetColor(color);
			projectile.transform.SetParent(transform, false);
			projectile.transform.position = projectileStartPos.position;
			// なるべく消えるように
			projectile.deadTime = 1;
			projectile.Play();
			yield return 0;
			float time = 0;
			Vector3 start = projectileStartPos.position;
			Vector3 end = projectileEndPos.position;
			var distanceVec = projectileEndPos.position - projectileStartPos.position;
			// Random.Range with integer bounds returns 0 or 1, so the offset goes to either side
			// of the start-to-end line with equal chance. The offset is perpendicular to that line
			// and is scaled by a random factor from 0 to 1.
			Vector3 bezierOffset = (Random.Range(0, 2) < 1) ? new Vector3(distanceVec.y, -distanceVec.x, 0) : new Vector3(-distanceVec.y, distanceVec.x, 0);
			bezierOffset *= Random.value;
			bezierOffset.z = 0;
			// The last two control points are both the end position. The second point is the start
			// shifted by the offset, with a z of 10.
			var curveBezier = new Bezier(start, new Vector3(start.x, start.y, 10) + bezierOffset, end, end);
			while (time <= PROJECTILE_TIME)
			{
				// Progress is eased with easeInOutQuad over the 0.5 s flight, so the projectile
				// starts and ends slowly.
				float easeTime = uTools.EaseManager.EasingFromType(0, 1, time / PROJECTILE_TIME, uTools.EaseType.easeInOutQuad);
				projectile.transform.position = curveBezier.GetPointAtTime(easeTime);
				time += Time.deltaTime;
				yield return 0;
			}
			projectile.SetEnableEmission(false, true);
			var hit = Instantiate(hitEffectBase);
			hit.SetColor(color);
			hit.transform.SetParent(transform, false);
			hit.transform.position = projectile.transform.position;
			hit.Play();
		}

	}
}
