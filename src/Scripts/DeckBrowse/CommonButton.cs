/*
 * Wraps a UI button so that switching whether it can be pressed also tints its image and label:
 * white when it can be pressed, and the serialized grey otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai {
    /// <summary>
    /// 押せない間は画像と文字を暗く表示するボタン
    /// </summary>
    public class CommonButton : CustomMonoBehaviour {
        [SerializeField]
        private Button button;
        [SerializeField]
        private Image buttonImage;
        [SerializeField]
        private Text buttonText;
        [SerializeField]
        private Color disableColor = new Color(0.5f, 0.5f, 0.5f, 1f);

        public void ButtonInteractable(bool interactable) {
            button.interactable = interactable;
            Color color = interactable ? Color.white : disableColor;
            // The image and the label are optional, and a null reference is skipped, so a button
            // with only one of them still works.
            if (buttonImage != null) {
                buttonImage.color = color;
            }
            if (buttonText != null) {
                buttonText.color = color;
            }
        }
    }
}
