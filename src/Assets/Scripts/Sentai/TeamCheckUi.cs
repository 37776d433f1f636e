/*
 * Turns the give up and back button presses on the team check screen into C# events, raising each
 * one only when it has subscribers; TeamCheckManager handles both.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Sentai
{
    /// <summary>
    /// [TeamCheckUi]
    /// ステージ編成の画面UI操作クラス
    /// </summary>
    public class TeamCheckUi : CustomMonoBehaviour
    {
        [SerializeField]
        Button giveUpButton;

        [SerializeField]
        Button backButton;

        public event Action OnClickGiveUpEvent;

        public event Action OnClickBackEvent;

        public void OnClickGiveUp()
        {
            if (OnClickGiveUpEvent != null)
            {
                OnClickGiveUpEvent.Invoke();
            }
        }

        public void OnClickBack()
        {
            if (OnClickBackEvent != null)
            {
                OnClickBackEvent.Invoke();
            }
        }
    }
}
