/*
 * Formats a damage number for display and counts the occurrences of a character in a string.
 */
namespace Sentai
{
    public class TextUtility
    {
        /// <summary>
        /// ダメージ数値（一桁毎改行）
        /// </summary>
        public static string GetDamageText(int damage)
        {
            // Writes the digits last first, one per line, with each line as wide as the number and
            // the digit placed on the anti-diagonal. 123 gives the lines "  3", " 2 " and "1  ",
            // each ending in a newline; a negative number's minus sign lands on the last line.
            string text = damage.ToString();
            int digit = text.Length;
            string fixToString = string.Empty;
            for (int i = 0; i < digit; i++)
            {
                char data = text[digit - i - 1];
                for (int j = 0; j < digit; j++)
                {
                    if (i + j == digit - 1)
                    {
                        fixToString += data;
                    }
                    else
                    {
                        fixToString += " ";
                    }
                }
                fixToString += "\n";
            }
            return fixToString;
        }

        public static int CountChar(string s, char c)
        {
            // Counts by removing every c and measuring how much shorter the string gets: "a|b|"
            // with '|' gives 4 − 2 = 2.
            return s.Length - s.Replace(c.ToString(), string.Empty).Length;
        }
    }
}
