namespace Sentai
{
	public enum SeCue
	{
		/// <summary>
		/// None is value 0, so an unset cue reads as None.
		/// </summary>
		[Label("")] None, // 計算対象外の無理やりEnum

		/// <summary>
		/// Values follow declaration order from 1; labels repeat, so two members can share one
		/// label.
		/// </summary>
		[Label("katya1")] button_touch, // ボタン確定
		[Label("katya2")] button_cancel, // ボタンキャンセル
		[Label("se_006")] button_touch_principal, // メインボタン確定
		[Label("se_00_03")] button_fail, // ボタン押せない
		[Label("batibatiloop1")] charge, // チャージ
		[Label("1hswd_hit")] battle_hit, // バトルヒット
		[Label("se_104")] deck_damage, // デッキHPヒット
		[Label("se_035")] menu_wars, // バトルメニューに入ったとき
		[Label("se_010")] card_touch, // カードタッチ
		[Label("se_02_07")] button_scroll, // スクロール
		[Label("se_01_52_ph12")] Synthesis_light, // 融合光
		[Label("se_040")] gasha_jingle, // ガシャ・ジングル
		[Label("se_005")] gasha_rare, // ガシャ・レアーキラキラ
		[Label("se_022")] gasha_double, // ガシャ・ダブル
		[Label("se_055")] quiz_jingle, // クイズ・ジングル
		[Label("se_056")] quiz_select, // クイズ・セレクト
		[Label("se_060")] quiz_success, // クイズ・成功
		[Label("se_061_loop")] legend_count, // レジェンドカウント
		[Label("se_062")] quiz_failure, // クイズ・失敗
		[Label("se_063")] quiz_limit, // クイズ・リミット
		[Label("se_052")] legendia_lvup, // レジェンドレベルアップ
		[Label("se_033")] battle_shuffle, // デッキチェック
		[Label("se_016")] battle_bomS, // 爆発 小
		[Label("daibakuhatu")] battle_bomL, // 爆発 大
		[Label("se_003")] battle_flick, // フリック
		[Label("se_013")] battle_tap, // シングルタップ
		[Label("se_024")] battle_vspmax, // Vsスタンドバイ
		[Label("se_014")] battle_changemax, // Vsカウンター最大停止
		[Label("se_031")] battle_damage, // ダメージ
		/// <summary>
		/// Same label as gasha_double; changing one label leaves the other unchanged.
		/// </summary>
		[Label("se_022")] battle_recovery, // リカバリー
		[Label("se_034")] battle_legend, // レジェンド
		[Label("se_023")] battle_ss, // SS
		[Label("se_012")] battle_operation, // 操作
		[Label("se_017")] battle_fall, // 墜落
		[Label("se_027")] battle_vsswait, // Vs時計カウント
		[Label("se_029")] battle_debuff, // デバフ
		[Label("se_030")] battle_buff, // バフ
		/// <summary>
		/// Shares se_035 with menu_wars.
		/// </summary>
		[Label("se_035")] battle_badge, // スキルバッチ発動
		[Label("se_038_loop")] battle_danger, // 危機
		/// <summary>
		/// Shares se_010 with card_touch.
		/// </summary>
		[Label("se_010")] battle_draw, // ドロー
		[Label("se_025")] battle_sentaichange, // 戦隊変化
		[Label("se_006")] battle_pose, // ポーズ
		[Label("se_037")] battle_chain, // チェイン演出
		[Label("se_009")] battle_chainresult, // チェインポイント表示
		[Label("se_036")] battle_chainassist, // チェインアシスト
		[Label("se_028")] battle_countdamage, // カウントダウン戦闘不能
		/// <summary>
		/// Empty label like None, though this member is not value 0.
		/// </summary>
		[Label("")] battle_changewait, // Vsカウンター暗転
		[Label("se_042")] battle_critical, // クリティカル
		[Label("se_101")] battle_changeslide, // フォーマットチェンジ
		[Label("se_026")] battle_telop, // テロップ
		[Label("se_036")] battle_badgeobtain, // スキルバッチ獲得
		[Label("se_002")] battle_retry, // リトライ
		[Label("se_102_loop")] battle_vspmaxwait, // Vsスタンドバイ演出
		[Label("se_106_loop")] battle_startwait, // バトルスタート演出
		[Label("se_020")] ranger_dash, // 走る
		[Label("se_019")] ranger_jump, // ジャンプ
		/// <summary>
		/// Shares se_019 with ranger_jump.
		/// </summary>
		[Label("se_019")] ranger_land, // 着地
		[Label("se_051")] strengthen_lvup, // カードレベルアップ
		/// <summary>
		/// Shares se_063 with quiz_limit.
		/// </summary>
		[Label("se_063")] strengthen_badge, // スキル覚醒
		/// <summary>
		/// Shares se_052 with legendia_lvup.
		/// </summary>
		[Label("se_052")] strengthen_skilllvup, // スキルレベルアップ
		[Label("se_062")] strengthen_isshort, // 残り不足音
		[Label("se_008")] scene_text, // テキスト表示音
		[Label("se_041")] Get_Treasure, // レアカードゲット
		[Label("se_047")] Get_Treasure2, // カードゲット
		[Label("se_01_04")] Get_Item, // アイテムゲット
		[Label("se_00_06")] Dorp_Item, // バトルドロップ音
		[Label("se_01_01")] Open_Box, // 宝箱オープン
		[Label("se_032")] button_speak, // フキダシボタン
		[Label("se_053")] present_recieve, // プレゼント受取時
		[Label("se_01_08_ph6")] battle_flash, // ブレードキャンセラ―フラッシュ
		[Label("se_01_07_ph4")] Enemy_Effect_Production, // 敵の演出開始
		/// <summary>
		/// Voice cues sit at the end; adding cues above them shifts their values.
		/// </summary>
		[Label("all_titleC_08")] voice_title, // ボイス　定型
		[Label("all_change_05")] voice_sentaichange, // ボイス　戦隊チェンジ
		[Label("all_victory_01")] voice_victory, // ボイス　勝利
		[Label("all_rare_02")] voice_rare, // ボイス　レア度
		[Label("all_hero_03")] voice_hero, // ボイス　ヒーロー力
		[Label("all_legend_01")] voice_legend, // ボイス　レジェンド発動
	}
}
