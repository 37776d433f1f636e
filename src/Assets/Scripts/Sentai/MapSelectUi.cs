/*
 * Forwards the map select screen's back button press to whatever has subscribed to
 * OnClickBackEvent, and does nothing when nothing has.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using uTools;

namespace Sentai
{
    /// <summary>
    /// [MapSelectUi]
    /// サバイバルのマップセレクト画面UI操作クラス
    /// </summary>
    public class MapSelectUi : CustomMonoBehaviour
    {
        [SerializeField]
        private Button backButton;

        public event Action OnClickBackEvent;

        public void OnClickBack()
        {
            if(OnClickBackEvent != null)
            {
                OnClickBackEvent.Invoke();
            }
        }
    }
}
