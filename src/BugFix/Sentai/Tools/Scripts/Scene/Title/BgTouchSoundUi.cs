/*
 * Plays the configured sound effect cue, button_fail by default, whenever the background click
 * handler is called.
 */
using UnityEngine;

namespace Sentai
{
    /// <summary>
    /// 背景をタッチした時にサウンドが出ます。
    /// </summary>
    public class BgTouchSoundUi : MonoBehaviour
    {
        public SeCue seCue = SeCue.button_fail;

        /// <summary>
        /// 背景クリック時
        /// </summary>
        public void OnClickBg()
        {
            AtomSoundManager.PlaySe(this.seCue);
        }
    }
}
