/*
 * Holds the tutorial scripts and the helpers that read them. Every TutorialType has one
 * '|'-separated script in TUTORIAL_MESSAGES at the index of its ordinal. GetTutorialMessage looks
 * that script up by the enum's name through TextManager, passing the built-in text alongside, and
 * splits it into segments. SetTutorial hands those segments to TutorialUi and records the type in
 * flags. TUTORIAL_IMAGES groups TutorialType ordinals under each TutorialProgress step, so the
 * collectors can list every img_ id and mask_ rectangle in a step's scripts. GetTextureAssetPath
 * and GetSprite then turn an image id into a sprite.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sentai
{
    public partial class TutorialManager : SingletonMonoBehaviour<TutorialManager>
    {
        /// <summary>
        /// Each member's ordinal is its index into TUTORIAL_MESSAGES and the value stored for it in
        /// TUTORIAL_IMAGES, and its ToString name is the text key in GetTutorialMessage. Inserting,
        /// removing or reordering a member shifts every later script and image group, and renaming
        /// one changes its text key. For example, TutorialGashaEnd is ordinal 53, the last entry of
        /// image row 3.
        /// </summary>
        public enum TutorialType
        {
            /// <summary>1st_チュートリアル冒頭。</summary>
            TutorialStageStart_1,

            /// <summary>
            /// 1st_チュートリアル_最初の攻撃時。
            /// </summary>
            TutorialStageFirstAttack_1,

            /// <summary>
            /// 1st_チュートリアル_最初の被ダメージ時。
            /// 初回被ダメージ～メイン戦隊を出すまでの被ダメージでブロック。
            /// </summary>
            TutorialStageFirstDamage_1,

            /// <summary>
            /// 1st_チュートリアル_2連コンボ以上。
            /// </summary>
            TutorialStageCombo2,

            /// <summary>
            /// 1st_チュートリアル_3連コンボ以上。
            /// </summary>
            TutorialStageCombo3,

            /// <summary>
            /// 1st_チュートリアル_4連コンボ以上。
            /// </summary>
            TutorialStageCombo4,

            /// <summary>
            /// 1st_チュートリアル_5連コンボ以上。
            /// </summary>
            TutorialStageCombo5,

            /// <summary>
            /// 1st_チュートリアル_6連コンボ以上。
            /// </summary>
            TutorialStageCombo6,

            /// <summary>
            /// "1st_チュートリアル_同戦隊2種以上出現。"
            /// 同戦隊が2種以上。
            /// </summary>
            TutorialStageMainNanori,

            /// <summary>
            /// 1st_チュートリアル_V必殺ゲージが100％。
            /// V必殺表現が終わったタイミングで起動。
            /// </summary>
            TutorialStageVCombo,

            /// <summary>
            /// 1st_チュートリアル_V必殺ゲージの上で指フリック。
            /// </summary>
            TutorialStageVComboTouch,

            /// <summary>
            /// 1st_チュートリアル_V必殺技の強さの説明(連打表現後?攻撃開始?)。
            /// </summary>
            TutorialStageVComboEnd,

            /// <summary>
            /// 2nd_V必殺後_戦隊チェンジの説明。
            /// </summary>
            TutorialStageBattle2Start,

            /// <summary>
            /// 2nd_戦隊チェンジ_トリガー操作時。
            /// </summary>
            TutorialStageBattle2SentaiChange,

            /// <summary>
            /// 2nd_戦隊チェンジ_マスターデータで指示するタイミング。
            /// </summary>
            TutorialStageBattle2SentaiChange2,

            /// <summary>
            /// 2nd_戦隊チェンジ後_のコンボ１。
            /// </summary>
            TutorialStageBattle2Combo,

            /// <summary>
            /// 2nd_戦隊チェンジ後_のコンボ２。
            /// </summary>
            TutorialStageBattle2Combo2,

            /// <summary>
            /// 2nd_戦隊チェンジ後_のコンボ２終了。
            /// </summary>
            TutorialStageBattle2Combo2End,

            /// <summary>
            /// 2nd_戦隊チェンジ後_のコンボ３。
            /// </summary>
            TutorialStageBattle2Combo3,

            /// <summary>
            /// 2nd_戦隊チェンジ後_のコンボ４。
            /// </summary>
            TutorialStageBattle2Combo4,

            /// <summary>
            /// 2nd_戦隊チェンジ後_のコンボ４終了。
            /// </summary>
            TutorialStageBattle2Combo4End,

            /// <summary>
            /// Ordinal 21, so it uses the script at index 21 and belongs to image row 1, which
            /// covers ordinals 0 to 26.
            /// </summary>
            TutorialStageBattle2VCombo,

            /// <summary>
            /// Ordinal 22, also in image row 1.
            /// </summary>
            TutorialStageBattle2VComboTouch,

            /// <summary>
            /// 2nd_V必殺を使うまでのくだり終了。
            /// </summary>
            TutorialStageBattle2VComboEnd,

            /// <summary>
            /// 2nd_バトル終了チュートリアル_勝利時。
            /// </summary>
            TutorialStageBattle2Victory,

            /// <summary>
            /// 1st_バトル終了_レジェンダイヤ_バトル終了勝利時。
            /// </summary>
            TutorialStageLegendiaDialog,

            /// <summary>
            /// 1st_チュートリアル終了。
            /// </summary>
            TutorialStageEnd_1,

            /// <summary>
            /// 2nd_チュートリアル冒頭。
            /// </summary>
            TutorialStageStart_2,

            /// <summary>
            /// 2nd_自メイン戦隊が保有していないダイレンジャーコンボ１。
            /// </summary>
            TutorialStage2Combo,

            /// <summary>
            /// 2nd_自メイン戦隊が保有していないダイレンジャーコンボ２。
            /// </summary>
            TutorialStage2Combo2,

            /// <summary>
            /// 2nd_自メイン戦隊が保有していないダイレンジャーコンボ２終了。
            /// </summary>
            TutorialStage2Combo2End,

            /// <summary>
            /// 2nd_自メイン戦隊のガオレンジャーコンボ１。
            /// </summary>
            TutorialStage2Combo3,

            /// <summary>
            /// 2nd_自メイン戦隊のガオレンジャーコンボ２。
            /// </summary>
            TutorialStage2Combo4,

            /// <summary>
            /// 2nd_自メイン戦隊のガオレンジャーコンボ２終了。
            /// </summary>
            TutorialStage2Combo4End,

            /// <summary>
            /// 2nd_自サブ戦隊のゴーカイジャーコンボ１。
            /// </summary>
            TutorialStage2Combo5,

            /// <summary>
            /// 2nd_自サブ戦隊のゴーカイジャーコンボ２。
            /// </summary>
            TutorialStage2Combo6,

            /// <summary>
            /// 2nd_自サブ戦隊のゴーカイジャーコンボ３。
            /// </summary>
            TutorialStage2Combo7,

            /// <summary>
            /// 2nd_自サブ戦隊のゴーカイジャーコンボ３終了。
            /// </summary>
            TutorialStage2Combo7End,

            /// <summary>
            /// 2nd_自サブ戦隊のコンボ１段追加。
            /// </summary>
            TutorialStage2Combo8,

            /// <summary>
            /// 2nd_戦隊チェンジ説明(ソウル７切れ発生から)。
            /// </summary>
            TutorialStage2SentaiChange,

            /// <summary>
            /// 2nd_戦隊チェンジ説明(トリガー操作中)。
            /// </summary>
            TutorialStage2SentaiChange2,

            /// <summary>
            /// 2nd_戦隊チェンジ後_のコンボ１。
            /// </summary>
            TutorialStage2Combo9,

            /// <summary>
            /// 2nd_自メイン戦隊のジュウオウジャーコンボ１。
            /// </summary>
            TutorialStage2Combo10,

            /// <summary>
            /// 2nd_自メイン戦隊のジュウオウジャーコンボ２。
            /// </summary>
            TutorialStage2Combo11,

            /// <summary>
            /// 2nd_自メイン戦隊のジュウオウジャーコンボ２。
            /// </summary>
            TutorialStage2Combo12,

            /// <summary>
            /// 2nd_自メイン戦隊のジュウオウジャーコンボ２終了。
            /// </summary>
            TutorialStage2Combo12End,

            /// <summary>
            /// Ordinal 46, in image row 2, which covers ordinals 27 to 50.
            /// </summary>
            TutorialStage2VCombo,

            /// <summary>
            /// Ordinal 47, also in image row 2.
            /// </summary>
            TutorialStage2VComboTouch,

            /// <summary>
            /// 2nd_V必殺を使うまでのくだり終了。
            /// </summary>
            TutorialStage2VComboEnd,

            /// <summary>
            /// 2nd_バトル終了チュートリアル_勝利時。
            /// </summary>
            TutorialStage2Victory,

            /// <summary>
            /// 2nd_チュートリアル終了。
            /// </summary>
            TutorialStageEnd_2,

            /// <summary>
            /// ガシャ冒頭。
            /// </summary>
            TutorialGashaStart,

            /// <summary>
            /// ガシャ演出開始前。
            /// </summary>
            TutorialGashaPresent,

            /// <summary>
            /// ガシャ終了。
            /// </summary>
            TutorialGashaEnd,

            /// <summary>
            /// デッキ編集１画面。
            /// </summary>
            TutorialDeckEdit,

            /// <summary>
            /// デッキ編集１画面。
            /// </summary>
            TutorialDeckEdit2,

            /// <summary>
            /// デッキ編集２画面。
            /// </summary>
            TutorialDeckEdit2_5,

            /// <summary>
            /// デッキ編集３画面。
            /// </summary>
            TutorialDeckEdit3,

            /// <summary>
            /// デッキ編集４画面。
            /// </summary>
            TutorialDeckEdit4,

            /// <summary>
            /// デッキ編集４画面_入れ替えた場合。
            /// </summary>
            TutorialDeckEdit5,

            /// <summary>
            /// デッキ編集５画面。
            /// </summary>
            TutorialDeckEdit6,

            /// <summary>
            /// デッキ編集６画面。
            /// </summary>
            TutorialDeckEdit7,

            /// <summary>
            /// デッキ編集６画面_強化を行った。
            /// </summary>
            TutorialDeckEdit8,

            /// <summary>
            /// デッキ編集８画面。
            /// </summary>
            TutorialDeckEdit9,

            /// <summary>
            /// デッキ編集８画面_デッキの切り替えを行った。
            /// </summary>
            TutorialDeckEdit10,

            /// <summary>
            /// デッキ編集９画面。
            /// </summary>
            TutorialDeckEdit11,

            /// <summary>
            /// デッキ編集１０画面。
            /// </summary>
            TutorialDeckEditFinish,

            /// <summary>
            /// 3rd_チュートリアル冒頭。
            /// </summary>
            TutorialStageStart_3,

            /// <summary>
            /// 3rd_チュートリアル終了。
            /// </summary>
            TutorialStageEnd_3,

            /// <summary>
            /// 3rd_初SS発動可能カード所持時。
            /// </summary>
            TutorialStageFirstSSCardGet,

            /// <summary>
            /// 3rd_初SS_カードを見ていない。
            /// </summary>
            TutorialStageFirstSSUse,

            /// <summary>
            /// 3rd_初SS_赤ダイヤ。
            /// </summary>
            TutorialStageFirstSS_Red,

            /// <summary>
            /// 4th_強化画面全体の一番最初冒頭。
            /// </summary>
            TutorialSkillPowerUp,

            /// <summary>
            /// 4th_新レジェンダイヤ解放時バトル勝利後。
            /// </summary>
            TutorialBattleLegendia,

            /// <summary>
            /// 4th_新レジェンダイヤ解放時バトル勝利後。
            /// </summary>
            TutorialNormalLegendia,

            /// <summary>
            /// 5th_ゲームオーバー時。
            /// </summary>
            TutorialGameOver,

            /// <summary>
            /// 6th_残り時間無くゲーム終了時。
            /// </summary>
            TutorialTimeUp,

            /// <summary>
            /// 6th_時間内に全ての敵を倒せず時間切れ時。
            /// </summary>
            TutorialTimeOver,

            /// <summary>
            /// 7th_ホーム画面。
            /// </summary>
            TutorialHomeView,

            /// <summary>
            /// 8th_でデッキ購入解放時。
            /// </summary>
            TutorialDeckGet,

            /// <summary>
            /// 8thで賞金ステージになる時。
            /// </summary>
            TutorialDeckGet2,

            /// <summary>
            /// 9thで次のレベルのステージが解放される時_State_Battleに来る時。
            /// </summary>
            TutorialNextLevelStage,

            /// <summary>
            /// 10th フレンド画面。
            /// </summary>
            TutorialFriend,

            /// <summary>
            /// 11th ミッション画面。
            /// </summary>
            TutorialMission,

            /// <summary>
            /// 12th ガシャ画面。
            /// </summary>
            TutorialGasha,
        }

        /// <summary>
        /// Each ordinal selects a row of TUTORIAL_IMAGES; there are eight members and eight rows.
        /// Each name forms the server key "Tutorial" + name, so Stage1_3 gives "TutorialStage1_3".
        /// Renaming a member changes the key it reads and writes, and reordering changes which
        /// image row it gets.
        /// </summary>
        public enum TutorialProgress
        {
            /// <summary>チュートリアル動画。</summary>
            Movie1,

            /// <summary>チュートリアル1ステージ目。</summary>
            Stage1_1,

            /// <summary>チュートリアル2ステージ目。</summary>
            Stage1_2,

            /// <summary>チュートリアルガシャ。</summary>
            Gasha,
            
            /// <summary>チュートリアルデッキ編集。</summary>
            DeckEdit,

            /// <summary>チュートリアルカードレベルアップ。</summary>
            CardLevelup,

            /// <summary>チュートリアル3ステージ目。</summary>
            Stage1_3,

            /// <summary>チュートリアル動画2。</summary>
            Movie2,
        }

        private static System.Action ehh;

        /// <summary>
        /// These ids are static readonly rather than constants, so they are read at run time and
        /// can't serve as switch case labels.
        /// </summary>
        public readonly static int TutorialStageId_Movie1 = 2011001;
        public readonly static int TutorialStageId_1 = 2011002;
        public readonly static int TutorialStageId_2 = 2011003;
        /// <summary>
        /// The step-end methods compare this id with the running battle stage and look it up in
        /// stage master data.
        /// </summary>
        public readonly static int TutorialStageId_3 = 2011004;
        public readonly static int TutorialGashaId = 1004001;
        public readonly static int TutorialStageId_Movie2 = 2011005;

        // チュートリアル用メッセージ
        public static readonly string[] TUTORIAL_MESSAGES = new string[]
        {
            "dealcard_0000000" +
            "|wait_3" +

            "|歴代のスーパー戦隊が力を合わせて戦うのがレジェンドウォーズのバトルの基本だ。" +
            "|メイン戦隊をバトルエリアに揃えていくことが勝利への近道となるぞ。" +
            "|wait_1" +
            "|mask_mskcard1_193_137_168_176" +

            "|ジュウオウイーグルを上フリックしてみよう！" +
            "|masknone" +

            "|dealcard_40re101" +
            ""
            ,

            "よくやった！" +
            "|img_1" + 
            "|メイン戦隊はバトルエリアに残って戦い続けることができるぞ！" +
            "",

            "いかん攻撃を受けてしまった。" +
            "|mask_mskbar_500_35_798_45" +
            "|画面下の緑色のバー「デッキHP」が０になると敗北だ。" +
            "|バトルエリアにいる戦士がダメージを受けるとデッキHPも減っていくから気をつけるんだ。" +
            "|masknone" +
            "|wait_1" +
            "|よし。まずはメイン戦隊を揃えていこう。" + 

            // メイン戦隊
            // メイン戦隊
            "|メイン戦隊が手札にある場合は黄色く光り、" +
            "|カードの上に「メイン戦隊」の文字と「戦隊ロゴ」が表示される。" +
            "|画面左上の戦隊ロゴと主題歌も目印になるぞ。" +
            "|img_5" +
            "|mask_mskcard2_273_135_328_182" +
            "|よしジュウオウシャークとジュウオウライオンを連続で上フリックだ！" +
            "|masknone" +
            "|dealcard_40bl101" +

            "|stopgame" +
            ""
            , 

            "startgame|chain|dealcard_40ye101" + "|wait_1" + "|stopgame" +   // ジュウオウイエロー
            ""
            ,

            "startgame" +
            ""
            ,

            "stopgame" +             
            "|dealcard_0000000" +
            "|メイン戦隊はバトルエリアに残って戦い続けるのが分かったかな。" +
            "|mask_mskcard2_273_135_328_182" +
            "|さあ一気にメイン戦隊のジュウオウジャーを揃えよう！" + 
            "|masknone" +
            "|dealcard_40gr101" +
            ""
            , 

            "startgame" + "|chain|dealcard_40wh101" + "|wait_1" + "|stopgame" +
            ""
            ,

            "startgame" +
            ""
            ,

            "startgame" +
            "|ジュウオウジャーのメンバーがバトルエリアに揃ったぞ！"
            ,

            // V必殺技(ゲージが満タンになるまで)
            "mask_mskmaru_67_132_171_171" +
            "|「戦隊名乗り」が発生すると左側のV必殺ゲージが大きく上昇するんだ！" +
            "|さあ、今こそV必殺技を放て！" +
            "|navibottom_-490_-120" +
            "|masknone" +
            "|stopgame" +
            ""
            ,

            "navinone" +
            ""
            ,

            "よくやった！これがV必殺技の威力だ。" +
            "|メイン戦隊を揃えてゲージをためてV必殺技を放つんだ。" +
            "|img_5" +
            "|img_6" +
            "|img_7" +
            ""
            ,

            "wait_3" +
            "|startgame" +
            "|V必殺技は威力が十分だが、一度使うと力を使い果たしピンチになってしまう。" +
            "|この絶体絶命モードでは、徐々にデッキHPが減少してしまうから注意だ！" +
            "|change_-12" +  // 戦隊チェンジ
            "|mask_mskmaru_931_35_171_171" +
            "|changenavi" +
            "|さあ、戦隊チェンジでこのピンチを切り抜けるぞ。" +
            "|右下のトリガーを左の端まで引っぱってくれ。" +
            "|masknone" +
            "|descriptionbig_トリガーを左に引っぱれ_0_0" + 
            "|stopgame" +
            ""
            ,

            "descriptionbignone" +
            "|chain|dealcard_21re002" +
            ""
            ,

            "startgame" +
            ""
            ,

            "stopgame" +
            "|mask_mskmaru_1060_155_171_171" +
            "|そう！これが「戦隊チェンジ」だ！" +
            "|絶体絶命モードは戦隊チェンジで解除だ。忘れるな！" +
            "|masknone" +
            "|img_21" +

            "|mask_mskmaru_1060_155_171_171" +
            "|よし。次はゴーカイジャーを揃えていくぞ。" + 
            "|masknone" +
            "|同じ戦隊のVカードは連続で切るとコンボできるぞ！" +
            "|chain|dealcard_21bl001" +
            ""
            ,

            "startgame" + "|chain|dealcard_21ye001" + "|wait_1" + "|stopgame" +
            ""
            ,

            "startgame" +
            ""
            ,

            "stopgame" +
            "|さあ、もう一度メイン戦隊を揃えるぞ！" +
            "|chain|dealcard_21gr001" +     // ゴーカイグリーン
            ""
            ,

            "startgame" + "|chain|dealcard_21pi001" + "|wait_1" + "|stopgame" +       // ゴーカイピンク
            ""
            ,

            "startgame" +
            ""
            ,

            // V必殺技
            "mask_mskmaru_67_132_171_171" +
            "|よし！左のボタンでV必殺技だ！" +
            "|navibottom_-490_-120" +
            "|masknone" +
            "|stopgame" +
            ""
            ,

            "navinone" +
            ""
            ,

            "navinone" +
            ""
            ,

            "これで「メイン戦隊」と「V必殺技」についてはもう大丈夫だな。" +
            "|img_1" +
            "|img_5" +
            "|img_6" +
            "|img_7" +

            "|startgame" +
            "|cleardealcard" +
            ""
            ,

            "img_18" +
            ""
            ,

            "獲得したレジェンダイヤをきみのデッキにセットしておいた。" +
            "|次のステージではコンボ・戦隊チェンジ・レジェンダイヤについて詳しく教えるぞ。" +
            ""
            ,

            // 二戦目
            "dealcard_0000000" +
            // サブ戦隊のコンボ(メイン戦隊を揃えられず、サブ戦隊でコンボして出来た手札でメイン戦隊を揃える)
            "|今度はガオレンジャーを揃えてみよう。" +
            "|chain|dealcard_09re002" +
            ""
            ,

            "startgame" + "|chain|dealcard_09bl001" + "|wait_1" + "|stopgame" +
            ""
            ,

            "startgame" + "|chain|dealcard_09bk001" + "|wait_1" + "|stopgame" +
            ""
            ,

            "startgame" +
            ""
            ,

            "stopgame" +
            "|コンボ攻撃は、コンボ数が増えるほど強力になるぞ。" +
            "|メイン戦隊のガオレンジャーが手札にないので、次はサブ戦隊のカードでコンボしてみよう。" +
            "|chain|dealcard_21re002" +
            ""
            ,

            "startgame" + "|chain|dealcard_21bl001" + "|wait_1" + "|stopgame" +
            ""
            ,

            "startgame" +
            ""
            ,

            "stopgame" +
            "|サブ戦隊は退場してしまうが、コンボのメリットを活かせば、" +
            "|有利に戦いながらメイン戦隊のカードを手札にできる！" +
            "|さらにサブ戦隊のカードでコンボを続けよう。同じ戦隊か同じ色なら続けて出してコンボできるぞ！" +
            "|chain|dealcard_09ye001" +
            ""
            ,

            "startgame" + "|chain|dealcard_21ye001" + "|wait_1" + "|stopgame" +
            ""
            ,

            "startgame" + "|chain|dealcard_36ye001" + "|wait_1" + "|stopgame" +
            ""
            ,

            "startgame" +
            ""
            ,

            "コンボ数が多いほど攻撃の威力や回復の効果が増すぞ！" +

            // 戦隊チェンジ
            "|mask_mskmaru_1060_155_171_171" +
            "|おっと、ソウルが足りなくなってしまったようだ。" +
            "|右下のデッキ上に書かれている数字が残りのソウルだ。各Vカードの数字を下回るとカードが出せないぞ。" +
            "|masknone" +
            "|changenavi" +
            "|change_-12" +  // 戦隊チェンジ
            "|戦隊チェンジでソウルを回復するんだ！" +
            "|画面右下のトリガーを左端まで引っぱってくれ！" +
            "|descriptionbig_トリガーを左に引っぱれ_0_0" + 
            "|stopgame" +
            ""
            ,

            "descriptionbignone" +
            "|mask_mskmaru_1060_155_171_171" +
            "|戦隊チェンジを行うとソウルが初期値の分回復するぞ！" +
            "|masknone" +
            "|次のメイン戦隊はジュウオウジャーでいくぞ！" +
            "|chain|dealcard_40re101" +
            ""
            ,

            "startgame" +
            ""
            ,

            "stopgame" +
            "|戦隊チェンジのもう一つのメリットはソウルの回復だ！" +
            "|さあメイン戦隊を揃えよう！" +
            "|chain|dealcard_40bl101" +     // ジュウオウシャーク
            ""
            ,

            "startgame" + "|chain|dealcard_40ye101" + "|wait_1" + "|stopgame" +       // ジュウオウイエロー
            ""
            ,

            "startgame" + "|chain|dealcard_40gr101" + "|wait_1" + "|stopgame" +       // ジュウオウグリーン
            ""
            ,

            "startgame" + "|chain|dealcard_40wh101" + "|wait_1" + "|stopgame" +       // ジュウオウホワイト
            ""
            ,

            "startgame" +
            ""
            ,

            // V必殺技
            "vcombo_1000" +
            "|さっきのバトルで獲得したレジェンダイヤを覚えているかな？" +
            "|このレジェンダイヤをデッキにセットしておくと「ジュウオウスラッシュ」が使えるようになる！" +
            "|V必殺技ボタンを押してみよう！" +
            "|navibottom_-490_-120" +
            "|stopgame" +
            ""
            ,

            "navinone" +
            ""
            ,

            "V必殺技が「ジュウオウスラッシュ」に変化したのが分かったかな？" +
            "|これがレジェンダイヤの力だ！" +
            "|この他にも多くのレジェンダイヤがあるようだが、まだまだ謎に包まれている。" + 
            "|ストーリーモードなどで探し出し、その力を確かめてくれ！" +
            ""
            ,
            
            // 二戦目ここまで
            "これで「コンボ」と「戦隊名乗り」「メイン戦隊」「V必殺技」「レジェンダイヤ」" +
            "|そして同戦隊を揃えることの大切さがわかったはずだ。" +
            "|img_1" +
            "|img_2" +
            "|img_5" +
            "|img_6" +
            "|img_7" +
            "|img_17" +
            "|startgame" +
            "|cleardealcard" +
            ""

            , "これでバトルの基本はもう大丈夫だな。次は一緒に戦ってくれる仲間を探しにいこう。"
            , "ガシャを引くことでVカードを獲得できる！" +
            "|通常は「Vジェム」が必要になる。" +
            "|今回は私がきみに特別に用意した「チュートリアルガシャ」を引いてくれ。" +
            ""
            , "おおっ！これはいいカードを獲得したな！最上位レアがLEGENDで、その次がHEROだ。" +
            "|強敵に遭遇したら、ここで戦力を補強するといい。" +
            "|さらにこのVカードをプレゼントしよう！" +
            ""
            ,
            "Vカードのレアリティは、" +
            "|N（ノーマル）、N+（ノーマルプラス）、R（レア）、H（ヒーロー）、L（レジェンド）の順番で高くなっていく。" +
            "|このVカードはSUPERSKILLを持っている。上ではなく右にフリックすると強力なスキルを使えるぞ。" +
            "|さあ次のバトルに備え、早速このVカードをデッキにセットしてみよう。"
            , "ここがデッキ編成画面だ。" +
            "|手に入れたカードはここでデッキにセットすることができるぞ。" +
            "|まず画面上部のジュウオウジャーのエンブレムを押すんだ！" +
            "|limittouch_215_165_100_90"
            , "limittouch_0_-44_350_55"
            , "limittouchnone"
            , "ジュウオウイーグルを入れ替えるぞ。" +
            "|新しく手に入れたジュウオウイーグルをタッチしろ。" +
            "|limittouch_-325_-105_130_200"

            , "limittouch_125_-180_220_60"

            , "limittouchnone"
            , "limittouch_150_-275_270_50"
            , "limittouchnone"
            , "これでHEROのジュウオウイーグルがデッキに入ったぞ。" +
            "|dir_right" +
            "|デッキの編成をおこなうことで左上の「デッキ総合力」や「デッキHP」が変化する。" +
            "|このデッキの強さを表すのが「デッキ総合力」だ。苦戦が続くようなら、この値をあげるのが近道だ！" +
            "|dir_left" +
            "|次はジュウオウイーグルの性能を強化するぞ。" +
            "|limittouch_-480_-95_150_200"

            , "limittouchnone" +
            "|Vカードの強化にはVマナとVバッジが必要だ。" +
            "|右側の強化ボタンを長押しするんだ！" +
            "|limittouchlong_245_-10_290_80"
            , "limittouchnone" +
            "|Vカードのレベルが上がったぞ！" +
            "|limittouchleft_513_264_70_70"
            , "limittouchnone" +
            "|よし、さっそく実戦だ！" +
            "|limittouch_145_-265_270_50"
            , "limittouchnone"
            , "バトルの基本は全て教えたはずだ。" +
            "|どれだけレベルアップしたか、直接試してやる。" +
            "|きみの力を見せてみろ！かかってこい！" +
            "|startgame"
            , "なかなかやるじゃないか。" +
            "|安心して、地球の平和を任せられる。" +
            "|活躍を期待しているぞ！"

            // バトルステージ
            , "dealcard_40re103" +
            "|stopgame" +
            // スーパースキル
            "|vcombo_1000" +
            "|さっき渡したジュウオウイーグルが手札にきたぞ！" +
            "|このカードの右側に「SUPERSKILL」の文字が見えるかな？" +
            "|V必殺技ゲージがたまっている時にV必殺技の代わりに特別な技を使えるんだ！" +
            "|img_12" +
            "|今回は特別な力でV必殺ゲージをMAXにしておいた。" +
            "|さぁ右フリックでSUPERSKILL発動だ！" +
            "|descriptionbig_ジュウオウイーグルを右フリックしろ_0_0"
            , "descriptionbignone"

            // 強いカードを沢山出しながら
            , "なかなかやるな。" +
            "|こちらからもいくぞ！どんどんカードを出して来い！" +
            "|startgame" +
            "|cleardealcard"

            // スキル強化に言及したらここから
            , "うむ、スキル強化に興味を持つとは良い目の付け所だ。" +
            "|Vカードはそれぞれ、複数のスキルを持つ。" +
            "|自身の強化、仲間の回復、相手の弱体化など、スキルの効果は様々だ。" +
            "|スキルを強化することで、効果を高めたり、発動までの時間を短縮できるぞ！" +
            "|スキルの強化にはVスターとVマナが必要だ。" +
            "|Vスターはイベントなどで手に入る。貴重なものゆえ使いみちには注意するんだぞ。" +
            "|backalpha_0.78" +
            "|img_16" +
            "|backalpha_0" +
            "|ガシャで同じカードを手に入れた時にも、カードのスキルが強化されることがあるぞ！"

            // レジェダイヤについて
            , "赤いバトル用のレジェンダイヤはデッキにセットしてはじめて効果を発揮する。" +
            "|特別なV必殺技を使えるようになったり、" +
            "|戦隊チェンジの時に攻撃力があがるなどの特別な効果を持つものが多い。" +
            "|ステージの特徴を考えて戦隊を組み合わせ強敵に挑め！" +
            "|backalpha_0.78" +
            "|img_19" +
            "|backalpha_0" +
            "|いいか忘れるな。レジェンダイヤが勝利の鍵だぞ！"
            , "黄色いレジェンダイヤは所持しているだけで効果を発揮する！" +
            "|特定の戦隊のHPや攻撃力などの能力をアップするものが多いぞ。" +
            "|バトル用のダイヤに比べると効果は小さめだが、" +
            "|手に入れることができれば確実に戦力アップにつながるぞ！" +
            "|backalpha_0.78" +
            "|img_20" +
            "|backalpha_0"

            // ゲームオーバー
            , "うむ・・・ゲームオーバーになってしまったか。" +
            "|今のデッキでは力不足を感じるならば、戦力を補強するといい。" +
            "|さあ、デッキを強化してリベンジだ！"

            // タイムアップステージ
            , "そこまで！タイムアップだ。" +
            "|このステージでは、タイムアップまで生き残ればステージクリアだ。" +
            "|限られた時間の中で多くの敵を倒し、獲得できるアイテムを増やしていくんだ！" +
            "|ところで、バトル中残り時間が増えていくことがあったことに気づいたかな？" +
            "|戦隊名乗りを発生させる、コンボ攻撃をおこなう、敵を10体倒す\n" +
            "これら3つの動作で残り時間が増加していく。" +
            "|制限時間を増やしながら、多くのアイテム獲得を目指すんだ！" +
            "|もちろんデッキHPが0になってしまえばゲームオーバーだ。気をつけるんだぞ。"
            , "しまった！時間切れか・・・" +
            "|制限時間のあるこのステージは、時間内に全ての敵を倒す必要がある。" +
            "|さあ、デッキを強化してリベンジだ！"
            , "ここがホーム画面だ。" +
            "|バトルに挑戦するなら、中央の[ウォーズ]ボタンを押すといい。" +
            "|まずはストーリーモードの攻略からはじめよう。" +
            "|さあ、きみのレジェンドウォーズを始めよう！"


            , "新しいゲームモードやイベントでは、新しいデッキを使うことになる。ここからはこのデッキを使ってバトルに挑戦してみてくれ。" +
            "|もちろん今まで使っていたカードをデッキにセットすることもできる。" +
            "|きみの選んだカードでデッキを強化するんだ！"
            , "新しいゲームモードやイベントでは、新しいデッキを使うことになる。ここからはこのデッキを使ってバトルに挑戦してみてくれ。" +
            "|もちろん今まで使っていたカードをデッキにセットすることもできる。" +
            "|きみの選んだカードでデッキを強化するんだ！"
            , "ここからの相手は今までとは一味違うようだ。" +
            "|カード強化やダイヤのセットを怠るなよ！"
            , "ここではフレンドリクエストを送ることができる。" +
            "|フレンドが増えるごとにデッキHPがアップするぞ。"
            , "デイリーミッションをこなすのが戦力アップへの近道だ。" +
            "|すべてこなせば、毎日２回、銅コインガシャを引くことができるぞ。"
            , "ここで戦力強化を図ることができる。" +
            "|画面下のアイコンで、引きたいガシャを選択してくれ。"
        };

        // 各チュートリアルの流れの中で使う画像の配列
        private static readonly int[][] TUTORIAL_IMAGES = new int[][]
        {
            // 0
            new int[]
            {
            },
            // 1
            new int[]
            {
                0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26
            },
            // 2
            new int[]
            {
                27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47, 48, 49, 50
            },
            // 3
            new int[]
            {
                51, 52, 53
            },
            // 4
            new int[]
            {
                54, 55, 56, 57, 58, 59, 60, 61
            },
            new int[]
            {
                // 5
                62, 63, 64, 65, 66
            },
            new int[]
            {
                // 6
                67, 68, 69, 70, 71
            },
            // 7
            new int[]
            {
                73, 74
            },
        };

        /// <summary>
        /// Builds the segment array for the type and passes it, with the optional callback, to
        /// TutorialUi.Init. Because flags is a HashSet, showing the same type twice still leaves
        /// one entry.
        /// </summary>
        public static void SetTutorial ( TutorialType type, System.Action callback = null )
        {

            TutorialUi.Init ( GetTutorialMessage ( type ), callback );
            // The flag is added only after Init returns, so anything Init runs synchronously still
            // finds the type missing from flags.
            flags.Add ( type );
        }

        /// <summary>
        /// チュートリアル終了確認ガード。
        /// </summary>
        public static bool EndTutorial()
        {
            // True only once the Movie2 flag written by TutorialMovie2End is stored; a value that
            // is not stored counts as unfinished.
            return ServerData.Get<bool> ( "Tutorial" + TutorialProgress.Movie2, false );
        }

        /// <summary>
        /// チュートリアルメッセージの取得。
        /// </summary>
        public static string[] GetTutorialMessage ( TutorialType type )
        {
            // The ordinal indexes the built-in array before the lookup runs, so an ordinal past
            // the end of TUTORIAL_MESSAGES throws IndexOutOfRangeException there.
            var message = TextManager.GetExternalConstText ( type.ToString(), TUTORIAL_MESSAGES [ ( int ) type ] );
            // Splitting on '|' gives one element per segment. The built-in
            // "startgame|chain|dealcard_40ye101|wait_1|stopgame" yields five segments, and the
            // trailing "" pieces in the source add nothing. A script ending with '|' would yield a
            // final empty segment.
            return message.Split ( '|' );
        }

        /// <summary>
        /// チュートリアル発現時に使用するテクスチャの配列指定を取得する。
        /// </summary>
        public static List<int> GetTextureInTutorialImage ( TutorialType type )
        {
            // Collects every image id named in the type's script, in script order, with repeats
            // kept.
            var images = new List<int> ();
            var messages = GetTutorialMessage ( type );
            // Each call repeats the message lookup and split; nothing is cached in this class.
            for ( int i = 0, imax = messages.Length; i < imax; i++ )
            {
                // Only segments that begin with "img_" count, so lines of dialogue and other
                // prefixes are skipped.
                if ( messages [ i ].StartsWith ( "img_" ) )
                {
                    // The id is the second '_' token, so "img_18" adds 18. A segment such as
                    // "img_" or "img_x" makes int.Parse throw, and any text after a second
                    // underscore is ignored.
                    int index = int.Parse ( messages [ i ].Split ( '_' ) [ 1 ] );
                    images.Add ( index );
                }
            }
            return images;
        }

        /// <summary>
        /// チュートリアル発現時に使用するテクスチャの配列指定を取得する。
        /// </summary>
        public static List<int> GetTextureIndexs ( TutorialProgress progress )
        {
            // Appends the image ids of every type in this step's row, in row order and then script
            // order, keeping duplicates across types. For Gasha, row 3 holds 51, 52 and 53, which
            // are TutorialGashaStart, TutorialGashaPresent and TutorialGashaEnd.
            var types = new List<int> ();
            // Movie1 maps to row 0, which is empty, so it returns an empty list.
            var images = TUTORIAL_IMAGES [ ( int ) progress ];
            for ( int i = 0, imax = images.Length; i < imax; i++ )
            {
                // Each stored int is cast back to TutorialType, so the row values must stay in
                // step with the enum ordinals.
                types.AddRange( GetTextureInTutorialImage ( ( TutorialType ) images[i] ) );
            }
            return types;
        }

        /// <summary>
        /// チュートリアル発現時に使用するマスクを取得する。
        /// </summary>
        public static List<Mask> GetMaskInTutorial ( TutorialType type )
        {
            // Turns each "mask_" segment of the type's script into a Mask, in script order.
            var masks = new List<Mask> ();
            var messages = GetTutorialMessage ( type );
            for ( int i = 0, imax = messages.Length; i < imax; i++ )
            {
                // "masknone" has no underscore after mask, so it is not collected here.
                if ( messages [ i ].StartsWith ( "mask_" ) )
                {
                    // A mask segment needs at least six '_' tokens: the prefix, a name and four
                    // integers. Fewer tokens throw IndexOutOfRangeException, and a token that is
                    // not a number throws in int.Parse.
                    var strs = messages [ i ].Split ( '_' );
                    var mask = new Mask ();
                    mask.message = messages [ i ];
                    mask.name = strs [ 1 ];
                    // Tokens map in order to Rect(x, y, width, height), so
                    // "mask_mskbar_500_35_798_45" gives name "mskbar" and Rect(500, 35, 798, 45).
                    mask.rect = new Rect ( int.Parse ( strs [ 2 ] ), int.Parse ( strs [ 3 ] ), int.Parse ( strs [ 4 ] ), int.Parse ( strs [ 5 ] ) );
                    masks.Add ( mask );
                }
            }
            return masks;
        }

        /// <summary>
        /// チュートリアル発現時に使用するマスクを取得する。
        /// </summary>
        public static List<Mask> GetTutorialMasks ( TutorialProgress progress )
        {
            // Walks the rows the same way GetTextureIndexs does but gathers masks. For Stage1_1
            // the row covers ordinals 0 through 26, from TutorialStageStart_1 to
            // TutorialStageEnd_1.
            var masks = new List<Mask> ();
            // (int)progress must stay below the eight rows, which holds only while
            // TutorialProgress keeps eight members.
            var images = TUTORIAL_IMAGES [ ( int ) progress ];
            for ( int i = 0, imax = images.Length; i < imax; i++ )
            {
                // Results are appended type by type in row order, so the masks come grouped by
                // type.
                masks.AddRange ( GetMaskInTutorial ( ( TutorialType ) images [ i ] ) );
            }
            return masks;
        }

        /// <summary>
        /// テクスチャのアセットパスを取得する。
        /// </summary>
        public static string GetTextureAssetPath ( int id )
        {
            // Ids become asset names by prefix, so 5 gives "tutorial_5" in the tutorial bundle
            // type, and AssetBundleUtility builds the full path.
            return AssetBundleUtility.GetAssetBundlePath ( AssetBundleType.tutorial, "tutorial_" + id );
        }

        /// <summary>
        /// チュートリアル用のスプライト化
        /// </summary>
        public static Sprite GetSprite(string pass)
        {
            Texture2D texture2d = ResourceManager.GetAsset<Texture2D> ( pass );
            // Only a texture that is not null gets a sprite.
            if(texture2d != null)
            {
                // The sprite covers the whole texture with its pivot at the centre, so a 512x256
                // texture uses Rect(0, 0, 512, 256). Each call creates a new Sprite.
                return Sprite.Create ( texture2d, new Rect ( 0, 0, texture2d.width, texture2d.height ), new Vector2 ( 0.5f, 0.5f ) );
            }
            // A missing texture is only logged and yields null, so callers must handle null.
            Debug.Log ( "チュートリアル画像が無いです" );
            return null;
        }
    }
}
