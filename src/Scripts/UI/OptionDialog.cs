/*
 * Three option dialogs built on BaseDialogUi: one for image quality, one for push notifications
 * and one for BGM and SE volume. Each Initialize sets its controls from the current stored
 * setting, and each button or slider handler writes through OptionManager. Each close handler
 * plays the cancel sound before CloseDialog.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using uTools;

namespace Sentai
{
    /// <summary>
    /// 画質ボタンを管理するダイアログ
    /// </summary>
    public class ImageQualityDialog : BaseDialogUi
    {
        /// <summary>
        /// 画質ボタンリスト
        /// </summary>
        [SerializeField]
        private List<Button> buttons;

        /// <summary>
        /// 今選択しているボタン
        /// </summary>
        private int select = -1;

        /// <summary>
        /// ボタンの状態初期化
        /// </summary>
        public void Initialize()
        {
            //初期化
            if (select == -1)
            {
                // -1 means the setting has not been read yet, so the stored quality is loaded only
                // on the first Initialize. Later calls keep the value last chosen through
                // OnClickButton.
                select = (int)OptionManager.ImageQualityOption;
            }

            //ボタンの状態を更新
            for (int i = 0; i < buttons.Count; i++)
            {
                // Button index i stands for quality value i, and the button for the current
                // quality is disabled. The list order must therefore match the ImageQuality enum
                // values.
                buttons[i].interactable = (select != i);
            }
        }

        /// <summary>
        /// 画質ボタンがクリックされたら画質を変更する
        /// </summary>
        /// <param name="value"></param>
        public void OnClickButton(int value)
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            // The int from the button is cast straight to ImageQuality, so it must be a valid enum
            // value and a valid index into buttons.
            OptionManager.SetImageQuality((OptionManager.ImageQuality)value);
            select = value;

            //ボタンの状態を更新
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].interactable = (select != i);
            }
        }

        /// <summary>
        /// ダイアログを閉じるボタンが押されたらダイアログを閉じる
        /// </summary>
        public void OnClickClose()
        {
            AtomSoundManager.PlaySe(SeCue.button_cancel);
            CloseDialog();
        }
    }

    public class PushDialog : BaseDialogUi
    {
        [SerializeField]
        private Button buttonsOn;
        [SerializeField]
        private Button buttonsOff;

        /// <summary>
        /// ボタンの状態初期化
        /// </summary>
        public void Initialize()
        {   
            // On can be clicked only while notifications are off, and Off only while they are on,
            // so exactly one of the two is usable.
            buttonsOn.interactable = !(OptionManager.PushNotification);
            buttonsOff.interactable = OptionManager.PushNotification;
        }

        /// <summary>
        /// 文字「ON」ボタンが押されたらPuchenableにする
        /// </summary>
        public void OnClickButtonON()
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            OptionManager.SetPushNotification(true);

            // The state is read back from OptionManager after the set rather than assumed, so the
            // buttons show whatever OptionManager stored.
            buttonsOn.interactable = !OptionManager.PushNotification;
            buttonsOff.interactable = OptionManager.PushNotification;
        }

        /// <summary>
        /// 文字「OFF」ボタンが押されたらPushunableにする
        /// </summary>
        public void OnClickButtonOFF()
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            OptionManager.SetPushNotification(false);

            buttonsOn.interactable = !OptionManager.PushNotification;
            buttonsOff.interactable = OptionManager.PushNotification;
        }

        /// <summary>
        /// ダイアログを閉じるボタンが押されたらダイアログを閉じる
        /// </summary>
        public void OnClickClose()
        {
            AtomSoundManager.PlaySe(SeCue.button_cancel);
            CloseDialog();
        }
    }
    /// <summary>
    /// 音設定ダイアログ
    /// </summary>
    public class SoundSettingDialog : BaseDialogUi
    {
       
        [SerializeField]
        private Slider bgmSlider;
        [SerializeField]
        private Slider seSlider;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // Setting Slider.value raises the slider's onValueChanged when the value differs. If
            // the handlers below are bound to it, this also writes the same volumes back through
            // OptionManager.
            bgmSlider.value = AtomSoundManager.BgmVolume;
            seSlider.value = AtomSoundManager.SeVolume;
        }

        /// <summary>
        /// BGMスライダー動かした時
        /// </summary>
        /// <param name="value"></param>
        public void OnValueChangedBGM(float value)
        {
            // Reads bgmSlider.value rather than the parameter; when the slider itself raises this
            // event, the two are the same.
            OptionManager.SetBgmVolume(bgmSlider.value);
        }

        /// <summary>
        /// SEスライダー動かした時
        /// </summary>
        /// <param name="value"></param>
        public void OnValueChangedSE(float value)
        {
            OptionManager.SetSeVolume(seSlider.value);
        }

        /// <summary>
        /// ダイアログを閉じるボタンが押されたらダイアログを閉じる
        /// </summary>
        public void OnClickClose()
        {
            AtomSoundManager.PlaySe(SeCue.button_cancel);
            CloseDialog();
        }
    }

}
