/*
 * Shows a card picture: Init loads the texture by lowercase name, plays the ProgressAnimation
 * state and gives the Image its own copy of the mask material. Update then feeds the Image
 * colour's alpha into that material's _Alpha each frame, and End or disabling destroys the
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    /// <summary>
    /// 進化アナウンス用のカードイラスト
    /// </summary>
    public class ProgressCardIllust : CustomMonoBehaviour
    {
        /// <summary>
        /// カードを保持
        /// </summary>
        [SerializeField]
        private Image cardIllust;

        /// <summary>
        /// マスク
        /// </summary>
        [SerializeField]
        private Material alphaMask;

        private Animator progressAnimator;

        public string cardname { get; protected set; }

        /// <summary>
        /// カード情報の設定
        /// </summary>
        public void Init(string assetName)
        {
            cardname = assetName;
            Texture2D tex = ResourceManager.GetAsset<Texture2D>(assetName.ToLower());
            if (tex != null)
            {
                // If no texture is found the sprite stays as it was; otherwise the sprite covers
                // the whole texture with a centred pivot.
                cardIllust.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }

            // GetComponent returns null without an Animator on this GameObject, and the Play call
            // would then throw.
            progressAnimator = GetComponent<Animator>();
            progressAnimator.Play("ProgressAnimation");

            // マテリアル設定
            cardIllust.material = new Material(alphaMask);
        }

        /// <summary>
        /// アニメーションの描画が完了した時
        /// </summary>
        private void End()
        {
            Destroy(gameObject);
        }

        void Update()
        {
            // アルファ値調整
            cardIllust.material.SetFloat("_Alpha", cardIllust.color.a);
        }

        void OnDisable()
        {
            Destroy(gameObject);
        }
    }
}
