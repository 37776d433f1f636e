/*
 * Battle time control for a single character, adding an event scale that multiplies the inherited
 * total time scale and notifies listeners when it changes.
 */
using UnityEngine;


namespace Sentai
{
    /// <summary>
    /// バトルキャラクタータイムコントローラ
    /// </summary>
    public class BattleUnitTimeControl : BattleTimeControl
    {

        /// <summary>イベントキャラクター演出で使用時のタイムスケール</summary>
        public float _eventUnitTimeScale = 1.0f;

        public BattleUnitTimeControl()
            : base(false)
        {
        }

        /// <summary>
        /// タイムスケールを取得する
        /// </summary>
        public override float totalTimeScale
        {
            get
            {
                // Example: an inherited scale of 0.5 and an event scale of 2 give 1.0.
                return base.totalTimeScale * this.eventUnitTimeScale;
            }
        }

        /// <summary>INを変更しないタイムスケールを設定する</summary>
        public float eventUnitTimeScale
        {
            get
            {
                return _eventUnitTimeScale;
            }

            // Fires the change callback so listeners, such as an Animator speed hook, update at
            // once.
            set
            {
                _eventUnitTimeScale = value;
                
                if (timeScaleChangeCallback != null)
                {
                    timeScaleChangeCallback(this);
                }
            }
        }
    }
}
