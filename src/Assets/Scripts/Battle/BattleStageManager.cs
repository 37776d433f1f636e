/*
 * Static state for the stage being fought. info and mStage are assigned from outside, then Init
 * resets the battle index and enemy cursor and parses mStage.endCondition into conditions and a
 * time limit. During play GetInitEnemyFromCurrentBattle supplies the starting lineup, GetNextEnemy
 * hands out the rest one by one, and IsEndBattle either reports the last battle or moves to the
 * next one and resets the cursor. The Can checks and SetDefaultCamera derive battle rules and
 * camera placement from the stage type and party size.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * 挑戦中のステージ（バトル・敵・背景・制限時間・終了条件）の管理クラス
 **/
namespace Sentai {
	public class BattleStageManager {

		/** ステージの終了条件「条件キー;条件値;比較演算子」 **/
		public class StageEndCondition {
			public string key;
			public string value;
			public string op;
			/// <summary>
			/// Set by Init from the key, which may be a numeric flag value or a flag name.
			/// </summary>
			public BattleRequest.Flag flag;
		}

		/** サーバーから受け取ったバトル開始情報 **/
		public static BattleStartDto info;

		/** ステージのマスターデータ **/
		public static MStage mStage;

		/** 現在のバトル **/
		public static int currentBattleIndex { get; private set; }

		/** 現在のバトルで次に登場する敵 **/
		private static int nextEnemyIndex;

		private static List<StageEndCondition> endConditions = new List<StageEndCondition>();

		/// <summary>
		/// 0 means no limit; IsTimeLimit and AddTimeLimit both test for a positive value.
		/// </summary>
		private static float timeLimit;

		private const string DEFAULT_BACKGROUND = "haikei03_a";

		public static void Init() {
			currentBattleIndex = 0;
			// The cursor starts after the enemies placed at battle start, so GetNextEnemy hands
			// out only the rest.
			nextEnemyIndex = GetInitEnemyFromCurrentBattle().Count;

			endConditions.Clear();
			timeLimit = 0f;
			if (mStage != null && !string.IsNullOrEmpty(mStage.endCondition)) {
				// Entries are split by '#' and their fields by ';'; an entry such as TIME_UP;90
				// gives key TIME_UP, value 90 and an empty op.
				foreach (string cond in mStage.endCondition.Split('#')) {
					string[] args = cond.Split(';');
					// Entries with fewer than two fields are skipped, as are those further down
					// whose key matches no flag.
					if (args.Length < 2) {
						continue;
					}
					StageEndCondition condition = new StageEndCondition();
					condition.key = args[0].Trim();
					condition.value = args[1].Trim();
					condition.op = (args.Length < 3) ? string.Empty : args[2].Trim();
					int flagValue;
					BattleRequest.Flag flag;
					// A number must be a defined flag value; otherwise the key is tried as a flag
					// name, ignoring case.
					if (int.TryParse(condition.key, out flagValue) && Enum.IsDefined(typeof(BattleRequest.Flag), flagValue)) {
						condition.flag = (BattleRequest.Flag)flagValue;
					}
					else if (Enum.TryParse(condition.key, true, out flag)) {
						condition.flag = flag;
					}
					else {
						continue;
					}
					endConditions.Add(condition);

					float seconds;
					// A later time condition overwrites an earlier one; a value that does not
					// parse leaves timeLimit unchanged but the condition is still kept.
					if ((condition.flag == BattleRequest.Flag.TIME_UP || condition.flag == BattleRequest.Flag.TIME_OVER)
						&& float.TryParse(condition.value, out seconds)) {
						timeLimit = seconds;
					}
				}
			}
		}

		public static StageEndCondition GetStageEndCondition(BattleRequest.Flag flag) {
			// The first condition with that flag, or null when none was parsed.
			return endConditions.Find(x => x.flag == flag);
		}

		/** デッキ（カード）で戦うバトルか。挑戦クエストとVSサーメイド戦はパーティで戦う **/
		public static bool IsDeckBattle() {
			return mStage != null && mStage.stgType != 2 && mStage.stgType != 5;
		}

		public static bool IsTimeLimit() {
			return 0f < timeLimit;
		}

		public static float GetTimeLimit() {
			return timeLimit;
		}

		public static void AddTimeLimit(float time) {
			// Adds only to an existing limit, so a stage without one never gains a timer, and zero
			// or negative times are ignored.
			if (!IsTimeLimit() || time <= 0f) {
				return;
			}
			timeLimit += time;
			if (SingletonMonoBehaviour<BattleManager>.DoesInstanceExist()) {
				// The motion shows the rounded seconds, e.g. 2.6 shows 3, while the limit keeps
				// the exact value; it is skipped when no BattleManager exists.
				SingletonMonoBehaviour<BattleManager>.Instance.StartCoroutine(BattleManager.addTimeMotion(Mathf.RoundToInt(time)));
			}
		}

		/** 連携攻撃ができるか **/
		public static bool CanChain() {
			return IsDeckBattle();
		}

		/** 戦隊チェンジができるか（最初のチュートリアルでも教える） **/
		public static bool CanSentaiChange() {
			return IsDeckBattle();
		}

		public static bool CanSentaiCombo() {
			return IsDeckBattle();
		}

		public static bool CanSuperSkill() {
			return IsDeckBattle();
		}

		/** レジェンディア一覧を開けるか **/
		public static bool CanLegendiaList() {
			// IsDeckBattle runs first and fails for a null mStage, so mStage.stageId is never read
			// through null.
			return IsDeckBattle() && mStage.stageId != TutorialManager.TutorialStageId_1;
		}

		public static int GetBattleNum() {
			return (info == null || info.listBattleDto == null) ? 0 : info.listBattleDto.Count;
		}

		private static BattleDto GetCurrentBattle() {
			if (currentBattleIndex < GetBattleNum()) {
				return info.listBattleDto[currentBattleIndex];
			}
			return null;
		}

		public static int GetBattleId() {
			BattleDto battle = GetCurrentBattle();
			return (battle == null) ? 0 : battle.battleId;
		}

		/** 最後のバトルなら true、続くなら次のバトルへ進める **/
		public static bool IsEndBattle() {
			// With 3 battles, indexes 0 and 1 advance and return false, while index 2 returns true
			// and stays put; each call can change state, so call it once per battle end.
			if (GetBattleNum() <= currentBattleIndex + 1) {
				return true;
			}
			currentBattleIndex++;
			nextEnemyIndex = GetInitEnemyFromCurrentBattle().Count;
			return false;
		}

		public static string GetBackground() {
			BattleDto battle = GetCurrentBattle();
			return (battle == null || string.IsNullOrEmpty(battle.bgFile)) ? DEFAULT_BACKGROUND : battle.bgFile;
		}

		public static List<string> GetAllBackground() {
			List<string> backgrounds = new List<string>();
			for (int i = 0, size = GetBattleNum(); i < size; i++) {
				string bg = info.listBattleDto[i].bgFile;
				// Duplicates are dropped, so each background appears once, in order of first use.
				if (!backgrounds.Contains(bg)) {
					backgrounds.Add(bg);
				}
			}
			return backgrounds;
		}

		public static List<EnemyDto> GetAllEnemy() {
			List<EnemyDto> enemies = new List<EnemyDto>();
			for (int i = 0, size = GetBattleNum(); i < size; i++) {
				if (info.listBattleDto[i].listEnemyDto != null) {
					enemies.AddRange(info.listBattleDto[i].listEnemyDto);
				}
			}
			return enemies;
		}

		public static List<UserCardDto> GetAllEnemyCard() {
			// One entry per enemy across all battles, in battle order.
			return GetAllEnemy().ConvertAll(x => x.enemyCardDto);
		}

		public static List<EnemyDto> GetEnemyFromCurrentBattle() {
			BattleDto battle = GetCurrentBattle();
			if (battle == null || battle.listEnemyDto == null) {
				return new List<EnemyDto>();
			}
			List<EnemyDto> enemies = new List<EnemyDto>(battle.listEnemyDto);
			// Sorted by idx on a copy, so the server list keeps its own order.
			enemies.Sort((x, y) => x.idx.CompareTo(y.idx));
			return enemies;
		}

		/** バトル開始時に並ぶ敵（場に並べられる数まで） **/
		public static List<EnemyDto> GetInitEnemyFromCurrentBattle() {
			List<EnemyDto> enemies = GetEnemyFromCurrentBattle();
			// With five enemies and a UNIT_NUM of 3, the first three by idx start on the field and
			// Init or IsEndBattle sets the cursor to 3.
			if (BattleManager.UNIT_NUM < enemies.Count) {
				enemies.RemoveRange(BattleManager.UNIT_NUM, enemies.Count - BattleManager.UNIT_NUM);
			}
			return enemies;
		}

		/** 敵が倒れた後に出てくる敵、いなければ null **/
		public static EnemyDto GetNextEnemy() {
			List<EnemyDto> enemies = GetEnemyFromCurrentBattle();
			if (nextEnemyIndex < enemies.Count) {
				// Rebuilds the sorted list on each call and moves the cursor past the enemy it
				// returns.
				return enemies[nextEnemyIndex++];
			}
			return null;
		}

		/** 通常カメラの位置：デッキバトルは人数に合わせて固定カメラを引く、ボス戦は高めに構える **/
		public static void SetDefaultCamera(bool isDeckBattle, bool isBossCutIn, bool isRobot, int memberNum) {
			CameraControl control = BattleManager.CameraControl;
			if (control == null) {
				return;
			}
			// When neither isDeckBattle nor isBossCutIn is set, the animation camera mode is used
			// and the placement below is skipped.
			if (!isDeckBattle && !isBossCutIn) {
				control.SetDefaultCameraMode(CameraControl.DefaultCameraMode.AnimationCamera);
				return;
			}
			int num = Mathf.Clamp(memberNum, 1, BattleManager.UNIT_NUM);
			// Example: 4 members give distance 11 and height 4 (if UNIT_NUM is at least 4); a
			// robot adds 4 and 3, giving 15 and 7.
			float distance = 8f + num * 0.75f;
			float height = 3f + num * 0.25f;
			if (isRobot) {
				distance += 4f;
				height += 3f;
			}
			Vector3 position = new Vector3(0f, height, -distance);
			// Looks from the computed position toward a point just ahead of the origin, at height
			// 3 for robots and 0.8 otherwise.
			Quaternion rotation = Quaternion.LookRotation(new Vector3(0f, isRobot ? 3f : 0.8f, 1f) - position);
			// Boss cut-ins get a 45 degree field of view and other fixed views get 40.
			control.SetDefaultCameraMode(CameraControl.DefaultCameraMode.FixedCamera, position, rotation, isBossCutIn ? 45f : 40f);
		}
	}
}
