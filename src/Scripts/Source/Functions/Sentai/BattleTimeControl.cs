/*
 * Scales battle time: static factors are multiplied into a world product or a game product, and
 * each instance scales one of them by its own timeScale.
 */
using UnityEngine;

namespace Sentai
{
	/**
	 *　戦闘用タイムスケール
	 */
	public class BattleTimeControl : TimeControl{
		public static float gameTimeScale = 1f;
		public static float battleTimeScale  = 1f;
		public static float dealCardTimeScale = 1f;
		public static float pauseTimeScale = 1f;
		public static float fastFowardTimeScale = 1f;
		public static float eventTimeScale = 1f;


		public override float totalTimeScale {
			get {
				return timeScale * (isGameTimeScale? GameTotalTimeScale : WorldTotalTimeScale);
			}
		}

		public static float WorldTotalTimeScale {
			get {
				return battleTimeScale * pauseTimeScale * eventTimeScale * fastFowardTimeScale * dealCardTimeScale;
			}
		}

		/// <summary>
		/// Same as the world product except that gameTimeScale replaces eventTimeScale. With battle
		/// 2, fast-forward 1.5, event 0 and the rest 1, the world product is 0 but the game product
		/// is 3.
		/// </summary>
		public static float GameTotalTimeScale {
			get {
				return gameTimeScale * battleTimeScale * pauseTimeScale * fastFowardTimeScale * dealCardTimeScale;
			}
		}

		public static float WorldDeltaTime{
			get{
				return WorldTotalTimeScale * Time.deltaTime;
			}
		}

		public static float GameDeltaTime{
			get{
				return GameTotalTimeScale * Time.deltaTime;
			}
		}

		private bool isGameTimeScale;

		public BattleTimeControl(bool isGameTimeScale = false){
			this.isGameTimeScale = isGameTimeScale;
		}

		/// <summary>
		/// Reports battle time from BattleManager instead of engine time.
		/// </summary>
		public override float GetTime(){
			return Sentai.BattleManager.GetBattleTime();
		}

	}

}
