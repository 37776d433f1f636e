/*
 * Shows a number as text, as per-digit sprites, or both; the sprite path runs only when digit
 * images and all ten digit sprites are assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    /// <summary>
    /// 数値の表示. 数字画像が設定されていれば桁ごとの画像で、なければTextで表示する.
    /// </summary>
    public class NumberSetting : CustomMonoBehaviour
    {
        [SerializeField]
        private Text numberText;
        [SerializeField]
        private Image[] digitImages;        // 1の位から順
        [SerializeField]
        private Sprite[] numberSprites;     // 0～9

        public void Setup(long number)
        {
            // Negative numbers show as 0 in the digit images, while the text keeps the real sign.
            string digits = (number < 0 ? 0 : number).ToString();
            if (numberText != null)
            {
                numberText.text = number.ToString();
            }
            if (digitImages == null || numberSprites == null || numberSprites.Length < 10)
            {
                return;
            }
            for (int i = 0; i < digitImages.Length; i++)
            {
                // Images are filled ones digit first: 305 with four images gives 5, 0, 3 and hides
                // the fourth. Digits beyond the image count are not shown.
                bool visible = i < digits.Length;
                if (visible)
                {
                    // Subtracting the character '0' turns a digit character into its sprite index,
                    // 0 to 9.
                    digitImages[i].sprite = numberSprites[digits[digits.Length - 1 - i] - '0'];
                }
                digitImages[i].gameObject.SetActive(visible);
            }
        }
    }
}
