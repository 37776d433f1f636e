/*
 * Holds character definitions: a color enum whose members carry LabelAttribute display names, a
 * sex type enum and a table of rarity labels.
 */
namespace Sentai
{
    public class Character
    {
        public enum Color
        {
            /// <summary>
            /// NONE is -1 and the colors run from 1 to 11, with no member at 0. Enemy uses 101,
            /// outside that range.
            /// </summary>
            [LabelAttribute("")]
            NONE = -1,             //無し

            [LabelAttribute("赤")]
            RED = 1,               //赤
            [LabelAttribute("青")]
            BLUE = 2,              //青
            [LabelAttribute("黄")]
            YELLOW = 3,            //黄

            [LabelAttribute("桃")]
            PINK = 4,              //桃
            [LabelAttribute("緑")]
            GREEN = 5,             //緑
            [LabelAttribute("白")]
            WHITE = 6,             //白      

            [LabelAttribute("橙")]
            ORANGE = 7,            //橙
            [LabelAttribute("紫")]
            PURPLE = 8,            //紫
            [LabelAttribute("黒")]
            BLACK = 9,             //黒
						
			[LabelAttribute("金")]
			GOLD = 10,             //金
			[LabelAttribute("銀")]
			SILVER = 11,           //銀

            [LabelAttribute("敵")]
            Enemy = 101,           //敵
        }

        public enum SexType
        {
            NONE = -1,            //無し

            MALE = 1,            //男性
            FEMALE = 2,          //女性
            ROBOT = 3,
        }

        /// <summary>
        /// Indexed by rarity number: N sits at index 1 and L at index 5.
        /// </summary>
        public static string[] rarity = {
            "",
            "N",
            "N+",
            "R",
            "H",
            "L",
        };


    }
}
