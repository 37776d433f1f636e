/*
 * Runs the battle's automatic deck play and tracks its running coroutines by kind. Auto pairs a
 * kind flag with the handle of the coroutine started for it. DeckAutoManager keeps at most one
 * Auto per flag through AddCoroutine. Auto mode is on only when the player's saved choice and the
 * server's AUTO_OK value are both true. SetAutoMode either starts one round of automatic action or
 * calls Reset, which stops every tracked coroutine and clears its handle while keeping the entries
 * for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// 自動実行クラス
	/// </summary>
    public class Auto
    {
        public Auto(Flag flag, Coroutine coroutine)
        {
            this.flag = flag;
            this.coroutine = coroutine;
        }

        /// <summary>
        /// 種類
        /// </summary>
        public enum Flag
        {
            /// <summary>
            /// コマンド発動
            /// </summary>
            COMMAND_UP = 1,
            /// <summary>
            /// 戦隊チェンジ
            /// </summary>
            SENTAI_CHANGE_MODE = 2,
            /// <summary>
            /// 戦隊チェンジ発動
            /// </summary>
            SENTAI_CHANGE = 3,
            /// <summary>
            /// コンボ発動
            /// </summary>
            COMBO = 4
        }

        /// <summary>
        /// 種類
        /// </summary>
        public Flag flag { get; protected set; }
        /// <summary>
        /// 実行中の自動アクション
        /// </summary>
        public Coroutine coroutine { get; protected set; }

        /// <summary>
        /// 再セット
        /// </summary>
        /// <param name="coroutine"></param>
        public void UpdateCorutine(Coroutine coroutine)
        {
            // This replaces the handle only; a coroutine still running under the old handle is not
            // stopped here.
            this.coroutine = coroutine;
        }

        /// <summary>
        /// リセット
        /// </summary>
        public void ResetCorutine()
        {
            // Once cleared, ExistAuto reports false for this flag until a new coroutine is set.
            this.coroutine = null;
        }
    }

	/// <summary>
	/// 自動実行クラス
	/// </summary>
	public class DeckAutoManager : SingletonMonoBehaviour<DeckAutoManager>
	{
		//==================================================
		// instance
		//==================================================
		/// <summary>
		/// デッキ自動化
		/// </summary>
		private bool _IsAutoMode = false;
		/// <summary>
		/// デッキ自動化
		/// </summary>
		public static bool IsAutoMode
		{
			get { return Instance._IsAutoMode; }
		}

        /// <summary>
        /// コンボ・コマンドの自動発動用
        /// </summary>
        private List<Auto> autos = new List<Auto>();

		private DeckAutoManager()
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public static void Init()
		{
            //規約上オートプレイが「YES」の場合のみ入力可能
			Instance._IsAutoMode = (Data.Load<bool>(Data.Key.DECK_AUTO, false) && ServerData.Get<bool>("AUTO_OK", false));
            BattleManager.UIControl.ChangeDeckAutoButtonText();
            // This replaces the list; coroutines held by the old entries are not stopped here.
            Instance.autos = new List<Auto>();
        }

        /// <summary>
        /// 自動モード変更・ゲームセンターモード時点では利用しない
        /// </summary>
        /// <param name="autoMode">自動モードONOFF</param>
        public static void SetAutoMode(bool autoMode)
        {
			// The gated value is held in memory, but the raw request is saved next, so a later
			// Init still applies the server check.
			Instance._IsAutoMode = (autoMode && ServerData.Get<bool>("AUTO_OK", false));
			//記録
			Data.Save<bool>(Data.Key.DECK_AUTO, autoMode);

            // 自動モードならすぐにはじめる
            if(IsAutoMode) {
                // 自動モード
                AutoMode();
            } else {
                // 停止処理
                Reset();
            }
            BattleManager.UIControl.ChangeDeckAutoButtonText();
        }

        /// <summary>
        /// 自動モード時の動作
        /// 戦隊チェンジONなら実施
        /// </summary>
        private static void AutoMode()
        {
            // The branches are tried in order, so an ended sentai-change count outside change mode
            // wins over playing cards.
            if (BattleManager.UIControl.sentaiChangeUi.IsEndCount() && !BattleComboManager.isChangeMode) {
                //戦隊チェンジ判定中なら戦隊チェンジをする
                BattleManager.UIControl.sentaiChangeUi.AutoSentaiChange();
            } else if (BattleCardManager.HandCost() && BattleComboManager.isChangeMode) {
                // The started coroutine is registered under SENTAI_CHANGE, so ExistAuto and
                // ResetAuto can find it by that flag.
                AddCoroutine(Auto.Flag.SENTAI_CHANGE, BattleManager.UIControl.sentaiChangeUi.AutoUpCommand(false));
            } else if (BattleCardManager.HandCost()) {
                //行動できるカードがあるならオートで実行
                HandsUi.AutoCommand();
            }
        }

        /// <summary>
        /// 所持チェック
        /// </summary>
        /// <param name="flag"></param>
        public static bool ExistAuto(Auto.Flag flag)
        {
            // Nothing clears a handle when its coroutine finishes, so this stays true until
            // ResetAuto or Reset runs for the flag.
            Auto auto = Instance.autos.Find(x => x.flag == flag && x.coroutine != null);
            return auto != null;
        }

        /// <summary>
        /// 更新
        /// 指定要素がなければ追加、既に存在していたら更新する
        /// </summary>
        /// <param name="flag">種類</param>
        /// <param name="action">実行する自動アクション</param>
        public static void AddCoroutine(Auto.Flag flag, IEnumerator action)
        {
            // The coroutine runs on the singleton, so it lives as long as this manager, not the
            // caller.
            Coroutine cor = Instance.StartCoroutine(action);
            // Adding COMBO twice leaves one COMBO entry holding the second handle.
            Auto data = Instance.autos.Find(x => x.flag == flag);
            if (data != null) {
                data.UpdateCorutine(cor);
            } else {
                data = new Auto(flag, cor);
                Instance.autos.Add(data);
            }
        }

        /// <summary>
        /// 削除
        /// </summary>
        /// <param name="flag">種類</param>
        public static void ResetAuto(Auto.Flag flag)
        {
            //進行中のオートがあれば削除する
            Auto auto = Instance.autos.Find(x => x.flag == flag && x.coroutine != null);
            // Only the handle is dropped; the coroutine itself is not stopped.
            if (auto != null)
            {
                auto.ResetCorutine();
            }
        }

		/// <summary>
		/// 時間経過自動実行停止
		/// </summary>
		public static void Reset()
		{
            // Entries stay in the list after their handles are cleared, so a later AddCoroutine
            // updates them instead of adding duplicates.
            List<Auto> autos = Instance.autos;
            int size = autos.Count;
            for (int i = 0; i < size; i++) {
                if (autos[i].coroutine != null) {
                    Instance.StopCoroutine(autos[i].coroutine);
                    Debug.Log("test");
                }
                autos[i].ResetCorutine();
            }
		}
	}
}
