/*
 * Draws the mask texture with immediate-mode GUI on each OnGUI call, either over MaskRect or over
 * the four bands around it.
 */
using UnityEngine;

namespace Sentai
{
    /// <summary>
    /// 画面にマスク画像を描く. ReverseMaskAreaならMaskRectの外側を、そうでなければ内側を覆う.
    /// </summary>
    public class InstantTextureMask : MonoBehaviour
    {
        public Texture2D MaskImage;
        public Rect MaskRect;
        public bool Masking;
        public bool ReverseMaskArea;
        public bool UseUnityGUI;

        void OnGUI()
        {
            // Draws only when Masking and UseUnityGUI are both set and a texture is assigned.
            if (!Masking || !UseUnityGUI || MaskImage == null)
            {
                return;
            }
            if (!ReverseMaskArea)
            {
                GUI.DrawTexture(MaskRect, MaskImage);
                return;
            }
            float width = Screen.width;
            float height = Screen.height;
            // Reverse mode covers the screen with full-width strips above and below the rect, plus
            // left and right strips at the rect's height, leaving MaskRect uncovered. Coordinates
            // are in GUI space, where y grows downward.
            GUI.DrawTexture(new Rect(0f, 0f, width, MaskRect.yMin), MaskImage);
            GUI.DrawTexture(new Rect(0f, MaskRect.yMax, width, height - MaskRect.yMax), MaskImage);
            GUI.DrawTexture(new Rect(0f, MaskRect.yMin, MaskRect.xMin, MaskRect.height), MaskImage);
            GUI.DrawTexture(new Rect(MaskRect.xMax, MaskRect.yMin, width - MaskRect.xMax, MaskRect.height), MaskImage);
        }
    }
}
