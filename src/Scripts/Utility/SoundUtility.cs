/*
 * PlaySentaiOp looks up a sentai's position in the master list through MasterDataSentai and plays
 * the BGM for that position through SceneChangeManager. Positions 1 to 40 map to BGM_01 to BGM_40,
 * and any other value plays Battle. PlayColorVoice builds a sound effect name from the character's
 * color and sex, such as red_f_01 for a red female, and passes it to AtomSoundManager.PlaySe. A
 * color or sex without a mapping plays nothing.
 */
namespace Sentai
{
    public class SoundUtility
    {
        public static void PlaySentaiOp(int sentaiId)
        {
            // The BGM follows the sentai's position in the master list, not the value of its id.
            int sentaiOrder = MasterDataSentai.GetSentaiListOrderFromSentaiId(sentaiId);

            // Each case n from 1 to 40 plays BGM_n with two-digit numbering, so order 7 plays
            // BGM_07.
            switch (sentaiOrder)
            {
                case 1:
                    SceneChangeManager.PlayBgm(BgmID.BGM_01);
                    break;

                case 2:
                    SceneChangeManager.PlayBgm(BgmID.BGM_02);
                    break;

                case 3:
                    SceneChangeManager.PlayBgm(BgmID.BGM_03);
                    break;

                case 4:
                    SceneChangeManager.PlayBgm(BgmID.BGM_04);
                    break;

                case 5:
                    SceneChangeManager.PlayBgm(BgmID.BGM_05);
                    break;

                case 6:
                    SceneChangeManager.PlayBgm(BgmID.BGM_06);
                    break;

                case 7:
                    SceneChangeManager.PlayBgm(BgmID.BGM_07);
                    break;

                case 8:
                    SceneChangeManager.PlayBgm(BgmID.BGM_08);
                    break;

                case 9:
                    SceneChangeManager.PlayBgm(BgmID.BGM_09);
                    break;

                case 10:
                    SceneChangeManager.PlayBgm(BgmID.BGM_10);
                    break;

                case 11:
                    SceneChangeManager.PlayBgm(BgmID.BGM_11);
                    break;

                case 12:
                    SceneChangeManager.PlayBgm(BgmID.BGM_12);
                    break;

                case 13:
                    SceneChangeManager.PlayBgm(BgmID.BGM_13);
                    break;

                case 14:
                    SceneChangeManager.PlayBgm(BgmID.BGM_14);
                    break;

                case 15:
                    SceneChangeManager.PlayBgm(BgmID.BGM_15);
                    break;

                case 16:
                    SceneChangeManager.PlayBgm(BgmID.BGM_16);
                    break;

                case 17:
                    SceneChangeManager.PlayBgm(BgmID.BGM_17);
                    break;

                case 18:
                    SceneChangeManager.PlayBgm(BgmID.BGM_18);
                    break;

                case 19:
                    SceneChangeManager.PlayBgm(BgmID.BGM_19);
                    break;

                case 20:
                    SceneChangeManager.PlayBgm(BgmID.BGM_20);
                    break;

                case 21:
                    SceneChangeManager.PlayBgm(BgmID.BGM_21);
                    break;

                case 22:
                    SceneChangeManager.PlayBgm(BgmID.BGM_22);
                    break;

                case 23:
                    SceneChangeManager.PlayBgm(BgmID.BGM_23);
                    break;

                case 24:
                    SceneChangeManager.PlayBgm(BgmID.BGM_24);
                    break;

                case 25:
                    SceneChangeManager.PlayBgm(BgmID.BGM_25);
                    break;

                case 26:
                    SceneChangeManager.PlayBgm(BgmID.BGM_26);
                    break;

                case 27:
                    SceneChangeManager.PlayBgm(BgmID.BGM_27);
                    break;

                case 28:
                    SceneChangeManager.PlayBgm(BgmID.BGM_28);
                    break;

                case 29:
                    SceneChangeManager.PlayBgm(BgmID.BGM_29);
                    break;

                case 30:
                    SceneChangeManager.PlayBgm(BgmID.BGM_30);
                    break;

                case 31:
                    SceneChangeManager.PlayBgm(BgmID.BGM_31);
                    break;

                case 32:
                    SceneChangeManager.PlayBgm(BgmID.BGM_32);
                    break;

                case 33:
                    SceneChangeManager.PlayBgm(BgmID.BGM_33);
                    break;

                case 34:
                    SceneChangeManager.PlayBgm(BgmID.BGM_34);
                    break;

                case 35:
                    SceneChangeManager.PlayBgm(BgmID.BGM_35);
                    break;

                case 36:
                    SceneChangeManager.PlayBgm(BgmID.BGM_36);
                    break;

                case 37:
                    SceneChangeManager.PlayBgm(BgmID.BGM_37);
                    break;

                case 38:
                    SceneChangeManager.PlayBgm(BgmID.BGM_38);
                    break;

                case 39:
                    SceneChangeManager.PlayBgm(BgmID.BGM_39);
                    break;

                case 40:
                    SceneChangeManager.PlayBgm(BgmID.BGM_40);
                    break;

                // Order 0, negative orders and orders above 40 fall back to the Battle track.
                default:
                    SceneChangeManager.PlayBgm(BgmID.Battle);
                    break;
            }
        }

        /// <summary>
        /// 戦隊の色で戦隊のカラー名を
        /// 戦隊の性別で頭に"m" or "f"を付けている
        /// </summary>
        public static void PlayColorVoice(Character.Color color, Character.SexType sexType)
        {
            string colorString = string.Empty;
            // Maps each color to the lowercase word used in voice names.
            switch (color)
            {
                case Character.Color.RED:
                    colorString = "red";
                    break;
                case Character.Color.BLUE:
                    colorString = "blue";
                    break;
                case Character.Color.YELLOW:
                    colorString = "yellow";
                    break;
                case Character.Color.PINK:
                    colorString = "pink";
                    break;
                case Character.Color.GREEN:
                    colorString = "green";
                    break;
                case Character.Color.WHITE:
                    colorString = "white";
                    break;
                case Character.Color.ORANGE:
                    colorString = "orange";
                    break;
                case Character.Color.PURPLE:
                    // PURPLE uses the word violet, so its voice is violet_m_01 or violet_f_01.
                    colorString = "violet";
                    break;
                case Character.Color.BLACK:
                    colorString = "black";
                    break;
                case Character.Color.GOLD:
                    colorString = "gold";
                    break;
                case Character.Color.SILVER:
                    colorString = "silver";
                    break;
                default:
                    // A color without a word here returns before any sound is played.
                    return;
            }
            string sexString = string.Empty;
            if (sexType == Character.SexType.MALE)
            {
                sexString = "m";
            }
            else if (sexType == Character.SexType.FEMALE)
            {
                sexString = "f";
            }
            else
            {
                // A sex other than MALE or FEMALE also plays nothing.
                return;
            }
            // Blue and male give blue_m_01.
            AtomSoundManager.PlaySe(colorString + "_" + sexString + "_01");
        }
    }
}
