/*
 * Plays every particle system under an effect object and returns the object to the pool when it is
 * done, either once deadTime has passed or once no particle system is still playing. The systems
 * are collected once, including inactive children, and cached. Play, SetEnableEmission and Despawn
 * share the playing and despawned flags, so a pooled object can be played again and is handed back
 * only once per play.
 */
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// エフェクト(パーティクル群)の再生・色・放出・回収
	/// </summary>
	public class EffectPlayer : MonoBehaviour
	{
		/// <summary>0より大きければ、再生からこの秒数で回収する</summary>
		public float deadTime;

		/// <summary>
		/// Cached on first access, so children added later are not picked up.
		/// </summary>
		private ParticleSystem[] particles;
		private bool playing;
		private bool despawned;
		private float playTime;

		private ParticleSystem[] Particles {
			get {
				if (particles == null) {
					particles = GetComponentsInChildren<ParticleSystem>(true);
				}
				return particles;
			}
		}

		/// <summary>
		/// 再生する. ループしないパーティクルが全て終わると自動で回収する.
		/// </summary>
		public void Play()
		{
			despawned = false;
			playTime = 0f;
			foreach (ParticleSystem particle in Particles) {
				ParticleSystem.EmissionModule emission = particle.emission;
				// Emission is turned back on because an earlier SetEnableEmission(false) on this
				// pooled object would otherwise leave it silent.
				emission.enabled = true;
				particle.Play();
			}
			playing = true;
		}

		public void SetColor(Character.Color color)
		{
			SetColor(GetColor(color));
		}

		public void SetColor(Color color)
		{
			foreach (ParticleSystem particle in Particles) {
				ParticleSystem.MainModule main = particle.main;
				main.startColor = color;
			}
		}

		/// <summary>
		/// パーティクルの放出を切り替える. despawn指定時は残りのパーティクルが消えたら回収する.
		/// </summary>
		public void SetEnableEmission(bool enable, bool despawn = false)
		{
			foreach (ParticleSystem particle in Particles) {
				ParticleSystem.EmissionModule emission = particle.emission;
				emission.enabled = enable;
			}
			// Stopping lets live particles finish while no new ones are emitted. Setting playing
			// lets LateUpdate despawn once all have stopped. With no particle systems, there is
			// nothing to wait for.
			if (!enable && despawn) {
				if (Particles.Length == 0) {
					Despawn();
					return;
				}
				foreach (ParticleSystem particle in Particles) {
					particle.Stop();
				}
				playing = true;
			}
		}

		/// <summary>
		/// プールへ回収する
		/// </summary>
		public void Despawn()
		{
			// Prevents returning the same object to the pool twice, for example an outside Despawn
			// after LateUpdate has already despawned it.
			if (despawned) {
				return;
			}
			despawned = true;
			playing = false;
			ObjectPoolManager.Despawn(gameObject);
		}

		void LateUpdate()
		{
			if (!playing) {
				return;
			}
			playTime += Time.deltaTime;
			// Example: with deadTime at 1.5, the effect despawns on the first frame where
			// accumulated time reaches 1.5, even if particles are still alive. A deadTime of 0
			// turns this timer off.
			if (deadTime > 0f && playTime >= deadTime) {
				Despawn();
				return;
			}
			// An effect with no particle systems is despawned only by deadTime.
			if (Particles.Length == 0) {
				return;
			}
			// Any single system still playing keeps the effect alive for this frame.
			foreach (ParticleSystem particle in Particles) {
				if (particle.isPlaying) {
					return;
				}
			}
			Despawn();
		}

		public static Color GetColor(Character.Color color)
		{
			switch (color) {
			case Character.Color.RED: return Color.red;
			case Character.Color.BLUE: return Color.blue;
			case Character.Color.YELLOW: return Color.yellow;
			case Character.Color.PINK: return new Color(1f, 0.5f, 0.75f);
			case Character.Color.GREEN: return Color.green;
			case Character.Color.ORANGE: return new Color(1f, 0.5f, 0f);
			case Character.Color.PURPLE: return new Color(0.6f, 0.2f, 0.8f);
			case Character.Color.BLACK: return Color.black;
			case Character.Color.GOLD: return new Color(1f, 0.85f, 0.3f);
			case Character.Color.SILVER: return new Color(0.75f, 0.75f, 0.8f);
			// Any colour without a case here falls back to white.
			default: return Color.white;
			}
		}
	}
}
