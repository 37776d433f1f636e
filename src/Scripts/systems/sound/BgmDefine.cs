/*
 * Three enums that tie sound choices to strings through the Label attribute on each member: cue
 * sheets, battle-result cues, and numbered background tracks. Members with an empty label carry no
 * cue name, and their comments mark them as stop or, in BgmID, no change.
 */
namespace Sentai
{
	public enum BgmCueSheet
	{
		[Label("BgmCueSheet")] Bgm, // キューシート
		[Label("StartupBgmCueSheet")] Startup, // キューシート
		[Label("TutorialBgmCueSheet")] Tutorial, // キューシート
	}

	public enum BgmCue
	{
		[Label("")] None, // 停止
		[Label("BGM_WIN")] BattleWin, // バトル勝利
		[Label("BGM_LOSE")] BattleLose, // バトル敗北
	}

	public enum BgmID
	{
		/// <summary>
		/// NONE and None both have an empty label, so only the enum value itself tells no-change
		/// from stop. Code keyed on the label string cannot separate them.
		/// </summary>
		[Label("")] NONE, // 変更なし
		[Label("")] None, // 停止
		[Label("BGM_HOME")] Home,
		[Label("BGM_BATTLE")] Battle,
		[Label("BGM_QUIZ")] Quiz,
		[Label("BGM_01")] BGM_01,
		[Label("BGM_02")] BGM_02,
		[Label("BGM_03")] BGM_03,
		[Label("BGM_04")] BGM_04,
		[Label("BGM_05")] BGM_05,
		[Label("BGM_06")] BGM_06,
		[Label("BGM_07")] BGM_07,
		[Label("BGM_08")] BGM_08,
		[Label("BGM_08_48")] BGM_08_48,
		[Label("BGM_09")] BGM_09,
		[Label("BGM_10")] BGM_10,
		[Label("BGM_11")] BGM_11,
		[Label("BGM_12")] BGM_12,
		[Label("BGM_13")] BGM_13,
		[Label("BGM_14")] BGM_14,
		[Label("BGM_15")] BGM_15,
		[Label("BGM_16")] BGM_16,
		[Label("BGM_17")] BGM_17,
		[Label("BGM_18")] BGM_18,
		[Label("BGM_19")] BGM_19,
		[Label("BGM_20")] BGM_20,
		[Label("BGM_21")] BGM_21,
		[Label("BGM_22")] BGM_22,
		[Label("BGM_23")] BGM_23,
		[Label("BGM_24")] BGM_24,
		[Label("BGM_25")] BGM_25,
		[Label("BGM_26")] BGM_26,
		[Label("BGM_27")] BGM_27,
		[Label("BGM_28")] BGM_28,
		[Label("BGM_29")] BGM_29,
		[Label("BGM_30")] BGM_30,
		[Label("BGM_31")] BGM_31,
		[Label("BGM_32")] BGM_32,
		[Label("BGM_33")] BGM_33,
		[Label("BGM_34")] BGM_34,
		[Label("BGM_35")] BGM_35,
		[Label("BGM_36")] BGM_36,
		[Label("BGM_37")] BGM_37,
		[Label("BGM_38")] BGM_38,
		[Label("BGM_39")] BGM_39,
		[Label("BGM_40")] BGM_40,
	}
}
